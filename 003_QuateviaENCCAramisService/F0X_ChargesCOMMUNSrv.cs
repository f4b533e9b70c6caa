/*
 * Checks a charges file line by line against settings a subclass puts in the public fields, then
 * stores the valid charges. ControlerChargesCOMMUN resets the per-run lists and loads séjour
 * duplicates and SA once. It then sends either each file of a directory (multi-FINESS) or the
 * single file through ControlerFichierChargesCOMMUN. Valid lines fill _lstCharges and, for
 * duplicate séjours, _lstLissage. Only when no file had an error are both saved through
 * Enregistrer and the output file generated, and the finally block always records the control
 * result and validates the step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;

namespace Quatevia.ENCC.Aramis.Service
{
    /// <summary>
    /// Contrôle commun des fichiers de charges : [FINESS;]IdSejour;TypeDepense;Montant;Date[;CodeUCD (7, 8)][;SA (7)]
    /// </summary>
    public class F0X_ChargesCOMMUNSrv : FichierEntreeMCOSrv
    {
        /// <summary>
        /// Table that receives this file's charges; it is formatted into the create, delete, insert
        /// and index queries.
        /// </summary>
        public String NomTABLE = String.Empty;
        public String nomFicDetailErreurs = String.Empty;
        public String ExtensionFicSortie = String.Empty;
        /// <summary>
        /// File number: becomes Idfichier and the Identifiant column, replaces the X in error codes
        /// and identifies the output file.
        /// </summary>
        public Int32 IdFichier_renseigne;
        /// <summary>
        /// Field count including FINESS; it also switches optional fields on: above 5 the UCD code
        /// is read, above 6 the SA number is required.
        /// </summary>
        public Int32 NbChampAttendu;
        public String LibTypeDepense = String.Empty;
        public String LibCodeUCD = String.Empty;
        private List<ChargesCOMMUN> _lstCharges = new List<ChargesCOMMUN>();
        /// <summary>
        /// Keyed Finess|NumAdmin|TypeDepense; the value is the only charge for that key, or null
        /// once a second one arrives.
        /// </summary>
        private Dictionary<String, ChargesCOMMUN> _lstLissage = new Dictionary<String, ChargesCOMMUN>();
        /// <summary>
        /// Séjours with administrative duplicates; a charge matching one of them gets its NumAdmin
        /// and a smoothing key.
        /// </summary>
        private List<RSS> _listeSejourDoublon28 = new List<RSS>();
        private List<SA> _lstSA = new List<SA>();

        public dsControle ControlerChargesCOMMUN(String cheminFichierOuRepertoire)
        {
            // Idfichier is set first because FichierImport and Enregistrer use it.
            this.Idfichier = this.IdFichier_renseigne;
            Boolean erreurIrredecible = false;
            _dsControl = new dsControle();
            _dsControl.FichierEnControl = new FichierImport(this.Idfichier, cheminFichierOuRepertoire);
            base.VerifierFichierDetailErreurOuvert(_nomRepFichiers + this.nomFicDetailErreurs);
            RepertoireVide(cheminFichierOuRepertoire);
            try
            {
                // The lists are rebuilt on each call, so a second import does not carry over
                // earlier charges.
                _lstCharges = new List<ChargesCOMMUN>();
                _lstLissage = new Dictionary<String, ChargesCOMMUN>();
                // Duplicates and SA are read once per run and reused for every line of every file.
                _listeSejourDoublon28 = new ControleDoublonSrv().RecupererTousLesDoublons28();
                _lstSA = new SaSrv().RecupererTouteSA();
                // Nbligne is reset only here, so in multi-FINESS mode it totals the lines of all
                // files.
                base.Nbligne = 0;

                if (Etat.EtabEnCours.EstMultiFiness)
                {
                    // With more than one file, a file whose first line fails the delimiter check
                    // is skipped instead of failing the run.
                    GererMultiFichiers = new DirectoryInfo(cheminFichierOuRepertoire).GetFiles().Length > 1;
                    foreach (FileInfo fic in new DirectoryInfo(cheminFichierOuRepertoire).GetFiles())
                    {
                        // The loop goes on after a failed file, so the errors of every file are
                        // collected.
                        if (!ControlerFichierChargesCOMMUN(fic.FullName))
                            erreurIrredecible = true;
                    }
                }
                else
                {
                    GererMultiFichiers = false;
                    erreurIrredecible = !ControlerFichierChargesCOMMUN(cheminFichierOuRepertoire);
                }
                NomFichierImportEnCours = null;

                if (!erreurIrredecible)
                {
                    // Null values, which mark keys with more than one charge, are left out; e.g.
                    // two type-3 charges on one administrative stay leave a null entry, and
                    // nothing is stored for that key in the smoothing table.
                    List<ChargesCOMMUN> lstLis = _lstLissage.Values.Where(c => c != null).ToList();
                    // Both tables are written before the output file is generated; the last
                    // argument is true when at least one charge was kept for smoothing.
                    Enregistrer(NomTABLE, _lstCharges);
                    Enregistrer(RequeteMCO.TABLE_LISSAGE_CHARGES, lstLis);
                    new FichierSortieMCOSrv().GenererFichierSortieCHARGE(IdFichier_renseigne, ExtensionFicSortie, _lstCharges, lstLis.Count > 0);
                }
                // Returning here still runs the finally block, which records the result and
                // validates the step.
                return _dsControl;
            }
            catch (ControlerSrv.AnnulationImportException)
            {
                // A cancelled import is not rethrown: the finally block records it as an
                // irreducible error and the method returns the control set below.
                erreurIrredecible = true;
            }
            catch (System.Exception e)
            {
                erreurIrredecible = true;
                // Other exceptions are wrapped, and the finally block records the control before
                // the exception leaves.
                throw new AramisException(e, "ControlerChargesCOMMUN");
            }
            finally
            {
                EnregistrerDsControl(_dsControl, erreurIrredecible, Nbligne, nomFicDetailErreurs);
                this.ValiderEtapFichier();
            }
            return _dsControl;
        }

        /// <summary>
        /// Returns false when any line had an error or the import was cancelled, and true
        /// otherwise, including for a skipped file; valid charges are added to _lstCharges as it
        /// goes.
        /// </summary>
        private bool ControlerFichierChargesCOMMUN(string fichierCtrl)
        {
            StreamReader myStream = null;
            bool erreurIrredecible = false;
            bool erreurCetteLigne = false;
            String monLigne = null;
            int idxLigne = 0;

            try
            {
                myStream = new StreamReader(fichierCtrl);
                NomFichierImportEnCours = new FileInfo(fichierCtrl);

                while ((monLigne = myStream.ReadLine()) != null)
                {
                    // Nbligne counts every line, blank ones too, across files; idxLigne restarts
                    // at 1 for each file and is the line number given in errors.
                    Nbligne++;
                    idxLigne++;
                    erreurCetteLigne = false;

                    if (String.IsNullOrEmpty(monLigne.Trim())) continue;

                    if (!this.controledelimiteur(monLigne))
                    {
                        // In multi-file mode a bad first line means the file is not read at all:
                        // one error with line -1 is added and true is returned, so the run does
                        // not fail.
                        if (idxLigne == 1 && GererMultiFichiers)
                        {
                            AjouterErreurDsControl(ref _dsControl, "CG001", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG001 + " - Fichier non traité " + NomFichierImportEnCours.Name
                                , monLigne, true, -1);
                            return true;
                        }
                        // Anywhere else, a delimiter error fails the run, but reading continues so
                        // later lines are still reported.
                        this.AjouterErreurDsControl(ref _dsControl, "CG001", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG001, monLigne, true, idxLigne);
                        erreurIrredecible = true;
                        continue;
                    }

                    //Contrôler le nombre de champ (sans FINESS en mono-FINESS : un champ de moins)
                    String[] param = monLigne.Split(';');
                    // Multi-FINESS lines must carry every field, while mono-FINESS lines may drop
                    // FINESS; e.g. for file 9 (5 fields), 5 or 4 fields pass, and 3 or 6 give
                    // CG002.
                    if ((Etat.EtabEnCours.EstMultiFiness && param.Length != NbChampAttendu)
                        || (!Etat.EtabEnCours.EstMultiFiness && param.Length != NbChampAttendu && param.Length != NbChampAttendu - 1))
                    {
                        this.AjouterErreurDsControl(ref _dsControl, "CG002", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG002, monLigne, true, idxLigne);
                        erreurIrredecible = true;
                        continue;
                    }
                    Utils.TransformationParametre(ref param, ref monLigne);
                    // Fields are read at idx + n. With FINESS present idx is 1, so on a 6-field
                    // line of file 8 IdSejour is param[1] and UCD is param[5]; without FINESS they
                    // are param[0] and param[4].
                    int idx = param.Length == NbChampAttendu ? 1 : 0;

                    ChargesCOMMUN charge = new ChargesCOMMUN();
                    // Default FINESS for lines without that column; it is replaced just below when
                    // the column is present.
                    charge.Finess = Etat.EtabEnCours.FINESS;
                    if (idx == 1)
                    {
                        charge.Finess = param[0];
                        if (!Etat.EtabEnCours.EstFinessGere(param[0]))
                        {
                            this.AjouterErreurDsControl(ref _dsControl, "CG008", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG008, monLigne, true, idxLigne);
                            // An unmanaged FINESS marks the line as in error, but checks carry on
                            // so every error of the line is listed.
                            erreurCetteLigne = true;
                        }
                    }

                    if (!this.controlChampNonNull(param[idx]))
                    {
                        // The CG006 message differs for establishments with dialysis and no
                        // séjour.
                        this.AjouterErreurDsControl(ref _dsControl, "CG006", Etat.EtabEnCours.AvecEtabDialyseSansSejour ? Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG006_DIALYSE
                            : Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG006, monLigne, true, idxLigne);
                        erreurCetteLigne = true;
                    }
                    else
                    {
                        // The identifier check may set erreurCetteLigne through ref; a non-empty
                        // result is then looked up in ListIdentifiantPMSI under Finess|IdSejour.
                        String idSejour = ControlerIdentifiantPMSI(charge.Finess, param[idx].ToUpper(), monLigne, idxLigne, ref _dsControl, ref erreurCetteLigne);
                        if (!String.IsNullOrEmpty(idSejour))
                        {
                            charge.IdSejour = idSejour;
                            charge.NumSequentiel = ListIdentifiantPMSI[charge.Finess + "|" + idSejour].NumSequentiel;
                        }
                    }

                    //Type de dépense
                    if (!controlChampNonNull(param[idx + 1]))
                    {
                        this.AjouterErreurDsControl(ref _dsControl, CodeErreur("FX-C01"), Controle.LIB_FCHARGES_C01, monLigne, true, idxLigne);
                        erreurCetteLigne = true;
                    }
                    else if (!int.TryParse(param[idx + 1], out charge.TypeDepense) || charge.TypeDepense <= 0)
                    {
                        this.AjouterErreurDsControl(ref _dsControl, CodeErreur("FX-C02"), LibTypeDepense, monLigne, true, idxLigne);
                        erreurCetteLigne = true;
                    }

                    //Montant
                    if (!controlChampNonNull(param[idx + 2]))
                    {
                        this.AjouterErreurDsControl(ref _dsControl, CodeErreur("FX-C03"), Controle.LIB_FCHARGES_C03, monLigne, true, idxLigne);
                        erreurCetteLigne = true;
                    }
                    else if (param[idx + 2].Contains(","))
                    {
                        this.AjouterErreurDsControl(ref _dsControl, "CG004", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG004, monLigne, true, idxLigne);
                        erreurCetteLigne = true;
                    }
                    else
                    {
                        // Parsed with the invariant culture. If parsing fails Montant is 0 and
                        // falls into FX-C04, so "12.50" gives 12.50 while "abc" gives the
                        // zero-amount error.
                        decimal.TryParse(param[idx + 2], NumberStyles.Number, CultureInfo.InvariantCulture, out charge.Montant);
                        if (charge.Montant == 0)
                        {
                            this.AjouterErreurDsControl(ref _dsControl, CodeErreur("FX-C04"), Controle.LIB_FCHARGES_C04, monLigne, true, idxLigne);
                            erreurCetteLigne = true;
                        }
                        else if (charge.Montant < 0)
                        {
                            this.AjouterErreurDsControl(ref _dsControl, CodeErreur("FX-C05"), Controle.LIB_FCHARGES_C05, monLigne, true, idxLigne);
                            erreurCetteLigne = true;
                        }
                    }

                    //Date (jjmmaaaa)
                    DateTime date;
                    // The raw text is kept as the stored date; a value that does not parse gives
                    // FX-C07 and keeps the line out of the charges.
                    charge.Date = param[idx + 3];
                    if (!controlChampNonNull(charge.Date))
                    {
                        this.AjouterErreurDsControl(ref _dsControl, CodeErreur("FX-C06"), Controle.LIB_FCHARGES_C06, monLigne, true, idxLigne);
                        erreurCetteLigne = true;
                    }
                    else if (!DateTime.TryParseExact(charge.Date, "ddMMyyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                    {
                        this.AjouterErreurDsControl(ref _dsControl, CodeErreur("FX-C07"), Controle.LIB_FCHARGES_C07, monLigne, true, idxLigne);
                        erreurCetteLigne = true;
                    }

                    //Code UCD facultatif (fichiers 7 et 8)
                    long codeUCD;
                    // The field-count test comes first, so a 5-field file never reads param[idx +
                    // 4]; an empty UCD field is allowed and leaves CodeUCD unset.
                    if (NbChampAttendu > 5 && controlChampNonNull(param[idx + 4]))
                    {
                        if (long.TryParse(param[idx + 4], out codeUCD))
                            charge.CodeUCD = codeUCD;
                        else
                        {
                            this.AjouterErreurDsControl(ref _dsControl, CodeErreur("FX-C08"), LibCodeUCD, monLigne, true, idxLigne);
                            erreurCetteLigne = true;
                        }
                    }

                    //SA (fichier 7)
                    if (NbChampAttendu > 6)
                    {
                        // Only for files with more than 6 fields: the SA number is required and
                        // must match an SA loaded at the start of the run.
                        charge.numSA = param[idx + 5];
                        if (!controlChampNonNull(charge.numSA))
                        {
                            this.AjouterErreurDsControl(ref _dsControl, CodeErreur("FX-C11"), Controle.LIB_F7_C11, monLigne, true, idxLigne);
                            erreurCetteLigne = true;
                        }
                        else if (!_lstSA.Exists(sa => sa.Numero == charge.numSA))
                        {
                            this.AjouterErreurDsControl(ref _dsControl, CodeErreur("FX-C12"), Controle.LIB_F7_C12, monLigne, true, idxLigne);
                            erreurCetteLigne = true;
                        }
                    }

                    #region TRT Doublons
                    // Lines with any error are neither kept nor used for smoothing.
                    if (!erreurCetteLigne)
                    {
                        // Every duplicate entry matching the séjour and FINESS gives the charge
                        // its NumAdmin and updates its key; e.g. type-2 charges for séjours 101
                        // and 102 under administrative stay 77 first store "F|77|2", then set it
                        // to null.
                        foreach (RSS s in _listeSejourDoublon28)
                        {
                            if (s.NumSejour == charge.IdSejour && s.Finess == charge.Finess)
                            {
                                charge.NumAdmin = s.NumAdmin;
                                String key = s.Finess + "|" + s.NumAdmin + "|" + charge.TypeDepense;
                                //Plusieurs charges du même séjour administratif pour ce type : pas de lissage (null)
                                if (!_lstLissage.ContainsKey(key))
                                    _lstLissage.Add(key, charge);
                                else
                                    _lstLissage[key] = null;
                            }
                        }
                        // Error-free charges go to the file table whether or not they are
                        // smoothed.
                        _lstCharges.Add(charge);
                    }
                    #endregion

                    // Any line error fails the whole file.
                    erreurIrredecible |= erreurCetteLigne;
                }
            }
            catch (ControlerSrv.AnnulationImportException)
            {
                // Cancellation ends the file at once and reports it as failed.
                return false;
            }
            catch (System.Exception e)
            {
                throw new AramisException(e, "ControlerFichierChargesCOMMUN");
            }
            finally
            {
                // The stream is closed on every path, including the early return for a skipped
                // file.
                if (myStream != null)
                    myStream.Close();
            }
            return !erreurIrredecible;
        }

        private String CodeErreur(String CodeAChanger)
        {
            // Every X becomes the file number: "FX-C01" gives "F8-C01" for file 8.
            return CodeAChanger.Replace("X", IdFichier_renseigne.ToString());
        }

        /// <summary>Enregistre les charges du fichier dans la table (celle du fichier ou celle du lissage)</summary>
        private void Enregistrer(String table, List<ChargesCOMMUN> lstCharges)
        {
            try
            {
                // The create query runs with the table name filled in; the loop then builds one
                // Format row per charge with the same column list.
                Etat.BaseEtab.CreationNouvelleTable(String.Format(RequeteMCO.CREATION_TABLE_CHARGES_COMMUN, table));
                List<Format> formats = new List<Format>();
                foreach (ChargesCOMMUN charge in lstCharges)
                {
                    Format f = new Format();
                    // Identifiant carries the file number, which the delete below uses to pick
                    // this file's rows.
                    f.ChampFormat.Add(new ChampFormat("Identifiant", 0, 0, DbType.Int32, Idfichier));
                    f.ChampFormat.Add(new ChampFormat("Finess", 0, 0, DbType.String, charge.Finess));
                    f.ChampFormat.Add(new ChampFormat("IdSejour", 0, 0, DbType.String, charge.IdSejour));
                    f.ChampFormat.Add(new ChampFormat("NumSequentiel", 0, 0, DbType.String, charge.NumSequentiel));
                    f.ChampFormat.Add(new ChampFormat("NumAdmin", 0, 0, DbType.String, charge.NumAdmin));
                    f.ChampFormat.Add(new ChampFormat("TypeDepense", 0, 0, DbType.Int32, charge.TypeDepense));
                    f.ChampFormat.Add(new ChampFormat("Montant", 0, 0, DbType.Decimal, charge.Montant));
                    f.ChampFormat.Add(new ChampFormat("Date", 0, 0, DbType.String, charge.Date));
                    f.ChampFormat.Add(new ChampFormat("CodeUCD", 0, 0, DbType.Int64, charge.CodeUCD));
                    f.ChampFormat.Add(new ChampFormat("numSA", 0, 0, DbType.String, charge.numSA));
                    formats.Add(f);
                }
                // Deleting this file's previous rows and inserting the new ones share one
                // transaction, so a failed insert rolls back and leaves the old rows.
                Etat.BaseEtab.DemarrerTransaction();
                Etat.BaseEtab.ExecuterRequete(String.Format(RequeteMCO.DELETE_CHARGES_COMMUN, table, Idfichier));
                if (!Etat.BaseEtab.Insertion(String.Format(RequeteMCO.INSERTION_CHARGES_COMMUN, table), formats))
                    throw new Exception(Message.ERREUR_INSERTION_TABLE);
                Etat.BaseEtab.ValiderTransaction();
                Etat.BaseEtab.ExecuterRequete(String.Format(RequeteMCO.CREATION_INDEX_CHARGES_COMMUN, table));
            }
            catch (Exception e)
            {
                // Any error rolls back and is wrapped with this method's label.
                Etat.BaseEtab.AnnulerTransaction();
                throw new AramisException(e, "EnregistrerCharges");
            }
        }

        /// <summary>Chaque RSS des séjours lissés du fichier, par Finess|IdSejour|TypeDepense</summary>
        public Dictionary<String, ChargesCOMMUN> ExportTousDoublonsPourLissage(Int32 idFichier)
        {
            Dictionary<String, ChargesCOMMUN> dico = new Dictionary<String, ChargesCOMMUN>();
            try
            {
                // An empty dictionary is returned, before any query runs, when either table is
                // missing.
                if (!Etat.BaseEtab.VerificationTableExist(RequeteMCO.TABLE_LISSAGE_CHARGES) || !Etat.BaseEtab.VerificationTableExist("SEJOURDOUBLON"))
                    return dico;
                foreach (List<object> ligne in Etat.BaseEtab.Selection(String.Format(RequeteMCO.SELECT_EXPORT_Tous_DOUBLON_LISSAGE_CHARGES, idFichier)))
                {
                    long codeUCD;
                    // Columns are read by position, so their order must match the select query.
                    ChargesCOMMUN charge = new ChargesCOMMUN()
                    {
                        Finess = Convert.ToString(ligne[0]),
                        IdSejour = Convert.ToString(ligne[1]),
                        NumAdmin = Convert.ToString(ligne[2]),
                        NumSequentiel = Convert.ToString(ligne[3]),
                        TypeDepense = Convert.ToInt32(ligne[4]),
                        Montant = Convert.ToDecimal(ligne[5]),
                        Date = Convert.ToString(ligne[6]),
                        CodeUCD = long.TryParse(Convert.ToString(ligne[7]), out codeUCD) ? codeUCD : (long?)null,
                        numSA = Convert.ToString(ligne[8])
                    };
                    // The key is Finess|IdSejour|TypeDepense; Dictionary.Add throws on a repeated
                    // key, and that surfaces as an AramisException.
                    dico.Add(charge.Finess + "|" + charge.IdSejour + "|" + charge.TypeDepense, charge);
                }
                return dico;
            }
            catch (System.Exception e)
            {
                throw new AramisException(e, "ExportTousDoublonsPourLissage");
            }
        }
    }
}
