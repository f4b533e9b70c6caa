/*
 * Validates and imports a semicolon-separated file of OMEGA counts per stay and SAC (import id 5),
 * or every file of a directory when the establishment has several FINESS. ControlerConsoSAMXRea
 * resets the shared lists and loads the SACs whose number starts with 9333. It then runs
 * ControlerFichierConsoSAMXRea on each file, which fills those lists line by line, and reports
 * each of those SACs that no file mentions. When nothing blocking was found, it saves the lissage
 * rows and the valid lines, then adds an OMEGA-per-SAC report. The FichierObligatoire methods
 * decide whether a missing import counts as an error, and the export methods read the saved tables
 * back into objects.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;

namespace Quatevia.ENCC.Aramis.Service
{
    /// <summary>
    /// Import service for file 5; one instance keeps its lists between ControlerConsoSAMXRea and
    /// the later calls to FichierObligatoire1 and the save methods.
    /// </summary>
    public class F05_ConsoSAMX_ReaSrv : FichierEntreeMCOSrv
    {
        #region Attribut

        /// <summary>
        /// Lines that passed every blocking check, in file order; this is what Enregistrer writes.
        /// </summary>
        private List<ConsoSAMX_Rea> _lstConsoSAMTX_Rea = new List<ConsoSAMX_Rea>();
        /// <summary>
        /// Lissage rows kept for saving: only those whose key was met once.
        /// </summary>
        private List<LissageConso> _lstLis = new List<LissageConso>();
        /// <summary>
        /// Lissage rows keyed by "Finess|NumAdmin|SA", built while lines are read; the key stops a
        /// second stay with the same admin number and SA from adding a row.
        /// </summary>
        private Dictionary<string, LissageConso> _lstLissage = new Dictionary<string, LissageConso>();
        /// <summary>
        /// Source of the SACs, of which the Rea ones are filtered from type SAC.
        /// </summary>
        private SaSrv _srvSA = new SaSrv();

        /// <summary>
        /// SACs whose number starts with 9333; appended to on each call of ControlerConsoSAMXRea
        /// and not cleared there, and also read by FichierObligatoire1.
        /// </summary>
        public List<SA> _lstSAC_Rea = new List<SA>();
        private List<SA> _lstSAC = new List<SA>();
        public int IdFichier_renseigne;
        #endregion

        /// <summary>
        /// Running OMEGA total per Rea SAC number, seeded with 0 for each such SAC so that SACs
        /// with no line still appear in report R005.
        /// </summary>
        private Dictionary<string, decimal> _totalOMEGA = new Dictionary<string, decimal>();

        /// <summary>
        /// Stays flagged as duplicates, loaded once per import; a valid line matching one of them
        /// feeds the lissage dictionary.
        /// </summary>
        private List<RSS> _listeSejourDoublon28 = new List<RSS>();

        /// <summary>
        /// SAC numbers read from every file, duplicates included; used after all files to raise
        /// F5-C07 for each Rea SAC never seen.
        /// </summary>
        private List<string> _lstSAMTX_fichier;

        /// <summary>
        /// Name of the CSV detail file, joined to _nomRepFichiers and handed to
        /// EnregistrerDsControl in the finally block.
        /// </summary>
        public string nomFicDetailErreurs = string.Empty;
        #region Methodes

        /// <summary>
        /// Controler un répertoire de fichier d'export d'un logiciel
        /// </summary>
        /// <param name="nomfichier">Chemin corresponadnt au fichier ou au répertoire des fichiers exports</param>
        /// <returns>Un dataset de controle contenant les statistiques de controle, les rapports généré ainsi que la liste des erreurs trouvées <see cref="dsControle"/></returns>
        public dsControle ControlerConsoSAMXRea(String nomfichier)
        {
            // Import id 5 is used for the FichierImport record and is passed down as the IdFichier
            // of every lissage row.
            Idfichier = 5;
            bool _erreurbloquante = false;

            //Ajout 20-12-2010 gestion import dans table de controle
            _dsControl = new dsControle();
            // A fresh control dataset is created per call, so errors and reports from an earlier
            // import are not carried over.
            _dsControl.FichierEnControl = new FichierImport(Idfichier, nomfichier);

            //Le fichier d'erreurs
            nomFicDetailErreurs = "ErreurConsoSAMXRea.csv";
            // Checked before any file is read, since the errors of this import go to that detail
            // file.
            VerifierFichierDetailErreurOuvert(_nomRepFichiers + nomFicDetailErreurs);

            // Gerer import multi
            RepertoireVide(nomfichier);
            // Every path out of this block goes through the finally below, so the control dataset
            // is saved even on cancel or failure.
            try
            {
                // All per-import state is rebuilt here, because the same service instance can run
                // several imports.
                _lstConsoSAMTX_Rea = new List<ConsoSAMX_Rea>();
                // The duplicate-stay list is loaded before any line is read, since each valid line
                // is matched against it.
                _listeSejourDoublon28 = new ControleDoublonSrv().RecupererTousLesDoublons28();
                _lstLissage = new Dictionary<string, LissageConso>();
                _lstLis = new List<LissageConso>();
                _lstSAMTX_fichier = new List<string>();
                // Recuperer la liste des SAC
                _lstSAC = _srvSA.RecupererSAParType(TypeSA.SAC);
                // Only SACs whose number starts with 9333 count here; for example a SAC numbered
                // 9333xx is kept and 1234xx is skipped.
                foreach (SA item in _lstSAC)
                {
                    if (item.Numero.StartsWith("9333"))
                    {
                        _lstSAC_Rea.Add(item);
                    }
                }

                _totalOMEGA = new Dictionary<string, decimal>();
                // The containment test keeps Add from throwing if two SACs share a number; the
                // total starts at 0 for each.
                foreach (SA item in _lstSAC_Rea)
                {
                    if (!_totalOMEGA.ContainsKey(item.Numero))
                    {
                        _totalOMEGA.Add(item.Numero, 0);
                    }
                }
                // Nbligne counts lines across all files of the import, blank ones included, and is
                // stored with the control result.
                Nbligne = 0;
                if (Etat.EtabEnCours.EstMultiFiness)
                {
                    DirectoryInfo di = new DirectoryInfo(nomfichier);
                    // With more than one file, a bad first line makes the whole file be reported
                    // as not handled instead of one line error; see ControlerFichierConsoSAMXRea.
                    GererMultiFichiers = di.GetFiles().Length > 1;
                    // Each file is read even after an earlier file failed, so all errors are
                    // collected; one failing file is enough to make the import blocking.
                    foreach (var fic in di.GetFiles())
                    {
                        if (ControlerFichierConsoSAMXRea(fic.FullName, this.Idfichier))
                            _erreurbloquante = _erreurbloquante;
                        else
                            _erreurbloquante = true;
                    }
                }
                else
                {
                    // Single-FINESS establishments give a file path rather than a directory, and
                    // this path is read as one file.
                    GererMultiFichiers = false;
                    _erreurbloquante = !ControlerFichierConsoSAMXRea(nomfichier, this.Idfichier);
                }

                // Cleared once all files are read; the F5-C07 errors below concern no single file.
                NomFichierImportEnCours = null;

                // Errors with no file line get negative numbers, -1, -2, and so on, one per
                // missing SAC.
                int ligne0 = -1;
                foreach (var sacRea in this._lstSAC_Rea)
                {
                    // A Rea SAC absent from every file gives F5-C07; this does not set
                    // _erreurbloquante, so saving can still go on.
                    if (!this._lstSAMTX_fichier.Contains(sacRea.Numero))
                    {
                        this.AjouterErreurDsControl(ref _dsControl, "F5-C07", Controle.LIB_F5_C07, sacRea.Numero, false, ligne0);
                        ligne0--;
                    }
                }

                // Nothing is written to the base when any file had a blocking error.
                if (!_erreurbloquante)
                {
                    //Pour les fichiers sans erreurs on crée le lissage
                    foreach (var lissage in this._lstLissage.Values)
                    {
                        // A counter of 2 or more means several stays share the same admin number
                        // and SA; those keys are left out here and no lissage row is saved for
                        // them.
                        if(lissage.Compteur==1) 
                            _lstLis.Add(lissage);
                    }
                    // Lissage rows are saved before the lines; each save method handles its own
                    // table.
                    EnregistrerLissage(_lstLis, this.Idfichier);
                    //Et on enregistre l'Import
                    
                    // Enregistrer dans la base dynamique
                    Enregistrer(_lstConsoSAMTX_Rea);

                    //Integrer les données dans la classe Rapport
                    Rapport r = new Rapport();
                    // Report R005 has one row per Rea SAC with its summed OMEGA count, for example
                    // SAC A with two lines of 3 and 4 gives 7.
                    r.NumRapport = "R005";
                    r.Description = "Nombre d'OMEGA par SAC";
                    DataTable dt = new DataTable();
                    dt.Columns.Add("SAC");
                    dt.Columns.Add("nombre d'OMEGA");
                    foreach (string key in _totalOMEGA.Keys)
                    {
                        dt.Rows.Add(key,_totalOMEGA[key]);
                    }
                    r.DonneesRapport = dt;

                    AjouterRapportDsControl(ref _dsControl, r);
                }
                // The return value is evaluated before the finally block runs, so
                // EnregistrerDsControl still sees the final state.
                return _dsControl;
            }
            catch (ControlerSrv.AnnulationImportException)
            {
                _erreurbloquante = true;
                return _dsControl;
            }
            catch (Exception ex)
            {
                // Set before rethrowing so that the finally block records the import as blocking.
                _erreurbloquante = true;
                throw new AramisException(ex, "ControlerConsoSAMXRea");
            }
            finally
            {
                // Runs for every exit: normal return, cancel or exception.
                EnregistrerDsControl(_dsControl, _erreurbloquante, Nbligne, nomFicDetailErreurs);
                ValiderEtapFichier();
            }
        }

        /// <summary>
        /// Checks one file line by line against the global and F5 rules, filling the shared lists
        /// with valid lines; returns false when any line had a blocking error and true otherwise,
        /// or when the whole file was set aside in multi-file mode.
        /// </summary>
        private bool ControlerFichierConsoSAMXRea(string fichierCtrl, int IdFichier)
        {
            StreamReader sr = null;
            // Set by any blocking line but never ends the loop, so every line of the file is
            // checked and reported.
            bool stopControleFicher = false;
            bool _erreurbloquante = false;
            String ligneencours = null;
            int compteurligne = 0;

            // Full lines have 4 fields: FINESS, stay, OMEGA count, SA; single-FINESS
            // establishments may omit the FINESS and send 3.
            int nbChampAttendu = 4;

            int idxIDFINESS = 0;
            int idxIDSEJOUR = 1;
            int idxNB_OMEGA = 2;
            int idxSA = 3;

            try
            {
                // The reader is closed in the finally block, also when the loop throws.
                sr = new StreamReader(fichierCtrl);
                NomFichierImportEnCours = new FileInfo(fichierCtrl);

                while ((ligneencours = sr.ReadLine()) != null)
                {
                    // Counted before the blank-line test, so reported line numbers follow the
                    // physical lines of the file.
                    Nbligne += 1;
                    compteurligne++;
                    // Reset per line; stopControleFicher keeps the result for the whole file.
                    _erreurbloquante = false;

                    if (string.IsNullOrEmpty(ligneencours.Trim()))
                        continue;

                    ConsoSAMX_Rea consoSAMX = new ConsoSAMX_Rea();
                    //une premiere fois pour controler le ";" en fin de ligne
                    if (!controledelimiteur(ligneencours))
                    {
                        // In multi-file mode a bad first line means the file is set aside: one
                        // CG001 is reported with line -1 and true is returned, so the caller does
                        // not mark the import as blocking for this file.
                        if (compteurligne == 1 && this.GererMultiFichiers)
                        {
                            //on ne rajoute pas le nom de la ligne non traitée car tous fichier non traité on généré une erreur CG001
                            AjouterErreurDsControl(ref _dsControl, "CG001", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG001 + " - Fichier non traité " + NomFichierImportEnCours.Name, ligneencours, true, -1);
                            // The rest of that file is not read.
                            return true;
                        }
                        else
                            AjouterErreurDsControl(ref _dsControl, "CG001", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG001, ligneencours, true, compteurligne);
                        // Outside that case, the line error is blocking but reading goes on with
                        // the next line.
                        stopControleFicher = true;
                    }
                    else
                    {
                        // Field count is taken from the raw split; for example "F;S1;2;SAC" gives
                        // 4 fields and "S1;2;SAC" gives 3.
                        String[] param = ligneencours.Split(';');


                        // Multi-FINESS files need exactly 4 fields; single-FINESS files accept 4
                        // or 3, and any other count gives CG002.
                        if ((Etat.EtabEnCours.EstMultiFiness && param.Length != nbChampAttendu)
                        || (!Etat.EtabEnCours.EstMultiFiness && param.Length != nbChampAttendu && param.Length != nbChampAttendu - 1))
                        {
                            AjouterErreurDsControl(ref _dsControl, "CG002", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG002, ligneencours, true, compteurligne);
                            _erreurbloquante = true;
                        }

                        // Indexes are set again for every line, since a single-FINESS file may mix
                        // 3- and 4-field lines; with 3 fields each column moves one place left,
                        // because FINESS is absent.
                        if (!Etat.EtabEnCours.EstMultiFiness && param.Length == nbChampAttendu - 1)
                        {
                            idxIDSEJOUR = 0;
                            idxNB_OMEGA = 1;
                            idxSA = 2;
                        }
                        else
                        {
                            idxIDSEJOUR = 1;
                            idxNB_OMEGA = 2;
                            idxSA = 3;
                        }
                        if (!_erreurbloquante)
                        {
                            //Deuxieme pour "nettoyer" les donnée des blancs inutiles
                            Utils.TransformationParametre(ref param, ref ligneencours);


                            //Controle du FINESS
                            if (param.Length == nbChampAttendu)
                            {
                                // FINESS is only checked when the line carries one; 3-field lines
                                // take the establishment FINESS below.
                                if (!Etat.EtabEnCours.EstFinessGere(param[idxIDFINESS]))
                                {
                                    AjouterErreurDsControl(ref _dsControl, "CG008", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG008, ligneencours, true, compteurligne);
                                    _erreurbloquante = true;
                                }
                            }
                            // Default for 3-field lines; a 4-field line replaces it with its own
                            // FINESS.
                            string finess = Etat.EtabEnCours.FINESS;
                            if (param.Length == nbChampAttendu)
                            {
                                finess = param[idxIDFINESS];
                            }
                            consoSAMX.Finess = finess;

                            // An empty stay id gives CG006, with the dialysis wording when the
                            // establishment has dialysis without stays.
                            if (!controlChampNonNull(param[idxIDSEJOUR]))
                            {
                                if (Etat.EtabEnCours.AvecEtabDialyseSansSejour)
                                    AjouterErreurDsControl(ref _dsControl, "CG006", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG006_DIALYSE, ligneencours, true, compteurligne);
                                else
                                    AjouterErreurDsControl(ref _dsControl, "CG006", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG006, ligneencours, true, compteurligne);
                                _erreurbloquante = true;
                            }
                            else
                            {
                                // The stay id is upper-cased before lookup; the returned id and
                                // FINESS form the key of ListIdentifiantPMSI, for example FINESS F
                                // and stay S1 give "F|S1".
                                string idTrouve = this.ControlerIdentifiantPMSI(finess, param[idxIDSEJOUR].ToUpper(), ligneencours, compteurligne, ref _dsControl, ref _erreurbloquante);
                                if (!String.IsNullOrEmpty(idTrouve))
                                {
                                    consoSAMX.IdSejour = idTrouve;
                                    // Only reached with a non-empty id from
                                    // ControlerIdentifiantPMSI, whose key is then read directly.
                                    consoSAMX.NumSequentiel = FichierEntreeMCOSrv.ListIdentifiantPMSI[finess + "|" + idTrouve].NumSequentiel;
                                }
                            }
                            

                            // The OMEGA count is checked in three steps: empty gives F5-C02, a
                            // comma gives CG004, and then the parsed value is checked.
                            if (!controlChampNonNull(param[idxNB_OMEGA]))
                            {
                                AjouterErreurDsControl(ref _dsControl, "F5-C02", Controle.LIB_F5_C02, ligneencours, true, compteurligne);
                                _erreurbloquante = true;
                            }
                            else if (param[idxNB_OMEGA].Contains(","))
                            {
                                AjouterErreurDsControl(ref _dsControl, "CG004", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG004, ligneencours, true, compteurligne);
                                _erreurbloquante = true;
                            }
                            else
                            {
                                decimal nb_omeg = 0;
                                // A value that does not parse leaves nb_omeg at 0, so text such as
                                // "abc" is reported as F5-C05, the same as a zero.
                                Decimal.TryParse(param[idxNB_OMEGA], out nb_omeg);
                                if (nb_omeg == 0)
                                {
                                    AjouterErreurDsControl(ref _dsControl, "F5-C05", Controle.LIB_F5_C05, ligneencours, true, compteurligne);
                                    _erreurbloquante = true;
                                }
                                else if (nb_omeg < 0)
                                {
                                    // A negative count such as -2 gives F5-C03 instead.
                                    AjouterErreurDsControl(ref _dsControl, "F5-C03", Controle.LIB_F5_C03, ligneencours, true, compteurligne);
                                    _erreurbloquante = true;
                                }
                                // The value is stored even when it was rejected; the line is then
                                // dropped anyway by the blocking flag.
                                consoSAMX.Nb_OMEGA = nb_omeg;
                            }

                            if (!controlChampNonNull(param[idxSA]))
                            {
                                AjouterErreurDsControl(ref _dsControl, "F5-C08", Controle.LIB_F5_C08, ligneencours, true, compteurligne);
                                _erreurbloquante = true;
                            }
                            else
                            {
                                //Test si car6 est dans la table SAC_Rea
                                if (!_lstSAC_Rea.Exists(f => f.Numero == param[idxSA].Trim()))
                                {
                                    AjouterErreurDsControl(ref _dsControl, "F5-C06", Controle.LIB_F5_C06, ligneencours, true, compteurligne);
                                    _erreurbloquante = true;
                                }
                                consoSAMX.SAC_Rea = param[idxSA].Trim();
                                // Recorded even when F5-C06 was raised, so such an SA still counts
                                // as seen for the F5-C07 check.
                                _lstSAMTX_fichier.Add(consoSAMX.SAC_Rea);
                            }

                            //Controle Liste Doublon
                            if (!_erreurbloquante)
                            {
                                // Every duplicate-stay entry with the same FINESS and stay id adds
                                // to the lissage dictionary, keyed by FINESS, admin number and SA.
                                foreach (RSS item in _listeSejourDoublon28)
                                {
                                    if (consoSAMX.Finess == item.Finess
                                        && item.NumSejour == consoSAMX.IdSejour)
                                    {

                                        // The SA part is taken from the field as read, not from
                                        // the trimmed SAC_Rea.
                                        string leidentifant = item.Finess + "|" + item.NumAdmin + "|" + param[idxSA];
                                        if (!_lstLissage.ContainsKey(leidentifant))
                                        {
                                            LissageConso leLissage = new LissageConso();
                                            leLissage.IdFichier = IdFichier; 
                                            leLissage.Finess =item.Finess;
                                            leLissage.NumSejour =item.NumSejour;
                                            leLissage.NumAdmin = item.NumAdmin;
                                            leLissage.TypeSA = consoSAMX.SAC_Rea;
                                            leLissage.NbLis2 = consoSAMX.Nb_OMEGA;
                                            leLissage.AffectationInitiale = (int)TypeAffectationInitiale.Simple;
                                            leLissage.Compteur = 1; // Quand le compteur sera égal à 1 alors il n'y a pas de lissage à prévoir
                                            _lstLissage.Add(leidentifant, leLissage);
                                        }
                                        else
                                        {
                                            // A second match on the same key only raises the
                                            // counter, so the first line's OMEGA count stays in
                                            // NbLis2.
                                            _lstLissage[leidentifant].Compteur++; // il y a plus de un séjour sur le meme identifiant on fera un lissage
                                        }
                                    }
                                }


                                // Only lines with no blocking error reach the saved list and the
                                // totals.
                                _lstConsoSAMTX_Rea.Add(consoSAMX);

                                //incrementer le compteur par sa
                                if (_totalOMEGA.ContainsKey(consoSAMX.SAC_Rea))
                                    _totalOMEGA[consoSAMX.SAC_Rea] += consoSAMX.Nb_OMEGA;
                            }
                        }
                        // One blocking line is enough to make the whole file fail.
                        stopControleFicher |= _erreurbloquante;
                    }
                }
                // s'il y a des erreurs dans le fichier
                if (stopControleFicher)
                    return false;

                return true;
            }
            catch (ControlerSrv.AnnulationImportException)
            {
                //L'import a ete annuler par l'operateur
                return false;
            }
            catch (Exception e)
            {
                // Errors other than cancellation are wrapped and passed to ControlerConsoSAMXRea,
                // which wraps them again.
                throw new AramisException(e, "ControlerFichierConsoSAMXRea");
            }
            finally
            {
                if (sr != null) sr.Close();
            }
        }
        #endregion

        #region Fichier Obligatoire

        /// <summary>
        /// Contrôle de la présence du fichier  obligatoire :
        /// 1)	Vérifier qu’Au moins dans un fichier, il existe un SA CODAM sur SAC Réa qui commence par "9333" alors le fichier obligatoire F5 est présent.
        /// </summary>
        /// <returns> vrai si le fichier est manquant sinon faux</returns>
        public bool FichierObligatoire1()
        {
            // Reports file 5 as missing when its import is not marked OK and at least one Rea SAC
            // is known.
            bool fManquant = false;
            // Read outside the try, so a failure in this call is not wrapped in AramisException.
            FichierImport fichier = new FichierImportSrv().RecupererFichierImportParId(5);
            try
            {
                if (!fichier.ImportOK)
                {
                    // Relies on _lstSAC_Rea having been filled by ControlerConsoSAMXRea on this
                    // same instance; with an empty list the file is never reported missing.
                    if (_lstSAC_Rea != null && _lstSAC_Rea.Count > 0)
                        fManquant = true;
                }

                return fManquant;
            }
            catch (Exception e)
            {
                throw new AramisException(e, "FichierObligatoire1");
            }
        }

        /// <summary>
        /// Contrôle de la présence du fichier facultatif ou obligatoire :
        /// 2)	Vérifier la présence d’un type unité fonctionnelle à autorisation d'activité réanimation => Nativité sur le Finess
        /// </summary>
        /// <returns> vrai si le fichier est manquant sinon faux</returns>
        public bool FichierObligatoire2()
        {
            // Reports file 5 as missing when its import is not marked OK and
            // ExisteTypeAutReanimation returns true.
            bool fManquant = false;
            FichierImport fichier = new FichierImportSrv().RecupererFichierImportParId(5);
            try
            {
                if (!fichier.ImportOK)
                {
                    UMSrv UM = new UMSrv();
                    // Only asked when the import is not OK; after a good import the file is never
                    // missing.
                    fManquant = UM.ExisteTypeAutReanimation();
                }

                return fManquant;
            }
            catch (Exception e)
            {
                throw new AramisException(e, "FichierObligatoire2");
            }
        }

        #endregion

        #region Methodes Base


        /// <summary>
        /// Enregistrer les objets ConsoSAMX_Rea
        /// </summary>
        /// <param name="lstConsoSAMX_Rea">Objets ConsoSAMX_Rea à enregistrer en base</param>
        public void Enregistrer(List<ConsoSAMX_Rea> lstConsoSAMX_Rea)
        {
            // The table is rebuilt on each save, so it holds only the lines of the latest import.
            try
            {
                CreationTable();
                // All line inserts share one transaction, validated only after the last one.
                Etat.BaseEtab.DemarrerTransaction();
                String requeteEnsembleInsert = "";
                foreach (ConsoSAMX_Rea consoSAMX_Rea in lstConsoSAMX_Rea)
                {
                    // Each line fills the insert template by text replacement; the stay, FINESS
                    // and sequence number are quoted, while the OMEGA count and SAC are inserted
                    // without quotes added here.
                    requeteEnsembleInsert = RequeteMCO.INSERTION_CONSO_SAMX_REA
                    .Replace("@IdSejour", "'" + EchapperSql(consoSAMX_Rea.IdSejour) + "'")
                    .Replace("@Finess", "'" + EchapperSql(consoSAMX_Rea.Finess) + "'")
                    .Replace("@NumSequentiel", "'" + EchapperSql(consoSAMX_Rea.NumSequentiel) + "'")
                    .Replace("@NB_OMEGA", consoSAMX_Rea.Nb_OMEGA.ToString())
                    .Replace("@SAC", EchapperSql(consoSAMX_Rea.SAC_Rea));

                    // The first failing insert throws, so ValiderTransaction and the index
                    // creation are not reached.
                    if (!Etat.BaseEtab.Insertion(requeteEnsembleInsert))
                    {
                        throw new Exception(
                            String.Format(Message.ERREUR_INSERTION_TABLE, RequeteMCO.INSERTION_CONSO_SAMX_REA));
                    }
                }
                Etat.BaseEtab.ValiderTransaction();

                // The index is built after the commit, once all rows are in.
                CreationIndexTableCommun();
                
            }
            catch (Exception e)
            {
                throw new AramisException(e, "Enregistrer");
            }
        }

        /// <summary>
        /// Doubler les apostrophes d'une valeur inseree dans une requete
        /// </summary>
        private static string EchapperSql(string valeur)
        {
            // Each apostrophe is doubled so it stays inside the SQL literal, for example a'b
            // becomes a''b; null stays null and the placeholder then gets ''.
            return valeur == null ? null : valeur.Replace("'", "''");
        }

        /// <summary>
        /// Creation de la table ConsoSAMX_Rea en base et d'un index dessus
        /// </summary>
        private void CreationTable()
        {
            try
            {
                // An existing table is dropped before it is created again, so no rows of an
                // earlier import remain.
                if (Etat.BaseEtab.VerificationTableExist(RequeteMCO.TABLE_CONSO_SAMX_REA))
                {
                    Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, RequeteMCO.TABLE_CONSO_SAMX_REA));
                }

                // Creation failure is turned into an exception, which the caller wraps again.
                if (!Etat.BaseEtab.CreationNouvelleTable(RequeteMCO.CREATION_TABLE_CONSO_SAMX_REA))
                {
                    throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, RequeteMCO.TABLE_CONSO_SAMX_REA));
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "CreationTableConsoSAMXREA");
            }
        }

        /// <summary>
        /// Creation des index sur ConsoSAMX_Rea
        /// </summary>
        private void CreationIndexTableCommun()
        {
            try
            {
                // The connection is closed before the index query runs.
                Etat.BaseEtab._connexion.Close();
                Etat.BaseEtab.ExecuterRequete(RequeteMCO.CREATION_INDEX_CONSO_SAMX_REA);
            }
            catch (Exception e)
            {
                throw new AramisException(e, "CreationIndexTableCommun");
            }
        }

        /// <summary>
        /// Enregistrer les objets LissageConso dans la base
        /// </summary>
        /// <param name="lstLissage">Objets LissageConso à enregistrer en base</param>
        /// <param name="Ident">Idenfiant du fichier F5</param>
        public void EnregistrerLissage(List<LissageConso> lstLissage, int Ident)
        {
            try
            {
                // The lissage table is created only when absent, so rows of other files are kept.
                CreationTableLissage();
                List<Format> formats = new List<Format>();
                // The rows of this file id are deleted first, so saving again replaces them rather
                // than adding to them.
                Etat.BaseEtab.Selection(string.Format(RequeteMCO.DELETE_LISSAGE_CONSO, Ident));
                foreach (LissageConso lis in lstLissage)
                {
                    // One Format per lissage row, with its ten column values in the order of the
                    // insert query.
                    Format format = new Format();
                    format.ChampFormat.Add(new ChampFormat("Identifiant", 0, 0, DbType.Int32, lis.IdFichier));
                    format.ChampFormat.Add(new ChampFormat("Finess", 0, 0, DbType.String, lis.Finess));
                    format.ChampFormat.Add(new ChampFormat("NumSejour", 0, 0, DbType.String, lis.NumSejour));
                    format.ChampFormat.Add(new ChampFormat("NumAdmin", 0, 0, DbType.String, lis.NumAdmin));
                    format.ChampFormat.Add(new ChampFormat("NumSA", 0, 0, DbType.String, lis.TypeSA));
                    format.ChampFormat.Add(new ChampFormat("NbLis1", 0, 0, DbType.Int32, lis.NbLis1));
                    format.ChampFormat.Add(new ChampFormat("NbLis2", 0, 0, DbType.Int32, lis.NbLis2));
                    format.ChampFormat.Add(new ChampFormat("NbLis3", 0, 0, DbType.Int32, lis.NbLis3));
                    format.ChampFormat.Add(new ChampFormat("NbLis4", 0, 0, DbType.Int32, lis.NbLis4));
                    format.ChampFormat.Add(new ChampFormat("AffectationInitiale", 0, 0, DbType.Int32, lis.AffectationInitiale));

                    formats.Add(format);
                }

                // All rows go in one call to Insertion; a false result becomes an exception naming
                // the query.
                if (!Etat.BaseEtab.Insertion(string.Format(RequeteMCO.INSERTION_LISSAGE_CONSO
                    , RequeteMCO.TABLE_LISSAGE_CONSO), formats))
                {
                    throw new Exception(String.Format(Message.ERREUR_INSERTION_TABLE,
                        string.Format(RequeteMCO.INSERTION_LISSAGE_CONSO, RequeteMCO.TABLE_LISSAGE_CONSO)));

                }
                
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
                // Unlike CreationTable, an existing table is kept and a false result from the
                // creation is not checked.
                if (!Etat.BaseEtab.VerificationTableExist(RequeteMCO.TABLE_LISSAGE_CONSO))
                {
                    Etat.BaseEtab.CreationNouvelleTable(RequeteMCO.CREATION_TABLE_LISSAGE_CONSO);
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "CreationTableLissageConso");
            }
        }
        /// <summary>
        /// Exporter toutes les donnée de la clé temorporaire de la table ConsoSAMX_Rea
        /// </summary>
        /// <returns>La liste des données d'un enregistrement</returns>
        public List<ConsoSAMX_Rea> ExportDonnees()
        {
            try
            {
                // When the table does not exist yet, an empty list is returned instead of failing.
                if (Etat.BaseEtab.VerificationTableExist(RequeteMCO.TABLE_CONSO_SAMX_REA))
                {
                    return TransformeEnListObj(Etat.BaseEtab.Selection(string.Format(RequeteMCO.SELECT_EXPORT_CONSO_SAMX_REA)));
                }
                else
                {
                    return new List<ConsoSAMX_Rea>();
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "ExportDonnees");
            }
        }
        /// <summary>
        /// Exporter tous les doublons trouvés pour le besoin du lissage pour Conso SAM Rea
        /// </summary>
        /// <returns>La liste des données de deux enregistrements pour chaque doublons</returns>
        public Dictionary<string, ConsoSAMX_Rea> ExportTousDoublonsPourLissage(int idFichier)
        {
            try
            {
                Dictionary<string, ConsoSAMX_Rea> resultExport = new Dictionary<string, ConsoSAMX_Rea>();

                // The file id is placed into the query text with String.Format.
                string requete = String.Format(RequeteMCO.SELECT_EXPORT_Tous_DOUBLON_LISSAGE_CONSO, idFichier);
                return TransformeEnDicoConsoLissage(Etat.BaseEtab.Selection(requete));
            }
            catch (Exception e)
            {
                throw new AramisException(e, "ExportTousDoublonsPourLissage");
            }
        }

        private Dictionary<string, ConsoSAMX_Rea> TransformeEnDicoConsoLissage(List<List<object>> list)
        {
            // Built one entry per row; any conversion error is wrapped in AramisException.
            Dictionary<string, ConsoSAMX_Rea> result = new Dictionary<string, ConsoSAMX_Rea>();
            try
            {
                foreach (var item in list)
                {
                    ConsoSAMX_Rea leConsoSAm = new ConsoSAMX_Rea();
                    // Columns 0 to 3 give FINESS, stay, admin number and sequence number; 5 is the
                    // OMEGA count and 8 the SAC, while the other columns are not read.
                    leConsoSAm.Finess = Convert.ToString(item[0]);
                    leConsoSAm.IdSejour = Convert.ToString(item[1]);
                    leConsoSAm.NumAdmin = Convert.ToString(item[2]);
                    leConsoSAm.NumSequentiel = Convert.ToString(item[3]);
                    leConsoSAm.Nb_OMEGA = Convert.ToDecimal(item[5]);
                    leConsoSAm.SAC_Rea = Convert.ToString(item[8]);

                    // Key is FINESS, stay and SAC joined by "|", for example "F|S1|SAC"; two rows
                    // with the same key make Add throw.
                    string key = leConsoSAm.Finess + "|" + leConsoSAm.IdSejour + "|" + leConsoSAm.SAC_Rea;

                    result.Add(key, leConsoSAm);
                }
                return result;
            }
            catch (Exception e)
            {
                throw new AramisException(e, "TransformeEnDicoConsoLissage");
            }
        }

        /// <summary>
        /// Creation de la ConsoSAMX_Rea à partir d'une liste d'objet obtenu par la requete d'insertion
        /// </summary>
        /// <param name="list">Les lignes de la base sous forme de listes d'objets</param>
        /// <returns>Un ListeConso</returns>
        private List<ConsoSAMX_Rea> TransformeEnListObj(List<List<object>> list)
        {
            // Columns 0 to 4 are read in the order FINESS, stay, sequence number, OMEGA count,
            // SAC.
            List<ConsoSAMX_Rea> leExport = new List<ConsoSAMX_Rea>();
            try
            {
                for (int i = 0; i < list.Count; i++)
                {
                    ConsoSAMX_Rea leConsoSAm = new ConsoSAMX_Rea();
                    leConsoSAm.Finess = Convert.ToString(list[i][0]);
                    leConsoSAm.IdSejour = Convert.ToString(list[i][1]);
                    leConsoSAm.NumSequentiel = Convert.ToString(list[i][2]);
                    // Convert.ToDecimal throws on a value that is not numeric, and that error is
                    // wrapped below.
                    leConsoSAm.Nb_OMEGA = Convert.ToDecimal(list[i][3]);
                    leConsoSAm.SAC_Rea = Convert.ToString(list[i][4]);


                    leExport.Add(leConsoSAm);
                }
            }
            catch (Exception e)
            {
                // Any row that fails conversion stops the whole export.
                throw new AramisException(e, "TransformeEnListObj");
            }
            return leExport;
        }
        #endregion
    }
}
