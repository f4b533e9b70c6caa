/*
 * Checks an annex information file and, only when no line has a blocking error, rebuilds a
 * database table from its valid rows. ControleAnnexe is the entry point. In multi-FINESS mode it
 * treats its argument as a directory and checks each file in it; otherwise it checks the single
 * file. Every checked file appends its valid records to _lstInfoProg and adds its line count to
 * Nbligne, and these are shared by the check and the save. Enregistrer then drops and recreates
 * the table, inserts the records in one transaction and indexes the table. ExportDonnees reads the
 * table back into InfoProg objects.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using static Quatevia.ENCC.AramisBase.SERVICE.Etat;

namespace Quatevia.ENCC.Aramis.Service
{
    public class F0X_FichiersAnnexesSrv : FichierEntreeMCOSrv
    {
        #region variables
        /// <summary>
        /// File number substituted for each "X" by CodeErreur; set to 10 by InitialiseTypeControle.
        /// </summary>
        public int IdFichier_renseigne;
        /// <summary>
        /// Keys "Finess|séjour" already seen in the current file, used to detect duplicate stays;
        /// recreated for each file checked.
        /// </summary>
        private List<string> _lstsejour_fic;
        /// <summary>
        /// Name of the table that Enregistrer drops, recreates and fills, and that ExportDonnees
        /// tests for.
        /// </summary>
        public string NomTABLE = string.Empty;
        /// <summary>
        /// Valid records collected by every ControleFichierAnnexe call on this instance; only
        /// created at construction, so records keep piling up across files and calls.
        /// </summary>
        private List<Quatevia.ENCC.Aramis.DOMAINE.InfoProg> _lstInfoProg = new List<Quatevia.ENCC.Aramis.DOMAINE.InfoProg>();
        /// <summary>
        /// Name of the error detail file passed to EnregistrerDsControl; ControleAnnexe replaces
        /// the value set at initialisation.
        /// </summary>
        public string nomFicDetailErreurs = string.Empty;
        #endregion

        #region Methodes publiques

        public F0X_FichiersAnnexesSrv()
        {
            // Virtual call from the constructor: a derived override runs before the derived
            // constructor body, so it must not rely on that class's own fields.
            InitialiseTypeControle();
        }
        /// <summary>
        /// Remplace le X par le numero du fichier a controler
        /// </summary>
        public virtual void InitialiseTypeControle()
        {
            try
            {
                NomTABLE = Quatevia.ENCC.Aramis.Service.RequeteMCO.TABLE_INFO_PROG;
                IdFichier_renseigne = 10;
                nomFicDetailErreurs = "ErreurInfoProg.csv";
            }
            catch (Exception ex)
            { throw new AramisException(ex, "InitialiseTypeControleFichier20"); }
        }
        /// <summary>
        /// On demand a effectuer le controle d'un fichier de type info_prog
        /// </summary>
        /// <param name="nomfichier"></param>
        /// <returns></returns>
        public dsControle ControleAnnexe(string nomfichier)
        {
            // The file id is forced to 10 before building the control result, so the FichierImport
            // below and every ControleFichierAnnexe call use it.
            Idfichier = 10;
            bool erreurBloquante = false;
            _dsControl = new dsControle();
            _dsControl.FichierEnControl = new Quatevia.ENCC.AramisBase.DOMAINE.FichierImport(Idfichier, nomfichier);
            nomFicDetailErreurs = "ErreurFichiersAnnexes.csv";

            // The error detail file path is the files directory followed by the name just set.
            VerifierFichierDetailErreurOuvert(_nomRepFichiers + nomFicDetailErreurs);

            RepertoireVide(nomfichier);
            try
            {
                //GererMultiFichiers régle l'affichage de l'entête dans le fichier de restitution:
                // l'entête est déja ecrite lorsque le controle est en multi-fichiers
                Nbligne = 0;
                // In multi-FINESS mode the argument is a directory. With more than one file,
                // GererMultiFichiers is true, and a file whose first line fails the delimiter
                // check is reported once and skipped instead of counted as a blocking error.
                if (Quatevia.ENCC.AramisBase.SERVICE.Etat.EtabEnCours.EstMultiFiness)
                {
                    GererMultiFichiers = ((new DirectoryInfo(nomfichier)).GetFiles().Length > 1);
                    foreach (System.IO.FileInfo fichierCtrlEnCours in (new DirectoryInfo(nomfichier)).GetFiles())
                    {
                        // Any file returning false makes the whole control blocking; a later
                        // successful file does not clear it.
                        if (ControleFichierAnnexe(fichierCtrlEnCours.FullName, Idfichier) == false)
                            erreurBloquante = true;
                        else
                            erreurBloquante = erreurBloquante;
                    }
                }
                else
                {
                    GererMultiFichiers = false;
                    // Single-file mode: the result is blocking exactly when the file check returns
                    // false.
                    erreurBloquante = !ControleFichierAnnexe(nomfichier, Idfichier);
                }
                // Clears the current-file reference once all files are checked, before the save.
                NomFichierImportEnCours = null;

                // Records are saved only when no file had a blocking error, so the table is never
                // rebuilt from a partly invalid import.
                if (!erreurBloquante)
                    Enregistrer(_lstInfoProg);
            }
            catch (ControlerSrv.AnnulationImportException)
            {
                // A cancelled import ends quietly as blocking, with no rethrow; any other
                // exception is also marked blocking and then rethrown wrapped.
                erreurBloquante = true;
            }
            catch (Exception ex)
            {
                erreurBloquante = true;
                throw new AramisException(ex, "ControleAnnexe");
            }
            finally
            {
                // Runs on every path, cancellation and failure included, so the control result is
                // always recorded with the final blocking flag and the total line count from all
                // files.
                EnregistrerDsControl(_dsControl, erreurBloquante, Nbligne, nomFicDetailErreurs);
                ValiderEtapFichier();
            }
            return _dsControl;
        }

        #endregion

        #region Methodes privées
        /// <summary>
        /// Controle le fichier 10 et $fichier de type annexe
        /// </summary>
        /// <param name="fichierCtrl">Nom du fichier a controler</param>
        /// <param name="idFichier">identifiant du fichier en cours</param>
        /// <returns></returns>
        private bool ControleFichierAnnexe(string fichierCtrl, int idFichier)
        {
            // Returns true when no line in the file set a blocking error; also returns true when,
            // in multi-file mode, the first line fails the delimiter check and the file is
            // skipped.
            StreamReader sr = null;

            bool ErreurLignee;
            // Full layout has 7 columns with the FINESS first; outside multi-FINESS mode a
            // 6-column layout without FINESS is also accepted, and the indexes below are shifted
            // for it.
            int nbColonne = 7;
            int idxFinessValeur = 0;
            int idxSejourValeur = 1;
            int idxTypeSejour = 2;
            int idxTypeHospit = 3;
            int idxAdmis2008 = 4;
            int idxAdmisDimanche = 5;
            int idxTypePatient = 6;
            bool erreurFichier = false;
            string strLigne = null;
            // Line number inside this file, used in error entries; Nbligne keeps counting across
            // files.
            int ligneTmp = 0;

            try
            {
                sr = new StreamReader(fichierCtrl);
                NomFichierImportEnCours = new System.IO.FileInfo(fichierCtrl);

                _lstsejour_fic = new List<string>();
                while ((strLigne = sr.ReadLine()) != null)
                {
                    // Blank or whitespace-only lines still advance both counters but are not
                    // checked.
                    Nbligne++;
                    ligneTmp++;
                    ErreurLignee = false;
                    if (!String.IsNullOrEmpty(strLigne.Trim()))
                    {
                        Quatevia.ENCC.Aramis.DOMAINE.InfoProg objIdentificationSejour = new Quatevia.ENCC.Aramis.DOMAINE.InfoProg();
                        if (controledelimiteur(strLigne) == false)
                        {
                            // Only the first line of a file in multi-file mode leads to skipping
                            // the file. The error gets line -1, and the true result keeps it from
                            // counting as blocking.
                            if (ligneTmp == 1 && GererMultiFichiers)
                            {
                                AjouterErreurDsControl(ref _dsControl, "CG001", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG001 + " - Fichier non traité " + NomFichierImportEnCours.Name, strLigne, true, -1);
                                return true;
                            }
                            AjouterErreurDsControl(ref _dsControl, "CG001", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG001, strLigne, true, ligneTmp);
                            erreurFichier = true;
                        }
                        else
                        {
                            // Split on ';' with empty fields kept, e.g.
                            // "123456789;S1;03;01;02;01;04" gives 7 values and "S1;03;01;02;01;04"
                            // gives 6.
                            string[] tmp = strLigne.Split(new char[] { ';' });
                            //Contrôle nb de colonne
                            if ((Quatevia.ENCC.AramisBase.SERVICE.Etat.EtabEnCours.EstMultiFiness && tmp.Length != nbColonne) ||
                                (!Quatevia.ENCC.AramisBase.SERVICE.Etat.EtabEnCours.EstMultiFiness && tmp.Length != nbColonne && tmp.Length != nbColonne - 1))
                            {
                                // A wrong column count marks the line in error, which skips every
                                // field check below; those checks index up to 6 and would go out
                                // of range on a short line.
                                AjouterErreurDsControl(ref _dsControl,"CG002", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG002, strLigne, true, ligneTmp);
                                ErreurLignee = true;
                            }

                            // With 6 columns, every field moves down one index, so the stay id is
                            // read at 0 and the patient type at 5.
                            if (!Quatevia.ENCC.AramisBase.SERVICE.Etat.EtabEnCours.EstMultiFiness && tmp.Length == nbColonne - 1)
                            {
                                idxSejourValeur = 0;
                                idxTypeSejour = 1;
                                idxTypeHospit = 2;
                                idxAdmis2008 = 3;
                                idxAdmisDimanche = 4;
                                idxTypePatient = 5;
                            }
                            else
                            {
                                idxSejourValeur = 1;
                                idxTypeSejour = 2;
                                idxTypeHospit = 3;
                                idxAdmis2008 = 4;
                                idxAdmisDimanche = 5;
                                idxTypePatient = 6;
                            }
                            if (!ErreurLignee)
                            {
                                //Contrôle du FINESS
                                Utils.TransformationParametre(ref tmp, ref strLigne);
                                // The FINESS is checked only when the line carries it; a 6-column
                                // line takes the current establishment's FINESS below.
                                if (tmp.Length == nbColonne)
                                {
                                    if (!Etat.EtabEnCours.EstFinessGere(tmp[idxFinessValeur]))
                                    {
                                        AjouterErreurDsControl(ref _dsControl, "CG008", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG008, strLigne, true, ligneTmp);
                                        ErreurLignee = true;
                                    }
                                }
                                string Finess = Quatevia.ENCC.AramisBase.SERVICE.Etat.EtabEnCours.FINESS;
                                if (tmp.Length == nbColonne)
                                {
                                    Finess = tmp[idxFinessValeur];
                                }
                                // The FINESS is set before the stay check because
                                // ControlerIdentifiantPMSI and the duplicate key both depend on
                                // it.
                                objIdentificationSejour.Finess = Finess;

                                // 20 - Fichier des informations annexes du PMSI
                                if (!controlChampNonNull(tmp[idxSejourValeur]))
                                {
                                    // An empty stay id is reported with one of two messages,
                                    // depending on whether the establishment is set for dialysis
                                    // without stays.
                                    if (Quatevia.ENCC.AramisBase.SERVICE.Etat.EtabEnCours.AvecEtabDialyseSansSejour)
                                        AjouterErreurDsControl(ref _dsControl, "CG006", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG006_DIALYSE, strLigne, true, ligneTmp);
                                    else
                                        AjouterErreurDsControl(ref _dsControl, "CG006", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG006, strLigne, true, ligneTmp);

                                    ErreurLignee = true;
                                }
                                else
                                {
                                    // The id is upper-cased before validation. The call may flag
                                    // the line through ErreurLignee, and its result is stored only
                                    // when not null or empty.
                                    string identifiant = ControlerIdentifiantPMSI(Finess, tmp[idxSejourValeur].ToUpper(), strLigne, ligneTmp, ref _dsControl, ref ErreurLignee);
                                    if (!string.IsNullOrEmpty(identifiant))
                                        objIdentificationSejour.IdSejour = identifiant;
                                }

                                // Type of stay must be present and be one of "01", "02" or "03";
                                // the three fields after it may be empty or take the listed codes,
                                // and type of patient allows "01" to "04".
                                if (!controlChampNonNull(tmp[idxTypeSejour]))
                                {
                                    AjouterErreurDsControl(ref _dsControl, CodeErreur("F20-C01"), Controle.LIB_F20_C01, strLigne, true, ligneTmp);
                                    ErreurLignee = true;
                                }
                                else if (tmp[idxTypeSejour] != string.Empty && tmp[idxTypeSejour] != "01" && tmp[idxTypeSejour] != "02" && tmp[idxTypeSejour] != "03")
                                {
                                    AjouterErreurDsControl(ref _dsControl,CodeErreur("F20-C02"), Controle.LIB_F20_C02, strLigne, true, ligneTmp);
                                    ErreurLignee = true;
                                }
                                if (tmp[idxTypeHospit] != string.Empty && tmp[idxTypeHospit] != "01" && tmp[idxTypeHospit] != "02")
                                {
                                    AjouterErreurDsControl(ref _dsControl,CodeErreur("F20-C03"), Controle.LIB_F20_C03, strLigne, true, ligneTmp);
                                    ErreurLignee = true;
                                }
                                if (tmp[idxAdmis2008] != string.Empty && tmp[idxAdmis2008] != "01" && tmp[idxAdmis2008] != "02")
                                {
                                    AjouterErreurDsControl(ref _dsControl,CodeErreur("F20-C04"), Controle.LIB_F20_C04, strLigne, true, ligneTmp);
                                    ErreurLignee = true;
                                }
                                if (tmp[idxAdmisDimanche] != string.Empty && tmp[idxAdmisDimanche] != "01" && tmp[idxAdmisDimanche] != "02")
                                {
                                    AjouterErreurDsControl(ref _dsControl,CodeErreur("F20-C05"), Controle.LIB_F20_C05, strLigne, true, ligneTmp);
                                    ErreurLignee = true;
                                }
                                if (tmp[idxTypePatient] != string.Empty && tmp[idxTypePatient] != "01" && tmp[idxTypePatient] != "02" && tmp[idxTypePatient] != "03" && tmp[idxTypePatient] != "04")
                                {
                                    AjouterErreurDsControl(ref _dsControl,CodeErreur("F20-C06"), Controle.LIB_F20_C06, strLigne, true, ligneTmp);
                                    ErreurLignee = true;
                                }
                                // For type of stay "03", an empty hospitalisation, admission or
                                // patient field is added with the blocking flag false and leaves
                                // ErreurLignee untouched, so the line is still saved.
                                if (tmp[idxTypeSejour] == "03")
                                {
                                    if (tmp[idxTypeHospit] == string.Empty)
                                        AjouterErreurDsControl(ref _dsControl,CodeErreur("F20-C07"), Controle.LIB_F20_C07, strLigne, false, ligneTmp);
                                    if (tmp[idxAdmis2008] == string.Empty)
                                        AjouterErreurDsControl(ref _dsControl,CodeErreur("F20-C08"), Controle.LIB_F20_C08, strLigne, false, ligneTmp);
                                    if (tmp[idxAdmisDimanche] == string.Empty)
                                        AjouterErreurDsControl(ref _dsControl,CodeErreur("F20-C09"), Controle.LIB_F20_C09, strLigne, false, ligneTmp);
                                    if (tmp[idxTypePatient] == string.Empty)
                                        AjouterErreurDsControl(ref _dsControl,CodeErreur("F20-C10"), Controle.LIB_F20_C10, strLigne, false, ligneTmp);
                                }
                                //Contrôler l'existence des doublons pour ne pas enregistrer le même séjour plusieurs fois
                                if (_lstsejour_fic.Contains(Finess + "|" + tmp[idxSejourValeur]))
                                {
                                    // The key uses the raw stay value, not the upper-cased one. It
                                    // is added even when other checks failed on the line, so a
                                    // later valid line with the same key is reported as a
                                    // duplicate.
                                    AjouterErreurDsControl(ref _dsControl,"F20-C11", Controle.LIB_F20_C11, strLigne, true, ligneTmp);
                                    ErreurLignee = true;
                                }
                                else
                                {
                                    _lstsejour_fic.Add(Finess + "|" + tmp[idxSejourValeur]);
                                }
                            }
                            // Only lines with no blocking error become records; their values are
                            // trimmed before storing.
                            if (!ErreurLignee)
                            {
                                objIdentificationSejour.TypeSejour = tmp[idxTypeSejour].Trim();
                                objIdentificationSejour.TypeHospit = tmp[idxTypeHospit].Trim();
                                objIdentificationSejour.Admis2008 = tmp[idxAdmis2008].Trim();
                                objIdentificationSejour.AdmisDimanche = tmp[idxAdmisDimanche].Trim();
                                objIdentificationSejour.TypePatient = tmp[idxTypePatient].Trim();
                                _lstInfoProg.Add(objIdentificationSejour);
                            }
                            // une seule erreur suffit pour déterminer que le fichier est KO. On évite au casté dû au fonctionnement du OU
                            // pour toutes les lignes du fichier
                            erreurFichier |= ErreurLignee;
                        }
                    }
                }
                // True when no line in this file set erreurFichier.
                return (erreurFichier == false); ;
            }
            catch (ControlerSrv.AnnulationImportException)
            {
                // Cancellation returns false, which ControleAnnexe treats as a blocking error.
                return false;
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "ControleFichierAnnexe");
            }
            finally
            {
                // The reader is closed on every exit, the early return for a skipped file
                // included.
                if (sr != null)
                    sr.Close();
            }
        }

        /// <summary>
        /// Replaces each "X" in the code with IdFichier_renseigne, e.g. "FX-C01" with 10 gives
        /// "F10-C01"; codes without an "X" are returned as they are.
        /// </summary>
        private string CodeErreur(string CodeAChanger)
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
        /// The table is dropped and recreated before the transaction, so it is already emptied even
        /// if an insertion fails and the transaction is rolled back.
        /// </summary>
        public void Enregistrer(List<Quatevia.ENCC.Aramis.DOMAINE.InfoProg> lstInfoProg)
        {
            try
            {
                CreationTable();
                BaseEtab.DemarrerTransaction();
                // The "{0}" placeholder of the insert statement becomes NomTABLE, built once and
                // reused for each record.
                string requeteInsertion = Quatevia.ENCC.Aramis.Service.RequeteMCO.INSERTION_INFOPROG.Replace("{0}", NomTABLE);
                foreach (Quatevia.ENCC.Aramis.DOMAINE.InfoProg ligne in lstInfoProg)
                {
                    var formatInfoProg = new Format();
                    // Null fields are stored as empty strings; every field is bound as a string
                    // under the parameter name shown.
                    formatInfoProg.ChampFormat.Add(new ChampFormat("Finess", 0, 0, DbType.String, ligne.Finess ?? string.Empty, null));
                    formatInfoProg.ChampFormat.Add(new ChampFormat("IdSejour", 0, 0, DbType.String, ligne.IdSejour ?? string.Empty, null));
                    formatInfoProg.ChampFormat.Add(new ChampFormat("TypeSejour", 0, 0, DbType.String, ligne.TypeSejour ?? string.Empty, null));
                    formatInfoProg.ChampFormat.Add(new ChampFormat("TypeHospit", 0, 0, DbType.String, ligne.TypeHospit ?? string.Empty, null));
                    formatInfoProg.ChampFormat.Add(new ChampFormat("Admis2008", 0, 0, DbType.String, ligne.Admis2008 ?? string.Empty, null));
                    formatInfoProg.ChampFormat.Add(new ChampFormat("AdmisDimanche", 0, 0, DbType.String, ligne.AdmisDimanche ?? string.Empty, null));
                    formatInfoProg.ChampFormat.Add(new ChampFormat("TypePatient", 0, 0, DbType.String, ligne.TypePatient ?? string.Empty, null));
                    // One insertion call per record; a false result throws, which leads to the
                    // rollback in the catch.
                    if (!BaseEtab.Insertion(requeteInsertion, new List<Format> { formatInfoProg }))
                    {
                        throw new Exception(string.Format(Message.ERREUR_INSERTION_TABLE, string.Format(RequeteMCO.INSERTION_INFOPROG, NomTABLE)));
                    }
                }
                BaseEtab.ValiderTransaction();
                // The index is created after the commit, outside the transaction.
                CreationIndexTableCommun();
            }
            catch (Exception ex)
            {
                BaseEtab.AnnulerTransaction();
                throw new AramisException(ex, "EnregistrerInfoProg");
            }
        }

        /// <summary>
        /// Drops NomTABLE when it exists, then recreates it from the creation statement, so any
        /// earlier content is lost.
        /// </summary>
        private void CreationTable()
        {
            try
            {
                if (BaseEtab.VerificationTableExist(NomTABLE))
                    BaseEtab.DropTable(string.Format(Quatevia.ENCC.AramisBase.SERVICE.Requete.DROP_TABLE, NomTABLE));
                if (!BaseEtab.CreationNouvelleTable(string.Format(Quatevia.ENCC.Aramis.Service.RequeteMCO.CREATION_TABLE_INFO_PROG, NomTABLE)))
                    throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, NomTABLE));
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "CreationTableChargesCommun");
            }
        }

        private void CreationIndexTableCommun()
        {
            try
            {
                // The shared connection is closed before the index statement runs.
                BaseEtab._connexion.Close();
                BaseEtab.ExecuterRequete(string.Format(Quatevia.ENCC.Aramis.Service.RequeteMCO.CREATION_INDEX_CHARGES_COMMUN, NomTABLE));
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "CreationIndexTableCommun");
            }
        }

        /// <summary>
        /// permet de recupérer les données sous forme de liste d'objet InfoProg
        /// </summary>
        /// <returns></returns>
        public List<Quatevia.ENCC.Aramis.DOMAINE.InfoProg> ExportDonnees()
        {
            try
            {
                // Returns an empty list when the table does not exist, instead of querying.
                if (BaseEtab.VerificationTableExist(NomTABLE))
                    return TransformeEnListObj(BaseEtab.Selection(Quatevia.ENCC.Aramis.Service.RequeteMCO.SELECT_EXPORT_INFOPROG));
                else
                    return new List<Quatevia.ENCC.Aramis.DOMAINE.InfoProg>();
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "ExportDonnees");
            }
        }

        /// <summary>
        /// Maps each row by position, FINESS first and patient type seventh, so the column order of
        /// the select must match; Convert.ToString turns a null or DBNull value into an empty
        /// string.
        /// </summary>
        private List<Quatevia.ENCC.Aramis.DOMAINE.InfoProg> TransformeEnListObj(List<List<object>> list)
        {
            var result = new List<Quatevia.ENCC.Aramis.DOMAINE.InfoProg>();
            try
            {
                foreach (var groupe in list)
                {
                    var tmp = new Quatevia.ENCC.Aramis.DOMAINE.InfoProg();
                    tmp.Finess = Convert.ToString(groupe[0]);
                    tmp.IdSejour = Convert.ToString(groupe[1]);
                    tmp.TypeSejour = Convert.ToString(groupe[2]);
                    tmp.TypeHospit = Convert.ToString(groupe[3]);
                    tmp.Admis2008 = Convert.ToString(groupe[4]);
                    tmp.AdmisDimanche = Convert.ToString(groupe[5]);
                    tmp.TypePatient = Convert.ToString(groupe[6]);
                    result.Add(tmp);
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "TransformeEnListObj");
            }
            return result;
        }
        #endregion

    }
}
