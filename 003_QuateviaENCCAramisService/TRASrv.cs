/*
 * Manages the TRA table through the shared BaseEtab database helper: creating it, loading one
 * fixed-width file per geographic establishment, indexing and deleting, and reading stay
 * identifiers back. MiseAjourNumSejourInterneAramis writes the internal stay numbers validated by
 * the correspondence control into TRA. RecupererIdentifiant_Par_TypeIdSejour builds the
 * "FINESS|stay number" dictionary that the correspondence control looks rows up in. Every method
 * wraps failures in AramisException with a context label.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.IO;

using Quatevia.ENCC.AramisBase.DOMAINE;
using static Quatevia.ENCC.AramisBase.SERVICE.Etat;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.Aramis.DOMAINE;

namespace Quatevia.ENCC.Aramis.Service
{
    public class TRASrv
    {

        /// <summary>
        /// Creates TRA only when it does not exist yet, so successive Enregistrer calls for several
        /// establishments add to the same table.
        /// </summary>
        private void CreationTableTRA()
        {
            try
            {
                if (!BaseEtab.VerificationTableExist(RequeteMCO.TABLE_TRA))
                {
                    if (!BaseEtab.CreationNouvelleTable(RequeteMCO.CREATION_TABLE_TRA))
                        throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, RequeteMCO.TABLE_TRA));
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "CreationTableTRA");
            }

        }

        /// <summary>
        /// Drops TRA if it exists; when it does not, nothing happens.
        /// </summary>
        public void SupprimerTableTRA()
        {

            try
            {
                if (BaseEtab.VerificationTableExist(RequeteMCO.TABLE_TRA))
                {
                    BaseEtab.DropTable(string.Format(AramisBase.SERVICE.Requete.DROP_TABLE, RequeteMCO.TABLE_TRA));
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "SupprimerTableTRA");
            }

        }

        /// <summary>
        /// Loads one TRA file for a geographic establishment into the TRA table, creating the table
        /// first if needed.
        /// </summary>
        public void Enregistrer(string fileName, EtablissementGeo etabGeo)
        {

            StreamReader srFile = null;
            try
            {
                //recuperer le debut du traitement
                DateTime debutImport = System.DateTime.Now;


                #region Enregistrement csv - TRA

                CreationTableTRA();

                //Recuperation du fichier csv
                srFile = new StreamReader(fileName); FileInfo file = new FileInfo(fileName);

                //Recuperer le format du fichier csv - TRA
                Format format = new Format();
                // Layout by position and length: NumSequentiel in characters 0-9, NumSejour in
                // 10-29, NumLigne in 30-39 read as Int32, NumAdmin in 40-59. Finess has no file
                // position (-1) and carries the establishment's value on every row.
                format.ChampFormat.Add(new ChampFormat("Finess", -1, 0, DbType.String, etabGeo.FinessGeo));
                format.ChampFormat.Add(new ChampFormat("NumSequentiel", 0, 10, DbType.String));
                format.ChampFormat.Add(new ChampFormat("NumSejour", 10, 20, DbType.String));
                format.ChampFormat.Add(new ChampFormat("NumLigne", 30, 10, DbType.Int32));
                format.ChampFormat.Add(new ChampFormat("NumAdmin", 40, 20, DbType.String));

                //INSERTION Table TRA   - !!! Toujours avant la Table RSS - Car Plainte NoReg par rapport a "NumSejour" et "NumAdmin" !!!"
                if (!BaseEtab.InsertionParFichierParFormat(RequeteMCO.INSERTION_TRA, srFile, format))
                    throw new Exception(string.Format(Message.ERREUR_INSERTION_TABLE, RequeteMCO.INSERTION_TRA));
                // The index is built only when the establishment loaded is the last one in
                // ListEtabGeo. Establishments must therefore be loaded in list order, or
                // CreationIndexTRA must be called separately.
                if (etabGeo.FinessGeo == EtabEnCours.ListEtabGeo[EtabEnCours.ListEtabGeo.Count - 1].FinessGeo)
                {
                    if (!BaseEtab.ExecuterRequete(RequeteMCO.CREATION_INDEX_TABLE_TRA))
                        throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, RequeteMCO.TABLE_TRA));
                }

                //récuperer Date Fin de l'Enregistrement du fichier csv
                DateTime finImport = System.DateTime.Now;

                #endregion
            }
            catch (Exception ex)
            {
                // Any failure, including a false insertion result, is rethrown wrapped; the
                // finally block still closes the reader.
                throw new AramisException(ex, "Erreur - Enregistrer TRA");
            }
            finally
            {
                if (srFile != null)
                    srFile.Close();
            }
        }

        /// <summary>
        /// Runs DELETE_TRA_NRSS limited to the given establishment's FINESS; a false result becomes
        /// an exception.
        /// </summary>
        public void SupprimerTRA_Sejour_NUMRSS(EtablissementGeo etabGeo)
        {
            try
            {
                Format w_format = new Format();
                w_format.ChampFormat.Add(new ChampFormat("Finess", 0, 0, DbType.String, etabGeo.FinessGeo));
                if (!BaseEtab.ExecuterRequete(RequeteMCO.DELETE_TRA_NRSS, w_format))
                    throw new Exception("Erreur Suppresssion TRA.NRSS : " + RequeteMCO.DELETE_TRA_NRSS);
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "CreationIndexTRA");
            }
        }
        

        /// <summary>
        /// Builds the TRA index only when the table exists, without the last-establishment
        /// condition used in Enregistrer.
        /// </summary>
        public void CreationIndexTRA()
        {
            try
            {
                if (BaseEtab.VerificationTableExist(RequeteMCO.TABLE_TRA))
                {
                    if (!BaseEtab.ExecuterRequete(RequeteMCO.CREATION_INDEX_TABLE_TRA))
                        throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, RequeteMCO.TABLE_TRA));
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "CreationIndexTRA");
            }

        }

        /// <summary>
        /// Writes each row's internal stay number into TRA, matched by Finess and NumSequentiel.
        /// The update statement runs once per parameter set through Insertion.
        /// ControleCorrespIdentSejour calls this only when its whole control passed.
        /// </summary>
        public void MiseAjourNumSejourInterneAramis(List<CorrespSejour> listCorrespSejour)
        {

            try
            {
                List<Format> listFormat = new List<Format>();
                foreach (CorrespSejour correspSejour in listCorrespSejour)
                {
                    Format format = new Format();
                    format.ChampFormat.Add(new ChampFormat("Finess", 0, 0, DbType.String, correspSejour.Finess));
                    format.ChampFormat.Add(new ChampFormat("NumSequentiel", 0, 0, DbType.String, correspSejour.NumSequentiel));
                    format.ChampFormat.Add(new ChampFormat("NumInterne", 0, 0, DbType.String, correspSejour.NumSejourInterne));

                    listFormat.Add(format);
                }

                //INSERTION Table UPDATE  TRA 
                if (!BaseEtab.Insertion(RequeteMCO.UPDATE_TRA_NUM_INTERNE, listFormat))
                    throw new Exception(string.Format(Message.ERREUR_UPDATE_RSS, RequeteMCO.UPDATE_TRA_NUM_INTERNE));
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "MiseAjourNumSejourInterneAramis");
            }
        }

        /// <summary>
        /// Returns TRA rows for one FINESS, keyed by their second column. Each value is every
        /// column joined with a trailing ';'; for example, a row [A, B, C] gives key "B" and value
        /// "A;B;C;". Without a TRA table the dictionary is empty. A repeated second-column value
        /// makes Add throw, and that error is wrapped.
        /// </summary>
        public  Dictionary<string, string> RecupererNumSequentielTra(EtablissementGeo etabGeo)
        {
            try
            {
                //Liste Pour Gerer Table Etab * Mono Fichier
                Dictionary<string, string> lstRSS = new Dictionary<string, string>();

                if (BaseEtab.VerificationTableExist(RequeteMCO.TABLE_TRA))
                {
                    Format w_format = new Format();
                    w_format.ChampFormat.Add(new ChampFormat("Finess", 0, 0, DbType.String, etabGeo.FinessGeo));
                    List<List<Object>> retour = BaseEtab.Selection(RequeteMCO.SELECT_TRA_FINESS, w_format);

                    foreach (List<Object> lstObj in retour)
                    {
                        string numsequentiel = "";
                        for (int i = 0; i < lstObj.Count; i++)
                        {
                            numsequentiel = numsequentiel + lstObj[i].ToString() + ";";
                        }

                        lstRSS.Add(lstObj[1].ToString(), numsequentiel);
                    }
                }
                return lstRSS;

            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "RecupererNumSequentielTra");
            }

        }

        /// <summary>
        /// Adds the stays of one establishment to dicoRss, creating the dictionary when null, so
        /// callers can accumulate several establishments into one. Nothing is added when TRA does
        /// not exist.
        /// </summary>
        public void RecupererIdentifiant_Par_TypeIdSejour(ref Dictionary<string, RSS> dicoRss,
            EtablissementGeo etab, TypeIdentSejour TypeIdSejour)
        {
            try
            {
                if (dicoRss == null)
                    dicoRss = new Dictionary<string, RSS>();

                if (BaseEtab.VerificationTableExist(RequeteMCO.TABLE_TRA))
                {
                    string requete = string.Empty;

                    switch (TypeIdSejour)
                    {
                        case TypeIdentSejour.NumeroSejourPmsi:
                            // Dialysis establishments without stays read the RSF-based query, all
                            // others the RSS-based one; the administrative-number type has a
                            // single query.
                            if (etab.EstDialyseSansSejour)
                                requete = RequeteMCO.SELECT_IDRSF_TYPE_NUMSEJOUR;
                            else
                                requete = RequeteMCO.SELECT_IDRSS_TYPE_NUMSEJOUR;
                            break;
                        case TypeIdentSejour.NumAdminOuAnonyme:
                            requete = RequeteMCO.SELECT_IDRSS_TYPE_NUMADMIN;
                            break;
                        case TypeIdentSejour.NumeroSejourInterne:
                            if (etab.EstDialyseSansSejour)
                                requete = RequeteMCO.SELECT_IDRSF_TYPE_NUMINTERNE;
                            else
                                requete = RequeteMCO.SELECT_IDRSS_TYPE_NUMINTERNE;
                            break;
                    }

                    Format w_format = new Format();
                    w_format.ChampFormat.Add(new ChampFormat("Finess", 0, 0, DbType.String, etab.FinessGeo));
                    List<List<Object>> retour = BaseEtab.Selection(requete, w_format);
                    
                    foreach (List<Object> lstObj in retour)
                    {
                        RSS monRSS = new RSS();

                        // Each result row is read by position: FINESS, stay number, sequential
                        // number, UM entry date, UM exit date.
                        monRSS.Finess = Convert.ToString(lstObj[0]);
                        monRSS.NumSejour = Convert.ToString(lstObj[1]);
                        monRSS.NumSequentiel = Convert.ToString(lstObj[2]);
                        monRSS.DateEntreeUM = Convert.ToString(lstObj[3]);
                        monRSS.DateSortieUM = Convert.ToString(lstObj[4]);
                        
                        // The key "FINESS|stay number" is the form ControleFichierIdentSejour
                        // looks up. A key already present, from this or an earlier call, makes Add
                        // throw, and that error is wrapped.
                        dicoRss.Add(monRSS.Finess + "|" + monRSS.NumSejour, monRSS);
                    }
                }

            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "RecupererIdRSS_Par_TypeIdSejour");
            }
        }

        /// <summary>
        /// Maps a stay identifier type to its TRA column name. Any other value leaves the result
        /// empty and throws. That exception is caught by the catch below and wrapped again under
        /// the label there.
        /// </summary>
        public static string RecupererChampIdSejour(AramisBase.DOMAINE.TypeIdentSejour TypeIdSejour)
        {
            try
            {
                string retour = string.Empty;
                switch (TypeIdSejour)
                {
                    case TypeIdentSejour.NumeroSejourPmsi:
                        retour = RequeteMCO.CHAMP_NUMSEJOUR_TRA;
                        break;
                    case TypeIdentSejour.NumAdminOuAnonyme:
                        retour = RequeteMCO.CHAMP_NUMADMIN_TRA;
                        break;
                    case TypeIdentSejour.NumeroSejourInterne:
                        retour = RequeteMCO.CHAMP_NUMINTERNE_TRA;
                        break;
                }


                if (retour != string.Empty)
                    return retour;



                throw new AramisException("Pas de Champ PMSI affilié", "RecupererChampIdSejour");
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "RecupererIdRSS_Par_TypeIdSejour");
            }
        }
    }
}
