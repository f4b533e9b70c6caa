/*
 * Configures the shared charge check for file 9: five fields including FINESS, so no UCD or SA
 * field is read, with its own table, error file and output extension.
 */
namespace Quatevia.ENCC.Aramis.Service
{
    /// <summary>Fichier 9 : honoraires des PH ou rémunération à l'acte, ex-DG (FINESS;IdSejour;TypeDepense;Montant;Date)</summary>
    public class F09_ChargesHonorairesRemunActe : F0X_ChargesCOMMUNSrv
    {
        public F09_ChargesHonorairesRemunActe()
        {
            NomTABLE = RequeteMCO.TABLE_CHARGES_HONORAIRES;
            IdFichier_renseigne = 9;
            NbChampAttendu = 5;
            nomFicDetailErreurs = "ErreurChargesHonoraires.csv";
            ExtensionFicSortie = "sejph";
            LibTypeDepense = Controle.LIB_F9_C02;
        }
    }
}
