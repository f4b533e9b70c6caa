/*
 * A WinForms user control lets the user choose how stays are identified: by RSS stay number, by
 * local administrative number, or by internal stay number loaded from a correspondence file. On
 * Enter it adapts the labels for dialysis establishments, warns when earlier steps are missing,
 * and disables the administrative option when RSS duplicates exist. The Enregistrer button stores
 * the choice on Etat.EtabEnCours through EtablissementSrv. For the internal number it starts the
 * import control, which has been given ImporterFichierIdentSej as its import callback; for the
 * other choices it records an empty successful import and validates the step.
 * GererEtapeApresControles is the shared point that either validates the step or resets the
 * identification to AUCUN.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Quatevia.ENCC.AramisBase.COMMON;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.IHM;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.Aramis.Service;

namespace Quatevia.ENCC.Aramis
{
    /// <summary>
    /// Identification des séjours
    /// </summary>
    public class ucIdentificationSejour : ucBase 
    {
        #region Constructeurs

        /// <summary>
        /// Constructeur
        /// </summary>
        public ucIdentificationSejour()
        {
            // Designer setup runs first, so the assignments below override its defaults for
            // ifIdentSej, for example EtapeEnCours (ImportFichiers there) and the vertical
            // position (94 there, 110 here).
            InitializeComponent();

            FichierImportSrv srvFicImport = new FichierImportSrv();

            ifIdentSej.TitreFichier = "Fichier 0 : Fichier de Correspondance : ";
            ifIdentSej.MethodeImport = ImporterFichierIdentSej;
            // Cancelling the file in the import control resets the identification to AUCUN and
            // reopens the step, the same as a failed control.
            ifIdentSej.MethodeAnnulerFichier = delegate { GererEtapeApresControles(false); };
            // Field initializers run before this body, so _etapeEnCours already holds
            // IdentificationSejour here.
            ifIdentSej.EtapeEnCours = _etapeEnCours;
            ifIdentSej.FicImport = srvFicImport.RecupererFichierImportParId(0);
            // The path is plain string concatenation, so CheminFichiers must already end with a
            // directory separator for the report to land inside that folder.
            ifIdentSej.NomFichierHtml = new FileInfo(Etat.EtabEnCours.CheminFichiers + "ErreurIdentificationSejour.html");
            ifIdentSej.TitreRapport = Message.TITRE_ERREUR_IDENTSEJ;
            ifIdentSej.Location = new System.Drawing.Point(ifIdentSej.Location.X, 110);
            ifIdentSej.BtEnregistrerVisible = false;
            ifIdentSej.GererEnRepertoire = Etat.EtabEnCours.EstMultiFiness;
            if (Etat.EtabEnCours.AvecEtabDialyseSansSejour)
            {
                lblTitre.Text = "Choix du type d'identification des séjours et des factures  ";
            }
        }

        #endregion

        #region Membres

        private System.ComponentModel.IContainer components = null;
        private RadioButton rdbNumeroSejour;
        private RadioButton rdbNumeroAdministratif;
        private RadioButton rdbNumeroSejourInterne;
        private OpenFileDialog ofdFichier;
        private Label lblTitre;
        private Panel panelCadre;
        private Panel panelInfoDoublon;
        private Label lblInfoDoublon;
        private ucImportFichier ifIdentSej;
        private Button btEnregistrer;

        private EtablissementSrv _srvIdentification = new EtablissementSrv();
        private F00_IdentificationSejourSrv _srvFichier0 = new F00_IdentificationSejourSrv();
        private FichierImportSrv _srvFicImport = new FichierImportSrv();
        private EtapeSrv _srvEtape = new EtapeSrv();
        /// <summary>
        /// Step handled by this control; passed to the step service for messages, data deletion,
        /// validation and reset.
        /// </summary>
        private EnumEtape _etapeEnCours = EnumEtape.IdentificationSejour;
        private dsControle _dsControle = new dsControle();

        #endregion

        #region Evènements

        
        private void ucIdentificationSejour_Load(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        #endregion

        #region Méthodes

        private void ucIdentificationSejour_Enter(object sender, EventArgs e)
        {
            try
            {
                rdbNumeroSejour.Text = "Utilisation du numéro de séjour RSS du fichier RSS";
                if (Etat.EtabEnCours != null && Etat.EtabEnCours.AvecEtabDialyseSansSejour)
                {

                    rdbNumeroSejour.Text = "Utilisation du numéro de séjour RSS du fichier RSS / numéro de facture dans le fichier RSF pour les factures de dialyse";

                }
                rdbNumeroSejourInterne.Text = "Import du fichier de correspondance numéro de séjour du fichier RSS  -  numéro de séjour interne";
                if (Etat.EtabEnCours != null && Etat.EtabEnCours.AvecEtabDialyseSansSejour)
                {
                    rdbNumeroSejourInterne.Text = "Import du fichier de correspondance numéro de séjour du fichier RSS / numéro de facture dans le fichier RSF pour les factures de dialyse \n -  numéro de séjour interne";


                }
                string message = string.Empty;
                string msgTitre = "Pour activer l'étape Identification des séjours, les étapes suivantes doivent être réalisées :\n";

                // An empty string means every prerequisite step is done; otherwise the message
                // lists the missing steps. The warning does not stop the method, and the options
                // below are still set up.
                message = _srvEtape.GererMessageEtape(_etapeEnCours);

                if (message != string.Empty)
                {
                    MessageEnc.MessageError("Etape indisponible", msgTitre + message);

                }

                Cursor.Current = Cursors.WaitCursor;

                ControleDoublonSrv srvControleDoublon = new ControleDoublonSrv();
                // Any RSS duplicate makes the administrative number unusable as a stay key, so
                // only the RSS number or the correspondence file remain selectable.
                var listDoublon = srvControleDoublon.RecupererTousLesDoublonsRSS();

                // Pas de possibilité de choisir le N° AdmSej
                if (listDoublon.Count > 0)
                {
                    rdbNumeroSejour.Checked = true;
                    rdbNumeroAdministratif.Enabled = false;
                    rdbNumeroSejourInterne.Enabled = true;
                    panelInfoDoublon.Visible = true;
                    // The info panel starts at y=32 and is 40 high, ending at 72, so the option
                    // frame moves down to 80 to sit below it; without duplicates it goes back up
                    // to 30.
                    panelCadre.Location = new System.Drawing.Point(0, 80);

                }
                else
                {


                    // Restores the radio button from the identification type already saved on the
                    // establishment.
                    if (Etat.EtabEnCours.IdentSej == TypeIdentSejour.NumeroSejourPmsi)
                    {
                        rdbNumeroSejour.Checked = true;
                    }

                    else if (Etat.EtabEnCours.IdentSej == TypeIdentSejour.NumAdminOuAnonyme)
                    {
                        rdbNumeroAdministratif.Checked = true;

                    }

                    else if (Etat.EtabEnCours.IdentSej == TypeIdentSejour.NumeroSejourInterne)
                    {
                        rdbNumeroSejourInterne.Checked = true;

                    }
                    else if (Etat.EtabEnCours.IdentSej == TypeIdentSejour.AUCUN)
                    {
                        rdbNumeroSejour.Checked = false;
                        rdbNumeroAdministratif.Checked = false;
                        rdbNumeroSejourInterne.Checked = false;

                        // With no type saved, nothing is checked and the file import stays
                        // disabled until the internal-number option is picked.
                        ifIdentSej.Enabled = false;
                    }

                    // Dialysis establishments without stays cannot use the administrative number,
                    // so that option is unchecked and disabled even if it was the saved type.
                    if (Etat.EtabEnCours.AvecEtabDialyseSansSejour)
                    {

                        rdbNumeroAdministratif.Enabled = false;
                        rdbNumeroAdministratif.Checked = false;

                    }
                    else
                    {
                        rdbNumeroAdministratif.Enabled = true;

                    }

                    rdbNumeroSejourInterne.Enabled = true;
                    panelInfoDoublon.Visible = false;
                    panelCadre.Location = new System.Drawing.Point(0, 30);
                }


                Cursor = Cursors.Default;



            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }

        }

        #region Actions sur les boutons

        private void BtEnregistrer_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                if (rdbNumeroSejour.Checked)
                {
                    Etat.EtabEnCours.IdentSej = TypeIdentSejour.NumeroSejourPmsi;
                }

                else if (rdbNumeroAdministratif.Checked)
                {
                    Etat.EtabEnCours.IdentSej = TypeIdentSejour.NumAdminOuAnonyme;
                }

                else if (rdbNumeroSejourInterne.Checked)
                {
                    // The internal-number choice needs a correspondence file path; without one
                    // nothing is saved and the method returns.
                    if (string.IsNullOrEmpty(ifIdentSej.CheminTextBox))
                    {
                        MessageEnc.MessageInfo("Information", Message.REMPLIR_FICHIER_CORRESPONDANCE);
                        return;
                    }

                    Etat.EtabEnCours.IdentSej = TypeIdentSejour.NumeroSejourInterne;

                    // Runs the file import before the establishment is saved; step validation and
                    // the import record then come from ImporterFichierIdentSej rather than from
                    // the block below.
                    ifIdentSej.GererImportFichier();

                }
                else
                {
                    MessageEnc.MessageInfo("Information", "Veuillez choisir un type d'identification de séjours.");
                    return;
                }
                // Saves the identification type set above, whichever option was chosen.
                _srvIdentification.Enregistrer(Etat.EtabEnCours);
                if (!rdbNumeroSejourInterne.Checked)
                {

                    // For the two choices that need no file, the path is cleared and the first
                    // initial import record is saved as a successful import with zero lines and
                    // zero errors. If that list is empty, the index throws and the error is shown
                    // by the catch below.
                    this.ifIdentSej.CheminTextBox = "";
                    FichierImport fi = _srvFicImport.ListeFichierImportInitial()[0];
                    fi.CheminFichier = this.ifIdentSej.CheminTextBox;
                    fi.ImportOK = true;
                    fi.NbLignes = 0;
                    fi.NbErreurB = 0;
                    fi.NbErreurNB = 0;
                    _srvFicImport.EnregistrerFichierImporter(fi);
                    // Validates the step directly, since no file control decides the outcome.
                    GererEtapeApresControles(true);
                    MessageEnc.MessageInfo("Information", Message.IMPORT_OK);
                }
                Cursor = Cursors.Default;
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
                return;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        #endregion

        /// <summary>
        /// Gère les étapes : 
        /// - Si EtapeValide est à true : Valide l'étape en cours
        /// - Sinon : Remet à zéro le champ lié à l'identification des séjours dans etablissement
        /// </summary>
        /// <param name="EtapeValide"></param>
        private void GererEtapeApresControles(bool EtapeValide)
        {
            try
            {
                // The step's input data is deleted before either branch, so a validation or a
                // reset always starts from empty data.
                FichierEntreeMCOSrv.SupprimerDonneesFichierEntree(_etapeEnCours);

                if (EtapeValide)
                {
                    _srvEtape.ValiderEtape(_etapeEnCours);
                }
                else
                {
                    // Reset path: the identification goes back to AUCUN and is saved, the step is
                    // updated, and the Journees step is validated. Errors are passed to
                    // TraiterErreur rather than shown with AfficherErreur.
                    Etat.EtabEnCours.IdentSej = TypeIdentSejour.AUCUN;
                    _srvIdentification.Enregistrer(Etat.EtabEnCours);
                    _srvEtape.MAJEtape(new Etape(_etapeEnCours, true, false));
                    _srvEtape.ValiderEtape(EnumEtape.Journees);
                }
            }
            catch (Exception ex)
            {
                TraiterErreur(ex);
            }
        }

        /// <summary>
        /// Import du fichier des identifiants administratifs de séjours 
        /// dans la base, puis lancement des contrôles
        /// </summary>
        private void ImporterFichierIdentSej()
        {
            try
            {
                int nbLigneFichier = 0;

                // Import record reused for this file; it is filled in after the controls and then
                // saved.
                FichierImport fi = _srvFicImport.ListeFichierImportInitial()[0];

                // Lancer les contrôles
                ifIdentSej.DsControle = _srvFichier0.ControleCorrespIdentSejour(ifIdentSej.CheminTextBox);

                // Récupérer le nombre de ligne du fichier
                nbLigneFichier = _srvFichier0.NbLigne;


                // Only blocking errors (NbErreurB) reset the step. Non-blocking ones are just
                // recorded: 0 blocking and 3 non-blocking errors gives a validated step, ImportOK
                // true and NbErreurNB 3.
                if (ifIdentSej.DsControle.FichierEnControl.NbErreurB > 0)
                {
                    // GererEtapeApresControles catches its own exceptions, so the import record
                    // below is still saved if the step update fails.
                    GererEtapeApresControles(false);
                    fi.ImportOK = false;
                }
                else
                {
                    GererEtapeApresControles(true);
                    fi.ImportOK = true;
                }

                // The record keeps the imported path, the line count read from the service after
                // the control call, and both error counts for later display.
                fi.CheminFichier = ifIdentSej.CheminTextBox;
                fi.NbLignes = nbLigneFichier;
                fi.NbErreurB = ifIdentSej.DsControle.FichierEnControl.NbErreurB;
                fi.NbErreurNB = ifIdentSej.DsControle.FichierEnControl.NbErreurNB;
                _srvFicImport.EnregistrerFichierImporter(fi);
            }
            catch (Exception ex)
            {
                TraiterErreur(ex);
                return;
            }
        }

        #endregion

        /// <summary>
        /// Only enables the import control. Disabling it relies on the other two buttons' handlers,
        /// which run when one of them becomes checked in the same panel.
        /// </summary>
        private void rdbNumeroSejourInterne_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (rdbNumeroSejourInterne.Checked)
                {
                    ifIdentSej.Enabled = true;
                }

            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }

        }

        /// <summary>
        /// Runs on both checking and unchecking. Once internal is no longer checked, the file
        /// import is disabled.
        /// </summary>
        private void rdbNumeroAdministratif_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!rdbNumeroSejourInterne.Checked)
                {

                    ifIdentSej.Enabled = false;
                }

            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        /// <summary>
        /// Wired to rdbNumeroSejour in InitializeComponent; same rule as the administrative button.
        /// </summary>
        private void rdbNumeroSejourSSR_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!rdbNumeroSejourInterne.Checked)
                {

                    ifIdentSej.Enabled = false;
                }

            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        #region Code généré par le Concepteur de composants

        /// <summary>
        /// Libère les ressources utilisées.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components holds designer-created components; it is disposed only on an explicit
            // Dispose, not during finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated layout and event wiring. The constructor later overwrites several
        /// ifIdentSej values set here, including the callbacks, the step and the position.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucIdentificationSejour));
            this.rdbNumeroSejour = new System.Windows.Forms.RadioButton();
            this.rdbNumeroAdministratif = new System.Windows.Forms.RadioButton();
            this.rdbNumeroSejourInterne = new System.Windows.Forms.RadioButton();
            this.ofdFichier = new System.Windows.Forms.OpenFileDialog();
            this.lblTitre = new System.Windows.Forms.Label();
            this.panelCadre = new System.Windows.Forms.Panel();
            this.btEnregistrer = new System.Windows.Forms.Button();
            this.ifIdentSej = new Quatevia.ENCC.AramisBase.IHM.ucImportFichier();
            this.panelInfoDoublon = new System.Windows.Forms.Panel();
            this.lblInfoDoublon = new System.Windows.Forms.Label();
            this.panelCadre.SuspendLayout();
            this.panelInfoDoublon.SuspendLayout();
            this.SuspendLayout();
            // 
            // rdbNumeroSejour
            // 
            this.rdbNumeroSejour.AutoSize = true;
            this.rdbNumeroSejour.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.rdbNumeroSejour.Location = new System.Drawing.Point(2, 1);
            this.rdbNumeroSejour.Name = "rdbNumeroSejour";
            this.rdbNumeroSejour.Size = new System.Drawing.Size(322, 19);
            this.rdbNumeroSejour.TabIndex = 1;
            this.rdbNumeroSejour.TabStop = true;
            this.rdbNumeroSejour.Text = "Utilisation du numéro de séjour RSS du fichier de RSS";
            this.rdbNumeroSejour.UseVisualStyleBackColor = true;
            this.rdbNumeroSejour.CheckedChanged += new System.EventHandler(this.rdbNumeroSejourSSR_CheckedChanged);
            // 
            // rdbNumeroAdministratif
            // 
            this.rdbNumeroAdministratif.AutoSize = true;
            this.rdbNumeroAdministratif.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.rdbNumeroAdministratif.Location = new System.Drawing.Point(2, 36);
            this.rdbNumeroAdministratif.Name = "rdbNumeroAdministratif";
            this.rdbNumeroAdministratif.Size = new System.Drawing.Size(376, 19);
            this.rdbNumeroAdministratif.TabIndex = 2;
            this.rdbNumeroAdministratif.TabStop = true;
            this.rdbNumeroAdministratif.Text = "Utilisation du numéro administratif local de séjour du fichier RSS";
            this.rdbNumeroAdministratif.UseVisualStyleBackColor = true;
            this.rdbNumeroAdministratif.CheckedChanged += new System.EventHandler(this.rdbNumeroAdministratif_CheckedChanged);
            // 
            // rdbNumeroSejourInterne
            // 
            this.rdbNumeroSejourInterne.AutoSize = true;
            this.rdbNumeroSejourInterne.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.rdbNumeroSejourInterne.Location = new System.Drawing.Point(2, 74);
            this.rdbNumeroSejourInterne.Name = "rdbNumeroSejourInterne";
            this.rdbNumeroSejourInterne.Size = new System.Drawing.Size(554, 19);
            this.rdbNumeroSejourInterne.TabIndex = 3;
            this.rdbNumeroSejourInterne.TabStop = true;
            this.rdbNumeroSejourInterne.Text = "Import du fichier de correspondance numéro de séjour du fichier RSS -  numéro de séjour interne";
            this.rdbNumeroSejourInterne.UseVisualStyleBackColor = true;
            this.rdbNumeroSejourInterne.CheckedChanged += new System.EventHandler(this.rdbNumeroSejourInterne_CheckedChanged);
            // 
            // lblTitre
            // 
            this.lblTitre.AutoSize = true;
            this.lblTitre.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitre.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.lblTitre.Location = new System.Drawing.Point(0, 0);
            this.lblTitre.Name = "lblTitre";
            this.lblTitre.Size = new System.Drawing.Size(336, 20);
            this.lblTitre.TabIndex = 50;
            this.lblTitre.Text = "Choix du type d'identification des séjours";
            // 
            // panelCadre
            // 
            this.panelCadre.Controls.Add(this.btEnregistrer);
            this.panelCadre.Controls.Add(this.ifIdentSej);
            this.panelCadre.Controls.Add(this.rdbNumeroSejour);
            this.panelCadre.Controls.Add(this.rdbNumeroSejourInterne);
            this.panelCadre.Controls.Add(this.rdbNumeroAdministratif);
            this.panelCadre.Location = new System.Drawing.Point(0, 105);
            this.panelCadre.Name = "panelCadre";
            this.panelCadre.Size = new System.Drawing.Size(788, 259);
            this.panelCadre.TabIndex = 52;
            // 
            // btEnregistrer
            // 
            this.btEnregistrer.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.btEnregistrer.Location = new System.Drawing.Point(354, 218);
            this.btEnregistrer.Name = "btEnregistrer";
            this.btEnregistrer.Size = new System.Drawing.Size(82, 23);
            this.btEnregistrer.TabIndex = 54;
            this.btEnregistrer.Text = "Enregistrer";
            this.btEnregistrer.UseVisualStyleBackColor = true;
            this.btEnregistrer.Click += new System.EventHandler(this.BtEnregistrer_Click);
            // 
            // ifIdentSej
            // 
            this.ifIdentSej.BtEnregistrerVisible = false;
            this.ifIdentSej.CheminTextBox = "";
            this.ifIdentSej.EtapeEnCours = Quatevia.ENCC.AramisBase.DOMAINE.EnumEtape.ImportFichiers;
            this.ifIdentSej.FichierObligatoire = false;
            this.ifIdentSej.FicImport = null;
            this.ifIdentSej.Location = new System.Drawing.Point(4, 94);
            this.ifIdentSej.MethodeAnnulerFichier = null;
            this.ifIdentSej.MethodeImport = null;
            this.ifIdentSej.Name = "ifIdentSej";
            this.ifIdentSej.NomFichierExportCSV = null;
            this.ifIdentSej.NomFichierHtml = null;
            this.ifIdentSej.Size = new System.Drawing.Size(749, 82);
            this.ifIdentSej.TabIndex = 8;
            this.ifIdentSej.TitreRapport = null;
            // 
            // panelInfoDoublon
            // 
            this.panelInfoDoublon.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelInfoDoublon.Controls.Add(this.lblInfoDoublon);
            this.panelInfoDoublon.Location = new System.Drawing.Point(36, 32);
            this.panelInfoDoublon.Name = "panelInfoDoublon";
            this.panelInfoDoublon.Size = new System.Drawing.Size(675, 40);
            this.panelInfoDoublon.TabIndex = 53;
            this.panelInfoDoublon.Visible = false;
            // 
            // lblInfoDoublon
            // 
            this.lblInfoDoublon.AutoSize = true;
            this.lblInfoDoublon.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblInfoDoublon.Location = new System.Drawing.Point(69, 3);
            this.lblInfoDoublon.Name = "lblInfoDoublon";
            this.lblInfoDoublon.Size = new System.Drawing.Size(525, 30);
            this.lblInfoDoublon.TabIndex = 52;
            this.lblInfoDoublon.Text = "Vous avez un problème d'unicité entre vos N° administratifs de séjour et vos N° de séjours RSS.\r\nSeul l'utilisation du N° de séjour RSS est possible pour l'import des fichiers ARAMIS.";
            // 
            // ucIdentificationSejour
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelInfoDoublon);
            this.Controls.Add(this.panelCadre);
            this.Controls.Add(this.lblTitre);
            this.Name = "ucIdentificationSejour";
            this.Size = new System.Drawing.Size(834, 408);
            this.Load += new System.EventHandler(this.ucIdentificationSejour_Load);
            this.Enter += new System.EventHandler(this.ucIdentificationSejour_Enter);
            this.panelCadre.ResumeLayout(false);
            this.panelCadre.PerformLayout();
            this.panelInfoDoublon.ResumeLayout(false);
            this.panelInfoDoublon.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
