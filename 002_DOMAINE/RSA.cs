/*
 * Per-sequence stay length, session count and DP, with no formatting.
 */
namespace Quatevia.ENCC.Aramis.DOMAINE
{
    public class RSA
    {
		public string	Finess, NumSequentiel;
		public int		DureeTotSejour, Nb_seances;
		public string	DP;
    }
}
