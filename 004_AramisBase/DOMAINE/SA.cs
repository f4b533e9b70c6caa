/*
 * Analysis section with a number, a name, a type and the number and FINESS of its linked unit; the
 * three-argument constructor sets only the number and unit fields. CodeNomSA joins number and name
 * with "  -  ", so "4010" and "Bloc" give "4010  -  Bloc".
 */
namespace Quatevia.ENCC.AramisBase.DOMAINE
{
    /// <summary>Section d'analyse (paramétrage ARCAnH) et son éventuelle UM associée</summary>
    public class SA
    {
        public SA()
        {
        }

        public SA(string numero, string numUm, string finessUm)
        {
            Numero = numero;
            NumUm = numUm;
            Finess_UM = finessUm;
        }

        public int Id { get; set; }
        public string Numero { get; set; }
        public string Nom { get; set; }
        public TypeSA Type { get; set; }
        public string Finess_UM { get; set; }
        public string NumUm { get; set; }

        public string CodeNomSA
        {
            get { return Numero + "  -  " + Nom; }
        }
    }
}
