/*
 * Loads the records that begin with "A" from a fixed-width RSF file into a SQLite table named RSF,
 * and reads them back by FINESS. Enregistrer creates the table if it is missing and collects one
 * parameter set per matching line. It then sends them all in one insertion inside a transaction
 * and rolls back on any failure. CreationIndexRSF is separate and public, so indexing is left to
 * the caller. RecupererRSF returns the rows of one FINESS mapped to RSF objects, and
 * SupprimerTableRSF drops the table.
 */
using System;
using System.Data;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data.SQLite;
using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using static Quatevia.ENCC.AramisBase.SERVICE.Etat;
//***********************************************************************
// Assembly         : Quatevia.ENCC.Aramis.Service
//***********************************************************************

namespace Quatevia.ENCC.Aramis.Service
{
    /// <summary>
    /// One row of the RSF table: the generated id, FINESS, stay number and invoice number.
    /// </summary>
    public class RSF
    {
        public int Id;
        public string Finess;
        public string NumSejour;
        public string NumFacture;
    }

    public class RSF_Srv : ControlerSrv
    {
        
        #region Variables

        public const string TABLE_RSF = "RSF";

        /// <summary>
        /// Column widths are 9 for the FINESS and 20 for the stay and invoice numbers; the id is
        /// generated on insertion.
        /// </summary>
        public const string CREATION_TABLE_RSF = "CREATE TABLE RSF (id INTEGER PRIMARY KEY AUTOINCREMENT, FINESS varchar(9), "
                                                                 + "NumSejour varchar(20), NumFacture varchar(20));";

        /// <summary>
        /// Two indexes, each led by FINESS, match lookups of an establishment's rows by invoice or
        /// by stay.
        /// </summary>
        public const string CREATION_INDEX_TABLE_RSF = "CREATE INDEX if not exists IDX_RSF_NumFacture ON RSF (FINESS, NumFacture);"
                                                    +" CREATE INDEX if not exists IDX_RSF_NumSejour ON RSF (FINESS, NumSejour);";

        public const string SELECTION_TABLE_RSF = "select id, FINESS, NumSejour, NumFacture "
                                                + " from RSF where finess=@finess";

        public const string INSERTION_RSF = "INSERT INTO RSF (FINESS, NumSejour, NumFacture)"
                                        + " values (@Finess, @NumSejour, @NumFacture);";
        #endregion 

        #region Méthodes Public

        /// <summary>
        /// The table is only created when missing and never emptied here, so each call appends its
        /// rows to those already stored.
        /// </summary>
        public void Enregistrer(string fileName)
        {
            StreamReader f = null;
            try
            {
                CreationTableRSF();

                var ligne = string.Empty;
                var listeformat = new List<Format>();
                // The file is read with the system default encoding.
                f = new StreamReader(fileName, System.Text.Encoding.Default);
                BaseEtab.DemarrerTransaction();
                BaseEtab._cmd = BaseEtab._connexion.CreateCommand();
                const int posFiness = 1;
                // Zero-based start positions: FINESS is 9 characters at 1, stay number 20 at 10,
                // invoice number 9 at 50. For year "2017" the stay and invoice move to 19 and 59,
                // e.g. the stay is read from characters 19 to 38.
                int posNumSejour = 10, posNumFacture = 50;
                if (EtabEnCours.Annee == "2017")
                {
                    posNumSejour = 19;
                    posNumFacture = 59;
                }
                while ((ligne = f.ReadLine()) != null)
                {
                    // Only lines starting with "A" are loaded. An empty line, or an "A" line too
                    // short for the fixed positions, throws from Substring, which rolls back and
                    // aborts the whole load.
                    if (ligne.Substring(0, 1) == "A")
                    {
                        var formatRSF = new Format();
                        formatRSF.ChampFormat.Add(new ChampFormat("Finess", 0, 0, DbType.String, ligne.Substring(posFiness, 9).Trim(), null));
                        formatRSF.ChampFormat.Add(new ChampFormat("NumSejour", 0, 0, DbType.String, ligne.Substring(posNumSejour, 20).Trim(), null));
                        formatRSF.ChampFormat.Add(new ChampFormat("NumFacture", 0, 0, DbType.String, ligne.Substring(posNumFacture, 9).Trim(), null));
                        listeformat.Add(formatRSF);
                    }
                }
                // All collected rows go in one insertion call; the transaction is committed only
                // if it succeeds.
                if (!BaseEtab.Insertion(INSERTION_RSF, listeformat))
                    throw new Exception(string.Format(Message.ERREUR_INSERTION_TABLE, INSERTION_RSF));
                else
                    BaseEtab.ValiderTransaction();
            }
            catch (Exception ex)
            {
                BaseEtab.AnnulerTransaction();
                throw new AramisException(ex, "EnregistrerRSF à partir de fichier");
            }
            finally
            {
                if (f != null)
                    f.Close();
            }
        }

        public void SupprimerTableRSF()
        {
            try
            {
                // Drops the table only when it exists, so calling it with no table does nothing.
                if (BaseEtab.VerificationTableExist(TABLE_RSF))
                    BaseEtab.DropTable(string.Format(Quatevia.ENCC.AramisBase.SERVICE.Requete.DROP_TABLE, TABLE_RSF));
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "SupprimerTableRSF");
            }
        }

        public List<RSF> RecupererRSF(string finess)
        {
            try
            {
                var filtre = new Format();
                filtre.ChampFormat.Add(new ChampFormat("Finess", 0, 0, DbType.String, finess, null));
                // Returns an empty list when the table is missing; otherwise only the rows whose
                // FINESS matches the parameter.
                if (BaseEtab.VerificationTableExist(TABLE_RSF))
                    return TransformeEnListRSF(BaseEtab.Selection(SELECTION_TABLE_RSF, filtre));
                else
                    return new List<RSF>();
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "RecupererRSF");
            }
        }
        #endregion

        #region Méthodes privées
        /// <summary>
        /// Maps columns by position in the order of SELECTION_TABLE_RSF: id, FINESS, stay number,
        /// invoice number; a non-numeric id makes Convert.ToInt32 throw.
        /// </summary>
        private List<RSF> TransformeEnListRSF(List<List<object>> list)
        {
            var result = new List<RSF>();
            try
            {
                foreach (var groupe in list)
                {
                    var tmp = new RSF();
                    tmp.Id = Convert.ToInt32(groupe[0]);
                    tmp.Finess = Convert.ToString(groupe[1]);
                    tmp.NumSejour = Convert.ToString(groupe[2]);
                    tmp.NumFacture = Convert.ToString(groupe[3]);
                    result.Add(tmp);
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "TransformeEnListRSF");
               
            }
            return result;
        }

        private void CreationTableRSF()
        {
            try
            {
                // Creates the table only when absent, so existing rows are kept.
                if (BaseEtab.VerificationTableExist(TABLE_RSF) == false)
                {
                    if (!BaseEtab.CreationNouvelleTable(CREATION_TABLE_RSF))
                        throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, TABLE_RSF));
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "CreationTableRSF");
            }
        }

        public void CreationIndexRSF()
        {
            try
            {
                // Indexes are built only when the table exists; a failed statement is reported
                // with the table-creation error message.
                if (BaseEtab.VerificationTableExist(TABLE_RSF))
                {
                    if (!BaseEtab.ExecuterRequete(CREATION_INDEX_TABLE_RSF))
                        throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, TABLE_RSF));
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "CreationIndexRSF");
            }

        }
        #endregion 
     }
}
