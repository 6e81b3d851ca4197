/*
 * Only holds data: nothing in the class fills its public fields, label or list, and its buttons
 * just close it with OK or Cancel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace UserAccountsManager
{
    /* Pogovorno okno za izbiro ciljne organizacijske skupine pri premikanju
       uporabnikov */
    public class OknoPremakni : Form
    {
        private Label label1;
        public Label label2;
        /// <summary>
        /// DropDownList allows only listed items, so SelectedItem is one of them, or null when
        /// nothing was chosen.
        /// </summary>
        public ComboBox comboBoxSkupina;
        private Button buttonOK;
        private Button buttonPreklici;

        /* E-naslovi uporabnikov za premik ter ime in pot trenutne skupine */
        public List<string> usernames = new List<string>();
        public string selectedNodeText;
        public string selectedNodePath;

        public OknoPremakni()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.comboBoxSkupina = new ComboBox();
            this.buttonOK = new Button();
            this.buttonPreklici = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Text = "Premakni izbrane uporabnike iz skupine:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(220, 15);
            this.label2.Name = "label2";
            this.label2.Text = "label2";
            // 
            // comboBoxSkupina
            // 
            this.comboBoxSkupina.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxSkupina.Location = new System.Drawing.Point(15, 40);
            this.comboBoxSkupina.Name = "comboBoxSkupina";
            this.comboBoxSkupina.Size = new System.Drawing.Size(285, 21);
            this.comboBoxSkupina.TabIndex = 0;
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(144, 75);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "Premakni";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonPreklici
            // 
            this.buttonPreklici.DialogResult = DialogResult.Cancel;
            this.buttonPreklici.Location = new System.Drawing.Point(225, 75);
            this.buttonPreklici.Name = "buttonPreklici";
            this.buttonPreklici.Size = new System.Drawing.Size(75, 23);
            this.buttonPreklici.TabIndex = 2;
            this.buttonPreklici.Text = "Prekliči";
            this.buttonPreklici.UseVisualStyleBackColor = true;
            // 
            // OknoPremakni
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonPreklici;
            this.ClientSize = new System.Drawing.Size(312, 110);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.comboBoxSkupina);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonPreklici);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OknoPremakni";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Premakni uporabnike";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
