/*
 * Starts the Windows Forms application. With the single argument "calcsign" it writes the value of
 * Aramis.CalcCtlVersion("") to aramis.sig in the application folder and exits without opening a
 * window. Otherwise, when no debugger is attached, it compares the first line of that file with a
 * freshly computed value and stops with an installation error if they differ. It then sets the
 * shared Etat values and runs the main Aramis form unless Etat.ConflitUtilisateur is set.
 * ObjectDisposedException is ignored; any other exception is shown as an information message.
 */
using System;
using System.Windows.Forms;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.AramisBase.COMMON;
using Quatevia.ENCC.AramisBase.DOMAINE;
using System.IO;
using System.Text;
using System.Diagnostics;

namespace Quatevia.ENCC.Aramis
{
    static class Program
    {
        /// <summary>
        /// Méthode de démarrage de l'application
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            StreamReader myFile = null;
            try
            {
                // ToLower makes the switch case-insensitive, so "CALCSIGN" also triggers it; any
                // other argument count or value falls through to normal start-up.
                if (args.Length == 1 && args[0].ToLower() == "calcsign")
                {
                    // Creer un fichier texte contenant la signature de l'application
                    StreamWriter monfichier = new StreamWriter(Etat.CheminApplication + "aramis.sig", false, Encoding.Default);

                    // Enregistrer la signature de l'application
                    Aramis app = new Aramis();
                    // The line written here is the reference value that the start-up check below
                    // reads back and compares.
                    monfichier.WriteLine(app.CalcCtlVersion(""));

                    // Fermer le fichier
                    monfichier.Close();
                    return;
                }

                // Under an attached debugger the signature check is skipped, so the program starts
                // even when aramis.sig is absent or does not match.
                if (!Debugger.IsAttached)
                {
                    //Lire le fichier contenant la signature
                    myFile = new StreamReader(Etat.CheminApplication + "aramis.sig", Encoding.Default);
                    Aramis app = new Aramis();
                    // Only the first line of the file is compared; a missing file throws before
                    // this point, and the outer catch shows that exception's message.
                    if (myFile.ReadLine() != app.CalcCtlVersion(""))
                    {
                        MessageEnc.MessageError("Problème d'installation", "Le logiciel a détecté que les fichiers installés ne sont pas correctement mis à jour.\n\nNous vous préconisons de désinstaller la version actuelle et de refaire son installation en vous assurant d'avoir les droits nécessaires pour effectuer l'installation sur votre poste.\n\nRappel, il est préconisé d'installer le logiciel en local et non en réseau.");
                        return;
                    }

                    if (myFile != null)
                    {
                        myFile.Close();
                    }
                }

                // Etat is shared static state read by the rest of the program, so these values
                // must be set before the main form is created.
                Etat.ChampPMSI = champPMSI.ChampCalcule;
                Etat.ANNEE_EN_COURS = 2016;
                // Test du drapeau ConflitUtilisateur pour ne démarrer à ce niveau

                if (!Etat.ConflitUtilisateur)
                {
                    try
                    {
                        Aramis app = new Aramis(Quatevia.ENCC.Aramis.Properties.Resources.Menu);
                        // Application.Run blocks until the main form closes; an
                        // ObjectDisposedException raised meanwhile is ignored.
                        Application.Run(app);
                    }
                    catch (ObjectDisposedException) { }
                }
            }
            catch (ObjectDisposedException) { }
            catch (Exception myException)
            { Quatevia.ENCC.AramisBase.COMMON.MessageEnc.MessageInfo("Fermeture de l'application", myException.Message); }
        }
    }
}
