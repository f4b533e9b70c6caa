/*
 * Holds the PMSI field enum and three static helpers that each show a modal message box with the
 * given title and text. MessageError and MessageInfo differ only by icon. MessageAsk offers Yes
 * and No and returns true only when Yes is chosen.
 */
using System.Windows.Forms;

namespace Quatevia.ENCC.AramisBase.COMMON
{
    /// <summary>Champ PMSI des données</summary>
    public enum champPMSI
    {
        ChampCalcule,
        SANTEPUB
    }

    /// <summary>Boîtes de message de l'application</summary>
    public static class MessageEnc
    {
        public static void MessageError(string titre, string message)
        {
            MessageBox.Show(message, titre, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void MessageInfo(string titre, string message)
        {
            MessageBox.Show(message, titre, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static bool MessageAsk(string titre, string question)
        {
            return MessageBox.Show(question, titre, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }
    }
}
