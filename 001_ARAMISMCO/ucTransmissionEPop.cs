/*
 * Provides the step screen that sends the establishment's output files to the platform or exports
 * them as a local archive. Load reads the PMSI environment and computes the application signature.
 * Enter builds the transmission service from that signature, reports missing prior steps or import
 * errors, and lists the imported files. Both buttons check that the stored PMSI signatures match
 * the platform, check the mandatory SAMT files, and generate the output files once. They then
 * reuse that shared list until the next Enter resets it. Load must run before Enter, and Enter
 * before either button, because each one uses state the previous one sets.
 */
namespace Quatevia.ENCC.Aramis
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Quatevia.ENCC.Aramis.Service;

    using Quatevia.ENCC.AramisBase.COMMON;
    using Quatevia.ENCC.AramisBase.Common;
    using Quatevia.ENCC.AramisBase.DOMAINE;
    using Quatevia.ENCC.AramisBase.IHM;
    using Quatevia.ENCC.AramisBase.SERVICE;

    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    using Quatevia.ePmsiInfo;

    /// <summary>
    /// Description résumée de ucTransmissionEPop.
    /// </summary>
    public class ucTransmissionEPop : ucBase
    {
        /// <summary>
        /// Created on every Enter, so both button handlers depend on Enter having run. In test mode
        /// it is built with the fixed key "PeriodeTest" instead of the application signature.
        /// </summary>
        private TransmissionBaseSrv _transSrv;
        /// <summary>
        /// Cache of generated output files shared by transmit and export. It is null after Load and
        /// Enter, and filled by whichever button is used first.
        /// </summary>
        private ArrayList _listeFichiersEpop;
        private EtapeSrv _srvEtape = new EtapeSrv();
        private ImporterSrv _srvImporter = new ImporterSrv();
        private System.ComponentModel.IContainer components;
        private FolderBrowserDialog fbdExport;
        private GroupBox groupBox3;
        private TextBox edSignatureEPOP;
        private TextBox edSignatureApp;
        private Label label4;
        private Label label3;
        private Button btExport;
        private Label label2;
        private Button btEnvoyer;
        private Label label1;
        private GroupBox groupBox1;
        private LinkLabel lnkParamEpop;
        private ucParamEpop ucParamEpop;
        private GroupBox gbListeFic;
        private ListView lvFicTrans;
        private ColumnHeader colFichier;
        private ColumnHeader colNumLigne;
        private Label lblTitre;
        /// <summary>
        /// Name of the PMSI environment. An empty value means no confirmation prompt before sending
        /// and no suffix on the title.
        /// </summary>
        private string _environnmentPMSI = "";

        /// <summary>
        /// InitializeComponent also subscribes Load, Enter and both button Click handlers, so this
        /// constructor is what activates the screen's behaviour.
        /// </summary>
        public ucTransmissionEPop()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gestionnaire d'événements pour le chargement de la page
        /// </summary>
        private void TransmissionEPop_Load(object sender, System.EventArgs e)
        {
            try
            {
                // Load runs before Enter, so the signature text set here is what Enter later
                // passes to TransmissionBaseSrv.
                this._environnmentPMSI = new ParamSrv().ObtenirEnvironnementPMSI();
                /* Alimenter la variable SignatureApp avec la fonction CalcCtlVersion */
                this.edSignatureApp.Text = ((Aramis)this.ParentForm).CalcCtlVersion(this._environnmentPMSI);

                // This resets the link text and hides the connection panel, matching the state
                // that lnkParamEpop_LinkClicked toggles from.
                this.lnkParamEpop.Text = "Modifier les paramètres de connexion à la plateforme...";
                this.ucParamEpop.Visible = false;
                _listeFichiersEpop = null;
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        /// <summary>
        /// Runs each time the control gains focus, so the service, title, warnings and file list
        /// are rebuilt on every visit to the step.
        /// </summary>
        private void TransmissionEPop_Enter(object sender, EventArgs e)
        {
            // PeriodeModeTest is nullable; only an explicit true selects the test key, and null
            // behaves like false.
            if (Etat.EtabEnCours.PeriodeModeTest == true)
            {
                _transSrv = new TransmissionBaseSrv("PeriodeTest");
            }
            else
            {
                _transSrv = new TransmissionBaseSrv(this.edSignatureApp.Text);
            }

            this._environnmentPMSI = new ParamSrv().ObtenirEnvironnementPMSI();
            // With environment "VALID" the title becomes "Transmission vers la plateforme -
            // VALID". With an empty environment it stays without a suffix.
            this.lblTitre.Text = "Transmission vers la plateforme" + (String.IsNullOrEmpty(this._environnmentPMSI) ? "" : " - " + this._environnmentPMSI);

            String messageErreurFic = String.Empty;
            String strListFicItems = String.Empty;
            String messageEtape = String.Empty;
            this.lvFicTrans.Items.Clear();
            // A non-empty result lists earlier steps that are still incomplete. In that case the
            // file error check below is skipped and only the steps are reported.
            messageEtape = _srvEtape.GererMessageEtape(EnumEtape.TransmissionBase);
            if (messageEtape != String.Empty)
            {
                messageEtape = "Pour activer l'étape Transmission vers la plateforme, les étapes suivantes doivent être réalisées :\n" + messageEtape;
            }
            else
            {
                messageEtape = String.Empty;

                if ((Etat.EtabEnCours != null) && Etat.EtabEnCours.ParticipationEnc)
                {
                    // A file is reported when its import failed or it has at least one blocking
                    // error. The header is reassigned with the same text each time, so it appears
                    // once. For example, two failing files give one header followed by two "-
                    // title" lines.
                    foreach (FichierImport fi in (new FichierImportSrv()).RecupererListeFichierAImporter())
                    {
                        if ((fi.ImportOK == false) || (fi.NbErreurB > 0))
                        {
                            messageErreurFic = "Les fichiers suivants ne doivent comporter aucune erreur bloquante :\n";
                            strListFicItems += "- " + fi.TitreFichier + "\n";
                        }
                    }
                }
                if (strListFicItems != String.Empty)
                {
                    messageEtape += "\n" + messageErreurFic + strListFicItems;
                }
            }
            // This is only an information box. The step stays usable and the file list is still
            // loaded afterwards.
            if (messageEtape != String.Empty)
                MessageEnc.MessageInfo("Transmission plateforme indisponible", messageEtape);
            // Dropping the cache forces the next transmit or export to regenerate the files from
            // the current data.
            this._listeFichiersEpop = null;
            ChargerListeFichier();
        }

        /// <summary>
        /// Sends the cached or freshly generated output files to the platform. Any
        /// AramisInfoException or other exception raised along the way ends up in AfficherErreur.
        /// </summary>
        private void btnTransmissionEPmsi_Click(object sender, System.EventArgs e)
        {
            string messageModeTest = string.Empty;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    // A test period never reaches the platform; only the information message is
                    // shown.
                    if (Quatevia.ENCC.AramisBase.SERVICE.Etat.EtabEnCours.PeriodeModeTest == true)
                    {
                        messageModeTest = string.Concat("Vous avez choisi la Période de test ", AramisBase.SERVICE.Etat.EtabEnCours.PeriodeAnnee, ", la transmission sur la plateforme n'est pas autorisée sur cette période de traitement.");
                        Quatevia.ENCC.AramisBase.COMMON.MessageEnc.MessageInfo("Transmission plateforme indisponible", messageModeTest);
                    }
                    else
                    {
                        string modePeriode = string.Empty;
                        int numPeriode = AramisBase.SERVICE.Etat.EtabEnCours.PeriodeMois;
                        int anneePeriode = AramisBase.SERVICE.Etat.EtabEnCours.PeriodeAnnee;
                        bool bModeTest = AramisBase.SERVICE.Etat.EtabEnCours.PeriodeModeTest.Value;
                        Periode p = new Periode(modePeriode, numPeriode, anneePeriode, bModeTest);

                        // If the platform connection fails here, the thrown AramisInfoException
                        // skips the rest and is displayed by the outer catch.
                        if (!_srvImporter.ChargerInfoPMSI(p))
                        {
                            throw new AramisInfoException("Problème de connexion à la plateforme, veuillez réessayer plus tard");
                        }

                        // A false result means the user refused or was told to reimport, so
                        // nothing is sent.
                        if (!ControlerSignaturePMSI())
                            return;

                        if (ControlesSiFichiersObligatoire())
                        {
                            // The files are generated only once per visit. A second click after a
                            // failed send reuses the same list.
                            if (this._listeFichiersEpop == null)
                            {
                                this._listeFichiersEpop = (new FichierSortieMCOSrv()).GenererFichiersSortie(this.edSignatureApp.Text.Trim());
                            }

                            // The confirmation is asked only when an environment name exists.
                            // Cancel aborts before anything is sent.
                            if (!String.IsNullOrEmpty(this._environnmentPMSI) && (MessageBox.Show("Continuez ?", "Transmission sur " + this._environnmentPMSI.ToUpper() + "-EPMSI", MessageBoxButtons.OKCancel) == DialogResult.Cancel))
                                return;
                            if (this._transSrv.EnvoyerEPMSI(this._listeFichiersEpop, this._environnmentPMSI.ToUpper()))
                            {
                                MessageEnc.MessageInfo("Information", "Vous venez de transmettre vos données sur la plateforme.\nL'étape suivante consistera à commander un traitement sur la plateforme.\nPour cela, les données ARCANH doivent également avoir été transmises.");
                            }
                        }

                    }
                }
                finally
                {
                    // These calls run on every exit path, including the early returns, so the
                    // control is re-enabled and brought forward after any dialog.
                    Enabled = true;
                    Focus();
                    BringToFront();
                }
            }
            catch (System.Exception ex)
            {
                AfficherErreur(ex);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Builds a zip archive of the output files in a folder chosen by the user. Unlike
        /// transmission, this is allowed in test mode, but with a warning that the archive cannot
        /// be sent.
        /// </summary>
        private void btnExporter_Click(object sender, System.EventArgs e)
        {
            string messageModeTest = string.Empty;
            try
            {
                if (AramisBase.SERVICE.Etat.EtabEnCours.PeriodeModeTest == true)
                {
                    messageModeTest = string.Concat(
                        "Vous avez choisi la Période de test ",
                        AramisBase.SERVICE.Etat.EtabEnCours.PeriodeAnnee,
                        ", votre archive sera générée mais ne pourra pas être transmise sur la plateforme.");
                    Quatevia.ENCC.AramisBase.COMMON.MessageEnc.MessageInfo("Export des données", messageModeTest);
                }

                using (FolderBrowserDialog fbd = new FolderBrowserDialog())
                {
                    fbd.SelectedPath = AramisBase.SERVICE.Etat.EtabEnCours.RepSauvegarde;
                    if (fbd.ShowDialog() == DialogResult.OK)
                    {
                        // The chosen folder is stored in the current establishment right away. It
                        // is persisted only by the Enregistrer call below, which runs only when
                        // the mandatory file check passes.
                        AramisBase.SERVICE.Etat.EtabEnCours.RepSauvegarde = fbd.SelectedPath;

                        // The signature comparison is skipped in test mode, so a test archive can
                        // be built without platform agreement.
                        if ((AramisBase.SERVICE.Etat.EtabEnCours.PeriodeModeTest != true) && (!ControlerSignaturePMSI()))
                            return;

                        Cursor.Current = Cursors.WaitCursor;
                        if (ControlesSiFichiersObligatoire())
                        {
                            if (this._listeFichiersEpop == null)
                            {
                                this._listeFichiersEpop = (new FichierSortieMCOSrv()).GenererFichiersSortie(this.edSignatureApp.Text.Trim());
                            }
                            if (this._transSrv.ExporterArchiveEpop(this._listeFichiersEpop))
                            {
                                Quatevia.ENCC.AramisBase.COMMON.MessageEnc.MessageInfo("Information", string.Format(AramisBase.SERVICE.Message.EXPORT_OK, this._transSrv.FichierExportZip.Name, "\n" + this._transSrv.FichierExportZip.DirectoryName));
                            }
                            // The folder is opened whenever it exists, even if ExporterArchiveEpop
                            // returned false.
                            if (Directory.Exists(this._transSrv.FichierExportZip.DirectoryName))
                                try { System.Diagnostics.Process.Start(this._transSrv.FichierExportZip.DirectoryName); }
                                catch (System.ComponentModel.Win32Exception) { } // Mono ne sait pas ouvrir un dossier

                            // Saves the establishment so the backup folder chosen above is kept
                            // for the next export.
                            EtablissementSrv entSrv = new EtablissementSrv();
                            entSrv.Enregistrer(AramisBase.SERVICE.Etat.EtabEnCours);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                AfficherErreur(ex);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Permet de controler si la signature des données integrées dans Aramis correspond à
        /// la signature PMSI sur la plateforme
        /// </summary>
        /// <returns></returns>
        private bool ControlerSignaturePMSI()
        {
            try
            {
                // This uses the same period as the transmit handler, with an empty mode string.
                // The platform information is loaded again here because this method is also called
                // from the export path.
                var periode = new Periode(string.Empty, AramisBase.SERVICE.Etat.EtabEnCours.PeriodeMois, AramisBase.SERVICE.Etat.EtabEnCours.PeriodeAnnee, AramisBase.SERVICE.Etat.EtabEnCours.PeriodeModeTest.Value);
                if (!_srvImporter.ChargerInfoPMSI(periode))
                {
                    throw new AramisInfoException("Problème de connexion à la plateforme, veuillez réessayer plus tard");
                }

                bool bok = true;
                var epInfo = _srvImporter.CreerParamInfoPMSI(periode, AramisBase.SERVICE.Etat.EtabEnCours.FINESS, AramisBase.SERVICE.Etat.EtabEnCours.Statut);
                string message = "";
                // Each geographic establishment's stored PMSI signature is compared with the
                // archive signature reported by the platform. The first mismatch ends the loop
                // with bok false.
                foreach (EtablissementGeo geo in new EtablissementSrv().RecupererEtabEnCours().ListEtabGeo)
                {
                    // For this one geographic FINESS the query period is forced to 6. Every other
                    // establishment uses the current period month.
                    if (geo.FinessGeo == "670780162")
                    {
                        epInfo.Periode = 6;
                    }
                    else
                    {
                        epInfo.Periode = periode.Mois;
                    }
                    GetInfoPMSI infoPmsi = this._srvImporter.ChargerInfoPMSI_Etablissement(geo.FinessGeo, epInfo);
                    if (geo.SignaturePmsi == infoPmsi.SignatureArchive)
                        continue;

                    bok = false;
                    break;
                }

                if (!bok)
                {
                    // In DEVEL and VALID environments a mismatch can be overridden by the user. In
                    // any other environment, including an empty one, it blocks with a request to
                    // reimport.
                    if (this._environnmentPMSI == "DEVEL" ||
                        this._environnmentPMSI == "VALID")
                    {
                        message = "Les données PMSI importées dans le logiciel ne correspondent pas à la dernière transmission sur l'environnement " + this._environnmentPMSI;
                        message += "\nVoulez vous continuer la transmission malgré tout?";
                        if (!MessageEnc.MessageAsk("Incohérences données PMSI", message))
                            return false;
                    }
                    else
                    {
                        message = "Veuillez réimporter vos archives PMSI à l'étape « Import des données PMSI » car celles importées dans le logiciel ne correspondent plus à celles transmises sur la plateforme.";
                        MessageEnc.MessageInfo("Transmission plateforme indisponible", message);
                        return false;
                    }
                }
            }
            catch (Exception eX)
            {
                TraiterErreur(eX);
            }

            return true;
        }

        /// <summary>
        /// Signale les fichiers SAMT hors laboratoire et laboratoire
        /// qui n'ont pas été importés
        /// </summary>
        /// <returns></returns>
        private bool ControlesSiFichiersObligatoire()
        {
            String strListFicItems = String.Empty;
            try
            {
                // sante publique
                if ((Etat.ChampPMSI == champPMSI.SANTEPUB) &&
                    (Etat.EtabEnCours != null) && Etat.EtabEnCours.ParticipationEnc)
                {
                    if (new F03_ConsoSAMT_HorsLAboSrv().FichierObligatoire())
                    {
                        strListFicItems = "- Fichier 3: Consommation des UO par séjour et SAMT hors laboratoire, alors qu'au moins une SAMT hors laboratoire a été déclarée dans ARCAnH \n";
                    }
                    // The list is built with +=, so when both files are missing the message shows
                    // file 3 then file 4.
                    if ((new F04_ConsoSAMT_LaboSrv()).FichierObligatoire())
                    {
                        strListFicItems += "- Fichier 4: Consommation des UO par séjour et SAMT laboratoire, alors qu'au moins une SAMT de laboratoire a été déclarée dans ARCAnH \n";
                    }
                    if (strListFicItems != String.Empty)
                        MessageEnc.MessageInfo("Transmission plateforme", "Les fichiers suivants n'ont pas été importés : \n" + strListFicItems);
                }

                return true;
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
            return false;
        }

        /// <summary>
        /// Toggles the connection settings panel and keeps the link text in step with its
        /// visibility.
        /// </summary>
        private void lnkParamEpop_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.ucParamEpop.Visible = !this.ucParamEpop.Visible;

            if (this.ucParamEpop.Visible)
            {
                this.lnkParamEpop.Text = "Masquer les paramètres de connexion à la plateforme...";
            }
            else
            {
                this.lnkParamEpop.Text = "Modifier les paramètres de connexion à la plateforme...";
            }
        }

        /// <summary>
        /// Fills the summary list with successfully imported files whose Id is above 1, showing
        /// each title and line count.
        /// </summary>
        private void ChargerListeFichier()
        {
            this.lvFicTrans.Items.Clear();
            List<FichierImport> lstFic = (new FichierImportSrv()).RecupererFichierImporter();

            int intCount = 0;
            foreach (FichierImport fi in lstFic)
            {
                if (fi.ImportOK == true && fi.Id > 1)
                {
                    ListViewItem lvItem = new ListViewItem(fi.TitreFichier);
                    lvItem.SubItems.Add(fi.NbLignes.ToString());
                    intCount++;
                    // The counter only advances for displayed rows. The 1st row keeps the default
                    // colour, the 2nd is light blue, the 3rd default, and so on.
                    if ((intCount % 2) == 0)
                    {
                        lvItem.BackColor = Color.LightBlue;
                    }

                    this.lvFicTrans.Items.Add(lvItem);

                }
            }
        }

        /// <summary>
        /// Nettoyage des ressources utilisées.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit Dispose, not during
            // finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur de composants
        /// <summary>
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            this.fbdExport = new System.Windows.Forms.FolderBrowserDialog();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.edSignatureEPOP = new System.Windows.Forms.TextBox();
            this.edSignatureApp = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.btExport = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.btEnvoyer = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lnkParamEpop = new System.Windows.Forms.LinkLabel();
            this.ucParamEpop = new Quatevia.ENCC.AramisBase.IHM.ucParamEpop();
            this.gbListeFic = new System.Windows.Forms.GroupBox();
            this.lvFicTrans = new System.Windows.Forms.ListView();
            this.colFichier = new System.Windows.Forms.ColumnHeader();
            this.colNumLigne = new System.Windows.Forms.ColumnHeader();
            this.lblTitre = new System.Windows.Forms.Label();
            this.groupBox3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.gbListeFic.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.edSignatureEPOP);
            this.groupBox3.Controls.Add(this.edSignatureApp);
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.groupBox3.Location = new System.Drawing.Point(12, 336);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(568, 80);
            this.groupBox3.TabIndex = 10;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = " Informations ";
            this.groupBox3.Visible = false;
            // 
            // edSignatureEPOP
            // 
            this.edSignatureEPOP.Location = new System.Drawing.Point(292, 50);
            this.edSignatureEPOP.Name = "edSignatureEPOP";
            this.edSignatureEPOP.ReadOnly = true;
            this.edSignatureEPOP.Size = new System.Drawing.Size(264, 21);
            this.edSignatureEPOP.TabIndex = 5;
            // 
            // edSignatureApp
            // 
            this.edSignatureApp.Location = new System.Drawing.Point(12, 50);
            this.edSignatureApp.Name = "edSignatureApp";
            this.edSignatureApp.ReadOnly = true;
            this.edSignatureApp.Size = new System.Drawing.Size(264, 21);
            this.edSignatureApp.TabIndex = 4;
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.White;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.ForeColor = System.Drawing.Color.MidnightBlue;
            this.label4.Location = new System.Drawing.Point(292, 20);
            this.label4.Name = "label4";
            this.label4.Padding = new System.Windows.Forms.Padding(4);
            this.label4.Size = new System.Drawing.Size(264, 24);
            this.label4.TabIndex = 3;
            this.label4.Text = "Signature de e-POP";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.White;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.MidnightBlue;
            this.label3.Location = new System.Drawing.Point(12, 20);
            this.label3.Name = "label3";
            this.label3.Padding = new System.Windows.Forms.Padding(4);
            this.label3.Size = new System.Drawing.Size(264, 24);
            this.label3.TabIndex = 2;
            this.label3.Text = "Signature d\'Aramis";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btExport
            // 
            this.btExport.Location = new System.Drawing.Point(390, 99);
            this.btExport.Name = "btExport";
            this.btExport.Size = new System.Drawing.Size(75, 23);
            this.btExport.TabIndex = 4;
            this.btExport.Text = "E&xporter";
            this.btExport.UseVisualStyleBackColor = true;
            this.btExport.Click += new System.EventHandler(this.btnExporter_Click);
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.White;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.MidnightBlue;
            this.label2.Location = new System.Drawing.Point(292, 24);
            this.label2.Name = "label2";
            this.label2.Padding = new System.Windows.Forms.Padding(8);
            this.label2.Size = new System.Drawing.Size(264, 72);
            this.label2.TabIndex = 3;
            this.label2.Text = "Cliquez sur ce bouton pour constituer\r\nune archive à destination de la plateforme" +
    "";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btEnvoyer
            // 
            this.btEnvoyer.Location = new System.Drawing.Point(93, 99);
            this.btEnvoyer.Name = "btEnvoyer";
            this.btEnvoyer.Size = new System.Drawing.Size(85, 23);
            this.btEnvoyer.TabIndex = 2;
            this.btEnvoyer.Text = "&Transmettre";
            this.btEnvoyer.UseVisualStyleBackColor = true;
            this.btEnvoyer.Click += new System.EventHandler(this.btnTransmissionEPmsi_Click);
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.White;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.MidnightBlue;
            this.label1.Location = new System.Drawing.Point(12, 24);
            this.label1.Name = "label1";
            this.label1.Padding = new System.Windows.Forms.Padding(8);
            this.label1.Size = new System.Drawing.Size(264, 72);
            this.label1.TabIndex = 1;
            this.label1.Text = "Cliquez sur ce bouton pour transmettre les\r\ninformations saisies dans Aramis vers" +
    " la\r\nplateforme de l\'QUATEVIA";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btExport);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.btEnvoyer);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.groupBox1.Location = new System.Drawing.Point(12, 205);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(568, 125);
            this.groupBox1.TabIndex = 8;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Envoi vers la plateforme";
            // 
            // lnkParamEpop
            // 
            this.lnkParamEpop.AutoSize = true;
            this.lnkParamEpop.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lnkParamEpop.Location = new System.Drawing.Point(21, 440);
            this.lnkParamEpop.Name = "lnkParamEpop";
            this.lnkParamEpop.Size = new System.Drawing.Size(242, 15);
            this.lnkParamEpop.TabIndex = 48;
            this.lnkParamEpop.TabStop = true;
            this.lnkParamEpop.Text = "Paramètres de connexion à la plateforme...";
            this.lnkParamEpop.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkParamEpop_LinkClicked);
            // 
            // ucParamEpop
            // 
            this.ucParamEpop.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.ucParamEpop.Location = new System.Drawing.Point(14, 438);
            this.ucParamEpop.Name = "ucParamEpop";
            this.ucParamEpop.Size = new System.Drawing.Size(509, 299);
            this.ucParamEpop.TabIndex = 47;
            this.ucParamEpop.Visible = false;
            // 
            // gbListeFic
            // 
            this.gbListeFic.Controls.Add(this.lvFicTrans);
            this.gbListeFic.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.gbListeFic.Location = new System.Drawing.Point(7, 34);
            this.gbListeFic.Name = "gbListeFic";
            this.gbListeFic.Size = new System.Drawing.Size(568, 161);
            this.gbListeFic.TabIndex = 50;
            this.gbListeFic.TabStop = false;
            this.gbListeFic.Text = "Récapitulatif des fichiers qui seront transmis :";
            // 
            // lvFicTrans
            // 
            this.lvFicTrans.AutoArrange = false;
            this.lvFicTrans.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colFichier,
            this.colNumLigne});
            this.lvFicTrans.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lvFicTrans.FullRowSelect = true;
            this.lvFicTrans.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvFicTrans.Location = new System.Drawing.Point(6, 21);
            this.lvFicTrans.Name = "lvFicTrans";
            this.lvFicTrans.Size = new System.Drawing.Size(556, 129);
            this.lvFicTrans.TabIndex = 49;
            this.lvFicTrans.UseCompatibleStateImageBehavior = false;
            this.lvFicTrans.View = System.Windows.Forms.View.Details;
            // 
            // colFichier
            // 
            this.colFichier.Text = "Fichier";
            this.colFichier.Width = 376;
            // 
            // colNumLigne
            // 
            this.colNumLigne.Text = "Nb de lignes";
            this.colNumLigne.Width = 100;
            // 
            // lblTitre
            // 
            this.lblTitre.AutoSize = true;
            this.lblTitre.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitre.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.lblTitre.Location = new System.Drawing.Point(0, 0);
            this.lblTitre.Name = "lblTitre";
            this.lblTitre.Size = new System.Drawing.Size(205, 20);
            this.lblTitre.TabIndex = 53;
            this.lblTitre.Text = "Transmission plateforme";
            // 
            // ucTransmissionEPop
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblTitre);
            this.Controls.Add(this.gbListeFic);
            this.Controls.Add(this.lnkParamEpop);
            this.Controls.Add(this.ucParamEpop);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox1);
            this.Name = "ucTransmissionEPop";
            this.Size = new System.Drawing.Size(591, 373);
            this.Load += new System.EventHandler(this.TransmissionEPop_Load);
            this.Enter += new System.EventHandler(this.TransmissionEPop_Enter);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.gbListeFic.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
