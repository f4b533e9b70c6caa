/*
 * EtabTest resets the shared current establishment onto an empty data folder and builds parameter
 * formats from name/value pairs. The tests then use the establishment base directly: parameterised
 * insert and select, a rolled-back transaction, fixed-width import of lines from a stream, step
 * validation unlocking the next step, and an establishment saved with its geographic FINESS and
 * read back.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Xunit;

namespace Quatevia.ENCC.Aramis.Tests
{
    /// <summary>Etablissement de test dans un dossier de données vide</summary>
    public static class EtabTest
    {
        /// <summary>
        /// Closes the current establishment's base before deleting this FINESS's data folder, then
        /// sets a new, unsaved establishment named "Etab " plus the FINESS, with one geographic
        /// entry per extra argument, as the current one.
        /// </summary>
        public static Etablissement Nouveau(string finess, params string[] finessGeo)
        {
            if (Etat.EtabEnCours != null)
                Etat.BaseEtab.Fermer();
            Etat.EtabEnCours = null;
            if (Directory.Exists(Etat.RepertoireDonnees + finess))
                Directory.Delete(Etat.RepertoireDonnees + finess, true);
            Etablissement etab = new Etablissement { FINESS = finess, RaisonSociale = "Etab " + finess };
            foreach (string geo in finessGeo)
                etab.ListEtabGeo.Add(new EtablissementGeo(geo));
            Etat.EtabEnCours = etab;
            return etab;
        }

        /// <summary>Paramètres d'une ligne : nom, valeur, nom, valeur…</summary>
        public static Format Champs(params object[] nomsValeurs)
        {
            Format f = new Format();
            // Names sit at even indexes and values at odd ones, so the count must be even; an int
            // value gives DbType.Int32 and any other value DbType.String. For example,
            // Champs("Code", "A", "Nombre", 2) gives a String field Code = A and an Int32 field
            // Nombre = 2.
            for (int i = 0; i < nomsValeurs.Length; i += 2)
                f.ChampFormat.Add(new ChampFormat((string)nomsValeurs[i], 0, 0, nomsValeurs[i + 1] is int ? DbType.Int32 : DbType.String, nomsValeurs[i + 1]));
            return f;
        }
    }

    [Collection("Etat")]
    public class BaseTests
    {
        /// <summary>
        /// Builds the two named parameters code and Nombre with position and length 0 and a fixed
        /// value.
        /// </summary>
        private static Format Ligne(string code, int nombre)
        {
            Format f = new Format();
            f.ChampFormat.Add(new ChampFormat("code", 0, 0, DbType.String, code));
            f.ChampFormat.Add(new ChampFormat("Nombre", 0, 0, DbType.Int32, nombre));
            return f;
        }

        [Fact]
        public void InsertionParametreeLueParSelectionEtTransactionAnnulee()
        {
            EtabTest.Nouveau("010000001");
            var b = Etat.BaseEtab;
            b.CreationNouvelleTable("CREATE TABLE T (Code TEXT, Nombre INTEGER)");
            Assert.True(b.VerificationTableExist("T"));
            // The SQL spells @Code and @nombre in another case than the format's field names, and
            // the test expects both rows to be inserted anyway.
            b.Insertion("INSERT INTO T (Code, Nombre) VALUES (@Code, @nombre)", new List<Format> { Ligne("A", 1), Ligne("B", 2) });
            // With rows A/1 and B/2, only B meets Nombre >= 2, so one row comes back; the empty
            // code value is not used by this query.
            var lignes = b.Selection("SELECT Code, Nombre FROM T WHERE Nombre >= @Nombre ORDER BY Code", Ligne("", 2));
            Assert.Single(lignes);
            Assert.Equal("B", lignes[0][0]);
            Assert.Equal(2, b.SelectionCount("SELECT COUNT(*) FROM T"));

            // Row C is inserted inside the transaction and rolled back, so the count stays at 2.
            b.DemarrerTransaction();
            b.Insertion("INSERT INTO T (Code, Nombre) VALUES ('C', 3)");
            b.AnnulerTransaction();
            Assert.Equal(2, b.SelectionCount("SELECT COUNT(*) FROM T"));
        }

        [Fact]
        public void InsertionParFichierDecoupeLaLigne()
        {
            EtabTest.Nouveau("010000002");
            var b = Etat.BaseEtab;
            b.CreationNouvelleTable("CREATE TABLE L (Finess TEXT, Num TEXT, Rang INTEGER, Grand INTEGER)");
            // Finess has start -1 and a fixed value, so it does not come from the line; Num takes
            // 5 characters from index 0, Rang 3 from index 5 and Grand 10 from index 8.
            Format f = new Format();
            f.ChampFormat.Add(new ChampFormat("Finess", -1, 0, DbType.String, "010000002"));
            f.ChampFormat.Add(new ChampFormat("Num", 0, 5, DbType.String));
            f.ChampFormat.Add(new ChampFormat("Rang", 5, 3, DbType.Int32));
            f.ChampFormat.Add(new ChampFormat("Grand", 8, 10, DbType.Int64));
            // Second line FGHIJ3453000000000 gives Num FGHIJ, Rang 345 and Grand 3000000000, which
            // is beyond Int32 and so is declared Int64; the first line has only 8 characters and
            // no Grand, yet it is still inserted.
            using (var r = new StreamReader(new MemoryStream(System.Text.Encoding.UTF8.GetBytes("ABCDE012\nFGHIJ3453000000000\n"))))
                b.InsertionParFichierParFormat("INSERT INTO L VALUES (@Finess, @Num, @Rang, @Grand)", r, f);
            var lignes = b.Selection("SELECT Finess, Num, Rang, Grand FROM L ORDER BY Num");
            Assert.Equal(2, lignes.Count);
            // Ordered by Num, FGHIJ is the second row, and its integers read back as long values.
            Assert.Equal(new object[] { "010000002", "FGHIJ", 345L, 3000000000L }, lignes[1].ToArray());
        }

        [Fact]
        public void ValiderUneEtapeRendLaSuivanteAccessible()
        {
            EtabTest.Nouveau("010000003");
            var srv = new EtapeSrv();
            // On a fresh establishment the PMSI data import is locked, and the message for stay
            // identification names the ARCANH import among the missing steps.
            Assert.False(srv.RecupererEtape(EnumEtape.ImportationDonneesPMSI).Accessible);
            Assert.Contains("Import des données ARCANH", srv.GererMessageEtape(EnumEtape.IdentificationSejour));

            // Validating the PMSI-or-ARCANH import unlocks the PMSI data import and clears its
            // message; stay identification then lacks only the PMSI data import.
            srv.ValiderEtape(EnumEtape.ImportPMSIOuArcanH);
            Assert.True(srv.RecupererEtape(EnumEtape.ImportationDonneesPMSI).Accessible);
            Assert.Equal(string.Empty, srv.GererMessageEtape(EnumEtape.ImportationDonneesPMSI));
            string manque = srv.GererMessageEtape(EnumEtape.IdentificationSejour);
            Assert.Contains("Import des données PMSI", manque);
            Assert.DoesNotContain("ARCANH", manque);

            // Unvalidating the same step locks the PMSI data import again.
            srv.DevaliderEtapeImportPMSIOUArcanh(EnumEtape.ImportPMSIOuArcanH);
            Assert.False(srv.RecupererEtape(EnumEtape.ImportationDonneesPMSI).Accessible);
        }

        [Fact]
        public void EtablissementEnregistreEstRetrouve()
        {
            // Two geographic FINESS are given and must come back in the same order.
            Etablissement etab = EtabTest.Nouveau("010000004", "010000005", "010000006");
            etab.Statut = Statut.eOqnCE;
            etab.IdentSej = TypeIdentSejour.NumeroSejourInterne;
            etab.PeriodeModeTest = true;
            new EtablissementSrv().Enregistrer(etab);

            Etablissement lu = new EtablissementSrv().RecupererEtabEnCours();
            Assert.Equal("Etab 010000004", lu.RaisonSociale);
            Assert.Equal(Statut.eOqnCE, lu.Statut);
            Assert.Equal(TypeIdentSejour.NumeroSejourInterne, lu.IdentSej);
            Assert.True(lu.PeriodeModeTest.Value);
            Assert.Equal(new[] { "010000005", "010000006" }, lu.ListEtabGeo.ConvertAll(g => g.FinessGeo));
        }
    }
}
