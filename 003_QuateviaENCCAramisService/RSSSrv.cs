using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Data.SQLite;

using static Quatevia.ENCC.AramisBase.SERVICE.Etat;
using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.Common;

namespace Quatevia.ENCC.Aramis.Service
{
    /// <summary>
    /// Imports fixed-width RSS lines into the RSS table, reads them back and checks for units (UM)
    /// left blank.
    /// </summary>
    public class RSSSrv : ControlerSrv
    {
        #region"attributs de classe"
        private dsControle _dsControl = new dsControle();
        private List<RSS> _listeSejUmNull;
        /// <summary>
        /// CheminFichierCSV joins this name to the working directory.
        /// </summary>
        private string _nomfichierCsv = "UmNonRenseigne.csv";
        #endregion

        #region "méthode public"
        /// <summary>
        /// Fonction qui permet d'enregistrer les RSS dans la table RSS
        /// </summary>
        /// <param name="fileName">Path/NomFichier Fichier à lire</param>
        /// <param name="etabGeo">Etablissement en cours de lecture</param>
        public void Enregistrer(string fileName, EtablissementGeo etabGeo)
        {
            // The whole file goes into one transaction. The table is created first, outside that
            // transaction, so it survives a rollback. etabGeo is not read here.
            StreamReader fichier = null;
            
            try
            {
                CreationTableRSS();
                string strSejourComp = string.Empty;
                string strLigneEnregistrement = string.Empty;
                // NumOrdre numbers consecutive lines that share a séjour number: séjours A, A, B,
                // A give 1, 2, 1, 1. A séjour split across the file restarts at 1, so the file
                // must be grouped by séjour.
                int intNumOrdre = 1;
                List<Format> lstObjetxInsert = new List<Format>();

                fichier = new StreamReader(fileName, System.Text.Encoding.Default);


                BaseEtab.DemarrerTransaction();
                BaseEtab._cmd = BaseEtab._connexion.CreateCommand();
                while ((strLigneEnregistrement = fichier.ReadLine()) != null)
                {

                    Format f = new Format();

                    // Zero-based offsets: format at 9, Finess at 15, séjour at 27, UM at 86 and DP
                    // at 140. A line shorter than 148 characters makes Substring throw and rolls
                    // back the whole file.
                    f.ChampFormat.Add(new ChampFormat("Format", 0, 0, System.Data.DbType.String, strLigneEnregistrement.Substring(9, 3).Trim()));
                    f.ChampFormat.Add(new ChampFormat("Finess", 0, 0, System.Data.DbType.String, strLigneEnregistrement.Substring(15, 9).Trim()));
                    if (strSejourComp == strLigneEnregistrement.Substring(27, 20).Trim())
                    {
                        intNumOrdre++;
                    }
                    else
                    {
                        intNumOrdre = 1;
                    }
                    strSejourComp = strLigneEnregistrement.Substring(27, 20).Trim();
                    f.ChampFormat.Add(new ChampFormat("NumSejour", 0, 0, System.Data.DbType.String, strSejourComp));
                    f.ChampFormat.Add(new ChampFormat("NumOrdre", 0, 0, System.Data.DbType.Int32, intNumOrdre));
                    f.ChampFormat.Add(new ChampFormat("UM", 0, 0, System.Data.DbType.String, strLigneEnregistrement.Substring(86, 4).Trim()));
                    f.ChampFormat.Add(new ChampFormat("DP_FMT1", 0, 0, System.Data.DbType.String, strLigneEnregistrement.Substring(140, 8).Trim()));
                    f.ChampFormat.Add(new ChampFormat("DP_FMT2", 0, 0, System.Data.DbType.String, strLigneEnregistrement.Substring(140, 8).Trim()));
                    // The day, month and year at 92, 94 and 96 are rearranged from DDMMYYYY to
                    // YYYYMMDD. In that form, text comparison (MIN/MAX in the queries) orders the
                    // dates correctly.
                    f.ChampFormat.Add(new ChampFormat("DateEntreeUM", 0, 0, System.Data.DbType.String, strLigneEnregistrement.Substring(96, 4) + strLigneEnregistrement.Substring(94, 2) + strLigneEnregistrement.Substring(92, 2).Trim()));
                    f.ChampFormat.Add(new ChampFormat("DateSortieUM", 0, 0, System.Data.DbType.String, strLigneEnregistrement.Substring(106, 4) + strLigneEnregistrement.Substring(104, 2) + strLigneEnregistrement.Substring(102, 2)));

                    // Indexes 5 and 6 are DP_FMT1 and DP_FMT2. A line whose DP is "RSSABS" is not
                    // stored, but it has already advanced intNumOrdre. So A, A(RSSABS), A store
                    // NumOrdre 1 and 3.
                    if (f.ChampFormat[5].Valeur.ToString().Trim() != "RSSABS" && f.ChampFormat[6].Valeur.ToString().Trim() != "RSSABS")
                    {
                        lstObjetxInsert.Add(f);

                    }
                    
                }
                // One insert call covers all rows. A false result is turned into an exception so
                // that the catch rolls back.
                if (!BaseEtab.Insertion(RequeteMCO.INSERTION_RSS, lstObjetxInsert))
                    throw new Exception(string.Format(Message.ERREUR_INSERTION_TABLE, RequeteMCO.INSERTION_RSS));
                

                BaseEtab.ValiderTransaction();
            }
            catch (Exception e)
            {
                BaseEtab.AnnulerTransaction();
                throw new AramisException(e, "EnregistrerRSS à partir de fichier");
            }
            finally
            {
                if (fichier != null)
                {
                    fichier.Close();
                }
            }
        }


        public List<Date_RUM> ExportDonneesDateRUM()
        {
            try
            {
                // The export joins RSS with RSA_UM, so both tables must exist; otherwise an empty
                // list is returned.
                if (BaseEtab.VerificationTableExist(RequeteMCO.TABLE_RSA_UM) && BaseEtab.VerificationTableExist(RequeteMCO.TABLE_RSS))
                {
                    return TransformeEnListDateRUM(BaseEtab.Selection(RequeteMCO.SELECT_EXPORT_DATE_RUM));
                }

                return new List<Date_RUM>();
            }
            catch (Exception e)
            {

                throw new AramisException(e, "ExportDonneesDateRUM");
            }
        }

        /// <summary>
        /// Methode public qui permet d'extraire les objets RSS de la table RSS - lecture
        /// </summary>
        /// <returns>Renvoi la liste des objets RSS de la table RSS</returns>
        public List<RSS> RecupererRSS()
        {
            try
            {
                if (BaseEtab.VerificationTableExist(RequeteMCO.TABLE_RSS))
                {
                    return TransformeEnListRSS(BaseEtab.Selection(RequeteMCO.SELECT_RSS));
                }
                return new List<RSS>();
            }
            catch (Exception e)
            {

                throw new AramisException(e, "RecupererRSS");
            }
        }

        /// <summary>
        /// Methode public qui permet d'extraire les UM de la table RSS
        /// </summary>
        /// <returns>Renvoi la liste des UM</returns>
        public List<RSS> RecupererUM()
        {
            try
            {
                if (BaseEtab.VerificationTableExist(RequeteMCO.TABLE_RSS))
                {
                    return TransformeEnListUM(BaseEtab.Selection(RequeteMCO.SELECT_UM));
                }
                return new List<RSS>();
            }
            catch (Exception e)
            {

                throw new AramisException(e, "RecupererUM");
            }
        }

        /// <summary>
        /// Methode public qui permet d'extraire les UM de la table RSS
        /// </summary>
        /// <returns>Renvoi la liste des UM</returns>
        public List<string> RecupererUM_String()
        {
            try
            {
                if (BaseEtab.VerificationTableExist(RequeteMCO.TABLE_RSS))
                {
                    // Each entry is "Finess|UM"; for example, Finess F and UM U give "F|U".
                    return TransformeEnListString_FinessUM(BaseEtab.Selection(RequeteMCO.SELECT_UM));
                }
                return new List<string>();
            }
            catch (Exception e)
            {

                throw new AramisException(e, "RecupererUM");
            }
        }

        /// <summary>
        /// Fonction qui permet de retourner un objet RSS Liste des Séjours sans UM
        /// </summary>
        public List<RSS> ListeSejUmNull
        {
            set
            {
                _listeSejUmNull = value;
            }
            // Until the list is set or filled by ControleUmNull, every read queries the table
            // again and the result is not kept.
            get
            {
                if (_listeSejUmNull == null)
                    return RecupererUM_Null();
                else
                    return _listeSejUmNull;
            }
        }

        /// <summary>
        /// Fonction qui permet d'extraire le chemin du fichier csv d'erreur correspondant à l'erreur UM non renseignée
        /// </summary>
        public string CheminFichierCSV
        {
            get
            {
                // This is plain concatenation, so RepTravailFichiers must already end with a
                // directory separator.
                return base.RepTravailFichiers + _nomfichierCsv;
            }
        }

        /// <summary>
        /// Methode public qui permet de controler que toutes les UM sont renseignées
        /// </summary>
        /// <returns>Renvoi un objet dsControle qui contient la liste d'erreurs trouvées</returns>
        public dsControle ControleUmNull()
        {

            // Set before the try so that the finally block never sees null, even when the query
            // throws.
            _listeSejUmNull = new List<RSS>();
            // The previous CSV is deleted so that a run finding no blank UM leaves no stale error
            // file.
            if (File.Exists(this.CheminFichierCSV)) File.Delete(this.CheminFichierCSV); //on efface le fichier (s'il existe) avant de recommencer le traitement
            _dsControl = new dsControle();
            _dsControl.FichierEnControl = new FichierImport(100, "ControleUmNull");//On protège l'ensemble du contrôle, Si UN séjour sur 100 pose problème,
            //l'ensemble des contrôles du fichier seront ignorés

            try
            {
                _listeSejUmNull = RecupererUM_Null();
                int nblignes = -1;
                foreach (RSS rsn in _listeSejUmNull)
                {
                    AjouterErreurDsControl(ref _dsControl, "UM Null", "N°Séjour avec UM non renseignée", " - n° de RSS : " + rsn.NumSejour, false,rsn.Id);
                    nblignes--;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The CSV is written only when blank UMs were found. This also happens when adding
                // errors stopped partway.
                if (_listeSejUmNull.Count > 0)
                {
                    EnregistrerDsControl(_dsControl, true, _listeSejUmNull.Count, _nomfichierCsv);
                }
            }
            return _dsControl;
        }

        #endregion

        #region "méthode privées"

        /// <summary>
        /// Methode qui permet de recupérer la liste des séjours avec UM non renseigné
        /// </summary>
        /// <returns>Renvoi un objet RSS avec la liste des sejours dont une UM n'est pas renseignée </returns>
        public List<RSS> RecupererUM_Null()
        {
            try
            {
                if (BaseEtab.VerificationTableExist(RequeteMCO.TABLE_RSS))
                {
                    // Returns the rows where UM is NULL or empty.
                    return TransformeEnListRSS_UM(BaseEtab.Selection(RequeteMCO.SELECT_UM_NULL));
                }
                return new List<RSS>();
            }
            catch (Exception e)
            {

                throw new AramisException(e, "RecupererUM_Null");
            }
        }

        /// <summary>
        /// Methode private qui permet de transformer une liste d'objets en une liste RSS
        /// </summary>
        /// <param name="list">Lister d'objets retournée par la selection en base de donnée (base SqLLite)</param>
        /// <returns>Renvoi une ListeRSS</returns>
        private List<RSS> TransformeEnListRSS(List<List<Object>> list)
        {
            List<RSS> lstObjet = new List<RSS>();
            try
            {
                foreach (List<Object> l in list)
                {
                    RSS obj = new RSS();
                    // Column order follows SELECT_RSS: Id, Format, Finess, UM. NumSejour is left
                    // unset.
                    obj.Id = Convert.ToInt32(l[0]);
                    obj.Format = Convert.ToString(l[1]);
                    obj.Finess = Convert.ToString(l[2]);
                    obj.UM = Convert.ToString(l[3]);

                    lstObjet.Add(obj);
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "TransformeEnListRSS");
            }
            return lstObjet;
        }

        /// <summary>
        ///  Methode private qui permet de transformer une liste d'objets en une liste RSS (UM seulement : UM differentes de "0"
        /// </summary>
        /// <param name="list">Lister d'objets retournée par la selection en base de donnée (base SqLLite)</param>
        /// <returns>Renvoi une ListeRSS</returns>
        private List<RSS> TransformeEnListUM(List<List<Object>> list)
        {
            List<RSS> lstObjet = new List<RSS>();
            try
            {
                foreach (List<Object> l in list)
                {
                    RSS obj = new RSS();
                    // Column order follows SELECT_UM: Finess, then UM.
                    obj.Finess = l[0].ToString();
                    obj.UM = l[1].ToString();

                    lstObjet.Add(obj);
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "TransformeEnListUM");
            }
            return lstObjet;
        }

        private List<string> TransformeEnListString_FinessUM(List<List<Object>> list)
        {
            List<string> lstObjet = new List<string>();
            try
            {
                foreach (List<Object> l in list)
                {
                    lstObjet.Add( l[0].ToString() +"|"+l[1].ToString());
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "TransformeEnListString_FinessUM");
            }
            return lstObjet;
        }

        /// <summary>
        /// Methode private qui permet de transformer une liste d'objets en une liste RSS (champs UM seulement)
        /// </summary>
        /// <param name="list">Lister d'objets retournée par la selection en base de donnée (base SqLLite)</param>
        /// <returns>Renvoi une ListeRSS</returns>
        private List<RSS> TransformeEnListRSS_UM(List<List<Object>> list)
        {
            List<RSS> lstObjet = new List<RSS>();
            try
            {
                foreach (List<Object> l in list)
                {
                    RSS obj = new RSS();
                    // Column order follows SELECT_UM_NULL: Id, Finess, NumSejour.
                    obj.Id = Convert.ToInt32(l[0]);
                    obj.Finess = Convert.ToString(l[1]);
                    obj.NumSejour = Convert.ToString(l[2]);

                    lstObjet.Add(obj);
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "TransformeEnListRSS");
            }
            return lstObjet;
        }

        /// <summary>
        /// Fonction pour mettre en forme le résultat de la requête SELECT_EXPORT_DATE_RUM pour l'objet Date_RUM
        /// </summary>
        private List<Date_RUM> TransformeEnListDateRUM(List<List<Object>> list)
        {
            List<Date_RUM> lstObjet = new List<Date_RUM>();
            try
            {
                foreach (List<Object> l in list)
                {
                    Date_RUM obj = new Date_RUM();
                    obj.Finess = Convert.ToString(l[0]);
                    obj.NumSequentiel = Convert.ToString(l[1]);
                    obj.NumOrdre = Convert.ToInt32(l[2]);
                    // Reverses the storage format, turning YYYYMMDD into DDMMYYYY. A value shorter
                    // than 8 characters throws.
                    obj.DateEntreeUM = l[3].ToString().Substring(6, 2) + l[3].ToString().Substring(4, 2) + l[3].ToString().Substring(0, 4);
                    obj.DateSortieUM = l[4].ToString().Substring(6, 2) + l[4].ToString().Substring(4, 2) + l[4].ToString().Substring(0, 4);

                    lstObjet.Add(obj);
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "TransformeEnListDateRUM");
            }
            return lstObjet;
        }

        /// <summary>
        /// Fonction private qui permet de creer la table RSS
        /// </summary>
        private void CreationTableRSS()
        {
            try
            {
                if (!BaseEtab.VerificationTableExist(RequeteMCO.TABLE_RSS))
                {
                    if (!BaseEtab.CreationNouvelleTable(RequeteMCO.CREATION_TABLE_RSS))
                        throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, RequeteMCO.TABLE_RSS));
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "CreationTableRSS");
            }
        }

        /// <summary>
        /// Fonction qui supprime la table RSS
        /// </summary>
        public void SupprimerTableRSS()
        {
            try
            {
                if (BaseEtab.VerificationTableExist(RequeteMCO.TABLE_RSS))
                {
                    BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, RequeteMCO.TABLE_RSS));
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "SupprimerTableRSS");
            }
        }

        /// <summary>
        /// Fonction qui permet de crréer les index associés à la table RSS
        /// </summary>
        public void CreationIndexRSS()
        {
            try
            {
                if (BaseEtab.VerificationTableExist(RequeteMCO.TABLE_RSS))
                {
                    // Runs only when the table exists. A false result from the query is reported
                    // as a creation error.
                    if (!BaseEtab.ExecuterRequete(RequeteMCO.CREATION_INDEX_TABLE_RSS))
                        throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, RequeteMCO.TABLE_RSS));
                }

            }
            catch (Exception e)
            {
                throw new AramisException(e, "CreationIndexRSS");
            }
        }

        #endregion
    }
}
