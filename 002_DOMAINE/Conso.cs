/*
 * Plain records of unit counts per stay, each with a ToString that writes a semicolon line.
 * ConsoCOMMUN's two subclasses add nothing, while ConsoSiips, ConsoSAMT_Labo and ConsoSAMX_Rea
 * carry their own count fields and do not inherit from it.
 */
namespace Quatevia.ENCC.Aramis.DOMAINE
{
    public class ConsoCOMMUN
    {
        public string Finess, IdSejour, NumSequentiel, NumAdmin;
        public decimal NbUO; 
        public decimal? NbLis2;
        public string SA;       

        public override string ToString()
        {
            // NbUO uses default decimal formatting, which keeps its scale and uses the current
            // culture's separator, unlike the "#0.##" format of the charges. NbLis2, IdSejour and
            // NumAdmin are not written.
            return Finess + ";" + NumSequentiel.ToString() + ";" + NbUO.ToString() + ";" + SA;
        }
    }

   
    public class ConsoSAMT_HorsLAbo : ConsoCOMMUN
    {
    }
        
    
    public class ConsoSAMX_HorsRea : ConsoCOMMUN
    {

    }

	public	class ConsoSiips
	{
		public string	Finess, IdSejour, NumSequentiel;
		public int		NumOrdre;
		public string	NumUmOuSa;
		public int?		Nb_JourSeances;
		public string	Siips_Base;
		public string	Siips_Tech;
		public string	Siips_Relation;

		
		public override string ToString()
		{
			// NumUmOuSa and the three Siips_ strings must be non-null, since ToString is called on
			// each, while a null Nb_JourSeances just gives an empty column.
			return Finess + ";" + NumSequentiel.ToString() + ";" + NumOrdre.ToString() + ";" + NumUmOuSa.ToString() + ";" + Nb_JourSeances.ToString() + ";" + Siips_Base.ToString() + ";" + Siips_Tech.ToString() + ";" + Siips_Relation.ToString();           
		}
	}    

    public class ConsoSAMT_Labo
    {
		public string	Finess, IdSejour, NumSequentiel;
		public string	NumAdmin;
		public decimal	Nb_BP;
		public decimal	Nb_RIHN;
		public decimal	Nb_HTN;
		public decimal	Nb_ValActe;
		public string	SAMT_Labo;

		
        public override string ToString()
        {
            // The four counts use default decimal formatting, so 2.50 prints as "2.50", not "2.5".
            return Finess + ";" + NumSequentiel.ToString() + ";" + Nb_BP.ToString() + ";" + Nb_RIHN.ToString() + ";" + Nb_HTN.ToString() + ";" + Nb_ValActe.ToString() + ";" + SAMT_Labo;           
        }
    } 

    public class ConsoSAMX_Rea
    {
		public string Finess, IdSejour, NumSequentiel;
		public string NumAdmin;
		public decimal Nb_OMEGA;
		public string SAC_Rea;

		
		public override string ToString()
        {
            // IdSejour and NumAdmin are stored but not written.
            return Finess + ";" + NumSequentiel.ToString() + ";" + Nb_OMEGA.ToString() + ";" + SAC_Rea;           
        }
    }    
}
