/*
 * Builds GENRSA-style PMSI archives from a compact stay description and imports them as the import
 * screen does, then checks the row counts and three controls on the result. PmsiTest writes
 * fixed-width RSS, RSA and TRA lines at set character offsets and zips them into an in.zip/out.zip
 * pair named like a deposit archive. It then validates the pair through ImporterSrv, unzips it
 * into the establishment's PMSI folder, and loads TRA, then RSA and units, then RSS, then the LEG
 * report. ExportTests and UmSaTests reuse Importer for their own data.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Quatevia.ENCC.Aramis.Service;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Xunit;

namespace Quatevia.ENCC.Aramis.Tests
{
    /// <summary>Données PMSI de test : une paire d'archives (RSS dans in.zip ; RSA, TRA, LEG dans out.zip) au format de GENRSA</summary>
    public static class PmsiTest
    {
        /// <summary>Un séjour : n° d'index RSA, n° RSS, n° administratif et ses RUM (UM, entrée jjmmaaaa, sortie, durée)</summary>
        public class Sejour
        {
            /// <summary>
            /// NumSequentiel is the RSA index, zero-padded to ten digits in the RSA and TRA lines.
            /// </summary>
            public string NumSequentiel, NumSejour, NumAdmin;
            /// <summary>
            /// One entry per RUM: unit, entry date ddmmyyyy, exit date and length of stay, split
            /// from the comma string given to Sej.
            /// </summary>
            public string[][] Rum;
        }

        /// <summary>
        /// Starts from a line of spaces of the given length and copies each pair from champs (an
        /// int offset, then a string) at that offset. Later pairs overwrite earlier ones where they
        /// overlap, and text that runs past the end makes CopyTo throw. Example: Place(6, 1, "ab")
        /// gives " ab   ".
        /// </summary>
        private static string Place(int longueur, params object[] champs)
        {
            char[] ligne = new string(' ', longueur).ToCharArray();
            for (int i = 0; i < champs.Length; i += 2)
                ((string)champs[i + 1]).CopyTo(0, ligne, (int)champs[i], ((string)champs[i + 1]).Length);
            return new string(ligne);
        }

        public static string LigneRSS(string finess, Sejour s, string[] rum)
        {
            // One 160-character line per RUM; the stay number is padded to 20 and the unit to 4,
            // so each field fills its slot.
            return Place(160, 9, "120", 15, finess, 27, s.NumSejour.PadRight(20), 86, rum[0].PadRight(4), 92, rum[1], 102, rum[2], 140, "A000    ");
        }

        public static string LigneRSA(string finess, Sejour s)
        {
            // The RUM count is written in 2 digits and the sum of their lengths in 4: for RUM of 4
            // and 2 days these give "02" and "0006".
            var champs = new List<object> { 0, finess, 12, s.NumSequentiel.PadLeft(10, '0'), 41, "05", 50, s.Rum.Length.ToString("00"),
                70, s.Rum.Sum(r => int.Parse(r[3])).ToString("0000"), 88, "00", 108, "0", 130, "0", 202, "A000  " };
            // Each RUM adds a 60-character block after the 238-character header, with its length
            // at offset 36 in the block. With two RUM the lengths sit at 274 and 334, in a
            // 358-character line.
            for (int k = 0; k < s.Rum.Length; k++)
                champs.AddRange(new object[] { 238 + 60 * k + 36, int.Parse(s.Rum[k][3]).ToString("0000") });
            return Place(238 + 60 * s.Rum.Length, champs.ToArray());
        }

        public static string LigneTRA(Sejour s, int numLigne)
        {
            // 10 + 20 + 10 + 20 = 60 characters: the zero-padded sequential number, the stay
            // number, the right-aligned line number and the administrative number.
            return s.NumSequentiel.PadLeft(10, '0') + s.NumSejour.PadRight(20) + numLigne.ToString().PadLeft(10) + s.NumAdmin.PadRight(20);
        }

        /// <summary>Ecrit la paire d'archives du FINESS géographique dans le dossier et renvoie le préfixe</summary>
        public static string Archives(string dossier, string finessGeo, Sejour[] sejours, Sejour[] rssSansRsa, params string[] lignesLEG)
        {
            Directory.CreateDirectory(dossier);
            // The timestamp in the name is fixed, so every call for a site gives the same prefix.
            string prefixe = Path.Combine(dossier, finessGeo + ".2016.12.20170215103000.");
            string nom = finessGeo + ".2016.12.";
            // in.zip gets RSS lines for both the stays and rssSansRsa, while out.zip below gets
            // RSA and TRA lines for the stays only. This leaves the rssSansRsa stays with no RSA
            // or TRA.
            Zip(prefixe + "in.zip", nom + "rss.txt", sejours.Concat(rssSansRsa).SelectMany(s => s.Rum.Select(r => LigneRSS(finessGeo, s, r))));
            using (var z = ZipFile.Open(prefixe + "out.zip", ZipArchiveMode.Create))
            {
                Entree(z, nom + "rsa", sejours.Select(s => LigneRSA(finessGeo, s)));
                // TRA line numbers follow the stay order, starting at 1.
                Entree(z, nom + "tra.txt", sejours.Select((s, i) => LigneTRA(s, i + 1)));
                Entree(z, nom + "leg", lignesLEG);
            }
            return prefixe;
        }

        /// <summary>Importe les données PMSI de l'établissement en cours comme l'écran d'import : TRA, RSA et UM, RSS, rapport LEG</summary>
        public static LEGSrv Importer(Sejour[] sejours, Sejour[] rssSansRsa, params string[] lignesLEG)
        {
            EtablissementGeo geo = Etat.EtabEnCours.ListEtabGeo[0];
            // Month 0 with the true flag; the period is kept in a variable because
            // RecupereFichierValiderEPmsi takes it by ref.
            Periode periode = new Periode("Période de test 2016", 0, 2016, true);
            string dossier = Etat.EtabEnCours.CheminEtablissement + "archives";
            Archives(dossier, geo.FinessGeo, sejours, rssSansRsa, lignesLEG);
            // The returned prefix is what the two Unzip calls open. The site's current signature
            // and archive name are passed as they stand.
            string prefixe = new ImporterSrv().RecupereFichierValiderEPmsi(geo.FinessGeo, ref periode, geo.SignaturePmsi, geo.NomArchivePMSI, dossier, "");
            string rep = Etat.EtabEnCours.CheminEtablissement + "PMSI" + Path.DirectorySeparatorChar;
            new Quatevia.Outils.ZipLib.QuateviaZipNetLib { OutputFolder = rep, ZipFileName = prefixe + "in.zip" }.Unzip();
            new Quatevia.Outils.ZipLib.QuateviaZipNetLib { OutputFolder = rep, ZipFileName = prefixe + "out.zip" }.Unzip();
            string nom = rep + geo.FinessGeo + ".2016.12.";
            TRASrv tra = new TRASrv();
            tra.Enregistrer(nom + "tra.txt", geo);
            new RSASrv().EnregistrerRSAetUM(nom + "rsa", geo);
            tra.SupprimerTRA_Sejour_NUMRSS(geo);
            RSSSrv rss = new RSSSrv();
            rss.Enregistrer(nom + "rss.txt", geo);
            rss.CreationIndexRSS();
            LEGSrv leg = new LEGSrv(periode);
            // The LEG report takes the TRA sequential numbers, so it has to run after TRA is
            // loaded.
            leg.GenererRapportErreurLEG_MCO(geo.FinessGeo, nom + "leg", tra.RecupererNumSequentielTra(geo));
            return leg;
        }

        private static void Zip(string zip, string nom, IEnumerable<string> lignes)
        {
            using (var z = ZipFile.Open(zip, ZipArchiveMode.Create))
                Entree(z, nom, lignes);
        }

        private static void Entree(ZipArchive z, string nom, IEnumerable<string> lignes)
        {
            // Every line ends with CRLF on any platform and is written in Encoding.Default.
            using (var w = new StreamWriter(z.CreateEntry(nom).Open(), Encoding.Default))
                foreach (string l in lignes)
                    w.Write(l + "\r\n");
        }
        public static Sejour Sej(string numSequentiel, string numSejour, string numAdmin, params string[] rum)
        {
            // "U1,01012016,05012016,4" becomes {"U1","01012016","05012016","4"}; an empty first
            // part leaves the RUM with no unit.
            return new Sejour { NumSequentiel = numSequentiel, NumSejour = numSejour, NumAdmin = numAdmin, Rum = rum.Select(r => r.Split(',')).ToArray() };
        }
    }

    [Collection("Etat")]
    public class PmsiTests
    {
        [Fact]
        public void ImportPmsiEtSesTroisControles()
        {
            EtabTest.Nouveau("040000001", "040000002");
            // S0002 and S0003 share ADM2, and S0003's RUM has no unit.
            var sejours = new[] {
                PmsiTest.Sej("1", "S0001", "ADM1", "U1,01012016,05012016,4", "U2,05012016,07012016,2"),
                PmsiTest.Sej("2", "S0002", "ADM2", "U1,02012016,04012016,2"),
                PmsiTest.Sej("3", "S0003", "ADM2", ",03012016,06012016,3") };
            // S0009 exists only in RSS. The LEG lines point at index 0000000002, which is S0002,
            // and at 0000009999, which TRA does not hold.
            LEGSrv leg = PmsiTest.Importer(sejours, new[] { PmsiTest.Sej("9", "S0009", "ADM9", "U1,01012016,02012016,1") },
                "0000000002;E123;Code DP imprécis", "0000009999;E999;Séjour absent de TRA");

            var b = Etat.BaseEtab;
            Assert.Equal(3, b.SelectionCount("SELECT COUNT(*) FROM TRA"));
            Assert.Equal(3, b.SelectionCount("SELECT COUNT(*) FROM RSA"));
            // RSA_UM holds one row per RUM (2 + 1 + 1), and RSS holds one per RUM including S0009,
            // giving 5.
            Assert.Equal(4, b.SelectionCount("SELECT COUNT(*) FROM RSA_UM"));
            Assert.Equal(5, b.SelectionCount("SELECT COUNT(*) FROM RSS"));

            ErreurFormatSrv format = new ErreurFormatSrv();
            format.ControleSejourErreurFormatRSS();
            // The format control flags the RSS-only stay, and afterwards its row is gone from RSS,
            // leaving 4.
            Assert.Equal("S0009", format.ListeSejFormat.Single().NumSejour);
            Assert.Equal(4, b.SelectionCount("SELECT COUNT(*) FROM RSS"));

            ControleDoublonSrv doublon = new ControleDoublonSrv();
            // The test expects two duplicate errors for this data.
            Assert.Equal(2, doublon.ControleDoublonSejour().Tables["ERREUR"].Rows.Count);
            Assert.True(File.Exists(doublon.CheminFichierCSV));

            RSSSrv rss = new RSSSrv();
            Assert.Equal(1, rss.ControleUmNull().Tables["ERREUR"].Rows.Count);
            Assert.Equal("S0003", rss.ListeSejUmNull.Single().NumSejour);

            Assert.True(leg.ErreurExiste && leg.NomFichierRapport.Exists);
            string rapport = File.ReadAllText(leg.NomFichierRapport.FullName);
            Assert.Contains("S0002", rapport);
            // The LEG report names the stay behind index 0000000002 and leaves out the index that
            // is missing from TRA.
            Assert.DoesNotContain("0000009999", rapport);
        }
    }
}
