/*
 * Configures the shared charge check for file 8: six fields including FINESS, its own table, error
 * file and output extension, and an optional UCD code in the last field.
 */
namespace Quatevia.ENCC.Aramis.Service
{
    /// <summary>Fichier 8 : autres dépenses médicales issues des comptes tiers, ex-OQN (FINESS;IdSejour;TypeDepense;Montant;Date;CodeUCD)</summary>
    public class F08_ChargesCompteTiers : F0X_ChargesCOMMUNSrv
    {
        public F08_ChargesCompteTiers()
        {
            NomTABLE = RequeteMCO.TABLE_CHARGES_COMPTE_TIERS;
            IdFichier_renseigne = 8;
            NbChampAttendu = 6;
            nomFicDetailErreurs = "ErreurChargesComptesTiers.csv";
            ExtensionFicSortie = "sejtiers";
            LibTypeDepense = Controle.LIB_F8_C02;
            LibCodeUCD = Controle.LIB_F8_C08;
        }
    }
}
