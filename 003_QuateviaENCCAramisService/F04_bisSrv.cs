/*
 * Validates one or more semicolon-separated files of four fields (code, label, nature, numeric
 * value) and loads them into a database table when no error was found. ControlerActesHTN is the
 * entry point: it resets the shared control dataset and collected list, then runs
 * ControlerFichierActesHTN once per file, or once per file in the given directory when the current
 * establishment is multi-finess. Each line's errors are added to _dsControl, and valid or invalid
 * records alike are appended to _lstActesHTNObso. The list is written through Enregistrer only if
 * every file passed. ExportDonnees later reads the table back through TransformeEnListObj.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.AramisBase;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.Aramis.Service;

namespace Quatevia.ENCC.Aramis.Service
{
    /// <summary>
    /// Service de controle de l'actes HTN obso.
    /// </summary>
    public class F04_bisSrv : FichierEntreeMCOSrv
    {
        #region Membres

        /// <summary>
        /// Detail sur les erreurs rencontrees sur le fichier.
        /// </summary>
        public string nomFicDetailErreurs = String.Empty;
        /// <summary>
        /// Reference list service; it is filled at the start of each control and queried per line
        /// to raise F4b-C06.
        /// </summary>
        private ActesHTNObsoSrv _srvactes = new ActesHTNObsoSrv();
        /// <summary>
        /// Returns the field itself, not a copy, so a reference obtained before a new control keeps
        /// pointing at the previous list once the field is replaced.
        /// </summary>
        public List<RecueilActesHTN> ListActesHTN
        {
            get { return _lstActesHTNObso; }
        }
        /// <summary>
        /// Shared by all files of one control, so records from every file of a multi-file directory
        /// accumulate here.
        /// </summary>
        private List<RecueilActesHTN> _lstActesHTNObso = new List<RecueilActesHTN>();
        #endregion

        #region Méthodes Publiques
        /// <summary>
        /// Controle de l'actes HTN obso
        /// </summary>
        /// <param name="nomfichier">Nom du fichier</param>
        /// <returns>Résultat du contrôle</returns>
        public dsControle ControlerActesHTN(string nomfichier)
        {
            // Identifier passed to the FichierImport describing the controlled file.
            Idfichier = 11;
            bool controleIncorrect = false;
            _dsControl = new dsControle();
            _dsControl.FichierEnControl = new FichierImport(Idfichier, nomfichier);
            nomFicDetailErreurs = "ErreurRecueilActesHTN.csv";
            // The error detail file path is built from the working directory and the fixed name
            // set just above.
            VerifierFichierDetailErreurOuvert(_nomRepFichiers + nomFicDetailErreurs);
            RepertoireVide(nomfichier);
            // Runs before any line is read, so the reference list queried per line is already
            // loaded.
            _srvactes.Enregistrer(); // liste des actes HTN obsolètes livrée avec le programme
            try
            {
                // Reset on every call so records from a previous control are never saved again.
                _lstActesHTNObso = new List<RecueilActesHTN>();
                Nbligne = 0;
                if (Etat.EtabEnCours.EstMultiFiness)
                {
                    // In multi-finess mode the argument is a directory; more than one file
                    // switches on the behaviour where a first line with a bad delimiter skips that
                    // file instead of rejecting it line by line.
                    GererMultiFichiers = new DirectoryInfo(nomfichier).GetFiles().Length > 1 ? true : false;
                    foreach (FileInfo fileInfo in new DirectoryInfo(nomfichier).GetFiles())
                    {
                        // Once a file fails, controleIncorrect stays true; a file that passes
                        // leaves it unchanged. With three files where only the second fails, the
                        // result is still incorrect and nothing is saved.
                        controleIncorrect = ControlerFichierActesHTN(fileInfo.FullName) ? controleIncorrect : true;
                    }
                }
                else
                {
                    GererMultiFichiers = false;
                    controleIncorrect = !ControlerFichierActesHTN(nomfichier);
                }

                // Cleared after all files are read, since ControlerFichierActesHTN sets it to each
                // file in turn.
                NomFichierImportEnCours = null;

                if (!controleIncorrect)
                {
                    // Saving is all or nothing: a single failing line in any file skips the whole
                    // insert.
                    Enregistrer(_lstActesHTNObso);
                }
            }
            catch (ControlerSrv.AnnulationImportException) { controleIncorrect = true; }
            catch (Exception ex) { controleIncorrect = true; throw new AramisException(ex, "ControlerActesHTN"); }
            finally
            {
                // Runs on success, cancellation and unexpected errors alike; the catch blocks set
                // controleIncorrect first, so the recorded status reflects the failure. Nbligne is
                // the total over all files.
                EnregistrerDsControl(_dsControl, controleIncorrect, Nbligne, nomFicDetailErreurs);
                ValiderEtapFichier();
            }

            return _dsControl;
        }
        #endregion
        #region Méthodes Privés

        /// <summary>
        /// Returns true when the file raised no error, or when it was skipped in multi-file mode;
        /// false on any line error or cancellation. Other failures are wrapped and rethrown.
        /// </summary>
        bool ControlerFichierActesHTN(string nomfichier)
        {
            StreamReader sr = null;
            bool controle = false;
            bool ctrl = false;
            String enreg = null;
            int NumLigne = 0;

            //Structure du fichier
            int NUM_CHAMP_TOTAL = 4;
            // Zero-based positions of the fields after splitting a line on semicolons.
            int CODE_ACTE = 0;
            int LIBELLE_ACTE = 1;
            int NATURE = 2;
            int NB_VALACTE = 3;

            try
            {
                sr = new StreamReader(nomfichier);
                // Kept in the base-class property so error messages can name the file being read.
                NomFichierImportEnCours = new FileInfo(nomfichier);

                while ((enreg = sr.ReadLine()) != null)
                {
                    // Nbligne counts lines across all files of the control, while NumLigne
                    // restarts at 1 for each file; blank lines are counted by both.
                    Nbligne += 1;
                    NumLigne += 1;
                    ctrl = false;
                    // Lines that are empty or only whitespace are skipped without error.
                    if (!String.IsNullOrEmpty(enreg.Trim()))
                    {
                        RecueilActesHTN recueil = new RecueilActesHTN();
                        if (!controledelimiteur(enreg))
                        {
                            // Only the first line of a file in multi-file mode stops the read: the
                            // error is recorded without a line number and the file counts as
                            // passed, so the other files are still processed.
                            if (NumLigne == 1 && GererMultiFichiers)
                            {
                                AjouterErreurDsControl(ref _dsControl, "CG001", AramisBase.SERVICE.Controle.LIB_CG001 + " - Fichier non traité " + NomFichierImportEnCours.Name, enreg, true, -1);
                                return true;
                            }
                            else
                                AjouterErreurDsControl(ref _dsControl, "CG001", AramisBase.SERVICE.Controle.LIB_CG001, enreg, true, NumLigne);
                            controle = true;
                            
                        }
                        else
                        {
                            #region Test chps vides
                            // The field reads below are reached only when the count check passes,
                            // so a line with the wrong number of fields yields CG002 alone.
                            string[] Ts_valeurs = enreg.Split(';');
                            if (!controleNombreChamp(enreg, NUM_CHAMP_TOTAL))
                            {
                                AjouterErreurDsControl(ref _dsControl, "CG002", AramisBase.SERVICE.Controle.LIB_CG002, enreg, true, NumLigne);
                                ctrl = true;
                            }

                            if (!ctrl)
                            {
                                // Both the field array and the raw line are passed by reference,
                                // so the checks and error messages that follow use whatever values
                                // this call leaves.
                                Utils.TransformationParametre(ref Ts_valeurs, ref enreg);

                                #region CLAF04bisF4b_C01
                                if (!controlChampNonNull(Ts_valeurs[CODE_ACTE]))
                                {
                                    AjouterErreurDsControl(ref _dsControl, "F4b-C01", Controle.LIB_F4b_C01, enreg, true, NumLigne);
                                    ctrl = true;
                                }
                                else
                                {
                                    recueil.CodeActeInterne = Ts_valeurs[CODE_ACTE].Trim();
                                }
                                #endregion

                                #region 
                                if (!controlChampNonNull(Ts_valeurs[LIBELLE_ACTE]))
                                {
                                    AjouterErreurDsControl(ref _dsControl, "F4b-C02", Controle.LIB_F4b_C02, enreg, true, NumLigne);
                                    ctrl = true;
                                }
                                else
                                {
                                    recueil.LibelleCodeActe = Ts_valeurs[LIBELLE_ACTE].Trim();
                                }
                                #endregion

                                #region 
                                if (!controlChampNonNull(Ts_valeurs[NATURE]))
                                {
                                    AjouterErreurDsControl(ref _dsControl, "F4b-C03", Controle.LIB_F4b_C03, enreg, true, NumLigne);
                                    ctrl = true;
                                }
                                else
                                {
                                    recueil.NatureCotation = Ts_valeurs[NATURE].Trim();
                                }
                                #endregion

                                #region 
                                if (!controlChampNonNull(Ts_valeurs[NB_VALACTE]))
                                {
                                    AjouterErreurDsControl(ref _dsControl, "F4b-C04", Controle.LIB_F4b_C04, enreg, true, NumLigne);
                                    ctrl = true;
                                }
                                else
                                {
                                    // A value rejected here still goes through the comma check
                                    // below, so one value can raise both C05 and CG004.
                                    if (!controlDecimal(Ts_valeurs[NB_VALACTE]) && !controlInteger(Ts_valeurs[NB_VALACTE]))// --le champ est un nombre decimal ou entier si on controle, il n'y a pas d'erreur
                                    {
                                        AjouterErreurDsControl(ref _dsControl, "F4b-C05", Controle.LIB_F4b_C05, enreg, true, NumLigne);
                                        ctrl = true;
                                    }
                                    // A comma in the value is reported as its own error and no
                                    // value is stored for the record.
                                    if (Ts_valeurs[NB_VALACTE].Contains(","))
                                    {
                                        AjouterErreurDsControl(ref _dsControl, "CG004", AramisBase.SERVICE.Controle.LIB_CG004, enreg, true, NumLigne);
                                        ctrl = true;
                                    }
                                    else
                                    {
                                        Decimal NombreVal = 0;
                                        // Parsing uses the current culture. C05 is raised here
                                        // only when the format checks accepted the text but
                                        // parsing still failed, so a value already rejected above
                                        // is not reported twice.
                                        if (!Decimal.TryParse(Ts_valeurs[NB_VALACTE], out NombreVal) && (controlDecimal(Ts_valeurs[NB_VALACTE]) || controlInteger(Ts_valeurs[NB_VALACTE])))
                                        {//nombre illisible dans la culture du poste
                                            AjouterErreurDsControl(ref _dsControl, "F4b-C05", Controle.LIB_F4b_C05, enreg, true, NumLigne);
                                            ctrl = true;
                                        }
                                        // On a failed parse NombreVal stays 0, so the record
                                        // carries 0.
                                        recueil.Nb_Cotation = NombreVal;
                                    }
                                }
                                #endregion

                                #region F4B-C06

                                //On vérifie que l'actes existe dans la liste des actes et que l'actes soit HTN                               
                                if (_srvactes.VerifExist(Ts_valeurs[CODE_ACTE]))
                                {
                                    // The error is raised when VerifExist returns true for the raw
                                    // code field.
                                    AjouterErreurDsControl(ref _dsControl, "F4b-C06", Controle.LIB_F4b_C06, enreg, true, NumLigne);
                                    ctrl = true;
                                }
                                #endregion

                                // The record is added even when one of its fields failed; such a
                                // list is never saved, because the error makes the file fail.
                                _lstActesHTNObso.Add(recueil);
                                #endregion
                            }
                            // controle stays true once any line of the file failed.
                            controle = controle || ctrl;
                        }
                    }
                }

                // Inverted because controle means an error was found.
                return !controle;
            }
            catch (ControlerSrv.AnnulationImportException) { return false; }
            catch (Exception ex)
            {
                throw new AramisException(ex, "ControleFichierActesHTN");
            }
            finally
            {
                // Closes the reader on every exit path, including the early return for a skipped
                // file.
                if (sr != null)
                    sr.Close();
            }
        }
        /// <summary>
        /// interface d'enregistrement des actes HTN
        /// </summary>
        /// <param name="lstActesHTN">liste des actes HTN</param>
        public void Enregistrer(List<RecueilActesHTN> lstActesHTN)
        {
            try
            {
                // Drops and recreates the table, so each save replaces the rows of any earlier
                // import.
                CreationTable();
                // Rows are inserted inside one transaction; if any insert fails, the catch rolls
                // back all rows added in this loop.
                Etat.BaseEtab.DemarrerTransaction();

                String requete = "";
                foreach (RecueilActesHTN recueilActes in lstActesHTN)
                {
                    // The query is built by text substitution: the three text values are quoted
                    // with apostrophes doubled, and the number is inserted unquoted.
                    requete = RequeteMCO.INSERTION_RECUEIL_ACTES_HTN
                                .Replace("@CodeActe", "'" + ProtegerValeurSql(recueilActes.CodeActeInterne) + "'")
                                .Replace("@LibelleActe", "'" + ProtegerValeurSql(recueilActes.LibelleCodeActe) + "'")
                                .Replace("@Nature", "'" + ProtegerValeurSql(recueilActes.NatureCotation) + "'")
                                .Replace("@NB_ValActe", recueilActes.Nb_Cotation.ToString());

                    // A false result becomes an exception so that the catch rolls back the
                    // transaction.
                    if (!Etat.BaseEtab.Insertion(requete))
                    {
                        throw new Exception(String.Format(Message.ERREUR_INSERTION_TABLE, RequeteMCO.INSERTION_RECUEIL_ACTES_HTN));
                    }
                }

                Etat.BaseEtab.ValiderTransaction();
            }
            catch (Exception ex)
            {
                Etat.BaseEtab.AnnulerTransaction();
                throw new AramisException(ex, "Enregistrer");
            }
        }

        /// <summary>
        /// Double les apostrophes d'une valeur texte insérée dans une requête
        /// </summary>
        /// <param name="valeur">valeur texte</param>
        /// <returns>valeur protégée</returns>
        static string ProtegerValeurSql(string valeur)
        {
            // For example "l'acte" becomes "l''acte". Null stays null, and concatenating it with
            // the quotes in Enregistrer gives an empty quoted string.
            return valeur == null ? null : valeur.Replace("'", "''");
        }

        /// <summary>
        /// méthode de création de la table des recueils Actes HTN
        /// </summary>
        void CreationTable()
        {
            try
            {
                // Any existing table is dropped first so that creation starts from an empty table.
                if (Etat.BaseEtab.VerificationTableExist(RequeteMCO.TABLE_RECUEIL_ACTES_HTN))
                    Etat.BaseEtab.DropTable(String.Format(Requete.DROP_TABLE, RequeteMCO.TABLE_RECUEIL_ACTES_HTN));

                // A failed creation is turned into an exception, wrapped like any other error in
                // this method.
                if (!Etat.BaseEtab.CreationNouvelleTable(RequeteMCO.CREATION_TABLE_RECUEIL_ACTES_HTN))
                {
                    throw new Exception(String.Format(Message.ERREUR_CREATION_TABLE, RequeteMCO.TABLE_RECUEIL_ACTES_HTN));
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "CreationTableRecueilActesHTN");
            }
        }
        /// <summary>
        /// Récupération des données pour l'exportation
        /// </summary>
        /// <returns>Donnés fiche 4b</returns>
        public List<RecueilActesHTN> ExportDonnees()
        {
            try
            {
                // Returns an empty list rather than failing when no import has created the table
                // yet.
                if (Etat.BaseEtab.VerificationTableExist(RequeteMCO.TABLE_RECUEIL_ACTES_HTN))
                    return TransformeEnListObj(Etat.BaseEtab.Selection(String.Format(RequeteMCO.SELECT_EXPORT_RECUEIL_ACTES_HTN)));
                else
                    return new List<RecueilActesHTN>();
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "ExportDonnees");
            }
        }
        /// <summary>
        /// Transformer liste en objet de type RecueilActesHTN
        /// </summary>
        /// <param name="list">liste</param>
        /// <returns>objet de type RecueilActesHTN</returns>
        List<RecueilActesHTN> TransformeEnListObj(List<List<Object>> list)
        {
            // Created before the try, so it is returned with every converted row whenever no
            // conversion throws.
            List<RecueilActesHTN> lst = new List<RecueilActesHTN>();
            try
            {
                foreach (List<Object> ligne in list)
                {
                    RecueilActesHTN recueil = new RecueilActesHTN();
                    // Columns are read by position, so the select query must return code, label,
                    // nature and value in this order.
                    recueil.CodeActeInterne = Convert.ToString(ligne[0]);
                    recueil.LibelleCodeActe = Convert.ToString(ligne[1]);
                    recueil.NatureCotation = Convert.ToString(ligne[2]);
                    // A value that cannot be converted to decimal throws, and the whole conversion
                    // fails wrapped in AramisException.
                    recueil.Nb_Cotation = Convert.ToDecimal(ligne[3]);

                    lst.Add(recueil);

                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "TransformeEnListObj");
            }
            return lst;
        }
        #endregion
    }
}
