using System;

namespace Quatevia.ENCC.AramisBase.Common
{
    /// <summary>Erreur de traitement ARAMIS, avec le contexte (méthode ou titre) où elle est survenue</summary>
    public class AramisException : Exception
    {
        public AramisException(Exception inner, string contexte)
            : base(inner is AramisException ? inner.Message : contexte + " : " + inner.Message, inner)
        {
            Titre = contexte;
        }

        public AramisException(string message, string titre) : base(message)
        {
            Titre = titre;
        }

        public string Titre { get; private set; }
    }

    /// <summary>Information à montrer à l'utilisateur (pas une panne)</summary>
    public class AramisInfoException : AramisException
    {
        public AramisInfoException(string message) : base(message, "Information")
        {
        }

        public AramisInfoException(string message, string titre) : base(message, titre)
        {
        }
    }
}
