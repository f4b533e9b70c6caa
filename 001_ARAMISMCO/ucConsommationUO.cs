/*
 * Runs the UO consumption step screen, with one ucImportFichier control for each of files 3, 4,
 * 4bis, 5 and 6, each paired with its own checking service. The constructor first lets
 * InitializeComponent create the controls with default settings, then gives each one its title,
 * its report and CSV paths in the working directory, its stored import record and two callbacks.
 * When the user imports a file, the import control calls back the matching ImporterFichier method.
 * That method checks the chosen path, hands the resulting dsControle back to the control and
 * writes a synthesis CSV. Cancelling any file goes through AnnulerImportFichier, which may
 * validate the step again. On Enter, missing prerequisite steps are reported, and four of the
 * imports are disabled for establishments without ParticipationEnc.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using System.Drawing;

using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.Aramis.Service;
using System.IO;

using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.COMMON;
using Quatevia.ENCC.AramisBase.IHM;
using Quatevia.ENCC.AramisBase.SERVICE;

namespace Quatevia.ENCC.Aramis
{
    /// <summary>
    /// UserControl de gestion de la consommaion des UO
    /// </summary>
    public class ucConsommationUO : Quatevia.ENCC.AramisBase.IHM.ucBase {
        /// <summary>
        /// DataSet des erreurs du Fic 3.
        /// </summary>
        private dsControle _dsControleConsoSAMT_HorsLAbo;
        /// <summary>
        /// DataSet des erreurs du Fic 4.
        /// </summary>
        private dsControle _dsControleConsoSAMT_Labo;
        /// <summary>
        /// DataSet des erreurs du Fic 4bis.
        /// </summary>
        private dsControle _dsControleFic4bis;
        /// <summary>
        /// DataSet des erreurs du Fic 6.
        /// </summary>
        private dsControle _dsControleConsoSiips;
        /// <summary>
        /// DataSet des erreurs du Fic 5.
        /// </summary>
        private dsControle _dsControleConsoSAMX_Rea;
        /// <summary>
        /// Component de l'IHM
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Controle d'Import pour le fichier F03_ConsoCOMMUM.
        /// </summary>
        private ucImportFichier ifConsoSAMT_HorsLAbo;
        /// <summary>
        /// Controle d'Import pour le fichier F04_ConsoSAMT_Labo.
        /// </summary>
        private ucImportFichier ifConsoSAMT_Labo;
        /// <summary>
        /// Controle d'Import pour le fichier F05_ConsoSAMX_Rea.
        /// </summary>
        private ucImportFichier ifConsoSAMX_Rea;
        /// <summary>
        /// Label principal sur l'ucConsommationUO.
        /// </summary>
        private System.Windows.Forms.Label lblTitre;
        /// <summary>
        /// Controle d'Import pour le fichier Fic4bis.
        /// </summary>
        private ucImportFichier ifFic4bis;
        /// <summary>
        /// Controle d'Import pour le fichier F06_ConsoSiips.
        /// </summary>
        private ucImportFichier ifConsoSiips;
        /// <summary>
        /// Répertoire dans lequel vont etre produis les fichiers de résultats de controles
        /// </summary>
        /// <remarks>Il s'agit du repertoire où se trouve la base de production en cours</remarks>
        private string _repTrav = Etat.EtabEnCours.CheminFichiers;

        /// <summary>
        /// Instance du service regroupant les regles de controle du fichier F03.
        /// </summary>
        private F03_ConsoSAMT_HorsLAboSrv srvConsoSAMT_HorsLAbo = new F03_ConsoSAMT_HorsLAboSrv();
        /// <summary>
        /// Instance du service regroupant les regles de controle du fichier F04.
        /// </summary>
        private F04_ConsoSAMT_LaboSrv srvConsoSAMT_Labo = new F04_ConsoSAMT_LaboSrv();
        /// <summary>
        /// Instance du service regroupant les regles de controle du fichier Fic4bis.
        /// </summary>
        private F04_bisSrv srvFic4bis = new F04_bisSrv();
        /// <summary>
        /// Instance du service regroupant les regles de controle du fichier F06.
        /// </summary>
        private F06_ConsoSiipsSrv srvConsoSiips = new F06_ConsoSiipsSrv();
        /// <summary>
        /// Instance du service regroupant les regles de controle du fichier F05.
        /// </summary>
        private F05_ConsoSAMX_ReaSrv srvConsoSAMX_Rea = new F05_ConsoSAMX_ReaSrv();

        /// <summary>
        /// l'étape en cours du guichet VSI
        /// </summary>
        private EnumEtape _etapeEnCours = EnumEtape.CONSOMMATIONUO;
        /// <summary>
        /// Service métier: Recuperation du libellé des étapes
        /// </summary>
        private EtapeSrv _srvEtape = new EtapeSrv();
        /// <summary>
        /// Le service associé aux fichiers d'import
        /// </summary>
        private FichierImportSrv _srvfiimport = new FichierImportSrv();
        /// <summary>
        /// Constructeur
        /// </summary>
        public ucConsommationUO() {
            // This call must come first, because it creates the six child controls and gives them
            // default values: disabled, empty path, null callbacks, and file 3 mandatory. The
            // blocks below then override those defaults. Any access to the controls before this
            // call would hit null fields.
            InitializeComponent();

            // Initialisation du controlleur ucImportFichier
            #region init ucImport F3
            this.ifConsoSAMT_HorsLAbo.TitreFichier = "Fichier 3 : Consommation des UO par séjour et SAMT hors laboratoire";
            this.ifConsoSAMT_HorsLAbo.TitreRapport = "Résultat de l'import du fichier 3";
            // The import control keeps this delegate and calls it to run the import, and
            // ImporterFichier3 reads the path back from CheminTextBox.
            this.ifConsoSAMT_HorsLAbo.MethodeImport = new ucImportFichier.DelegImportFichier(ImporterFichier3);
            // All five controls share this single cancel callback, since it acts on the step as a
            // whole rather than on one file.
            this.ifConsoSAMT_HorsLAbo.MethodeAnnulerFichier = new ucImportFichier.DelegAnnulerFichier(AnnulerImportFichier);
            // This overrides the true set in InitializeComponent, so after construction no file of
            // this step is mandatory.
            this.ifConsoSAMT_HorsLAbo.FichierObligatoire = false;
            // _repTrav is filled by its field initializer before this body runs. The file name is
            // appended with no separator, so a working directory of D:\Etab\ gives
            // D:\Etab\ErreurConsoSAMT_HorsLAbo.html.
            this.ifConsoSAMT_HorsLAbo.NomFichierHtml = new FileInfo(this._repTrav + ("ErreurConsoSAMT_HorsLAbo.html"));
            // The CSV path is derived from the HTML path by replacing ".html" with "_SYNTH.csv",
            // which gives D:\Etab\ErreurConsoSAMT_HorsLAbo_SYNTH.csv in the example above.
            this.ifConsoSAMT_HorsLAbo.NomFichierExportCSV = new FileInfo(this.ifConsoSAMT_HorsLAbo.NomFichierHtml.FullName.Replace(".html", "_SYNTH.csv")); 

            this.ifConsoSAMT_HorsLAbo.Enabled = true;
            // This fetches the stored import record for this file by its id, and the next line
            // turns a null record into an empty path.
            this.ifConsoSAMT_HorsLAbo.FicImport = _srvfiimport.RecupererFichierImportParId(3);
            this.ifConsoSAMT_HorsLAbo.CheminTextBox = this.ifConsoSAMT_HorsLAbo.FicImport == null ? String.Empty : this.ifConsoSAMT_HorsLAbo.FicImport.CheminFichier;
            this.ifConsoSAMT_HorsLAbo.BtEnregistrerVisible = true;
            // Whether the control works on a directory rather than a single file follows the
            // establishment's EstMultiFiness flag.
            this.ifConsoSAMT_HorsLAbo.GererEnRepertoire = Etat.EtabEnCours.EstMultiFiness;

            #endregion
            #region init ucImport F4
            this.ifConsoSAMT_Labo.TitreFichier = "Fichier 4 : Consommation des UO par séjour et SAMT de laboratoire";
            this.ifConsoSAMT_Labo.TitreRapport = "Résultat de l'import du fichier 4";
            this.ifConsoSAMT_Labo.MethodeImport = new ucImportFichier.DelegImportFichier(ImporterFichier4);
            this.ifConsoSAMT_Labo.MethodeAnnulerFichier = new ucImportFichier.DelegAnnulerFichier(AnnulerImportFichier);
            this.ifConsoSAMT_Labo.FichierObligatoire = false;
            this.ifConsoSAMT_Labo.NomFichierHtml = new FileInfo(this._repTrav + ("ErreurConsoSAMT_Labo.html"));
            this.ifConsoSAMT_Labo.NomFichierExportCSV = new FileInfo(this.ifConsoSAMT_Labo.NomFichierHtml.FullName.Replace(".html", "_SYNTH.csv")); 

            this.ifConsoSAMT_Labo.Enabled = true;
            // This is the same lookup as for file 3, but the id here comes from the TypeFichier
            // enum instead of a literal.
            this.ifConsoSAMT_Labo.FicImport = _srvfiimport.RecupererFichierImportParId((int)TypeFichier.ConsoSAMT_Labo);
            this.ifConsoSAMT_Labo.CheminTextBox = this.ifConsoSAMT_Labo.FicImport == null ? String.Empty : this.ifConsoSAMT_Labo.FicImport.CheminFichier;
            this.ifConsoSAMT_Labo.BtEnregistrerVisible = true;
            this.ifConsoSAMT_Labo.GererEnRepertoire = Etat.EtabEnCours.EstMultiFiness;
            #endregion
            #region init ucImport Fic4bis
            this.ifFic4bis.TitreFichier = "Fichier 4bis : Recueil des actes HTN et de leurs cotations";
            this.ifFic4bis.TitreRapport = "Résultat de l'import du fichier 4 bis";
            this.ifFic4bis.MethodeImport = new ucImportFichier.DelegImportFichier(ImporterFichier4bis);
            this.ifFic4bis.MethodeAnnulerFichier = new ucImportFichier.DelegAnnulerFichier(AnnulerImportFichier);
            this.ifFic4bis.FichierObligatoire = false;
            // Each file writes its own report name in the same working directory, so the reports
            // of the five imports never overwrite one another.
            this.ifFic4bis.NomFichierHtml = new FileInfo(this._repTrav + ("ErreurConsoActesHTN.html"));
            this.ifFic4bis.NomFichierExportCSV = new FileInfo(this.ifFic4bis.NomFichierHtml.FullName.Replace(".html", "_SYNTH.csv")); 

            this.ifFic4bis.Enabled = true;
            this.ifFic4bis.FicImport = _srvfiimport.RecupererFichierImportParId(11);
            this.ifFic4bis.CheminTextBox = this.ifFic4bis.FicImport == null ? String.Empty : this.ifFic4bis.FicImport.CheminFichier;
            this.ifFic4bis.BtEnregistrerVisible = true;
            this.ifFic4bis.GererEnRepertoire = Etat.EtabEnCours.EstMultiFiness;
            #endregion
            #region init ucImport Fic5
            this.ifConsoSAMX_Rea.TitreFichier = "Fichier 5 : Consommation des Omégas par séjour et SAC de réanimation";
            this.ifConsoSAMX_Rea.TitreRapport = "Résultat de l'import du fichier 5";
            this.ifConsoSAMX_Rea.MethodeImport = new ucImportFichier.DelegImportFichier(ImporterFichier5);
            this.ifConsoSAMX_Rea.MethodeAnnulerFichier = new ucImportFichier.DelegAnnulerFichier(AnnulerImportFichier);
            this.ifConsoSAMX_Rea.FichierObligatoire = false;
            this.ifConsoSAMX_Rea.NomFichierHtml = new FileInfo(this._repTrav + ("ErreurConsoSAMX_Rea.html"));
            this.ifConsoSAMX_Rea.NomFichierExportCSV = new FileInfo(this.ifConsoSAMX_Rea.NomFichierHtml.FullName.Replace(".html", "_SYNTH.csv")); 

            this.ifConsoSAMX_Rea.Enabled = true;
            this.ifConsoSAMX_Rea.FicImport = _srvfiimport.RecupererFichierImportParId(5);
            this.ifConsoSAMX_Rea.CheminTextBox = this.ifConsoSAMX_Rea.FicImport == null ? String.Empty : this.ifConsoSAMX_Rea.FicImport.CheminFichier;
            this.ifConsoSAMX_Rea.BtEnregistrerVisible = true;
            this.ifConsoSAMX_Rea.GererEnRepertoire = Etat.EtabEnCours.EstMultiFiness;
            #endregion
            #region init ucImport Fic6
            this.ifConsoSiips.TitreFichier = "Fichier 6 : Consommation de SIIPS par RUM";
            this.ifConsoSiips.TitreRapport = "Résultat de l'import du fichier 6";
            this.ifConsoSiips.MethodeImport = new ucImportFichier.DelegImportFichier(ImporterFichier6);
            this.ifConsoSiips.MethodeAnnulerFichier = new ucImportFichier.DelegAnnulerFichier(AnnulerImportFichier);
            this.ifConsoSiips.FichierObligatoire = false;
            this.ifConsoSiips.NomFichierHtml = new FileInfo(this._repTrav + ("ErreurConsoSiips.html"));
            this.ifConsoSiips.NomFichierExportCSV = new FileInfo(this.ifConsoSiips.NomFichierHtml.FullName.Replace(".html", "_SYNTH.csv")); 

            // The file 6 control is enabled here and, unlike the other four, it is never disabled
            // again in ucConsommationUO_Enter.
            this.ifConsoSiips.Enabled = true;
            this.ifConsoSiips.FicImport = _srvfiimport.RecupererFichierImportParId(6);
            this.ifConsoSiips.CheminTextBox = this.ifConsoSiips.FicImport == null ? String.Empty : this.ifConsoSiips.FicImport.CheminFichier;
            this.ifConsoSiips.BtEnregistrerVisible = true;
            this.ifConsoSiips.GererEnRepertoire = Etat.EtabEnCours.EstMultiFiness;
            #endregion
        }

        /// <summary>
        /// This handler is empty, but it is wired to Load and also called directly at the end of
        /// ucConsommationUO_Enter, so any code added here runs on both events.
        /// </summary>
        private void ucConsommationUO_Load(object sender, EventArgs e) {

        }

        /// <summary>
        /// Initialisation créée lors de l'Entrée dans le contrôle.
        /// </summary>
        private void ucConsommationUO_Enter(object sender, EventArgs e) {
            string msgerr = String.Empty;
            string msgentete = "Pour activer l'étape Consommation d'UO, les étapes suivantes doivent être réalisées :\n";
            // As the header above says, a non-empty result lists the steps still to be done. It is
            // only shown to the user and does not stop the rest of this method.
            msgerr = this._srvEtape.GererMessageEtape(this._etapeEnCours);
            if (msgerr != String.Empty) {
                MessageEnc.MessageError("Etape indisponible", msgentete + msgerr);
            }
            // Without ParticipationEnc, files 3, 4, 4bis and 5 are disabled while file 6 keeps its
            // state. Nothing here enables them again, so they stay disabled on later entries.
            if (!Etat.EtabEnCours.ParticipationEnc) {
                this.ifConsoSAMT_HorsLAbo.Enabled = false;
                this.ifConsoSAMT_Labo.Enabled = false;
                this.ifFic4bis.Enabled = false;
                this.ifConsoSAMX_Rea.Enabled = false;
            }
            // The Load handler is run again on every entry into the control.
            this.ucConsommationUO_Load(this, new EventArgs());
        }

        /// <summary>
        /// Méthode de suppression de l'import
        /// </summary>
        private void AnnulerImportFichier() {
            try {
                // A new FichierImportSrv is created here instead of reusing the _srvfiimport
                // field.
                FichierImportSrv fichierImportSrv = new FichierImportSrv();
                // The step is validated only when VerifImportToutOk returns true; otherwise the
                // step status is left as it was.
                if (fichierImportSrv.VerifImportToutOk()) {
                    this._srvEtape.ValiderEtape(this._etapeEnCours);
                }
            } catch (Exception ex) {
                // Errors are passed to TraiterErreur from ucBase instead of being raised back to
                // the import control that called this method.
                TraiterErreur(ex);
            } 
        }
 
        /// <summary>
        /// Méthode d'import pour le fichier F03 - ConsoCOMMUM
        /// </summary>
        private void ImporterFichier3() {
            try {
                // The file 3 checks run on the path currently in the control's text box, which the
                // user may have edited since construction. The field is replaced only if this call
                // returns normally.
                this._dsControleConsoSAMT_HorsLAbo = this.srvConsoSAMT_HorsLAbo.ControlerConsoCOMMUM(this.ifConsoSAMT_HorsLAbo.CheminTextBox);
                // The dataset is handed to the control before the CSV is written, so the control
                // sees the new errors even if CSV generation later throws.
                this.ifConsoSAMT_HorsLAbo.DsControle = this._dsControleConsoSAMT_HorsLAbo;
                // The CSV name is recomputed on each import so that it follows NomFichierHtml if
                // that property has changed since the constructor ran.
                this.ifConsoSAMT_HorsLAbo.NomFichierExportCSV = new FileInfo(this.ifConsoSAMT_HorsLAbo.NomFichierHtml.FullName.Replace(".html", "_SYNTH.csv"));
                // The synthesis CSV is written from the same dataset the control now displays.
                this.srvConsoSAMT_HorsLAbo.GenererCSVStandard(this._dsControleConsoSAMT_HorsLAbo, this.ifConsoSAMT_HorsLAbo.NomFichierExportCSV.FullName);
            } catch (Exception ex) {
                // If the checks throw, no CSV is written, and both the field and the control keep
                // the previous dataset.
                TraiterErreur(ex);
            }
        }

        /// <summary>
        /// Méthode d'import pour le fichier F04 - ConsoSAMT_Labo
        /// </summary>
        private void ImporterFichier4() {
            try {
                // This follows the same sequence as ImporterFichier3, using the laboratory checks
                // of file 4 and its own dataset field.
                this._dsControleConsoSAMT_Labo = this.srvConsoSAMT_Labo.ControleConsoSAMTLabo(this.ifConsoSAMT_Labo.CheminTextBox);
                this.ifConsoSAMT_Labo.DsControle = this._dsControleConsoSAMT_Labo;
                this.ifConsoSAMT_Labo.NomFichierExportCSV = new FileInfo(this.ifConsoSAMT_Labo.NomFichierHtml.FullName.Replace(".html", "_SYNTH.csv"));
                // The CSV is written by the file 4 service, so each file keeps its own synthesis
                // format logic.
                this.srvConsoSAMT_Labo.GenererCSVStandard(this._dsControleConsoSAMT_Labo, this.ifConsoSAMT_Labo.NomFichierExportCSV.FullName);
            } catch (Exception ex) {
                TraiterErreur(ex);
            }
        }

        /// <summary>
        /// Méthode d'import pour le fichier Fic4bis
        /// </summary>
        private void ImporterFichier4bis() {
            try {
                // This follows the same sequence, using ControlerActesHTN on the file 4bis path.
                this._dsControleFic4bis = this.srvFic4bis.ControlerActesHTN(this.ifFic4bis.CheminTextBox);
                this.ifFic4bis.DsControle = this._dsControleFic4bis;
                this.ifFic4bis.NomFichierExportCSV = new FileInfo(this.ifFic4bis.NomFichierHtml.FullName.Replace(".html", "_SYNTH.csv"));
                this.srvFic4bis.GenererCSVStandard(this._dsControleFic4bis, this.ifFic4bis.NomFichierExportCSV.FullName);
            } catch (Exception ex) {
                // A failure in file 4bis leaves the other files' datasets and reports untouched,
                // since each import uses only its own field and control.
                TraiterErreur(ex);
            }
        }

        /// <summary>
        /// Méthode d'import pour le fichier Fic6
        /// </summary>
        private void ImporterFichier6() {
            try {
                // This follows the same sequence, using the file 6 service and the path typed into
                // ifConsoSiips.
                this._dsControleConsoSiips = this.srvConsoSiips.ControleConsoSiips(this.ifConsoSiips.CheminTextBox);
                this.ifConsoSiips.DsControle = this._dsControleConsoSiips;
                this.ifConsoSiips.NomFichierExportCSV = new FileInfo(this.ifConsoSiips.NomFichierHtml.FullName.Replace(".html", "_SYNTH.csv"));
                // The CSV goes next to ErreurConsoSiips.html and is named
                // ErreurConsoSiips_SYNTH.csv.
                this.srvConsoSiips.GenererCSVStandard(this._dsControleConsoSiips, this.ifConsoSiips.NomFichierExportCSV.FullName);
            } catch (Exception ex) {
                TraiterErreur(ex);
            } 
        }

        /// <summary>
        /// Méthode d'import pour le fichier Fic5
        /// </summary>
        private void ImporterFichier5() {
            try {
                // This follows the same sequence, using ControlerConsoSAMXRea on the file 5 path.
                this._dsControleConsoSAMX_Rea = this.srvConsoSAMX_Rea.ControlerConsoSAMXRea(this.ifConsoSAMX_Rea.CheminTextBox);
                this.ifConsoSAMX_Rea.DsControle = this._dsControleConsoSAMX_Rea;
                this.ifConsoSAMX_Rea.NomFichierExportCSV = new FileInfo(this.ifConsoSAMX_Rea.NomFichierHtml.FullName.Replace(".html", "_SYNTH.csv"));
                this.srvConsoSAMX_Rea.GenererCSVStandard(this._dsControleConsoSAMX_Rea, this.ifConsoSAMX_Rea.NomFichierExportCSV.FullName);
            } catch (Exception ex) {
                // As with the other imports, the exception is handled here, so the import
                // control's call always returns normally.
                TraiterErreur(ex);
            }
        }

        /// <summary>
        /// Méthode de nettoyage au Dispose.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // components is disposed only when called through Dispose() rather than a finalizer,
            // and only if it was created. base.Dispose then releases the child controls held in
            // Controls.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Méthode d'initialisation de l'IHM.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucConsommationUO));
            this.ifConsoSAMT_HorsLAbo = new ucImportFichier();
            this.ifConsoSAMT_Labo = new ucImportFichier();
            this.ifConsoSAMX_Rea = new ucImportFichier();
            this.lblTitre = new System.Windows.Forms.Label();
            this.ifFic4bis = new ucImportFichier();
            this.ifConsoSiips = new ucImportFichier();
            this.SuspendLayout();
            // 
            // ifConsoSAMT_HorsLAbo
            // 
            this.ifConsoSAMT_HorsLAbo.BtEnregistrerVisible = false;
            this.ifConsoSAMT_HorsLAbo.CheminTextBox = "";
            this.ifConsoSAMT_HorsLAbo.Enabled = false;
            this.ifConsoSAMT_HorsLAbo.EtapeEnCours = Quatevia.ENCC.AramisBase.DOMAINE.EnumEtape.CONSOMMATIONUO;
            this.ifConsoSAMT_HorsLAbo.FichierObligatoire = true;
            this.ifConsoSAMT_HorsLAbo.FicImport = null;
            this.ifConsoSAMT_HorsLAbo.Location = new System.Drawing.Point(0, 35);
            this.ifConsoSAMT_HorsLAbo.MethodeAnnulerFichier = null;
            this.ifConsoSAMT_HorsLAbo.MethodeImport = null;
            this.ifConsoSAMT_HorsLAbo.Name = "ifConsoSAMT_HorsLAbo";
            this.ifConsoSAMT_HorsLAbo.NomFichierExportCSV = null;
            this.ifConsoSAMT_HorsLAbo.NomFichierHtml = null;
            this.ifConsoSAMT_HorsLAbo.Size = new System.Drawing.Size(780, 92);
            this.ifConsoSAMT_HorsLAbo.TabIndex = 0;
            this.ifConsoSAMT_HorsLAbo.TitreRapport = null;
            // 
            // ifConsoSAMT_Labo
            // 
            this.ifConsoSAMT_Labo.BtEnregistrerVisible = false;
            this.ifConsoSAMT_Labo.CheminTextBox = "";
            this.ifConsoSAMT_Labo.Enabled = false;
            this.ifConsoSAMT_Labo.EtapeEnCours = Quatevia.ENCC.AramisBase.DOMAINE.EnumEtape.CONSOMMATIONUO;
            this.ifConsoSAMT_Labo.FichierObligatoire = false;
            this.ifConsoSAMT_Labo.FicImport = null;
            this.ifConsoSAMT_Labo.Location = new System.Drawing.Point(0, 133);
            this.ifConsoSAMT_Labo.MethodeAnnulerFichier = null;
            this.ifConsoSAMT_Labo.MethodeImport = null;
            this.ifConsoSAMT_Labo.Name = "ifConsoSAMT_Labo";
            this.ifConsoSAMT_Labo.NomFichierExportCSV = null;
            this.ifConsoSAMT_Labo.NomFichierHtml = null;
            this.ifConsoSAMT_Labo.Size = new System.Drawing.Size(783, 92);
            this.ifConsoSAMT_Labo.TabIndex = 1;
            this.ifConsoSAMT_Labo.TitreRapport = null;
            // 
            // ifConsoSAMX_Rea
            // 
            this.ifConsoSAMX_Rea.BtEnregistrerVisible = false;
            this.ifConsoSAMX_Rea.CheminTextBox = "";
            this.ifConsoSAMX_Rea.Enabled = false;
            this.ifConsoSAMX_Rea.EtapeEnCours = Quatevia.ENCC.AramisBase.DOMAINE.EnumEtape.CONSOMMATIONUO;
            this.ifConsoSAMX_Rea.FichierObligatoire = false;
            this.ifConsoSAMX_Rea.FicImport = null;
            this.ifConsoSAMX_Rea.Location = new System.Drawing.Point(-2, 327);
            this.ifConsoSAMX_Rea.MethodeAnnulerFichier = null;
            this.ifConsoSAMX_Rea.MethodeImport = null;
            this.ifConsoSAMX_Rea.Name = "ifConsoSAMX_Rea";
            this.ifConsoSAMX_Rea.NomFichierExportCSV = null;
            this.ifConsoSAMX_Rea.NomFichierHtml = null;
            this.ifConsoSAMX_Rea.Size = new System.Drawing.Size(783, 92);
            this.ifConsoSAMX_Rea.TabIndex = 2;
            this.ifConsoSAMX_Rea.TitreRapport = null;
            // 
            // lblTitre
            // 
            this.lblTitre.AutoSize = true;
            this.lblTitre.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitre.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.lblTitre.Location = new System.Drawing.Point(0, 0);
            this.lblTitre.Name = "lblTitre";
            this.lblTitre.Size = new System.Drawing.Size(178, 20);
            this.lblTitre.TabIndex = 54;
            this.lblTitre.Text = "Consommation d\'UO ";
            // 
            // ifFic4bis
            // 
            this.ifFic4bis.BtEnregistrerVisible = false;
            this.ifFic4bis.CheminTextBox = "";
            this.ifFic4bis.Enabled = false;
            this.ifFic4bis.EtapeEnCours = Quatevia.ENCC.AramisBase.DOMAINE.EnumEtape.CONSOMMATIONUO;
            this.ifFic4bis.FichierObligatoire = false;
            this.ifFic4bis.FicImport = null;
            this.ifFic4bis.Location = new System.Drawing.Point(0, 225);
            this.ifFic4bis.MethodeAnnulerFichier = null;
            this.ifFic4bis.MethodeImport = null;
            this.ifFic4bis.Name = "ifFic4bis";
            this.ifFic4bis.NomFichierExportCSV = null;
            this.ifFic4bis.NomFichierHtml = null;
            this.ifFic4bis.Size = new System.Drawing.Size(783, 92);
            this.ifFic4bis.TabIndex = 56;
            this.ifFic4bis.TitreRapport = null;
            // 
            // ifConsoSiips
            // 
            this.ifConsoSiips.BtEnregistrerVisible = false;
            this.ifConsoSiips.CheminTextBox = "";
            this.ifConsoSiips.EtapeEnCours = Quatevia.ENCC.AramisBase.DOMAINE.EnumEtape.CONSOMMATIONUO;
            this.ifConsoSiips.FichierObligatoire = false;
            this.ifConsoSiips.FicImport = null;
            this.ifConsoSiips.Location = new System.Drawing.Point(0, 425);
            this.ifConsoSiips.MethodeAnnulerFichier = null;
            this.ifConsoSiips.MethodeImport = null;
            this.ifConsoSiips.Name = "ifConsoSiips";
            this.ifConsoSiips.NomFichierExportCSV = null;
            this.ifConsoSiips.NomFichierHtml = null;
            this.ifConsoSiips.Size = new System.Drawing.Size(767, 106);
            this.ifConsoSiips.TabIndex = 57;
            this.ifConsoSiips.TitreRapport = null;
            // 
            // ucConsommationUO
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ifConsoSiips);
            this.Controls.Add(this.ifFic4bis);
            this.Controls.Add(this.lblTitre);
            this.Controls.Add(this.ifConsoSAMX_Rea);
            this.Controls.Add(this.ifConsoSAMT_Labo);
            this.Controls.Add(this.ifConsoSAMT_HorsLAbo);
            this.Name = "ucConsommationUO";
            this.Size = new System.Drawing.Size(735, 542);
            this.Load += new System.EventHandler(this.ucConsommationUO_Load);
            this.Enter += new System.EventHandler(this.ucConsommationUO_Enter);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
