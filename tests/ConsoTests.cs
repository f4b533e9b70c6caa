/*
 * Covers the consumption files 3, 4, 4bis, 5 and 6, plus rules shared by files 1, 2 and 10.
 * Preparer resets the establishment, imports three PMSI stays and stores the given SAs. Controler
 * writes the lines to a temporary file, runs a control delegate and reduces its ERREUR table to
 * CODE:line strings. Each test checks that a blocking error leaves the target table absent, that
 * the clean file fills it, and what the export query returns. Where decimal parsing matters, the
 * culture is switched to fr-FR and then restored.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Quatevia.ENCC.Aramis.Service;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Xunit;

namespace Quatevia.ENCC.Aramis.Tests
{
    /// <summary>Fichiers 3, 4, 4bis, 5 et 6 de l'écran « Consommation d'UO » : une bonne ligne et une erreur bloquante</summary>
    [Collection("Etat")]
    public class ConsoTests
    {
        /// <summary>Etablissement (FINESS = géo) aux séjours S0001 (ADM1), S0002 et S0003 (même n° administratif ADM2), identifiés par n° RSS</summary>
        private static void Preparer(string finess, params SA[] listeSA)
        {
            // The FINESS is also its own geographic FINESS, and stays are identified by PMSI stay
            // number; stays 2 and 3 share ADM2, which the duplicate check in the F03 test depends
            // on.
            EtabTest.Nouveau(finess, finess).IdentSej = TypeIdentSejour.NumeroSejourPmsi;
            PmsiTest.Importer(new[] { PmsiTest.Sej("1", "S0001", "ADM1", "U1,01012016,05012016,4"),
                PmsiTest.Sej("2", "S0002", "ADM2", "U1,02012016,03012016,1"), PmsiTest.Sej("3", "S0003", "ADM2", "U1,03012016,04012016,1") },
                new PmsiTest.Sejour[0]);
            // An empty SA list is allowed, as the F06 test does.
            new SaSrv().EnregistrerListeSA(listeSA.ToList());
        }

        /// <summary>Contrôle le fichier fait des lignes : erreurs « code:ligne »</summary>
        private static string[] Controler(Func<string, dsControle> controle, params string[] lignes)
        {
            // Each call writes a new temporary file, so successive controls never read each
            // other's lines.
            string fichier = Path.GetTempFileName();
            File.WriteAllLines(fichier, lignes);
            // Only the code and line number of each error are kept, in the order of the ERREUR
            // rows.
            return controle(fichier).ERREUR.Rows.Cast<DataRow>().Select(r => r["CODE"] + ":" + r["NUM_LIGNE"]).ToArray();
        }

        /// <summary>Contrôle sur un poste en français (séparateur décimal : la virgule)</summary>
        private static string[] ControlerEnFrancais(Func<string, dsControle> controle, params string[] lignes)
        {
            // The caller's culture is saved and restored in finally, so a control that throws does
            // not leave fr-FR on the thread for later tests.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("fr-FR");
            try { return Controler(controle, lignes); }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
        }

        private static string Table(string select)
        {
            // Columns are joined by ";" and rows by "|", e.g. one row 3, S0002, ADM2, 933211, 5
            // gives 3;S0002;ADM2;933211;5.
            return string.Join("|", Etat.BaseEtab.Selection(select).Select(l => string.Join(";", l)));
        }

        [Fact]
        public void F03LisseLeSejourDoublonSeulDansLeFichier()
        {
            Preparer("110000001", new SA { Numero = "933211", Nom = "Bloc", Type = TypeSA.SAMTHorsLABO });
            // Sets the same CMDGroupage, 28, on every RSA row before the duplicate check runs.
            Etat.BaseEtab.ExecuterRequete("UPDATE RSA SET CMDGroupage = '28'");
            new ControleDoublonSrv().ControleDoublonSejour();

            // S0003 shares ADM2 with S0002 but is absent from the file; the only smoothing row
            // holds S0002's 5 units with identifier 3, while both file lines are still stored.
            Assert.Empty(Controler(new F03_ConsoSAMT_HorsLAboSrv().ControlerConsoCOMMUM, "S0001;4;933211", "S0002;5;933211"));
            Assert.Equal("3;S0002;ADM2;933211;5", Table("SELECT Identifiant, NumSejour, NumAdmin, NumSA, NbLis1 FROM LISSAGE_CONSO"));
            Assert.Equal(2, Etat.BaseEtab.SelectionCount("SELECT COUNT(*) FROM " + RequeteMCO.TABLE_CONSO_SAMT_HORS_LABO));
        }

        [Fact]
        public void F04SignaleLaSAMTNonAutoriseeEtEnregistreHTNEtValeurDesActes()
        {
            Preparer("110000002", new SA { Numero = "932311", Nom = "Laboratoire", Type = TypeSA.FichierConsoSAMTLabo });
            Func<string, dsControle> f4 = new F04_ConsoSAMT_LaboSrv().ControleConsoSAMTLabo;

            Assert.Equal(new[] { "F4-C04:2" }, Controler(f4, "S0001;10;2;1;3;932311", "S0002;10;0;0;0;932399"));
            Assert.False(Etat.BaseEtab.VerificationTableExist(RequeteMCO.TABLE_CONSO_SAMT_LABO));
            Assert.Empty(Controler(f4, "S0001;10;2;1;3;932311"));
            // The export puts 0000000001 after the stay number and swaps the third and fourth
            // values, so the input 10;2;1;3 becomes 10;2;3;1.
            Assert.Equal("110000002;S0001;0000000001;10;2;3;1;932311", Table(RequeteMCO.SELECT_EXPORT_CONSO_SAMT_LABO));
            Assert.Equal(new[] { "CG004:1" }, Controler(f4, "S0001;1O;2;1;3;932311"));
        }

        [Fact]
        public void F04bisRefuseLActeHTNObsoleteDeLaListeLivree()
        {
            // File 4bis needs no stays or SAs, so only a fresh establishment is set up.
            EtabTest.Nouveau("110000003", "110000003");
            Func<string, dsControle> f4bis = new F04_bisSrv().ControlerActesHTN;

            Assert.Equal(new[] { "F4b-C06:2" }, Controler(f4bis, "ACT1;Acte un;B;12", "N001;Acte obsolète;B;3"));
            Assert.False(Etat.BaseEtab.VerificationTableExist(RequeteMCO.TABLE_RECUEIL_ACTES_HTN));
            Assert.Empty(Controler(f4bis, "ACT1;Acte un;B;12"));
            Assert.Equal("ACT1;Acte un;B;12", Table(RequeteMCO.SELECT_EXPORT_RECUEIL_ACTES_HTN));
            Assert.Equal(new[] { "F4b-C05:1" }, ControlerEnFrancais(f4bis, "ACT1;Acte un;B;12.5"));
        }

        [Fact]
        public void F05SignaleOmegaNulEtEnregistreLaBonneLigne()
        {
            Preparer("110000004", new SA { Numero = "933311", Nom = "Réanimation", Type = TypeSA.SAC });
            Func<string, dsControle> f5 = new F05_ConsoSAMX_ReaSrv().ControlerConsoSAMXRea;

            Assert.Equal(new[] { "F5-C05:2" }, Controler(f5, "S0001;7;933311", "S0002;0;933311"));
            Assert.False(Etat.BaseEtab.VerificationTableExist(RequeteMCO.TABLE_CONSO_SAMX_REA));
            Assert.Empty(Controler(f5, "S0001;7;933311"));
            Assert.Equal("110000004;S0001;0000000001;7;933311", Table(RequeteMCO.SELECT_EXPORT_CONSO_SAMX_REA));
        }

        [Fact]
        public void F06SignaleLeRUMInconnuEtEnregistreLaBonneLigne()
        {
            Preparer("110000005");
            Func<string, dsControle> f6 = new F06_ConsoSiipsSrv().ControleConsoSiips;

            Assert.Equal(new[] { "F6-C01:2" }, Controler(f6, "S0001;1;U1;4;10;4;4", "S0001;2;U1;1;10;4;4"));
            Assert.False(Etat.BaseEtab.VerificationTableExist(RequeteMCO.TABLE_CONSO_SIIPS));
            Assert.Empty(Controler(f6, "S0001;1;U1;4;10;4;4"));
            // As in file 4, the export carries 0000000001 after the FINESS; the stay number itself
            // does not appear.
            Assert.Equal("110000005;0000000001;1;U1;4;10;4;4", Table(RequeteMCO.SELECT_EXPORT_CONSO_SIIPS));

            // Fichier patient (SA des séjours du fichier 2), établissement participant : SA inconnue avec 45 points techniques
            Etat.EtabEnCours.ParticipationEnc = true;
            new SaSrv().EnregistrerListeSA(new List<SA> { new SA { Numero = "933311", Nom = "Réanimation", Type = TypeSA.SAC } });
            // File 2 is then controlled with UM/SAC types taken from the patient file, and its
            // three lines must pass before file 6 is checked against them.
            new VerPMSISRV().EnregistrerTypeUmSac(VerPMSISRV.TypeImportUMSAC.FichierPatient);
            Assert.Empty(Controler(new F02_DSPSrv().ControlerDSP, "S0001;1;4;933311", "S0002;1;1;933311", "S0003;1;1;933311"));
            Assert.Equal(new[] { "F6-C11:1" }, Controler(f6, "S0001;1;999999;4;10;45;4"));
        }

        /// <summary>
        /// Maps file numbers to controls, with 41 for file 4bis; each call builds a new service
        /// object.
        /// </summary>
        private static readonly Dictionary<int, Func<string, dsControle>> Controles = new Dictionary<int, Func<string, dsControle>> {
            { 1, f => new F01_CorrespondanceUMSACSrv().ControleUMSAC(f) }, { 2, f => new F02_DSPSrv().ControlerDSP(f) },
            { 3, f => new F03_ConsoSAMT_HorsLAboSrv().ControlerConsoCOMMUM(f) }, { 4, f => new F04_ConsoSAMT_LaboSrv().ControleConsoSAMTLabo(f) },
            { 41, f => new F04_bisSrv().ControlerActesHTN(f) }, { 5, f => new F05_ConsoSAMX_ReaSrv().ControlerConsoSAMXRea(f) },
            { 6, f => new F06_ConsoSiipsSrv().ControleConsoSiips(f) }, { 10, f => new F0X_FichiersAnnexesSrv().ControleAnnexe(f) } };

        /// <summary>Mono-FINESS : une ligne sans la colonne FINESS ne décale pas la lecture des lignes suivantes, qui l'ont</summary>
        [Theory]
        [InlineData(4, "S0001;10;2;1;3;932311", "{0};S0002;10;2;1;3;932311")]
        [InlineData(5, "S0001;7;933311", "{0};S0002;7;933311")]
        [InlineData(6, "S0001;1;U1;4;10;4;4", "{0};S0002;1;U1;1;10;4;4")]
        [InlineData(10, "S0001;01;02;;01;03", "{0};S0002;01;02;;01;03")]
        public void LigneSansFinessPuisLignesAvecFiness(int numero, params string[] lignes)
        {
            // For example, numero 4 gives FINESS 110000204, which replaces {0} in the second line.
            string finess = (110000200 + numero).ToString();
            Preparer(finess, new SA { Numero = "933311", Nom = "Réanimation", Type = TypeSA.SAC },
                new SA { Numero = "932311", Nom = "Laboratoire", Type = TypeSA.FichierConsoSAMTLabo });
            // The first line lacks the FINESS column and the second has it; both must pass, and
            // then every import counts as OK.
            Assert.Empty(Controler(Controles[numero], lignes.Select(l => string.Format(l, finess)).ToArray()));
            Assert.True(new FichierImportSrv().VerifImportToutOk());

            // Un dossier vide choisi à la place du fichier : un simple message d'information
            Assert.Throws<AramisInfoException>(() => Controles[numero](Directory.CreateDirectory(Etat.EtabEnCours.CheminEtablissement + "vide").FullName));
        }

        /// <summary>Une ligne sans « ; » (CG001) est bloquante : le fichier est refusé, puis accepté sans elle</summary>
        [Theory]
        [InlineData(1, "U1;933311")]
        [InlineData(2, "S0001;1;4;933311", "S0002;1;1;933311", "S0003;1;1;933311")]
        [InlineData(3, "S0001;4;933211")]
        [InlineData(4, "S0001;10;2;1;3;932311")]
        [InlineData(41, "ACT1;Acte un;B;12")]
        [InlineData(5, "S0001;7;933311")]
        [InlineData(6, "S0001;1;U1;4;10;4;4")]
        [InlineData(10, "S0001;01;02;;01;03")]
        public void LigneSansPointVirguleRefuseLeFichier(int numero, params string[] lignes)
        {
            // Stores the three SAs the various files name, so only the added line can fail; e.g.
            // numero 41 gives FINESS 110000141.
            Preparer((110000100 + numero).ToString(), new SA { Numero = "933311", Nom = "Réanimation", Type = TypeSA.SAC },
                new SA { Numero = "933211", Nom = "Bloc", Type = TypeSA.SAMTHorsLABO }, new SA { Numero = "932311", Nom = "Laboratoire", Type = TypeSA.FichierConsoSAMTLabo });

            // The extra line comes last, so its number is the count of good lines plus one, e.g.
            // three good lines for file 2 give CG001:4, and no other error is expected.
            Assert.Equal(new[] { "CG001:" + (lignes.Length + 1) }, Controler(Controles[numero], lignes.Concat(new[] { "LIGNE SANS POINT VIRGULE" }).ToArray()));
            // The refused file leaves the imports not all OK; the same lines without the extra one
            // must restore that state.
            Assert.False(new FichierImportSrv().VerifImportToutOk());
            Assert.Empty(Controler(Controles[numero], lignes));
            Assert.True(new FichierImportSrv().VerifImportToutOk());
        }
    }
}
