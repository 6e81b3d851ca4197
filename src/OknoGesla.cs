/*
 * Sets new passwords from its table on the server. Load only writes the unit and domain into the
 * header. The Set button fetches each listed user with RetrieveUser, puts in the new password and
 * sends it back with UpdateUser. The public fields and the list rows must be filled before the
 * dialog is shown.
 */
using System;
using System.Windows.Forms;
using Google.GData.Apps;

namespace UserAccountsManager
{
    /* Pogovorno okno z novimi gesli izbranih uporabnikov, ki jih nastavi na
       strežniku */
    public class OknoGesla : Form
    {
        private Label labelSkupina;
        public ListView listViewUporabniki;
        private ColumnHeader columnPolnoIme;
        private ColumnHeader columnEmail;
        private ColumnHeader columnUporabnik;
        private ColumnHeader columnGeslo;
        private Button buttonNastavi;
        private Button buttonZapri;

        public AppsService service;
        public string domena;
        public string organizacijskaEnota;

        public OknoGesla()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.labelSkupina = new Label();
            this.listViewUporabniki = new ListView();
            this.columnPolnoIme = new ColumnHeader();
            this.columnEmail = new ColumnHeader();
            this.columnUporabnik = new ColumnHeader();
            this.columnGeslo = new ColumnHeader();
            this.buttonNastavi = new Button();
            this.buttonZapri = new Button();
            this.SuspendLayout();
            // 
            // labelSkupina
            // 
            this.labelSkupina.AutoSize = true;
            this.labelSkupina.Location = new System.Drawing.Point(12, 12);
            this.labelSkupina.Name = "labelSkupina";
            this.labelSkupina.Text = "labelSkupina";
            // 
            // listViewUporabniki
            // 
            this.listViewUporabniki.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
            this.listViewUporabniki.Columns.AddRange(new ColumnHeader[] {
                this.columnPolnoIme,
                this.columnEmail,
                this.columnUporabnik,
                this.columnGeslo});
            this.listViewUporabniki.Location = new System.Drawing.Point(12, 35);
            this.listViewUporabniki.Name = "listViewUporabniki";
            this.listViewUporabniki.Size = new System.Drawing.Size(600, 300);
            this.listViewUporabniki.TabIndex = 0;
            this.listViewUporabniki.UseCompatibleStateImageBehavior = false;
            this.listViewUporabniki.View = View.Details;
            // 
            // columnPolnoIme
            // 
            this.columnPolnoIme.Text = "Polno ime";
            this.columnPolnoIme.Width = 150;
            // 
            // columnEmail
            // 
            this.columnEmail.Text = "E-naslov";
            this.columnEmail.Width = 220;
            // 
            // columnUporabnik
            // 
            this.columnUporabnik.Text = "Uporabniško ime";
            this.columnUporabnik.Width = 130;
            // 
            // columnGeslo
            // 
            this.columnGeslo.Text = "Geslo";
            this.columnGeslo.Width = 90;
            // 
            // buttonNastavi
            // 
            this.buttonNastavi.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonNastavi.Location = new System.Drawing.Point(426, 345);
            this.buttonNastavi.Name = "buttonNastavi";
            this.buttonNastavi.Size = new System.Drawing.Size(105, 23);
            this.buttonNastavi.TabIndex = 1;
            this.buttonNastavi.Text = "Nastavi gesla";
            this.buttonNastavi.UseVisualStyleBackColor = true;
            this.buttonNastavi.Click += new EventHandler(this.buttonNastavi_Click);
            // 
            // buttonZapri
            // 
            this.buttonZapri.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonZapri.DialogResult = DialogResult.Cancel;
            this.buttonZapri.Location = new System.Drawing.Point(537, 345);
            this.buttonZapri.Name = "buttonZapri";
            this.buttonZapri.Size = new System.Drawing.Size(75, 23);
            this.buttonZapri.TabIndex = 2;
            this.buttonZapri.Text = "Zapri";
            this.buttonZapri.UseVisualStyleBackColor = true;
            // 
            // OknoGesla
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonZapri;
            this.ClientSize = new System.Drawing.Size(624, 380);
            this.Controls.Add(this.labelSkupina);
            this.Controls.Add(this.listViewUporabniki);
            this.Controls.Add(this.buttonNastavi);
            this.Controls.Add(this.buttonZapri);
            this.Name = "OknoGesla";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Nova gesla";
            this.Load += new EventHandler(this.OknoGesla_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /* Prikaz skupine in domene, ki ju glavno okno nastavi pred prikazom */
        private void OknoGesla_Load(object sender, EventArgs e)
        {
            labelSkupina.Text = "Organizacijska enota: " + organizacijskaEnota + ", domena: " + domena;
        }

        /* Nastavitev novih gesel vsem uporabnikom v seznamu na strežniku */
        private void buttonNastavi_Click(object sender, EventArgs e)
        {
            try
            {
                // Rows are handled one at a time. If a call throws, the loop stops at that row and
                // its message is shown. Users in earlier rows keep their new passwords, and later
                // rows are left unchanged.
                foreach (ListViewItem item in listViewUporabniki.Items)
                {
                    // Subitem 2 is the user-name column and subitem 3 the password column,
                    // matching the column order set in InitializeComponent.
                    UserEntry user = service.RetrieveUser(item.SubItems[2].Text);
                    user.Login.Password = item.SubItems[3].Text;
                    service.UpdateUser(user);
                }
                MessageBox.Show("Gesla so nastavljena.");
            }
            catch (AppsException e1)
            {
                MessageBox.Show(e1.Message);
            }
            catch (Exception e2)
            {
                MessageBox.Show(e2.Message);
            }
        }
    }
}
