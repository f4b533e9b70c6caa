/*
 * Manages the RSA_UM table, which holds the units of each RSA line. It can create, drop or rebuild
 * the table, index it, insert one row per unit parsed from a fixed-width line, and check the
 * stored authorisation types. RSASrv calls EnregistrerRSA_UM once per line inside its transaction,
 * and each row's stay number is looked up in the TRA table. Every method goes through the shared
 * BaseEtab connection and wraps failures in an AramisException.
 */
using System;
using System.Collections.Generic;
using static Quatevia.ENCC.AramisBase.SERVICE.Etat;
using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.Common;
using System.Collections;

namespace Quatevia.ENCC.Aramis.Service
{
    #region"Classe UMSrv"
    public class UMSrv
    {
        /// <summary>
        /// Permet de créer la table UM
        /// </summary>
        public void CreationTableUM()
        {
            try
            {
                // Creates the table only if missing, so existing UM rows are kept.
                if (!BaseEtab.VerificationTableExist(RequeteMCO.TABLE_RSA_UM))
                {
                    if (!BaseEtab.CreationNouvelleTable(RequeteMCO.CREATION_TABLE_RSA_UM))
                        throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, RequeteMCO.TABLE_RSA_UM));
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "CreationTableUM");
            }
        }

        /// <summary>
        /// Supprimer la table UM
        /// </summary>
        public void SupprimerTableUM()
        {
            try
            {
                // A missing table is skipped, while a drop that reports failure becomes an
                // exception.
                if (BaseEtab.VerificationTableExist(RequeteMCO.TABLE_RSA_UM))
                {
                    if (!BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, RequeteMCO.TABLE_RSA_UM)))
                        throw new Exception(string.Format(Message.ERREUR_DROP_TABLE, RequeteMCO.TABLE_RSA_UM));
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "SupprimerTableUM");
            }
        }

        /// <summary>
        /// Permet de (re) créer la table UM
        /// </summary>
        public void CreationTable()
        {
            try
            {
                // Unlike CreationTableUM, any existing table is dropped first, so the table always
                // ends up empty.
                if (BaseEtab.VerificationTableExist(RequeteMCO.TABLE_RSA_UM))
                {
                    if (!BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, RequeteMCO.TABLE_RSA_UM)))
                        throw new Exception(string.Format(Message.ERREUR_DROP_TABLE, RequeteMCO.TABLE_RSA_UM));
                }

                if (!BaseEtab.CreationNouvelleTable(RequeteMCO.CREATION_TABLE_RSA_UM))
                    throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, RequeteMCO.TABLE_RSA_UM));
            }
            catch (Exception e)
            {
                throw new AramisException(e, "CreationTableUM");
            }
        }

        /// <summary>
        /// Créer les index de la tableUM
        /// </summary>
        public void CreationIndexRSA_UM()
        {
            try
            {
                // Index creation is skipped when the table does not exist.
                if (BaseEtab.VerificationTableExist(RequeteMCO.TABLE_RSA_UM))
                {
                    if (!BaseEtab.ExecuterRequete(RequeteMCO.CREATION_INDEX_TABLE_RSA_UM))
                        throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, RequeteMCO.TABLE_RSA_UM));
                }

            }
            catch (Exception e)
            {
                throw new AramisException(e, "CreationIndexUM");
            }
        }

        /// <summary>
        /// Enregistrer la table UM
        /// </summary>
        /// <param name="LigneRSA">Ligne du RSA du fichier</param>
        public void EnregistrerRSA_UM(string LigneRSA)
        {
            try
            {
                // Unit records start after 238 fixed characters plus two variable-size blocks
                // whose sizes are read from the line itself.
                int intTailleAutreChamp = 238;

                int intNombreUMDansALPC = 50;
                int intNombreUMLng = 2;
                // Two-digit unit count at position 50; a non-numeric value throws and aborts the
                // whole load, and zero produces no rows.
                int intNombreUM = Convert.ToInt32(LigneRSA.Substring(intNombreUMDansALPC, intNombreUMLng));

                int intDureeTotSejourUMDansALPC = 130;
                int intDureeTotSejourUMLng = 1;
                int intDureeTotSejourUMMulti = 7;
                // One digit at position 130 multiplied by 7 gives the size of one block, and one
                // digit at 108 multiplied by 2 gives the other.
                int intDureeTotSejourUM = Convert.ToInt32(LigneRSA.Substring(intDureeTotSejourUMDansALPC, intDureeTotSejourUMLng)) * intDureeTotSejourUMMulti;
                int intNombreRUMDansALPC = 108;//DPTNOMBRERUM
                int intNombreRUMLng = 1;

                int intNombreRUMMulti = 2;
                int intNombreRUM = Convert.ToInt32(LigneRSA.Substring(intNombreRUMDansALPC, intNombreRUMLng)) * intNombreRUMMulti;

                int intOfsetUM_NumRDUM = 36;//Position de DEFRUBRIQUE
                int intOfsetUM_NumRDUMLng = 4;
                int intOfsetUM_CMDUM = 40;//DEFCMDUM
                int intOfsetUM_CMDUMLng = 2;

                // Each unit occupies 60 characters; within it, the 4-character rubric number
                // starts at 36 and the 2-character type at 40.
                int intTailleEnregUm = 60;//TAILLE OCCUR

                string strFiness = LigneRSA.Substring(0, 9);
                string strNumSequentiel = string.Empty;

                string strEnregistrementUM = "";

                // Example: with '2' at position 108 and '1' at 130, the first unit starts at 238 +
                // 4 + 7 = 249. For inb = 1 the rubric is then read at 249 + 60 + 36 = 345 and the
                // type at 349. A line too short for its last unit makes Substring throw.
                for (int inb = 0; inb < intNombreUM; inb++)
                {
                    strNumSequentiel = LigneRSA.Substring(12, 10).Trim();
                    int intNUMERODERUBRIQUE=0;
                    // A rubric number that does not parse is stored as 0 instead of failing the
                    // line.
                    int.TryParse(LigneRSA.Substring(intTailleAutreChamp + intNombreRUM + intDureeTotSejourUM + (inb * (intTailleEnregUm)) + intOfsetUM_NumRDUM,intOfsetUM_NumRDUMLng), out intNUMERODERUBRIQUE);
                    string strCMDUM = LigneRSA.Substring(intTailleAutreChamp + intNombreRUM + intDureeTotSejourUM + (inb * (intTailleEnregUm)) + intOfsetUM_CMDUM, intOfsetUM_CMDUMLng);

                    // Values are concatenated into the SQL with their quotes doubled, and NumOrdre
                    // is 1-based. NumSejour comes from the TRA row with the same NumSequentiel and
                    // Finess, and the subquery yields NULL when none matches.
                    strEnregistrementUM = "INSERT INTO RSA_UM (Finess, NumSequentiel, NumOrdre, DSP, TYP_AUT, NumSejour) values ('" + EchapperSql(strFiness) + "', '" + EchapperSql(strNumSequentiel) + "', " + (inb + 1).ToString() + ", " + intNUMERODERUBRIQUE + ", '" + EchapperSql(strCMDUM) + "',(Select distinct NumSejour from TRA where TRA.NumSequentiel = '" + EchapperSql(strNumSequentiel) + "' and TRA.Finess = '" + EchapperSql(strFiness) + "'));";

                    // A false insert result is turned into an exception, which makes RSASrv roll
                    // back the entire file.
                    if (!Quatevia.ENCC.AramisBase.SERVICE.Etat.BaseEtab.Insertion(strEnregistrementUM))
                        throw new Exception(string.Format(Message.ERREUR_INSERTION_TABLE, RequeteMCO.INSERTION_RSA_UM));
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "EnregistrerUM");
            }
        }

        /// <summary>
        /// Teste l'existence de types autorisés de réanimation
        /// </summary>
        /// <returns>Renvoi vraie si le type d'autorisation de réanimation existe sinon faux</returns>
        public bool ExisteTypeAutReanimation()
        {
            // Starts false, so an empty query result returns false.
            bool estBonType = false;
            ArrayList listeTypeAuth = new ArrayList(new string[] { "01", "06", "13" }); //Les autorisations 01, 06, 13 sont valables pour la réa
            try
            {
                List<List<object>> lstBody = BaseEtab.Selection(RequeteMCO.SELECT_TYPE_AUT_UM);

                foreach (List<object> j in lstBody)
                {
                    // The first column of each row is compared as a string, so the text "01"
                    // matches but a numeric 1 converts to "1" and does not; any single match makes
                    // the result true.
                    if (listeTypeAuth.Contains(Convert.ToString(j[0])))
                    {
                        estBonType = true;
                    }
                }
                return estBonType;
            }
            catch (Exception e)
            {
                throw new AramisException(e, "ExisteTypeAutReanimation");
            }
        }

        /// <summary>
        /// Doubles single quotes so a value such as a'b becomes a''b inside a quoted SQL literal;
        /// null is returned unchanged.
        /// </summary>
        private static string EchapperSql(string valeur)
        {
            return valeur == null ? valeur : valeur.Replace("'", "''");
        }

    }
    #endregion
}
