/*
 * Checks the SAMT consumption import (file 3). While an unknown stay or an empty SA is reported
 * with its line number, nothing is stored; once the file is valid, its line reaches the export
 * table. TRA and RSS rows are inserted straight into the establishment database, with no archive
 * import.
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
    public class F03Tests
    {
        [Fact]
        public void F03SignaleSejourInconnuEtSAVideEtEnregistreLaBonneLigne()
        {
            EtabTest.Nouveau("030000001", "030000001").IdentSej = TypeIdentSejour.NumeroSejourPmsi;
            var b = Etat.BaseEtab;
            b.CreationNouvelleTable(RequeteMCO.CREATION_TABLE_TRA);
            // In TRA the stay number is space-padded to ten characters, while RSS holds plain
            // "SEJ1"; the file line "SEJ1" is still expected to match with no error.
            b.Insertion(RequeteMCO.INSERTION_TRA, new List<Format> { EtabTest.Champs("Finess", "030000001", "NumSequentiel", "0000000001",
                "NumSejour", "SEJ1      ", "NumLigne", 1, "NumAdmin", "ADM1") });
            b.CreationNouvelleTable(RequeteMCO.CREATION_TABLE_RSS);
            b.Insertion(RequeteMCO.INSERTION_RSS, new List<Format> { EtabTest.Champs("Format", "020", "Finess", "030000001", "NumSejour", "SEJ1",
                "NumOrdre", 1, "UM", "1001", "DP_FMT1", "", "DP_FMT2", "", "DateEntreeUM", "20160104", "DateSortieUM", "20160108") });
            new SaSrv().EnregistrerListeSA(new List<SA> { new SA { Numero = "932111", Nom = "Imagerie", Type = TypeSA.SAMTHorsLABO } });
            string fichier = Path.GetTempFileName();

            File.WriteAllLines(fichier, new[] { "SEJ1;12;932111", "INCONNU;3;932111", "SEJ1;4;" });
            dsControle ds = new F03_ConsoSAMT_HorsLAboSrv().ControlerConsoCOMMUM(fichier);
            Assert.Equal(new[] { "CG007:2", "F3-C06:3" }, ds.ERREUR.Rows.Cast<DataRow>().Select(r => r["CODE"] + ":" + r["NUM_LIGNE"]));
            Assert.False(b.VerificationTableExist(RequeteMCO.TABLE_CONSO_SAMT_HORS_LABO)); // erreurs bloquantes : rien n'est enregistré

            File.WriteAllLines(fichier, new[] { "SEJ1;12;932111" });
            ds = new F03_ConsoSAMT_HorsLAboSrv().ControlerConsoCOMMUM(fichier);
            Assert.Empty(ds.ERREUR.Rows);
            var lignes = b.Selection(string.Format(RequeteMCO.SELECT_EXPORT_CONSOSOMMUN, RequeteMCO.TABLE_CONSO_SAMT_HORS_LABO));
            // Column 4 of the exported row is left out of the comparison. The rest links the stay
            // to sequential number 0000000001, 12 units and SA 932111.
            Assert.Equal("030000001;SEJ1;0000000001;12;932111", string.Join(";", lignes.Single().Where((v, i) => i != 4)));
        }
    }
}
