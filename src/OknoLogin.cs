/*
 * Collects the domain, the administrator user name and the password. OK and Cancel close the
 * dialog through their DialogResult without any checks, so empty fields are returned as they are.
 */
using System;
using System.Windows.Forms;

namespace UserAccountsManager
{
    /* Pogovorno okno za vnos podatkov za povezavo: domena, uporabniško ime
       in geslo skrbnika */
    public class OknoLogin : Form
    {
        private Label labelDomena;
        private Label labelUporabnik;
        private Label labelGeslo;
        private TextBox textBoxDomena;
        private TextBox textBoxUporabnik;
        private TextBox textBoxGeslo;
        private Button buttonOK;
        private Button buttonPreklici;

        public OknoLogin()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each property returns the current text of its box. The password box only masks what is
        /// shown, so the password comes back as typed.
        /// </summary>
        public string Domain
        {
            get { return textBoxDomena.Text; }
        }

        public string Username
        {
            get { return textBoxUporabnik.Text; }
        }

        public string Password
        {
            get { return textBoxGeslo.Text; }
        }

        private void InitializeComponent()
        {
            this.labelDomena = new Label();
            this.labelUporabnik = new Label();
            this.labelGeslo = new Label();
            this.textBoxDomena = new TextBox();
            this.textBoxUporabnik = new TextBox();
            this.textBoxGeslo = new TextBox();
            this.buttonOK = new Button();
            this.buttonPreklici = new Button();
            this.SuspendLayout();
            // 
            // labelDomena
            // 
            this.labelDomena.AutoSize = true;
            this.labelDomena.Location = new System.Drawing.Point(12, 15);
            this.labelDomena.Name = "labelDomena";
            this.labelDomena.Text = "Domena:";
            // 
            // labelUporabnik
            // 
            this.labelUporabnik.AutoSize = true;
            this.labelUporabnik.Location = new System.Drawing.Point(12, 41);
            this.labelUporabnik.Name = "labelUporabnik";
            this.labelUporabnik.Text = "Uporabniško ime:";
            // 
            // labelGeslo
            // 
            this.labelGeslo.AutoSize = true;
            this.labelGeslo.Location = new System.Drawing.Point(12, 67);
            this.labelGeslo.Name = "labelGeslo";
            this.labelGeslo.Text = "Geslo:";
            // 
            // textBoxDomena
            // 
            this.textBoxDomena.Location = new System.Drawing.Point(120, 12);
            this.textBoxDomena.Name = "textBoxDomena";
            this.textBoxDomena.Size = new System.Drawing.Size(180, 20);
            this.textBoxDomena.TabIndex = 0;
            // 
            // textBoxUporabnik
            // 
            this.textBoxUporabnik.Location = new System.Drawing.Point(120, 38);
            this.textBoxUporabnik.Name = "textBoxUporabnik";
            this.textBoxUporabnik.Size = new System.Drawing.Size(180, 20);
            this.textBoxUporabnik.TabIndex = 1;
            // 
            // textBoxGeslo
            // 
            this.textBoxGeslo.Location = new System.Drawing.Point(120, 64);
            this.textBoxGeslo.Name = "textBoxGeslo";
            this.textBoxGeslo.Size = new System.Drawing.Size(180, 20);
            this.textBoxGeslo.TabIndex = 2;
            this.textBoxGeslo.UseSystemPasswordChar = true;
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(144, 96);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = "V redu";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonPreklici
            // 
            this.buttonPreklici.DialogResult = DialogResult.Cancel;
            this.buttonPreklici.Location = new System.Drawing.Point(225, 96);
            this.buttonPreklici.Name = "buttonPreklici";
            this.buttonPreklici.Size = new System.Drawing.Size(75, 23);
            this.buttonPreklici.TabIndex = 4;
            this.buttonPreklici.Text = "Prekliči";
            this.buttonPreklici.UseVisualStyleBackColor = true;
            // 
            // OknoLogin
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonPreklici;
            this.ClientSize = new System.Drawing.Size(312, 131);
            this.Controls.Add(this.labelDomena);
            this.Controls.Add(this.labelUporabnik);
            this.Controls.Add(this.labelGeslo);
            this.Controls.Add(this.textBoxDomena);
            this.Controls.Add(this.textBoxUporabnik);
            this.Controls.Add(this.textBoxGeslo);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonPreklici);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OknoLogin";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Prijava";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
