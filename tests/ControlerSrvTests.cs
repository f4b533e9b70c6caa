/*
 * Checks the error-control service in four ways: recording a control result to a CSV and to the
 * import and synthesis records, the per-code summary CSV, the single-line field checks, and the
 * HTML error report that the application's XSLT builds from the control dataset. The helper builds
 * a control dataset with one blocking error and one file-wide error, and three of the four tests
 * reuse it.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Xml.Xsl;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Xunit;

namespace Quatevia.ENCC.Aramis.Tests
{
    /// <summary>
    /// The "Etat" collection groups these tests with the other classes that use the static Etat
    /// establishment and database, and xUnit runs tests of one collection one after another rather
    /// than in parallel.
    /// </summary>
    [Collection("Etat")]
    public class ControlerSrvTests
    {
        /// <summary>Contrôle du fichier 3 : une erreur bloquante (ligne 2) et une non bloquante (tout le fichier)</summary>
        private static dsControle DeuxErreurs(ControlerSrv srv)
        {
            dsControle ds = new dsControle();
            // File id 3 is the one the assertions later read back through FichierImportSrv and
            // ErreurSrv.
            ds.FichierEnControl = new FichierImport(3, "conso3.csv");
            srv.AjouterErreurDsControl(ref ds, "CG002", "Nombre de champs", "a;b", true, 2);
            // A line number of -1 marks an error on the whole file, and the CSV writers leave that
            // column empty.
            srv.AjouterErreurDsControl(ref ds, "FX-C05", "SA absente", "9331", false, -1);
            return ds;
        }

        [Fact]
        public void EnregistrerDsControlEcritLeCsvLeFichierEtLaSynthese()
        {
            EtabTest.Nouveau("010000101");
            ControlerSrv srv = new ControlerSrv();
            // The 10 is expected back as NbLignes, and the CSV name is resolved under
            // RepTravailFichiers.
            srv.EnregistrerDsControl(DeuxErreurs(srv), true, 10, "ErreurTest.csv");

            // The label and the line content are quoted, so the ";" inside "a;b" stays one field,
            // and the blocking flag is written as Oui or Non.
            Assert.Equal(new[] { "Code;Libellé;Ligne;Bloquant;N° ligne", "CG002;\"Nombre de champs\";\"a;b\";Oui;2", "FX-C05;\"SA absente\";\"9331\";Non;" },
                File.ReadAllLines(srv.RepTravailFichiers + "ErreurTest.csv", Encoding.Default));
            FichierImport f = new FichierImportSrv().RecupererFichierImportParId(3);
            // One blocking and one non-blocking error give NbErreurB 1 and NbErreurNB 1, and the
            // test expects ImportOK false.
            Assert.Equal(new object[] { false, 10, 1, 1, "conso3.csv" }, new object[] { f.ImportOK, f.NbLignes, f.NbErreurB, f.NbErreurNB, f.CheminFichier });
            var synthese = new ErreurSrv().RecupererListeErreurSynthese(3);
            Assert.Equal(2, synthese.Count);
            Assert.Equal(new object[] { "CG002", "Nombre de champs", 1, true },
                new object[] { synthese[0][0], synthese[0][1], Convert.ToInt32(synthese[0][2]), Convert.ToBoolean(synthese[0][3]) });
        }

        [Fact]
        public void GenererCSVStandardDonneUneLigneParCode()
        {
            EtabTest.Nouveau("010000102");
            ControlerSrv srv = new ControlerSrv();
            dsControle ds = DeuxErreurs(srv);
            srv.AjouterErreurDsControl(ref ds, "CG002", "Nombre de champs", "c", true, 7);
            string chemin = Etat.EtabEnCours.CheminFichiers + "test_SYNTH.csv";
            srv.GenererCSVStandard(ds, chemin);
            Assert.Equal(new[] { "Code;Libellé;Nombre;Bloquant", "CG002;\"Nombre de champs\";2;Oui", "FX-C05;\"SA absente\";1;Non" },
                File.ReadAllLines(chemin, Encoding.Default));
        }

        [Fact]
        public void ControlesDeLigne()
        {
            ControlerSrv srv = new ControlerSrv();
            Assert.True(srv.controledelimiteur("a;b"));
            Assert.False(srv.controledelimiteur("a,b"));
            Assert.True(srv.controlChampNonNull(" x "));
            Assert.False(srv.controlChampNonNull("  "));
            // Twenty characters is the longest value accepted; 21 is rejected.
            Assert.True(srv.controleTaille(new string('1', 20)));
            Assert.False(srv.controleTaille(new string('1', 21)));
            Assert.True(srv.controleNombreChamp("a;b;c;d", 4));
            Assert.False(srv.controleNombreChamp("a;b;c", 4));
            // Decimals must use a point, so "12,5" is refused.
            Assert.True(srv.controlDecimal("12.5"));
            Assert.False(srv.controlDecimal("12,5"));
            Assert.True(srv.controlInteger("12"));
            Assert.False(srv.controlInteger("12.5"));
        }

        [Fact]
        public void ErreurXsltListeLesErreursEtLesRapports()
        {
            ControlerSrv srv = new ControlerSrv();
            dsControle ds = DeuxErreurs(srv);
            DataTable donnees = new DataTable();
            donnees.Columns.Add("nombre d'UO");
            donnees.Rows.Add("42");
            srv.AjouterRapportDsControl(ref ds, new Rapport { NumRapport = "R001", Description = "Total", DonneesRapport = donnees });
            string xml = Path.GetTempFileName();
            // The XSLT transform reads its XML from a path, so the dataset goes to a temp file
            // first; that file is deleted right after the transform, before the assertions.
            ds.WriteXml(xml);
            XslCompiledTransform xslt = new XslCompiledTransform();
            xslt.Load(Etat.CheminApplication + "IHM\\Erreur.xslt");
            StringWriter html = new StringWriter();
            xslt.Transform(xml, null, html);
            File.Delete(xml);
            // The report column name must appear as a header cell and its value as a data cell,
            // next to both error codes and their line contents.
            foreach (string attendu in new[] { "<td>CG002</td>", "<td>a;b</td>", "<td>FX-C05</td>", "<td>9331</td>", "<th>nombre d'UO</th>", "<td>42</td>" })
                Assert.Contains(attendu, html.ToString());
        }
    }
}
