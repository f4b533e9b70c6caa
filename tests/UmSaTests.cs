/*
 * Checks the unit-to-SA link import (file 1), the DSP import (file 2) and manual link entry on a
 * single-site establishment. It has two imported stays: S0001 in unit U1 for 4 days and S0002 in
 * U2 for 2 days. Each service is fed faulty input first, checking the reported codes and line
 * numbers and that nothing is stored. It is then fed valid input, and the stored result is read
 * back.
 */
using System.Collections.Generic;
using System.Data;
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
    public class UmSaTests
    {
        /// <summary>Etablissement mono-FINESS avec deux séjours (UM U1, 4 jours ; UM U2, 2 jours) et ses SA</summary>
        private static void Preparer(string finess)
        {
            EtabTest.Nouveau(finess, finess).IdentSej = TypeIdentSejour.NumeroSejourPmsi;
            PmsiTest.Importer(new[] { PmsiTest.Sej("1", "S0001", "ADM1", "U1,01012016,05012016,4"),
                PmsiTest.Sej("2", "S0002", "ADM2", "U2,02012016,04012016,2") }, new PmsiTest.Sejour[0]);
            // 931111 and 931112 are the only SA the files may name; the 999999 used below is
            // unknown.
            new SaSrv().EnregistrerListeSA(new List<SA> { new SA { Numero = "931111", Nom = "Médecine", Type = TypeSA.HOSP },
                new SA { Numero = "931112", Nom = "Chirurgie", Type = TypeSA.SAC } });
        }

        private static string[] Erreurs(dsControle ds)
        {
            // Reduces each error row to "CODE:NUM_LIGNE", for example "F1-C04:2".
            return ds.ERREUR.Rows.Cast<DataRow>().Select(r => r["CODE"] + ":" + r["NUM_LIGNE"]).ToArray();
        }

        [Fact]
        public void Fichier1SignaleUMEtSAInconnuesPuisEnregistreLesLiens()
        {
            Preparer("100000001");
            string fichier = Path.GetTempFileName();
            File.WriteAllLines(fichier, new[] { "U1;931111", "U9;931112", "U2;999999" });
            Assert.Equal(new[] { "F1-C04:2", "F1-C06:3" }, Erreurs(new F01_CorrespondanceUMSACSrv().ControleUMSAC(fichier)));
            Assert.Null(new SaSrv().RecupererSAParUM("100000001", "U1", true));

            File.WriteAllLines(fichier, new[] { "U1;931111", "100000001;U2;931112" });
            Assert.Empty(Erreurs(new F01_CorrespondanceUMSACSrv().ControleUMSAC(fichier)));
            Assert.Equal("Chirurgie", new SaSrv().RecupererSAParUM("100000001", "U2", true).Nom);
            // Id 1 is expected to be the import record of file 1, now marked successful.
            Assert.True(new FichierImportSrv().RecupererFichierImportParId(1).ImportOK);
        }

        [Fact]
        public void Fichier2SignaleLesJourneesEnTropEtRemplitDSP()
        {
            Preparer("100000002");
            string fichier = Path.GetTempFileName();
            // The declared days are 6 against 4 for S0001 and 12 against 2 for S0002.
            File.WriteAllLines(fichier, new[] { "S0001;1;6;931111", "S0002;1;12;931112" });
            dsControle ds = new F02_DSPSrv().ControlerDSP(fichier);
            Assert.Equal(new[] { "F2-C06:-1", "F2-C06:-2" }, Erreurs(ds));
            // The reported differences 10 and 2 match 12 − 2 and 6 − 4.
            Assert.Equal(new[] { "10", "2" }, ds.DATA_RAPPORT.Rows.Cast<DataRow>().Select(r => r["Différence nombre journées/séances"]));
            Assert.False(Etat.BaseEtab.VerificationTableExist(RequeteMCO.TABLE_DSP));

            File.WriteAllLines(fichier, new[] { "S0001;1;4;931111", "100000002;S0002;1;2;931112" });
            Assert.Empty(Erreurs(new F02_DSPSrv().ControlerDSP(fichier)));
            // Once the days match, DSP rows hold the FINESS, the sequential number and then the
            // line's remaining fields. Both the four-field line and the FINESS-prefixed five-field
            // line are accepted.
            Assert.Equal(new[] { "100000002;0000000001;1;4;931111", "100000002;0000000002;1;2;931112" },
                Etat.BaseEtab.Selection(RequeteMCO.SELECT_EXPORT_DSP + " ORDER BY NumSequentiel").Select(l => string.Join(";", l)));
        }

        [Fact]
        public void SaisieManuelleControleePuisLiensRelus()
        {
            Preparer("100000003");
            // The second entry has no SA number.
            var saisie = new List<SA> { new SA("931111", "U1", "100000003"), new SA(null, "U2", "100000003") };
            Assert.Equal(new[] { "F1-C02:-1", "F1-C07:-2" }, Erreurs(new F01_CorrespondanceUMSACSrv().ControleSaisieManuelle(saisie)));

            saisie[1].Numero = "931112";
            Assert.Empty(Erreurs(new F01_CorrespondanceUMSACSrv().ControleSaisieManuelle(saisie)));
            new SaSrv().MAJUmSAC(saisie);
            Assert.Equal("931112", new SaSrv().RecupererSAParUM("100000003", "U2", true).Numero);
            // Both flag values are expected to return the saved link for U1.
            Assert.Equal("931111", new SaSrv().RecupererSAParUM("100000003", "U1", false).Numero);

            // A l'écran, le choix de la saisie manuelle montre le bouton d'impression des liens
            using (ucCorrespondanceUMSAC ecran = new ucCorrespondanceUMSAC())
            {
                ((RadioButton)ecran.Controls.Find("rdbSaisieManuel", true).Single()).Checked = true;
                // Controls.Find with true also searches nested controls, and Single demands
                // exactly one match. Checking the manual-entry radio button is expected to show
                // the print button.
                Assert.True(ecran.Controls.Find("btnImprimer", true).Single().Visible);
            }
        }
    }
}
