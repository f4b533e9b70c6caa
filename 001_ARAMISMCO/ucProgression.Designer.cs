namespace Quatevia.ENCC.Aramis
{
    partial class ucProgression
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
            this.laEtape = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // laEtape
            // 
            this.laEtape.BackColor = System.Drawing.Color.Transparent;
            this.laEtape.Dock = System.Windows.Forms.DockStyle.Fill;
            this.laEtape.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.laEtape.Location = new System.Drawing.Point(0, 0);
            this.laEtape.Name = "laEtape";
            this.laEtape.Padding = new System.Windows.Forms.Padding(4);
            this.laEtape.Size = new System.Drawing.Size(400, 24);
            this.laEtape.TabIndex = 2;
            this.laEtape.Text = "...";
            // 
            // ucProgression
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.laEtape);
            this.Name = "ucProgression";
            this.Size = new System.Drawing.Size(400, 24);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label laEtape;
    }
}
