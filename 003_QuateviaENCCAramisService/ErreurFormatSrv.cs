/*
 * Finds the RSS stays returned by the SELECT_RSS_ERR_FORMAT query, records one control error per
 * stay, then deletes those stays from the RSS table. ControleSejourErreurFormatRSS drives the run:
 * it removes the previous CSV and fetches the stays through RecupererTousLesSejourErreurFormat. It
 * then fills a fresh dsControle and removes the rows. When any stay was found, it hands the
 * control to EnregistrerDsControl with the CSV name. The fetched list is kept in a field that the
 * ListeSejFormat property reuses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Configuration;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.AramisBase.Common;
using static Quatevia.ENCC.AramisBase.SERVICE.Etat;
using Quatevia.ENCC.AramisBase.DOMAINE;

namespace Quatevia.ENCC.Aramis.Service
{
    public class ErreurFormatSrv : ControlerSrv
    {
        #region Variables de classe

        
        private int _idfichier;

        dsControle _dsControl = new dsControle();
        List<RSS> _listeSejErrFormat;
        string _nomfichierCsv = @"ErreurFormatSejour.csv";
        #endregion       

        #region Constructeur
        public ErreurFormatSrv()
        {
            // CheminFichierCSV appends the file name directly to this path, so the REP_PMSI
            // setting must end with a directory separator for the file to land inside that folder.
            RepTravailFichiers = Etat.EtabEnCours.CheminEtablissement + ConfigurationManager.AppSettings["REP_PMSI"];
        }
        #endregion

        #region Propriétés
        public dsControle DsControl
        {
            get { return _dsControl; }
        }

        public int Idfichier
        {
            get { return _idfichier; }
            set { _idfichier = value; }
        }

        public string CheminFichierCSV
        {
            get { return RepTravailFichiers + _nomfichierCsv; }
        }

        public List<RSS> ListeSejFormat
        {
            get 
            {
                // A null field triggers a database query. If the RSS table is missing, the empty
                // result is not cached, so each read queries again.
                if (_listeSejErrFormat == null)
                    return RecupererTousLesSejourErreurFormat();
                else
                    return _listeSejErrFormat;
            }
            set { _listeSejErrFormat = value; }
        }
        
        #endregion  

        #region méthodes publiques
        public dsControle ControleSejourErreurFormatRSS()
        {
            _listeSejErrFormat = new List<RSS>();
            // Removes the CSV of a previous run, because EnregistrerDsControl, which receives this
            // file name, is only called when at least one stay is found.
            if (File.Exists(CheminFichierCSV))
                File.Delete(CheminFichierCSV);
            _dsControl = new dsControle();
            _dsControl.FichierEnControl = new FichierImport((int)TypeDeFichier.CONTROLE_FORMAT_RSS, "Controle format rss");
            try
            {
                _listeSejErrFormat = RecupererTousLesSejourErreurFormat();
                int compt = -1;                
                
                // Each stay adds one error naming its Finess and stay number, tied to its RSS Id.
                // For example, two stays give two error rows and a count of 2 passed in the
                // finally block.
                foreach (RSS sejour in _listeSejErrFormat)
                {
                    AjouterErreurDsControl(ref _dsControl ,"Erreur de Format","RSA non généré", "Finess / n° séjour RSS : " + sejour.Finess +" / "+sejour.NumSejour,false,sejour.Id);
                    compt--;
                }
                // Deletion uses the Ids collected above, so it must come after the list is built.
                // Once it runs, a fresh query no longer returns these stays, while the cached list
                // still holds them.
                MiseAJourTableRSS();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            finally
            {
                // Runs even when an exception escapes. The list is reset to empty at the top of
                // the method, so a failed fetch records nothing. A failure during deletion still
                // records the stays already listed.
                if (_listeSejErrFormat.Count > 0)
                    EnregistrerDsControl(_dsControl, true, _listeSejErrFormat.Count, _nomfichierCsv,false);
            }
            return _dsControl;
        }
               
        public List<RSS> RecupererTousLesSejourErreurFormat()
        {
            try
            {
                if (BaseEtab.VerificationTableExist("RSS"))
                {
                    _listeSejErrFormat = TransformeEnListRSS_ErreurFormat(BaseEtab.Selection(RequeteMCO.SELECT_RSS_ERR_FORMAT));
                    return _listeSejErrFormat;
                }
                // A missing RSS table yields an empty list without touching the field.
                return new List<RSS>();
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "RecupererTousLesErreurFormatRSS");
            }
        }      
        #endregion  

        #region méthodes privées      
        private void MiseAJourTableRSS()
        {
            try
            {
                foreach (RSS rss in _listeSejErrFormat)
                {
                    BaseEtab.ExecuterRequete(string.Format(RequeteMCO.DELETE_RSS_ERR_FORMAT, rss.Id, rss.Finess));               
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "MiseAJourTableRSS");
            }
        }

        private List<RSS> TransformeEnListRSS_ErreurFormat(List<List<Object>> list)
        {
            List<RSS> lstRSS = new List<RSS>();
            try
            {
                foreach (List<Object> result in list)
                {
                    RSS rss = new RSS();
                    // Column order follows the query: Id, Finess, then stay number. A value that
                    // Convert.ToInt32 cannot convert makes the whole conversion fail with an
                    // AramisException.
                    rss.Id =  Convert.ToInt32(result[0]);
                    rss.Finess = Convert.ToString(result[1]);
                    rss.NumSejour = Convert.ToString(result[2]);
                    lstRSS.Add(rss);
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "TransformeEnListRSS");
            }
            return lstRSS;
        }
        #endregion

    }
}
