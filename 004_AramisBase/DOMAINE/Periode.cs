/*
 * Transmission period with a month, a year and a test flag, all fixed at construction. ToString
 * returns the label given to the constructor, so list controls and string formatting show that
 * label.
 */
namespace Quatevia.ENCC.AramisBase.DOMAINE
{
    /// <summary>Période de transmission PMSI (mois 0 ou 12, ou période de test)</summary>
    public class Periode
    {
        private readonly string _libelle;

        public Periode(string libelle, int mois, int annee, bool modeTest)
        {
            _libelle = libelle;
            Mois = mois;
            Annee = annee;
            ModeTest = modeTest;
        }

        public int Annee { get; private set; }
        public int Mois { get; private set; }
        public bool ModeTest { get; private set; }

        public override string ToString()
        {
            return _libelle;
        }
    }
}
