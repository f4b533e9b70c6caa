/*
 * One internal act code with its label, rating nature and count, written as a semicolon line.
 */
namespace Quatevia.ENCC.Aramis.DOMAINE
{
    public class RecueilActesHTN
    {
        public string CodeActeInterne, LibelleCodeActe, NatureCotation;
        public decimal Nb_Cotation;
    
        public override string ToString()
        {
            // All three strings must be non-null, since ToString is called on each.
            return CodeActeInterne.ToString() + ";" + LibelleCodeActe.ToString() + ";" + NatureCotation.ToString() + ";" + Nb_Cotation.ToString();           
        }
    }
}
