/*
 * Holds one accepted row of a stay correspondence file: the FINESS, the PMSI stay number, the
 * internal stay number and the sequential number looked up in TRA.
 */
using Quatevia.ENCC.AramisBase.SERVICE;

namespace Quatevia.ENCC.Aramis.Service
{
    public class CorrespSejour
    {
        public string Finess;
        public string NumSejourPmsi;
        public string NumSejourInterne;
        public string NumSequentiel;
    }
}
