/*
 * Checks the file that maps each UM to a SAC and, when nothing blocking is found, stores that
 * mapping in the base. ControleUMSAC first loads the reference lists: the UMs from the RSS data,
 * the TypeSA.Sejour SAs, and the SAMT subset from ListeSAMTAutorise. It then runs
 * ControlerFichierUMSA on one file, or on every file of a directory for a multi-FINESS
 * establishment. Each line check fills the shared lists _lstum_fic, _lstsac_fic and
 * _listeUMSAFichier, which the cross-checks afterwards compare with the reference lists.
 * ControleSaisieManuelle runs the same cross-checks on a list entered by hand instead of a file,
 * and both paths record their errors in _dsControl under the name ErreurUMSac.csv.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.IHM;

namespace Quatevia.ENCC.Aramis.Service
{
    public class F01_CorrespondanceUMSACSrv: FichierEntreeMCOSrv
    {
        /// <summary>
        /// Per-run state, reset by ControleUMSAC before any file is read: _lstum_fic gets
        /// "FINESS|UM" keys from the file lines, _lstsac_fic gets the raw SAC values, and
        /// _lstUM_totRSS holds the UMs found in the RSS data.
        /// </summary>
        List<string> _lstum_fic, _lstsac_fic, _lstUM_totRSS;
        /// <summary>
        /// Reference lists loaded before the files are read; the per-line prefix check in
        /// ControlerFichierUMSA reads both, so it needs them set first.
        /// </summary>
        List<SA> _lstSAC_Autorise, _lstSAMT_Autorise;
        /// <summary>
        /// One SA per line that passes the delimiter and field-count checks; written to the base by
        /// MAJUmSAC only when the whole run has nothing blocking.
        /// </summary>
        List<SA> _listeUMSAFichier = new List<SA>();

        public F01_CorrespondanceUMSACSrv()
        {
            // Identifier passed to FichierImport for this input.
            _idfichier = 1; 
        }

        /// <summary>
        /// Keeps the UM-type SAs whose Numero starts with 9331, 9332 or 93291 and drops the rest;
        /// if none match, the F1-C09 checks report nothing and the SAMT fallback in the line check
        /// accepts no SAC.
        /// </summary>
        public List<SA> ListeSAMTAutorise()
        {
            List<SA> SaMt = new SaSrv().RecupererSAParType(TypeSA.UM);

            List<SA> SaMtAut = new List<SA>();
            foreach (SA sa in SaMt)
            {
                if (sa.Numero.StartsWith("9331") || sa.Numero.StartsWith("9332") || sa.Numero.StartsWith("93291"))
                {
                    SaMtAut.Add(sa);
                }
            }

            return SaMtAut;
        }

        /// <summary>
        /// Returns the filled dsControle; the run is blocking when any file fails its line checks,
        /// when an RSS UM or a stay SAC is missing from the file, or on cancel, while a missing
        /// SAMT is only reported.
        /// </summary>
        public dsControle ControleUMSAC(string nomfichierOURep)
        {
            bool bControleBloquant = false;
            _dsControl = new dsControle();
            _dsControl.FichierEnControl = new FichierImport(Idfichier, nomfichierOURep);

            string nom__fichierErr = "ErreurUMSac.csv";
            VerifierFichierDetailErreurOuvert(_nomRepFichiers + nom__fichierErr);
            // Throws an info exception when the path is not an existing file and names a directory
            // with no files, before any list is built.
            RepertoireVide(nomfichierOURep);

            try
            {
                bool bErreurFonctionnelle = false;
                _lstum_fic = new List<string>();
                _lstsac_fic = new List<string>();

                _listeUMSAFichier = new List<SA>();
                RSSSrv rssSrv = new RSSSrv();
                // These strings are later compared by exact match with the "FINESS|UM" keys built
                // from the file, so only values in that same form can be found.
                _lstUM_totRSS = rssSrv.RecupererUM_String();

                SaSrv sacSrv = new SaSrv();
                _lstSAC_Autorise = sacSrv.RecupererSAParType(TypeSA.Sejour);

                _lstSAMT_Autorise = ListeSAMTAutorise();

                // Nbligne counts lines over all files checked in this run and is passed to
                // EnregistrerDsControl at the end.
                this.Nbligne = 0;

                if (Etat.EtabEnCours.EstMultiFiness)
                {
                    // Si on a plusieurs fichiers,alors on prendra une autre codification d'erreur
                    GererMultiFichiers = new DirectoryInfo(nomfichierOURep).GetFiles().Length > 1;

                    // Every file is checked even after one fails, so errors from all files are
                    // collected; one failing file is enough to make the run blocking.
                    foreach (FileInfo fInfo in new DirectoryInfo(nomfichierOURep).GetFiles())
                    {
                        if (!ControlerFichierUMSA(fInfo.FullName))
                        {
                            bControleBloquant = true;
                        }

                    }
                }
                else
                {
                    GererMultiFichiers = false;
                    // Here the path is the file itself.
                    bControleBloquant = !ControlerFichierUMSA(nomfichierOURep);
                }
                this.NomFichierImportEnCours = null;

                // Cross-check errors get negative, descending numbers instead of file line
                // numbers: the first missing UM gets -1 and the second -2, and the later loops
                // restart from -1, so their first error gets -2.
                int numeroligne = 0;


                foreach (string um_rss in _lstUM_totRSS)
                {
                    // Exact match, so a UM present in the RSS data but under a different FINESS in
                    // the file is reported as missing.
                    if (!_lstum_fic.Contains(um_rss))
                    {
                        numeroligne--;
                        AjouterErreurDsControl(ref _dsControl, "F1-C05", Controle.LIB_F1_C05, um_rss, true, numeroligne);
                        bErreurFonctionnelle = true;
                    }
                }

                numeroligne = -1;

                foreach (SA sac_rss in _lstSAC_Autorise)
                {
                    // Exact match on Numero, while the line check accepts a file SAC by prefix: an
                    // allowed SAC 12 counts as missing here unless the file holds exactly 12.
                    if (!_lstsac_fic.Contains(sac_rss.Numero))
                    {
                        numeroligne--;
                        AjouterErreurDsControl(ref _dsControl, "F1-C07", Controle.LIB_F1_C07, sac_rss.Numero, true, numeroligne);
                        bErreurFonctionnelle = true;
                    }
                }

                numeroligne = -1;

                foreach (SA sac_rss in _lstSAMT_Autorise)
                {
                    if (!_lstsac_fic.Contains(sac_rss.Numero))
                    {
                        numeroligne--;
                        // Passes false and leaves bErreurFonctionnelle alone, so a missing SAMT is
                        // reported but never blocks the run.
                        AjouterErreurDsControl(ref _dsControl, "F1-C09", Controle.LIB_F1_C09, sac_rss.Numero, false, numeroligne);
                    }
                }

                // Blocking if any file failed its line checks or any F1-C05 or F1-C07 error was
                // added.
                bControleBloquant |= bErreurFonctionnelle;

                // The mapping collected from the files is written only when nothing blocking was
                // found.
                if (!bControleBloquant)
                    sacSrv.MAJUmSAC(_listeUMSAFichier);
            }
            catch (ControlerSrv.AnnulationImportException ) 
            {
                // A cancel makes the run blocking without rethrowing, so the finally block still
                // records the errors and _dsControl is returned.
                bControleBloquant = true;
            }
            catch (Exception e)
            {
                bControleBloquant = true;
                throw new AramisException(e, "ControleUMSAC");
            }
            finally
            {
                // Runs on success, cancel and failure alike: the errors are recorded with the
                // blocking flag, then the import step state is refreshed.
                EnregistrerDsControl(_dsControl, bControleBloquant, this.Nbligne, nom__fichierErr);
                ValiderEtapFichier();
            }

            return _dsControl;
        }

        /// <summary>
        /// Checks one file line by line and fills the shared lists; returns false if any line had a
        /// blocking error or the import was cancelled, and true when the file is skipped in
        /// multi-file mode because of a bad first line.
        /// </summary>
        private bool ControlerFichierUMSA(string fichierCtrl)
        {
            StreamReader monStreamReader = null;
            bool bErreur = false, bBloquant = false;
            const int _nbchamp = 3;
            // Field positions for a three-field line FINESS;UM;SAC; a two-field line moves UM and
            // SAC down by one.
            int iIndFinessSej = 0, iIndUM = 1, iIndSej = 2, iNum = 0;
            string myLigne = null;

            try
            {
                monStreamReader = new StreamReader(fichierCtrl);
                this.NomFichierImportEnCours = new FileInfo(fichierCtrl);
                while ((myLigne = monStreamReader.ReadLine()) != null)
                {
                    // Nbligne keeps counting across files, while iNum restarts at 1 for each file
                    // and is the line number put on errors; blank lines count in both.
                    this.Nbligne++;
                    iNum++;
                    bBloquant = false; //Init erreur bool

                    if (!String.IsNullOrEmpty(myLigne.Trim()))
                    {
                        if (!controledelimiteur(myLigne))
                        {
                            // In multi-file mode, a bad delimiter on a file's first line skips the
                            // whole file with a non-blocking CG001 and counts it as passed.
                            if (iNum == 1 && GererMultiFichiers)
                            {
                                AjouterErreurDsControl(ref _dsControl, "CG001", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG001 + " - Fichier non traité " + NomFichierImportEnCours.Name, myLigne, false, -1);
                                return true;
                            }

                            // Anywhere else, a bad delimiter is blocking and the line is skipped.
                            AjouterErreurDsControl(ref _dsControl, "CG001", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG001, myLigne, true, iNum);
                            bErreur = true;
                            continue;
                        }

                        string[] arrayStr = myLigne.Split(';');

                        // Multi-FINESS needs exactly 3 fields, otherwise 3 or 2 are accepted:
                        // "A;B" passes for a single establishment but gets CG002 for multi-FINESS,
                        // and "A;B;C;D" fails in both cases.
                        if (Etat.EtabEnCours.EstMultiFiness && arrayStr.Length != _nbchamp ||
                            !Etat.EtabEnCours.EstMultiFiness && arrayStr.Length != _nbchamp && arrayStr.Length != _nbchamp - 1)
                        {
                            AjouterErreurDsControl(ref _dsControl, "CG002", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG002, myLigne, true, iNum);
                            bBloquant = true;
                        }

                        if (!Etat.EtabEnCours.EstMultiFiness && arrayStr.Length == _nbchamp - 1)
                        {
                            iIndUM = 0;
                            iIndSej = 1;
                        }
                        else
                        {
                            iIndUM = 1;
                            iIndSej = 2;
                        }

                        // A line with a field-count error gets no further check and adds nothing
                        // to the lists.
                        if (!bBloquant)
                        {
                            Utils.TransformationParametre(ref arrayStr, ref myLigne);
                            
                            // FINESS is only checked when the line carries one, that is with 3
                            // fields.
                            if (arrayStr.Length == _nbchamp && !Etat.EtabEnCours.EstFinessGere(arrayStr[iIndFinessSej]))
                            {
                                AjouterErreurDsControl(ref _dsControl, "CG008", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG008, myLigne, true, iNum);
                                bBloquant = true;
                            }
                            // A two-field line takes the current establishment's FINESS for its
                            // key and its SA.
                            string strFiness = Etat.EtabEnCours.FINESS;
                            if(arrayStr.Length == _nbchamp)
                               strFiness = arrayStr[iIndFinessSej];

                            if (!controlChampNonNull(arrayStr[iIndUM]))
                            {
                                AjouterErreurDsControl(ref _dsControl, "F1-C01", Controle.LIB_F1_C01, myLigne, true, iNum);
                                bBloquant = true;
                            }
                            if (!controlChampNonNull(arrayStr[iIndSej]))
                            {
                                AjouterErreurDsControl(ref _dsControl, "F1-C02", Controle.LIB_F1_C02, myLigne, true, iNum);
                                bBloquant = true;
                            }

                            // The key is added even when it is already present, so every repeat of
                            // the same FINESS and UM is reported.
                            if (_lstum_fic.Contains(strFiness + "|" + arrayStr[iIndUM]))
                            {
                                AjouterErreurDsControl(ref _dsControl, "F1-C03", Controle.LIB_F1_C03, myLigne, true, iNum); 
                                bBloquant = true;
                            }
                            _lstum_fic.Add(strFiness + "|" + arrayStr[iIndUM]);

                            //Contrôle numéro de'UM dans base/////////////////////////////////
                            Format objFormat1 = new Format();

                            objFormat1.ChampFormat.Add(new ChampFormat("Finess", 0, 0, DbType.String, strFiness, null));
                            objFormat1.ChampFormat.Add(new ChampFormat("UM", 0, 0, DbType.String, arrayStr[iIndUM], null));

                            // Skipped for an empty UM, which has already got F1-C01.
                            if (controlChampNonNull(arrayStr[iIndUM]) && Etat.BaseEtab.SelectionCount(RequeteMCO.SELECT_UM_PARNUM, objFormat1) == 0)
                            {
                                AjouterErreurDsControl(ref _dsControl, "F1-C04", Controle.LIB_F1_C04, myLigne, true, iNum);
                                bBloquant = true;
                            }

                            //Contrôle SAC dans base/////////////////////////////////
                            if (controlChampNonNull(arrayStr[iIndSej]))
                            {
                                Format objFormat2 = new Format();
                                objFormat2.ChampFormat.Add(new ChampFormat("Numero", 0, 0, DbType.String, arrayStr[iIndSej], null));

                                // The SAC must exist in the base before its prefix is checked.
                                if (Etat.BaseEtab.SelectionCount(RequeteMCO.SELECT_SAC, objFormat2) == 0)
                                {
                                    AjouterErreurDsControl(ref _dsControl, "F1-C06", Controle.LIB_F1_C06, myLigne, true, iNum);
                                    bBloquant = true;
                                }
                                else
                                {
                                    // Prefix match: a file SAC 1234 is accepted when an allowed
                                    // stay SA has Numero 12.
                                    bool bSACCorrect = false;
                                    if (_lstSAC_Autorise.Count > 0)
                                    {
                                        foreach (SA sa in _lstSAC_Autorise)
                                        {
                                            if (arrayStr[iIndSej].StartsWith(sa.Numero))
                                            {
                                                bSACCorrect = true;
                                                break;
                                            }
                                        }
                                    }

                                    if (!bSACCorrect)
                                    {
                                        bool bSaMT = false;
                                        if (_lstSAMT_Autorise.Count > 0)
                                        {
                                            foreach (SA sa in _lstSAMT_Autorise)
                                            {
                                                if (arrayStr[iIndSej].StartsWith(sa.Numero))
                                                {
                                                    bSaMT = true;
                                                    break;
                                                }
                                            }
                                        }

                                        // No allowed stay SA and no SAMT is a prefix of the SAC,
                                        // so the line is refused.
                                        if (!bSaMT)
                                        {
                                            AjouterErreurDsControl(ref _dsControl, "F1-C10", Controle.LIB_F1_C10, myLigne, true, iNum);
                                            bBloquant = true;
                                        }
                                    }
                                }
                            }

                            // Added whatever the checks above found, so a line with F1-C01 to
                            // F1-C10 errors still feeds the cross-checks and _listeUMSAFichier;
                            // the run-wide blocking flag keeps such data out of the base.
                            _lstsac_fic.Add(arrayStr[iIndSej]);

                            //ENRECOISTREMENT EN BASE
                            //SAC
                            //UM sur le SA
                            _listeUMSAFichier.Add(new SA(arrayStr[iIndSej],
                                                         arrayStr[iIndUM],
                                                         strFiness));
                        }

                        // Pour indiquer qu'il y a eu au moins une erreur dans le fichier
                        bErreur |= bBloquant;
                    }
                }

                // True only if no line in this file set bBloquant or hit a blocking CG001.
                return !bErreur;
            }
            catch (ControlerSrv.AnnulationImportException )
            {
                // A cancel returns false without rethrowing; the caller's finally block still
                // runs.
                return false;
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "ControleFichierUMSA");
            }
            finally
            {
                if (monStreamReader != null)
                    monStreamReader.Close();
            }
        }



        /// <summary>
        /// Runs the list checks on SAs entered by hand: a blank Numero gives a blocking F1-C02, a
        /// stay SA missing from the list a blocking F1-C07, and a missing SAMT a non-blocking
        /// F1-C09; nothing is written to the base and the step state is not refreshed here.
        /// </summary>
        public dsControle ControleSaisieManuelle(List<SA> lstSACControle)
        {
            this._dsControl = new dsControle();

            StreamReader monStreamReader = null;
            bool bErreur = false;
            _dsControl.FichierEnControl = new FichierImport(_idfichier, _nomfichier);

            try
            {
                SaSrv sacSrv = new SaSrv();
                List<SA> lstSACRef = sacSrv.RecupererSAParType(TypeSA.Sejour);

                List<SA> lstSAMT_Autorise = ListeSAMTAutorise();

                int numligne = 0;
                foreach (SA sac in lstSACControle)
                {         
                    //Contrôle champ non null
                    if(sac.Numero == null || String.IsNullOrEmpty(sac.Numero.Trim()))
                   { 
                        numligne--;
                        // With no file line to quote, the error text names the FINESS and UM of
                        // the SA.
                        AjouterErreurDsControl(ref _dsControl, "F1-C02", Controle.LIB_F1_C02, "Finess " + sac.Finess_UM + ", Um : " + sac.NumUm, true, numligne);
                        bErreur = true;
                   }
                }
                numligne = -1;
                foreach (SA saVerif in lstSACRef)
                {
                    // Exact Numero match, as in the file cross-check.
                    if (!lstSACControle.Exists(delegate(SA sa) { return sa.Numero == saVerif.Numero; }))
                    {
                        numligne--;
                        AjouterErreurDsControl(ref _dsControl, "F1-C07", Controle.LIB_F1_C07, saVerif.Numero, true, numligne);
                        bErreur = true;
                    }
                }

                numligne = -1;

                foreach (SA saVerif in lstSAMT_Autorise)
                {
                    if (!lstSACControle.Exists(delegate(SA sa) { return sa.Numero == saVerif.Numero; }))
                    {
                        numligne--;
                        AjouterErreurDsControl(ref _dsControl, "F1-C09", Controle.LIB_F1_C09, saVerif.Numero, false, numligne);
                    }
                }
                                      
            }
            catch (ControlerSrv.AnnulationImportException)
            {
                bErreur = true;
            }
            catch (Exception ex)
            {
                bErreur = true;
                throw new AramisException(ex, "ControleSaisieManuelle");
            }
            finally
            {
                // Recorded under the same error file name as the file check.
                EnregistrerDsControl(_dsControl, bErreur, this.Nbligne, "ErreurUMSac.csv");

                if (monStreamReader != null)
                    monStreamReader.Close();
            }

            return _dsControl;
        }
    }
}
