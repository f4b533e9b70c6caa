/*
 * Holds the codes of the file coherence checks as string constants, in a general CG group and an
 * F6-C group. Each value is its name without the ID_ prefix, with hyphens in the F6 codes.
 */
namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>Codes des contrôles de cohérence des fichiers</summary>
    public static class ControleCoherenceFichier
    {
        public const string ID_CG001 = "CG001", ID_CG002 = "CG002", ID_CG006 = "CG006", ID_CG008 = "CG008";
        public const string ID_F6_C01 = "F6-C01", ID_F6_C02 = "F6-C02", ID_F6_C04 = "F6-C04", ID_F6_C05 = "F6-C05", ID_F6_C06 = "F6-C06",
            ID_F6_C07 = "F6-C07", ID_F6_C08 = "F6-C08", ID_F6_C09 = "F6-C09", ID_F6_C10 = "F6-C10", ID_F6_C11 = "F6-C11", ID_F6_C12 = "F6-C12",
            ID_F6_C13 = "F6-C13", ID_F6_C14 = "F6-C14", ID_F6_C15 = "F6-C15", ID_F6_C16 = "F6-C16", ID_F6_C17 = "F6-C17", ID_F6_C18 = "F6-C18",
            ID_F6_C19 = "F6-C19";
    }
}
