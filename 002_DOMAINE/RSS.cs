/*
 * One stay line with its unit and unit dates, identified by Id.
 */
namespace Quatevia.ENCC.Aramis.DOMAINE
{
    public class RSS
    {
		public int		Id;
		public string	Finess, Format, NumSejour, NumSequentiel, NumAdmin;
		public string	DateEntreeUM, DateSortieUM, UM;
    }
}
