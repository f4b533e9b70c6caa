/*
 * Checks and loads the SIIPS consumption file, given as a single file or, for a multi-FINESS
 * establishment, as a folder of files, into the establishment database. ControleConsoSiips first
 * loads reference data (UM/SA lists, known RUM keys, RUM durations and the SA-to-UMSA mapping)
 * into fields. It then runs ControleFichierConsoSiips on each file, which validates every line,
 * builds ConsoSiips objects and adds up day/session counts per RUM. The summed counts are then
 * compared with the RUM durations. Only when no blocking error was found does Enregistrer drop,
 * recreate and fill the table inside a transaction. ExportDonnees later reads that table back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quatevia.ENCC.AramisBase.DAO.ADO;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using System.Text.RegularExpressions;

using System.Data.SQLite;

namespace Quatevia.ENCC.Aramis.Service
{
    /// <summary>
    /// Relies on inherited state shared with ControleFichierConsoSiips (_dsControl, Nbligne,
    /// GererMultiFichiers, NomFichierImportEnCours, ListIdentifiantPMSI), so the public entry point
    /// must run first for a full check.
    /// </summary>
    public class F06_ConsoSiipsSrv : FichierEntreeMCOSrv
    {
        /// <summary>
        /// Valid lines from every file of one run collect here, and the list is saved in one go by
        /// Enregistrer. It is reset at the start of each ControleConsoSiips call.
        /// </summary>
        List<ConsoSiips> _lstConsoSiips = new List<ConsoSiips>();
        /// <summary>
        /// Known units in the form "finess;code", without a trailing semicolon. A line's UM/SA is
        /// accepted only if its FINESS-prefixed code is in this list.
        /// </summary>
        private List<string> _lstUMSA = new List<string>();
        /// <summary>
        /// Used as a set of known RUM keys (the values are always empty). Each key is the query
        /// columns joined with ";" and a trailing ";", for example "123;S1;1;UM01;".
        /// </summary>
        private Dictionary<string, string> _dicoRUM = new Dictionary<string, string>();
        /// <summary>
        /// Keyed "finess;sa;" with the mapped UMSA code as value. It is used for the "9333" prefix
        /// rule and to replace NumUmOuSa before saving when the establishment takes part in ENC.
        /// </summary>
        private Dictionary<string, string> _dicoSA_UMSA = new Dictionary<string, string>();
        /// <summary>
        /// Duration outside sessions per RUM key (first four query columns, each followed by ";").
        /// An unparsable duration is stored as 0.
        /// </summary>
        private Dictionary<string, int> _dicoDureeHorsSeances = new Dictionary<string, int>();
        /// <summary>
        /// Session duration per RUM key, built the same way as _dicoDureeHorsSeances. The summed
        /// file counts must match it exactly.
        /// </summary>
        private Dictionary<string, int> _dicoDureeSeances = new Dictionary<string, int>();
        /// <summary>
        /// Running sum of Nb_JourSeances per RUM key over all lines and files of the run. It is
        /// compared with both duration dictionaries once every file has been read.
        /// </summary>
        private Dictionary<string, int?> _totalJourRumFic6 = new Dictionary<string, int?>();
        /// <summary>
        /// Chooses between the SA-based queries and error codes (FichierPatient) and the UM-based
        /// ones. It is set before any Recuperer* call, because each of them branches on it.
        /// </summary>
        private VerPMSISRV.TypeImportUMSAC _typeImport;
        public string nomFicDetailErreurs = string.Empty;


        /// <summary>
        /// Entry point. It returns the filled control dataset, and the finally block still records
        /// the control result and validates the step even when an exception is rethrown.
        /// </summary>
        public dsControle ControleConsoSiips(string nomfichier)
        {
            Idfichier = (int)DateSejour.FICHIER_CONSO_SIIPS;
            bool erreur = false;
            _dsControl = new dsControle();
            _dsControl.FichierEnControl = new FichierImport(Idfichier, nomfichier);

            //Chemin répertoire détail erreur

            nomFicDetailErreurs = "ErreurConsoSiips.csv";
            // The error detail file name is set before any check, because EnregistrerDsControl in
            // the finally block passes it on.
            VerifierFichierDetailErreurOuvert(_nomRepFichiers + nomFicDetailErreurs);
            //Et on enlève les anciens fichiers d'erreurs
            RepertoireVide(nomfichier);

            try
            {
                _lstConsoSiips = new List<ConsoSiips>();
                // Must run before the Recuperer* calls below, since they pick their query from
                // _typeImport.
                _typeImport = new VerPMSISRV().ObtenirTypeUmSac();

                _lstUMSA = RecupererUMouSA();
                _dicoRUM = RecupererRum();
                _dicoDureeHorsSeances = RecupererDureeRUMHorsSeancesControle();
                _dicoDureeSeances = RecupererDureeRUMSeancesControle();
                _dicoSA_UMSA = RecupererSA_UMSA();
                _totalJourRumFic6 = new Dictionary<string, int?>();

                Nbligne = 0;


                // For a multi-FINESS establishment, nomfichier is treated as a folder and each
                // file in it is checked in turn. Otherwise it is the single file path.
                if (Etat.EtabEnCours.EstMultiFiness)
                {

                    // With more than one file, a file whose first line fails the delimiter check
                    // is reported as not processed and skipped, instead of being counted as
                    // erroneous.
                    GererMultiFichiers = new DirectoryInfo(nomfichier).GetFiles().Count() > 1;
                    foreach (FileInfo thisFile in new DirectoryInfo(nomfichier).GetFiles())
                    {
                        // Every file is checked even after one fails, so all errors are collected.
                        // A single failing file is enough to set erreur.
                        if (!ControleFichierConsoSiips(thisFile.FullName))
                        {
                            erreur = true;
                        }
                    }
                }
                else
                {

                    GererMultiFichiers = false;
                    erreur = !(ControleFichierConsoSiips(nomfichier));
                }

                // Cleared once every file has been read, before the RUM-level errors below are
                // recorded, since those refer to no single file.
                NomFichierImportEnCours = null;

                bool erreurDureeRum = false;
                int i = 0;
                // Each RUM with a positive sum gets the next negative number i (-1, -2, …) as its
                // line reference, which keeps these aggregate errors apart from real file line
                // numbers.
                foreach (var rum6 in _totalJourRumFic6.Keys)
                {
                    int? nbJourSeancesSomme = _totalJourRumFic6[rum6];
                    if (nbJourSeancesSomme > 0)
                    {
                        i--;
                        if (_dicoDureeHorsSeances.ContainsKey(rum6))
                        {
                            // Example: a sum of 5 days against an outside-session duration of 3
                            // gives C06, a blocking error.
                            if (nbJourSeancesSomme > 0 && _dicoDureeHorsSeances[rum6] > 0)
                            {
                                if (nbJourSeancesSomme > _dicoDureeHorsSeances[rum6])
                                {
                                    AjouterErreurDsControl(ref _dsControl, ControleCoherenceFichier.ID_F6_C06, Controle.LIB_F6_C06, rum6, true, i);
                                    erreurDureeRum = true;
                                }
                            }
                            // When the outside-session duration is 0, a sum above 1 is C07 and
                            // sets erreurDureeRum. A sum of exactly 1 (next block) is C08, raised
                            // with false and without setting erreurDureeRum, so it does not stop
                            // saving.
                            if (nbJourSeancesSomme > 0 && _dicoDureeHorsSeances[rum6] == 0)
                            {
                                if (nbJourSeancesSomme > 1)
                                {
                                    AjouterErreurDsControl(ref _dsControl, ControleCoherenceFichier.ID_F6_C07, Controle.LIB_F6_C07, rum6, true, i);
                                    erreurDureeRum = true;
                                }
                            }
                            if (nbJourSeancesSomme > 0 && _dicoDureeHorsSeances[rum6] == 0)
                            {
                                if (nbJourSeancesSomme == 1)
                                {
                                    AjouterErreurDsControl(ref _dsControl, ControleCoherenceFichier.ID_F6_C08, Controle.LIB_F6_C08, rum6, false, i);
                                }
                            }
                        }
                        // The session duration must equal the sum exactly. Example: summed lines
                        // giving 4 against a recorded 5 raise C09.
                        if (_dicoDureeSeances.ContainsKey(rum6))
                        {
                            if (nbJourSeancesSomme > 0)
                            {
                                if (nbJourSeancesSomme != _dicoDureeSeances[rum6])
                                {
                                    AjouterErreurDsControl(ref _dsControl, ControleCoherenceFichier.ID_F6_C09, Controle.LIB_F6_C09, rum6, true, i);
                                    erreurDureeRum = true;
                                }
                            }
                        }
                    }
                }
                // A duration mismatch blocks saving in the same way as a line error.
                erreur |= erreurDureeRum;

                // Saving is all or nothing: a single error anywhere discards the whole list
                // collected from every file.
                if (!erreur)
                {
                    Enregistrer(_lstConsoSiips);
                }
            }
            catch (ControlerSrv.AnnulationImportException)
            {
                erreur = true;
            }
            catch (Exception ex)
            {
                erreur = true;
                throw new AramisException(ex, "ControleConsoSiips");
            }
            finally
            {
                // Runs on success, on error and on exception. Nbligne is the total across all
                // files, blank lines included.
                EnregistrerDsControl(_dsControl, erreur, Nbligne, nomFicDetailErreurs);

                ValiderEtapFichier();
            }

            return _dsControl;
        }

        /// <summary>
        /// Picks the SA or UM query according to _typeImport and fills in the séjour identifier
        /// column given by TRASrv.RecupererChampIdSejour. Each row's first four columns become the
        /// key, and the fifth is parsed as the duration.
        /// </summary>
        private Dictionary<string, int> RecupererDureeRUMHorsSeancesControle()
        {
            Dictionary<string, int> dico = new Dictionary<string, int>();
            List<List<object>> requete = new List<List<object>>();
            try
            {
                if (_typeImport == VerPMSISRV.TypeImportUMSAC.FichierPatient)
                {
                    requete = Etat.BaseEtab.Selection(string.Format(RequeteMCO.SELECT_DUREE_HORSEANCES_PAR_RUM_SA, TRASrv.RecupererChampIdSejour(Etat.EtabEnCours.IdentSej)));
                }
                else
                {
                    requete = Etat.BaseEtab.Selection(string.Format(RequeteMCO.SELECT_DUREE_HORSEANCES_PAR_RUM_UM, TRASrv.RecupererChampIdSejour(Etat.EtabEnCours.IdentSej)));
                }
                foreach (var ligne in requete)
                {
                    string ligneRJ = "";
                    // Only columns 0–3 go into the key, each followed by ";". This gives the same
                    // form as the RUM key built while reading lines: "finess;séjour;ordre;code;".
                    for (int i = 0; i < ligne.Count; i++) { if (i <= 3) ligneRJ += ligne[i].ToString() + ";"; }
                    // A fifth column that is not an integer leaves the duration at 0. That makes
                    // the C07/C08 branch apply to such a RUM.
                    int dureeHorsSeance = 0; int.TryParse(ligne[4].ToString(), out dureeHorsSeance);
                    // Dictionary.Add throws on a duplicate key, and the catch below wraps that as
                    // an AramisException.
                    dico.Add(ligneRJ, dureeHorsSeance);
                }
                return dico;
            }
            catch (Exception e)
            {
                throw new AramisException(e, "RecupererDureeRUMHorsSeancesControle");
            }
        }

        /// <summary>
        /// Same construction as RecupererDureeRUMHorsSeancesControle but with the session queries.
        /// It feeds the exact-match check C09.
        /// </summary>
        private Dictionary<string, int> RecupererDureeRUMSeancesControle()
        {

            Dictionary<string, int> dico = new Dictionary<string, int>();
            List<List<object>> requete = new List<List<object>>();
            try
            {
                if (_typeImport == VerPMSISRV.TypeImportUMSAC.FichierPatient)
                {
                    requete = Etat.BaseEtab.Selection(string.Format(RequeteMCO.SELECT_DUREE_SEANCES_PAR_RUM_SA, TRASrv.RecupererChampIdSejour(Etat.EtabEnCours.IdentSej)));
                }
                else
                {
                    requete = Etat.BaseEtab.Selection(string.Format(RequeteMCO.SELECT_DUREE_SEANCES_PAR_RUM_UM, TRASrv.RecupererChampIdSejour(Etat.EtabEnCours.IdentSej)));
                }
                foreach (var ligne in requete)
                {
                    string ligneRJ = "";
                    for (int i = 0; i < ligne.Count; i++) { if (i <= 3) ligneRJ += ligne[i].ToString() + ";"; }
                    int dureeSeance = 0; int.TryParse(ligne[4].ToString(), out dureeSeance);
                    dico.Add(ligneRJ, dureeSeance);
                }
                return dico;
            }
            catch (Exception e)
            {
                throw new AramisException(e, "RecupererDureeRUMSeancesControle");
            }
        }

        /// <summary>
        /// Known RUM keys from the SA query (FichierPatient) or the UM query. Every column of a row
        /// is joined with ";" plus a trailing ";".
        /// </summary>
        public Dictionary<string, string> RecupererRum()
        {
            try
            {
                Dictionary<string, string> _lstrum = new Dictionary<string, string>();
                List<List<object>> requete = new List<List<object>>();
                if (_typeImport == VerPMSISRV.TypeImportUMSAC.FichierPatient)
                {
                    requete = Etat.BaseEtab.Selection(RequeteMCO.SELECT_RUM_DSP_FINESS);
                }
                else
                {
                    requete = Etat.BaseEtab.Selection(RequeteMCO.SELECT_RUM_RSS_FINESS);
                }
                foreach (var ligne in requete)
                {
                    string ligneRJ = "";
                    // Unlike the duration readers, this joins every column, so lookups succeed
                    // only when the query returns exactly the four parts used at validation.
                    for (int i = 0; i < ligne.Count; i++) { ligneRJ += ligne[i].ToString() + ";"; }
                    _lstrum.Add(ligneRJ, string.Empty);
                }
                return _lstrum;
            }
            catch (Exception e)
            {
                throw new AramisException(e, "RecupererRum");
            }
        }

        /// <summary>
        /// Lists known units as "finess;code" taken from the first two columns. This matches the
        /// lookup key built from a line's FINESS and UM/SA field.
        /// </summary>
        public List<string> RecupererUMouSA()
        {
            try
            {
                List<string> _lstumsa = new List<string>();
                List<List<object>> requete = new List<List<object>>();
                if (_typeImport == VerPMSISRV.TypeImportUMSAC.FichierPatient)
                {
                    requete = Etat.BaseEtab.Selection(RequeteMCO.SELECT_SA_DSP_FINESS);
                }
                else
                {
                    requete = Etat.BaseEtab.Selection(RequeteMCO.SELECT_UM_RSS_FINESS);
                }
                foreach (var ligne in requete)
                {
                    _lstumsa.Add(ligne[0].ToString() + ";" + ligne[1].ToString());
                }
                return _lstumsa;
            }
            catch (Exception e)
            {
                throw new AramisException(e, "RecupererUMouSA");
            }
        }

        /// <summary>
        /// Maps "finess;sa;" to the third column. If the UMSA table does not exist, requete stays
        /// empty and an empty dictionary is returned.
        /// </summary>
        public Dictionary<string, string> RecupererSA_UMSA()
        {
            Dictionary<string, string> _lstumsa = new Dictionary<string, string>();
            List<List<object>> requete = new List<List<object>>();
            try
            {
                if (Etat.BaseEtab.VerificationTableExist(Requete.TABLE_UMSA))
                {
                    requete = Etat.BaseEtab.Selection(string.Format(Requete.SELECT_UMSA));
                }
                foreach (var ligne in requete)
                {
                    string ligneRJ = "";
                    // Only columns 0 and 1 form the key, each followed by ";". Column 2 is the
                    // value.
                    for (int i = 0; i < ligne.Count; i++) { if (i <= 1) ligneRJ += ligne[i].ToString() + ";"; }
                    _lstumsa.Add(ligneRJ, ligne[2].ToString());
                }
                return _lstumsa;
            }
            catch (Exception e)
            {
                throw new AramisException(e, "RecupererSA_UMSA");
            }
        }

        /// <summary>
        /// Checks one file line by line, adding valid ConsoSiips to _lstConsoSiips and summing
        /// counts into _totalJourRumFic6. It returns true when no line raised a blocking error.
        /// </summary>
        private bool ControleFichierConsoSiips(string fichierCtrl)
        {
            StreamReader _fichierenTraitement = null;
            bool fichiererreurFile6 = false;
            bool erreurLigne = false;
            // A full line has 8 fields. A single-FINESS establishment may also send 7, with the
            // FINESS column left out.
            int nbChampControl = 8;
            int iFiness = 0;
            int iIdSejour = 1;
            int iNumUMorSA=3;
            int iNumOrdre = 2;
            int iNbJourSeances = 4;
            int iPoint_SIIPS_BASE = 5;
            int iPoint_SIIPS_TECH = 6;
            int iPoint_SIIPS_REL = 7;
            string ligne = null;
            // Per-file line counter used in error messages, whereas Nbligne keeps growing across
            // files.
            int nbLigneFichReelTrt = 0;
            try
            {
                _fichierenTraitement = new StreamReader(fichierCtrl);

                NomFichierImportEnCours = new FileInfo(fichierCtrl);

                while ((ligne = _fichierenTraitement.ReadLine()) != null)
                {
                    // Both counters also advance for blank lines, so the reported numbers match
                    // the physical lines of the file.
                    Nbligne++;
                    nbLigneFichReelTrt++;
                    erreurLigne = false;

                    if (!string.IsNullOrEmpty(ligne.Trim()))
                    {
                        ConsoSiips consoSiips = new ConsoSiips();
                        if (!controledelimiteur(ligne))
                        {
                            // Only the first line of a file in a multi-file run leads to skipping
                            // the whole file. Reporting it with -1 and returning true keeps it
                            // from counting as an error.
                            if (nbLigneFichReelTrt == 1 && GererMultiFichiers)
                            {
                                AjouterErreurDsControl(ref _dsControl, ControleCoherenceFichier.ID_CG001,
                                    Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG001 + " - Fichier non traité " + NomFichierImportEnCours.Name, ligne, true, -1);
                                return true;
                            }

                            AjouterErreurDsControl(ref _dsControl, ControleCoherenceFichier.ID_CG001,
                                   Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG001, ligne, true, nbLigneFichReelTrt);
                            fichiererreurFile6 = true;
                        }
                        else
                        {
                            string[] LaLigne = ligne.Split(';');

                            // Example: for a single-FINESS establishment, "S1;1;UM01;3;1;4;10" has
                            // 7 fields and is accepted. For a multi-FINESS establishment, the same
                            // line raises CG002.
                            if ((Etat.EtabEnCours.EstMultiFiness && LaLigne.Length != nbChampControl)
                                || (!Etat.EtabEnCours.EstMultiFiness && (LaLigne.Length != nbChampControl && LaLigne.Length != nbChampControl - 1)))
                            {
                                AjouterErreurDsControl(ref _dsControl, ControleCoherenceFichier.ID_CG002,
                                    Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG002, ligne, true, nbLigneFichReelTrt);
                                erreurLigne = true;
                            }

                            // With 7 fields every index shifts down by one, and the FINESS column
                            // (index 0) is no longer read.
                            if (!Etat.EtabEnCours.EstMultiFiness && LaLigne.Length == nbChampControl - 1)
                            {
                                iIdSejour = 0; iNumUMorSA = 2; iNumOrdre = 1; iNbJourSeances = 3; iPoint_SIIPS_BASE = 4; iPoint_SIIPS_TECH = 5; iPoint_SIIPS_REL = 6;
                            }
                            else
                            {
                                // The indices are reset for each line, because a file may mix 7-
                                // and 8-field lines.
                                iIdSejour = 1; iNumUMorSA = 3; iNumOrdre = 2; iNbJourSeances = 4; iPoint_SIIPS_BASE = 5; iPoint_SIIPS_TECH = 6; iPoint_SIIPS_REL = 7;
                            }

                            if (!erreurLigne)
                            {
                                // Both the field array and the raw line are passed by reference,
                                // so later checks and error messages use whatever this call leaves
                                // in them.
                                Utils.TransformationParametre(ref LaLigne, ref ligne);
                                // The FINESS is checked against the managed ones only when the
                                // line carries it. Otherwise the establishment's own FINESS is
                                // used.
                                if (LaLigne.Length == nbChampControl && !Etat.EtabEnCours.EstFinessGere(LaLigne[iFiness]))
                                {
                                    AjouterErreurDsControl(ref _dsControl, ControleCoherenceFichier.ID_CG008,
                                             Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG008, ligne, true, nbLigneFichReelTrt);
                                    erreurLigne = true;
                                }

                                var _finess = Etat.EtabEnCours.FINESS;
                                if (LaLigne.Length == nbChampControl)
                                {
                                    _finess = LaLigne[iFiness];
                                }

                                consoSiips.Finess = _finess;

                                if (!controlChampNonNull(LaLigne[iIdSejour]))
                                {
                                    if (Etat.EtabEnCours.AvecEtabDialyseSansSejour)
                                    {
                                        AjouterErreurDsControl(ref _dsControl, ControleCoherenceFichier.ID_CG006,
                                            Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG006_DIALYSE, ligne, true, nbLigneFichReelTrt);
                                    }
                                    else
                                    {
                                        AjouterErreurDsControl(ref _dsControl, ControleCoherenceFichier.ID_CG006,
                                            Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG006, ligne, true, nbLigneFichReelTrt);
                                    }
                                    erreurLigne = true;
                                }
                                else
                                {
                                    // The identifier is upper-cased before lookup. Once found, its
                                    // sequential number comes from ListIdentifiantPMSI under the
                                    // key "finess|id", for example "123|S1".
                                    var idTrouve = ControlerIdentifiantPMSI(_finess, LaLigne[iIdSejour].ToUpper(), ligne, nbLigneFichReelTrt, ref _dsControl, ref erreurLigne);

                                    if (!string.IsNullOrEmpty(idTrouve))
                                    {
                                        consoSiips.IdSejour = idTrouve;
                                        consoSiips.NumSequentiel = ListIdentifiantPMSI[string.Concat(_finess, "|", idTrouve)].NumSequentiel;
                                    }
                                }

                                // The unit must be present and known for this FINESS.
                                // FichierPatient reports C11, and the UM-based import reports C10.
                                if (!controlChampNonNull(LaLigne[iNumUMorSA]) || !_lstUMSA.Contains(_finess + ";" + LaLigne[iNumUMorSA]))
                                {
                                    if (_typeImport == VerPMSISRV.TypeImportUMSAC.FichierPatient)
                                    {
                                        AjouterErreurDsControl(ref _dsControl, ControleCoherenceFichier.ID_F6_C11,
                                        Controle.LIB_F6_C11, ligne, true, nbLigneFichReelTrt);
                                        erreurLigne = true;
                                    }
                                    else
                                    {
                                        AjouterErreurDsControl(ref _dsControl, ControleCoherenceFichier.ID_F6_C10,
                                        Controle.LIB_F6_C10, ligne, true, nbLigneFichReelTrt);
                                        erreurLigne = true;
                                    }
                                }
                                else
                                {
                                    consoSiips.NumUmOuSa = LaLigne[iNumUMorSA];
                                }

                                int numOrdre = 0;
                                // The order number must parse as a strictly positive integer, so
                                // "0", "-2" and "a" all give C04.
                                if (!controlChampNonNull(LaLigne[iNumOrdre]) || !int.TryParse(LaLigne[iNumOrdre], out numOrdre) || numOrdre <= 0)
                                {
                                    AjouterErreurDsControl(ref _dsControl, ControleCoherenceFichier.ID_F6_C04,
                                        Controle.LIB_F2_C04, ligne, true, nbLigneFichReelTrt);
                                    erreurLigne = true;
                                }
                                else
                                {
                                    consoSiips.NumOrdre = numOrdre;
                                }

                                // Built from the values gathered so far. When earlier checks
                                // failed, IdSejour or NumUmOuSa may be unset, yet the key is still
                                // used for the sum below.
                                var RUM = _finess + ";" + consoSiips.IdSejour + ";" + consoSiips.NumOrdre + ";" + consoSiips.NumUmOuSa +";";
                                // The RUM existence check runs only for lines with no earlier
                                // error, so one bad field gives a single message instead of
                                // cascading ones.
                                if (!erreurLigne)
                                {
                                    if (!_dicoRUM.ContainsKey(RUM))
                                    {
                                        if (_typeImport == VerPMSISRV.TypeImportUMSAC.FichierPatient)
                                        {
                                            AjouterErreurDsControl(ref _dsControl, ControleCoherenceFichier.ID_F6_C02,
                                                    Controle.LIB_F6_C02, ligne, true, nbLigneFichReelTrt);
                                            erreurLigne = true;
                                        }
                                        else
                                        {
                                            AjouterErreurDsControl(ref _dsControl, ControleCoherenceFichier.ID_F6_C01,
                                                    Controle.LIB_F6_C01, ligne, true, nbLigneFichReelTrt);
                                            erreurLigne = true;
                                        }
                                    }else
                                    {
                                        consoSiips.NumUmOuSa = LaLigne[iNumUMorSA];
                                    }
                                }

                                int nbJourSeances = 0;
                                // Zero is accepted and only negative or non-integer values are
                                // rejected. That is why the later duration checks act only on
                                // positive sums.
                                if (!controlChampNonNull(LaLigne[iNbJourSeances]) || !int.TryParse(LaLigne[iNbJourSeances], out nbJourSeances) || nbJourSeances < 0)
                                {
                                    AjouterErreurDsControl(ref _dsControl, ControleCoherenceFichier.ID_F6_C05,
                                        Controle.LIB_F2_C05, ligne, true, nbLigneFichReelTrt);
                                    erreurLigne = true;
                                }
                                else
                                {
                                    consoSiips.Nb_JourSeances = nbJourSeances;
                                }
                                // The sum is updated for every line that reaches this point,
                                // including lines that already have errors.
                                if (!_totalJourRumFic6.ContainsKey(RUM))
                                    _totalJourRumFic6.Add(RUM, consoSiips.Nb_JourSeances);
                                else
                                    _totalJourRumFic6[RUM] = _totalJourRumFic6[RUM] + consoSiips.Nb_JourSeances;

                                // An empty field is only a warning (false) and leaves the value
                                // unset. The allowed values are compared as exact strings, so "04"
                                // or " 4" are rejected.
                                if (!controlChampNonNull(LaLigne[iPoint_SIIPS_BASE]))
                                {
                                    AjouterErreurDsControl(ref _dsControl, ControleCoherenceFichier.ID_F6_C12,
                                           Controle.LIB_F6_C12, ligne, false, nbLigneFichReelTrt);
                                }
                                else if (LaLigne[iPoint_SIIPS_BASE] != "1" && LaLigne[iPoint_SIIPS_BASE] != "4" && LaLigne[iPoint_SIIPS_BASE] != "10" && LaLigne[iPoint_SIIPS_BASE] != "20")
                                {
                                    AjouterErreurDsControl(ref _dsControl, ControleCoherenceFichier.ID_F6_C13,
                                           Controle.LIB_F6_C13, ligne, true, nbLigneFichReelTrt);
                                    erreurLigne = true;
                                }
                                else if (!string.IsNullOrEmpty(LaLigne[iPoint_SIIPS_BASE]))
                                {
                                    consoSiips.Siips_Base = LaLigne[iPoint_SIIPS_BASE].ToString();
                                }

                                if (!controlChampNonNull(LaLigne[iPoint_SIIPS_TECH]))
                                {
                                    AjouterErreurDsControl(ref _dsControl, ControleCoherenceFichier.ID_F6_C14,
                                           Controle.LIB_F6_C14, ligne, false, nbLigneFichReelTrt);
                                }
                                else if (LaLigne[iPoint_SIIPS_TECH] != "1" && LaLigne[iPoint_SIIPS_TECH] != "4" && LaLigne[iPoint_SIIPS_TECH] != "10"
                                    && LaLigne[iPoint_SIIPS_TECH] != "20" && LaLigne[iPoint_SIIPS_TECH] != "45" && LaLigne[iPoint_SIIPS_TECH] != "70")
                                {
                                    AjouterErreurDsControl(ref _dsControl, ControleCoherenceFichier.ID_F6_C15,
                                           Controle.LIB_F6_C15, ligne, true, nbLigneFichReelTrt);
                                    erreurLigne = true;
                                }
                                else if (!string.IsNullOrEmpty(LaLigne[iPoint_SIIPS_TECH]))
                                {
                                    consoSiips.Siips_Tech = LaLigne[iPoint_SIIPS_TECH].ToString();
                                }

                                if (Etat.EtabEnCours.ParticipationEnc)
                                {
                                    // Under ENC participation, technical points of 45 or 70
                                    // require a unit code starting with "9333". FichierPatient
                                    // checks the line's own code (C18), and the UM import checks
                                    // the mapped UMSA code (C19).
                                    if (LaLigne[iPoint_SIIPS_TECH] == "45" || LaLigne[iPoint_SIIPS_TECH] =="70")
                                    {
                                        if (_typeImport == VerPMSISRV.TypeImportUMSAC.FichierPatient)
                                        {
                                            if (consoSiips.NumUmOuSa != null && !consoSiips.NumUmOuSa.StartsWith("9333"))
                                            {
                                                AjouterErreurDsControl(ref _dsControl, ControleCoherenceFichier.ID_F6_C18,
                                                        Controle.LIB_F6_C18, ligne, true, nbLigneFichReelTrt);
                                                erreurLigne = true;
                                            }
                                        }
                                        else
                                        {
                                            var cleSA = _finess + ";" + consoSiips.NumUmOuSa + ";";
                                        
                                            // When the SA has no mapping, the prefix rule is not
                                            // applied at all.
                                            if (_dicoSA_UMSA.ContainsKey(cleSA))
                                            {
                                                if (!_dicoSA_UMSA[cleSA].StartsWith("9333"))
                                                {
                                                    AjouterErreurDsControl(ref _dsControl, ControleCoherenceFichier.ID_F6_C19,
                                                        Controle.LIB_F6_C19, ligne, true, nbLigneFichReelTrt);
                                                    erreurLigne = true;
                                                }
                                            }
                                        }
                                    }
                                }

                            

                                // Same accepted set as the base points: "1", "4", "10", "20". An
                                // empty value only gives a warning.
                                if (!controlChampNonNull(LaLigne[iPoint_SIIPS_REL]))
                                {
                                    AjouterErreurDsControl(ref _dsControl, ControleCoherenceFichier.ID_F6_C16,
                                           Controle.LIB_F6_C16, ligne, false, nbLigneFichReelTrt);
                                }
                                else if (LaLigne[iPoint_SIIPS_REL] != "1" && LaLigne[iPoint_SIIPS_REL] != "4" && LaLigne[iPoint_SIIPS_REL] != "10" && LaLigne[iPoint_SIIPS_REL] != "20")
                                {
                                    AjouterErreurDsControl(ref _dsControl, ControleCoherenceFichier.ID_F6_C17,
                                           Controle.LIB_F6_C17, ligne, true, nbLigneFichReelTrt);
                                    erreurLigne = true;
                                }
                                else if (!string.IsNullOrEmpty(LaLigne[iPoint_SIIPS_REL]))
                                {
                                    consoSiips.Siips_Relation = LaLigne[iPoint_SIIPS_REL];
                                }

                                // Runs after every check, so validation sees the code from the
                                // file while the saved object carries the mapped UMSA code.
                                if (Etat.EtabEnCours.ParticipationEnc && _dicoSA_UMSA.ContainsKey(consoSiips.Finess + ";" + consoSiips.NumUmOuSa + ";") )
                                {
                                    consoSiips.NumUmOuSa = _dicoSA_UMSA[consoSiips.Finess + ";" + consoSiips.NumUmOuSa + ";"];
                                }

                                // The object is added even if this line had an error, but any
                                // error stops the whole list from being saved.
                                _lstConsoSiips.Add(consoSiips);
                            }

                            // A line error makes the whole file count as erroneous. The remaining
                            // lines are still read, so all errors are reported.
                            fichiererreurFile6 |= erreurLigne;

                        }

                    }
                }
                return !fichiererreurFile6;
            }
            catch (ControlerSrv.AnnulationImportException)
            {
                // A cancellation turns into a false result instead of an exception, and the reader
                // is closed by the finally block.
                return false;
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "ControleFichierConsoSAMTLabo");
            }
            finally
            {
                if (_fichierenTraitement != null) { _fichierenTraitement.Close(); }
            }

        }

        /// <summary>
        /// Returns the medical-unit SAs whose number matches ^9323\d{0,16}$. For example, "932301"
        /// is kept and "9401" is removed.
        /// </summary>
        public List<SA> RenvoieListeSAControler()
        {
            try
            {
                SaSrv saSrv = new SaSrv();


                List<SA> sa_libres = new List<SA>();
                List<SA> sa_sejour_libres = new List<SA>();
                sa_libres = saSrv.RecupererSAParType(TypeSA.UNITE_MEDICALE);
                // The same list is fetched twice so that one copy can be iterated while entries
                // are removed from the other.
                sa_sejour_libres = saSrv.RecupererSAParType(TypeSA.UNITE_MEDICALE);

                foreach (var sacurr in sa_libres)
                {
                    if (Regex.IsMatch(sacurr.Numero, @"^9323\d{0,16}$") == false)
                    {
                        sa_sejour_libres.Remove(sa_sejour_libres.Find(f => f.Numero == sacurr.Numero));
                    }
                }
                return sa_sejour_libres;
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "RenvoieListeSAControlerFichier4");
            }
        }
        //renvoi true si le fichier 4 est nécessaire pour ce fichier
        public bool FichierObligatoire()
        {
            bool controle = false;
            // Fetched before the try, so an exception here reaches the caller without being
            // wrapped in AramisException.
            FichierImport f = new FichierImportSrv().RecupererFichierImportParId((int)DateSejour.FICHIER_SA_CONSO_SIIPS);
            try
            {
                if (!f.ImportOK)
                {
                    if (RenvoieListeSAControler().Count != 0)
                    {
                        controle = true;
                    }
                }
                return controle;
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "FichierObligatoire");
            }
        }

        /// <summary>
        /// Replaces the table content with the given list: drop, create, then insert every row
        /// inside one transaction. Any failed insert rolls back and is rethrown wrapped.
        /// </summary>
        public void Enregistrer(List<ConsoSiips> lstConsoSiips)
        {
            try
            {
                //Création de la table
                CreationTable();

                Etat.BaseEtab.DemarrerTransaction();
                string sql = "";
                foreach (var consoSiips in lstConsoSiips)
                {
                    // Text values are quoted after their single quotes are doubled. A null value
                    // yields '' because concatenating null gives an empty string. NumOrdre is
                    // quoted, while JoursPresences goes in unquoted.
                    sql = RequeteMCO.INSERTION_CONSO_SIIPS
                     .Replace("@FINESS", "'" + EchapperSql(consoSiips.Finess) + "'")
                     .Replace("@IdSejour", "'" + EchapperSql(consoSiips.IdSejour) + "'")
                     .Replace("@NumSequentiel", "'" + EchapperSql(consoSiips.NumSequentiel) + "'")
                     .Replace("@NumOrdre", "'" + consoSiips.NumOrdre + "'")
                     .Replace("@NumUMSA", "'" + EchapperSql(consoSiips.NumUmOuSa) + "'")
                     .Replace("@JoursPresences", consoSiips.Nb_JourSeances.ToString())
                     .Replace("@PointSIIPSBase", "'" + EchapperSql(consoSiips.Siips_Base) + "'")
                     .Replace("@PointSIIPSTech", "'" + EchapperSql(consoSiips.Siips_Tech) + "'")
                     .Replace("@PointSIIPSRel", "'" + EchapperSql(consoSiips.Siips_Relation) + "'")
                     ;

                    // An insert that returns false is turned into an exception, so the catch rolls
                    // back every row of the batch.
                    if (!Etat.BaseEtab.Insertion(sql))
                        throw new Exception(string.Format(Message.ERREUR_INSERTION_TABLE, RequeteMCO.INSERTION_CONSO_SIIPS));
                }
                Etat.BaseEtab.ValiderTransaction();
                // The index is created only after the commit, so it is never built on a batch that
                // was rolled back.
                CreationIndexTableCommun();
                
            }
            catch (Exception e)
            {
                Etat.BaseEtab.AnnulerTransaction();
                throw new AramisException(e, "Enregistrer");
            }
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal. For
        /// example, "O'B" becomes "O''B", and null stays null.
        /// </summary>
        private static string EchapperSql(string valeur)
        {
            return valeur == null ? null : valeur.Replace("'", "''");
        }

        /// <summary>
        /// Drops any existing table first, so each successful import fully replaces the previous
        /// one.
        /// </summary>
        private void CreationTable()
        {
            try
            {
                if (Etat.BaseEtab.VerificationTableExist(RequeteMCO.TABLE_CONSO_SIIPS))
                {
                    Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, RequeteMCO.TABLE_CONSO_SIIPS));
                }
                if (!Etat.BaseEtab.CreationNouvelleTable(RequeteMCO.CREATION_TABLE_CONSO_SIIPS))
                    throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, RequeteMCO.TABLE_CONSO_SIIPS));
            }
            catch (Exception e)
            {
                throw new AramisException(e, "CreationTableConsoSiips");
            }
        }
        private void CreationIndexTableCommun()
        {
            try
            {
                // The shared connection is closed after the commit, and the index statement is
                // then issued through ExecuterRequete.
                Etat.BaseEtab._connexion.Close();

                Etat.BaseEtab.ExecuterRequete(RequeteMCO.CREATION_INDEX_CONSO_SIIPS);

                
            }
            catch (Exception e)
            {
                throw new AramisException(e, "CreationIndexTableCommun");
            }
        }
        /// <summary>
        /// Returns an empty list instead of querying when the table has never been created.
        /// </summary>
        public List<ConsoSiips> ExportDonnees()
        {
            try
            {
                if (Etat.BaseEtab.VerificationTableExist(RequeteMCO.TABLE_CONSO_SIIPS))
                {
                    return TransformeEnListObj(Etat.BaseEtab.Selection(string.Format(RequeteMCO.SELECT_EXPORT_CONSO_SIIPS)));
                }
                else
                {
                    return new List<ConsoSiips>();
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "ExportDonnees");
            }
        }
        /// <summary>
        /// Maps the export query's columns by position (0–7). Column 1 goes to NumSequentiel, and
        /// IdSejour is not set.
        /// </summary>
        private List<ConsoSiips> TransformeEnListObj(List<List<object>> list)
        {
            List<ConsoSiips> resultat = new List<ConsoSiips>();
            try
            {
                foreach (var item in list)
                {
                    ConsoSiips consoSiips = new ConsoSiips();
                    consoSiips.Finess = Convert.ToString(item[0]);
                    consoSiips.NumSequentiel = Convert.ToString(item[1]);
                    // Convert.ToInt32 throws on a DBNull or non-numeric value. The catch wraps
                    // that as an AramisException.
                    consoSiips.NumOrdre = Convert.ToInt32(item[2]);
                    consoSiips.NumUmOuSa = Convert.ToString(item[3]);
                    consoSiips.Nb_JourSeances = Convert.ToInt32(item[4]);
                    consoSiips.Siips_Base = Convert.ToString(item[5]);
                    consoSiips.Siips_Tech = Convert.ToString(item[6]);
                    consoSiips.Siips_Relation = Convert.ToString(item[7]);
                    resultat.Add(consoSiips);
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "TransformeEnListObj");
            }
            return resultat;
        }
    }
}
