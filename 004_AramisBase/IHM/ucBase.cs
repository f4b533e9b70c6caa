using System;
using System.Windows.Forms;
using Quatevia.ENCC.AramisBase.COMMON;
using Quatevia.ENCC.AramisBase.Common;

namespace Quatevia.ENCC.AramisBase.IHM
{
    /// <summary>Base des écrans : affichage des erreurs</summary>
    public class ucBase : UserControl
    {
        protected void AfficherErreur(Exception ex)
        {
            AramisException aex = ex as AramisException;
            MessageEnc.MessageError(aex != null ? aex.Titre : "Erreur", ex.Message);
        }

        /// <summary>Comme AfficherErreur, mais une AramisInfoException est montrée comme une information</summary>
        protected void TraiterErreur(Exception ex)
        {
            if (ex is AramisInfoException)
                MessageEnc.MessageInfo(((AramisInfoException)ex).Titre, ex.Message);
            else
                AfficherErreur(ex);
        }
    }
}
