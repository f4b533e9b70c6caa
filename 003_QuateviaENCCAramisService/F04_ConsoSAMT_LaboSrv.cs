/*
 * Checks the semicolon-separated SAMT laboratory consumption file (type ConsoSAMT_Labo). If every
 * line is valid, it stores the accepted rows, the smoothing (lissage) records for duplicate stays,
 * and per-SAMT total reports. ControleConsoSAMTLabo resets the instance fields and loads the
 * allowed SA list. It then runs ControleFichierConsoSAMTLabo over one file, or over each file of a
 * directory for multi-FINESS establishments. That line check fills the shared lists, the smoothing
 * dictionary and the totals, which the caller reads afterwards, so it depends on
 * ControleConsoSAMTLabo having initialised them first. The export and conversion methods read the
 * stored table back into ConsoSAMT_Labo objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.Aramis.DOMAINE;
using System.Data;
using System.Data.SQLite;
using System.Windows.Forms;
using System.IO;
using System.Text.RegularExpressions;

namespace Quatevia.ENCC.Aramis.Service
{
    /// <summary>
    /// Service permettant de gérer les actions du fichier 4
    /// </summary>
    public class F04_ConsoSAMT_LaboSrv : FichierEntreeMCOSrv
    {
        #region "propriété"
        /// <summary>
        /// Name of the CSV that receives the error details. It is set at the start of each control
        /// and passed to EnregistrerDsControl in the finally block.
        /// </summary>
        public string nomFicDetailErreurs = string.Empty;
        /// <summary>
        /// Lines that passed every check, across all files of the run. Enregistrer writes them only
        /// when no file had a blocking error.
        /// </summary>
        private List<ConsoSAMT_Labo> _lstConsoUOSAMTLabo = new List<ConsoSAMT_Labo>();
        /// <summary>
        /// Smoothing entries kept after the parse, i.e. those whose Compteur is exactly 1, passed
        /// to EnregistrerLissage.
        /// </summary>
        private List<LissageConso> _lstLis = new List<LissageConso>();
        /// <summary>
        /// Smoothing candidates keyed "finess|NumAdmin|SA". Compteur counts how many accepted lines
        /// produced the same key.
        /// </summary>
        private Dictionary<string, LissageConso> _lstLissage = new Dictionary<string, LissageConso>();
        /// <summary>
        /// Stays reported by ControleDoublonSrv. Each accepted line is compared with every entry,
        /// on FINESS and stay number, to feed _lstLissage.
        /// </summary>
        private List<RSS> _listeSejourDoublon28 = new List<RSS>();
        /// <summary>
        /// Per-SA totals keyed by SA number. The keys are seeded at zero from _lstSAMTOK, and a
        /// line adds to a total only when its SA is already a key.
        /// </summary>
        private Dictionary<string, decimal> _totalPB = new Dictionary<string, decimal>();
        private Dictionary<string, decimal> _totalRIHN = new Dictionary<string, decimal>();
        private Dictionary<string, decimal> _totalValActe = new Dictionary<string, decimal>();
        private Dictionary<string, decimal> _totalHTN = new Dictionary<string, decimal>();
        /// <summary>
        /// Filled at the start of each control run; ControleConsoSAMTLabo reads nothing from it
        /// afterwards.
        /// </summary>
        private List<SA> _lstSAMT = new List<SA>(); // liste des SA de type FichierConsoSAMTLabo
        /// <summary>
        /// Allowed SA list from RenvoieListeSAControler. It drives the F4-C04 check, the total keys
        /// and the F4-C05 check.
        /// </summary>
        private List<SA> _lstSAMTOK = new List<SA>(); // liste des SA de type FichierConsoSAMTLabo en Version autorisée
        /// <summary>
        /// SA numbers read from the lines of the current run, used afterwards to flag allowed SA
        /// absent from every file. It is null until ControleConsoSAMTLabo creates it, so the line
        /// controller must not run before that.
        /// </summary>
        private List<string> _lstSAMT_fichier;
        #endregion

        #region "méthodes public"

        /// <summary>
        /// Méthode de controle du fichier 4 : Conso SAMT Labo
        /// </summary>
        /// <param name="nomfichierOURep">nom du fichier à controler</param>
        /// <returns>retourne le résultat du controle sous forme de dataset (<see cref="dsControle"/>)</returns>
        public dsControle ControleConsoSAMTLabo(string nomfichierOURep)
        {
            // Set first because the FichierImport of the control dataset and the later saves use
            // this identifier.
            Idfichier = (int)TypeFichier.ConsoSAMT_Labo;
            bool erreurBloquante = false;
            _dsControl = new dsControle();
            _dsControl.FichierEnControl = new FichierImport(Idfichier, nomfichierOURep);
            nomFicDetailErreurs = "ErreurConsoSAMTLabo.csv";
            // Checked against the repository folder plus the CSV name, before any line is read.
            VerifierFichierDetailErreurOuvert(_nomRepFichiers + nomFicDetailErreurs);
            RepertoireVide(nomfichierOURep); //suppression des fichiers détails erreurs
            try
            {
                // Every per-run collection is rebuilt here so that a second call on the same
                // instance does not add rows, counts or totals from the previous run.
                _lstConsoUOSAMTLabo = new List<ConsoSAMT_Labo>();
                // Loaded once per run; the line loop scans this list for each accepted line.
                _listeSejourDoublon28 = new ControleDoublonSrv().RecupererTousLesDoublons28();
                _lstLissage = new Dictionary<string, LissageConso>();
                _lstLis = new List<LissageConso>();
                _lstSAMT_fichier = new List<string>();

                SaSrv sasrv = new SaSrv();
                _lstSAMT = sasrv.RecupererSAParType(TypeSA.FichierConsoSAMTLabo);
                // Filtered by number pattern. The totals below are seeded from this list, not from
                // _lstSAMT.
                _lstSAMTOK = RenvoieListeSAControler();

                //déclaration des dictionnaires de valeurs consolidées par SAMT
                _totalPB = new Dictionary<string, decimal>();
                _totalRIHN = new Dictionary<string, decimal>();
                _totalValActe = new Dictionary<string, decimal>();
                _totalHTN = new Dictionary<string, decimal>();
                // One zero entry per allowed SA. The ContainsKey guards skip duplicate numbers, on
                // which Dictionary.Add would throw.
                foreach (SA sa in _lstSAMTOK)
                {
                    if (!_totalPB.ContainsKey(sa.Numero)) _totalPB.Add(sa.Numero, 0);
                    if (!_totalRIHN.ContainsKey(sa.Numero)) _totalRIHN.Add(sa.Numero, 0);
                    if (!_totalValActe.ContainsKey(sa.Numero)) _totalValActe.Add(sa.Numero, 0);
                    if (!_totalHTN.ContainsKey(sa.Numero)) _totalHTN.Add(sa.Numero, 0);
                }

                // Counts lines across all files of the run. ControleFichierConsoSAMTLabo
                // increments it and the finally block stores it.
                Nbligne = 0;

                // In multi-FINESS mode the argument is a directory and each of its files is
                // controlled in turn. GererMultiFichiers is true when there is more than one file,
                // which lets a file whose first line has a bad delimiter be skipped without
                // failing.
                if (Etat.EtabEnCours.EstMultiFiness)
                {
                    GererMultiFichiers = new DirectoryInfo(nomfichierOURep).GetFiles().Length > 1;
                    foreach (FileInfo fichierControl in new DirectoryInfo(nomfichierOURep).GetFiles())
                    {
                        // A file that fails sets the blocking flag, and a later file that passes
                        // does not clear it.
                        if (ControleFichierConsoSAMTLabo(fichierControl.FullName, Idfichier))
                            erreurBloquante = erreurBloquante;
                        else
                            erreurBloquante = true;
                    }
                }
                else
                {
                    GererMultiFichiers = false;
                    // Single-FINESS mode treats the argument as one file path.
                    erreurBloquante = !ControleFichierConsoSAMTLabo(nomfichierOURep, Idfichier);
                }

                // Cleared so that the F4-C05 errors added next are not attached to the last file
                // read.
                NomFichierImportEnCours = null;
                // Negative indices stand for errors without a source line. The index drops by one
                // per missing SA, so two missing SA get -1 and then -2.
                int ergIndex = -1;
                foreach (SA SAitem in _lstSAMTOK)
                {
                    // Each allowed SA that appeared in no line is reported as F4-C05. The flag is
                    // false here, where the line errors pass true, and erreurBloquante is not
                    // changed.
                    if (!_lstSAMT_fichier.Contains(SAitem.Numero))
                    {
                        AjouterErreurDsControl(ref _dsControl, "F4-C05", Controle.LIB_F4_C05,
                            SAitem.Numero, false, ergIndex);
                        ergIndex--;
                    }
                }

                // Nothing is saved and no report is built if any file had a line error.
                if (!erreurBloquante)
                {
                    foreach (LissageConso item in _lstLissage.Values)
                    {
                        // Keys hit exactly once are kept. For example, two accepted lines with the
                        // same FINESS, NumAdmin and SA give Compteur 2, and that entry is not
                        // saved at all.
                        if (item.Compteur == 1)
                            _lstLis.Add(item);
                    }
                    // Smoothing rows are saved before the consumption rows. EnregistrerLissage
                    // first deletes the earlier rows of this file identifier.
                    EnregistrerLissage(_lstLis, Idfichier);
                    Enregistrer(_lstConsoUOSAMTLabo);
                    //Rapport R002
                    Rapport rapport2 = new Rapport();
                    rapport2.NumRapport = "R002";
                    rapport2.Description = "Nombre de B ou prix de l'acte par SAMT";
                    DataTable dt = new DataTable();
                    dt.Columns.Add("SAMT");
                    dt.Columns.Add("nombre de B ou prix de l'acte");
                    // Only SA with a positive total get a row, so an allowed SA whose lines summed
                    // to zero does not appear in R002. R003 to R005 follow the same rule.
                    foreach (string key in _totalPB.Keys)
                    {
                        if (_totalPB[key] > 0)
                            dt.Rows.Add(key, _totalPB[key]);
                    }
                    rapport2.DonneesRapport = dt;
                    AjouterRapportDsControl(ref _dsControl, rapport2);

                    //Rapport R003
                    Rapport rapport3 = new Rapport();
                    rapport3.NumRapport = "R003";
                    rapport3.Description = "Nombre de RIHN par SAMT";
                    DataTable dt1 = new DataTable();
                    dt1.Columns.Add("SAMT");
                    dt1.Columns.Add("nombre de RIHN");
                    foreach (string key in _totalRIHN.Keys)
                    {
                        if (_totalRIHN[key] > 0)
                            dt1.Rows.Add(key, _totalRIHN[key]);
                    }
                    rapport3.DonneesRapport = dt1;
                    AjouterRapportDsControl(ref _dsControl, rapport3);

                    //Rapport R004
                    Rapport rapport4 = new Rapport();
                    rapport4.NumRapport = "R004";
                    rapport4.Description = "Valeur des actes complémentaires par SAMT";
                    DataTable dt2 = new DataTable();
                    dt2.Columns.Add("SAMT");
                    dt2.Columns.Add("valeur des actes complémentaires");
                    foreach (string key in _totalValActe.Keys)
                    {
                        if (_totalValActe[key] > 0)
                            dt2.Rows.Add(key, _totalValActe[key]);
                    }
                    rapport4.DonneesRapport = dt2;
                    AjouterRapportDsControl(ref _dsControl, rapport4);

                    //Rapport R005
                    Rapport rapport5 = new Rapport();
                    rapport5.NumRapport = "R005";
                    rapport5.Description = "Nombre de HTN par SAMT";
                    DataTable dt3 = new DataTable();
                    dt3.Columns.Add("SAMT");
                    dt3.Columns.Add("nombre de HTN");
                    foreach (string key in _totalHTN.Keys)
                    {
                        if (_totalHTN[key] > 0)
                            dt3.Rows.Add(key, _totalHTN[key]);
                    }
                    rapport5.DonneesRapport = dt3;
                    AjouterRapportDsControl(ref _dsControl, rapport5);
                }
            }
            catch (ControlerSrv.AnnulationImportException)
            { erreurBloquante = true; }
            catch (Exception e)
            {
                erreurBloquante = true;
                // Any other error is wrapped and rethrown, after the finally block has recorded
                // the control as blocking.
                throw new AramisException(e, "ControleConsoSAMTLabo");
            }
            finally
            {
                // Runs on success, cancellation and error alike, storing the error state, the line
                // count and the error file name before the step is validated.
                EnregistrerDsControl(_dsControl, erreurBloquante, Nbligne, nomFicDetailErreurs);
                ValiderEtapFichier();
            }
            return _dsControl;
        }

        #endregion
        /// <summary>
        /// Reads one file line by line and checks each line, adding errors to _dsControl and
        /// accepted rows to the shared fields. It returns true when no line had an error, and also
        /// when a multi-file run skips this file because of its first line. It returns false on
        /// cancellation.
        /// </summary>
        private bool ControleFichierConsoSAMTLabo(string fichierCtrl, int IdFichier)
        {
            StreamReader streamFichier = null;
            bool fichierErreur = false;
            bool ligneErreur;
            // Seven fields with a leading FINESS. A single-FINESS establishment may also send six
            // fields without it.
            int nbChampAttendu = 7;
            int idxfinSession = 0;//Indice dans la tableau du numéro FINESS au sein de l'établissement en session.
            int idxidentiteSejour = 1;//Indice dans la tableau de l'identité du séjour.
            int idxnbb = 2;//Indice dans la tableau du nbre de B ou de prix d'actes.
            int idxnbrihn = 3;//Indice dans la tableau du nbre de RIHN.
            int idxhtn = 4;//Indice dans la tableau de HTN.
            int idxnbacte = 5; // valeur de l'acte complémentaire
            int idxSA = 6;//Indice dans la tableau du numero de la SA
            string ligne = null;
            int ligneNumero = 0;

            try
            {

                streamFichier = new StreamReader(fichierCtrl);

                NomFichierImportEnCours = new FileInfo(fichierCtrl);
                while ((ligne = streamFichier.ReadLine()) != null)
                {
                    #region "Gestion ligne détail"
                    // Blank lines still advance both counters, so the reported line numbers match
                    // positions in the file.
                    Nbligne++;
                    ligneNumero++;
                    ligneErreur = false;
                    // Empty or whitespace-only lines are skipped without error.
                    if (string.IsNullOrEmpty(ligne.Trim())) continue;
                    ConsoSAMT_Labo _enrgConsoSAMT_Labo = new ConsoSAMT_Labo();
                    //controle délimiteur
                    if (!controledelimiteur(ligne))
                    {
                        // In a multi-file run, a bad delimiter on the first line reports CG001
                        // with the file name at index -1. The method then returns true, so the
                        // file is left out without making the run blocking. On later lines CG001
                        // marks the file as failed and parsing goes on.
                        if (ligneNumero == 1 && GererMultiFichiers)
                        {
                            AjouterErreurDsControl(ref _dsControl, "CG001", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG001 + " - Fichier non traité " + NomFichierImportEnCours.Name, ligne, true, -1);
                            return true;
                        }
                        AjouterErreurDsControl(ref _dsControl, "CG001", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG001, ligne, true, ligneNumero);
                        fichierErreur = true;
                        continue;
                    }

                    // For example, "750000001;S123;10;;;;93231" gives 7 fields, with the FINESS
                    // first and the SA last.
                    string[] param = ligne.Split(';');

                    #region " controle taille fichier"
                    // Multi-FINESS lines need exactly 7 fields; single-FINESS lines need 6 or 7.
                    if (Etat.EtabEnCours.EstMultiFiness && param.Length != nbChampAttendu)
                    {
                        AjouterErreurDsControl(ref _dsControl, "CG002", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG002, ligne, true, ligneNumero); // nbre colonnes attendue
                        ligneErreur = true;
                    }

                    if (!Etat.EtabEnCours.EstMultiFiness && param.Length != nbChampAttendu && param.Length != nbChampAttendu - 1)
                    {
                        AjouterErreurDsControl(ref _dsControl, "CG002", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG002, ligne, true, ligneNumero); // nbre colonnes attendue
                        ligneErreur = true;
                    }

                    // The indices are set again on every line, because a single-FINESS file may
                    // mix 6-field and 7-field lines. A 6-field line has the stay at 0 and the SA
                    // at 5.
                    if (!Etat.EtabEnCours.EstMultiFiness && param.Length == nbChampAttendu - 1)
                    {
                        idxidentiteSejour = 0;//Indice dans la tableau de l'identité du séjour.
                        idxnbb = 1;//Indice dans la tableau du nbre de B ou de prix d'actes.
                        idxnbrihn = 2;//Indice dans la tableau du nbre de RIHN.
                        idxhtn = 3;//Indice dans la tableau de HTN.
                        idxnbacte = 4; // valeur de l'acte complémentaire
                        idxSA = 5;//Indice dans la tableau du numero de la SA
                    }
                    else
                    {
                        idxidentiteSejour = 1;
                        idxnbb = 2;
                        idxnbrihn = 3;
                        idxhtn = 4;
                        idxnbacte = 5;
                        idxSA = 6;
                    }
                    #endregion

                    // Lines with the wrong field count skip every field check below, since the
                    // indices may not fit the array.
                    if (!ligneErreur)
                    {
                        // Both the fields and the raw line are passed by reference, so the checks
                        // and error messages below use what this call leaves in them.
                        Utils.TransformationParametre(ref param, ref ligne);

                        #region " Controle finess"
                        // The FINESS is checked only when the column is present. A 6-field line
                        // takes the FINESS of the establishment in session.
                        if (param.Length == nbChampAttendu && !Etat.EtabEnCours.EstFinessGere(param[idxfinSession]))
                        {
                            AjouterErreurDsControl(ref _dsControl, "CG008",
                                        Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG008, ligne, true, ligneNumero); //finess non autorisé
                            ligneErreur = true;
                        }

                        string tmpfinessEJ = Etat.EtabEnCours.FINESS;
                        if (param.Length == nbChampAttendu)
                            tmpfinessEJ = param[idxfinSession];
                        _enrgConsoSAMT_Labo.Finess = tmpfinessEJ;
                        #endregion

                        #region " Controle identité du séjour"
                        // An empty stay identifier gives CG006. The message variant depends on
                        // AvecEtabDialyseSansSejour.
                        if (!controlChampNonNull(param[idxidentiteSejour]))
                        {
                            if (Etat.EtabEnCours.AvecEtabDialyseSansSejour)
                            {
                                AjouterErreurDsControl(ref _dsControl, "CG006",
                                    Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG006_DIALYSE, ligne, true, ligneNumero);//identité de séjour vide
                            }
                            else
                            {
                                AjouterErreurDsControl(ref _dsControl, "CG006",
                                    Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG006, ligne, true, ligneNumero);//identité de séjour vide
                            }

                            ligneErreur = true;
                        }
                        else
                        {
                            // The identifier is uppercased before lookup, and
                            // ControlerIdentifiantPMSI can add its own errors and set ligneErreur.
                            // When it returns a value, the sequential number is read from
                            // ListIdentifiantPMSI with the key "finess|stay".
                            String identSejour = ControlerIdentifiantPMSI(tmpfinessEJ, param[idxidentiteSejour].ToUpper()
                                , ligne, ligneNumero, ref _dsControl, ref ligneErreur);
                            if (!String.IsNullOrEmpty(identSejour))
                            {
                                _enrgConsoSAMT_Labo.IdSejour = identSejour;
                                _enrgConsoSAMT_Labo.NumSequentiel = ListIdentifiantPMSI[tmpfinessEJ + "|" + identSejour].NumSequentiel;
                            }
                        }
                        #endregion

                        #region " Controle de nb_BP, HTN et nb_RIHN"
                        // F4-C01 requires all three of BP, RIHN and HTN to be empty; the
                        // complementary act value is not part of this test.
                        if (!controlChampNonNull(param[idxnbb]) && !controlChampNonNull(param[idxnbrihn]) && !controlChampNonNull(param[idxhtn]))
                        {
                            //nb_BP, HTN et nb_RIHN sont null
                            AjouterErreurDsControl(ref _dsControl, "F4-C01", Controle.LIB_F4_C01, ligne, true, ligneNumero);
                            ligneErreur = true;
                        }
                        else
                        {
                            Decimal valBP = 0;
                            Decimal valHTN = 0;
                            Decimal valRIHN = 0;
                            Decimal valActe = 0;
                            // A comma in any of the four numeric fields is rejected as CG004
                            // before any parsing.
                            if (param[idxnbb].Contains(",") || param[idxnbrihn].Contains(",")
                                || param[idxnbacte].Contains(",") || param[idxhtn].Contains(","))
                            {
                                AjouterErreurDsControl(ref _dsControl, "CG004",
                                            Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG004, ligne, true, ligneNumero);//format numérique
                                ligneErreur = true;
                            }
                            else
                            {
                                //Un champ renseigné doit être un nombre
                                bool formatOK = (Decimal.TryParse(param[idxnbb], out valBP) || !controlChampNonNull(param[idxnbb]))
                                    & (Decimal.TryParse(param[idxnbrihn], out valRIHN) || !controlChampNonNull(param[idxnbrihn]))
                                    & (Decimal.TryParse(param[idxnbacte], out valActe) || !controlChampNonNull(param[idxnbacte]))
                                    & (Decimal.TryParse(param[idxhtn], out valHTN) || !controlChampNonNull(param[idxhtn]));
                                if (!formatOK)
                                {
                                    AjouterErreurDsControl(ref _dsControl, "CG004",
                                                Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG004, ligne, true, ligneNumero);//format numérique
                                    ligneErreur = true;
                                }
                                else if (valBP == 0 && valRIHN == 0 && valActe == 0 && valHTN == 0)
                                {//Controle nb_BP, HTN et nb_RIHN <> 0
                                    AjouterErreurDsControl(ref _dsControl, "F4-C03", Controle.LIB_F4_C03, ligne, true, ligneNumero);
                                    ligneErreur = true;
                                }
                                else if (valBP < 0 || valRIHN < 0 || valActe < 0 || valHTN < 0)
                                {//Controle des valeurs négatives
                                    AjouterErreurDsControl(ref _dsControl, "F4-C02", Controle.LIB_F4_C02, ligne, true, ligneNumero);
                                    ligneErreur = true;
                                }
                                // Values are stored even on an erroneous line; such a record is
                                // simply never added to the lists below.
                                _enrgConsoSAMT_Labo.Nb_BP = valBP;
                                _enrgConsoSAMT_Labo.Nb_RIHN = valRIHN;
                                _enrgConsoSAMT_Labo.Nb_HTN = valHTN;
                                _enrgConsoSAMT_Labo.Nb_ValActe = valActe;
                            }
                        }
                        #endregion

                        #region " Controle SAMT"
                        {
                            // A missing SA gives F4-C06.
                            if (!controlChampNonNull(param[idxSA]))
                            {
                                AjouterErreurDsControl(ref _dsControl, "F4-C06", Controle.LIB_F4_C06, ligne, true, ligneNumero);
                                ligneErreur = true;
                            }
                            else
                            {
                                // The trimmed SA must belong to the allowed list, otherwise F4-C04
                                // is raised. The SA is recorded as seen either way, so an allowed
                                // SA counts as present for F4-C05 even if its line failed another
                                // check.
                                if (!_lstSAMTOK.Exists(f => f.Numero == param[idxSA].Trim()))
                                {
                                    AjouterErreurDsControl(ref _dsControl, "F4-C04", Controle.LIB_F4_C04, ligne, true, ligneNumero);
                                    ligneErreur = true;
                                }
                                _enrgConsoSAMT_Labo.SAMT_Labo = param[idxSA].Trim();
                                _lstSAMT_fichier.Add(_enrgConsoSAMT_Labo.SAMT_Labo);
                            }
                        }
                        #endregion

                        // Only error-free lines reach smoothing, storage and totals.
                        if (!ligneErreur)
                        {
                            //sejour doublon 
                            foreach (RSS item in _listeSejourDoublon28)
                            {
                                // Every duplicate entry matching the line's FINESS and stay is
                                // used. The first hit on a key stores the line's four values, and
                                // later hits only raise Compteur.
                                if (_enrgConsoSAMT_Labo.Finess == item.Finess && item.NumSejour == _enrgConsoSAMT_Labo.IdSejour)
                                {
                                    string cleLissage = item.Finess + "|" + item.NumAdmin + "|" + param[idxSA];
                                    if (!_lstLissage.ContainsKey(cleLissage))
                                    {
                                        LissageConso liss = new LissageConso();
                                        liss.IdFichier = IdFichier;
                                        liss.Finess = item.Finess;
                                        liss.NumSejour = item.NumSejour;
                                        liss.NumAdmin = item.NumAdmin;
                                        liss.TypeSA = _enrgConsoSAMT_Labo.SAMT_Labo;
                                        liss.NbLis1 = _enrgConsoSAMT_Labo.Nb_BP;
                                        liss.NbLis2 = _enrgConsoSAMT_Labo.Nb_RIHN;
                                        liss.NbLis3 = _enrgConsoSAMT_Labo.Nb_ValActe;
                                        liss.NbLis4 = _enrgConsoSAMT_Labo.Nb_HTN;
                                        liss.AffectationInitiale = (int)TypeAffectationInitiale.Simple;
                                        liss.Compteur = 1;
                                        _lstLissage.Add(cleLissage, liss);
                                    }
                                    else
                                    {
                                        _lstLissage[cleLissage].Compteur += 1;
                                    }
                                }
                            }

                            _lstConsoUOSAMTLabo.Add(_enrgConsoSAMT_Labo);

                            // Each total grows by the line's value for its SA. An SA accepted here
                            // is in _lstSAMTOK, so it already has a key.
                            if (_totalPB.ContainsKey(_enrgConsoSAMT_Labo.SAMT_Labo))
                                _totalPB[_enrgConsoSAMT_Labo.SAMT_Labo] += _enrgConsoSAMT_Labo.Nb_BP;

                            if (_totalValActe.ContainsKey(_enrgConsoSAMT_Labo.SAMT_Labo))
                                _totalValActe[_enrgConsoSAMT_Labo.SAMT_Labo] += _enrgConsoSAMT_Labo.Nb_ValActe;

                            if (_totalHTN.ContainsKey(_enrgConsoSAMT_Labo.SAMT_Labo))
                                _totalHTN[_enrgConsoSAMT_Labo.SAMT_Labo] += _enrgConsoSAMT_Labo.Nb_HTN;

                            if (_totalRIHN.ContainsKey(_enrgConsoSAMT_Labo.SAMT_Labo))
                                _totalRIHN[_enrgConsoSAMT_Labo.SAMT_Labo] += _enrgConsoSAMT_Labo.Nb_RIHN;
                        }
                    }

                    // One bad line marks the whole file, but the loop continues so that every line
                    // gets its errors reported.
                    fichierErreur |= ligneErreur;
                    #endregion
                }

                return !fichierErreur;
            }
            catch (ControlerSrv.AnnulationImportException)
            { return false; }
            catch (Exception e)
            {
                throw new AramisException(e, "ControleFichierConsoSAMTLabo");
            }
            finally
            {
                // The stream is closed on every exit, including the early return for a skipped
                // file.
                if (streamFichier != null) streamFichier.Close();
            }
        }
        /// <summary>
        /// Returns the SA of type FichierConsoSAMTLabo whose number matches "9323" followed by 0 to
        /// 16 digits, e.g. "93231234" is kept and "12345" removed. One list is iterated while
        /// entries are removed from a second, separately fetched list, which avoids changing the
        /// list being enumerated.
        /// </summary>
        public List<SA> RenvoieListeSAControler()
        {
            try
            {
                SaSrv sasrv = new SaSrv();
                List<SA> tmpLstSAOK = new List<SA>();
                List<SA> tmpLstSA = new List<SA>();
                tmpLstSAOK = sasrv.RecupererSAParType(TypeSA.FichierConsoSAMTLabo);
                tmpLstSA = sasrv.RecupererSAParType(TypeSA.FichierConsoSAMTLabo);

                foreach (SA sacurr in tmpLstSAOK)
                {
                    if (!Regex.IsMatch(sacurr.Numero, @"^9323\d{0,16}$"))
                    {
                        // Find returns the first SA with that number, so one matching entry is
                        // removed per rejected SA read.
                        tmpLstSA.Remove(tmpLstSA.Find(f => f.Numero == sacurr.Numero));
                    }
                }

                return tmpLstSA;
            }
            catch (Exception e)
            {
                throw new AramisException(e, "RenvoieListeSAControlerFichier4");
            }
        }

        /// <summary>
        /// Renvoi si le fichier est obligatoire
        /// </summary>
        /// <returns></returns>
        public bool FichierObligatoire()
        {
            // The file is required only when its import is not yet marked OK and at least one
            // allowed SA exists; otherwise false is returned.
            bool Obligatoire = false;

            FichierImport fimp = new FichierImportSrv().RecupererFichierImportParId((int)TypeFichier.ConsoSAMT_Labo);
            try
            {
                if (!fimp.ImportOK)
                {
                    List<SA> lst = RenvoieListeSAControler();
                    if (lst.Count != 0)
                    {
                        Obligatoire = true;
                    }
                }
                return Obligatoire;
            }
            catch (Exception e)
            {
                throw new AramisException(e, "FichierObligatoire");
            }
        }
        /// <summary>
        /// Replaces the table contents with the given rows, inserting them inside one transaction
        /// and building the index after commit. A failed insert throws, which rolls the transaction
        /// back and rethrows as AramisException.
        /// </summary>
        public void Enregistrer(List<ConsoSAMT_Labo> lstConsoSAMTLabo)
        {
            try
            {
                // The table is dropped and recreated before DemarrerTransaction, outside the
                // transaction that AnnulerTransaction rolls back.
                CreationTable();
                Etat.BaseEtab.DemarrerTransaction();
                string req = "";
                foreach (ConsoSAMT_Labo item in lstConsoSAMTLabo)
                {
                    // Values are substituted into the query template. Text values pass through
                    // EchapperQuote, and the decimals are written with ToString.
                    req = RequeteMCO.INSERTION_CONSO_SAMT_LABO.Replace("@Finess", "'" + EchapperQuote(item.Finess) + "'")
                        .Replace("@IdSejour", "'" + EchapperQuote(item.IdSejour) + "'")
                        .Replace("@NumSequentiel", "'" + EchapperQuote(item.NumSequentiel) + "'")
                        .Replace("@NB_BP", item.Nb_BP.ToString()).Replace("@NB_RIHN", item.Nb_RIHN.ToString())
                        .Replace("@NB_VALACTE", item.Nb_ValActe.ToString()).Replace("@NB_HTN", item.Nb_HTN.ToString())
                        .Replace("@SAMT", EchapperQuote(item.SAMT_Labo));
                    if (!Etat.BaseEtab.Insertion(req))
                        throw new Exception(String.Format(Message.ERREUR_INSERTION_TABLE, RequeteMCO.INSERTION_CONSO_SAMT_LABO));
                }
                Etat.BaseEtab.ValiderTransaction();
                // The index is built after ValiderTransaction; CreationIndexTableCommun closes the
                // connection before running the index request.
                CreationIndexTableCommun();
            }
            catch (Exception e)
            {
                Etat.BaseEtab.AnnulerTransaction();
                throw new AramisException(e, "Enregistrer");
            }
        }
        private void CreationTable()
        {
            try
            {
                // An existing table is dropped, so each run replaces earlier rows instead of
                // appending to them.
                if (Etat.BaseEtab.VerificationTableExist(RequeteMCO.TABLE_CONSO_SAMT_LABO))
                    Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, RequeteMCO.TABLE_CONSO_SAMT_LABO));
                if (!Etat.BaseEtab.CreationNouvelleTable(RequeteMCO.CREATION_TABLE_CONSO_SAMT_LABO))
                    throw new Exception(String.Format(Message.ERREUR_CREATION_TABLE, RequeteMCO.TABLE_CONSO_SAMT_LABO));
            }
            catch (Exception e)
            {
                throw new AramisException(e, "CreationTableConsoSAMT_Labo");
            }
        }

        /// <summary>
        /// Création des index sur la base commune.
        /// </summary>
        private void CreationIndexTableCommun()
        {
            try
            {
                Etat.BaseEtab._connexion.Close();
                Etat.BaseEtab.ExecuterRequete(RequeteMCO.CREATION_INDEX_CONSO_SAMT_LABO);
            }
            catch (Exception e)
            {
                throw new AramisException(e, "CreationIndexTableCommun");
            }
        }

        /// <summary>
        /// Méthode enregistrer les infos de lissage
        /// </summary>
        /// <param name="lstLissage"></param>
        public void EnregistrerLissage(List<LissageConso> lstLissage, int Ident)
        {
            try
            {
                CreationTableLissage();
                List<Format> listforamtfich = new List<Format>();
                // Earlier smoothing rows for this file identifier are deleted first. All rows are
                // then sent in a single Insertion call, each as a Format listing column name,
                // DbType and value.
                Etat.BaseEtab.Selection(string.Format(RequeteMCO.DELETE_LISSAGE_CONSO, Ident));
                foreach (LissageConso itemLis in lstLissage)
                {
                    Format format = new Format();

                    format.ChampFormat.Add(new ChampFormat("Identifiant", 0, 0, DbType.Int32, itemLis.IdFichier));
                    format.ChampFormat.Add(new ChampFormat("Finess", 0, 0, DbType.String, itemLis.Finess));
                    format.ChampFormat.Add(new ChampFormat("NumSejour", 0, 0, DbType.String, itemLis.NumSejour));
                    format.ChampFormat.Add(new ChampFormat("NumAdmin", 0, 0, DbType.String, itemLis.NumAdmin));
                    format.ChampFormat.Add(new ChampFormat("NumSA", 0, 0, DbType.String, itemLis.TypeSA));
                    format.ChampFormat.Add(new ChampFormat("NbLis1", 0, 0, DbType.Decimal, itemLis.NbLis1));
                    format.ChampFormat.Add(new ChampFormat("NbLis2", 0, 0, DbType.Decimal, itemLis.NbLis2));
                    format.ChampFormat.Add(new ChampFormat("NbLis3", 0, 0, DbType.Decimal, itemLis.NbLis3));
                    format.ChampFormat.Add(new ChampFormat("NbLis4", 0, 0, DbType.Decimal, itemLis.NbLis4));
                    format.ChampFormat.Add(new ChampFormat("AffectationInitiale", 0, 0, DbType.Int32, itemLis.AffectationInitiale));
                    listforamtfich.Add(format);
                }
                // Reached even when lstLissage is empty, in which case an empty Format list is
                // passed.
                if (!Etat.BaseEtab.Insertion((String.Format(RequeteMCO.INSERTION_LISSAGE_CONSO, RequeteMCO.TABLE_LISSAGE_CONSO)), listforamtfich))
                    throw new Exception(String.Format(Message.ERREUR_INSERTION_TABLE, String.Format(RequeteMCO.INSERTION_LISSAGE_CONSO, RequeteMCO.TABLE_LISSAGE_CONSO)));
            }
            catch (Exception e)
            {
                throw new AramisException(e, "EnregistrerLissage");
            }
        }
        private void CreationTableLissage()
        {
            try
            {
                // Created only when missing, so smoothing rows persist across runs and are told
                // apart by the Identifiant column that the delete filters on.
                if (!Etat.BaseEtab.VerificationTableExist(RequeteMCO.TABLE_LISSAGE_CONSO))
                    Etat.BaseEtab.CreationNouvelleTable(RequeteMCO.CREATION_TABLE_LISSAGE_CONSO);
            }
            catch (Exception e)
            {
                throw new AramisException(e, "CreationTableLissageConso");
            }
        }
        /// <summary>
        /// Returns an empty list when the table has not been created yet, and otherwise the rows
        /// mapped by TransformeEnListObj.
        /// </summary>
        public List<ConsoSAMT_Labo> ExportDonnees()
        {
            try
            {
                if (Etat.BaseEtab.VerificationTableExist(RequeteMCO.TABLE_CONSO_SAMT_LABO))
                    return TransformeEnListObj(Etat.BaseEtab.Selection(string.Format(RequeteMCO.SELECT_EXPORT_CONSO_SAMT_LABO)));
                else
                    return new List<ConsoSAMT_Labo>();
            }
            catch (Exception e)
            {
                throw new AramisException(e, "ExportDonnees");
            }
        }

        /// <summary>
        /// Export des données nécessaires au lissage.
        /// </summary>
        /// <param name="idFichier">identifiant du fichier dont on exporte les doublons</param>
        /// <returns></returns>
        public Dictionary<string, ConsoSAMT_Labo> ExportTousDoublonsPourLissage(int idFichier)
        {
            try
            {
                // The file identifier is formatted into the query, and the rows are mapped by
                // TransformeEnDicoConsoLissage.
                string req = String.Format(RequeteMCO.SELECT_EXPORT_Tous_DOUBLON_LISSAGE_CONSO, idFichier);
                return TransformeEnDicoConsoLissage(Etat.BaseEtab.Selection(req));
            }
            catch (Exception e)
            {
                throw new AramisException(e, "ExportTousDoublonsPourLissage");
            }
        }
        #region méthode privée
        private static string EchapperQuote(string valeur)
        {
            // Doubles each single quote for SQL text, e.g. "l'acte" becomes "l''acte"; a null
            // value is returned as null.
            return valeur == null ? null : valeur.Replace("'", "''");
        }

        /// <summary>
        /// Expects nine columns in the order FINESS, stay, NumAdmin, sequential number, BP, RIHN,
        /// act value, HTN, SAMT. Rows are keyed "finess|stay|SAMT", and a repeated key makes Add
        /// throw, which is wrapped as AramisException.
        /// </summary>
        private Dictionary<string, ConsoSAMT_Labo> TransformeEnDicoConsoLissage(List<List<object>> list)
        {
            Dictionary<string, ConsoSAMT_Labo> dic = new Dictionary<string, ConsoSAMT_Labo>();
            try
            {
                foreach (List<object> ligne in list)
                {
                    ConsoSAMT_Labo conso = new ConsoSAMT_Labo();
                    conso.Finess = Convert.ToString(ligne[0]);
                    conso.IdSejour = Convert.ToString(ligne[1]);
                    conso.NumAdmin = Convert.ToString(ligne[2]);
                    conso.NumSequentiel = Convert.ToString(ligne[3]);
                    conso.Nb_BP = Convert.ToDecimal(ligne[4]);
                    conso.Nb_RIHN = Convert.ToDecimal(ligne[5]);
                    conso.Nb_ValActe = Convert.ToDecimal(ligne[6]);
                    conso.Nb_HTN = Convert.ToDecimal(ligne[7]);
                    conso.SAMT_Labo = Convert.ToString(ligne[8]);
                    string cle = conso.Finess + "|" + conso.IdSejour + "|" + conso.SAMT_Labo;
                    dic.Add(cle, conso);
                }
                return dic;
            }
            catch (Exception e)
            {
                throw new AramisException(e, "TransformeEnDicoConsoLissage");
            }
        }
        /// <summary>
        /// Expects eight columns, the same order without NumAdmin. A conversion error aborts the
        /// whole mapping and is rethrown wrapped.
        /// </summary>
        private List<ConsoSAMT_Labo> TransformeEnListObj(List<List<object>> list)
        {
            List<ConsoSAMT_Labo> tmplist = new List<ConsoSAMT_Labo>();
            try
            {
                foreach (List<object> val in list)
                {
                    ConsoSAMT_Labo item = new ConsoSAMT_Labo();
                    item.Finess = Convert.ToString(val[0]);
                    item.IdSejour = Convert.ToString(val[1]);
                    item.NumSequentiel = Convert.ToString(val[2]);
                    item.Nb_BP = Convert.ToDecimal(val[3]);
                    item.Nb_RIHN = Convert.ToDecimal(val[4]);
                    item.Nb_ValActe = Convert.ToDecimal(val[5]);
                    item.Nb_HTN = Convert.ToDecimal(val[6]);
                    item.SAMT_Labo = Convert.ToString(val[7]);
                    tmplist.Add(item);
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "TransformeEnListObj");
            }
            return tmplist;
        }
        #endregion

    }
}
