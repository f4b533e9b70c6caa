/*
 * Provides the UM-to-SA correspondence step as a Windows Forms user control, offering three ways
 * to fill it: manual entry in a grid, import of file 1 (correspondence) or import of file 2
 * (days/sessions per stay and SA). On load and on every Enter, the control builds the SA choice
 * list and picks the visible mode. It forces file 2 when some RSS has no UM or the establishment
 * is dialysis without stay, and otherwise restores the mode stored through VerPMSISRV. Each path
 * runs a service control that yields a dsControle and writes a _SYNTH.csv summary, then calls
 * GererEtapeApresControles. That method clears the step's entry data and either validates the step
 * or leaves it unvalidated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Xml.Xsl;
using System.Windows.Forms;
using System.IO;
using System.Text;
using Quatevia.ENCC.AramisBase.IHM;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.COMMON;
using Quatevia.ENCC.Aramis.Service;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.Aramis.DOMAINE;

namespace Quatevia.ENCC.Aramis
{
    public class ucCorrespondanceUMSAC : ucBase
    {
        #region IHM

        private IContainer components;
        private OpenFileDialog ofdUmSac;
        /// <summary>
        /// Import widget for file 1; the constructor wires its import callback to
        /// ImporterFichierUMSAC.
        /// </summary>
        private ucImportFichier ifUmSac;
        /// <summary>
        /// Import widget for file 2; the constructor wires its import callback to
        /// ImporterFichierPatient.
        /// </summary>
        private ucImportFichier ifParcoursPatient;
        private Button btnEnregistrer;
        private Button btnImprimer;
        /// <summary>
        /// Bound to a List&lt;SA&gt; built in ChargerGrilleUMSA; its cells are addressed by the
        /// index fields declared below, not by column name.
        /// </summary>
        private DataGridView dataGridView1;

        private RadioButton rdbSaisieManuel;
        private RadioButton rdbFichierCorresp;
        private RadioButton rdbFichierParcours;
        private Label lblTitre;
        private Panel panelInfoUM;
        private Label lblInfoUM;
        private Label lblInfoGen;
        private Label lblInfoGen3;

        #endregion

        #region Declaration

        private DataGridViewTextBoxColumn Finess_UM;
        private DataGridViewTextBoxColumn NumUm;
        private DataGridViewTextBoxColumn NumeroSAC;
        /// <summary>
        /// Unbound combo column: its value is set as a "Numero  -  Nom" string in
        /// DataBindingComplete and parsed back into SA.Numero on save.
        /// </summary>
        private DataGridViewComboBoxColumn NumSAC;
        private DataGridViewTextBoxColumn Nom;
        private DataGridViewTextBoxColumn Id;
        private DataGridViewTextBoxColumn Type;

        /// <summary>
        /// Its Idfichier locates this file's FichierImport record; the manual save replaces it with
        /// a fresh instance before controlling the grid.
        /// </summary>
        private F01_CorrespondanceUMSACSrv _srvCorrespondanceumsac = new F01_CorrespondanceUMSACSrv();
        private F02_DSPSrv _srvParcoursPatient = new F02_DSPSrv();
        private FichierImportSrv _srvFicImport = new FichierImportSrv();
        private FichierEntreeMCOSrv _srvFicEntree = new FichierEntreeMCOSrv();
        private EtapeSrv _srvEtape = new EtapeSrv();
        /// <summary>
        /// Step passed to every step, import and entry-data service call in this control.
        /// </summary>
        private EnumEtape _etapeEnCours = EnumEtape.Correspondance_UM_SA;
        private VerPMSISRV _srvverpmsi = new VerPMSISRV();
        private SaSrv _srvSa = new SaSrv();
        private RSSSrv _srvRss = new RSSSrv();
        /// <summary>
        /// Used as a plain string prefix: file names such as "ErreurUMSac.html" are appended to it
        /// directly.
        /// </summary>
        private string _repTrav;
        /// <summary>
        /// Incremented once per grid row on each manual save without being reset, and overwritten
        /// with the service line count on a file 2 import.
        /// </summary>
        private int _nbligne;

        /// <summary>
        /// Choices offered in every combo cell: the HOSP SAs followed by the authorised MT SAs,
        /// built in Load.
        /// </summary>
        private List<SA> _lstSAPourCorresp;

        /// <summary>
        /// Shared between the manual save and printing; printing clears its RAPPORTS and
        /// DATA_RAPPORT tables before adding a new report.
        /// </summary>
        private dsControle _dsControl = new dsControle();
        #endregion
        /// <summary>
        /// These indices must match the column order in InitializeComponent: Finess_UM 0, NumUm 1,
        /// NumeroSAC 2, NumSAC 3, Nom 4, Id 5, Type 6. _idxFinessUM takes the default 0.
        /// </summary>
        private int _idxFinessUM, _idxNumUM = 1, _idxNumSA = 2, _idxListeSA = 3, _idxNomSA = 4, _idxIDSA = 5, _idxTypeSA = 6;
        #region Constructeur

        /// <summary>
        /// Configures both import widgets the same way. Each gets an import delegate and a cancel
        /// delegate that calls GererEtapeApresControles(false), so cancelling a file leaves the
        /// step unvalidated. Each also gets an error HTML file in the working directory and the
        /// FichierImport record found by its service's Idfichier.
        /// </summary>
        public ucCorrespondanceUMSAC()
        {
            InitializeComponent();

            //Répertoire de travail
            _repTrav = Etat.EtabEnCours.CheminFichiers;

            //Import UMSAC
            ifUmSac.TitreFichier = "Fichier 1 : Correspondance UM-SA";
            ifUmSac.MethodeImport = new ucImportFichier.DelegImportFichier(this.ImporterFichierUMSAC);
            ifUmSac.MethodeAnnulerFichier = new ucImportFichier.DelegAnnulerFichier(delegate() { GererEtapeApresControles(false); });
            ifUmSac.EtapeEnCours = _etapeEnCours;
            ifUmSac.NomFichierHtml = new FileInfo(_repTrav + "ErreurUMSac.html");
            ifUmSac.TitreRapport = Message.TITRE_ERREUR_UMSAC;
            // Both widgets are moved to y = 180, replacing their designer positions, so whichever
            // one is visible appears under the radio buttons.
            ifUmSac.Location = new Point(ifUmSac.Location.X, 180);
            ifUmSac.BtEnregistrerVisible = true;
            // FicImport must be set here because Load reads FicImport.CheminFichier to show the
            // last imported path.
            ifUmSac.FicImport = _srvFicImport.RecupererFichierImportParId(_srvCorrespondanceumsac.Idfichier);

            ifUmSac.GererEnRepertoire = Etat.EtabEnCours.EstMultiFiness;

            //Import Parcours Patient - FICHIER 2
            ifParcoursPatient.TitreFichier = "Fichier 2 : Nombre de journées/séances par SA et par séjour";
            // Dialysis-without-stay establishments get a title that adds "facture" to the counting
            // unit.
            if ((Etat.EtabEnCours != null) && (Etat.EtabEnCours.AvecEtabDialyseSansSejour))
                ifParcoursPatient.TitreFichier = "Fichier 2 : Nombre de journées/séances par SA et par séjour/facture";
            ifParcoursPatient.MethodeImport = new ucImportFichier.DelegImportFichier(this.ImporterFichierPatient);
            ifParcoursPatient.MethodeAnnulerFichier = new ucImportFichier.DelegAnnulerFichier(delegate() { GererEtapeApresControles(false); });
            ifParcoursPatient.EtapeEnCours = _etapeEnCours;
            ifParcoursPatient.NomFichierHtml = new FileInfo(_repTrav + "ErreurDSP.html");
            ifParcoursPatient.TitreRapport = Message.TITRE_ERREUR_PARCOURS;
            ifParcoursPatient.Location = new Point(ifParcoursPatient.Location.X, 180);
            ifParcoursPatient.BtEnregistrerVisible = true;
            ifParcoursPatient.FicImport = _srvFicImport.RecupererFichierImportParId(_srvParcoursPatient.Idfichier);

            ifParcoursPatient.GererEnRepertoire = Etat.EtabEnCours.EstMultiFiness;
        }
        #endregion

        #region Evenement

        /// <summary>
        /// Also called from the Enter handler, so the choice list and mode are rebuilt each time
        /// the control gains focus. Any exception, including one rethrown by ChargerGrilleUMSA, is
        /// shown through AfficherErreur.
        /// </summary>
        private void ucCorrespondanceUMSAC_Load(object sender, EventArgs e)
        {
            try
            {
                // The returned list is appended to in place, so the HOSP SAs come first in the
                // combo and the MT SAs follow.
                List<SA> SACAN = _srvSa.RecupererSAParType(TypeSA.HOSP);

                IEnumerable<SA> SAMT = _srvCorrespondanceumsac.ListeSAMTAutorise();


                foreach (SA sa in SAMT)
                {

                    SACAN.Add(sa);
                }

                _lstSAPourCorresp = SACAN;

                // The Finess column is shown only when the establishment has several FINESS
                // numbers.
                dataGridView1.Columns[_idxFinessUM].Visible = Etat.EtabEnCours.EstMultiFiness;

                // If at least one RSS has no UM, or the establishment is dialysis without stay,
                // only file 2 is allowed. The radio buttons and general labels are hidden, and the
                // UM information panel replaces them.
                if (_srvRss.RecupererUM_Null().Count > 0 || Etat.EtabEnCours.AvecEtabDialyseSansSejour)
                {
                    //Pas de saisie possible en MCO GE 
                    rdbSaisieManuel.Checked = false;
                    rdbFichierCorresp.Checked = false;
                    rdbSaisieManuel.Enabled = false;
                    rdbFichierCorresp.Enabled = false;
                    rdbFichierParcours.Checked = true;
                    dataGridView1.Enabled = false;
                    btnEnregistrer.Enabled = false;
                    btnEnregistrer.Visible = false;
                    btnImprimer.Visible = false;
                    lblInfoGen.Visible = false;
                    lblInfoGen3.Visible = false;

                    ifUmSac.Visible = false;
                    ifParcoursPatient.Visible = true;
                    ifParcoursPatient.Enabled = true;
                    ifParcoursPatient.CheminTextBox = ifParcoursPatient.FicImport.CheminFichier;
                    rdbSaisieManuel.Visible = false;
                    rdbFichierCorresp.Visible = false;
                    rdbFichierParcours.Visible = false;

                    panelInfoUM.Visible = true;
                }
                else
                {
                    panelInfoUM.Visible = false;
                    rdbSaisieManuel.Visible = true;
                    rdbFichierCorresp.Visible = true;
                    rdbFichierParcours.Visible = true;
                    lblInfoGen.Visible = true;
                    lblInfoGen3.Visible = true;
                    // Assigning Checked raises the matching CheckedChanged handler when the value
                    // changes, so that handler's visibility changes run first; the assignments
                    // after it set the final state. FichierCorresp shows file 1 with its last
                    // path, ValeurNull leaves every option unchecked for the user to choose,
                    // FichierPatient shows file 2, and any other value loads the manual grid.
                    switch (_srvverpmsi.ObtenirTypeUmSac())
                    {
                        case VerPMSISRV.TypeImportUMSAC.FichierCorresp:
                            rdbSaisieManuel.Checked = false;
                            rdbFichierCorresp.Checked = true;
                            rdbFichierParcours.Checked = false;
                            dataGridView1.Visible = false;
                            btnEnregistrer.Enabled = false;
                            btnEnregistrer.Visible = false;
                            btnImprimer.Visible = false;
                            ifUmSac.Visible = true;
                            ifUmSac.Enabled = true;
                            ifUmSac.CheminTextBox = ifUmSac.FicImport.CheminFichier;
                            ifParcoursPatient.Visible = false;
                            break;
                        case VerPMSISRV.TypeImportUMSAC.ValeurNull:
                            rdbSaisieManuel.Checked = false;
                            rdbFichierCorresp.Checked = false;
                            rdbFichierParcours.Checked = false;
                            dataGridView1.Visible = false;
                            btnEnregistrer.Enabled = false;
                            btnEnregistrer.Visible = false;
                            btnImprimer.Visible = false;
                            ifUmSac.Visible = false;
                            ifParcoursPatient.Visible = false;
                            break;
                        case VerPMSISRV.TypeImportUMSAC.FichierPatient:
                            rdbSaisieManuel.Checked = false;
                            rdbFichierCorresp.Checked = false;
                            rdbFichierParcours.Checked = true;
                            dataGridView1.Enabled = false;
                            btnEnregistrer.Enabled = false;
                            btnEnregistrer.Visible = false;
                            btnImprimer.Visible = false;
                            ifUmSac.Visible = false;
                            ifParcoursPatient.Visible = true;
                            ifParcoursPatient.Enabled = true;
                            ifParcoursPatient.CheminTextBox = ifParcoursPatient.FicImport.CheminFichier;
                            break;
                        default:
                            //Saisie manuelle 
                            rdbSaisieManuel.Checked = true;
                            rdbFichierCorresp.Checked = false;
                            rdbFichierParcours.Checked = false;
                            ChargerGrilleUMSA();
                            btnEnregistrer.Enabled = true;
                            btnEnregistrer.Visible = true;
                            ifUmSac.Visible = false;
                            ifParcoursPatient.Visible = false;
                            break;

                    }

                }
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        /// <summary>
        /// Asks the step service which prerequisite steps are missing; a non-empty string lists
        /// them. The error is only shown, and the control is reloaded in every case.
        /// </summary>
        private void ucCorrespondanceUMSAC_Enter(object sender, EventArgs e)
        {
            string errorMsg = string.Empty;
            const string msgPrefix = "Pour activer l'étape Correspondance UM-SA, les étapes suivantes doivent être réalisées :\n";
            //Vérification des étapes 
            errorMsg = _srvEtape.GererMessageEtape(_etapeEnCours);
            if (errorMsg != string.Empty)
            {
                MessageEnc.MessageError("Etape indisponible", msgPrefix + errorMsg);
            }
            ucCorrespondanceUMSAC_Load(this, new EventArgs());

        }

        /// <summary>
        /// Runs after each grid binding. Every combo cell gets the shared SA list with CodeNomSA as
        /// display text. When the hidden Numero cell has a value, the cell is preset to Numero, two
        /// spaces, a dash, two spaces and Nom. For example, Numero "101" and Nom "Chirurgie" give
        /// "101  -  Chirurgie".
        /// </summary>
        private void grdCorrespondanceUmSac_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            try
            {
                foreach (DataGridViewRow row in dataGridView1.Rows)
                {
                    ((DataGridViewComboBoxCell)row.Cells[_idxListeSA]).DataSource = _lstSAPourCorresp;
                    ((DataGridViewComboBoxCell)row.Cells[_idxListeSA]).DisplayMember = "CodeNomSA";
                    if (row.Cells[_idxNumSA].Value != null)
                    {
                        ((DataGridViewComboBoxCell)row.Cells[_idxListeSA]).Value = row.Cells[_idxNumSA].Value + "  -  " + row.Cells[_idxNomSA].Value;

                    }
                }
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }
        /// <summary>
        /// Acts only in manual mode. It rebuilds the SA list from the grid, runs the manual
        /// control, writes UmSac_SYNTH.csv and saves the UM-SA pairs only when there are no
        /// blocking errors. It then validates or invalidates the step accordingly.
        /// </summary>
        private void btnEnregistrer_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                List<SA> correspondanceUM = new List<SA>();
                if (rdbSaisieManuel.Checked)
                {
                    foreach (DataGridViewRow row in dataGridView1.Rows)
                    {

                        _nbligne = _nbligne + 1;
                        //Traitement de l'ID UM - SA
                        SA correspondance = (SA)row.DataBoundItem;
                        // Rows with an empty combo keep their current Numero, which is unset for
                        // UMs that had no SA when the grid was loaded.
                        if (((DataGridViewComboBoxCell)row.Cells[_idxListeSA]).Value != null)
                        {
                            string tmp = ((DataGridViewComboBoxCell)row.Cells[_idxListeSA]).Value.ToString();
                            // Keeps the text before the first "  -  " separator: "101  -
                            // Chirurgie" gives Numero "101".
                            correspondance.Numero = tmp.Substring(0, tmp.IndexOf("  -  "));
                        }

                        correspondanceUM.Add(correspondance);
                    }
                    _srvCorrespondanceumsac = new F01_CorrespondanceUMSACSrv();
                    _srvCorrespondanceumsac.Nomfichier = "SAISIE MANUELLE DES UM-SA";
                    _dsControl = new dsControle();
                    _dsControl = _srvCorrespondanceumsac.ControleSaisieManuelle(correspondanceUM);
                    FileInfo fiNomFicHtml = new FileInfo(_repTrav + "UmSac.html");
                    FileInfo fiNomFicCSV = new FileInfo(fiNomFicHtml.FullName.Replace(".html", "_SYNTH.csv"));

                    _srvCorrespondanceumsac.GenererCSVStandard(_dsControl, fiNomFicCSV.FullName);


                    bool OK = false;

                    // There are three outcomes. With no error rows the save goes ahead. With error
                    // rows and NbErreurB > 0 the import fails and the report link turns red. With
                    // only non-blocking errors the save goes ahead and the link turns green.
                    if (_dsControl.ERREUR.Rows.Count > 0)
                    {
                        if (_dsControl.FichierEnControl.NbErreurB > 0)
                        {
                            //Mise à jour du lien Rapport
                            ifUmSac.LkbRapportColor = Color.Red;
                            MessageEnc.MessageInfo("Information", "Echec de l'import (voir rapport d'erreur)");
                        }
                        else
                        {
                            OK = true;
                            //Mise à jour du lien Rapport
                            ifUmSac.LkbRapportColor = Color.Green;
                            MessageEnc.MessageInfo("Information", "Import réussi avec erreurs non bloquantes");
                        }

                        // The report is written as XML next to UmSac.html, turned into HTML by
                        // IHM\Erreur.xslt under the application folder, then shown. Its own catch
                        // means a report failure does not stop the save below.
                        try
                        {
                            //Gestion du fichier XML
                            string NomFichierXML = new FileInfo(fiNomFicHtml.FullName.Replace(".html", ".xml")).FullName;
                            _dsControl.WriteXml(NomFichierXML);

                            //Application de la transformation à  l'aide du fichier XSLT
                            XslCompiledTransform myXslTrans = new XslCompiledTransform();
                            myXslTrans.Load(Application.StartupPath + "\\IHM\\Erreur.xslt");
                            myXslTrans.Transform(NomFichierXML, fiNomFicHtml.FullName);
                            //Affiche une fenêtre contenant des résultats du contrôle
                            frmReportView reportView = new frmReportView();
                            reportView.ModuleRapport = frmReportView.Module.Erreur;
                            reportView.DataSetXml = _dsControl;
                            reportView.Nomfichierhtml = fiNomFicHtml;
                            reportView.NomfichierCSVPerso = fiNomFicCSV;
                            //Passage de la datatable erreur ou rapport
                            //NomDataTable = "RAPPORT" ou "ERREUR"
                            reportView.NomDataTable = "ERREUR";
                            reportView.TitreFenetre = "Rapport correspondance manuelle um-sa";
                            reportView.Show();


                        }
                        catch (Exception ex)
                        {
                            AfficherErreur(ex);
                        }
                    }
                    else
                    {
                        OK = true;
                        MessageEnc.MessageInfo("Information", Message.UM_SAC_OK);
                    }

                    //Enregistrement des UM-SA si pas d'erreur bloquante
                    if (OK == true)
                    {
                        // Persists the pairs, resets the FichierImport record at index 1 of the
                        // initial list to "no path, not to import, imported OK, zero counts",
                        // stores the Manuel mode and validates the step.
                        _srvSa.MAJUmSAC(correspondanceUM);

                        //on récupère le fichierimport UMSAC 
                        FichierImport fichier = _srvFicImport.ListeFichierImportInitial()[1];
                        fichier.CheminFichier = "";
                        fichier.AImporter = false;
                        fichier.ImportOK = true;
                        fichier.NbLignes = 0;
                        fichier.NbErreurB = 0;
                        fichier.NbErreurNB = 0;
                        _srvFicImport.EnregistrerFichierImporter(fichier);

                        _srvverpmsi.EnregistrerTypeUmSac(VerPMSISRV.TypeImportUMSAC.Manuel);
                        GererEtapeApresControles(true);
                    }
                    else
                    {
                        GererEtapeApresControles(false);
                    }


                }


            }
            catch (Exception ex)
            {
                // Any exception during the manual save leaves the step unvalidated before the
                // error is shown.
                GererEtapeApresControles(false);
                AfficherErreur(ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }


        /// <summary>
        /// When checked, reloads the grid, shows the save and print buttons, and unchecks the two
        /// file options, which makes their handlers hide their widgets. When unchecked, disables
        /// the grid and hides both buttons; hiding the grid is left to the other handlers.
        /// </summary>
        private void rdbSaisieManuel_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (rdbSaisieManuel.Checked)
                {
                    Cursor = Cursors.WaitCursor;
                    ChargerGrilleUMSA();
                    Cursor = Cursors.Default;
                    btnEnregistrer.Enabled = true;
                    btnEnregistrer.Visible = true;
                    btnImprimer.Enabled = true;
                    btnImprimer.Visible = true;

                    rdbFichierParcours.Checked = false;
                    rdbFichierCorresp.Checked = false;
                }
                else if (!rdbSaisieManuel.Checked)
                {
                    dataGridView1.Enabled = false;
                    btnImprimer.Visible = false;
                    btnEnregistrer.Visible = false;
                }
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }
        /// <summary>
        /// When checked, shows and enables the file 1 widget and hides the grid, the buttons and
        /// the file 2 widget; unchecking only hides the file 1 widget.
        /// </summary>
        private void rdbFichierCorresp_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (rdbFichierCorresp.Checked)
                {
                    rdbFichierParcours.Checked = false;
                    rdbSaisieManuel.Checked = false;
                    dataGridView1.Enabled = false;
                    dataGridView1.Visible = false;
                    btnEnregistrer.Visible = false;
                    btnImprimer.Visible = false;
                    ifUmSac.Visible = true;
                    ifUmSac.Enabled = true;
                    ifParcoursPatient.Visible = false;
                }
                else
                {
                    ifUmSac.Visible = false;
                }
            }
            catch (Exception exp)
            {
                AfficherErreur(exp);
            }
        }
        /// <summary>
        /// When checked, shows and enables the file 2 widget and hides the grid and file 1. The
        /// save and print buttons are disabled rather than hidden. Unchecking only hides the file 2
        /// widget.
        /// </summary>
        private void rdbFichierParcours_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (rdbFichierParcours.Checked)
                {
                    rdbFichierCorresp.Checked = false;
                    rdbSaisieManuel.Checked = false;
                    dataGridView1.Visible = false;
                    btnEnregistrer.Enabled = false;
                    btnImprimer.Enabled = false;
                    ifParcoursPatient.Visible = true;
                    ifParcoursPatient.Enabled = true;
                    ifUmSac.Visible = false;
                }
                else
                {
                    ifParcoursPatient.Visible = false;
                }
            }
            catch (Exception exp)
            {
                AfficherErreur(exp);
            }
        }
        #endregion

        #region Méthodes

        /// <summary>
        /// Does nothing when the step is not accessible. Otherwise, each UM returned by RecupererUM
        /// becomes a new SA row carrying its FINESS and UM, plus the found SA's Numero, Nom, Id and
        /// Type. UMs with no SA keep only FINESS and UM. Binding the list raises
        /// DataBindingComplete, which fills the combo cells.
        /// </summary>
        private void ChargerGrilleUMSA()
        {
            try
            {
                //Contrôle l'accessibilité de l'étape
                Etape etape = _srvEtape.RecupererEtape(_etapeEnCours);
                if (!etape.Accessible)
                    return;
                //Liste unique des UM ayant des journées
                List<RSS> listerss = _srvRss.RecupererUM();
                List<SA> lst = new List<SA>();
                foreach (RSS rss in listerss)
                {
                    SA sa = new SA();
                    sa = _srvSa.RecupererSAParUM(rss.Finess, rss.UM, true);
                    if (sa == null)
                    {
                        SA newS = new SA(); 
                        //Ajout sur la grille SA non précisé pour ne pas bloquer le process
                        newS.Finess_UM = rss.Finess;
                        newS.NumUm = rss.UM;
                        lst.Add(newS);
                    }
                    else
                    {
                        SA newS = new SA();
                        newS.Numero = sa.Numero;
                        newS.Nom = sa.Nom;
                        newS.Id = sa.Id;
                        newS.Type = sa.Type;
                        newS.Finess_UM = rss.Finess;
                        newS.NumUm = rss.UM;
                        lst.Add(newS);
                    }
                }

                // With column generation off, only the designer columns appear and they bind
                // through their DataPropertyName.
                dataGridView1.AutoGenerateColumns = false;
                dataGridView1.DataSource = lst;
                dataGridView1.Visible = true;
                dataGridView1.Enabled = true;
            }
            catch (Exception e)
            {
                // Rethrows to the caller, which reports the error; Load and the manual radio
                // handler both wrap this call in try/catch.
                throw e;
            }
        }

        /// <summary>
        /// Refused while stay identification is AUCUN. Otherwise the file 2 mode is stored before
        /// the control result is known, the DSP control result is given to the widget and the CSV
        /// summary is written. The step is validated only when the control finds no blocking error.
        /// File 1's error HTML is then deleted so a report from the other mode is not left behind.
        /// </summary>
        private void ImporterFichierPatient()
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                if (Etat.EtabEnCours.IdentSej == TypeIdentSejour.AUCUN)
                    MessageEnc.MessageError("Correspondance UM-SA impossible",
                                            "Il faut valider l'identification du séjour avant d'importer le fichier 2");
                else
                {
                    // The same widget path is used both as the service's file name and as the file
                    // to control.
                    _srvParcoursPatient.Nomfichier = ifParcoursPatient.CheminTextBox;
                    ifParcoursPatient.DsControle = _srvParcoursPatient.ControlerDSP(ifParcoursPatient.CheminTextBox);
                    _nbligne = _srvParcoursPatient.NbLigne;
                    _srvverpmsi.EnregistrerTypeUmSac(VerPMSISRV.TypeImportUMSAC.FichierPatient);

                    string fichierCSVPerso = ifParcoursPatient.NomFichierHtml.FullName.Replace(".html", "_SYNTH.csv");
                    _srvParcoursPatient.GenererCSVStandard(ifParcoursPatient.DsControle, fichierCSVPerso);
                    ifParcoursPatient.NomFichierExportCSV = new FileInfo(fichierCSVPerso);

                    if (ifParcoursPatient.DsControle.FichierEnControl.NbErreurB > 0)
                        GererEtapeApresControles(false);
                    else
                        GererEtapeApresControles(true);

                    if (ifUmSac.NomFichierHtml.Exists)
                        ifUmSac.NomFichierHtml.Delete();
                }

            }
            catch (Exception exp)
            {
                GererEtapeApresControles(false);
                TraiterErreur(exp);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Mirror of ImporterFichierPatient for file 1, without the stay-identification
        /// precondition. It stores the FichierCorresp mode, controls the file, writes the CSV
        /// summary and validates the step only when there are no blocking errors. It then deletes
        /// file 2's error HTML.
        /// </summary>
        private void ImporterFichierUMSAC()
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                _srvverpmsi.EnregistrerTypeUmSac(VerPMSISRV.TypeImportUMSAC.FichierCorresp);
                _srvCorrespondanceumsac.Idfichier = 1;
                _srvCorrespondanceumsac.Nomfichier = ifUmSac.CheminTextBox;

                ifUmSac.DsControle = _srvCorrespondanceumsac.ControleUMSAC(ifUmSac.CheminTextBox);

                string fichierCSVPerso = ifUmSac.NomFichierHtml.FullName.Replace(".html", "_SYNTH.csv");
                _srvCorrespondanceumsac.GenererCSVStandard(ifUmSac.DsControle, fichierCSVPerso);
                ifUmSac.NomFichierExportCSV = new FileInfo(fichierCSVPerso);

                if (ifUmSac.DsControle.FichierEnControl.NbErreurB > 0)
                    GererEtapeApresControles(false);
                else
                    GererEtapeApresControles(true);
                if (ifParcoursPatient.NomFichierHtml.Exists)
                    ifParcoursPatient.NomFichierHtml.Delete();
            }
            catch (Exception exp)
            {
                // A failed import leaves the step unvalidated before the error is passed to
                // TraiterErreur.
                GererEtapeApresControles(false);
                TraiterErreur(exp);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Always clears the entry data of this step first. When valid, it cancels the import
        /// record of the mode not in use and validates the step: the file 2 record unless the
        /// stored mode is FichierPatient, in which case the file 1 record. When invalid, it
        /// rewrites this step with the flags true and false and validates Verification_Identif_Sej
        /// again. Errors are reported here and not rethrown.
        /// </summary>
        private void GererEtapeApresControles(bool EtapeValide)
        {
            try
            {
                FichierEntreeMCOSrv.SupprimerDonneesFichierEntree(_etapeEnCours);
                if (EtapeValide)
                {
                    if (_srvverpmsi.ObtenirTypeUmSac() != VerPMSISRV.TypeImportUMSAC.FichierPatient)
                        _srvFicImport.AnnulerFichierImporte(_srvParcoursPatient.Idfichier, _etapeEnCours);
                    else
                        _srvFicImport.AnnulerFichierImporte(_srvCorrespondanceumsac.Idfichier, _etapeEnCours);
                    _srvEtape.ValiderEtape(_etapeEnCours);
                }
                else
                {
                    //Besoin apres le chargement d'un fichier annulé par la suite , de bloquer le workflow
                    _srvEtape.MAJEtape(new Etape(_etapeEnCours, true, false));
                    _srvEtape.ValiderEtape(EnumEtape.Verification_Identif_Sej);
                }
            }
            catch (Exception exp)
            {
                TraiterErreur(exp);
            }
        }

        /// <summary>
        /// Prints the current grid as report R001 with UM and SA columns, and writes the same pairs
        /// as "UM;SA" lines to UmSa.csv. It reads each row's SA.Numero, which only a save changes,
        /// so unsaved combo choices are not printed. If writing fails, the error is shown and no
        /// report appears, though the finally block still closes the file.
        /// </summary>
        private void btnImprimer_Click(object sender, EventArgs e)
        {
            Rapport rapport = new Rapport();
            rapport.NumRapport = "R001";
            rapport.Description = "Correspondance UM-SA dans le cas d'une affectation manuelle";
            DataTable dt = new DataTable();
            dt.Columns.Add("UM");
            dt.Columns.Add("SA");

            FileInfo fi = new FileInfo(_repTrav + "\\UmSa.csv");
            StreamWriter sw = new StreamWriter(fi.FullName);
            try
            {
                foreach (DataGridViewRow row in dataGridView1.Rows)
                {

                    SA sa = (SA)row.DataBoundItem;

                    dt.Rows.Add(sa.NumUm, sa.Numero);
                    sw.WriteLine(sa.NumUm + ";" + sa.Numero);


                }
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
                return;
            }
            finally
            {
                sw.Flush();
                sw.Close();
            }
            rapport.DonneesRapport = dt;
            ControlerSrv srvControler = new ControlerSrv();
            // Previous report rows are removed from the shared dataset so the viewer shows only
            // this report.
            _dsControl.RAPPORTS.Clear();
            _dsControl.DATA_RAPPORT.Clear();

            srvControler.AjouterRapportDsControl(ref _dsControl, rapport);

            //Affiche une fenêtre contenant des résultats du contrôle
            frmReportView reportView = new frmReportView();
            reportView.ModuleRapport = frmReportView.Module.Erreur;
            reportView.DataSetXml = _dsControl;

            reportView.Nomfichierhtml = new FileInfo(_repTrav + "UmSa.html");

            reportView.NomfichierCSVPerso = fi;

            //Passage de la datatable erreur ou rapport
            //NomDataTable = "RAPPORT" ou "ERREUR"
            reportView.NomDataTable = "DATA_RAPPORT";
            reportView.TitreFenetre = "Correspondance UM-SA dans le cas d'une affectation manuelle";
            reportView.Show();

        }
        #endregion

        #region Composants

        /// <summary>
        /// Disposes the designer component container when disposing, then lets the base control
        /// release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. The grid's column order defines the indices used above, and the grid
        /// starts disabled. Both import widgets start hidden and disabled with no callbacks until
        /// the constructor assigns them. The Load and Enter handlers that drive mode selection are
        /// attached here.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ucCorrespondanceUMSAC));
            this.ofdUmSac = new OpenFileDialog();
            this.btnEnregistrer = new Button();
            this.btnImprimer = new Button();
            this.dataGridView1 = new DataGridView();
            this.Finess_UM = new DataGridViewTextBoxColumn();
            this.NumUm = new DataGridViewTextBoxColumn();
            this.NumeroSAC = new DataGridViewTextBoxColumn();
            this.NumSAC = new DataGridViewComboBoxColumn();
            this.Nom = new DataGridViewTextBoxColumn();
            this.Id = new DataGridViewTextBoxColumn();
            this.Type = new DataGridViewTextBoxColumn();
            this.ifParcoursPatient = new ucImportFichier();
            this.ifUmSac = new ucImportFichier();
            this.rdbSaisieManuel = new RadioButton();
            this.rdbFichierCorresp = new RadioButton();
            this.rdbFichierParcours = new RadioButton();
            this.lblTitre = new Label();
            this.panelInfoUM = new Panel();
            this.lblInfoUM = new Label();
            this.lblInfoGen = new Label();
            this.lblInfoGen3 = new Label();
            ((ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.panelInfoUM.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnEnregistrer
            // 
            this.btnEnregistrer.Location = new Point(649, 645);
            this.btnEnregistrer.Name = "btnEnregistrer";
            this.btnEnregistrer.Size = new Size(81, 23);
            this.btnEnregistrer.TabIndex = 2;
            this.btnEnregistrer.Text = "&Enregistrer";
            this.btnEnregistrer.UseVisualStyleBackColor = true;
            this.btnEnregistrer.Visible = false;
            this.btnEnregistrer.Click += new EventHandler(this.btnEnregistrer_Click);
            // 
            // btnImprimer
            // 
            this.btnImprimer.Image = ((Image)(resources.GetObject("btnImprimer.Image")));
            this.btnImprimer.Location = new Point(686, 184);
            this.btnImprimer.Name = "btnImprimer";
            this.btnImprimer.Size = new Size(44, 39);
            this.btnImprimer.TabIndex = 11;
            this.btnImprimer.UseVisualStyleBackColor = true;
            this.btnImprimer.Visible = false;
            this.btnImprimer.Click += new EventHandler(this.btnImprimer_Click);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] {
            this.Finess_UM,
            this.NumUm,
            this.NumeroSAC,
            this.NumSAC,
            this.Nom,
            this.Id,
            this.Type});
            this.dataGridView1.EditMode = DataGridViewEditMode.EditOnEnter;
            this.dataGridView1.Enabled = false;
            this.dataGridView1.Location = new Point(8, 184);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.Size = new Size(722, 455);
            this.dataGridView1.TabIndex = 13;
            this.dataGridView1.DataBindingComplete += new DataGridViewBindingCompleteEventHandler(this.grdCorrespondanceUmSac_DataBindingComplete);
            // 
            // Finess_UM
            // 
            this.Finess_UM.DataPropertyName = "Finess_UM";
            this.Finess_UM.HeaderText = "Finess de l'UM";
            this.Finess_UM.Name = "Finess_UM";
            this.Finess_UM.ReadOnly = true;
            // 
            // NumUm
            // 
            this.NumUm.DataPropertyName = "NumUm";
            this.NumUm.HeaderText = "Numero d'UM";
            this.NumUm.Name = "NumUm";
            this.NumUm.ReadOnly = true;
            // 
            // NumeroSAC
            // 
            this.NumeroSAC.DataPropertyName = "Numero";
            this.NumeroSAC.HeaderText = "Numero SA";
            this.NumeroSAC.Name = "NumeroSAC";
            this.NumeroSAC.Visible = false;
            // 
            // NumSAC
            // 
            this.NumSAC.HeaderText = "Numero SA";
            this.NumSAC.Name = "NumSAC";
            this.NumSAC.Width = 450;
            // 
            // Nom
            // 
            this.Nom.DataPropertyName = "Nom";
            this.Nom.HeaderText = "NomsA";
            this.Nom.Name = "Nom";
            this.Nom.Visible = false;
            // 
            // Id
            // 
            this.Id.DataPropertyName = "Id";
            this.Id.HeaderText = "IdSA";
            this.Id.Name = "Id";
            this.Id.Visible = false;
            // 
            // Type
            // 
            this.Type.DataPropertyName = "Type";
            this.Type.HeaderText = "TypeSA";
            this.Type.Name = "Type";
            this.Type.Visible = false;
            // 
            // ifParcoursPatient
            // 
            this.ifParcoursPatient.BtEnregistrerVisible = false;
            this.ifParcoursPatient.CheminTextBox = "";
            this.ifParcoursPatient.Enabled = false;
            this.ifParcoursPatient.FichierObligatoire = false;
            this.ifParcoursPatient.FicImport = null;
            this.ifParcoursPatient.Location = new Point(4, 753);
            this.ifParcoursPatient.MethodeAnnulerFichier = null;
            this.ifParcoursPatient.MethodeImport = null;
            this.ifParcoursPatient.Name = "ifParcoursPatient";
            this.ifParcoursPatient.NomFichierExportCSV = null;
            this.ifParcoursPatient.NomFichierHtml = null;
            this.ifParcoursPatient.Size = new Size(786, 92);
            this.ifParcoursPatient.TabIndex = 8;
            this.ifParcoursPatient.TitreRapport = null;
            this.ifParcoursPatient.Visible = false;
            // 
            // ifUmSac
            // 
            this.ifUmSac.BtEnregistrerVisible = false;
            this.ifUmSac.CheminTextBox = "";
            this.ifUmSac.Enabled = false;
            this.ifUmSac.FichierObligatoire = false;
            this.ifUmSac.FicImport = null;
            this.ifUmSac.Location = new Point(8, 686);
            this.ifUmSac.MethodeAnnulerFichier = null;
            this.ifUmSac.MethodeImport = null;
            this.ifUmSac.Name = "ifUmSac";
            this.ifUmSac.NomFichierExportCSV = null;
            this.ifUmSac.NomFichierHtml = null;
            this.ifUmSac.Size = new Size(776, 92);
            this.ifUmSac.TabIndex = 7;
            this.ifUmSac.TitreRapport = null;
            this.ifUmSac.Visible = false;
            // 
            // rdbSaisieManuel
            // 
            this.rdbSaisieManuel.AutoSize = true;
            this.rdbSaisieManuel.Font = new Font("Microsoft Sans Serif", 9F);
            this.rdbSaisieManuel.ForeColor = Color.Black;
            this.rdbSaisieManuel.Location = new Point(8, 58);
            this.rdbSaisieManuel.Name = "rdbSaisieManuel";
            this.rdbSaisieManuel.Size = new Size(473, 19);
            this.rdbSaisieManuel.TabIndex = 14;
            this.rdbSaisieManuel.TabStop = true;
            this.rdbSaisieManuel.Text = "Saisie manuelle UM-SA :  Affectation à chaque UM d'une SA de la liste déroulante ";
            this.rdbSaisieManuel.UseVisualStyleBackColor = true;
            this.rdbSaisieManuel.CheckedChanged += new EventHandler(this.rdbSaisieManuel_CheckedChanged);
            // 
            // rdbFichierCorresp
            // 
            this.rdbFichierCorresp.AutoSize = true;
            this.rdbFichierCorresp.Font = new Font("Microsoft Sans Serif", 9F);
            this.rdbFichierCorresp.ForeColor = Color.Black;
            this.rdbFichierCorresp.Location = new Point(8, 88);
            this.rdbFichierCorresp.Name = "rdbFichierCorresp";
            this.rdbFichierCorresp.Size = new Size(499, 19);
            this.rdbFichierCorresp.TabIndex = 15;
            this.rdbFichierCorresp.TabStop = true;
            this.rdbFichierCorresp.Text = "Import du Fichier 1 : Fichier qui répertorie toutes les UM et affecte la SA correspondante";
            this.rdbFichierCorresp.UseVisualStyleBackColor = true;
            this.rdbFichierCorresp.CheckedChanged += new EventHandler(this.rdbFichierCorresp_CheckedChanged);
            // 
            // rdbFichierParcours
            // 
            this.rdbFichierParcours.Font = new Font("Microsoft Sans Serif", 9F);
            this.rdbFichierParcours.ForeColor = Color.Black;
            this.rdbFichierParcours.Location = new Point(8, 118);
            this.rdbFichierParcours.Name = "rdbFichierParcours";
            this.rdbFichierParcours.Size = new Size(655, 19);
            this.rdbFichierParcours.TabIndex = 16;
            this.rdbFichierParcours.TabStop = true;
            this.rdbFichierParcours.Text = "Import du Fichier 2 : Fichier qui répertorie  par séjour et par SA le nombre de journées/séances";
            this.rdbFichierParcours.UseVisualStyleBackColor = true;
            this.rdbFichierParcours.CheckedChanged += new EventHandler(this.rdbFichierParcours_CheckedChanged);
            // 
            // lblTitre
            // 
            this.lblTitre.AutoSize = true;
            this.lblTitre.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblTitre.ForeColor = SystemColors.HotTrack;
            this.lblTitre.Location = new Point(-1, 0);
            this.lblTitre.Name = "lblTitre";
            this.lblTitre.Size = new Size(203, 20);
            this.lblTitre.TabIndex = 51;
            this.lblTitre.Text = "Correspondance UM-SA";
            // 
            // panelInfoUM
            // 
            this.panelInfoUM.BorderStyle = BorderStyle.FixedSingle;
            this.panelInfoUM.Controls.Add(this.lblInfoUM);
            this.panelInfoUM.Location = new Point(4, 55);
            this.panelInfoUM.Name = "panelInfoUM";
            this.panelInfoUM.Size = new Size(722, 89);
            this.panelInfoUM.TabIndex = 54;
            // 
            // lblInfoUM
            // 
            this.lblInfoUM.AutoSize = true;
            this.lblInfoUM.Font = new Font("Microsoft Sans Serif", 9F);
            this.lblInfoUM.Location = new Point(3, 21);
            this.lblInfoUM.Name = "lblInfoUM";
            this.lblInfoUM.Size = new Size(707, 60);
            this.lblInfoUM.TabIndex = 52;
            this.lblInfoUM.Text = resources.GetString("lblInfoUM.Text");
            this.lblInfoUM.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lblInfoGen
            // 
            this.lblInfoGen.AutoSize = true;
            this.lblInfoGen.Font = new Font("Microsoft Sans Serif", 9F);
            this.lblInfoGen.Location = new Point(3, 30);
            this.lblInfoGen.Name = "lblInfoGen";
            this.lblInfoGen.Size = new Size(517, 15);
            this.lblInfoGen.TabIndex = 55;
            this.lblInfoGen.Text = "Dans cette étape, vous devez choisir une des 3 façons de réaliser la correspondance UM-SA : ";
            this.lblInfoGen.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblInfoGen3
            // 
            this.lblInfoGen3.AutoSize = true;
            this.lblInfoGen3.Font = new Font("Microsoft Sans Serif", 9F);
            this.lblInfoGen3.Location = new Point(2, 146);
            this.lblInfoGen3.Name = "lblInfoGen3";
            this.lblInfoGen3.Size = new Size(277, 15);
            this.lblInfoGen3.TabIndex = 56;
            this.lblInfoGen3.Text = "L'QUATEVIA préconise l'une des 2 premières solutions.";
            // 
            // ucCorrespondanceUMSAC
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lblInfoGen3);
            this.Controls.Add(this.lblInfoGen);
            this.Controls.Add(this.lblTitre);
            this.Controls.Add(this.btnImprimer);
            this.Controls.Add(this.ifParcoursPatient);
            this.Controls.Add(this.ifUmSac);
            this.Controls.Add(this.btnEnregistrer);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.rdbSaisieManuel);
            this.Controls.Add(this.rdbFichierCorresp);
            this.Controls.Add(this.rdbFichierParcours);
            this.Controls.Add(this.panelInfoUM);
            this.Name = "ucCorrespondanceUMSAC";
            this.Size = new Size(1071, 843);
            this.Load += new EventHandler(this.ucCorrespondanceUMSAC_Load);
            this.Enter += new EventHandler(this.ucCorrespondanceUMSAC_Enter);
            ((ISupportInitialize)(this.dataGridView1)).EndInit();
            this.panelInfoUM.ResumeLayout(false);
            this.panelInfoUM.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
