/*
 * Validates a semicolon-separated consumption file (one line per stay with a FINESS, stay
 * identifier, unit count and SA number), records errors in a dsControle, and when no blocking
 * error was found saves the lines, the smoothing rows for duplicate stays and a per-SA unit total
 * report. ControlerConsoCOMMUM is the entry point: it resets the shared per-run fields, sends each
 * file to ControlerFichierConsoCOMMUN, then writes through Enregistrer and EnregistrerLissage. The
 * per-line pass fills _lstConsoCommun, _lstLissage, _lstSA_fichier and _totalUO, which the entry
 * point reads afterwards, so these fields are only valid within one control run. Subclasses supply
 * the SA lists, the table name and the report labels, and the export methods read the saved table
 * back.
 */
using System;
using System.Collections.Generic;
using System.Linq;



using Quatevia.ENCC.Aramis.DOMAINE;



using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using System.Data;
using System.IO;
using System.Windows.Forms;



namespace Quatevia.ENCC.Aramis.Service
{
    public class F0X_ConsoCOMMUNSrv : FichierEntreeMCOSrv
    {
        /// <summary>
        /// Name of the table that holds the saved lines; Enregistrer drops and recreates it, and it
        /// is also formatted into the smoothing insert query.
        /// </summary>
        public String NomTABLE = System.String.Empty;
        public String nomFicDetailErreurs = System.String.Empty;
        /// <summary>
        /// Identifier of the imported file; must be set before ControlerConsoCOMMUM, which copies
        /// it into Idfichier, and it also feeds CodeErreur, EnregistrerLissage and
        /// FichierObligatoire.
        /// </summary>
        public Int32 IdFichier_renseigne;
        public String RegexSA_OK = System.String.Empty;
        public String RegexSA_Exclu = System.String.Empty;
        public List<SA> lstSA = new List<SA>();
        public List<SA> lstSA_Arcanh = new List<SA>();
        /// <summary>
        /// Label substituted for the "SAxx" placeholder in the FX-C04, FX-C05 and FX-C06 error
        /// messages.
        /// </summary>
        public String NomTypeSALibelle = System.String.Empty;
        public String NumRAPPORT = System.String.Empty;
        public String LibRAPPORT = System.String.Empty;
        /// <summary>
        /// Smoothing entries kept for saving, that is only those of _lstLissage whose Compteur
        /// stayed at 1.
        /// </summary>
        private List<LissageConso> _lstLis;
        
        private List<ConsoCOMMUN> _lstConsoCommun = new List<ConsoCOMMUN>();
        /// <summary>
        /// Smoothing candidates keyed "Finess|NumAdmin|SA", built only from error-free lines whose
        /// stay is in the duplicate list.
        /// </summary>
        private Dictionary<String, LissageConso> _lstLissage = new Dictionary<String, LissageConso>();
        /// <summary>
        /// SA numbers met in the files, used afterwards to report each expected SA that never
        /// appeared.
        /// </summary>
        private List<String> _lstSA_fichier;
        /// <summary>
        /// Running unit total per expected SA number, seeded to 0 so that only known SA accumulate
        /// and feed the report.
        /// </summary>
        private Dictionary<String, Decimal> _totalUO = new Dictionary<String, Decimal>();
        /// <summary>
        /// Duplicate stays loaded at the start of each run and matched by stay number and FINESS
        /// against every valid line.
        /// </summary>
        private List<RSS> _listeSejourDoublon28 = new List<RSS>();
        public F0X_ConsoCOMMUNSrv() 
           
        {
            
        }


        /// <summary>
        /// Runs the whole control and returns the dsControle; the finally block saves the control
        /// result and validates the file step on every path, including the early return of a
        /// successful run.
        /// </summary>
        public dsControle ControlerConsoCOMMUM(String nomfichier)
        {
            //Enregistre le fichier en cours dans la BD
            this.Idfichier = this.IdFichier_renseigne;
            // Becomes true as soon as any file has a blocking error, and it then suppresses every
            // save and the report.
            Boolean erreurIrredecible = false;

            //Contrôle en cours.
            _dsControl = new dsControle();
            // A fresh dsControle per run, so errors from an earlier call never carry over.
            _dsControl.FichierEnControl = new FichierImport(this.Idfichier, nomfichier);

            //Verifier l'ouverture possible du fichier d'erreur
            base.VerifierFichierDetailErreurOuvert(_nomRepFichiers + this.nomFicDetailErreurs);


            //Suppression des elemnts du controle précédent sur ce fichier
            RepertoireVide(nomfichier);

            try
            {
                // Each shared collection is rebuilt here because the same service instance can run
                // several controls in a row.
                _lstConsoCommun = new List<ConsoCOMMUN>();
                _listeSejourDoublon28 = new ControleDoublonSrv().RecupererTousLesDoublons28();

                _lstLissage = new Dictionary<String, LissageConso>();
                _lstLis = new List<LissageConso>();
                _lstConsoCommun = new List<ConsoCOMMUN>();
                _lstSA_fichier = new List<String>();
                
                lstSA_Arcanh = RenvoieListeSAArcanh();
                // Both calls throw unless a subclass overrides them, so this method can only run
                // on a derived class.
                lstSA = RenvoieListeSAControler();
                _totalUO = new Dictionary<String, Decimal>();
                // Seeds one zero total per expected SA; an SA number listed twice is added once.
                foreach (SA sa in lstSA)
                {
                    if (!_totalUO.ContainsKey(sa.Numero))
                    {
                        _totalUO.Add(sa.Numero, 0 );
                    }
                }
                base.Nbligne = 0;

                if (Etat.EtabEnCours.EstMultiFiness)
                {
                    // With several FINESS, nomfichier is a directory and each file in it is
                    // controlled; GererMultiFichiers is true only for more than one file, which
                    // lets a file whose first line has the wrong delimiter be skipped instead of
                    // blocking the run.
                    GererMultiFichiers = new DirectoryInfo(nomfichier).GetFiles().Length > 1;
                    foreach (FileInfo fic in new DirectoryInfo(nomfichier).GetFiles())
                    {
                        // Every file is controlled even after a failure, so all errors are
                        // reported in one pass.
                        if (ControlerFichierConsoCOMMUN(fic.FullName) == false)
                            erreurIrredecible = true;
                    }
                }
                else
                {
                    GererMultiFichiers = false;
                    erreurIrredecible = !ControlerFichierConsoCOMMUN(nomfichier);
                }

                // Clears the current file reference so the errors added below are not tied to the
                // last file read.
                NomFichierImportEnCours = null;
                // Errors not tied to a line get negative indexes, -1, -2, -3 and so on, so each
                // one keeps a distinct position.
                int idxligne = -1;

                foreach (SA sa in lstSA)
                {
                    // Each expected SA that no line referenced is reported with FX-C05; with
                    // IdFichier_renseigne 2 the code becomes "F2-C05".
                    if (!_lstSA_fichier.Contains(sa.Numero))
                    {
                        AjouterErreurDsControl(ref _dsControl, CodeErreur("FX-C05"), Controle.LIB_FCONSO_C05.Replace("SAxx", NomTypeSALibelle) , sa.Numero, false, idxligne);
                        idxligne--;
                    }
                }
                if (!erreurIrredecible)
                {
                    foreach (LissageConso lis in this._lstLissage.Values)
                    {
                        // A key seen more than once has Compteur of 2 or more and is left out, so
                        // only stays met once for an admin number and SA are smoothed.
                        if (lis.Compteur == 1)
                            _lstLis.Add(lis);
                    }
                    // Smoothing is saved before the lines; EnregistrerLissage deletes earlier rows
                    // for this file, so a rerun replaces them.
                    EnregistrerLissage(_lstLis, IdFichier_renseigne);

                    Enregistrer(_lstConsoCommun);
                    Rapport rapport = new Rapport();
                    rapport.NumRapport = NumRAPPORT;
                    rapport.Description = LibRAPPORT;
                    DataTable dtRapport = new DataTable();
                    // The first column name comes from the report label; "SAMT" is tested before
                    // "SAC", so a label holding both gets "SAMT", and any other label gets "SA".
                    if (LibRAPPORT.Contains("SAMT"))
                        dtRapport.Columns.Add("SAMT");
                    else if (LibRAPPORT.Contains("SAC"))
                        dtRapport.Columns.Add("SAC");
                    else
                        dtRapport.Columns.Add("SA");
                    dtRapport.Columns.Add("nombre d'UO");
                    foreach (string SA in _totalUO.Keys)
                    {
                        // Only SA with a positive total appear, so SA whose lines were all
                        // rejected or absent are left out of the report.
                        if (_totalUO[SA] > 0)
                            dtRapport.Rows.Add(new object[] { SA, _totalUO[SA] });
                    }
                    rapport.DonneesRapport = dtRapport;
                    
                    AjouterRapportDsControl(ref _dsControl, rapport);
                }
                return _dsControl;

            }
            catch (ControlerSrv.AnnulationImportException)
            {
                // A cancelled import counts as blocking; the finally block still runs and the
                // method falls through to return the partial control.
                erreurIrredecible = true;
            }
            catch (System.Exception e)
            {
                erreurIrredecible = true;
                // Any other failure is recorded as blocking by the finally block, then rethrown
                // wrapped with the method name.
                throw new AramisException(e, "ControlerConsoCOMMUM");
            }
            finally
            {
                EnregistrerDsControl(_dsControl, erreurIrredecible, Nbligne, nomFicDetailErreurs);
                this.ValiderEtapFichier();
            }
            return _dsControl;
        }

        /// <summary>
        /// Reads one file line by line and returns false on any blocking error or on cancellation;
        /// it appends to the shared collections only for lines with no error.
        /// </summary>
        private bool ControlerFichierConsoCOMMUN(string fichierCtrl)
        {
            StreamReader myStream = null;
            bool erreurIrredecible = false;
            bool erreurCetteLigne = false;

            // A full line is FINESS;stay;units;SA; outside multi-FINESS mode a 3-field line
            // without FINESS is also accepted, and the indexes below are shifted for it.
            int NbChampAttendu = 4;
            int IdxFiness = 0;
            int IdxSejour = 1;
            int IdxNbLIT = 2;
            int idxSA = IdxNbLIT + 1;
            String monLigne = null;
           
            int idxLigne = 0;
            
            try
            {
                
                // Open the file using a stream reader.
                myStream = new StreamReader(fichierCtrl);
                NomFichierImportEnCours = new FileInfo(fichierCtrl);
                
                while ((monLigne = myStream.ReadLine()) != null)
                {
                    
                    // Blank lines still advance both counters, so reported line numbers match the
                    // file even though those lines are skipped.
                    Nbligne++;
                    idxLigne++;
                    erreurCetteLigne = false;

                    if (String.IsNullOrEmpty(monLigne.Trim())) continue;

                    ConsoCOMMUN consoCommun = new ConsoCOMMUN();
                    if (!this.controledelimiteur(monLigne))
                    {
                        // In multi-file mode a bad delimiter on the first line is taken as a file
                        // of another kind: it is reported and skipped by returning true, so it
                        // does not block the run.
                        if (idxLigne == 1 && GererMultiFichiers)
                        {
                            AjouterErreurDsControl(ref _dsControl, "CG001", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG001 + " - Fichier non traité " + NomFichierImportEnCours.Name
                                , monLigne, true, -1);
                            return true;
                        }
                        else
                        { 
                            // Elsewhere a bad delimiter blocks the file, but reading goes on so
                            // later lines are still checked.
                            this.AjouterErreurDsControl(ref _dsControl, "CG001", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG001, monLigne, true, idxLigne);
                            erreurIrredecible = true;
                        }
                        continue;
                    }

                    //Contrôler le nombre de champ
                    String[] param = monLigne.Split(';');
                    // Multi-FINESS needs exactly 4 fields; otherwise 4 or 3 pass; a wrong count
                    // skips all the field checks below for this line.
                    if ((Etat.EtabEnCours.EstMultiFiness && param.Length != NbChampAttendu)
                        || (!Etat.EtabEnCours.EstMultiFiness && param.Length != NbChampAttendu &&  param.Length != NbChampAttendu -1))
                    {
                        this.AjouterErreurDsControl(ref _dsControl, "CG002", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG002, monLigne, true, idxLigne);
                        erreurCetteLigne = true;
                    }

                    // The indexes are reset on every line because 3-field and 4-field lines can be
                    // mixed in one file; with 3 fields the stay is field 0, the units field 1 and
                    // the SA field 2.
                    if (! Etat.EtabEnCours.EstMultiFiness && param.Length == NbChampAttendu -1 )
                    { 
                        IdxSejour = 0;
                        IdxNbLIT = 1;
                        idxSA = IdxNbLIT + 1;
                    }
                    else
                    {
                        IdxSejour = 1;
                        IdxNbLIT = 2;
                        idxSA = IdxNbLIT + 1;
                    }
                    if (!erreurCetteLigne)
                    {
                        //On retraite les données pour assurer un comportement constant 

                        Utils.TransformationParametre(ref param, ref monLigne);
                        
                        if (param.Length == NbChampAttendu)
                        {
                           
                            // Only a 4-field line carries a FINESS to check; a 3-field line takes
                            // the establishment's own FINESS just below.
                            if (!Etat.EtabEnCours.EstFinessGere(param[IdxFiness]))
                            {
                                this.AjouterErreurDsControl(ref _dsControl, CodeErreur("CG008"), Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG008, monLigne, true, idxLigne);
                                erreurCetteLigne = true;
                            }
                        }

                        string finess = Etat.EtabEnCours.FINESS;
                        if (param.Length == NbChampAttendu)
                            finess = param[IdxFiness];

                        consoCommun.Finess = finess;

                        if (!this.controlChampNonNull(param[IdxSejour]))
                        {
                            // Same error code with a different message when the establishment has
                            // dialysis without stays.
                            if (Etat.EtabEnCours.AvecEtabDialyseSansSejour)
                            {
                                this.AjouterErreurDsControl(ref _dsControl, "CG006", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG006_DIALYSE, monLigne, true, idxLigne);
                        
                            }
                            else
                            {
                                this.AjouterErreurDsControl(ref _dsControl, "CG006", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG006, monLigne, true, idxLigne);
                            }
                            erreurCetteLigne = true;
                        }
                        else
                        {
                            // Normalises the stay to upper case and may add its own error; a
                            // non-empty result is a stay found in ListIdentifiantPMSI, keyed for
                            // example "123456789|A001", from which the sequential number is taken.
                            String idSejour = ControlerIdentifiantPMSI(finess, param[IdxSejour].ToUpper(), monLigne, idxLigne, ref _dsControl, ref erreurCetteLigne);
                            
                            if (!String.IsNullOrEmpty(idSejour))
                            {
                                consoCommun.IdSejour = idSejour;
                                consoCommun.NumSequentiel = ListIdentifiantPMSI[finess + "|" + idSejour].NumSequentiel;
                            }
                        }

                        //Controle Nb_LITS_UO_AT
                        if (!controlChampNonNull(param[IdxNbLIT]))
                        {
                            this.AjouterErreurDsControl(ref _dsControl, CodeErreur("FX-C01"), Controle.LIB_FCONSO_C01, monLigne, true, idxLigne);
                            erreurCetteLigne = true;
                        }
                        else
                        {
                            // A comma is rejected outright, so only a point can serve as the
                            // decimal separator.
                            if ( param[IdxNbLIT].Contains(","))
                            {
                                this.AjouterErreurDsControl(ref _dsControl, "CG004", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG004, monLigne, true, idxLigne);
                                erreurCetteLigne = true;
                            }
                            else 
                            { 
                                decimal nbLIT = 0;
                                // A value that fails to parse is left at 0, so text such as "abc"
                                // is reported as FX-C03 rather than as a format error.
                                decimal.TryParse(param[IdxNbLIT], out nbLIT);
                            
                                if (nbLIT == 0)
                                {
                               
                                    this.AjouterErreurDsControl(ref _dsControl, CodeErreur("FX-C03"), Controle.LIB_FCONSO_C03
                                                                    , monLigne, true, idxLigne);
                                    erreurCetteLigne = true;
                                }
                                else if (nbLIT < 0)
                                {
                                    this.AjouterErreurDsControl(ref _dsControl, CodeErreur("FX-C02"), Controle.LIB_FCONSO_C02
                                                                    , monLigne, true, idxLigne);
                                    erreurCetteLigne = true;
                                }
                                // The count is stored even when rejected, but a rejected line
                                // never reaches the saved list or the totals.
                                consoCommun.NbUO = nbLIT;
                            }
                        }
                        
                        if ( ! controlChampNonNull(param[idxSA]))
                        {
                            this.AjouterErreurDsControl(ref _dsControl, CodeErreur("FX-C06"), Controle.LIB_FCONSO_C06.Replace("SAxx", NomTypeSALibelle),
                                                   monLigne, true, idxLigne);
                            erreurCetteLigne = true;
                        }
                        else
                        {
                          
                            // The SA is compared after trimming; an unknown SA is reported with
                            // FX-C04 but is still recorded as met.
                            if (!lstSA.Exists(f => f.Numero == param[idxSA].Trim()))
                            {
                                    this.AjouterErreurDsControl(ref _dsControl, CodeErreur("FX-C04"), Controle.LIB_FCONSO_C04.Replace("SAxx", NomTypeSALibelle),
                                                                 monLigne, true, idxLigne);
                                    erreurCetteLigne = true;
                            }
                            consoCommun.SA = param[idxSA].Trim();
                            _lstSA_fichier.Add(consoCommun.SA);
                        }
                    }
                    
                    #region TRT Doublons
                    // Only fully valid lines are matched against duplicate stays and kept for
                    // saving.
                    if (!erreurCetteLigne)
                    {

                        foreach (RSS s in _listeSejourDoublon28)
                        {

                            if (s.NumSejour == consoCommun.IdSejour && s.Finess == consoCommun.Finess )
                            {
                                // The key is built from the raw SA field, not the trimmed one,
                                // plus the duplicate's FINESS and admin number; the first match
                                // creates a smoothing row with Compteur 1 and the line's units as
                                // NbLis1, and later matches only raise the counter.
                                String key = s.Finess + "|" + s.NumAdmin + "|" + param[idxSA];
                                if (!_lstLissage.ContainsKey(key))
                                {
                                    LissageConso lis = new LissageConso();
                                    lis.IdFichier = Idfichier;
                                    lis.Finess = s.Finess;
                                    lis.NumSejour = s.NumSejour;
                                    lis.NumAdmin = s.NumAdmin;
                                    lis.TypeSA = consoCommun.SA;
                                    lis.NbLis1 = consoCommun.NbUO;
                                    lis.AffectationInitiale = (int)TypeAffectationInitiale.Simple;
                                    lis.Compteur = 1;
                                    _lstLissage.Add(key,lis);
                                }
                                else
                                {
                                    _lstLissage[key].Compteur++;
                                }
                            }
                        }
                        _lstConsoCommun.Add(consoCommun);

                        // Adds the units to the SA total; for SA "A1" on two lines with 3 and 2
                        // units the report shows 5.
                        if (_totalUO.ContainsKey(consoCommun.SA))
                        {
                            _totalUO[consoCommun.SA] += consoCommun.NbUO;
                        }
                    }
                    #endregion

                    // One bad line makes the whole file blocking, while reading continues to list
                    // every error.
                    erreurIrredecible |= erreurCetteLigne;
                }
            }

           
            catch (ControlerSrv.AnnulationImportException)
            {
                // A cancellation ends the file with false; the finally block still closes the
                // reader.
                return false;
            }
            catch (System.Exception e)
            {
                throw new AramisException(e, "ControlerFichierConsoCOMMUM");
            }
            finally
            {
                if (myStream != null)
                    myStream.Close();

            }
            return !erreurIrredecible;
        }
  
        /// <summary>
        /// Replaces each "X" in the code with the file identifier, so "FX-C01" with file 3 gives
        /// "F3-C01" while a code such as "CG008" is unchanged.
        /// </summary>
        private String CodeErreur(String CodeAChanger)
        {
            try
            {
                return CodeAChanger.Replace("X", IdFichier_renseigne.ToString());
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "CodeErreur");
            }
        }
        
        /// <summary>
        /// Returns true when the file has not been imported successfully and the subclass expects
        /// at least one SA; the file lookup runs before the try, so its failures are not wrapped.
        /// </summary>
        public Boolean FichierObligatoire()
        {
            Boolean res = false;
            FichierImport fic = new FichierImportSrv().RecupererFichierImportParId(IdFichier_renseigne);

            try
            {
                if (!fic.ImportOK && RenvoieListeSAControler().Count != 0)
                {
                    res = true;
                }
                return res;
            }
            catch (System.Exception ex)
            {
                throw new AramisException(ex, "FichierObligatoire");
            }
        }

        /// <summary>
        /// Replaces the smoothing rows of file Ident: ensures the table exists, deletes its old
        /// rows, then inserts all entries in one call, and an insert that returns false becomes a
        /// wrapped exception.
        /// </summary>
        public void EnregistrerLissage(List<LissageConso> lstLissage, Int32 Ident)
        {
            try
            {
                CreationTableLissage();
                List<Format> formats = new List<Format>();
                //suppression du Lissgae deja existant
                Etat.BaseEtab.Selection(String.Format(RequeteMCO.DELETE_LISSAGE_CONSO, Ident));

                foreach (LissageConso lis in lstLissage)
                {
                    Format olignedeDonnee = new Format();
                    // Each row takes its identifier from the entry itself, which was set from
                    // Idfichier when the entry was created.
                    olignedeDonnee.ChampFormat.Add(new ChampFormat("Identifiant", 0, 0, DbType.Int32, lis.IdFichier, null));
                    olignedeDonnee.ChampFormat.Add(new ChampFormat("Finess", 0, 0, DbType.String, lis.Finess, null));
                    olignedeDonnee.ChampFormat.Add(new ChampFormat("NumSejour", 0, 0, DbType.String, lis.NumSejour, null));
                    olignedeDonnee.ChampFormat.Add(new ChampFormat("NumAdmin", 0, 0, DbType.String, lis.NumAdmin, null));
                    olignedeDonnee.ChampFormat.Add(new ChampFormat("NumSA", 0, 0, DbType.String, lis.TypeSA, null));
                    olignedeDonnee.ChampFormat.Add(new ChampFormat("NbLis1", 0, 0, DbType.Int32, lis.NbLis1, null));
                    olignedeDonnee.ChampFormat.Add(new ChampFormat("NbLis2", 0, 0, DbType.Int32, lis.NbLis2, null));
                    olignedeDonnee.ChampFormat.Add(new ChampFormat("NbLis3", 0, 0, DbType.Int32, lis.NbLis3, null));
                    olignedeDonnee.ChampFormat.Add(new ChampFormat("NbLis4", 0, 0, DbType.Int32, lis.NbLis4, null));
                    olignedeDonnee.ChampFormat.Add(new ChampFormat("AffectationInitiale", 0, 0, DbType.Int32, lis.AffectationInitiale, null));
                    formats.Add(olignedeDonnee);


                }
                if (!Etat.BaseEtab.Insertion(String.Format(RequeteMCO.INSERTION_LISSAGE_CONSO, NomTABLE), formats))
                {
                    throw new Exception(String.Format(Message.ERREUR_INSERTION_TABLE, String.Format(RequeteMCO.INSERTION_LISSAGE_CONSO, NomTABLE)));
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
                // The smoothing table is created only when missing and never dropped, so rows of
                // other files stay in place.
                if (!Etat.BaseEtab.VerificationTableExist(RequeteMCO.TABLE_LISSAGE_CONSO))
                {
                    Etat.BaseEtab.CreationNouvelleTable(RequeteMCO.CREATION_TABLE_LISSAGE_CONSO);
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "CreationTableLissageConso");
            }
        }

        /// <summary>
        /// Returns false when the smoothing table does not exist; otherwise true when at least one
        /// row has this file identifier.
        /// </summary>
        public static Boolean LissageConsoExiste(Int32 IdFichier) 
        {
            try
            {
                Boolean res = false;
                if (Etat.BaseEtab.VerificationTableExist(RequeteMCO.TABLE_LISSAGE_CONSO))
                {
                    return 0 < Etat.BaseEtab.SelectionCount(RequeteMCO.SELECT_LISSAGE_CONSO_COUNT_FICHIER.Replace("@identifiant", IdFichier.ToString()));
                }
                return res;

            }
            catch (System.Exception e)
            {
                throw new AramisException(e, "ConsoCommun.LissageExiste");
            }
        }


        /// <summary>
        /// Reads the saved lines back; a missing table gives an empty list instead of an error.
        /// </summary>
        public List<ConsoCOMMUN> ExportDonnees()
        {
            try
            {
                if (Etat.BaseEtab.VerificationTableExist(NomTABLE))
                {
                    return TransformeEnListObj(Etat.BaseEtab.Selection(String.Format(RequeteMCO.SELECT_EXPORT_CONSOSOMMUN, NomTABLE)));
                }
                else
                    return new List<ConsoCOMMUN>();
            }
            catch (System.Exception e)
            {
                throw new AramisException(e, "ExportDonnees");
            }
        }

        /// <summary>
        /// Loads the saved lines for smoothing duplicates, keyed by FINESS, stay and SA.
        /// </summary>
        public Dictionary<String, ConsoCOMMUN> ExportTousDoublonsPourLissage(Int32 idFichier)
        {
            try
            {
                Dictionary<String, ConsoCOMMUN> lstConsoCommun = new Dictionary<String, ConsoCOMMUN>();
                String request = String.Format(RequeteMCO.SELECT_EXPORT_Tous_DOUBLON_LISSAGE_CONSO, idFichier);
                return TransformeEnDicoConsoLissage(Etat.BaseEtab.Selection(request));
            }
            catch (System.Exception e)
            {
                throw new AramisException(e, "ExportTousDoublonsPourLissage");
            }
        }


        /// <summary>
        /// Transforme les résultats récupérés de la requete en liste de conso commun 
        /// avec tous les attributs nécessaire à la vérification de l'application du lissage en doublons
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private Dictionary<String, ConsoCOMMUN> TransformeEnDicoConsoLissage(List<List<object>> list)
        {
            // Maps result columns 0 to 5 and 8 by position; columns 6 and 7 are not read, so the
            // query must keep this column order.
            Dictionary<String, ConsoCOMMUN> monRes = new Dictionary<String, ConsoCOMMUN>();
            try
            {
                foreach (List<object> ligneList in list)
                {
                    
                    ConsoCOMMUN conso = new ConsoCOMMUN()
                    {
                        Finess = Convert.ToString(ligneList[0])
                        ,
                        IdSejour = Convert.ToString(ligneList[1])
                        ,
                        NumAdmin = Convert.ToString(ligneList[2])
                        ,
                        NumSequentiel = Convert.ToString(ligneList[3])
                        ,
                        NbUO = Convert.ToDecimal(ligneList[4])
                        ,
                        NbLis2 = !ligneList[5].Equals(DBNull.Value) ?
                                        (Decimal?)Convert.ToDecimal(ligneList[5])
                                         : null,
                        SA = Convert.ToString(ligneList[8])

                    };
                    //Ajout le num SA en + car le tri se fait sur lignne avant le lissage et si limage ID +1 
                    // la 2 élément est bien le second sejour
                    String cle = conso.Finess + "|" + conso.IdSejour +"|"+ conso.SA;
                    
                    // Dictionary.Add throws on a repeated FINESS, stay and SA key, and the error
                    // comes out wrapped as an AramisException.
                    monRes.Add(cle, conso);

                }
                return monRes;
            }
            catch (Exception e)
            {
                throw new AramisException(e, "TransformeEnDicoConsoLissage");
            }
        }

        /// <summary>
        /// Maps columns 0 to 5 by position: FINESS, stay, sequential number, units, NbLis2 and SA,
        /// with a database null giving a null NbLis2.
        /// </summary>
        private List<ConsoCOMMUN> TransformeEnListObj(List<List<object>> list)
        {
            List<ConsoCOMMUN> monRes = new List<ConsoCOMMUN>();
            try
            {
                foreach (List<object> ligneList in list)
                {
                    ConsoCOMMUN conso = new ConsoCOMMUN()
                    {
                        Finess = Convert.ToString(ligneList[0])
                        ,
                        IdSejour = Convert.ToString(ligneList[1])
                        ,
                        NumSequentiel = Convert.ToString(ligneList[2])
                        ,
                        NbUO = Convert.ToDecimal(ligneList[3])
                        ,
                        NbLis2 = !ligneList[4].Equals(DBNull.Value) ?
                                        (Decimal?)Convert.ToDecimal(ligneList[4])
                                         : null,
                        SA = Convert.ToString(ligneList[5])

                    };
                    monRes.Add(conso);
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "TransformeEnListObj");
            }
            return monRes;
        }

        
        /// <summary>
        /// Always throws a wrapped NotSupportedException; a derived class has to override it with
        /// the list of expected SA.
        /// </summary>
        public virtual List<SA> RenvoieListeSAControler()
        {
            try
            {
                throw new NotSupportedException();
            }
            catch (Exception e)
            {
                throw new AramisException(e, "RenvoieListeSAControler");
            }
        }

        /// <summary>
        /// Always throws a wrapped NotSupportedException unless a derived class overrides it.
        /// </summary>
        public virtual List<SA> RenvoieListeSAArcanh()
        {
            try
            {
                throw new NotSupportedException();
            }
            catch (Exception e)
            {
                throw new AramisException(e, "RenvoieListeSAArcanh");
            }
        }


        /// <summary>
        /// Recreates the table, then inserts every line inside one transaction; any failed insert
        /// throws, rolls back the inserts and leaves the table empty.
        /// </summary>
        public void Enregistrer(List<ConsoCOMMUN> lstConso)
        {
            //Creer Table
            try
            {
                // Drops and recreates the table, so it only ever holds the lines of the latest
                // successful run.
                CreationTable();
                Etat.BaseEtab.DemarrerTransaction();
                String request = "";
                foreach (ConsoCOMMUN aConso in lstConso)
                {
                    // Text values are quoted with their apostrophes doubled, so O'Neil becomes
                    // 'O''Neil'; a null NbLis2 is written as ''.
                    request = RequeteMCO.INSERTION_CONSOCOMMUN.Replace("{0}", NomTABLE)
                        .Replace("@Finess", "'" + EchapperValeur(aConso.Finess) + "'")
                        .Replace("@IdSejour", "'" + EchapperValeur(aConso.IdSejour) + "'")
                        .Replace("@NumSequentiel", "'" + EchapperValeur(aConso.NumSequentiel) + "'")
                        .Replace("@NbUO", aConso.NbUO.ToString())
                        .Replace("@NbLis2", "'" + aConso.NbLis2.ToString() + "'")
                        .Replace("@SA", EchapperValeur(aConso.SA));

                    if (!Etat.BaseEtab.Insertion(request))
                    {
                        throw new Exception(String.Format(Message.ERREUR_INSERTION_TABLE, String.Format(RequeteMCO.INSERTION_CONSOCOMMUN, NomTABLE)));
                    }
                }
                // The index is created only after the commit, so a rolled-back run never reaches
                // it.
                Etat.BaseEtab.ValiderTransaction();

                //Creation Index
                CreationIndexTableCommun();
            }
            catch (Exception e)
            {
                Etat.BaseEtab.AnnulerTransaction();
                throw new AramisException(e, "EnregistrerConsoCommun");
            }
        }

        /// <summary>
        /// Doubles each apostrophe for SQL text literals; null is returned as null.
        /// </summary>
        private static String EchapperValeur(String valeur)
        {
            return valeur == null ? null : valeur.Replace("'", "''");
        }

        private void CreationTable()
        {
            try
            {
                if (Etat.BaseEtab.VerificationTableExist(NomTABLE))
                {
                    // An existing table is dropped first so no rows from an earlier run survive.
                    Etat.BaseEtab.DropTable(String.Format(Quatevia.ENCC.AramisBase.SERVICE.Requete.DROP_TABLE, NomTABLE));
                }
                // Creation that reports false is turned into an exception carrying the table name.
                if (!Etat.BaseEtab.CreationNouvelleTable(String.Format(RequeteMCO.CREATION_TABLE_CONSO_COMMUN, NomTABLE)))
                {
                    throw new Exception(String.Format(Message.ERREUR_CREATION_TABLE, NomTABLE));
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "CreationTableConsoCommun");
            }
        }

        private void CreationIndexTableCommun()
        {
            try
            {
                // Closes the shared connection before the index query is run through
                // ExecuterRequete.
                Etat.BaseEtab._connexion.Close();
                Etat.BaseEtab.ExecuterRequete(String.Format(RequeteMCO.CREATION_INDEX_CONSO_COMMUN, NomTABLE));
            }
            catch (Exception e)
            {
                throw new AramisException(e, "CreationIndexTableCommun");
            }
        }
    }
}
