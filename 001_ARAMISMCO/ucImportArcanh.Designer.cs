namespace Quatevia.ENCC.Aramis
{
    partial class ucImportArcanh
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucImportArcanh));
            this.lblFichierArcanh = new System.Windows.Forms.Label();
            this.txtParamArcanh = new System.Windows.Forms.TextBox();
            this.btnParamArcanh = new System.Windows.Forms.Button();
            this.ofdParamArcahn = new System.Windows.Forms.OpenFileDialog();
            this.btnEnregistrer = new System.Windows.Forms.Button();
            this.gbParamTrouve = new System.Windows.Forms.GroupBox();
            this.lblTypeStructureValeur = new System.Windows.Forms.Label();
            this.lblTypeStructure = new System.Windows.Forms.Label();
            this.listView1 = new System.Windows.Forms.ListView();
            this.colCoseSA = new System.Windows.Forms.ColumnHeader();
            this.colLibelle = new System.Windows.Forms.ColumnHeader();
            this.colTypeSA = new System.Windows.Forms.ColumnHeader();
            this.lblListeSA = new System.Windows.Forms.Label();
            this.lblStatutValeur = new System.Windows.Forms.Label();
            this.lblStatut = new System.Windows.Forms.Label();
            this.lblFinessValeur = new System.Windows.Forms.Label();
            this.lblFiness = new System.Windows.Forms.Label();
            this.lblTitre = new System.Windows.Forms.Label();
            this.btnClear = new System.Windows.Forms.Button();
            this.gbParamTrouve.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblFichierArcanh
            // 
            this.lblFichierArcanh.AutoSize = true;
            this.lblFichierArcanh.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblFichierArcanh.Location = new System.Drawing.Point(10, 43);
            this.lblFichierArcanh.Name = "lblFichierArcanh";
            this.lblFichierArcanh.Size = new System.Drawing.Size(100, 15);
            this.lblFichierArcanh.TabIndex = 0;
            this.lblFichierArcanh.Text = "Fichier ARCAnH :";
            // 
            // txtParamArcanh
            // 
            this.txtParamArcanh.Location = new System.Drawing.Point(121, 42);
            this.txtParamArcanh.Name = "txtParamArcanh";
            this.txtParamArcanh.Size = new System.Drawing.Size(531, 20);
            this.txtParamArcanh.TabIndex = 1;
            // 
            // btnParamArcanh
            // 
            this.btnParamArcanh.Image = ((System.Drawing.Image)(resources.GetObject("btnParamArcanh.Image")));
            this.btnParamArcanh.Location = new System.Drawing.Point(663, 28);
            this.btnParamArcanh.Name = "btnParamArcanh";
            this.btnParamArcanh.Size = new System.Drawing.Size(38, 36);
            this.btnParamArcanh.TabIndex = 2;
            this.btnParamArcanh.UseVisualStyleBackColor = true;
            this.btnParamArcanh.Click += new System.EventHandler(this.btnParamArcahn_Click);
            // 
            // btnEnregistrer
            // 
            this.btnEnregistrer.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.btnEnregistrer.Location = new System.Drawing.Point(662, 66);
            this.btnEnregistrer.Name = "btnEnregistrer";
            this.btnEnregistrer.Size = new System.Drawing.Size(77, 23);
            this.btnEnregistrer.TabIndex = 4;
            this.btnEnregistrer.Text = "Enregistrer";
            this.btnEnregistrer.UseVisualStyleBackColor = true;
            this.btnEnregistrer.Click += new System.EventHandler(this.btnEnregistrer_Click);
            // 
            // gbParamTrouve
            // 
            this.gbParamTrouve.Controls.Add(this.lblTypeStructureValeur);
            this.gbParamTrouve.Controls.Add(this.lblTypeStructure);
            this.gbParamTrouve.Controls.Add(this.listView1);
            this.gbParamTrouve.Controls.Add(this.lblListeSA);
            this.gbParamTrouve.Controls.Add(this.lblStatutValeur);
            this.gbParamTrouve.Controls.Add(this.lblStatut);
            this.gbParamTrouve.Controls.Add(this.lblFinessValeur);
            this.gbParamTrouve.Controls.Add(this.lblFiness);
            this.gbParamTrouve.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.gbParamTrouve.Location = new System.Drawing.Point(13, 127);
            this.gbParamTrouve.Name = "gbParamTrouve";
            this.gbParamTrouve.Size = new System.Drawing.Size(716, 494);
            this.gbParamTrouve.TabIndex = 44;
            this.gbParamTrouve.TabStop = false;
            this.gbParamTrouve.Text = "Paramétrage ArcanH importé  :";
            // 
            // lblTypeStructureValeur
            // 
            this.lblTypeStructureValeur.AutoSize = true;
            this.lblTypeStructureValeur.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblTypeStructureValeur.Location = new System.Drawing.Point(463, 17);
            this.lblTypeStructureValeur.Name = "lblTypeStructureValeur";
            this.lblTypeStructureValeur.Size = new System.Drawing.Size(119, 15);
            this.lblTypeStructureValeur.TabIndex = 51;
            this.lblTypeStructureValeur.Text = "Type structure trouvé";
            this.lblTypeStructureValeur.Visible = false;
            // 
            // lblTypeStructure
            // 
            this.lblTypeStructure.AutoSize = true;
            this.lblTypeStructure.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblTypeStructure.Location = new System.Drawing.Point(322, 18);
            this.lblTypeStructure.Name = "lblTypeStructure";
            this.lblTypeStructure.Size = new System.Drawing.Size(89, 15);
            this.lblTypeStructure.TabIndex = 50;
            this.lblTypeStructure.Text = "Type structure :";
            this.lblTypeStructure.Visible = false;
            // 
            // listView1
            // 
            this.listView1.AutoArrange = false;
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colCoseSA,
            this.colLibelle,
            this.colTypeSA});
            this.listView1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.listView1.FullRowSelect = true;
            this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listView1.Location = new System.Drawing.Point(9, 102);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(692, 386);
            this.listView1.TabIndex = 49;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // colCoseSA
            // 
            this.colCoseSA.Text = "Code SA";
            // 
            // colLibelle
            // 
            this.colLibelle.Text = "Libellé";
            // 
            // colTypeSA
            // 
            this.colTypeSA.Text = "Type";
            // 
            // lblListeSA
            // 
            this.lblListeSA.AutoSize = true;
            this.lblListeSA.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblListeSA.Location = new System.Drawing.Point(6, 84);
            this.lblListeSA.Name = "lblListeSA";
            this.lblListeSA.Size = new System.Drawing.Size(80, 15);
            this.lblListeSA.TabIndex = 48;
            this.lblListeSA.Text = "Liste des SA :";
            // 
            // lblStatutValeur
            // 
            this.lblStatutValeur.AutoSize = true;
            this.lblStatutValeur.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblStatutValeur.Location = new System.Drawing.Point(148, 50);
            this.lblStatutValeur.Name = "lblStatutValeur";
            this.lblStatutValeur.Size = new System.Drawing.Size(77, 15);
            this.lblStatutValeur.TabIndex = 46;
            this.lblStatutValeur.Text = "Statut  trouvé";
            // 
            // lblStatut
            // 
            this.lblStatut.AutoSize = true;
            this.lblStatut.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblStatut.Location = new System.Drawing.Point(6, 50);
            this.lblStatut.Name = "lblStatut";
            this.lblStatut.Size = new System.Drawing.Size(44, 15);
            this.lblStatut.TabIndex = 45;
            this.lblStatut.Text = "Statut :";
            // 
            // lblFinessValeur
            // 
            this.lblFinessValeur.AutoSize = true;
            this.lblFinessValeur.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblFinessValeur.Location = new System.Drawing.Point(148, 25);
            this.lblFinessValeur.Name = "lblFinessValeur";
            this.lblFinessValeur.Size = new System.Drawing.Size(79, 15);
            this.lblFinessValeur.TabIndex = 44;
            this.lblFinessValeur.Text = "Finess trouvé";
            // 
            // lblFiness
            // 
            this.lblFiness.AutoSize = true;
            this.lblFiness.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblFiness.Location = new System.Drawing.Point(6, 25);
            this.lblFiness.Name = "lblFiness";
            this.lblFiness.Size = new System.Drawing.Size(94, 15);
            this.lblFiness.TabIndex = 43;
            this.lblFiness.Text = "Etablissement : ";
            // 
            // lblTitre
            // 
            this.lblTitre.AutoSize = true;
            this.lblTitre.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitre.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.lblTitre.Location = new System.Drawing.Point(0, 0);
            this.lblTitre.Name = "lblTitre";
            this.lblTitre.Size = new System.Drawing.Size(246, 20);
            this.lblTitre.TabIndex = 49;
            this.lblTitre.Text = "Import des données ARCAnH";
            // 
            // btnClear
            // 
            this.btnClear.Image = ((System.Drawing.Image)(resources.GetObject("btnClear.Image")));
            this.btnClear.Location = new System.Drawing.Point(702, 28);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(38, 36);
            this.btnClear.TabIndex = 50;
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // ucImportArcanh
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.lblTitre);
            this.Controls.Add(this.gbParamTrouve);
            this.Controls.Add(this.btnEnregistrer);
            this.Controls.Add(this.btnParamArcanh);
            this.Controls.Add(this.txtParamArcanh);
            this.Controls.Add(this.lblFichierArcanh);
            this.Name = "ucImportArcanh";
            this.Size = new System.Drawing.Size(746, 643);
            this.Load += new System.EventHandler(this.ucImportArcanh_Load);
            this.Enter += new System.EventHandler(this.ucImportArcanh_Enter);
            this.gbParamTrouve.ResumeLayout(false);
            this.gbParamTrouve.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblFichierArcanh;
        private System.Windows.Forms.TextBox txtParamArcanh;
        private System.Windows.Forms.Button btnParamArcanh;
        private System.Windows.Forms.OpenFileDialog ofdParamArcahn;
        private System.Windows.Forms.Button btnEnregistrer;
        private System.Windows.Forms.GroupBox gbParamTrouve;
        private System.Windows.Forms.Label lblTypeStructureValeur;
        private System.Windows.Forms.Label lblTypeStructure;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader colCoseSA;
        private System.Windows.Forms.ColumnHeader colLibelle;
        private System.Windows.Forms.ColumnHeader colTypeSA;
        private System.Windows.Forms.Label lblListeSA;
        private System.Windows.Forms.Label lblStatutValeur;
        private System.Windows.Forms.Label lblStatut;
        private System.Windows.Forms.Label lblFinessValeur;
        private System.Windows.Forms.Label lblFiness;
        private System.Windows.Forms.Label lblTitre;
        private System.Windows.Forms.Button btnClear;
    }
}
