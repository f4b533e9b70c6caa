/*
 * Sets up the consumption-file check for SAMT hors labo SA numbers on top of F0X_ConsoCOMMUNSrv by
 * filling the shared target table, label, file id, error-file name and two number patterns. It
 * then overrides two list methods: one returns every SA of type SAMTHorsLABO, the other keeps only
 * those whose number fits the acceptance pattern and not the exclusion pattern.
 */
using System;
using System.Collections.Generic;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.AramisBase.Common;
using System.Text.RegularExpressions;

namespace Quatevia.ENCC.Aramis.Service
{
    public class F03_ConsoSAMT_HorsLAboSrv : F0X_ConsoCOMMUNSrv
    {
        public F03_ConsoSAMT_HorsLAboSrv()
        {
            try
            {
                NomTABLE = RequeteMCO.TABLE_CONSO_SAMT_HORS_LABO;
                NomTypeSALibelle = "SAMT hors labo";
                IdFichier_renseigne = 3;
                nomFicDetailErreurs = "ErreurConsoUOSAMTHorsLabo.csv";
                // Accepts numbers of 3 to 20 digits starting with 932; "9323..." also matches
                // here, so the exclusion pattern is what removes it.
                RegexSA_OK = @"^(932\d{0,17}|9331\d{0,16}|9332\d{0,16})$";
                //9323 est la notion SAMT Labo, les 932 autres sont des SAMTHors Labo
                RegexSA_Exclu = @"^9323\d{0,16}$";

                //Attribut de rapport 
                this.NumRAPPORT = "R001";
                this.LibRAPPORT = "Nombre d'UO par SAMT";


            }
            catch (Exception ex)
            {
                // Fields are reset before the error is rethrown wrapped with its context key.
                NomTABLE = null;
                nomFicDetailErreurs = null;
                RegexSA_OK = null;
                throw new AramisException(ex, "InitialiseTypeControleFichier3");

            }
        }

        public override List<SA> RenvoieListeSAArcanh()
        {
            try
            {
                SaSrv saService = new SaSrv();
                List<SA> listeSA = new List<SA>();
                // Returns the full SAMTHorsLABO list unfiltered, unlike RenvoieListeSAControler.
                return saService.RecupererSAParType(TypeSA.SAMTHorsLABO);
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "RenvoieListeSAArcanhFichier3");
            }
        }

        public override List<SA> RenvoieListeSAControler()
        {
            try
            {
                SaSrv saService = new SaSrv();
                List<SA> listeSAArcanh = new List<SA>();
                List<SA> listeSaControler = new List<SA>();
                listeSAArcanh= saService.RecupererSAParType(TypeSA.SAMTHorsLABO);
                // Removals go to this second list while the first is enumerated, since removing
                // from a List inside its own foreach throws.
                listeSaControler = saService.RecupererSAParType(TypeSA.SAMTHorsLABO);
                // Example: "93315" is kept, "93231" matches acceptance but is dropped by
                // exclusion, "9401" fails acceptance; an empty exclusion pattern disables that
                // test.
                foreach (SA sacurr in listeSAArcanh)
                {
                    //Exclure les SA qui ne matchent pas le regex ou qui matchent le regex d'exclusion
                    if (!Regex.IsMatch(sacurr.Numero, this.RegexSA_OK) || (this.RegexSA_Exclu != string.Empty && (Regex.IsMatch(sacurr.Numero, this.RegexSA_Exclu))))
                    {
                        // Removes one entry with that number per matching SA, so each duplicate in
                        // the source removes one copy.
                        listeSaControler.Remove(listeSaControler.Find(delegate(SA sa) { return sa.Numero == sacurr.Numero; }));
                    }
                }
                return listeSaControler;
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "RenvoieListeSAControlerFichier3");
            }
        }

    }

}
