/*
 * One stay's descriptive flags, written as a semicolon line.
 */
namespace Quatevia.ENCC.Aramis.DOMAINE
{
    public class InfoProg
    {
		public string Finess, IdSejour, TypeSejour, TypeHospit, Admis2008, AdmisDimanche, TypePatient;
		
		
        public override string ToString()
        {
            // Every field after Finess must be non-null, since ToString is called on it.
            return Finess + ";" + IdSejour.ToString() + ";" + TypeSejour.ToString() + ";" + TypeHospit.ToString() + ";" + Admis2008.ToString() + ";" + AdmisDimanche.ToString() + ";" + TypePatient.ToString();           
        }
    }
}
