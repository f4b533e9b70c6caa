/*
 * Shows one table of a DataSet in a read-only grid, with links that open an HTML file and a CSV
 * file. The caller sets the properties and then shows the form. OnLoad copies the title, hides
 * each link whose file is null and binds the named table. Once binding completes, the columns are
 * resized and, in the Erreur module, blocking rows are coloured red.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Quatevia.ENCC.AramisBase.COMMON;

namespace Quatevia.ENCC.AramisBase.IHM
{
    /// <summary>Affiche une table d'un rapport (erreurs, données, LEG) et ouvre ses fichiers HTML et CSV</summary>
    public class frmReportView : Form
    {
        public enum Module
        {
            LEG,
            Erreur
        }

        private readonly Label lblTitre = new Label { Dock = DockStyle.Top, Height = 28, Font = new Font(SystemFonts.DefaultFont.FontFamily, 11F, FontStyle.Bold) };
        private readonly LinkLabel lkbHtml = new LinkLabel { Text = "Ouvrir le rapport HTML", AutoSize = true };
        private readonly LinkLabel lkbCsv = new LinkLabel { Text = "Ouvrir le fichier CSV", AutoSize = true };
        private readonly DataGridView grdDonnees = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false };

        public frmReportView()
        {
            Size = new Size(900, 600);
            StartPosition = FormStartPosition.CenterParent;
            FlowLayoutPanel liens = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 28 };
            liens.Controls.AddRange(new Control[] { lkbHtml, lkbCsv });
            Controls.AddRange(new Control[] { grdDonnees, liens, lblTitre });
            // The handlers read the properties when clicked, so files assigned after construction
            // are used. OnLoad hides a link whose file was null at load.
            lkbHtml.LinkClicked += delegate { Ouvrir(Nomfichierhtml); };
            lkbCsv.LinkClicked += delegate { Ouvrir(NomfichierCSVPerso); };
            // Rows exist only after binding completes, so column sizing and the red marking run
            // here and not in OnLoad.
            grdDonnees.DataBindingComplete += delegate
            {
                grdDonnees.AutoResizeColumns();
                MarquerErreursBloquantes();
            };
        }

        public Module ModuleRapport { get; set; }
        public DataSet DataSetXml { get; set; }
        public FileInfo Nomfichierhtml { get; set; }
        public FileInfo NomfichierCSVPerso { get; set; }
        public string NomDataTable { get; set; }
        public string TitreFenetre { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Text = lblTitre.Text = TitreFenetre;
            lkbHtml.Visible = Nomfichierhtml != null;
            lkbCsv.Visible = NomfichierCSVPerso != null;
            // If the DataSet is null or has no table of that name, nothing is bound and the grid
            // stays empty.
            if (DataSetXml != null && DataSetXml.Tables.Contains(NomDataTable))
                grdDonnees.DataSource = DataSetXml.Tables[NomDataTable];
        }

        /// <summary>Module Erreur : les erreurs bloquantes en rouge</summary>
        private void MarquerErreursBloquantes()
        {
            if (ModuleRapport != Module.Erreur || !grdDonnees.Columns.Contains("BLOQUANT"))
                return;
            // true.Equals matches only a cell holding boolean true. False, DBNull or any other
            // value leaves the row colour unchanged.
            foreach (DataGridViewRow row in grdDonnees.Rows)
                if (true.Equals(row.Cells["BLOQUANT"].Value))
                    row.DefaultCellStyle.ForeColor = Color.Red;
        }

        private static void Ouvrir(FileInfo fichier)
        {
            try
            {
                // Process.Start opens the path with the application associated with its type. Any
                // failure is shown in an error box with the path and is not rethrown.
                Process.Start(fichier.FullName);
            }
            catch (Exception ex)
            {
                MessageEnc.MessageError("Ouverture impossible", fichier.FullName + "\n" + ex.Message);
            }
        }
    }
}
