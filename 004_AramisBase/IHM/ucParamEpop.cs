/*
 * Form block for the ePMSI connection settings. OnLoad fills the fields from ParamSrv, and the
 * button copies them back and calls Enregistrer. An error in either direction is shown in an error
 * box and is not rethrown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Quatevia.ENCC.AramisBase.COMMON;
using Quatevia.ENCC.AramisBase.SERVICE;

namespace Quatevia.ENCC.AramisBase.IHM
{
    /// <summary>Paramètres de connexion à la plateforme ePMSI : adresse, identifiant, mot de passe, environnement</summary>
    public class ucParamEpop : UserControl
    {
        private TextBox txtUrl;
        private TextBox txtLogin;
        private TextBox txtMotDePasse;
        private ComboBox cbxEnvironnement;
        private Button btnEnregistrer;
        private Label lblInfo;

        public ucParamEpop()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            try
            {
                ParamSrv param = new ParamSrv();
                txtUrl.Text = param.UrlEPmsi;
                txtLogin.Text = param.Login;
                txtMotDePasse.Text = param.MotDePasse;
                // SelectedItem matches only the empty, DEVEL or VALID entries. Any other stored
                // value leaves the index at -1, so the first, empty entry is selected, which the
                // label calls production.
                cbxEnvironnement.SelectedItem = param.Environnement;
                if (cbxEnvironnement.SelectedIndex == -1)
                    cbxEnvironnement.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                MessageEnc.MessageError("Paramètres de connexion", ex.Message);
            }
        }

        private void btnEnregistrer_Click(object sender, EventArgs e)
        {
            try
            {
                ParamSrv param = new ParamSrv();
                // The URL and login are trimmed, but the password is kept exactly as typed, spaces
                // included. A null selection is saved as an empty string.
                param.UrlEPmsi = txtUrl.Text.Trim();
                param.Login = txtLogin.Text.Trim();
                param.MotDePasse = txtMotDePasse.Text;
                param.Environnement = (string)cbxEnvironnement.SelectedItem ?? string.Empty;
                param.Enregistrer();
                lblInfo.Text = "Paramètres enregistrés.";
            }
            catch (Exception ex)
            {
                MessageEnc.MessageError("Paramètres de connexion", ex.Message);
            }
        }

        /// <summary>
        /// Adds a label and a text box on one row at height y, with the label 3 pixels lower so it
        /// lines up with the box text. Callers space the rows 30 pixels apart.
        /// </summary>
        private TextBox AjouterChamp(string libelle, int y)
        {
            Controls.Add(new Label { Text = libelle, Location = new Point(10, y + 3), Size = new Size(220, 20) });
            TextBox txt = new TextBox { Location = new Point(235, y), Size = new Size(260, 21) };
            Controls.Add(txt);
            return txt;
        }

        private void InitializeComponent()
        {
            Controls.Add(new Label { Text = "Paramètres de connexion à la plateforme ePMSI", Location = new Point(10, 10), Size = new Size(480, 20), Font = new Font(Font, FontStyle.Bold) });
            txtUrl = AjouterChamp("Adresse de la plateforme :", 40);
            txtLogin = AjouterChamp("Identifiant :", 70);
            txtMotDePasse = AjouterChamp("Mot de passe :", 100);
            txtMotDePasse.UseSystemPasswordChar = true;
            Controls.Add(new Label { Text = "Environnement (vide = production) :", Location = new Point(10, 133), Size = new Size(220, 20) });
            cbxEnvironnement = new ComboBox { Location = new Point(235, 130), Size = new Size(120, 21), DropDownStyle = ComboBoxStyle.DropDownList };
            cbxEnvironnement.Items.AddRange(new object[] { "", "DEVEL", "VALID" });
            Controls.Add(cbxEnvironnement);
            btnEnregistrer = new Button { Text = "&Enregistrer", Location = new Point(235, 165), Size = new Size(100, 25) };
            btnEnregistrer.Click += btnEnregistrer_Click;
            Controls.Add(btnEnregistrer);
            lblInfo = new Label { Location = new Point(10, 200), Size = new Size(480, 20), ForeColor = Color.DarkGreen };
            Controls.Add(lblInfo);
            Name = "ucParamEpop";
            Size = new Size(509, 299);
        }
    }
}
