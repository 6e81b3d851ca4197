/*
 * Shows the program's name and version, read from the assembly through Application.ProductName and
 * ProductVersion in the constructor, above a fixed description; OK closes the fixed-size dialog.
 */
using System;
using System.Windows.Forms;

namespace UserAccountsManager
{
    /* Vizitka programa: ime, različica in namen */
    public class About : Form
    {
        private Label labelIme;
        private Label labelRazlicica;
        private Label labelOpis;
        private Button buttonOK;

        public About()
        {
            InitializeComponent();
            labelIme.Text = Application.ProductName;
            labelRazlicica.Text = "Različica " + Application.ProductVersion;
        }

        private void InitializeComponent()
        {
            this.labelIme = new Label();
            this.labelRazlicica = new Label();
            this.labelOpis = new Label();
            this.buttonOK = new Button();
            this.SuspendLayout();
            // 
            // labelIme
            // 
            this.labelIme.AutoSize = true;
            this.labelIme.Font = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Bold);
            this.labelIme.Location = new System.Drawing.Point(12, 12);
            this.labelIme.Name = "labelIme";
            // 
            // labelRazlicica
            // 
            this.labelRazlicica.AutoSize = true;
            this.labelRazlicica.Location = new System.Drawing.Point(12, 35);
            this.labelRazlicica.Name = "labelRazlicica";
            // 
            // labelOpis
            // 
            this.labelOpis.AutoSize = true;
            this.labelOpis.Location = new System.Drawing.Point(12, 58);
            this.labelOpis.Name = "labelOpis";
            this.labelOpis.Text = "Upravljanje uporabniških računov domene Google Apps.";
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(237, 86);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 0;
            this.buttonOK.Text = "V redu";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // About
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(324, 121);
            this.Controls.Add(this.labelIme);
            this.Controls.Add(this.labelRazlicica);
            this.Controls.Add(this.labelOpis);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "About";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Vizitka";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
