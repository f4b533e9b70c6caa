/*
 * Runs the PMSI import screen. On load it fills the period list and the default archive folder;
 * when the control is entered it reselects the period saved on the current establishment. On save
 * it gets an archive name for each geographic establishment, unzips the matching in and out
 * archives into one working folder, and loads TRA, RSA/UM, RSS or RSF, and LEG data. After that
 * loop it runs the format, duplicate and missing-UM controls in turn, each of which can write a
 * CSV and open a dialog, then validates or devalidates the import step. Handlers share the step
 * state, Etat.EtabEnCours and the control services' CSV paths, and each report link is shown only
 * while its CSV exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.IHM;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.Aramis.Service;
using Quatevia.ENCC.Aramis;
using Quatevia.ENCC.AramisBase.COMMON;
using Quatevia.Outils.ZipLib;
using System.Configuration;

namespace Quatevia.ENCC.Aramis
{
    public partial class ucImportationEPmsi : ucBase
    {
        /// <summary>
        /// The control services are fields, not locals, because both the import and the link
        /// handlers read their CheminFichierCSV, so a link can open a report produced by an earlier
        /// import.
        /// </summary>
        private EtapeSrv _srvEtape = new EtapeSrv();
        private EtablissementSrv _srvEtab = new EtablissementSrv();
        private ControleDoublonSrv _srvSejDoublon = new ControleDoublonSrv();
        private ErreurFormatSrv _srvSejErrFormat = new ErreurFormatSrv();
        private RSSSrv _srvRss = new RSSSrv();
        /// <summary>
        /// Working folder of the establishment. It is read once in the constructor, so it keeps the
        /// value of the establishment that was current when the control was built.
        /// </summary>
        private string _repTrav;
        /// <summary>
        /// LEG error data set given to the report viewer. It stays null until an import reaches an
        /// establishment that is not dialysis-only, and each such establishment overwrites it, so
        /// it holds the last one processed.
        /// </summary>
        private dsLEG _ctrlLEG;
        /// <summary>
        /// Recreated for each import from the chosen period, and again in AfficherAnomaliesLEG,
        /// which reads its report file name.
        /// </summary>
        private LEGSrv _legSrv;
        ImporterSrv _srvImporter = new ImporterSrv();

        public ucImportationEPmsi()
        {
            InitializeComponent();
            // Etat.EtabEnCours must already be set when the control is constructed, because the
            // working folder comes from it.
            _repTrav = Etat.EtabEnCours.CheminEtablissement;
        }        

        private void ucImportationEPmsi_Load(object sender, EventArgs e)
        {
            // An empty environment string leaves the title as just the base text and the year;
            // otherwise " - " and the environment are appended.
            string env = new ParamSrv().ObtenirEnvironnementPMSI();
            lblTitre.Text = "Import des données PMSI " + Etat.EtabEnCours.Annee + (string.IsNullOrEmpty(env) ? "" : " - " + env);
            Cursor.Current = Cursors.WaitCursor;
            try
            {
              // With no saved import folder, the default is a sauvegarde folder under the roaming
              // application data, chosen as GENRSA or AGRAF from the establishment status.
              if (string.IsNullOrEmpty(Etat.EtabEnCours.RepImportPMSI))
              {
                string _pathFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                if (Etat.EtabEnCours.Statut == Statut.GENRSA) 
                    txtEmplacementSauvegarde.Text = _pathFolder + "\\QUATEVIA\\GENRSA\\sauvegarde";
                else txtEmplacementSauvegarde.Text = _pathFolder + "\\QUATEVIA\\AGRAF\\sauvegarde";
              }
              else
                txtEmplacementSauvegarde.Text = Etat.EtabEnCours.RepImportPMSI;

              // The year being worked on gets three periods (M12, M00 and test); any other year
              // gets one test period for ANNEE_EN_COURS + 1. For example, with ANNEE_EN_COURS 2019
              // and a different establishment year, the only item is "Période de test 2020" with
              // month 0 and year 2020.
              if (Etat.EtabEnCours.Annee == Convert.ToString(Etat.ANNEE_EN_COURS))
              {
                // The list is rebuilt only when its item count differs from the expected one, so
                // repeated loads from Enter keep the existing items and the current selection.
                if (cbxPeriode.Items.Count != 3)
                {
                  cbxPeriode.Items.Clear();
                  cbxPeriode.Items.Add(new Periode("M12 " + Etat.ANNEE_EN_COURS + " validé ARS ", 12, Etat.ANNEE_EN_COURS, false));
                  cbxPeriode.Items.Add(new Periode("M00 " + Etat.ANNEE_EN_COURS, 0, Etat.ANNEE_EN_COURS, false));
                  cbxPeriode.Items.Add(new Periode("Période de test " + Etat.ANNEE_EN_COURS, 0, Etat.ANNEE_EN_COURS, true));
                }
              }
              else
              {
                if (cbxPeriode.Items.Count != 1)
                {
                  cbxPeriode.Items.Clear();
                  cbxPeriode.Items.Add(new Periode("Période de test " + (Etat.ANNEE_EN_COURS+1), 0, Etat.ANNEE_EN_COURS + 1, true));
                }
              }

              // Each report link is shown only if its CSV from an earlier control is still on
              // disk.
              lnkRapportUnicite.Visible = File.Exists(_srvSejDoublon.CheminFichierCSV);
              lnkRapportUm.Visible = File.Exists(_srvRss.CheminFichierCSV);
              lkLabErrFmt.Visible = File.Exists(_srvSejErrFormat.CheminFichierCSV);

              // A light green background marks the import step as already validated.
              if(_srvEtape.RecupererEtape(EnumEtape.ImportationDonneesPMSI).Valide)
                txtEmplacementSauvegarde.BackColor = System.Drawing.Color.FromArgb(192,255,192);
              else txtEmplacementSauvegarde.BackColor = System.Drawing.Color.White;            

            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
            
        }       

        /// <summary>
        /// Runs every time the control gains focus. It warns when the prerequisite step is missing
        /// but still reloads and selects a period, so the screen stays usable.
        /// </summary>
        private void ucImportationEPmsi_Enter(object sender, EventArgs e)
        {
            try
            {

                string erreurEtape = String.Empty;
                string messagePrereqEtape = "Pour activer l'étape Import PMSI, l'étape suivante doit être réalisée :\n";
                erreurEtape = _srvEtape.GererMessageEtape(EnumEtape.ImportationDonneesPMSI);
                if (erreurEtape != String.Empty)
                {
                    MessageEnc.MessageError("Etape indisponible", messagePrereqEtape + erreurEtape);
                }

                // Calls the Load handler directly so the folder, period list, links and colour
                // reflect the current establishment before the selection is restored.
                ucImportationEPmsi_Load(this, new EventArgs());

                for (int i = 0; i < cbxPeriode.Items.Count; i++)
                {
                    Periode period = (Periode)cbxPeriode.Items[i];
                    // In test mode only the year and the test flag have to match. Outside test
                    // mode the year and month must match and the item must not be a test period,
                    // so M12 and M00 of the same year are told apart by Mois.
                    if (Etat.EtabEnCours.PeriodeModeTest == true)
                    {
                        if (period.Annee != Etat.EtabEnCours.PeriodeAnnee )                        
                            continue;
                        if(!period.ModeTest)
                          continue;                        
                        
                        // Setting SelectedItem raises cbxPeriode_SelectedIndexChanged, which
                        // updates the access-code field and the information text.
                        cbxPeriode.SelectedItem = cbxPeriode.Items[i];
                        break;
                    }
                    else
                    {
                        if (period.Annee != Etat.EtabEnCours.PeriodeAnnee || period.Mois != Etat.EtabEnCours.PeriodeMois || period.ModeTest)
                            continue;
                        cbxPeriode.SelectedItem = cbxPeriode.Items[i];
                        break;
                    }
                }
                // If no item matches the saved period, the first item is selected, which is M12 in
                // the current year and the test period otherwise.
                if (cbxPeriode.SelectedIndex == -1)
                    cbxPeriode.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }
        
        /// <summary>
        /// Main import. Any exception, including a missing RSS or LEG file, goes to the catch
        /// block, which devalidates the step and clears the saved import folder.
        /// </summary>
        private void btnImporter_Click(object sender, EventArgs e)
        {
            try
            {
                Periode period = (Periode)cbxPeriode.SelectedItem;

                // Test periods skip the platform connection; other periods must load the PMSI
                // information first, or the import stops with a message.
                if (!period.ModeTest)
                {
                  if (!_srvImporter.ChargerInfoPMSI(period))
                  {
                    MessageEnc.MessageError("Connexion impossible au serveur ePMSI", "Impossible de se connecter au serveur ePMSI.\nVeuillez vérifier les paramétres de connexion à la plateforme via le menu Paramètres.");
                    return;
                  }
                }
            
                // For a non-test M00 import on an establishment that is not multi-FINESS, the
                // typed access code is checked against each geographic establishment's signature.
                // Signatures equal to "KO" are skipped, and the first mismatch stops the import.
                if (period.Mois == 0 && period.ModeTest == false && Etat.EtabEnCours.EstMultiFiness == false)
                {
                  foreach (EtablissementGeo etabGeoTemp in Etat.EtabEnCours.ListEtabGeo)
                  {
                    if (etabGeoTemp.SignaturePmsi != "KO") //si ce patern existe , l'etablissement n'a pas de tela
                    {
                      if (!EtablissementSrv.VerifierCodeM0(txtCodeAcces.Text, etabGeoTemp.SignaturePmsi))
                      {
                        MessageEnc.MessageError("Code M0 erroné", Message.ERREUR_CODE_ACCES_M0);
                        return;
                      }
                    }
                  }
                }
           
                Cursor.Current = Cursors.WaitCursor;
                // Builds the working folder as the establishment folder plus the REP_PMSI setting,
                // trimming backslashes so exactly one separates them. Deleting it first removes
                // files left by an earlier import; an IOException, such as a file held open, is
                // rethrown with an added request to close the file and retry.
                string repTravErreurTemp = _repTrav.TrimEnd('\\') + "\\" + ConfigurationManager.AppSettings["REP_PMSI"].TrimStart('\\');
                
                if (Directory.Exists(repTravErreurTemp))
                  try
                  {
                    Directory.Delete(repTravErreurTemp, true);
                  }
                  catch (IOException ioexp)
                  {
                    throw new Exception(ioexp.Message + "\n\nVeuillez le fermer et relancer l'import.");
                  }
                Directory.CreateDirectory(repTravErreurTemp);
                
                // The TRA, RSA, UM, RSS and RSF tables are emptied before any establishment is
                // loaded, so the loop below appends the data of all geographic establishments into
                // clean tables.
                TRASrv traSrv = new TRASrv();
                traSrv.SupprimerTableTRA();
                RSASrv rsaSrv = new RSASrv();
                rsaSrv.SupprimerTableRSA();

                UMSrv umSrv = new UMSrv();
                umSrv.SupprimerTableUM();

                RSSSrv rssSrv = new RSSSrv();
                rssSrv.SupprimerTableRSS();
                RSF_Srv rsfSrv = new RSF_Srv();
                rsfSrv.SupprimerTableRSF();

                _legSrv = new LEGSrv(period);

                _ctrlLEG = null;
                EtablissementGeoSrv srvEtabGeo = new EtablissementGeoSrv();

                // The chosen folder and period are written to the establishment and saved before
                // the files are read, so Enter can reselect the period later; a failure then
                // clears the folder again through GererEtapeApresControles.
                Etat.EtabEnCours.RepImportPMSI = txtEmplacementSauvegarde.Text;
                Etat.EtabEnCours.PeriodeMois = period.Mois;
                Etat.EtabEnCours.PeriodeAnnee = period.Annee;
                Etat.EtabEnCours.PeriodeModeTest = period.ModeTest;
                _srvEtab.Enregistrer(Etat.EtabEnCours);

                string fileName = "";
                foreach (EtablissementGeo etabGeoTemp in Etat.EtabEnCours.ListEtabGeo)
                {
                    // The period is passed by ref and can be replaced by the call. The returned
                    // name is used as a prefix to which "in.zip" and "out.zip" are appended.
                    fileName = _srvImporter.RecupereFichierValiderEPmsi(etabGeoTemp.FinessGeo, ref period, etabGeoTemp.SignaturePmsi,
                                                                        etabGeoTemp.NomArchivePMSI,
                                                                        txtEmplacementSauvegarde.Text, "");

                    QuateviaZipNetLib zInt = new QuateviaZipNetLib()
                    { OutputFolder = repTravErreurTemp, ZipFileName = fileName + "in.zip" };
                    zInt.Unzip();
                    QuateviaZipNetLib zOut = new QuateviaZipNetLib()
                    { OutputFolder = repTravErreurTemp, ZipFileName = fileName + "out.zip" };
                    zOut.Unzip();

                    string fullFichierRSS = string.Empty;
                    string fileLEG = string.Empty;
                    string fileRSA = string.Empty;
                    string fileTRA = string.Empty;
                    string fileRSF = string.Empty;

                    // The working folder is not emptied between establishments, so files are
                    // filtered on the FINESS prefix of their name. When several files match one
                    // pattern, the last one enumerated is kept.
                    foreach (string fichierTemp in Directory.GetFiles(repTravErreurTemp))
                    {
                        FileInfo fichierInfo = new FileInfo(fichierTemp);
                        if (fichierInfo.Name.StartsWith(etabGeoTemp.FinessGeo))
                        {
                            if (fichierInfo.FullName.EndsWith("rss.txt"))
                                fullFichierRSS = fichierInfo.FullName;
                            if (fichierInfo.Extension == ".leg")
                                fileLEG = fichierInfo.FullName;
                            if (fichierInfo.Extension == ".rsa")
                                fileRSA = fichierInfo.FullName;
                            if (fichierInfo.FullName.Contains("tra.txt"))
                                fileTRA = fichierInfo.FullName;
                            // The else keeps a file whose name contains rsf_tt.txt from also being
                            // tested against rsf.txt.
                            if (fichierInfo.FullName.Contains("rsf_tt.txt"))
                                fileRSF = fichierInfo.FullName;
                            else if (fichierInfo.FullName.Contains("rsf.txt"))
                            {  
                                fileRSF = fichierInfo.FullName;
                            }
                        }
                    }
                    // RSS and LEG files are required for every establishment, dialysis-only ones
                    // included. If none matched, the message shows an empty expected path.
                    if (!(File.Exists(fullFichierRSS)))
                        throw new AramisInfoException(Message.INTROUVABLE_RSS + "\nFichier attendu : " + fullFichierRSS);
                    if (!(File.Exists(fileLEG)))
                        throw new AramisInfoException(Message.INTROUVABLE_LEG);

                    // TRA and RSA/UM are loaded for every establishment. Stays are then removed
                    // from TRA by RSS number only for establishments that have stays.
                    traSrv.Enregistrer(fileTRA, etabGeoTemp); 
                    rsaSrv.EnregistrerRSAetUM(fileRSA, etabGeoTemp);
                    if (!etabGeoTemp.EstDialyseSansSejour)
                    {
                        traSrv.SupprimerTRA_Sejour_NUMRSS(etabGeoTemp);
                    }

                    // Dialysis-only establishments load RSF in place of RSS and produce no LEG
                    // report.
                    if (!etabGeoTemp.EstDialyseSansSejour)
                        rssSrv.Enregistrer(fullFichierRSS, etabGeoTemp);
                    else rsfSrv.Enregistrer(fileRSF);

                    if (!etabGeoTemp.EstDialyseSansSejour)
                    {
                        // The TRA sequence numbers by stay are built from the freshly loaded TRA
                        // so the LEG report can refer to them.
                        Dictionary<string, string> dicNumSequentielTra = traSrv.RecupererNumSequentielTra(etabGeoTemp);
                        _ctrlLEG = _legSrv.GenererRapportErreurLEG_MCO(etabGeoTemp.FinessGeo, fileLEG, dicNumSequentielTra);
                    }

                    srvEtabGeo.MAJEtablissementGeo(etabGeoTemp);
                    Etat.EtabEnCours.SignaturePmsi = etabGeoTemp.SignaturePmsi;

                }

                // Indexes are created once, after all establishments are loaded, and before the
                // controls below query the RSS and RSF tables.
                rssSrv.CreationIndexRSS();
                rsfSrv.CreationIndexRSF();
                Dictionary<string, string> dicTempsExecution = new Dictionary<string, string>();

                // Each control's duration is stored under its own key. The CtrlDoublon span starts
                // before the format-error dialog opens, so it includes the time that dialog stays
                // open.
                Stopwatch chrono = new Stopwatch();
                chrono.Start();
                // Each control may write a CSV; the link visibility is updated from whether that
                // file now exists. A dialog opens only when the control's list is non-empty, with
                // the default cursor shown while it is open.
                dsControle ctrlDsRSSSejourErrFormat = _srvSejErrFormat.ControleSejourErreurFormatRSS();
                lkLabErrFmt.Visible = File.Exists(_srvSejErrFormat.CheminFichierCSV);
                chrono.Stop();
                dicTempsExecution.Add("ctrlSejourErrFormat", chrono.Elapsed.ToString());
                chrono.Reset();

                chrono.Start();
                if (_srvSejErrFormat.ListeSejFormat.Count > 0)
                {
                    using (msgErreurFormat frmMsgErr = new msgErreurFormat())
                    {
                        frmMsgErr.CtrlRSS = ctrlDsRSSSejourErrFormat;
                        this.Cursor = Cursors.Default;
                        frmMsgErr.ShowDialog();
                        Cursor.Current = Cursors.WaitCursor;
                    }
                }              

                dsControle ctrlDsRSSSejDuplicate = _srvSejDoublon.ControleDoublonSejour();
                lnkRapportUnicite.Visible = File.Exists(_srvSejDoublon.CheminFichierCSV);
                chrono.Stop();
                dicTempsExecution.Add("CtrlDoublon", chrono.Elapsed.ToString());
                chrono.Reset();

                
                chrono.Start();
                if (_srvSejDoublon.ListeSejDoublon.Count > 0)
                {
                    using (msgDoublonSejour frmMsgErr = new msgDoublonSejour())
                    {
                        frmMsgErr.CtrlRSS = ctrlDsRSSSejDuplicate;
                        frmMsgErr.ListFichierImpact = new List<string>();
                        this.Cursor = Cursors.Default;
                        frmMsgErr.ShowDialog();
                        Cursor.Current = Cursors.WaitCursor;
                    }
                }
                chrono.Reset();
                chrono.Start();
                dsControle ctrlRSSMRSSansUM = rssSrv.ControleUmNull();
                lnkRapportUm.Visible = File.Exists(rssSrv.CheminFichierCSV);
                chrono.Stop();
                dicTempsExecution.Add("CtrlUM", chrono.Elapsed.ToString());
                chrono.Reset();

                chrono.Start();
                if (rssSrv.ListeSejUmNull.Count > 0)
                {
                    using (msgUm frmMsgErr = new msgUm())
                    {
                        frmMsgErr.CtrlRSS = ctrlRSSMRSSansUM;
                        frmMsgErr.ListFichierImpact = new List<string>();
                        this.Cursor = Cursors.Default;
                        frmMsgErr.ShowDialog();
                        Cursor.Current = Cursors.WaitCursor;
                    }
                }

                // Any previous stay identification choice is reset after a new import and saved
                // with the establishment.
                Etat.EtabEnCours.IdentSej = TypeIdentSejour.AUCUN;
                _srvEtab.Enregistrer(Etat.EtabEnCours);
                
                FichierEntreeMCOSrv.SupprimerDonneesFichierEntree(EnumEtape.ImportationDonneesPMSI);

                SaSrv srvSa = new SaSrv();
                srvSa.SupprimerTableUMSA();

                this.Cursor = Cursors.Default;
                // LEG anomalies do not block the import; the user is told and the LEG report is
                // opened straight away.
                if (_legSrv.ErreurExiste)
                {
                    MessageEnc.MessageInfo("Information", Message.IMPORT_OK + Environment.NewLine + "Des anomalies non bloquantes ont été détectées");
                    AfficherAnomaliesLEG();
                }
                else
                    MessageEnc.MessageInfo("Information", Message.IMPORT_OK);

                // The step is validated only after every load and control above has completed
                // without an exception.
                GererEtapeApresControles(true);

                if (_srvEtape.RecupererEtape(EnumEtape.ImportationDonneesPMSI).Valide)
                    txtEmplacementSauvegarde.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
                else txtEmplacementSauvegarde.BackColor = System.Drawing.Color.White;
            }
            catch (Exception ex)
            {
              // Devalidates the step, which also clears and saves RepImportPMSI, then resets the
              // colour before showing the error.
              GererEtapeApresControles(false);
              txtEmplacementSauvegarde.BackColor = System.Drawing.Color.White; 
              AfficherErreur(ex);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }

        }

        /// <summary>
        /// Opens the LEG report for the selected period. A new LEGSrv is built from the combo box
        /// item to locate the report file, while the data set is _ctrlLEG from the last import in
        /// this control, which can be null if no import has run.
        /// </summary>
        private void AfficherAnomaliesLEG()
        {
          Cursor.Current = Cursors.WaitCursor;
          try
          {
            Periode period = (Periode)cbxPeriode.Items[cbxPeriode.SelectedIndex];
            _legSrv = new LEGSrv(period);            

            FileInfo fichierReportLEG = _legSrv.NomFichierRapport;
            // When the report file is missing, a message is shown and no viewer opens.
            if (fichierReportLEG != null && fichierReportLEG.Exists)
            {
              using (frmReportView reportView = new frmReportView()
              {
                ModuleRapport = frmReportView.Module.LEG,
                Nomfichierhtml = fichierReportLEG,
                DataSetXml = _ctrlLEG,
                NomDataTable = "ERREUR_LEG",
                TitreFenetre = Message.TITRE_ERREUR_LEG
              })
                reportView.ShowDialog();
            }
            else
              MessageEnc.MessageInfo("Information", "Pas de rapport à afficher."); 
          }
          catch (Exception ex)
          {
            TraiterErreur(ex);
          }
          finally
          {
            this.Cursor = Cursors.Default;
          }           
        }

        /// <summary>
        /// The dialog starts at the current text. The text changes only on OK, and the last
        /// selection path is stored only when the text names an existing directory.
        /// </summary>
        private void btnCheminSauvegarde_Click(object sender, EventArgs e)
        {
            try
            {
                fbdSauvegarde.SelectedPath = txtEmplacementSauvegarde.Text;
                DialogResult resChoixRep = fbdSauvegarde.ShowDialog(this);

                if (resChoixRep == DialogResult.OK)
                    txtEmplacementSauvegarde.Text = fbdSauvegarde.SelectedPath;
                if (Directory.Exists(txtEmplacementSauvegarde.Text))
                {
                    Etat.DernierCheminSelection = fbdSauvegarde.SelectedPath;
                }
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        /// <summary>
        /// Lists the archive names known for each geographic establishment after reloading the PMSI
        /// information. An empty NomArchivePMSI is reported as no transmission for the period, and
        /// a name N is shown as « N.*.zip ».
        /// </summary>
        private void lnkVerifNomArchiv_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
          Cursor.Current = Cursors.WaitCursor;
          try
          {
            Periode selectedPeriod = (Periode)cbxPeriode.SelectedItem;
            if (!_srvImporter.ChargerInfoPMSI(selectedPeriod))
              rtbInfo.Text = "Nom de la dernière archive PMSI transmise pour la période :\n " + Environment.NewLine + "Problème de connexion à la plateforme, veuillez réessayer plus tard";
            else
            {
              rtbInfo.Text = "Nom des dernières archives PMSI transmises pour la période :\n";
              foreach (EtablissementGeo etabGeoTemp in Etat.EtabEnCours.ListEtabGeo)
              {
                if (etabGeoTemp.NomArchivePMSI == "")
                  rtbInfo.Text += " - " + etabGeoTemp.FinessGeo + " : pas de transmission pour la période \n";
                else                
                  rtbInfo.Text += " - « " + etabGeoTemp.NomArchivePMSI + ".*.zip »\n";
              }
              // Removes the newline after the last establishment line.
              rtbInfo.Text = rtbInfo.Text.TrimEnd('\n');
            }
          }
          catch (Exception ex)
          {
            AfficherErreur(ex);
          }
          finally
          {
            this.Cursor = Cursors.Default;
          }
        }

        /// <summary>
        /// The access code is needed only for non-test M00, matching the check in
        /// btnImporter_Click. It is cleared when hidden so that no code stays typed for a period
        /// that does not use it.
        /// </summary>
        private void cbxPeriode_SelectedIndexChanged(object sender, EventArgs e)
        {
          Cursor.Current = Cursors.WaitCursor;
          try
          {
            Periode selectedPeriod = (Periode)cbxPeriode.SelectedItem;
            if (selectedPeriod.Mois == 0 && selectedPeriod.ModeTest == false)
            {
              lblCodeAcces.Visible = true;
              txtCodeAcces.Visible = true;
            }
            else
            {
              lblCodeAcces.Visible = false;
              txtCodeAcces.Text = "";              
              txtCodeAcces.Visible = false;
            }

            // The information text and the archive check link change only after the PMSI download
            // step is validated. Test periods hide the link because nothing is checked on the
            // platform.
            if (_srvEtape.RecupererEtape(EnumEtape.TelechargementDonneesPMSI).Valide == true)
            {              
              if (selectedPeriod.ModeTest == false)
              {
                rtbInfo.ForeColor = System.Drawing.Color.Black;
                rtbInfo.Text = "Nom des dernières archives PMSI transmises pour la période :\n";
                lnkVerifNomArchiv.Visible = true;
              }
              else
              {
                rtbInfo.ForeColor = System.Drawing.Color.Red;
                rtbInfo.Text = "La période de test permet d'importer une archive PMSI sans l'avoir transmise sur la plateforme.\r\n" +
                               "Les fichiers constituant l'archive doivent être isolés dans un répertoire avant d'être importés.\r\r\n" +
                               "Vous avez choisi une période de test, vous ne pourrez pas transmettre vos données sur la plateforme.";
                lnkVerifNomArchiv.Visible = false;
              }
            }
          }
          catch (Exception ex)
          {
            AfficherErreur(ex);
          }
          finally
          {
            this.Cursor = Cursors.Default;
          }
        } 
      
        private void lkbRapport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AfficherAnomaliesLEG();
        }       

        /// <summary>
        /// Each CSV link opens the file with its associated application and does nothing if the
        /// file has since been deleted.
        /// </summary>
        private void lnkRapportUnicite_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
          if (File.Exists(_srvSejDoublon.CheminFichierCSV))
          {
            Process.Start(_srvSejDoublon.CheminFichierCSV);
          }
        }

        private void lnkRapportUm_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
          if (File.Exists(_srvRss.CheminFichierCSV))
          {
            Process.Start(_srvRss.CheminFichierCSV);
          }
        }

        /// <summary>
        /// Assumes the parent form is of type Aramis; any other host form makes the cast throw.
        /// </summary>
        private void lnkParamEpop_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
          ((Aramis)ParentForm).OuvrirParametrage();
        }

        private void lkLabErrFmt_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
          if (File.Exists(_srvSejErrFormat.CheminFichierCSV))
          {
            Process.Start(_srvSejErrFormat.CheminFichierCSV);
          }
        }

        /// <summary>
        /// Clearing the folder also devalidates the import step and refreshes the menu, so later
        /// steps reflect that the import is no longer valid.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            try
            {
                txtEmplacementSauvegarde.BackColor = System.Drawing.Color.White;
                txtEmplacementSauvegarde.Text = string.Empty;
                GererEtapeApresControles(false);
                TreeViewMenu.GetInstance().GererAffichageMenu(); 
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }
        
        /// <summary>
        /// Input file data for the import step is removed in both cases. Validating only marks the
        /// step; devalidating also clears the saved import folder and saves the establishment.
        /// Errors are passed to TraiterErreur and not rethrown, so the caller continues.
        /// </summary>
        private void GererEtapeApresControles(bool EtapeValide)
        {
            try
            {
                FichierEntreeMCOSrv.SupprimerDonneesFichierEntree(EnumEtape.ImportationDonneesPMSI);
                if (EtapeValide)
                {
                    _srvEtape.ValiderEtape(EnumEtape.ImportationDonneesPMSI);
                }
                else
                {
                    Etat.EtabEnCours.RepImportPMSI = String.Empty;
                    _srvEtape.DevaliderEtapeImportPMSIOUArcanh(EnumEtape.ImportationDonneesPMSI);
                    _srvEtab.Enregistrer(Etat.EtabEnCours);
                }
            }
            catch (Exception ex)
            {
                TraiterErreur(ex);
            }
        }
    }      
}
