/*
 * Imports an ARCANH parameter file into a fresh establishment and checks what it fills in: company
 * name, status, ENC participation, geographic FINESS and SAs with their types. It also checks that
 * a refused file throws AramisException and leaves the current establishment as it was. Like every
 * class in the "Etat" collection, it shares the static Etat and is not run in parallel with the
 * others.
 */
using System.IO;
using System.Linq;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Xunit;

namespace Quatevia.ENCC.Aramis.Tests
{
    [Collection("Etat")]
    public class ArcanhTests
    {
        [Fact]
        public void ImportArcanHRemplitEtablissementEtSA()
        {
            // Deletes any earlier data folder for this FINESS; the next line then replaces the
            // current establishment with a blank, unsaved one.
            EtabTest.Nouveau("020000001");
            Etat.EtabEnCours = new Etablissement();
            string fichier = Path.GetTempFileName();
            // Sur un nouveau poste, l'établissement créé par l'écran s'enregistre après un fichier refusé
            File.WriteAllText(fichier, "FINESS;020000001\nXYZ;1");
            // The unknown XYZ line makes the whole import fail.
            Assert.Throws<AramisException>(() => new ImporterSrv().ImportArcanH(fichier));
            new EtablissementSrv().Enregistrer(Etat.EtabEnCours);
            // Two GEO lines make the establishment multi-FINESS, and the empty line among them
            // does not cause a refusal.
            File.WriteAllLines(fichier, new[] {
                "FINESS;020000001;Centre hospitalier de test", "STATUT;OQN", "PARTICIPATION;1",
                "GEO;020000002", "GEO;020000003", "",
                "SA;931111;Médecine;HOSP", "SA;932111;Réanimation;SAC", "SA;933111;Bloc;UM" });

            Assert.True(new ImporterSrv().ImportArcanH(fichier));
            new EtablissementSrv().Enregistrer(Etat.EtabEnCours);
            // Reloading from storage shows that the imported values were saved and not only held
            // in memory.
            Etat.EtabEnCours = new EtablissementSrv().RecupererEtabEnCours();

            Assert.Equal("Centre hospitalier de test", Etat.EtabEnCours.RaisonSociale);
            // The file's OQN status reads back as eOqnCE.
            Assert.Equal(Statut.eOqnCE, Etat.EtabEnCours.Statut);
            Assert.True(Etat.EtabEnCours.ParticipationEnc && Etat.EtabEnCours.EstMultiFiness);
            Assert.Equal(fichier, Etat.EtabEnCours.FichierParam);
            Assert.True(Etat.EtabEnCours.EstFinessGere("020000003"));
            var sa = new SaSrv().RecupererTouteSA();
            Assert.Equal(new[] { "931111  -  Médecine", "932111  -  Réanimation", "933111  -  Bloc" }, sa.Select(s => s.CodeNomSA));
            Assert.Equal(new[] { "931111", "932111" }, new SaSrv().RecupererSAParType(TypeSA.SAConventionnelle).Select(s => s.Numero));

            // Un fichier refusé ne change rien à l'établissement en cours
            File.WriteAllText(fichier, "FINESS;020000001;Autre nom\nSTATUT;DG\nPARTICIPATION;0\nINCONNU;1");
            // STATUT DG, PARTICIPATION 0 and the new name come before the unknown line, yet none
            // of them reaches the establishment in memory.
            Assert.Throws<AramisException>(() => new ImporterSrv().ImportArcanH(fichier));
            Assert.Equal("Centre hospitalier de test", Etat.EtabEnCours.RaisonSociale);
            Assert.Equal(Statut.eOqnCE, Etat.EtabEnCours.Statut);
            Assert.True(Etat.EtabEnCours.ParticipationEnc);
        }
    }
}
