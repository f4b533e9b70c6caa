/*
 * A per-unit line of a stay with two layouts: the import one keyed by IdSejour, and the export one
 * keyed by NumSequentiel, which also adds TypeAut and UM.
 */
namespace Quatevia.ENCC.Aramis.DOMAINE
{
    public class DSP
    {
		public string		Finess, IdSejour, NumSequentiel;
		public int			NumOrdre, NbJouS;
		public string		SA;
		public string		UM;
		public string		TypeAut;
		
		
        public string ToString_IMPORT()
        {
            return Finess + ";" + IdSejour + ";" + NumOrdre.ToString() + ";" + NbJouS.ToString() + ";" + SA;
        }

        public string ToString_Export()
        {
            return Finess + ";" + NumSequentiel + ";" + NumOrdre.ToString() + ";" + NbJouS.ToString() + ";" + SA + ";" + TypeAut + ";" + UM;
        }
    }
}
