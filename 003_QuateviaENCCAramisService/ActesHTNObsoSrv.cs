/*
 * Rebuilds the ACTES_HTN_OBSO table from the text resource ListeActesHTNObsoletes.txt and answers
 * whether a code belongs to it. Enregistrer drops and recreates the table, then loads one Code per
 * record from the file. ListeActesHTNObsoletes reads the codes once into a per-instance cache,
 * which VerifExist searches. Errors are rethrown wrapped in AramisException with a label for the
 * method.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SQLite;
using System.IO;
using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using static Quatevia.ENCC.AramisBase.SERVICE.Etat;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;


namespace Quatevia.ENCC.Aramis.Service
{
    public class ActesHTNObsoSrv
    {
        #region Variable de classe
        List<string> _listeActesHTNObso;
        #endregion

        #region Méthode de classe
        /// <summary>
        /// Drops any existing table before creating it, so a database that already holds the table
        /// starts with an empty one. A false return from the creation call is turned into an
        /// exception carrying the creation statement.
        /// </summary>
        private void CreationTableActesHTNObsoletes()
        {
            try
            {
                if (BaseEtab.VerificationTableExist(RequeteMCO.TABLE_ACTES_HTN_OBSO))
                    BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, RequeteMCO.TABLE_ACTES_HTN_OBSO));

                if (!BaseEtab.CreationNouvelleTable(RequeteMCO.CREATION_TABLE_ACTES_HTN_OBSO))
                    throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, RequeteMCO.CREATION_TABLE_ACTES_HTN_OBSO));

            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "CreationTableActesHTNObso");
            }
        }
        #endregion

        #region Méthode Public
        public void Enregistrer()
        {
            StreamReader fichier = null;
            try
            {
                // S' Il existe déjà la table elle est suppprimée
                if (BaseEtab.VerificationTableExist(RequeteMCO.TABLE_ACTES_HTN_OBSO))
                    BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, RequeteMCO.TABLE_ACTES_HTN_OBSO));

                CreationTableActesHTNObsoletes();

                //Chargement de la table par le fichier ListeActesHTNObsoletes.txt 
                fichier = new StreamReader(Etat.CheminApplication + @"Resources\ListeActesHTNObsoletes.txt", System.Text.Encoding.Default);
                // The format declares a single string field named Code, so each record of the
                // resource file yields one inserted code.
                Format format = new Format();
                format.ChampFormat.Clear();
                format.ChampFormat.Add(new ChampFormat("Code", 0, 0, DbType.String, null, null));

                BaseEtab.InsertionParFichierParFormat(RequeteMCO.INSERTION_TABLE_ACTES_HTN_OBSO, fichier, format);
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "EnregistrerActesHTNObsoletes");
            }
            finally
            {
                // Closes the reader whether or not loading succeeded. The reader is still null
                // when the failure happens before the file is opened.
                if (fichier != null)
                    fichier.Close();
            }
        }

        public List<string> ListeActesHTNObsoletes()
        {
            // The first call fills the cache from the table, and later calls return the same list.
            // Enregistrer does not clear it, so codes loaded after that first call are not seen by
            // this instance.
            if (_listeActesHTNObso == null)
            {
                _listeActesHTNObso = new List<string>();
                foreach (List<object> item in BaseEtab.Selection("select Code from ACTES_HTN_OBSO"))
                    _listeActesHTNObso.Add(item[0].ToString());
            }
            return _listeActesHTNObso;
        }


        public bool VerifExist(string code)
        {
            try
            {
                // The lookup is an exact, case-sensitive match against the cached list, so the
                // first call also pays for reading the table.
                if (ListeActesHTNObsoletes().Contains(code))
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "VerifExist");
            }
        }
        #endregion
    }
}
