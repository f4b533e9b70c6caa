/*
 * Base class for the input-file checks: it holds the dsControle being filled, the file identity
 * and the files folder path, and gives the checks their shared steps. A static cache of PMSI
 * identifiers, keyed "FINESS|identifier", is built on first read and rebuilt when the current
 * establishment's FINESS changes; ControlerIdentifiantPMSI looks identifiers up in it.
 * RepertoireVide refuses an empty folder before a check, and ValiderEtapFichier updates the import
 * step and the menu after one. SupprimerDonneesFichierEntree clears the cache, drops the charge
 * and consumption tables, and deletes the export files.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.SERVICE;
using System.IO;
using Quatevia.ENCC.AramisBase.DOMAINE;
using System.Windows.Forms;
using Quatevia.ENCC.AramisBase.IHM;

namespace Quatevia.ENCC.Aramis.Service
{
    public  class FichierEntreeMCOSrv : ControlerSrv
    {
        /// <summary>
        /// Static, so every service instance shares one cache; null means not loaded.
        /// </summary>
        protected static Dictionary<string, Quatevia.ENCC.Aramis.DOMAINE.RSS> _listIdentifiantPMSI;

        /// <summary>
        /// Compared with the current FINESS on each read to decide whether the cache must be
        /// rebuilt.
        /// </summary>
        protected static string _finessEnCoursIdentifiantPMSI = "";
        public static Dictionary<string, Quatevia.ENCC.Aramis.DOMAINE.RSS> ListIdentifiantPMSI
        {
            get
            {
                if (_finessEnCoursIdentifiantPMSI != Etat.EtabEnCours.FINESS)
                {
                    _listIdentifiantPMSI = null;
                }

                // An empty dictionary is also rebuilt, so an establishment with no identifiers
                // queries the base on every read.
                if (_listIdentifiantPMSI == null || _listIdentifiantPMSI.Count <= 0)
                {
                    TRASrv traSrv = new TRASrv();
                    _listIdentifiantPMSI = new Dictionary<string, Quatevia.ENCC.Aramis.DOMAINE.RSS>();
                    foreach (EtablissementGeo etabGeo in Etat.EtabEnCours.ListEtabGeo)
                    {
                        // Each geographic site adds its identifiers to the same dictionary through
                        // the ref argument.
                        traSrv.RecupererIdentifiant_Par_TypeIdSejour(ref _listIdentifiantPMSI, etabGeo, Etat.EtabEnCours.IdentSej);
                    }
                    _finessEnCoursIdentifiantPMSI = Etat.EtabEnCours.FINESS;
                }
                return _listIdentifiantPMSI;
            }
            set
            {
                // The setter leaves the stored FINESS unchanged; setting null forces a rebuild on
                // the next read.
                _listIdentifiantPMSI = value;
            }
        }

        /// <summary>
        /// Returns the identifier in the form found in the cache, or an empty string after adding
        /// CG007 and setting bBloquant; "ab12" is tried first as "AB12", then padded to
        /// "0000000000000000AB12" (16 zeros and 4 characters).
        /// </summary>
        protected string ControlerIdentifiantPMSI(string finess,
                                                  string ident,
                                                  string ligne,
                                                  int numeroligne,
                                                  ref dsControle dsControl,
                                                  ref bool bBloquant)
        {
            if (!ListIdentifiantPMSI.ContainsKey(finess + "|" + ident.ToUpper()))
            {

                if (!ListIdentifiantPMSI.ContainsKey(finess + "|" + ident.ToUpper().PadLeft(20, '0')))
                {
                    if (Etat.EtabEnCours.AvecEtabDialyseSansSejour)
                    {
                        AjouterErreurDsControl(ref dsControl, "CG007", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG007_DIALYSE, ligne, true, numeroligne);
                    }
                    else
                    {
                        AjouterErreurDsControl(ref dsControl, "CG007", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG007, ligne, true, numeroligne);
                    }
                    bBloquant = true;
                }
                else
                {
                    return ident.ToUpper().PadLeft(20, '0');
                }
            }
            else
            {
                // The lookup used the untrimmed value, but the value returned is trimmed.
                return ident.Trim().ToUpper();
            }

            return "";
        }

        protected int _idfichier;
        protected string _nomfichier;

        /// <summary>
        /// Field initializer: the path is built from the establishment that is current when the
        /// service object is created.
        /// </summary>
        protected string _nomRepFichiers = Etat.EtabEnCours.CheminEtablissement + ConfigurationManager.AppSettings["REP_FICHIERS"];
        protected dsControle _dsControl = new dsControle();

        public int Idfichier
        {
            get { return _idfichier; }
            set { _idfichier = value; }
        }

        public string Nomfichier
        {
            get { return _nomfichier; }
            set { _nomfichier = value; }
        }

        public dsControle DsControl
        {
            get { return _dsControl; }
        }

        public int NbLigne
        {
            get { return this.Nbligne; }
        }
        
        protected void ValiderEtapFichier()
        {
            EtapeSrv etapSrv = new EtapeSrv();
       
            // The Fic1_Entree step is validated only when every import is fine; otherwise the
            // Fic_Sortie step is set to not done.
            if (new FichierImportSrv().VerifImportToutOk())
            {
                etapSrv.ValiderEtape(EnumEtape.Fic1_Entree);
            }
            else
            {
                etapSrv.MAJEtape(new Etape(EnumEtape.Fic_Sortie, false));
            }
            // Refreshes the menu so it shows the new step state.
            TreeViewMenu.GetInstance().GererAffichageMenu();
        }

        protected void RepertoireVide(string nomFic)
        {
            try
            {
                // A path that is neither a file nor an existing directory makes GetFiles throw
                // DirectoryNotFoundException, which is wrapped below.
                if (!File.Exists(nomFic) && new DirectoryInfo(nomFic).GetFiles().Length == 0)
                {
                    throw new AramisInfoException("Le répertoire choisi est vide, aucun fichier à importer.", "Répertoire vide");
                }
            }
            catch (AramisInfoException)
            {
                // Rethrown as is, so the general catch does not wrap the message meant for the
                // user.
                throw;
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "RepertoireVide");
            }
        }

        public static void SupprimerDonneesFichierEntree(EnumEtape etapeEnCours)
        {
            try
            {
                // Cleared so the next read of ListIdentifiantPMSI rebuilds the cache.
                _listIdentifiantPMSI = null;
                SuppressionToutesCharge();
                SupprimerTouteConso();
                String nomzip = Etat.EtabEnCours.RepExportENC + new FichierSortieMCOSrv().PrefFichierENC + "export_phase6";
                if (File.Exists(nomzip))
                    File.Delete(nomzip);

                // The rtc export is deleted only from the participation step.
                if (etapeEnCours == EnumEtape.Fic6_Participation )
                {
                    nomzip = Etat.EtabEnCours.RepExportENC + new FichierSortieMCOSrv().PrefFichierENC + "export_rtc";
                    if (File.Exists(nomzip))
                        File.Delete(nomzip);
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "SupprimerDonneesFichierEntree");
            }
        }

        private static void SuppressionToutesCharge()
        {
            try
            {
                // Each table is dropped only if it exists; a false return from DropTable raises an
                // error at once, so the tables after it are left in place.
                if (Etat.BaseEtab.VerificationTableExist(RequeteMCO.TABLE_CHARGES_COMPTE_TIERS))
                {
                    if (!Etat.BaseEtab.DropTable(String.Format(Requete.DROP_TABLE, RequeteMCO.TABLE_CHARGES_COMPTE_TIERS)))
                    {
                        throw new Exception(String.Format(Message.ERREUR_DROP_TABLE, RequeteMCO.TABLE_CHARGES_COMPTE_TIERS));
                    }
                }

                if (Etat.BaseEtab.VerificationTableExist(RequeteMCO.TABLE_CHARGES_HONORAIRES))
                {
                    if (!Etat.BaseEtab.DropTable(String.Format(Requete.DROP_TABLE, RequeteMCO.TABLE_CHARGES_HONORAIRES)))
                    {
                        throw new Exception(String.Format(Message.ERREUR_DROP_TABLE, RequeteMCO.TABLE_CHARGES_HONORAIRES));
                    }
                }

                if (Etat.BaseEtab.VerificationTableExist(RequeteMCO.TABLE_CHARGES_MED_COMPTA_EXPLOIT))
                {
                    if (!Etat.BaseEtab.DropTable(String.Format(Requete.DROP_TABLE, RequeteMCO.TABLE_CHARGES_MED_COMPTA_EXPLOIT)))
                    {
                        throw new Exception(String.Format(Message.ERREUR_DROP_TABLE, RequeteMCO.TABLE_CHARGES_MED_COMPTA_EXPLOIT));
                    }
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "SuppressionToutesCharge");
            }
        }

        private static void SupprimerTouteConso()
        {
            try
            {
                // Same drop-if-present order as for the charge tables; the first failed drop stops
                // the method.
                if (Etat.BaseEtab.VerificationTableExist(RequeteMCO.TABLE_CONSO_SAMT_HORS_LABO))
                {
                    if (!Etat.BaseEtab.DropTable(String.Format(Requete.DROP_TABLE, RequeteMCO.TABLE_CONSO_SAMT_HORS_LABO)))
                    {
                        throw new Exception(String.Format(Message.ERREUR_DROP_TABLE, RequeteMCO.TABLE_CONSO_SAMT_HORS_LABO));
                    }
                }

                if (Etat.BaseEtab.VerificationTableExist(RequeteMCO.TABLE_CONSO_SAMT_LABO))
                {
                    if (!Etat.BaseEtab.DropTable(String.Format(Requete.DROP_TABLE, RequeteMCO.TABLE_CONSO_SAMT_LABO)))
                    {
                        throw new Exception(String.Format(Message.ERREUR_DROP_TABLE, RequeteMCO.TABLE_CONSO_SAMT_LABO));
                    }
                }

                if (Etat.BaseEtab.VerificationTableExist(RequeteMCO.TABLE_CONSO_SAMX_HORS_REA))
                {
                    if (!Etat.BaseEtab.DropTable(String.Format(Requete.DROP_TABLE, RequeteMCO.TABLE_CONSO_SAMX_HORS_REA)))
                    {
                        throw new Exception(String.Format(Message.ERREUR_DROP_TABLE, RequeteMCO.TABLE_CONSO_SAMX_HORS_REA));
                    }
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "SupprimerTouteConso");
            }
        }
    }
}
