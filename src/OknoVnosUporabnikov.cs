/*
 * Lets new users be typed into a grid and saves them as a CSV file. Editing a row fills its
 * read-only e-mail cell from the name, the surname and domena, so domena must be set before
 * editing. Save writes a header and then one line per filled row.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace UserAccountsManager
{
    /* Vnos novih uporabnikov domene in shranjevanje v datoteko CSV za
       skupni uvoz v domeno */
    public class OknoVnosUporabnikov : Form
    {
        private DataGridView dataGridViewUporabniki;
        private DataGridViewTextBoxColumn columnIme;
        private DataGridViewTextBoxColumn columnPriimek;
        private DataGridViewTextBoxColumn columnGeslo;
        private DataGridViewTextBoxColumn columnEmail;
        private Button buttonShrani;
        private Button buttonZapri;
        private SaveFileDialog saveFileDialog;

        public string domena;

        public OknoVnosUporabnikov()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.dataGridViewUporabniki = new DataGridView();
            this.columnIme = new DataGridViewTextBoxColumn();
            this.columnPriimek = new DataGridViewTextBoxColumn();
            this.columnGeslo = new DataGridViewTextBoxColumn();
            this.columnEmail = new DataGridViewTextBoxColumn();
            this.buttonShrani = new Button();
            this.buttonZapri = new Button();
            this.saveFileDialog = new SaveFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewUporabniki)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridViewUporabniki
            // 
            this.dataGridViewUporabniki.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
            this.dataGridViewUporabniki.Columns.AddRange(new DataGridViewColumn[] {
                this.columnIme,
                this.columnPriimek,
                this.columnGeslo,
                this.columnEmail});
            this.dataGridViewUporabniki.Location = new System.Drawing.Point(12, 12);
            this.dataGridViewUporabniki.Name = "dataGridViewUporabniki";
            this.dataGridViewUporabniki.Size = new System.Drawing.Size(600, 320);
            this.dataGridViewUporabniki.TabIndex = 0;
            this.dataGridViewUporabniki.CellValueChanged += new DataGridViewCellEventHandler(this.dataGridViewUporabniki_CellValueChanged);
            // 
            // columnIme
            // 
            this.columnIme.HeaderText = "Ime";
            this.columnIme.Name = "columnIme";
            this.columnIme.Width = 120;
            // 
            // columnPriimek
            // 
            this.columnPriimek.HeaderText = "Priimek";
            this.columnPriimek.Name = "columnPriimek";
            this.columnPriimek.Width = 120;
            // 
            // columnGeslo
            // 
            this.columnGeslo.HeaderText = "Geslo";
            this.columnGeslo.Name = "columnGeslo";
            this.columnGeslo.Width = 100;
            // 
            // columnEmail
            // 
            this.columnEmail.HeaderText = "E-naslov";
            this.columnEmail.Name = "columnEmail";
            this.columnEmail.ReadOnly = true;
            this.columnEmail.Width = 200;
            // 
            // buttonShrani
            // 
            this.buttonShrani.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonShrani.Location = new System.Drawing.Point(456, 342);
            this.buttonShrani.Name = "buttonShrani";
            this.buttonShrani.Size = new System.Drawing.Size(75, 23);
            this.buttonShrani.TabIndex = 1;
            this.buttonShrani.Text = "Shrani";
            this.buttonShrani.UseVisualStyleBackColor = true;
            this.buttonShrani.Click += new EventHandler(this.buttonShrani_Click);
            // 
            // buttonZapri
            // 
            this.buttonZapri.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonZapri.DialogResult = DialogResult.Cancel;
            this.buttonZapri.Location = new System.Drawing.Point(537, 342);
            this.buttonZapri.Name = "buttonZapri";
            this.buttonZapri.Size = new System.Drawing.Size(75, 23);
            this.buttonZapri.TabIndex = 2;
            this.buttonZapri.Text = "Zapri";
            this.buttonZapri.UseVisualStyleBackColor = true;
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "csv";
            this.saveFileDialog.Filter = "Datoteke CSV (*.csv)|*.csv";
            // 
            // OknoVnosUporabnikov
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonZapri;
            this.ClientSize = new System.Drawing.Size(624, 377);
            this.Controls.Add(this.dataGridViewUporabniki);
            this.Controls.Add(this.buttonShrani);
            this.Controls.Add(this.buttonZapri);
            this.Name = "OknoVnosUporabnikov";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Vnos uporabnikov";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewUporabniki)).EndInit();
            this.ResumeLayout(false);
        }

        /* Ob vnosu imena ali priimka se e-naslov sestavi kot ime.priimek@domena
           z malimi črkami */
        private void dataGridViewUporabniki_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Header cells have row index -1. Skipping the e-mail column ends the recursion,
            // because setting that cell below raises CellValueChanged again.
            if (e.RowIndex < 0 || e.ColumnIndex == columnEmail.Index) return;
            DataGridViewRow vrstica = dataGridViewUporabniki.Rows[e.RowIndex];
            vrstica.Cells[columnEmail.Index].Value = (vrstica.Cells[columnIme.Index].Value + "." +
                vrstica.Cells[columnPriimek.Index].Value + "@" + domena).ToLower();
        }

        /* Shranjevanje vnesenih uporabnikov v datoteko CSV, vrstica za
           vsakega uporabnika */
        private void buttonShrani_Click(object sender, EventArgs e)
        {
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                StringBuilder csv = new StringBuilder();
                // Every following line appends its fields in the same order as these header names.
                csv.AppendLine("email address,first name,last name,password");
                foreach (DataGridViewRow vrstica in dataGridViewUporabniki.Rows)
                {
                    // The last row of an editable grid is the empty placeholder for a new row.
                    if (vrstica.IsNewRow) continue;
                    csv.AppendLine(vrstica.Cells[columnEmail.Index].Value + "," + vrstica.Cells[columnIme.Index].Value + "," +
                                   vrstica.Cells[columnPriimek.Index].Value + "," + vrstica.Cells[columnGeslo.Index].Value);
                }
                // Overwrites any existing file and writes it as UTF-8 without a byte order mark.
                File.WriteAllText(saveFileDialog.FileName, csv.ToString());
            }
        }
    }
}
