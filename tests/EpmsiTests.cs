/*
 * Runs the PMSI import and transmission services against a local HTTP platform, a Python script
 * started on a free loopback port with its own temp deposit and reception folders. PlateformeEPmsi
 * is an xUnit class fixture, so one process and one folder serve every test in EpmsiTests and are
 * removed when the class is done. Files that one test drops in the deposit folder therefore stay
 * there for the others. Each test first saves the platform URL and credentials through ParamSrv
 * and then calls ImporterSrv or TransmissionBaseSrv, whose results depend on those settings.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ePmsiInfo;
using Xunit;

namespace Quatevia.ENCC.Aramis.Tests
{
    /// <summary>La plateforme de remplacement (stubs/epmsi_standin.py) lancée sur un port libre, avec un dossier de dépôt vide</summary>
    public sealed class PlateformeEPmsi : IDisposable
    {
        private readonly Process _processus;
        /// <summary>
        /// Each fixture instance gets a random folder name, and Dispose deletes the folder with all
        /// its contents.
        /// </summary>
        public readonly string Dossier = Path.Combine(Path.GetTempPath(), "epmsi_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initializers run before the constructor body, so Port is already set when the
        /// process arguments are built.
        /// </summary>
        public readonly int Port = PortLibre();

        public PlateformeEPmsi()
        {
            // Creating Depot also creates Dossier. The reception folder is only passed to the
            // script and is not created here.
            Directory.CreateDirectory(Depot);
            _processus = Process.Start(new ProcessStartInfo("python3", $"\"{Script()}\" {Port} \"{Depot}\" \"{Reception}\"")
                { UseShellExecute = false, RedirectStandardOutput = true });
            // This blocks until the script writes its first line of output, so no test starts
            // before the process has got that far.
            _processus.StandardOutput.ReadLine();
        }

        public string Depot => Path.Combine(Dossier, "depot");
        public string Reception => Path.Combine(Dossier, "reception");

        /// <summary>
        /// Binding port 0 lets the system pick an unused port. The listener stops at once, so the
        /// port comes back with nothing listening on it, which the bad-login test uses to get an
        /// unreachable URL.
        /// </summary>
        public static int PortLibre()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// CallerFilePath fills source with this file's compile-time path. The search walks up the
        /// parent chain, first from the test binary folder and then from that source folder, and
        /// returns the first stubs/epmsi_standin.py it finds. It throws FileNotFoundException if
        /// neither chain has the script.
        /// </summary>
        private static string Script([CallerFilePath] string source = "")
        {
            foreach (string depart in new[] { AppDomain.CurrentDomain.BaseDirectory, Path.GetDirectoryName(source) })
                for (DirectoryInfo d = new DirectoryInfo(depart); d != null; d = d.Parent)
                    if (File.Exists(Path.Combine(d.FullName, "stubs", "epmsi_standin.py")))
                        return Path.Combine(d.FullName, "stubs", "epmsi_standin.py");
            throw new FileNotFoundException("stubs/epmsi_standin.py");
        }

        /// <summary>Enregistre la connexion à la plateforme (ParamSrv)</summary>
        public void Parametrer(string login, string motDePasse, int? port = null)
        {
            // Without a port argument the fixture's own port is used; passing another port points
            // the services at a place where the platform is not listening.
            new ParamSrv { UrlEPmsi = "http://127.0.0.1:" + (port ?? Port) + "/", Login = login, MotDePasse = motDePasse }.Enregistrer();
        }

        public void Dispose()
        {
            // WaitForExit makes sure the killed process has ended before its folder is deleted.
            _processus.Kill();
            _processus.WaitForExit();
            Directory.Delete(Dossier, true);
        }
    }

    /// <summary>
    /// Same "Etat" collection as the other classes, so these tests share the establishment state
    /// one at a time.
    /// </summary>
    [Collection("Etat")]
    public class EpmsiTests : IClassFixture<PlateformeEPmsi>
    {
        private readonly PlateformeEPmsi _plateforme;

        public EpmsiTests(PlateformeEPmsi plateforme)
        {
            _plateforme = plateforme;
        }

        [Fact]
        public void ParametresEnregistresSontRelus()
        {
            // The values are saved and then read back through a fresh ParamSrv, so they must come
            // from storage and not from the instance that set them.
            new ParamSrv { UrlEPmsi = "http://127.0.0.1:1/", Login = "l", MotDePasse = "m", Environnement = "VALID" }.Enregistrer();
            ParamSrv lu = new ParamSrv();
            Assert.Equal(new[] { "http://127.0.0.1:1/", "l", "m" }, new[] { lu.UrlEPmsi, lu.Login, lu.MotDePasse });
            Assert.Equal("VALID", lu.ObtenirEnvironnementPMSI());
        }

        [Fact]
        public void DerniereArchiveDeposeeEtKOSansEnvoi()
        {
            Etablissement etab = EtabTest.Nouveau("030000001", "030000002", "030000003");
            // Three archive pairs for site 030000002: two for period 2016.12 with different
            // timestamps, and one for 2016.0 with the latest timestamp of all. The expected pick,
            // 20170215103000, is the newer December pair, so an archive of another month is
            // ignored even when it is newer.
            foreach (string nom in new[] { "030000002.2016.12.20170101000000", "030000002.2016.12.20170215103000", "030000002.2016.0.20170301000000" })
            {
                File.WriteAllText(Path.Combine(_plateforme.Depot, nom + ".in.zip"), "in " + nom);
                File.WriteAllText(Path.Combine(_plateforme.Depot, nom + ".out.zip"), "out " + nom);
            }
            _plateforme.Parametrer("aramis", "aramis");
            Periode m12 = new Periode("M12", 12, 2016, false);

            // ChargerInfoPMSI is expected to return true even though one site has no archive.
            Assert.True(new ImporterSrv().ChargerInfoPMSI(m12));
            EtablissementGeo geo = etab.ListEtabGeo[0];
            Assert.Equal("030000002.2016.12.20170215103000", geo.NomArchivePMSI);
            string prefixe = Path.Combine(_plateforme.Depot, geo.NomArchivePMSI + ".");
            Assert.Equal(ImporterSrv.CalculerSignatureArchive(prefixe), geo.SignaturePmsi);
            Assert.Equal(prefixe, new ImporterSrv().RecupereFichierValiderEPmsi(geo.FinessGeo, ref m12, geo.SignaturePmsi, geo.NomArchivePMSI, _plateforme.Depot, ""));
            // Site 030000003 has no archive in the deposit, so it gets signature "KO" and an empty
            // archive name.
            Assert.Equal(new[] { "KO", "" }, new[] { etab.ListEtabGeo[1].SignaturePmsi, etab.ListEtabGeo[1].NomArchivePMSI });
        }

        [Fact]
        public void MauvaisLoginRefuseEtPlateformeArreteeInjoignable()
        {
            EtabTest.Nouveau("030000004", "030000005");
            Periode m12 = new Periode("M12", 12, 2016, false);
            _plateforme.Parametrer("aramis", "faux");
            var param = new ImporterSrv().CreerParamInfoPMSI(m12, "030000004", Statut.GENRSA);
            // With a wrong password the per-site call surfaces the HTTP 401 as a WebException,
            // while ChargerInfoPMSI turns the same failure into false.
            WebException ex = Assert.Throws<WebException>(() => new ImporterSrv().ChargerInfoPMSI_Etablissement("030000005", param));
            Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)ex.Response).StatusCode);
            Assert.False(new ImporterSrv().ChargerInfoPMSI(m12));

            // A freshly picked free port has nothing listening on it, so the connection fails and
            // ChargerInfoPMSI is expected to return false again.
            _plateforme.Parametrer("aramis", "aramis", PlateformeEPmsi.PortLibre());
            Assert.False(new ImporterSrv().ChargerInfoPMSI(m12));
        }

        [Fact]
        public void EnvoiDeposeLesFichiersEtExportLesZippe()
        {
            Etablissement etab = EtabTest.Nouveau("030000006", "030000007");
            etab.PeriodeAnnee = 2016;
            etab.PeriodeMois = 12;
            // The backup folder sits under the fixture folder, so Dispose removes it too.
            etab.RepSauvegarde = Path.Combine(_plateforme.Dossier, "sauvegarde");
            ArrayList fichiers = new ArrayList();
            foreach (string nom in new[] { "030000006.rsa_enc", "030000006.uomt" })
            {
                fichiers.Add(Path.Combine(_plateforme.Dossier, nom));
                File.WriteAllText(Path.Combine(_plateforme.Dossier, nom), "contenu " + nom);
            }
            _plateforme.Parametrer("aramis", "aramis");

            Assert.True(new TransmissionBaseSrv("signature").EnvoyerEPMSI(fichiers, "DEVEL"));
            // A sent file is expected under the reception folder, in a subfolder named after the
            // environment argument.
            Assert.Equal("contenu 030000006.uomt", File.ReadAllText(Path.Combine(_plateforme.Reception, "DEVEL", "030000006.uomt")));
            // The same files sent with signature "PeriodeTest" and an empty environment must raise
            // AramisInfoException rather than return false.
            Assert.Throws<AramisInfoException>(() => new TransmissionBaseSrv("PeriodeTest").EnvoyerEPMSI(fichiers, ""));

            TransmissionBaseSrv srv = new TransmissionBaseSrv("signature");
            Assert.True(srv.ExporterArchiveEpop(fichiers));
            // The zip name starts with the FINESS, year and month set above.
            Assert.StartsWith("030000006.2016.12.", srv.FichierExportZip.Name);
            string extrait = Path.Combine(_plateforme.Dossier, "extrait");
            ZipFile.ExtractToDirectory(srv.FichierExportZip.FullName, extrait);
            Assert.Equal("contenu 030000006.rsa_enc", File.ReadAllText(Path.Combine(extrait, "030000006.rsa_enc")));
            // The archive holds exactly the two input files.
            Assert.Equal(2, Directory.GetFiles(extrait).Length);
        }
    }
}
