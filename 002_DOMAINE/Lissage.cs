/*
 * Two records share the stay keys, IdFichier, AffectationInitiale and Compteur: one carries an
 * amount for a TypeDepense, the other carries up to four counts for a TypeSA.
 */
using System;

namespace Quatevia.ENCC.Aramis.DOMAINE
{
    public class LissageCharges
    {
        public string Finess, NumSejour, NumAdmin;
        public int IdFichier;
        public int TypeDepense;
        public decimal Montant;
        public int AffectationInitiale, Compteur;
        public string NumSA;
        public long? CodeUCD;
        
        public override string ToString()
        {
            // These rows have no text form, so ToString always returns an empty string.
            return String.Empty;
        }
    }

    public class LissageConso
    {
        public string Finess, NumSejour, NumAdmin;
        public int IdFichier;
        public string TypeSA;
        public decimal NbLis1;
        public decimal? NbLis2, NbLis3, NbLis4;
        public int AffectationInitiale, Compteur;
    
        public override string ToString()
        {
            return String.Empty; 
        }
    }
}
