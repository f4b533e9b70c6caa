/*
 * Checks a stay correspondence CSV, or a directory of them for multi-FINESS establishments, and
 * rebuilds the stay correspondence table from it. Each input line maps a PMSI stay number to an
 * internal stay number. ControleCorrespIdentSejour recreates the table and loads the known PMSI
 * stay identifiers from TRA. It then calls ControleFichierIdentSejour once per input file; that
 * method reads every line, logs errors into the shared _dsControl and fills _lstCorrespSejour and
 * _lstFinessFichier. The accepted rows are inserted, and database queries then report
 * establishments, stays and invoices that have no correspondence. On any error the table is
 * dropped; otherwise the internal numbers are written back into TRA.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data;

using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.Aramis.DOMAINE;

using static Quatevia.ENCC.AramisBase.SERVICE.Etat;


namespace Quatevia.ENCC.Aramis.Service
{
    /// <summary>
    /// Works through BaseEtab, EtabEnCours, Nbligne, GererMultiFichiers and AjouterErreurDsControl.
    /// The three fields below are shared state: ControleCorrespIdentSejour resets them and
    /// ControleFichierIdentSejour fills them.
    /// </summary>
    public class F00_IdentificationSejourSrv : FichierEntreeMCOSrv
    {

        /// <summary>
        /// Accepted rows, appended by ControleFichierIdentSejour across every controlled file, then
        /// inserted into the correspondence table and used to update TRA.
        /// </summary>
        protected List<CorrespSejour> _lstCorrespSejour = new List<CorrespSejour>();

        /// <summary>
        /// Known stays from TRA, keyed as "FINESS|stay number", for example
        /// "123456789|00000000000000012345"; the value gives the sequential number for a matched
        /// row.
        /// </summary>
        protected Dictionary<string, Quatevia.ENCC.Aramis.DOMAINE.RSS> _lstIdentifiantPMSI;

        /// <summary>
        /// Distinct FINESS values met in input lines that passed the field-count check, including
        /// lines rejected later; compared against the establishment's geographic FINESS list to
        /// raise F0-C09.
        /// </summary>
        protected List<string> _lstFinessFichier = new List<String>();

        /// <summary>
        /// Controle la table de correspondance des sejours ENCC2019 UNIQUEMENT
        /// LA TABLE TRA DOIT EXISTER !!! !!!
        /// </summary>
        /// <param name="nomFichierOURep"></param>
        /// <returns></returns>
        public AramisBase.SERVICE.dsControle ControleCorrespIdentSejour(string nomfichierOURep)
        {
            Boolean erreur = false;
            // Starts a fresh control result for this run, with the given path recorded as the file
            // under control.
            _idfichier = 0;
            _dsControl = new AramisBase.SERVICE.dsControle();
            _dsControl.FichierEnControl = new AramisBase.DOMAINE.FichierImport(_idfichier, nomfichierOURep);
            String nomFicDetailErreurs = "ErreurIdentSejour.csv";
            VerifierFichierDetailErreurOuvert(_nomRepFichiers + nomFicDetailErreurs);

            RepertoireVide(nomfichierOURep);
            RSSSrv rssSrv = new RSSSrv();
            RSF_Srv rsfSrv = new RSF_Srv();

            try
            {
                //Gérer la table de correspondance des Sejour (ENCC 2019 only)
                if (BaseEtab.VerificationTableExist(AramisBase.SERVICE.Requete.TABLE_CORRESP_SEJOUR))
                {
                    // An existing table from a previous run is dropped, so the table only ever
                    // holds the rows of this run; a failed drop or creation aborts through the
                    // generic catch below.
                    if (!BaseEtab.DropTable(
                                    string.Format(AramisBase.SERVICE.Requete.DROP_TABLE, AramisBase.SERVICE.Requete.TABLE_CORRESP_SEJOUR)))
                        throw new Exception(string.Format(AramisBase.SERVICE.Message.ERREUR_DROP_TABLE, AramisBase.SERVICE.Requete.TABLE_CORRESP_SEJOUR));
                }

                if (!BaseEtab.CreationNouvelleTable(
                                AramisBase.SERVICE.Requete.CREATION_TABLE_CORRESP_SEJOUR))
                    throw new Exception(string.Format(AramisBase.SERVICE.Message.ERREUR_CREATION_TABLE, AramisBase.SERVICE.Requete.TABLE_CORRESP_SEJOUR));

                // Resets the state that ControleFichierIdentSejour appends to, so repeated runs on
                // the same instance do not mix rows.
                _lstCorrespSejour = new List<CorrespSejour>();
                _lstFinessFichier = new List<string>();
                TRASrv traSrv = new TRASrv();
                _lstIdentifiantPMSI = new Dictionary<string, RSS>();
                // Accumulates the PMSI stay identifiers of every geographic establishment into one
                // dictionary; the per-file line checks depend on it, so it must be built before
                // any file is read.
                foreach (EtablissementGeo w_etabGeo in EtabEnCours.ListEtabGeo)
                {
                    traSrv.RecupererIdentifiant_Par_TypeIdSejour(ref _lstIdentifiantPMSI, w_etabGeo,
                        TypeIdentSejour.NumeroSejourPmsi);
                }

                long debutboucle = long.MaxValue;
                long finboucle = 0;
                Nbligne = 0;
                // For a multi-FINESS establishment the path is a directory and each file in it is
                // controlled. GererMultiFichiers is true only when it holds more than one file,
                // which lets a file with a bad delimiter on its first line be skipped rather than
                // controlled.
                if (EtabEnCours.EstMultiFiness)
                {
                    DirectoryInfo infodir = new DirectoryInfo(nomfichierOURep);
                    GererMultiFichiers = infodir.GetFiles().Length > 1;
                    foreach (FileInfo fichier in infodir.GetFiles())
                    {
                        // A file that returns false marks the whole run as failed, but the
                        // remaining files are still controlled so that all their errors are
                        // reported.
                        if (ControleFichierIdentSejour(fichier.FullName))
                        {
                            debutboucle = ++Nbligne < debutboucle ? Nbligne : debutboucle;
                            finboucle = Nbligne-- > finboucle ? Nbligne : finboucle;
                        }
                        else
                        {
                            erreur = true;
                        }
                    }
                }
                else
                {
                    // Forcer GererMulitfichiers false car on accepte un seul fichier pour le controle de correspondance, le spécifique MF étant que les FINESS doivent
                    // correspondre aux finess de l'établissement
                    GererMultiFichiers = false;
                    // For a single-FINESS establishment the path is a single file.
                    erreur = !ControleFichierIdentSejour(nomfichierOURep);
                }
                Majligneenrreur(debutboucle, finboucle);

                //Enregister la table de correspondance des Sejour (ENCC 2019 only)
                NomFichierImportEnCours = null;
                // Rows are inserted before the checks below because those checks query the
                // correspondence table in the database.
                EnregisrerCorrespSejour(_lstCorrespSejour);


                // Errors not tied to an input line get line numbers -1, -2 and so on; the counter
                // restarts at 0 for each check group below.
                int numerroligne = 0;
                foreach (EtablissementGeo etab in EtabEnCours.ListEtabGeo)
                {
                    // A geographic FINESS of the establishment that no input line supplied raises
                    // F0-C09 with that FINESS as its value.
                    if (!_lstFinessFichier.Contains(etab.FinessGeo)) {
                        numerroligne--;
                        erreur = true;

                        AjouterErreurDsControl(ref _dsControl, "F0-C09", Controle.LIB_F0_C09, etab.FinessGeo, true, numerroligne);
                    }
                }

                //Controle Table Correspondance - Existence Table CORRESP_SEJOUR + Enregistrement TRA
                numerroligne = 0;
                foreach (EtablissementGeo etab in EtabEnCours.ListEtabGeo)
                {
                    //Controler dans la table CORRESP_SEJOUR, les CC4 sans corresp(SejourPmsi -> SejInterne) vs : TABLE RSS !!!!!!!!!!!!!
                    Format format = new Format();
                    // Restricts each query to one establishment's FINESS.
                    format.ChampFormat.Add(new ChampFormat("Finess", 0, 0, DbType.String, etab.FinessGeo));

                    // Dialysis establishments without stays are checked against invoices, all
                    // others against stays; each returned row is one missing correspondence,
                    // reported with its second column.
                    if (etab.EstDialyseSansSejour)
                    {
                        List<List<Object>> lstRetourSelect = BaseEtab.Selection(
                                                    RequeteMCO.SELECT_CORRESP_FACTURE_ABSENT_CORRESP, format);

                        foreach (List<Object> lstObjet in lstRetourSelect)
                        {
                            numerroligne--;
                            erreur = true;

                            AjouterErreurDsControl(ref _dsControl, "F0-C02", Controle.LIB_F0_C02_FACTURE,
                                                    etab.FinessGeo + " - " + lstObjet[1].ToString(), true, numerroligne);
                        }
                    }
                    else
                    {
                        List<List<Object>> lstRetourSelect = BaseEtab.Selection(
                                                    RequeteMCO.SELECT_CORRESP_SEJOUR_ABSENT_CORRESP, format);

                        foreach (List<Object> lstObjet in lstRetourSelect)
                        {
                            numerroligne--;
                            erreur = true;

                            AjouterErreurDsControl(ref _dsControl, "F0-C02", Controle.LIB_F0_C02,
                                                    etab.FinessGeo + " - " + lstObjet[1].ToString(), true, numerroligne);
                        }
                    }
                }


                // Rechercher les CC4 non trouvés dans la table de correspondance des NumSejoursPMSI
                numerroligne = 0;
                // This query takes no FINESS parameter and covers every establishment at once;
                // each row's first two columns form the reported value.
                List<List<Object>> lstRetourSelectCorrespNumSejourPMSI = BaseEtab.Selection(
                                            AramisBase.SERVICE.Requete.SELECT_CC4_NUMSEJ_PMSI);

                foreach (List<Object> lstObjetPMSI in lstRetourSelectCorrespNumSejourPMSI)
                {
                    numerroligne--;
                    erreur = true;

                    AjouterErreurDsControl(ref _dsControl, "F0-C05", Controle.LIB_F0_C05,
                                            lstObjetPMSI[0].ToString() + " - " + lstObjetPMSI[1].ToString(), true, numerroligne);
                }

                // Rechercher les CC4 non trouvés dans la table de correspondance des NumInterne
                List<List<Object>> lstRetourSelectCorrespNumInterne = BaseEtab.Selection(
                                            AramisBase.SERVICE.Requete.SELECT_CC4_NUMSEJ_INTERNE);

                // The counter is not reset after F0-C05, so F0-C06 line numbers continue below
                // those of F0-C05.
                foreach (List<Object> lstObjetInterne in lstRetourSelectCorrespNumInterne)
                {
                    numerroligne--;
                    erreur = true;

                    AjouterErreurDsControl(ref _dsControl, "F0-C06", Controle.LIB_F0_C06,
                                            lstObjetInterne[0].ToString() + " - " + lstObjetInterne[1].ToString(), true, numerroligne);
                }


                // When any check failed, the correspondence table is dropped, so it only remains
                // after a run with no error at all; only an error-free run updates TRA with the
                // internal numbers and sequential numbers collected in _lstCorrespSejour.
                if (erreur)
                {
                    if (BaseEtab.VerificationTableExist(AramisBase.SERVICE.Requete.TABLE_CORRESP_SEJOUR))
                    {
                        if (!BaseEtab.DropTable(
                                        string.Format(AramisBase.SERVICE.Requete.DROP_TABLE, AramisBase.SERVICE.Requete.TABLE_CORRESP_SEJOUR)))
                            throw new Exception("Problème suppression table CORRESP_SEJOUR");
                    }
                }
                else
                {
                    //Update Table TRA - NumSejourInterne + NumSequentielPMSI
                    traSrv.MiseAjourNumSejourInterneAramis(_lstCorrespSejour);
                }
            }
            catch (AramisBase.SERVICE.ControlerSrv.AnnulationImportException ex)
            {
                // A cancelled import is not rethrown: the run is marked failed and _dsControl is
                // still returned. Because the drop above is skipped, a table created earlier in
                // this run stays in place.
                erreur = true;
            }
            catch (Exception ex)
            {
                erreur = true;
                // Any other failure is wrapped and rethrown, but the finally block still records
                // the control result first.
                throw new AramisBase.Common.AramisException(ex, "ControleCorrespIdentSejour");
            }
            finally
            {
                // Saves the control result and error detail under the error-file name on every
                // exit path, using the total count of non-blank lines read.
                EnregistrerDsControl(_dsControl, erreur, Nbligne, nomFicDetailErreurs);
            }

            return _dsControl;
        }


        /// <summary>
        /// Controls one correspondence file line by line and returns false if any line was
        /// rejected. Each line must have three fields, FINESS;PMSI stay;internal stay;
        /// single-FINESS establishments may also use two fields, PMSI stay;internal stay, with the
        /// establishment's FINESS implied. Errors go to _dsControl with the physical line number.
        /// Valid rows are appended to _lstCorrespSejour.
        /// </summary>
        private Boolean ControleFichierIdentSejour(string fichierCtrl)
        {
            StreamReader srCtlFile = null;

            Boolean erreurFichier = false;
            // Set per line by any check that rejects it; a CG001 delimiter error alone does not
            // set it.
            Boolean ligneCorrespSejourRejetee = false;

            // Field positions for the three-field layout; the PMSI and internal positions shift
            // down by one for two-field lines.
            int longueurCorrespSejour = 3;
            int champFinessCorrespSejour = 0;
            int champNumSejourPmsiCorrespSejour = 1;
            int champNumSejourInterneCorrespSejour = 2;

            String strLigne = null;
            // Counts physical lines, blank ones included, so reported numbers match the file.
            // Nbligne counts only non-blank lines and keeps growing across files.
            int numerrtoligne = 0;

            #region "Controle Fichier Correspondance" - "F0-C01 à F0-C04"

            try
            {
                srCtlFile = new StreamReader(fichierCtrl);
                NomFichierImportEnCours = new FileInfo(fichierCtrl);

                while ((strLigne = srCtlFile.ReadLine()) != null)
                {
                    numerrtoligne++;
                    ligneCorrespSejourRejetee = false;

                    if (!string.IsNullOrEmpty(strLigne.Trim()))
                    {
                        // The count of non-blank lines also drives the error-file summary written
                        // by ControleCorrespIdentSejour.
                        Nbligne++;

                        if (!controledelimiteur(strLigne))
                        {
                            // With several files, a delimiter error on the very first line skips
                            // the whole file: it is reported once with line -1 and the file name,
                            // and returns true, so it does not fail the run. In every other case
                            // the line is still processed after the CG001 error.
                            if (numerrtoligne == 1 && GererMultiFichiers)
                            {
                                AjouterErreurDsControl(ref _dsControl, "CG001",
                                                       AramisBase.SERVICE.Controle.LIB_CG001
                                                       + " - Fichier non traité "
                                                       + NomFichierImportEnCours.Name,
                                                       strLigne, true, -1);
                                return true;
                            }
                            AjouterErreurDsControl(ref _dsControl, "CG001",
                                                   AramisBase.SERVICE.Controle.LIB_CG001, strLigne, true, numerrtoligne);
                        }

                        String[] strLigneTab = strLigne.Split(';');

                        // Multi-FINESS establishments need exactly three fields; others accept
                        // three or two. For example, "A;B" is accepted only when the establishment
                        // is single-FINESS, while "A;B;C;D" is always rejected with CG002.
                        if ((EtabEnCours.EstMultiFiness && strLigneTab.Length != longueurCorrespSejour) ||
                        (!EtabEnCours.EstMultiFiness && strLigneTab.Length != longueurCorrespSejour && strLigneTab.Length != longueurCorrespSejour - 1))
                        {
                            AjouterErreurDsControl(ref _dsControl, "CG002",
                                                   AramisBase.SERVICE.Controle.LIB_CG002, strLigne, true, numerrtoligne);
                            ligneCorrespSejourRejetee = true;
                        }

                        // The indexes are set again for every line, so a two-field line does not
                        // affect the next three-field line.
                        if (!EtabEnCours.EstMultiFiness && strLigneTab.Length == longueurCorrespSejour - 1)
                        {
                            champNumSejourPmsiCorrespSejour = 0;
                            champNumSejourInterneCorrespSejour = 1;
                        }
                        else
                        {
                            champNumSejourPmsiCorrespSejour = 1;
                            champNumSejourInterneCorrespSejour = 2;
                        }

                        if (!ligneCorrespSejourRejetee)
                        {
                            AramisBase.SERVICE.Utils.TransformationParametre(ref strLigneTab, ref strLigne);

                            // A row is added to _lstCorrespSejour only when Finess, NumSejourPmsi
                            // and NumSejourInterne are all non-empty after the checks, so lines
                            // whose PMSI or internal number failed are left out.
                            CorrespSejour w_correspSejour = new CorrespSejour();

                            // Only three-field lines carry their own FINESS to check. A CG008
                            // rejection does not stop the field checks below, so one line can
                            // report several errors.
                            if (strLigneTab.Length == longueurCorrespSejour &&
                                !EtabEnCours.EstFinessGere(strLigneTab[champFinessCorrespSejour]))
                            {
                                AjouterErreurDsControl(ref _dsControl, "CG008",
                                               AramisBase.SERVICE.Controle.LIB_CG008, strLigne, true, numerrtoligne);
                                ligneCorrespSejourRejetee = true;
                            }

                            // Two-field lines take the establishment's own FINESS; this value is
                            // also recorded for the F0-C09 check whatever the later checks decide.
                            string finess = EtabEnCours.FINESS;
                            if (strLigneTab.Length == longueurCorrespSejour)
                            {
                                finess = strLigneTab[champFinessCorrespSejour];
                            }
                                w_correspSejour.Finess = finess;
                                if (!_lstFinessFichier.Contains(finess))
                                {
                                    _lstFinessFichier.Add(finess);
                                }
                            

                            // PMSI number checks run in order: empty gives CG006, with dialysis
                            // wording when the establishment has dialysis without stays; a size
                            // failure gives F0-C07; then a lookup in the TRA identifiers.
                            if (!controlChampNonNull(strLigneTab[champNumSejourPmsiCorrespSejour]))
                            {
                                if (EtabEnCours.AvecEtabDialyseSansSejour)
                                {
                                    AjouterErreurDsControl(ref _dsControl, "CG006",
                                                           AramisBase.SERVICE.Controle.LIB_CG006_DIALYSE,
                                                           strLigne, true, numerrtoligne);
                                }
                                else
                                {
                                    AjouterErreurDsControl(ref _dsControl, "CG006",
                                                           AramisBase.SERVICE.Controle.LIB_CG006, strLigne, true, numerrtoligne);
                                }
                                ligneCorrespSejourRejetee = true;
                            }
                            else if (!controleTaille(strLigneTab[champNumSejourPmsiCorrespSejour]))
                            {
                                AjouterErreurDsControl(ref _dsControl, "F0-C07",
                                                           Controle.LIB_F0_C07, strLigne, true, numerrtoligne);
                                ligneCorrespSejourRejetee = true;
                            }
                            else if (!_lstIdentifiantPMSI.ContainsKey(finess +
                                                    "|" + strLigneTab[champNumSejourPmsiCorrespSejour].ToUpper()))
                            {
                                if (!_lstIdentifiantPMSI.ContainsKey(finess +
                                                    "|" + strLigneTab[champNumSejourPmsiCorrespSejour].ToUpper().PadLeft(20, '0')))
                                {
                                    if (EtabEnCours.AvecEtabDialyseSansSejour)
                                    {
                                        AjouterErreurDsControl(ref _dsControl, "CG007",
                                                               AramisBase.SERVICE.Controle.LIB_CG007_DIALYSE,
                                                               strLigne, true, numerrtoligne);
                                    }
                                    else
                                    {
                                        AjouterErreurDsControl(ref _dsControl, "CG007",
                                                               AramisBase.SERVICE.Controle.LIB_CG007, strLigne, true, numerrtoligne);
                                    }
                                    ligneCorrespSejourRejetee = true;
                                }
                                else
                                {
                                    // On a padded match the padded form is stored, so the row
                                    // matches the TRA key exactly.
                                    w_correspSejour.NumSejourPmsi = strLigneTab[champNumSejourPmsiCorrespSejour].ToUpper().PadLeft(20, '0');
                                    w_correspSejour.NumSequentiel = _lstIdentifiantPMSI[finess + "|" +
                                                                                       strLigneTab[champNumSejourPmsiCorrespSejour].ToUpper().PadLeft(20, '0')].NumSequentiel;
                                }

                            }
                            else
                            {
                                // On a direct match the trimmed, upper-cased value is stored, and
                                // the sequential number is read under that key.
                                w_correspSejour.NumSejourPmsi =
                                strLigneTab[champNumSejourPmsiCorrespSejour].Trim().ToUpper();

                                w_correspSejour.NumSequentiel =
                                       _lstIdentifiantPMSI[ finess + "|" +
                                       strLigneTab[champNumSejourPmsiCorrespSejour].Trim().ToUpper()].NumSequentiel;
                            }

                            // Internal number checks: empty gives F0-C04, a size failure gives
                            // F0-C08; otherwise the trimmed, upper-cased value is kept.
                            if (!controlChampNonNull(strLigneTab[champNumSejourInterneCorrespSejour]))
                            {
                                AjouterErreurDsControl(ref _dsControl, "F0-C04",
                                                           Controle.LIB_F0_C04, strLigne, true, numerrtoligne);
                                ligneCorrespSejourRejetee = true;
                            }
                            else if (!controleTaille(strLigneTab[champNumSejourInterneCorrespSejour]))
                            {
                                AjouterErreurDsControl(ref _dsControl, "F0-C08",
                                                           Controle.LIB_F0_C08, strLigne, true, numerrtoligne);
                                ligneCorrespSejourRejetee = true;
                            }
                            else
                            {
                                w_correspSejour.NumSejourInterne =
                                strLigneTab[champNumSejourInterneCorrespSejour].Trim().ToUpper();
                            }


                            //Enregister la correspondance des Sejour (ENCC 2019 only)
                            if (!String.IsNullOrEmpty(w_correspSejour.Finess) && !String.IsNullOrEmpty(w_correspSejour.NumSejourPmsi) && !String.IsNullOrEmpty(w_correspSejour.NumSejourInterne))
                                _lstCorrespSejour.Add(w_correspSejour);
                        }

                        // One rejected line makes the whole file fail, but reading continues so
                        // that every line's errors are reported.
                        erreurFichier = erreurFichier || ligneCorrespSejourRejetee;

                    }
                }

                return !erreurFichier;
            }
            catch (AramisBase.SERVICE.ControlerSrv.AnnulationImportException ex)
            {
                // A cancelled import ends this file as failed without rethrowing.
                return false;
            }
            catch (Exception ex)
            {
                throw new AramisBase.Common.AramisException(ex, "ControleFichierIdentSejour");
            }
            finally
            {
                // The reader is closed on every exit path, including the early return for a
                // skipped file.
                if (srCtlFile != null) srCtlFile.Close();
            }

            #endregion
        }


        /// <summary>
        /// Inserts the collected rows into the correspondence table in one Insertion call, one
        /// parameter set per row, in list order. A false result is turned into an exception and
        /// wrapped.
        /// </summary>
        private void EnregisrerCorrespSejour(List<CorrespSejour> lstCorrespSejour)
        {
            try
            {
                List<Format> listFormat = new List<Format>();

                foreach (CorrespSejour correspSejour in lstCorrespSejour)
                {
                    Format format = new Format();
                    format.ChampFormat.Add(new ChampFormat("Finess", 0, 0, DbType.String, correspSejour.Finess));
                    format.ChampFormat.Add(new ChampFormat("NumSejourPmsi", 0, 0, DbType.String, correspSejour.NumSejourPmsi));
                    format.ChampFormat.Add(new ChampFormat("NumSejourInterne", 0, 0, DbType.String, correspSejour.NumSejourInterne));

                    listFormat.Add(format);
                }

                //INSERTION Table CORRESP_SEJOUR
                if (!BaseEtab.Insertion(AramisBase.SERVICE.Requete.INSERTION_CORRESP_SEJOUR, listFormat))
                    throw new Exception("Problème insertion CORRESP_SEJOUR");
            }
            catch (Exception ex)
            {
                throw new AramisBase.Common.AramisException(ex, "EnregisrerCorrespSejour");
            }
        }

    }
}
