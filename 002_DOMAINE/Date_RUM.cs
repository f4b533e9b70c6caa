/*
 * Unit entry and exit dates of one stay line.
 */
using System;

namespace Quatevia.ENCC.Aramis.DOMAINE
{
    public class Date_RUM
    {        
        public string Finess, NumSequentiel;        
        public int NumOrdre;
        public string DateEntreeUM, DateSortieUM;
        
        public override string ToString()
        {
            // Convert.ToInt32 drops leading zeros ("007" gives 7) and throws on non-numeric text.
            return Finess + ";" + Convert.ToInt32(NumSequentiel) + ";" + NumOrdre.ToString() + ";" + DateEntreeUM + ";" + DateSortieUM;
        } 
    }
}
