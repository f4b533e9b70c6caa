/*
 * Checks the stay identification import (file 0), which maps PMSI stay numbers to internal
 * numbers. Accepted lines land in CORRESP_SEJOUR and fill TRA.NumInterne, while a file with errors
 * leaves both untouched. Each test builds its own establishment with two stays, S1 and S2, on site
 * 090000002.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Quatevia.ENCC.Aramis.Service;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Xunit;

namespace Quatevia.ENCC.Aramis.Tests
{
    [Collection("Etat")]
    public class IdentificationTests
    {
        /// <summary>Etablissement (géo 090000002) et deux séjours S1, S2 dans TRA et RSS</summary>
        private static string Preparer(string finess)
        {
            // The legal FINESS changes per test, while the site stays 090000002.
            EtabTest.Nouveau(finess, "090000002");
            var b = Etat.BaseEtab;
            b.CreationNouvelleTable(RequeteMCO.CREATION_TABLE_TRA);
            b.CreationNouvelleTable(RequeteMCO.CREATION_TABLE_RSS);
            for (int i = 1; i <= 2; i++)
            {
                b.Insertion(RequeteMCO.INSERTION_TRA, new List<Format> { EtabTest.Champs("Finess", "090000002", "NumSequentiel", "000000000" + i,
                    "NumSejour", "S" + i, "NumLigne", i, "NumAdmin", "ADM" + i) });
                b.Insertion(RequeteMCO.INSERTION_RSS, new List<Format> { EtabTest.Champs("Format", "020", "Finess", "090000002", "NumSejour", "S" + i,
                    "NumOrdre", 1, "UM", "U1", "DP_FMT1", "", "DP_FMT2", "", "DateEntreeUM", "20160104", "DateSortieUM", "20160108") });
            }
            return Path.GetTempFileName();
        }

        private static string[] NumInternes()
        {
            // NULL reads as "-", so an untouched TRA gives {"-", "-"}; sorting by sequential
            // number keeps S1 before S2.
            return Etat.BaseEtab.Selection("SELECT IFNULL(NumInterne, '-') FROM TRA ORDER BY NumSequentiel").Select(l => (string)l[0]).ToArray();
        }

        [Fact]
        public void F00EnregistreLaCorrespondanceEtMetAJourTRA()
        {
            string fichier = Preparer("090000002");
            // A line may carry two fields (stay;internal) or three (FINESS;stay;internal).
            // "s2;int2" is expected to match S2 and to be stored as INT2.
            File.WriteAllLines(fichier, new[] { "S1;INT1", "090000002;s2;int2" });
            dsControle ds = new F00_IdentificationSejourSrv().ControleCorrespIdentSejour(fichier);
            Assert.Empty(ds.ERREUR.Rows);
            Assert.Equal(2, Etat.BaseEtab.SelectionCount("SELECT COUNT(*) FROM CORRESP_SEJOUR"));
            Assert.Equal(new[] { "INT1", "INT2" }, NumInternes());
        }

        [Fact]
        public void F00SignaleSejourInconnuEtNumInterneVideSansToucherTRA()
        {
            string fichier = Preparer("090000003");
            File.WriteAllLines(fichier, new[] { "090000002;S1;INT1", "090000002;S9;INT9", "090000002;S2;" });
            dsControle ds = new F00_IdentificationSejourSrv().ControleCorrespIdentSejour(fichier);
            Assert.Equal(new[] { "CG007:2", "F0-C04:3", "F0-C02:-1" }, ds.ERREUR.Rows.Cast<DataRow>().Select(r => r["CODE"] + ":" + r["NUM_LIGNE"]));
            Assert.False(Etat.BaseEtab.VerificationTableExist(Requete.TABLE_CORRESP_SEJOUR));
            Assert.Equal(new[] { "-", "-" }, NumInternes());
        }
    }
}
