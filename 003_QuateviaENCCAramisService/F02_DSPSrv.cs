/*
 * Checks a journées/séances-per-SA import file against PMSI data already loaded in the
 * establishment database, and fills the DSP table when no blocking error is found. ControlerDSP
 * first loads reference data: the conventional and authorised SA lists and the RSA day and séance
 * totals per séjour. It then runs ControlerFichierDSP on the single file, or on each file of the
 * directory for a multi-Finess establishment. That method checks each line and fills shared lists
 * and dictionaries keyed by "finess|idsejour", which ControlerDSP then uses for checks across the
 * whole file on order numbers, SA coverage and totals. Errors collect in _dsControl, gaps between
 * totals become a report, and the export methods read rows back as DSP lists.
 */
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

using Quatevia.ENCC.Aramis.DOMAINE;

namespace Quatevia.ENCC.Aramis.Service
{
    public class F02_DSPSrv : FichierEntreeMCOSrv
    {
        /// <summary>
        /// Valid lines in reading order, across all files; this is the list Enregistrer inserts.
        /// </summary>
        protected List<DSP> _lstParcoursPatient;
        /// <summary>
        /// Valid lines grouped by "finess|idsejour", so that each séjour's order numbers can be
        /// sorted and checked for gaps.
        /// </summary>
        protected Dictionary<string, List<DSP>> _ListeDSP_Fichier_ParId;
        /// <summary>
        /// Sum of NbJouS over the valid lines of each "finess|idsejour" key. For example, lines
        /// with 2 and 3 days for the same séjour give 5.
        /// </summary>
        protected Dictionary<string, int> _totalJouSparIdSejour_fichier;
        /// <summary>
        /// Per-séjour séance counts from the RSS and/or RSF queries, keyed "finess|idsejour". It
        /// must be loaded before the files are read because the F2-C15 line check looks keys up in
        /// it.
        /// </summary>
        protected Dictionary<string, DSP> _totalSeancesparIdSejour_rsa;
        /// <summary>
        /// Per-séjour stay durations from the RSS query. After the séance comparison it also holds
        /// every séance entry, so the R000 report can look up either kind by key.
        /// </summary>
        protected Dictionary<string, DSP> _totalDureeSejouparIdSejour_rsa;
        /// <summary>
        /// SA numbers of valid lines, duplicates kept; it is only searched with Contains for the
        /// F2-C13/F2-C14 coverage checks.
        /// </summary>
        protected List<string> _lstSAC_fichier;
        /// <summary>
        /// Conventional SAs; each one must appear in the file (blocking F2-C13), and each one is a
        /// valid prefix for a line's SA (F2-C16).
        /// </summary>
        protected List<SA> _lstSAC;
        /// <summary>
        /// Authorised SAMT SAs; each one also counts as a valid SA prefix, but its absence from the
        /// file only raises the non-blocking F2-C14.
        /// </summary>
        protected List<SA> _lstSAMT_Autorise;
        /// <summary>
        /// Used only to load the authorised SAMT list.
        /// </summary>
        private F01_CorrespondanceUMSACSrv _srvCorrespondanceumsac = new F01_CorrespondanceUMSACSrv();

        public F02_DSPSrv()
        {
            // File identifier 2, the same number passed to the FichierImport built in
            // ControlerDSP.
            _idfichier = 2;
        }

        /// <summary>
        /// Takes a file path, or a directory path for a multi-Finess establishment, and returns the
        /// control dataset. The control record is always written in the finally block, even when an
        /// exception is rethrown.
        /// </summary>
        public dsControle ControlerDSP(string nomfichierOURep)
        {
            // err gathers blocking errors from both the line checks and the global checks; only
            // when it stays false are the rows stored.
            bool err = false;
            // Set when a séjour's totals differ from the RSA, which triggers the R000 report.
            bool errTotaux = false;
            this._dsControl = new dsControle();
            this._dsControl.FichierEnControl = new FichierImport(2, nomfichierOURep);
            // The inventory name is used both for the detail-error file check and when the control
            // result is recorded.
            string nomFichierInventaire = "Journees_seances.csv";

            base.VerifierFichierDetailErreurOuvert(_nomRepFichiers + nomFichierInventaire);
            RepertoireVide(nomfichierOURep);

            // The shared collections are reset here so a second call on the same instance does not
            // mix in rows from an earlier file.
            this._lstParcoursPatient = new List<DSP>();
            this._ListeDSP_Fichier_ParId = new Dictionary<string, List<DSP>>();
            this._lstSAC = null;
            this._lstSAMT_Autorise = new List<SA>();

            try
            {
                bool lignErr = false;
                // Global errors have no line number, so each one gets a distinct negative value
                // instead (-1, -2, -3, …), decremented after every use.
                int nbFctErrInsert = -1;

                SaSrv saSrv = new SaSrv();
                // Both SA lists must be loaded before ControlerFichierDSP runs, because its F2-C16
                // check enumerates them for every line.
                this._lstSAC = saSrv.RecupererSAParType(TypeSA.SAConventionnelle);
                this._lstSAMT_Autorise = this._srvCorrespondanceumsac.ListeSAMTAutorise();

                this._lstSAC_fichier = new List<string>();
                this._totalJouSparIdSejour_fichier = new Dictionary<string, int>();

                // Loaded before reading the file so that the per-line F2-C15 check can find
                // séjours that have RSA séances.
                this._totalSeancesparIdSejour_rsa = RecupererTousSeancesControle();
                this._totalDureeSejouparIdSejour_rsa = RecupererTousDureeSejourControle();

                // Nbligne counts the lines of all files together, while ControlerFichierDSP keeps
                // a separate per-file counter for error positions.
                this.Nbligne = 0;
                if (Etat.EtabEnCours.EstMultiFiness)
                {
                    // With more than one file, a first line that fails the delimiter check makes
                    // ControlerFichierDSP skip that file with a warning instead of failing.
                    this.GererMultiFichiers = new DirectoryInfo(nomfichierOURep).GetFiles().Length > 1;
                    foreach (FileInfo fichier in new DirectoryInfo(nomfichierOURep).GetFiles())
                    {
                        // Every file is checked even after one fails; err only ever goes from
                        // false to true here.
                        if (ControlerFichierDSP(fichier.FullName))
                            err = err;
                        else
                            err = true;
                    }
                }
                else
                {
                    this.GererMultiFichiers = false;
                    err = !ControlerFichierDSP(nomfichierOURep);
                }
                // Cleared once all files are read; from here on, errors are about the whole data
                // set, not about one file.
                this.NomFichierImportEnCours = null;

                // Each conventional SA must appear on at least one valid line; each missing SA is
                // a blocking error.
                foreach (SA _objSA in this._lstSAC)
                {
                    if (!this._lstSAC_fichier.Contains(_objSA.Numero))
                    {
                        AjouterErreurDsControl(ref this._dsControl, "F2-C13", Controle.LIB_F2_C13, _objSA.Numero, true, nbFctErrInsert);
                        lignErr = true;
                        nbFctErrInsert = nbFctErrInsert - 1;
                    }
                }

                // Missing authorised SAMT SAs are reported with blocking set to false and a fixed
                // -1 position, so they never set lignErr.
                foreach (SA _objSA in this._lstSAMT_Autorise)
                {
                    if (!this._lstSAC_fichier.Contains(_objSA.Numero))
                    {
                        AjouterErreurDsControl(ref this._dsControl, "F2-C14", Controle.LIB_F2_C14, _objSA.Numero, false, -1);
                    }
                }

                // For each séjour, sorting its lines by order number lets one pass check that the
                // numbers run 1, 2, 3… with no gap or repeat.
                List<DSP> lstComparaison = new List<DSP>();
                foreach (string idsejour in this._totalJouSparIdSejour_fichier.Keys)
                {
                    lstComparaison.Clear();
                    if (this._ListeDSP_Fichier_ParId.ContainsKey(idsejour))
                    {
                        lstComparaison = this._ListeDSP_Fichier_ParId[idsejour];
                        // Sorts the list stored in the dictionary itself, by ascending NumOrdre
                        // through ComparaisonDSP.
                        lstComparaison.Sort(ComparaisonDSP);

                        // -1 marks the first line of the séjour; it can never equal a real order
                        // number, because those are checked to be positive.
                        int preordre = -1;
                        foreach (DSP _dspControle in lstComparaison)
                        {
                            if (preordre == -1)
                            {
                                // After sorting, the smallest order number must be 1. For example,
                                // orders 2, 3 give F2-C03 on the line with order 2.
                                if (_dspControle.NumOrdre != 1)
                                {
                                    AjouterErreurDsControl(ref this._dsControl, "F2-C03", Controle.LIB_F2_C03, _dspControle.ToString_IMPORT(), true, nbFctErrInsert);
                                    lignErr = true;
                                    nbFctErrInsert = nbFctErrInsert - 1;
                                }
                            }
                            else
                            {
                                // Because the list is sorted, a repeat shows up as two adjacent
                                // equal values. For example, orders 1, 2, 2 raise F2-C02 on the
                                // second 2.
                                if (_dspControle.NumOrdre == preordre)
                                {
                                    AjouterErreurDsControl(ref this._dsControl, "F2-C02", Controle.LIB_F2_C02, _dspControle.ToString_IMPORT(), true, nbFctErrInsert);
                                    lignErr = true;
                                    nbFctErrInsert = nbFctErrInsert - 1;
                                }
                                else if (_dspControle.NumOrdre != (preordre + 1))
                                {
                                    // Any jump beyond the next integer is a gap. For example,
                                    // orders 1, 3 raise F2-C03 on the line with order 3.
                                    AjouterErreurDsControl(ref this._dsControl, "F2-C03", Controle.LIB_F2_C03, _dspControle.ToString_IMPORT(), true, nbFctErrInsert);
                                    lignErr = true;
                                    nbFctErrInsert = nbFctErrInsert - 1;
                                }
                            }
                            preordre = _dspControle.NumOrdre;
                        }
                        
                    }
                }

                //Comparaison entre les journées du fichier DSP et les séances du RSF et s'il y en a pas les journées du fichier DSP et du RSA
                List<string> lstidsejourErrDSP = new List<string>();
                // Every RSA stay from the RSS must have at least one line in the file, and the day
                // totals must agree.
                foreach (string idsejour in this._totalDureeSejouparIdSejour_rsa.Keys)
                {
                    if (!this._totalJouSparIdSejour_fichier.ContainsKey(idsejour))
                    {
                        // The post-decrement passes the current negative position and then moves
                        // on to the next one.
                        AjouterErreurDsControl(ref this._dsControl, "F2-C01", Controle.LIB_F2_C01, idsejour, true, nbFctErrInsert--);
                        lignErr = true;
                    }
                    else
                    {
                        int totalJourFichierDSP = this._totalJouSparIdSejour_fichier[idsejour];
                        // When the RSA gives a positive duration, the file total must match it
                        // exactly. For example, file 5 against RSA 4 raises F2-C06.
                        if (totalJourFichierDSP != this._totalDureeSejouparIdSejour_rsa[idsejour].NbJouS
                            && this._totalDureeSejouparIdSejour_rsa[idsejour].NbJouS > 0)
                        {
                            AjouterErreurDsControl(ref this._dsControl, "F2-C06", Controle.LIB_F2_C06, idsejour, true, nbFctErrInsert--);
                            lignErr = true;
                            errTotaux = true;
                            lstidsejourErrDSP.Add(idsejour);
                        }
                        // With an RSA duration of 0, a file total of 2 or more is a blocking error
                        // (F2-C07), and the message carries the file total.
                        if ((totalJourFichierDSP - this._totalDureeSejouparIdSejour_rsa[idsejour].NbJouS) > 1
                            && this._totalDureeSejouparIdSejour_rsa[idsejour].NbJouS == 0)
                        {
                            AjouterErreurDsControl(ref this._dsControl, "F2-C07", Controle.LIB_F2_C07, "Séjour : " + idsejour + " - Nb journée dans fichier 2 : " + totalJourFichierDSP, true, nbFctErrInsert--);
                            lignErr = true;
                            errTotaux = true;
                            lstidsejourErrDSP.Add(idsejour);
                        }

                        // With an RSA duration of 0, a file total of exactly 1 is only a
                        // non-blocking F2-C08, though it still appears in the report. A file total
                        // of 0 raises nothing.
                        if ((totalJourFichierDSP - this._totalDureeSejouparIdSejour_rsa[idsejour].NbJouS) == 1
                            && this._totalDureeSejouparIdSejour_rsa[idsejour].NbJouS == 0)
                        {
                            AjouterErreurDsControl(ref this._dsControl, "F2-C08", Controle.LIB_F2_C08, idsejour, false, nbFctErrInsert--);
                            errTotaux = true;
                            lstidsejourErrDSP.Add(idsejour);
                        }
                    }
                }

                //Comparaison entre les seances du RSA et les journées du fichier DSP
                foreach (string idsejour in this._totalSeancesparIdSejour_rsa.Keys)
                {
                    // Takes the first 9 characters of the "finess|idsejour" key, which is the
                    // Finess part, to find the geographic establishment.
                    EtablissementGeo _etabgeo = Etat.EtabEnCours.ObtenirEtabGeo(idsejour.Substring(0, 9));
                    if (!this._totalJouSparIdSejour_fichier.ContainsKey(idsejour))
                    {
                        // Establishments doing dialysis without a stay get a message that refers
                        // to the RSF rather than to the stay.
                        if (_etabgeo.EstDialyseSansSejour)
                            AjouterErreurDsControl(ref this._dsControl, "F2-C01", "RSF du PMSI sans enregistrement dans le fichier", idsejour, true, nbFctErrInsert--);
                        else
                            AjouterErreurDsControl(ref this._dsControl, "F2-C01", Controle.LIB_F2_C01, idsejour, true, nbFctErrInsert--);
                        lignErr = true;
                    }
                    else
                    {
                        // Séance totals are compared only for establishments that are not
                        // dialysis-without-stay; for those, only the presence of the séjour is
                        // checked.
                        if (!_etabgeo.EstDialyseSansSejour
                            && this._totalJouSparIdSejour_fichier[idsejour] != this._totalSeancesparIdSejour_rsa[idsejour].NbJouS)
                        {
                            AjouterErreurDsControl(ref this._dsControl, "F2-C09", Controle.LIB_F2_C09, idsejour, true, nbFctErrInsert--);
                            lignErr = true;
                            errTotaux = true;
                            lstidsejourErrDSP.Add(idsejour);
                        }
                    }
                    // Merges the séance entry into the duration dictionary so the report below can
                    // read NbJouS for F2-C09 séjours. Dictionary.Add throws ArgumentException if
                    // the key is already there, and the generic catch wraps that error.
                    this._totalDureeSejouparIdSejour_rsa.Add(idsejour, this._totalSeancesparIdSejour_rsa[idsejour]);
                }

                // Combines the file-level result with the global checks.
                err = err || lignErr;
                // The report lists every séjour flagged by F2-C06, F2-C07, F2-C08 or F2-C09,
                // whether blocking or not.
                if (errTotaux)
                {
                    Rapport rapport = new Rapport();
                    rapport.NumRapport = "R000";
                    rapport.Description = "Ecarts entre les données du fichier et celles du RSA";
                    DataTable dt = new DataTable();
                    dt.Columns.Add("N° Identifiant séjour");
                    dt.Columns.Add("Somme des durées partielles/nombre de séances");
                    dt.Columns.Add("Durée totale/nombre de séance du RSA");
                    dt.Columns.Add("Différence nombre journées/séances", typeof(int));
                    // A séjour flagged by both the duration and the séance comparison appears
                    // twice, once for each flag.
                    foreach (string idsejour in lstidsejourErrDSP)
                    {
                        int dureeDSP = this._totalJouSparIdSejour_fichier[idsejour];
                        int dureeRSA = this._totalDureeSejouparIdSejour_rsa[idsejour].NbJouS;
                        // Difference is the file total minus the RSA value. For example, file 5
                        // and RSA 3 give 2, and file 1 and RSA 0 give 1.
                        dt.Rows.Add(idsejour, dureeDSP, dureeRSA, dureeDSP - dureeRSA);
                    }
                    // Only the DefaultView is sorted, largest differences first; the rows of the
                    // table keep their insertion order.
                    dt.DefaultView.Sort = "Différence nombre journées/séances DESC";
                    rapport.DonneesRapport = dt;
                    AjouterRapportDsControl(ref _dsControl, rapport);
                }

                // Rows are stored only when there is no blocking error; non-blocking warnings do
                // not prevent storage.
                if (!err)
                    this.Enregistrer(_lstParcoursPatient);
            }
            catch (ControlerSrv.AnnulationImportException c)
            {
                // A cancelled import is not rethrown; it is recorded as failed and the dataset is
                // still returned.
                err = true;
            }
            catch (Exception e)
            {
                err = true;
                // Other errors are wrapped and rethrown, after the finally block has recorded the
                // control and validated the file step.
                throw new AramisException(e, "ControlerDSP");
            }
            finally
            {
                base.EnregistrerDsControl(this._dsControl, err, this.Nbligne, nomFichierInventaire);
                base.ValiderEtapFichier();
            }
            return _dsControl;
        }

        /// <summary>
        /// Checks one file line by line, adds errors to _dsControl, and adds valid lines to the
        /// shared collections. Returns true when the file has no blocking line error, or when it is
        /// skipped in multi-file mode; returns false on cancellation.
        /// </summary>
        private bool ControlerFichierDSP(string fichierCtrl)
        {
            StreamReader stream = null;
            bool err = false;
            bool ligneErr = false;
            int champobligatoire = 0;

            // Nombre de champs d'une ligne complète (avec le Finess)
            int nbChampAttendu = 5;

            // Column positions for a 5-field line (Finess;IdSejour;Ordre;NbJouS;SA); they shift
            // down by one when the Finess column is absent.
            int tabFiness = 0;
            int tabIdSejour = 1;
            int tabNumO = 2;
            int tabNbjouS = 3;
            int tabSA = 4;


            string ligne;
            int ctrLigne = 0;
            try
            {
                stream = new StreamReader(fichierCtrl);
                this.NomFichierImportEnCours = new FileInfo(fichierCtrl);
                while ((ligne = stream.ReadLine()) != null)
                {
                    // Empty lines are still counted, so positions reported in errors match the
                    // physical line numbers of the file.
                    this.Nbligne++;
                    ctrLigne++;
                    ligneErr = false;
                    if (!string.IsNullOrEmpty(ligne.Trim()))
                    {
                        DSP _dsp = new DSP();
                        // When the delimiter check fails on any line other than the first line in
                        // multi-file mode, it is a blocking error, and none of the other checks
                        // run on that line.
                        if (!this.controledelimiteur(ligne))
                        {
                            // In multi-file mode, a first line without the expected delimiter
                            // marks the whole file as not handled; the method returns true, so the
                            // other files decide the result.
                            if (ctrLigne == 1 && this.GererMultiFichiers)
                            {
                                this.AjouterErreurDsControl(ref this._dsControl, "CG001", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG001 + " - Fichier non traité " + this.NomFichierImportEnCours.Name, ligne, false, -1);
                                return true;
                            }
                            else
                            {
                                this.AjouterErreurDsControl(ref this._dsControl, "CG001", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG001, ligne, true, ctrLigne);
                                err = true;
                                continue;
                            }
                        }
                        // Field count rules: a multi-Finess establishment needs all 5 fields,
                        // while a single-Finess one accepts 5, or 4 without the Finess.
                        string[] tab = ligne.Split(';');
                        //Établissement Multi Finess
                        if ((Etat.EtabEnCours.EstMultiFiness && tab.Length != nbChampAttendu)
                            || (!Etat.EtabEnCours.EstMultiFiness && (tab.Length != nbChampAttendu
                            && tab.Length != (nbChampAttendu - 1))))
                        {
                            // A line with the wrong field count skips all the checks below, so
                            // indexing into tab only happens once the count is valid.
                            this.AjouterErreurDsControl(ref this._dsControl, "CG002", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG002, ligne, true, ctrLigne);
                            ligneErr = true;
                        }
                        // For example, "S123;1;2;SA1" on a single-Finess establishment is read
                        // with IdSejour at 0 and SA at 3. The positions are reset for every line
                        // because files may mix both forms.
                        if (!Etat.EtabEnCours.EstMultiFiness
                            && (tab.Length == (nbChampAttendu - 1)))
                        {
                            tabIdSejour = 0;
                            tabNumO = 1;
                            tabNbjouS = 2;
                            tabSA = 3;
                        }
                        else
                        {
                            tabIdSejour = 1;
                            tabNumO = 2;
                            tabNbjouS = 3;
                            tabSA = 4;
                        }
                        if (!ligneErr)
                        {
                            // tab and ligne are passed by ref, so every check below reads the
                            // values as transformed here.
                            Utils.TransformationParametre(ref tab, ref ligne);

                            // The Finess column, when present, must be one managed by the current
                            // establishment.
                            if (tab.Length == nbChampAttendu
                                && !Etat.EtabEnCours.EstFinessGere(tab[tabFiness]))
                            {
                                this.AjouterErreurDsControl(ref this._dsControl, "CG008", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG008, ligne, true, ctrLigne);
                                ligneErr = true;
                            }

                            // Lines without a Finess column fall back to the establishment's own
                            // Finess, so grouping keys stay "finess|idsejour" in both forms.
                            string finess = Etat.EtabEnCours.FINESS;
                            if (tab.Length == nbChampAttendu)
                                finess = tab[tabFiness];
                            _dsp.Finess = finess;

                            //Vérification id séjour
                            if (!this.controlChampNonNull(tab[tabIdSejour]))
                            {
                                if (Etat.EtabEnCours.AvecEtabDialyseSansSejour)
                                    this.AjouterErreurDsControl(ref this._dsControl, "CG006", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG006_DIALYSE, ligne, true, ctrLigne);
                                else
                                    this.AjouterErreurDsControl(ref this._dsControl, "CG006", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG006, ligne, true, ctrLigne);
                                ligneErr = true;
                            }
                            else
                            {
                                // The identifier is upper-cased before it is checked.
                                // ControlerIdentifiantPMSI may add its own error and set ligneErr;
                                // an empty result leaves IdSejour unset.
                                string idsejour = ControlerIdentifiantPMSI(finess, tab[tabIdSejour].ToUpper(), ligne
                                , ctrLigne, ref _dsControl, ref ligneErr);
                                if (!string.IsNullOrEmpty(idsejour))
                                {
                                    _dsp.IdSejour = idsejour;
                                    // The sequential number comes from the PMSI identifier table,
                                    // using the same "finess|idsejour" key.
                                    _dsp.NumSequentiel = FichierEntreeMCOSrv.ListIdentifiantPMSI[finess + "|" + idsejour].NumSequentiel;
                                }
                            }


                            //Vérification N° Ordre
                            if (!this.controlChampNonNull(tab[tabNumO]))
                            {
                                this.AjouterErreurDsControl(ref this._dsControl, "F2-C04", Controle.LIB_F2_C04, ligne, true, ctrLigne);
                                ligneErr = true;
                            }
                            else
                            {
                                try
                                {
                                    // The order number must parse as a strictly positive integer.
                                    // For example, "0", "-1" and "abc" all raise F2-C04; a parse
                                    // failure is caught below.
                                    _dsp.NumOrdre = Convert.ToInt32(tab[tabNumO]);
                                    if (_dsp.NumOrdre == 0 || _dsp.NumOrdre < 0)
                                    {
                                        this.AjouterErreurDsControl(ref this._dsControl, "F2-C04", Controle.LIB_F2_C04, ligne, true, ctrLigne);
                                        ligneErr = true;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    this.AjouterErreurDsControl(ref this._dsControl, "F2-C04", Controle.LIB_F2_C04, ligne, true, ctrLigne);
                                    ligneErr = true;
                                }
                            }
                            //Vérification NbJouS
                            if (!this.controlChampNonNull(tab[tabNbjouS]))
                            {
                                this.AjouterErreurDsControl(ref this._dsControl, "F2-C05", Controle.LIB_F2_C05, ligne, true, ctrLigne);
                                ligneErr = true;
                            }
                            else
                            {
                                try
                                {
                                    // The day count may be 0 but must not be negative. For
                                    // example, "0" passes, while "-2" and "x" raise F2-C05.
                                    _dsp.NbJouS = Convert.ToInt32(tab[tabNbjouS]);
                                    if (_dsp.NbJouS < 0)
                                    {
                                        this.AjouterErreurDsControl(ref this._dsControl, "F2-C05", Controle.LIB_F2_C05, ligne, true, ctrLigne);
                                        ligneErr = true;
                                    }

                                }
                                catch (Exception ex)
                                {
                                    this.AjouterErreurDsControl(ref this._dsControl, "F2-C05", Controle.LIB_F2_C05, ligne, true, ctrLigne);
                                    ligneErr = true;
                                }
                            }

                            //Vérification SA
                            if (!this.controlChampNonNull(tab[tabSA]))
                            {
                                // An empty SA raises F2-C10. The database lookup below is then
                                // skipped and falls into the else branch, but the line is already
                                // in error.
                                this.AjouterErreurDsControl(ref this._dsControl, "F2-C10", Controle.LIB_F2_C10, ligne, true, ctrLigne);
                                ligneErr = true;
                            }

                            Format _format = new Format();
                            // The SA must exist in the conventional SA table; a count of zero
                            // raises F2-C11.
                            _format.ChampFormat.Add(new ChampFormat("Numero", 0, 0, DbType.String, tab[tabSA], null));
                            if (this.controlChampNonNull(tab[tabSA]) &&
                                Etat.BaseEtab.SelectionCount(RequeteMCO.SELECT_SAC, _format) == 0)
                            {
                                this.AjouterErreurDsControl(ref this._dsControl, "F2-C11", Controle.LIB_F2_C11, ligne, true, ctrLigne);
                                ligneErr = true;
                            }
                            else
                            {
                                //Stocker numero SA pour contrôle SA.csv
                                _dsp.SA = tab[tabSA].Trim();
                            }
                            //Vérification 1ere journées pour chaque séjours
                            if (!Etat.EtabEnCours.AvecEtabDialyseSansSejour
                                && !String.IsNullOrEmpty(_dsp.IdSejour)
                                && this._totalSeancesparIdSejour_rsa.ContainsKey(finess + "|" + _dsp.IdSejour)
                                && _dsp.NumOrdre != 1)
                            {
                                // Non-blocking: a line for a séjour that has RSA séances should
                                // carry order 1. This is skipped for establishments with dialysis
                                // without a stay.
                                this.AjouterErreurDsControl(ref this._dsControl, "F2-C15", Controle.LIB_F2_C15, ligne, false, ctrLigne);
                            }

                            //Vérification du debut de la SA pour autotiser le ctrl avec le fichier SA.csv
                            bool SAValide = false;
                            // The SA only needs to start with a known SA number. For example, with
                            // a known number "12", an SA of "1234" is accepted.
                            foreach (SA sac in this._lstSAC)
                            {
                                if (tab[tabSA].StartsWith(sac.Numero))
                                    SAValide = true;
                            }
                            foreach (SA samt in this._lstSAMT_Autorise)
                            {
                                if (tab[tabSA].StartsWith(samt.Numero))
                                    SAValide = true;
                            }
                            // An SA that matches neither list as a prefix is a blocking F2-C16
                            // error.
                            if (!SAValide)
                            {
                                AjouterErreurDsControl(ref this._dsControl, "F2-C16", Controle.LIB_F2_C16, ligne, true, ctrLigne);
                                ligneErr = true;
                            }

                            //Ajout pour comparaison des journées avec les séances du RSS et RSF
                            if (!ligneErr)
                            {

                                // Only lines with no error at all feed the grouping, the storage
                                // list, the day totals and the SA coverage list, so the global
                                // checks see valid lines only.
                                if (!this._ListeDSP_Fichier_ParId.ContainsKey(finess + "|" + _dsp.IdSejour))
                                {
                                    List<DSP> lst = new List<DSP>();
                                    lst.Add(_dsp);
                                    this._ListeDSP_Fichier_ParId.Add(finess + "|" + _dsp.IdSejour, lst);
                                }
                                else
                                    this._ListeDSP_Fichier_ParId[finess + "|" + _dsp.IdSejour].Add(_dsp);

                                this._lstParcoursPatient.Add(_dsp);

                                // The running total per séjour is later compared with the RSA
                                // durations and séances.
                                if (this._totalJouSparIdSejour_fichier.ContainsKey(finess + "|" + _dsp.IdSejour))
                                    this._totalJouSparIdSejour_fichier[finess + "|" + _dsp.IdSejour] += _dsp.NbJouS;
                                else
                                    this._totalJouSparIdSejour_fichier.Add(finess + "|" + _dsp.IdSejour, _dsp.NbJouS);

                                // Records the trimmed SA, which the coverage checks in
                                // ControlerDSP look up with Contains.
                                this._lstSAC_fichier.Add(_dsp.SA);
                            }
                        }
                    }
                    // Any line error makes the whole file fail, but reading goes on so that every
                    // line gets checked.
                    err = err || ligneErr;
                }
                return !err;
            }
            catch (ControlerSrv.AnnulationImportException ex)
            {
                // Cancellation reports the file as failed without rethrowing; ControlerDSP then
                // treats it like any other failed file.
                return false;
            }
            catch (Exception e)
            {
                throw new AramisException(e, "ControleFichierDSP");
            }
            finally
            {
                // The reader is closed on every exit path, including the early return for a
                // skipped file.
                if (stream != null)
                    stream.Close();
            }

        }

        /// <summary>
        /// Ascending order on NumOrdre, used by List.Sort for the per-séjour order checks.
        /// </summary>
        private static int ComparaisonDSP(DSP dsp1, DSP dsp2)
        {
            return dsp1.NumOrdre.CompareTo(dsp2.NumOrdre);
        }

        /// <summary>
        /// Rebuilds the DSP table from scratch: drop and create, insert all rows in one call, then
        /// index. Any failure is wrapped in an AramisException.
        /// </summary>
        private void Enregistrer(List<DSP> lstParcoursPatient)
        {
            try
            {
                InitialisationTableDSP();


                List<Format> lstFormat = new List<Format>();
                foreach (DSP dsp in lstParcoursPatient)
                {
                    Format _formatNA = new Format();
                    // One parameter set per valid line; column names and types match the fields of
                    // the insertion query.
                    _formatNA.ChampFormat.Add(new ChampFormat("Finess", 0, 0, DbType.String, dsp.Finess, null));
                    _formatNA.ChampFormat.Add(new ChampFormat("IdSejour", 0, 0, DbType.String, dsp.IdSejour, null));
                    _formatNA.ChampFormat.Add(new ChampFormat("NumSequentiel", 0, 0, DbType.String, dsp.NumSequentiel, null));
                    _formatNA.ChampFormat.Add(new ChampFormat("Ordre", 0, 0, DbType.Int32, dsp.NumOrdre, null));
                    _formatNA.ChampFormat.Add(new ChampFormat("NBJouS", 0, 0, DbType.Int32, dsp.NbJouS, null));
                    _formatNA.ChampFormat.Add(new ChampFormat("SA", 0, 0, DbType.String, dsp.SA, null));

                    lstFormat.Add(_formatNA);
                }

                // A false result from the bulk insert is turned into an exception, so the index
                // step is never reached for a partial load.
                if (!Etat.BaseEtab.Insertion(RequeteMCO.INSERTION_DSP, lstFormat))
                    throw new Exception(string.Format(Message.ERREUR_INSERTION_TABLE, RequeteMCO.INSERTION_DSP));

                CreationIndexDSP();
            }
            catch (Exception e)
            {
                throw new AramisException(e, "Enregistrer");
            }
        }

        /// <summary>
        /// Drops an existing DSP table first, so each successful control replaces the previous data
        /// rather than adding to it.
        /// </summary>
        public void InitialisationTableDSP()
        {
            try
            {
                if (Etat.BaseEtab.VerificationTableExist(RequeteMCO.TABLE_DSP))
                    Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, RequeteMCO.TABLE_DSP));

                if (!Etat.BaseEtab.CreationNouvelleTable(RequeteMCO.CREATION_TABLE_DSP))
                    throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, RequeteMCO.TABLE_DSP));
            }
            catch (Exception eSql)
            {
                throw new AramisException(eSql, "CreationTableDSP");
            }
        }
        /// <summary>
        /// Builds the index only if the table exists; a failed index query is reported with the
        /// table-creation message and the index query text.
        /// </summary>
        public void CreationIndexDSP()
        {
            try
            {
                if (Etat.BaseEtab.VerificationTableExist(RequeteMCO.TABLE_DSP)
                    && !Etat.BaseEtab.ExecuterRequete(RequeteMCO.CREATION_INDEX_TABLE_DSP))
                    throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, RequeteMCO.CREATION_INDEX_TABLE_DSP));
            }
            catch (Exception eSql)
            {
                throw new AramisException(eSql, "CreationIndexDSP");
            }
        }


        /// <summary>
        /// Builds one query for séance counts per séjour, using RSS if that table exists, RSF if it
        /// exists, and a UNION of both when both exist.
        /// </summary>
        private Dictionary<string, DSP> RecupererTousSeancesControle()
        {
            try
            {
                string requete = string.Empty;
                if (Etat.BaseEtab.VerificationTableExist("RSS"))
                {
                    requete = string.Format(RequeteMCO.SELECT_DSP_SEANCE_PAR_IDSEJOUR, TRASrv.RecupererChampIdSejour(Etat.EtabEnCours.IdentSej));
                }
                if (Etat.BaseEtab.VerificationTableExist("RSF"))
                {
                    // For the RSF part, the séjour is identified by the invoice number when the
                    // establishment identifies stays by invoice, and otherwise by the internal
                    // number from tra.
                    string champ = (Etat.EtabEnCours.IdentSej == TypeIdentSejour.NumeroFacture) ? "rsf.NumFacture" : "tra.NumInterne";
                    if (requete == string.Empty)
                        requete = string.Format(RequeteMCO.SELECT_DSP_SEANCE_PAR_FACTURE, champ);
                    else
                        requete = requete + " UNION " + string.Format(RequeteMCO.SELECT_DSP_SEANCE_PAR_FACTURE, champ);
                }

                return TransformeEnListDSPControle(Etat.BaseEtab.Selection(requete));
            }
            catch (Exception e)
            {
                throw new AramisException(e, "RecupererTousSeancesControle");
            }
        }

        /// <summary>
        /// Stay durations come only from RSS; without that table the dictionary is empty, and the
        /// duration checks in ControlerDSP find nothing to compare.
        /// </summary>
        private Dictionary<string, DSP> RecupererTousDureeSejourControle()
        {
            try
            {
                if (Etat.BaseEtab.VerificationTableExist("RSS"))
                    return TransformeEnListDSPControle(Etat.BaseEtab.Selection(string.Format(RequeteMCO.SELECT_DSP_SEJOUR_PAR_IDSEJOUR, TRASrv.RecupererChampIdSejour(Etat.EtabEnCours.IdentSej))));
                else
                    return new Dictionary<string, DSP>();
            }
            catch (Exception e)
            {
                throw new AramisException(e, "RecupererTousDureeSejourControle");
            }
        }

        /// <summary>
        /// Expects columns in the order Finess, IdSejour, count, order. A null count becomes 0.
        /// Each "finess|idsejour" pair must appear once, because Dictionary.Add throws on a
        /// repeated key and that error is wrapped.
        /// </summary>
        private Dictionary<string, DSP> TransformeEnListDSPControle(List<List<object>> list)
        {
            Dictionary<string, DSP> lstdspSeance = new Dictionary<string, DSP>();
            try
            {
                foreach (List<object> dr in list)
                {
                    DSP dsp = new DSP();
                    dsp.Finess = Convert.ToString(dr[0]);
                    dsp.IdSejour = Convert.ToString(dr[1]);
                    dsp.NbJouS = dr[2].Equals(DBNull.Value) ? 0 : Convert.ToInt32(dr[2]);
                    dsp.NumOrdre = Convert.ToInt32(dr[3]);
                    lstdspSeance.Add(dsp.Finess + "|" + dsp.IdSejour, dsp);
                }
                return lstdspSeance;
            }
            catch (Exception e)
            {
                throw new AramisException(e, "TransformeEnListDSPControle");
            }
        }

        /// <summary>
        /// Returns DSP rows built from the UM data, or an empty list unless both the RSA-UM and RSS
        /// tables exist.
        /// </summary>
        public List<DSP> ExportDonneesUMSAC()
        {
            try
            {
                if (Etat.BaseEtab.VerificationTableExist(RequeteMCO.TABLE_RSA_UM)
                    && Etat.BaseEtab.VerificationTableExist(RequeteMCO.TABLE_RSS))
                    return TransformeEnListOptionUMSAC(Etat.BaseEtab.Selection(RequeteMCO.SELECT_EXPORT_UMSAC));
                else
                    return new List<DSP>();
            }
            catch (Exception e)
            {
                throw new AramisException(e, "ExportDonnees");
            }
        }

        /// <summary>
        /// Maps each row to a DSP and takes the SA from the SA attached to the row's Finess and UM.
        /// </summary>
        private List<DSP> TransformeEnListOptionUMSAC(List<List<object>> list)
        {
            List<DSP> lstOption = new List<DSP>();
            SaSrv _recupSaSrv = new SaSrv();
            try
            {
                foreach (List<object> dr in list)
                {
                    DSP dspOption = new DSP();
                    dspOption.Finess = Convert.ToString(dr[0]);
                    dspOption.NumSequentiel = Convert.ToString(dr[1]);
                    dspOption.NumOrdre = Convert.ToInt32(dr[2]);
                    dspOption.NbJouS = Convert.ToInt32(dr[3]);
                    dspOption.TypeAut = Convert.ToString(dr[4]).Trim();
                    dspOption.UM = Convert.ToString(dr[5]);
                    dspOption.SA = _recupSaSrv.RecupererSAParUM(dspOption.Finess, dspOption.UM, false).Numero;
                    lstOption.Add(dspOption);
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "TransformeEnListOptionUMSAC");
            }
            return lstOption;
        }

        /// <summary>
        /// Returns the stored DSP rows, or an empty list when the DSP table has not been created.
        /// </summary>
        public List<DSP> ExportDonneesDSP()
        {
            try
            {
                if (Etat.BaseEtab.VerificationTableExist(RequeteMCO.TABLE_DSP))
                    return TransformeEnListOptionDSP(Etat.BaseEtab.Selection(RequeteMCO.SELECT_EXPORT_DSP));
                else
                    return new List<DSP>();
            }
            catch (Exception e)
            {
                throw new AramisException(e, "ExportDonneesDSP");
            }
        }

        /// <summary>
        /// Maps stored rows with their SA as read from the table; TypeAut and UM are set to empty
        /// strings because the DSP table carries neither.
        /// </summary>
        private List<DSP> TransformeEnListOptionDSP(List<List<object>> list)
        {
            List<DSP> lstOption = new List<DSP>();
            try
            {
                SaSrv _recupSaSrv = new SaSrv();
                foreach (List<object> dr in list)
                {
                    DSP dspOption = new DSP();
                    dspOption.Finess = Convert.ToString(dr[0]);
                    dspOption.NumSequentiel = Convert.ToString(dr[1]);
                    dspOption.NumOrdre = Convert.ToInt32(dr[2]);
                    dspOption.NbJouS = Convert.ToInt32(dr[3]);
                    dspOption.SA = Convert.ToString(dr[4]);
                    dspOption.TypeAut = string.Empty;
                    dspOption.UM = string.Empty;
                    lstOption.Add(dspOption);
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "TransformeEnListOptionDSP");
            }
            return lstOption;
        }

    }
}
