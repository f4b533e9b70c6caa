/*
 * Loads a fixed-width RSA text file into the RSA table. For each line, it also stores that line's
 * unit records in the UM table through UMSrv. All of this runs in one transaction on the shared
 * BaseEtab connection. Both tables are created first if they are missing, and their indexes are
 * built only after the last geographic establishment of the current list has been loaded. Failures
 * are rethrown wrapped in an AramisException named after the method, and a failed load rolls the
 * transaction back.
 */
using System;
using System.Text;

using static Quatevia.ENCC.AramisBase.SERVICE.Etat;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.Common;
using System.IO;
using System.Data.SQLite;
namespace Quatevia.ENCC.Aramis.Service
{
    public class RSASrv
    {
       
        #region "méthode public"
        /// <summary>
        /// Drops the RSA table only when it exists, so calling it on a database without that table
        /// does nothing.
        /// </summary>
        public void SupprimerTableRSA()
        {
            try
            {
                if (BaseEtab.VerificationTableExist(RequeteMCO.TABLE_RSA))
                {
                    BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, RequeteMCO.TABLE_RSA));
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "SupprimerTableRSA");
            }
        }

        /// <summary>
        /// Builds the RSA indexes only if the table exists; a false result from the index query is
        /// turned into an exception.
        /// </summary>
        public void CreationIndexRSA()
        {
            try
            {
                if (BaseEtab.VerificationTableExist(RequeteMCO.TABLE_RSA))
                {
                    if (!BaseEtab.ExecuterRequete(RequeteMCO.CREATION_INDEX_TABLE_RSA))
                        throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, RequeteMCO.TABLE_RSA));
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "CreationIndexRSA");
            }
        }

        public void EnregistrerRSAetUM(string nomFichierRSA, EtablissementGeo etabGeo)
        {
            StreamReader fichier = null;
            string strLigneEnregistrement = string.Empty;

            try
            {
                // Table creation and every insert from both services run inside this single
                // transaction, so a failure on any line undoes the whole file, UM rows included.
                BaseEtab.DemarrerTransaction();
                CreationTableRSA();
                UMSrv umSrv = new UMSrv();
                umSrv.CreationTableUM();
                Format f = new Format();

                // Each field gives a name, a start offset and a length within a line, plus its
                // database type; for example NumSequentiel is the 10 characters from position 12.
                // Order matters: parameters are matched to fields by index, and DP and DR are read
                // back below as entries 5 and 6.
                f.ChampFormat.Add(new ChampFormat("Finess", 0, 9, System.Data.DbType.String, null));
                f.ChampFormat.Add(new ChampFormat("NumSequentiel", 12, 10, System.Data.DbType.String, null));
                f.ChampFormat.Add(new ChampFormat("CMDGroupage", 41, 2, System.Data.DbType.String, null));
                f.ChampFormat.Add(new ChampFormat("DureeTotSejour", 70, 4, System.Data.DbType.Int32, null));
                f.ChampFormat.Add(new ChampFormat("NB_SEANCES", 88, 2, System.Data.DbType.Int32, null));
                f.ChampFormat.Add(new ChampFormat("DP", 202, 6, System.Data.DbType.String, null));
                f.ChampFormat.Add(new ChampFormat("DR", 208, 6, System.Data.DbType.String, null));

                // The command is kept on the shared BaseEtab state and built once with one
                // parameter per field, then only its values are refilled for each line.
                BaseEtab._cmd = BaseEtab._connexion.CreateCommand();
                BaseEtab._cmd.Parameters.Clear();

                for (int i = 0; i < f.ChampFormat.Count; i++)
                {
                    BaseEtab._cmd.Parameters.Add(BaseEtab.CreerParametreSQL(f.ChampFormat[i]));
                }

                // Reset before reading so the flag reflects only the lines of this file.
                etabGeo.EstDialyseSansSejour = false;
                // The file is decoded with the system's default code page.
                fichier = new StreamReader(nomFichierRSA, System.Text.Encoding.Default);
                while ((strLigneEnregistrement = fichier.ReadLine()) != null)
                {
                    for (int i = 0; i < f.ChampFormat.Count; i++)
                    {
                        BaseEtab._cmd.Parameters[i].Value = BaseEtab.RecupererValeurParametreSQL(f.ChampFormat[i], strLigneEnregistrement);
                    }
                    BaseEtab._cmd.CommandText = RequeteMCO.INSERTION_RSA;
                    // A line whose DP is RSSABS with DR "3" marks the establishment as having
                    // dialysis without a stay; one such line is enough.
                    if (f.ChampFormat[5].Valeur.ToString() == "RSSABS" && f.ChampFormat[6].Valeur.ToString().Trim() == "3")
                    {
                        etabGeo.EstDialyseSansSejour = true;
                    }

                    // Lines whose DP is RSSABS are kept out of the RSA table unless DR is "3";
                    // every other line is inserted.
                    if (f.ChampFormat[5].Valeur.ToString() != "RSSABS" || (f.ChampFormat[5].Valeur.ToString() == "RSSABS" && f.ChampFormat[6].Valeur.ToString().Trim() == "3"))
                    {

                        BaseEtab._cmd.ExecuteNonQuery();
                    }
                    // UM records are stored for every line, including RSSABS lines left out of the
                    // RSA table.
                    umSrv.EnregistrerRSA_UM(strLigneEnregistrement);

                }
                // Indexes are built only when this establishment's FinessGeo matches the last
                // entry of the current list, so only the final load indexes the accumulated rows.
                if (etabGeo.FinessGeo == EtabEnCours.ListEtabGeo[EtabEnCours.ListEtabGeo.Count - 1].FinessGeo)
                {
                    CreationIndexRSA();
                    umSrv.CreationIndexRSA_UM();
                }
                BaseEtab.ValiderTransaction();

            }
            catch (Exception e)
            {
                BaseEtab.AnnulerTransaction();
                throw new AramisException(e, "RSASrv.EnregistrerRSAetUM");
            }
            finally
            {
                // Closing the reader in finally releases the file whether the load succeeded or
                // was rolled back.
                if (fichier != null)
                    fichier.Close();
            }
        }
        #endregion

        #region"Methode privates"
        /// <summary>
        /// Creates the RSA table only if it is missing, so successive loads append to the same
        /// table.
        /// </summary>
        private void CreationTableRSA()
        {
            try
            {
                if (!BaseEtab.VerificationTableExist(RequeteMCO.TABLE_RSA))
                {
                    if (!BaseEtab.CreationNouvelleTable(RequeteMCO.CREATION_TABLE_RSA))
                        throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, RequeteMCO.TABLE_RSA));
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "CreationTableRSA");
            }
        }
        #endregion
    }
}
