/*
 * Holds a step number with two flags, accessible and valid. The two-argument constructor chains to
 * the three-argument one with accessible forced to true, so the caller chooses only validity.
 */
namespace Quatevia.ENCC.AramisBase.DOMAINE
{
    /// <summary>Etat d'une étape : accessible (menu actif) et valide (réalisée)</summary>
    public class Etape
    {
        public Etape(EnumEtape etape, bool accessible, bool valide)
        {
            NumEtape = etape;
            Accessible = accessible;
            Valide = valide;
        }

        public Etape(EnumEtape etape, bool valide) : this(etape, true, valide)
        {
        }

        public EnumEtape NumEtape { get; set; }
        public bool Accessible { get; set; }
        public bool Valide { get; set; }
    }
}
