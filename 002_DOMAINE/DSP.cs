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
            string retour = Finess + ";" + IdSejour + ";" + NumOrdre.ToString() + ";" + NbJouS.ToString() + ";" + SA;
            return retour;
        }

        public string ToString_Export()
        {
            string retour = Finess + ";" + NumSequentiel + ";" + NumOrdre.ToString() + ";" + NbJouS.ToString() + ";" + SA + ";" + TypeAut + ";" + UM;
            return retour;
        }
    }
}
