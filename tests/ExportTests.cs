/*
 * Builds a single-site establishment for December 2016, not in test mode, with one imported stay,
 * its unit-to-SA link and one SAMT consumption. It then checks the ENC export files that
 * FichierSortieMCOSrv writes under RepExportENC: how many there are, the RSA copy, the uomt, dsp
 * and verpmsi lines, and the RSA files of several sites joined end to end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Quatevia.ENCC.Aramis.Service;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Xunit;

namespace Quatevia.ENCC.Aramis.Tests
{
    [Collection("Etat")]
    public class ExportTests
    {
        [Fact]
        public void GenererFichiersSortieEcritLesFichiersENC()
        {
            Etablissement etab = EtabTest.Nouveau("130000001", "130000001");
            etab.PeriodeAnnee = 2016;
            etab.PeriodeMois = 12;
            etab.PeriodeModeTest = false;
            PmsiTest.Importer(new[] { PmsiTest.Sej("1", "S0001", "ADM1", "U1,01012016,05012016,4") }, new PmsiTest.Sejour[0]);
            new ControleDoublonSrv().ControleDoublonSejour();
            etab.IdentSej = TypeIdentSejour.NumeroSejourPmsi;
            new SaSrv().EnregistrerListeSA(new List<SA> { new SA { Numero = "931111", Nom = "Médecine", Type = TypeSA.HOSP },
                new SA { Numero = "932111", Nom = "Imagerie", Type = TypeSA.SAMTHorsLABO } });
            string fichier = Path.GetTempFileName();
            File.WriteAllLines(fichier, new[] { "U1;931111" });
            new VerPMSISRV().EnregistrerTypeUmSac(VerPMSISRV.TypeImportUMSAC.FichierCorresp);
            // The export expectations below rely on both files being accepted with no error rows.
            Assert.Empty(new F01_CorrespondanceUMSACSrv().ControleUMSAC(fichier).ERREUR.Rows);
            File.WriteAllLines(fichier, new[] { "S0001;12;932111" });
            Assert.Empty(new F03_ConsoSAMT_HorsLAboSrv().ControlerConsoCOMMUM(fichier).ERREUR.Rows);
            File.Delete(fichier);

            // le code lit IHM\SyntheseErreur.xslt dans le dossier de l'exe lancé, ici celui du lanceur xunit
            Directory.CreateDirectory(Path.Combine(Application.StartupPath, "IHM"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IHM", "SyntheseErreur.xslt"), Path.Combine(Application.StartupPath, "IHM", "SyntheseErreur.xslt"), true);

            ArrayList fichiers = new FichierSortieMCOSrv().GenererFichiersSortie("SIGNATURE");
            // Twenty-four output paths are expected, with etabgeo last at index 23.
            Assert.Equal(24, fichiers.Count);
            string pref = etab.RepExportENC + "130000001.2016.encmco.";
            Assert.Equal(File.ReadAllText(etab.CheminEtablissement + "PMSI" + Path.DirectorySeparatorChar + "130000001.2016.12.rsa"), File.ReadAllText(pref + "rsa_enc"));
            // The uomt line carries stay 0000000001, plus the 12 units and SA 932111 from the file
            // 3 consumption line.
            Assert.Equal(new[] { "130000001;0000000001;12;932111;1;1" }, File.ReadAllLines(pref + "uomt"));
            // The dsp line carries the 4 days of RUM U1 and the SA 931111 that file 1 linked to
            // U1.
            Assert.Equal(new[] { "130000001;0000000001;1;4;931111;;U1" }, File.ReadAllLines(pref + "dsp"));
            // The second verpmsi line starts with the period label, the application version and
            // the signature passed to GenererFichiersSortie.
            Assert.Equal("M12 2016;" + Application.ProductVersion + ";SIGNATURE;3;2;", File.ReadAllLines(pref + "verpmsi")[1]);
            Assert.Equal(pref + "etabgeo", fichiers[23]);

            // Etablissement multi-FINESS : les RSA de ses sites mis bout à bout
            etab.ListEtabGeo.Add(new EtablissementGeo("130000002"));
            // No RSA was imported for the added site 130000002, so the joined file is expected to
            // match rsa_enc line for line.
            Assert.Equal(File.ReadAllLines(pref + "rsa_enc"), File.ReadAllLines(new FichierSortieMCOSrv().GenererFichierPMSI(".rsa", pref + "rsa_multi")));
        }
    }
}
