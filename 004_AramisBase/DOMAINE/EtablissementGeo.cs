/*
 * Describes one geographic site. The parameterless constructor starts SignaturePmsi at "KO" and
 * NomArchivePMSI at an empty string, and the FINESS constructor chains to it, so both start from
 * those values instead of null.
 */
namespace Quatevia.ENCC.AramisBase.DOMAINE
{
    /// <summary>Etablissement géographique (FINESS géo) d'un établissement juridique</summary>
    public class EtablissementGeo
    {
        public EtablissementGeo()
        {
            SignaturePmsi = "KO";
            NomArchivePMSI = string.Empty;
        }

        public EtablissementGeo(string finessGeo) : this()
        {
            FinessGeo = finessGeo;
        }

        public string FinessGeo { get; set; }
        public string SignaturePmsi { get; set; }
        public string NomArchivePMSI { get; set; }
        public bool EstDialyseSansSejour { get; set; }
    }
}
