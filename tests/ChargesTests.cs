/*
 * Checks the three charge files (7, 8 and 9) and the annex file 10 against an establishment whose
 * single stay S0001 comes from a PMSI import. A file with a blocking error must create neither the
 * table nor the export file; the same file without the bad line fills the table, writes the export
 * and marks its import record OK. For charge files, a later failed import of the same file closes
 * the transmission step again.
 */
using System;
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
    public class ChargesTests
    {
        /// <summary>Etablissement au séjour S0001 importé du PMSI et à la SA 932111, puis un fichier fait des lignes données</summary>
        private static string Fichier(string finess, params string[] lignes)
        {
            // The FINESS is also its own geographic FINESS, and stays are identified by their PMSI
            // stay number, so file lines can name S0001.
            EtabTest.Nouveau(finess, finess).IdentSej = TypeIdentSejour.NumeroSejourPmsi;
            PmsiTest.Importer(new[] { PmsiTest.Sej("1", "S0001", "ADM1", "U1,01012016,05012016,4") }, new PmsiTest.Sejour[0]);
            new SaSrv().EnregistrerListeSA(new List<SA> { new SA { Numero = "932111", Nom = "Imagerie", Type = TypeSA.SAMTHorsLABO } });
            string fichier = Etat.EtabEnCours.CheminEtablissement + "fichier.csv";
            File.WriteAllLines(fichier, lignes);
            return fichier;
        }

        private static string Erreurs(dsControle ds)
        {
            // Each error becomes CODE:NUM_LIGNE and the errors are joined by spaces, so an empty
            // string means that no error was found.
            return string.Join(" ", ds.ERREUR.Rows.Cast<DataRow>().Select(r => r["CODE"] + ":" + r["NUM_LIGNE"]));
        }

        [Theory]
        [InlineData(7, "CHARGES_MED_COMPTA_EXPLOIT", "sejcompta", "S0001;1;123.45;02012016;9400001;932111", "S0001;2;10;02012016;;999", "F7-C12:2",
            "120000007;0000000001;1;123.45;02012016;9400001;932111;1;1")]
        [InlineData(8, "CHARGES_COMPTE_TIERS", "sejtiers", "S0001;3;50;03012016;9400002", "INCONNU;3;50;03012016;", "CG007:2",
            "120000008;0000000001;3;50;03012016;9400002;1;1")]
        [InlineData(9, "CHARGES_HONORAIRES", "sejph", "120000009;S0001;2;80.5;04012016", "S0001;2;0;04012016", "F9-C04:2",
            "120000009;0000000001;2;80.5;04012016;1;1")]
        public void ChargesBonneLigneEtErreurBloquante(int id, string table, string ext, string bonne, string mauvaise, string erreurs, string export)
        {
            // For example, id 7 gives FINESS 120000007.
            string finess = "12000000" + id;
            // A factory rather than one instance, so each control runs on a new service object
            // chosen by file number.
            Func<F0X_ChargesCOMMUNSrv> srv = () => id == 7 ? new F07_ChargesMedComptaExploitSrv() : id == 8 ? (F0X_ChargesCOMMUNSrv)new F08_ChargesCompteTiers() : new F09_ChargesHonorairesRemunActe();
            string fichier = Fichier(finess, bonne, mauvaise);
            // The export name is built from the FINESS, year 2016, encmco and the file's
            // extension, e.g. 120000007.2016.encmco.sejcompta.
            string sortie = Etat.EtabEnCours.RepExportENC + finess + ".2016.encmco." + ext;
            Assert.Equal(erreurs, Erreurs(srv().ControlerChargesCOMMUN(fichier)));
            Assert.False(Etat.BaseEtab.VerificationTableExist(table) || File.Exists(sortie));

            File.WriteAllLines(fichier, new[] { bonne });
            Assert.Equal("", Erreurs(srv().ControlerChargesCOMMUN(fichier)));
            Assert.Equal(1, Etat.BaseEtab.SelectionCount("SELECT COUNT(*) FROM " + table));
            // The export starts with the FINESS and carries 0000000001 where the input had S0001;
            // for file 9 the input line already began with the FINESS.
            Assert.Equal(new[] { export }, File.ReadAllLines(sortie));
            Assert.True(new FichierImportSrv().RecupererFichierImportParId(id).ImportOK);

            // L'import propre ouvre la transmission, un nouvel import en échec la referme
            Func<bool> transmissionFermee = () => new EtapeSrv().GererMessageEtape(EnumEtape.TransmissionBase).Contains("Import sans erreur bloquante");
            Assert.False(transmissionFermee());
            // Putting the bad line back and running the control again must close the transmission
            // step that the clean import had opened.
            File.WriteAllLines(fichier, new[] { bonne, mauvaise });
            srv().ControlerChargesCOMMUN(fichier);
            Assert.True(transmissionFermee());
        }

        [Fact]
        public void Fichier10BonneLigneEtTypeSejourErrone()
        {
            string fichier = Fichier("120000010", "S0001;01;02;;01;03", "S0001;04;;;;");
            Assert.Equal("F20-C02:2 F20-C11:2", Erreurs(new F0X_FichiersAnnexesSrv().ControleAnnexe(fichier)));
            Assert.False(Etat.BaseEtab.VerificationTableExist(RequeteMCO.TABLE_INFO_PROG));

            File.WriteAllLines(fichier, new[] { "S0001;01;02;;01;03" });
            Assert.Equal("", Erreurs(new F0X_FichiersAnnexesSrv().ControleAnnexe(fichier)));
            // File 10's export keeps S0001 as it was and prefixes the FINESS.
            Assert.Equal("120000010;S0001;01;02;;01;03", string.Join(";", Etat.BaseEtab.Selection(RequeteMCO.SELECT_EXPORT_INFOPROG).Single()));

            // Un contrôle interrompu par une erreur (aucune identification des séjours, comme après un nouvel import PMSI) n'est pas un import réussi
            Etat.EtabEnCours.IdentSej = TypeIdentSejour.AUCUN;
            // With identification set to AUCUN and the PMSI entry data removed, the control throws
            // instead of returning errors, and file 10's import record must not stay OK.
            FichierEntreeMCOSrv.SupprimerDonneesFichierEntree(EnumEtape.ImportationDonneesPMSI);
            Assert.Throws<AramisException>(() => new F0X_FichiersAnnexesSrv().ControleAnnexe(fichier));
            Assert.False(new FichierImportSrv().RecupererFichierImportParId(10).ImportOK);
        }
    }
}
