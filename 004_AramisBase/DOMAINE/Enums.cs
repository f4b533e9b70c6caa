namespace Quatevia.ENCC.AramisBase.DOMAINE
{
    /// <summary>Etapes du parcours ARAMIS, dans l'ordre du menu</summary>
    public enum EnumEtape
    {
        ImportPMSIOuArcanH = 1,
        /// <summary>Les archives PMSI peuvent être téléchargées dès que l'établissement est paramétré</summary>
        TelechargementDonneesPMSI = ImportPMSIOuArcanH,
        ImportationDonneesPMSI = 2,
        IdentificationSejour = 4,
        Verification_Identif_Sej = IdentificationSejour,
        Correspondance_UM_SA = 5,
        Journees = 6,
        CONSOMMATIONUO = 7,
        eImportFichierCharge = 8,
        ImportFichiers = 9,
        Fic1_Entree = 10,
        Fic6_Participation = 11,
        Fic_Sortie = 12,
        TransmissionBase = 13
    }

    /// <summary>Type d'identifiant de séjour utilisé dans les fichiers de l'établissement</summary>
    public enum TypeIdentSejour
    {
        AUCUN = 0,
        NONE = AUCUN,
        NUML = AUCUN,
        NumeroSejourPmsi = 1,
        NoSejour = NumeroSejourPmsi,
        NumAdminOuAnonyme = 2,
        AdmSejour = NumAdminOuAnonyme,
        NdaEnJi = NumAdminOuAnonyme,
        NumeroSejourInterne = 3,
        InternSejour = NumeroSejourInterne,
        NIEnJi = NumeroSejourInterne,
        NumeroFacture = 4
    }

    /// <summary>Statut de l'établissement (GENRSA = ex-DG, eOqnCE = ex-OQN)</summary>
    public enum Statut
    {
        GENRSA = 1,
        DG = GENRSA,
        eOqnCE = 2
    }

    /// <summary>Types de sections d'analyse</summary>
    public enum TypeSA
    {
        HOSP = 1,
        Sejour = HOSP,
        /// <summary>HOSP et SAC : un seul type, les SA où se dépensent les séjours</summary>
        SAConventionnelle = HOSP,
        SAC = HOSP,
        UM = 3,
        UNITE_MEDICALE = UM,
        SAMTHorsLABO = 4,
        FichierConsoSAMTLabo = 5
    }

    public enum TypeFichier
    {
        ConsoSAMT_Labo = 4
    }

    public enum DateSejour
    {
        FICHIER_CONSO_SIIPS = 6,
        FICHIER_SA_CONSO_SIIPS = 4
    }

    public enum TypeDeFichier
    {
        CONTROLE_FORMAT_RSS = 101
    }

    public enum TypeAffectationInitiale
    {
        Simple = 1
    }
}
