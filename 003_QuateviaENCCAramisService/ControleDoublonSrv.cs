/*
 * Finds hospital stays whose administrative stay number carries more than one RSS number, and
 * records each one as a control error. ControleDoublonSejour drives it: it rebuilds the
 * SEJOURDOUBLON table, reads the duplicate rows back as RSS objects, adds one CG100 error per row
 * to a fresh dsControle, and saves that set when at least one duplicate was found. The two list
 * properties and their Recuperer methods only query an existing SEJOURDOUBLON table, so they show
 * nothing new until ControleDoublonSejour has loaded it. The list fields are shared by the
 * properties and the methods that fill them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.Aramis.DOMAINE;
using System.Configuration;
using Common = Quatevia.ENCC.AramisBase.Common;
namespace Quatevia.ENCC.Aramis.Service
{
    public class ControleDoublonSrv : ControlerSrv
    {
        #region Constructeur
        /// <summary>               
        /// Constructeur ControleDoublonSrv
        /// </summary>
        public ControleDoublonSrv()
        {
            //init du repertoire des fichiers
            this.RepTravailFichiers = Etat.EtabEnCours.CheminEtablissement + ConfigurationManager.AppSettings["REP_PMSI"];           

        }
        #endregion

        #region Attributs

        int _idfichier = new int();
        dsControle _dsControl = new dsControle();

        string _nomfichierCsv = "ErreurDOUBLONSejour.csv";

        List<RSS> _listeSejDoublon;//liste des RSS en doublon
        List<RSS> _listeSejDoublon28;//liste des RSS dont le NAS est inferieur a 9 caracteres
        #endregion

        #region Public
      
        /// <summary>
        /// Table de travail des erreurs de typo
        /// </summary>
        public dsControle DsControl
        {
            get { return _dsControl; }
        }


        /// <summary>
        /// fichier en cours de controle
        /// </summary>
        public int Idfichier
        {
            get { return _idfichier; }
            set { _idfichier = value; }
        }
        /// <summary>
        /// chemin du fichier csv d'affichage des erreurs
        /// </summary>
        public string CheminFichierCSV
        {
            // For example, a working folder "D:\Etab\PMSI\" gives
            // "D:\Etab\PMSI\ErreurDOUBLONSejour.csv".
            get { return RepTravailFichiers + _nomfichierCsv; }
        }


        public List<RSS> ListeSejDoublon
        {
            get
            {
                // Cached only when a query actually ran: RecupererTousLesDoublonsRSS stores its
                // result in the field, but returns an uncached empty list when SEJOURDOUBLON is
                // absent, so later reads query again.
                if (_listeSejDoublon != null)
                {

                    return _listeSejDoublon;
                }
                else
                {
                  return  RecupererTousLesDoublonsRSS();
                }
            }
            set { _listeSejDoublon = value; }
        }




        public List<RSS> ListeSejDoublon28
        {
            get
            {
                if (_listeSejDoublon28 != null)
                {

                    return _listeSejDoublon28;
                }
                else
                {
                    return RecupererTousLesDoublons28();
                }
            }
            set { _listeSejDoublon28 = value; }
        }




        #endregion

        #region Methodes



       

        #region ControleDoublonSejour

        /// <summary>
        /// Control des doublons sejour
        /// </summary>
        /// <returns></returns>
        public dsControle ControleDoublonSejour()
        {
            // Set to an empty list before the try, so the finally block can read its Count even if
            // loading the table fails.
            _listeSejDoublon = new List<RSS>();

            if (File.Exists(CheminFichierCSV))
            {
                // Removes the error file left by a previous run, so an old result is not left in
                // place when this run finds no duplicates.
                File.Delete(CheminFichierCSV);
            }
            _dsControl = new dsControle();
            _dsControl.FichierEnControl = new FichierImport(99, "ControleDoublonSejour");

          
            try
            {
                // The table must be rebuilt before the query, because RecupererTousLesDoublonsRSS
                // reads from SEJOURDOUBLON.
                ChargerTableSejourDoublon();
                _listeSejDoublon = RecupererTousLesDoublonsRSS();

                foreach (RSS item in _listeSejDoublon)
                {
                    AjouterErreurDsControl(ref _dsControl, "CG100", "N° de séjour administratif avec plusieurs n° de RSS", "Finess " + item.Finess + " - n° admin. : " + item.NumAdmin + " - n° de RSS : " + item.NumSejour, true, item.Id);
                }



            }
            catch (Exception ex)
            { throw ex; }
            finally
            {
                if (_listeSejDoublon.Count > 0)
                {
                    // This also runs when an exception is propagating. If the failure happens
                    // after the list was filled, the errors added so far are still saved before
                    // the exception reaches the caller.
                    EnregistrerDsControl(_dsControl, true, _listeSejDoublon.Count, _nomfichierCsv,false);
                }

            }

            return _dsControl;

        }

        #endregion

        #region Recuperer–TousLesDoublons

        /// <summary>
        /// Recuperer Tous Les Doublons
        /// fonction copier/coller de la table sejour d'origine toutes les lignes en doublon, mappage résultat de requête dans la liste sejour doublon
        /// </summary>
        public List<RSS> RecupererTousLesDoublonsRSS()
        {
            try
            {
                if (Etat.BaseEtab.VerificationTableExist("SEJOURDOUBLON"))
                {
                    // Assigning the field here also fills the cache used by the ListeSejDoublon
                    // property.
                    _listeSejDoublon = TransformerEnListSejourDoublon(Etat.BaseEtab.Selection(RequeteMCO.SELECT_SEJOUR_DOUBLON_RSS));
                    return _listeSejDoublon;
                }
                else
                    return new List<RSS>();
            }

            catch (Exception ex)
            {

                throw new Common.AramisException(ex, "RecupererTousLesDoublonsRSS");
            }

        }

        public List<RSS> RecupererTousLesDoublons28()
        {
            try
            {
                if (Etat.BaseEtab.VerificationTableExist("SEJOURDOUBLON"))
                {
                    // Same pattern as RecupererTousLesDoublonsRSS, but with a different query, and
                    // the result is cached in the second list.
                    _listeSejDoublon28 = TransformerEnListSejourDoublon(Etat.BaseEtab.Selection(RequeteMCO.SELECT_SEJOUR_DOUBLON_28));
                    return _listeSejDoublon28;
                }
                else
                    return new List<RSS>();
            }

            catch (Exception ex)
            {

                throw new Common.AramisException(ex, "RecupererTousLesDoublons28");
            }

        }



        #endregion
        #endregion


        #region Methods Private
        /// <summary>
        /// ChargerTableSejourDoublon
        /// </summary>
        private void ChargerTableSejourDoublon()
        {

            try
            {
                // Both tables are dropped when present so that each run starts from an empty
                // SEJOURDOUBLON. Only SEJOURDOUBLON is created again here.
                if (Etat.BaseEtab.VerificationTableExist("SEJOURDOUBLON"))
                    Etat.BaseEtab.DropTable("drop table " + "SEJOURDOUBLON");
                if (Etat.BaseEtab.VerificationTableExist("SEJOURDOUBLON_FICHIER"))
                    Etat.BaseEtab.DropTable("drop table SEJOURDOUBLON_FICHIER");
                if (!Etat.BaseEtab.CreationNouvelleTable(RequeteMCO.CREATE_TABLE_SEJOUR_DOUBLON))
                    throw new Exception(String.Format(Message.ERREUR_CREATION_TABLE, "SEJOURDOUBLON"));

               Etat.BaseEtab.Insertion(RequeteMCO.INSERTION_SEJOUR_DOUBLON);


            }
            catch (Exception ex)
            {
                throw new Common.AramisException(ex, "ChargerTableSejourDoublon");
            }

        }


        /// <summary>
        /// TransformerEnListSejourDoublon
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private List<RSS> TransformerEnListSejourDoublon(List<List<object>> list)
        {
          List<RSS>  TheList=new List<RSS>();
            try
            {
                // Each row must have at least five columns, in this order: id, Finess, stay
                // number, administrative number and sequential number. A shorter row, or an id
                // that cannot be converted, throws and is wrapped. An empty result gives an empty
                // list.
                foreach (List<object> item in list)
                {
                    RSS rss = new RSS();
                    rss.Id = Convert.ToInt32(item[0]);
                    rss.Finess = Convert.ToString(item[1]);
                    rss.NumSejour = Convert.ToString(item[2]);
                    rss.NumAdmin = Convert.ToString(item[3]);
                    rss.NumSequentiel = Convert.ToString(item[4]);
                   

                    TheList.Add(rss);
                }
            }
            catch (Exception ex)
            {
                throw new Common.AramisException(ex, "TransformerEnListSejourDoublon");
            }
            return TheList;


        }

        #endregion
    }
}
