/*
 * Screen block for importing one establishment file. Its buttons choose a path, run the import
 * through the MethodeImport delegate, or cancel it through FichierImportSrv and
 * MethodeAnnulerFichier. The import result arrives in DsControle. When NomFichierHtml is set, that
 * result is written as XML and turned into an HTML report by an XSLT stylesheet. The step in
 * EtapeEnCours is validated once every import succeeds. Setting FicImport, DsControle or
 * NomFichierHtml refreshes the counts line and the report link.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Xsl;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;

namespace Quatevia.ENCC.AramisBase.IHM
{
    /// <summary>Import d'un fichier de l'établissement : choix du chemin, import, annulation, résultat et rapport d'erreurs</summary>
    public class ucImportFichier : ucBase
    {
        public delegate void DelegImportFichier();
        public delegate void DelegAnnulerFichier();

        private const AnchorStyles HautDroite = AnchorStyles.Top | AnchorStyles.Right;
        private readonly Label lblTitre = new Label { Location = new Point(3, 4), AutoSize = true, Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) };
        private readonly TextBox txtChemin = new TextBox { Location = new Point(6, 26), Width = 440, Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
        private readonly Button btnParcourir = new Button { Text = "...", Location = new Point(450, 25), Width = 30, Anchor = HautDroite };
        private readonly Button btnEnregistrer = new Button { Text = "Enregistrer", Location = new Point(485, 25), Width = 85, Anchor = HautDroite };
        private readonly Button btnAnnuler = new Button { Text = "Annuler", Location = new Point(575, 25), Width = 75, Anchor = HautDroite };
        private readonly Label lblResultat = new Label { Location = new Point(3, 56), AutoSize = true };
        private readonly LinkLabel lkbRapport = new LinkLabel { Text = "Rapport d'erreurs", Location = new Point(530, 56), AutoSize = true, Anchor = HautDroite, Visible = false };

        /// <summary>
        /// These are the stores behind FicImport, DsControle and NomFichierHtml. Code that assigns
        /// one of these fields directly skips the refresh that the property setter performs.
        /// </summary>
        private FichierImport _ficImport;
        private dsControle _dsControle;
        private FileInfo _nomFichierHtml;
        private bool _gererEnRepertoire;

        public ucImportFichier()
        {
            Size = new Size(660, 80);
            // Pas de mise à l'échelle par l'écran hôte : sous Mono, un bouton ancré à droite et masqué pendant celle-ci reste mal placé
            AutoScaleMode = AutoScaleMode.None;
            Controls.AddRange(new Control[] { lblTitre, txtChemin, btnParcourir, btnEnregistrer, btnAnnuler, lblResultat, lkbRapport });
            btnParcourir.Click += delegate { ChoisirChemin(); };
            btnEnregistrer.Click += delegate { GererImportFichier(); };
            btnAnnuler.Click += delegate { AnnulerFichier(); };
            lkbRapport.LinkClicked += delegate { AfficherRapport(); };
        }

        public DelegImportFichier MethodeImport { get; set; }
        public DelegAnnulerFichier MethodeAnnulerFichier { get; set; }
        public string TitreRapport { get; set; }
        public EnumEtape EtapeEnCours { get; set; }
        public FileInfo NomFichierExportCSV { get; set; }

        public string TitreFichier
        {
            set { lblTitre.Text = value; }
        }

        public bool BtEnregistrerVisible
        {
            set { btnEnregistrer.Visible = value; }
        }

        /// <summary>Un fichier obligatoire ne peut pas être annulé</summary>
        public bool FichierObligatoire
        {
            set { btnAnnuler.Visible = !value; }
        }

        /// <summary>Vrai : on choisit un répertoire (établissement multi-FINESS), sinon un fichier</summary>
        public bool GererEnRepertoire
        {
            set { _gererEnRepertoire = value; }
        }

        public Color LkbRapportColor
        {
            set { lkbRapport.LinkColor = value; }
        }

        public string CheminTextBox
        {
            get { return txtChemin.Text; }
            set { txtChemin.Text = value; }
        }

        public FichierImport FicImport
        {
            get { return _ficImport; }
            set { _ficImport = value; Rafraichir(); }
        }

        public dsControle DsControle
        {
            get { return _dsControle; }
            set { _dsControle = value; Rafraichir(); }
        }

        public FileInfo NomFichierHtml
        {
            get { return _nomFichierHtml; }
            set { _nomFichierHtml = value; Rafraichir(); }
        }

        /// <summary>Lance l'import (MethodeImport) puis écrit le rapport HTML du contrôle</summary>
        public void GererImportFichier()
        {
            if (MethodeImport == null)
                return;
            Cursor = Cursors.WaitCursor;
            try
            {
                // The previous result is cleared first, so _dsControle can be non-null afterwards
                // only if MethodeImport assigned it. A failed import therefore leaves no stale
                // counts from the earlier run.
                DsControle = null;
                MethodeImport();
                // The HTML report needs both a control result and a target path. Without a path,
                // the result appears only as counts.
                if (_dsControle != null && _nomFichierHtml != null)
                    EcrireRapportHtml();
                // L'étape de l'écran est validée quand plus aucun import n'est en échec
                if (_dsControle != null && _dsControle.FichierEnControl.ImportOK && new FichierImportSrv().VerifImportToutOk())
                    new EtapeSrv().ValiderEtape(EtapeEnCours);
            }
            catch (Exception ex)
            {
                // An AramisInfoException raised during the import is shown as information; any
                // other exception is shown as an error.
                TraiterErreur(ex);
            }
            finally
            {
                // This runs even when the import throws, so the cursor is restored and the counts
                // and link match the state that was reached.
                Cursor = Cursors.Default;
                Rafraichir();
            }
        }

        /// <summary>Sous Mono, l'ancrage ne déplace pas un bouton masqué : les boutons suivent la zone du chemin</summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            // Each button is placed from the previous control's right edge, with gaps of 4, 5 and
            // 5 pixels, including hidden buttons. A box at 6 with width 440 ends at 446, which
            // gives 450, 485 and 575.
            btnParcourir.Left = txtChemin.Right + 4;
            btnEnregistrer.Left = btnParcourir.Right + 5;
            btnAnnuler.Left = btnEnregistrer.Right + 5;
        }

        private string NomFichierXml
        {
            // The extension is swapped, so Rapports\Fic1.html gives Rapports\Fic1.xml.
            // AfficherRapport is reached only through the link, which is visible only when
            // _nomFichierHtml is set.
            get { return Path.ChangeExtension(_nomFichierHtml.FullName, ".xml"); }
        }

        private void EcrireRapportHtml()
        {
            // The XML must be written before the transform, because the stylesheet reads that
            // file. The XML also lets AfficherRapport rebuild the report later. The stylesheet
            // IHM\Erreur.xslt is loaded from the startup folder.
            Directory.CreateDirectory(_nomFichierHtml.DirectoryName);
            _dsControle.WriteXml(NomFichierXml);
            XslCompiledTransform xslt = new XslCompiledTransform();
            xslt.Load(Application.StartupPath + "\\IHM\\Erreur.xslt");
            xslt.Transform(NomFichierXml, _nomFichierHtml.FullName);
        }

        private void Rafraichir()
        {
            // For the counts, the control result's file is preferred over FicImport. When a file
            // is known, the link turns red for any blocking error (NbErreurB 3) and green at 0,
            // overriding LkbRapportColor. The link is shown only while the HTML file exists.
            FichierImport f = _dsControle != null ? _dsControle.FichierEnControl : _ficImport;
            lblResultat.Text = f == null ? "" : string.Format("Lignes : {0}    Erreurs bloquantes : {1}    Erreurs non bloquantes : {2}",
                f.NbLignes, f.NbErreurB, f.NbErreurNB);
            if (f != null)
                lkbRapport.LinkColor = f.NbErreurB > 0 ? Color.Red : Color.Green;
            lkbRapport.Visible = _nomFichierHtml != null && File.Exists(_nomFichierHtml.FullName);
        }

        private void ChoisirChemin()
        {
            // The dialog opens preset with the current text; cancelling leaves the text unchanged.
            if (_gererEnRepertoire)
            {
                using (FolderBrowserDialog dlg = new FolderBrowserDialog { SelectedPath = txtChemin.Text })
                    if (dlg.ShowDialog() == DialogResult.OK)
                        txtChemin.Text = dlg.SelectedPath;
            }
            else
            {
                using (OpenFileDialog dlg = new OpenFileDialog { FileName = txtChemin.Text })
                    if (dlg.ShowDialog() == DialogResult.OK)
                        txtChemin.Text = dlg.FileName;
            }
        }

        /// <summary>Oublie l'import du fichier et son rapport, puis lance MethodeAnnulerFichier</summary>
        private void AnnulerFichier()
        {
            try
            {
                // Here, unlike in Rafraichir, FicImport takes priority. The cancelled record is
                // reread into the field without a refresh. The DsControle assignment below then
                // calls Rafraichir, which shows the reread counts.
                FichierImport f = _ficImport ?? (_dsControle != null ? _dsControle.FichierEnControl : null);
                if (f != null)
                {
                    FichierImportSrv srv = new FichierImportSrv();
                    srv.AnnulerFichierImporte(f.Id, EtapeEnCours);
                    _ficImport = srv.RecupererFichierImportParId(f.Id);
                }
                txtChemin.Text = "";
                // Only the HTML file is deleted. That is enough to hide the link, because
                // Rafraichir checks for that file.
                if (_nomFichierHtml != null && File.Exists(_nomFichierHtml.FullName))
                    File.Delete(_nomFichierHtml.FullName);
                DsControle = null;
                if (MethodeAnnulerFichier != null)
                    MethodeAnnulerFichier();
            }
            catch (Exception ex)
            {
                TraiterErreur(ex);
            }
        }

        /// <summary>Ouvre le rapport du dernier contrôle (relu du fichier XML après un redémarrage)</summary>
        private void AfficherRapport()
        {
            try
            {
                // The in-memory result is used first; otherwise the XML written by
                // EcrireRapportHtml is reread. With neither, the viewer opens modeless with an
                // empty grid.
                dsControle ds = _dsControle;
                if (ds == null && File.Exists(NomFichierXml))
                {
                    ds = new dsControle();
                    ds.ReadXml(NomFichierXml);
                }
                new frmReportView
                {
                    ModuleRapport = frmReportView.Module.Erreur,
                    DataSetXml = ds,
                    Nomfichierhtml = _nomFichierHtml,
                    NomfichierCSVPerso = NomFichierExportCSV,
                    NomDataTable = "ERREUR",
                    TitreFenetre = TitreRapport
                }.Show();
            }
            catch (Exception ex)
            {
                TraiterErreur(ex);
            }
        }
    }
}
