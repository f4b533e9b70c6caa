/*
 * User control that imports a user-chosen ARCAnH file and shows the resulting settings:
 * establishment FINESS and name, status and the list of SA. What it displays, and the text box
 * colour, follow the validity of step ImportPMSIOuArcanH, read through EtapeSrv each time the
 * control loads or is entered. Saving runs ImporterSrv.ImportArcanH, saves Etat.EtabEnCours and
 * validates the step. Clearing or a failed save invalidates the step and resets the stored file
 * path. GererEtapeApresControles deletes the step's stored input data in both cases.
 */
using System;
using Quatevia.ENCC.AramisBase.COMMON;
using Quatevia.ENCC.AramisBase.SERVICE;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.IHM;

namespace Quatevia.ENCC.Aramis
{
    public partial class ucImportArcanh : ucBase
    {
        public ucImportArcanh()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Service identification
        /// </summary>
        private EtablissementSrv _srvIdentification = new EtablissementSrv();

        /// <summary>
        /// Service étape
        /// </summary>
        private EtapeSrv _srvEtape = new EtapeSrv();

        /// <summary>
        /// Used only when the step is invalidated, to store TypeImportUMSAC.ValeurNull.
        /// </summary>
        private Service.VerPMSISRV _srvverpmsi = new Service.VerPMSISRV();

        /// <summary>
        /// Afterwards Etat.EtabEnCours is not null: it is fetched from the service and, if still
        /// null, replaced by an empty Etablissement.
        /// </summary>
        private void ucImportArcanh_Load(object sender, EventArgs e)
        {
            try
            {
                if (Etat.EtabEnCours == null)
                {
                    Etat.EtabEnCours = this._srvIdentification.RecupererEtabEnCours();
                    if (Etat.EtabEnCours == null)
                    {
                        Etat.EtabEnCours = new Quatevia.ENCC.AramisBase.DOMAINE.Etablissement();
                    }
                }
                if (Etat.EtabEnCours != null)
                {
                    this.txtParamArcanh.Text = Etat.EtabEnCours.FichierParam;
                }
                // An invalid step clears the labels, the list and also the text box just filled
                // from FichierParam, so no path is shown.
                if (this._srvEtape.RecupererEtape(EnumEtape.ImportPMSIOuArcanH).Valide)
                {
                    this.ChargerDonneesParametrage();
                }
                else
                {
                    this.ViderAffichageParametrage();
                }
                // Column widths are reset on every load; 100 + 450 + 100 = 650 pixels fit inside
                // the 692-pixel list.
                this.colCoseSA.Width = 100;
                this.colLibelle.Width = 450;
                this.colTypeSA.Width = 100;
                if (this._srvEtape.RecupererEtape(EnumEtape.ImportPMSIOuArcanH).Valide)
                {
                    // Light green marks a valid step, white an invalid one; btnEnregistrer_Click
                    // applies the same rule.
                    this.txtParamArcanh.BackColor = Color.FromArgb(192, 255, 192);
                }
                else
                {
                    this.txtParamArcanh.BackColor = Color.White;
                }
            }
            catch (Exception ex)
            {
                base.AfficherErreur(ex);
            }
        }

        /// <summary>
        /// Warns without blocking: GererMessageEtape returns an empty string when no prerequisite
        /// is missing, otherwise text appended to the header. The control is then reloaded in every
        /// case.
        /// </summary>
        private void ucImportArcanh_Enter(object sender, EventArgs e)
        {
            string messageEtape = string.Empty;
            string entete = "Pour activer l'étape Import ARCANH, l'étape suivante doit être réalisée :\n";
            messageEtape = this._srvEtape.GererMessageEtape(EnumEtape.ImportPMSIOuArcanH);
            if (messageEtape != string.Empty)
            {
                MessageEnc.MessageError("Etape indisponible", entete + messageEtape);
            }
            this.ucImportArcanh_Load(this, new EventArgs());
        }

        private void btnParamArcahn_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens the dialog in the folder of the current path when that folder exists; e.g.
                // "C:\data\f.txt" gives i = 7 and folder "C:\data". i > 0 excludes a path with no
                // backslash or one that starts with it.
                int i = this.txtParamArcanh.Text.LastIndexOf('\\');
                if (i > 0 && Directory.Exists(this.txtParamArcanh.Text.Substring(0, i)))
                {
                    this.ofdParamArcahn.InitialDirectory = this.txtParamArcanh.Text.Substring(0, i);
                }
                if (this.ofdParamArcahn.ShowDialog(this) == DialogResult.OK)
                {
                    this.txtParamArcanh.Text = this.ofdParamArcahn.FileName;
                }
                // Runs even when the dialog was cancelled, so an existing path typed by hand also
                // updates Etat.DernierCheminSelection.
                if (File.Exists(this.txtParamArcanh.Text))
                {
                    Etat.DernierCheminSelection = new FileInfo(this.txtParamArcanh.Text).DirectoryName;
                }
            }
            catch (Exception excep)
            {
                base.AfficherErreur(excep);
            }
        }

        /// <summary>
        /// An empty path stops with an error before any import. A false result from ImportArcanH
        /// only resets the colour; saving, reloading and validation still run. Any exception
        /// invalidates the step and clears the display before the error is shown.
        /// </summary>
        private void btnEnregistrer_Click(object sender, EventArgs e)
        {
            try
            {
                if (String.IsNullOrEmpty(txtParamArcanh.Text))
                {
                    MessageEnc.MessageError("Erreur", Message.FIC_IMPORT_OBLIGATOIRE);
                    return;
                }
                ImporterSrv srv = new ImporterSrv();
                if (!srv.ImportArcanH(this.txtParamArcanh.Text))
                {
                    this.txtParamArcanh.BackColor = Color.White;
                }
                // Saves Etat.EtabEnCours before the labels are refreshed from it.
                this._srvIdentification.Enregistrer(Etat.EtabEnCours);
                this.ChargerDonneesParametrage();
                // Deletes the step's earlier input data, then marks the step valid; the colour
                // test below reads that result back.
                this.GererEtapeApresControles(true);
                if (this._srvEtape.RecupererEtape(EnumEtape.ImportPMSIOuArcanH).Valide)
                {
                    this.txtParamArcanh.BackColor = Color.FromArgb(192, 255, 192);
                }
                else
                {
                    this.txtParamArcanh.BackColor = Color.White;
                }
                MessageEnc.MessageInfo("Information", Message.IMPORT_ARCANH_OK);
            }
            catch (Exception excep)
            {
                GererEtapeApresControles(false);
                this.ViderAffichageParametrage();
                base.AfficherErreur(excep);
            }
        }

        /// <summary>
        /// Any status other than Statut.DG is shown as "ex-OQN".
        /// </summary>
        private void ChargerDonneesParametrage()
        {
            if (Etat.EtabEnCours != null)
            {
                this.lblFinessValeur.Text = Etat.EtabEnCours.FINESS + " - " + Etat.EtabEnCours.RaisonSociale;
                if (Etat.EtabEnCours.Statut == Statut.DG)
                {
                    this.lblStatutValeur.Text = "ex-DG";
                }
                else
                {
                    this.lblStatutValeur.Text = "ex-OQN";
                }
                this.RemplirListeSA();
            }
            else
            {
                this.ViderAffichageParametrage();
            }
        }

        /// <summary>
        /// The counter is incremented before the test, so the 2nd, 4th, 6th... rows are light blue
        /// and the others keep the default colour.
        /// </summary>
        private void RemplirListeSA()
        {
            listView1.Items.Clear();
            List<SA> lstSa = new SaSrv().RecupererTouteSA();
            int cpt = 0;
            foreach (Quatevia.ENCC.AramisBase.DOMAINE.SA sa in lstSa)
            {
                ListViewItem item = new ListViewItem(sa.Numero);
                item.SubItems.Add(sa.Nom);
                item.SubItems.Add(sa.Type.ToString());
                cpt++;
                if ((cpt % 2) == 0)
                {
                    item.BackColor = System.Drawing.Color.LightBlue;
                }
                listView1.Items.Add(item);
            }
        }

        /// <summary>
        /// Also empties the file path text box, so every caller that clears the display loses the
        /// path shown.
        /// </summary>
        private void ViderAffichageParametrage()
        {
            this.lblFinessValeur.Text = string.Empty;
            this.lblStatutValeur.Text = string.Empty;
            this.lblTypeStructureValeur.Text = string.Empty;
            this.txtParamArcanh.Text = string.Empty;
            this.txtParamArcanh.BackColor = Color.White;
            this.listView1.Items.Clear();
        }

        /// <summary>
        /// After the step is invalidated, the tree menu is asked to redraw, since its display
        /// depends on step validity.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            try
            {
                this.ViderAffichageParametrage();
                this.GererEtapeApresControles(false);
                TreeViewMenu.GetInstance().GererAffichageMenu();
            }
            catch (Exception ex)
            {
                base.AfficherErreur(ex);
            }
        }

        /// <summary>
        /// When invalid, resets FichierParam, IdentSej and the stored import type, invalidates the
        /// step, saves the establishment and clears the display. Errors are passed to
        /// base.TraiterErreur.
        /// </summary>
        private void GererEtapeApresControles(bool EtapeValide)
        {
            try
            {
                Service.FichierEntreeMCOSrv.SupprimerDonneesFichierEntree(EnumEtape.ImportPMSIOuArcanH);

                if (EtapeValide)
                {
                    this._srvEtape.ValiderEtape(EnumEtape.ImportPMSIOuArcanH);
                }
                else
                {
                    Etat.EtabEnCours.FichierParam = string.Empty;
                    Etat.EtabEnCours.IdentSej = TypeIdentSejour.AUCUN;
                    _srvverpmsi.EnregistrerTypeUmSac(Service.VerPMSISRV.TypeImportUMSAC.ValeurNull);
                    this._srvEtape.DevaliderEtapeImportPMSIOUArcanh(EnumEtape.ImportPMSIOuArcanH);

                    this._srvIdentification.Enregistrer(Etat.EtabEnCours);
                    ViderAffichageParametrage();
                }
            }
            catch (Exception ex)
            {
                base.TraiterErreur(ex);
            }
        }
    }
}
