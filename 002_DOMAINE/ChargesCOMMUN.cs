/*
 * Holds one expense line of a stay and turns it into a semicolon-separated text line, plus a
 * comparer that orders such lines by Finess then NumSequentiel. The three empty subclasses at the
 * end share these fields and this formatting, so callers tell the kinds of charge apart by type
 * alone.
 */
using System;
using System.Collections.Generic;

namespace Quatevia.ENCC.Aramis.DOMAINE
{
    public class ChargesCOMMUN
    {
        public string Finess, IdSejour, NumSequentiel, NumAdmin;
        public int TypeDepense;
        public decimal Montant;
        public string Date;
        public long? CodeUCD; 
        public string numSA;

        /// <summary>
        /// The first five columns are fixed and idFichier adds the rest: 7 gives CodeUCD then
        /// numSA, 8 gives CodeUCD only, and any other value gives nothing more. For example,
        /// Montant 12.50 prints as "12.5", 3 as "3" and 1.234 as "1.23".
        /// </summary>
        public string LigneExport(int idFichier)
        {
            // Finess and NumSequentiel must not be null, since ToString is called on each.
            string retour = Finess.ToString() + ";" + NumSequentiel.ToString() + ";" + TypeDepense.ToString() + ";" + Montant.ToString("#0.##") + ";" + Date;
            if (idFichier == 7 || idFichier == 8)
                retour += ";" + CodeUCD;
            if (idFichier == 7)
                retour += ";" + numSA;
            return retour;
        }
       
        public override string ToString()
        {           
            // Unlike LigneExport, this always ends with the CodeUCD column (empty when null) and
            // never writes numSA, whatever the file.
            return Finess + ";" + NumSequentiel.ToString() + ";" + TypeDepense.ToString() + ";" + Montant.ToString("#0.##") + ";" + Date + ";" + CodeUCD.ToString();
        }

        public void Dispose()
        {
            System.GC.SuppressFinalize(this);
        }

        /// Comparer pour la fonction générique permettant de trier les objets 
        /// cf. http://msdn.microsoft.com/fr-fr/library/system.collections.generic.icomparer%28VS.80%29.aspx
        public class ComparerTriChargesCOMMUN : System.Collections.Generic.IComparer<ChargesCOMMUN>
        {
            private bool _triAsc;

            public ComparerTriChargesCOMMUN(bool triAsc)
            {
                _triAsc = triAsc;
            }

            /// <summary>
            /// Compares the two keys as culture-aware strings, so sequence numbers sort as text:
            /// with the same Finess, "10" comes before "9". For descending order only the sign is
            /// flipped, and equal keys still return 0.
            /// </summary>
            public int Compare(ChargesCOMMUN objet1, ChargesCOMMUN objet2)
            {
                int retour = int.MinValue;

                retour = string.Compare(objet1.Finess + objet1.NumSequentiel, objet2.Finess + objet2.NumSequentiel);

                if (!_triAsc)
                {
                    if (retour < 0) retour = 1;
                    else if (retour > 0) retour = -1;
                }
                return retour;
            }
        }
        
        /// <summary>
        /// Tri des collections par Finess + NumSequentiel
        /// </summary>
        /// <param name="triAsc">tri par ordre ascendant ou non</param>
        /// <returns></returns>
        public static System.Collections.Generic.IComparer<ChargesCOMMUN> TriChargesCOMMUN(bool triAsc)
        {
            // Each call builds a new comparer.
            return new ComparerTriChargesCOMMUN(triAsc);
        }  
    }

    public class ChargesMedComptaExploit : ChargesCOMMUN
    {
    }    

    public class ChargesCompteTiers : ChargesCOMMUN
    {       
    }

    public class ChargesHonorairesRemunActe : ChargesCOMMUN
    {
    }
}
