/*
 * Drives the main window end to end against a fresh copy of the sample domain. Each test logs in
 * through a queued answer, picks a unit in the tree, marks rows in the user list and presses
 * buttons or menu items. It then checks both the list and the user records read back from the
 * domain file. Dialogs are never handled inline: their answers are queued beforehand and consumed
 * in order by the base class timer, so each queue must match the order in which the windows
 * appear.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UserAccountsManager.Tests
{
    /// <summary>
    /// Tests run one at a time because they share the process-wide GAPPS_DOMAIN_FILE variable and
    /// Application.OpenForms.
    /// </summary>
    public class OknoGlavnoTesti : Pomocnik
    {
        private OknoGlavno okno;
        /// <summary>
        /// Set when the status text changes on a thread other than the one that built the window;
        /// the |= keeps it true for the rest of the test.
        /// </summary>
        private bool statusIzOzadja;

        /* Odpre glavno okno in se prijavi kot skrbnik vzorčne domene */
        private void Zacni()
        {
            // The login answer is queued before the window exists because the login dialog appears
            // once the main window is shown, and only the head of the queue is matched.
            Odgovori("OknoLogin", o => Prijava(o, "Skrbnik123"));
            okno = new OknoGlavno();
            Thread nit = Thread.CurrentThread;
            Polje<ToolStripStatusLabel>(okno, "statusText").TextChanged += (s, e) => statusIzOzadja |= Thread.CurrentThread != nit;
            okno.Show();
            // Ready means the tree has a root node and the fill worker has finished; Cakaj also
            // waits until the login answer has been used.
            Cakaj(() => Drevo.Nodes.Count > 0 && !Polje<BackgroundWorker>(okno, "processFillUsers").IsBusy);
        }

        /// <summary>
        /// Controls are fetched by field name on every access, so they follow the current window.
        /// </summary>
        private TreeView Drevo { get { return Polje<TreeView>(okno, "treeViewUporabniki"); } }
        private ListView Seznam { get { return Polje<ListView>(okno, "listView1"); } }

        private void CakajSeznam()
        {
            // Waits for both the fill and move workers to go idle before checking the thread flag.
            Cakaj(() => !Polje<BackgroundWorker>(okno, "processFillUsers").IsBusy && !Polje<BackgroundWorker>(okno, "processMoveUsers").IsBusy);
            Assert.False(statusIzOzadja, "Vrstica stanja spremenjena iz opravila v ozadju");
        }

        /* Izbira enote v drevesu; s podrobnostmi ali brez */
        private void Enota(string pot, bool podrobnosti)
        {
            Polje<CheckBox>(okno, "checkBoxPodrobnosti").Checked = podrobnosti;
            // Nodes are keyed by unit path, e.g. "/Ucenci/1a"; Find searches every level, and [0]
            // throws if the path is missing.
            Drevo.SelectedNode = Drevo.Nodes.Find(pot, true)[0];
            CakajSeznam();
        }

        private void Oznaci(params string[] imena)
        {
            foreach (ListViewItem item in Seznam.Items)
                item.Checked = imena.Contains(item.SubItems[1].Text.Split('@')[0]);
        }

        [Fact]
        public void ZagonPokazePrijavoNadGlavnimOknom()
        {
            bool glavnoOkno = false;
            Odgovori("OknoLogin", o =>
            {
                // Evaluated while the login dialog is up, proving the titled main window is
                // already visible beneath it.
                glavnoOkno = Application.OpenForms.OfType<OknoGlavno>().Any(f => f.Visible && f.Text == "User Accounts Manager");
                Klikni(o, "buttonPreklici");
            });
            // Main is non-public and takes no arguments; it runs synchronously, so the login
            // answer fires inside its message loop.
            typeof(OknoGlavno).Assembly.GetType("UserAccountsManager.Program")
                .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            Assert.True(glavnoOkno);
            Assert.DoesNotContain(Application.OpenForms.OfType<OknoGlavno>(), f => f.Visible);
        }

        [Fact]
        public void NapacnoGesloPokazeNapakoInZnovaPrijavo()
        {
            // Answers are consumed in order: the wrong login, the error box, then the correct
            // login queued by Zacni.
            Odgovori("OknoLogin", o => Prijava(o, "narobe"));
            Odgovori("MessageBoxForm", o => o.Close());
            Zacni();
            Assert.Equal("sola.example", Drevo.Nodes[0].Text);
        }

        [Fact]
        public void DrevoPokazeDomenoInEnote()
        {
            Zacni();
            TreeNode koren = Drevo.Nodes[0];
            Assert.Equal("sola.example", koren.Text);
            // Ucitelji before Ucenci is not alphabetical, so a sorted tree would fail this check.
            Assert.Equal(new[] { "Ucitelji", "Ucenci" }, koren.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal("1a", koren.Nodes["/Ucenci"].Nodes[0].Text);
        }

        [Fact]
        public void EnotaPokazeSvojeUporabnikeZPodrobnostmiAliBrez()
        {
            Zacni();
            Enota("/Ucenci/1a", false);
            Assert.Equal(new[] { "luka.krajnc", "nina.potocnik" }, Seznam.Items.Cast<ListViewItem>().Select(i => i.Text));
            Enota("/Ucenci", true);
            // With details, each row has five columns: name, address, status, an empty column and
            // the unit path.
            Assert.Equal(new[] { "Janez Horvat", "janez.horvat@sola.example", "Aktiven", "", "/Ucenci" },
                Seznam.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
            Assert.Equal(new[] { "Petra Zupan", "Suspendiran" }, new[] { Seznam.Items[1].Text, Seznam.Items[1].SubItems[2].Text });
            // The suspended row uses image index 2.
            Assert.Equal(2, Seznam.Items[1].ImageIndex);
        }

        [Fact]
        public void IzberiVseInIzbiraOznacitaVrstice()
        {
            Zacni();
            Enota("/Ucenci", false);
            CheckBox vse = Polje<CheckBox>(okno, "checkBoxIzberiVse");
            // Checking select-all marks both rows of /Ucenci, and unchecking clears them.
            vse.Checked = true;
            Assert.Equal(2, Seznam.CheckedItems.Count);
            vse.Checked = false;
            Assert.Empty(Seznam.CheckedItems);
            // Selecting a row on its own must make it the only checked row.
            Seznam.Items[1].Selected = true;
            Assert.Equal(new[] { Seznam.Items[1] }, Seznam.CheckedItems.Cast<ListViewItem>());
        }

        [Fact]
        public void AktivirajObnoviOznaceneSuspendirane()
        {
            Zacni();
            Enota("/Ucenci", true);
            // Janez is already active and Petra suspended; activation turns Petra's record to
            // false and updates her row in place.
            Oznaci("janez.horvat", "petra.zupan");
            Klikni(okno, "buttonActivate");
            CakajSeznam();
            Assert.Equal("false", (string)Uporabnik("petra.zupan").Attribute("suspended"));
            Assert.Equal("Aktiven", Seznam.Items[1].SubItems[2].Text);
            /* Brez podrobnosti stanje ni znano, aktivira se vsak označeni */
            Enota("/Ucenci/1a", false);
            Oznaci("nina.potocnik");
            Klikni(okno, "buttonActivate");
            CakajSeznam();
            Assert.Equal("false", (string)Uporabnik("nina.potocnik").Attribute("suspended"));
        }

        [Fact]
        public void SuspendirajIzMenijaSuspendiraOznacene()
        {
            Zacni();
            Enota("/Ucenci", true);
            Oznaci("janez.horvat");
            Klikni(okno, "suspendirajToolStripMenuItem");
            CakajSeznam();
            Assert.Equal("true", (string)Uporabnik("janez.horvat").Attribute("suspended"));
            Assert.Equal("Suspendiran", Seznam.Items[0].SubItems[2].Text);
        }

        [Fact]
        public void PremakniPremakneDvaUporabnika()
        {
            Zacni();
            Enota("/Ucenci/1a", false);
            Oznaci("luka.krajnc", "nina.potocnik");
            Odgovori("OknoPremakni", o => Klikni(o, "buttonPreklici"));
            Klikni(okno, "buttonPremakni");
            // Cancel leaves the records unchanged; Cakaj(() => true) only waits for the queued
            // answer to be used.
            Cakaj(() => true);
            Assert.Equal("/Ucenci/1a", (string)Uporabnik("luka.krajnc").Attribute("orgUnitPath"));
            Odgovori("OknoPremakni", o =>
            {
                ((OknoPremakni)o).comboBoxSkupina.SelectedItem = "Ucitelji";
                Klikni(o, "buttonOK");
            });
            Klikni(okno, "buttonPremakni");
            CakajSeznam();
            // Both users of 1a moved out, so its list reloads empty.
            Assert.Empty(Seznam.Items);
            Assert.Equal("/Ucitelji", (string)Uporabnik("luka.krajnc").Attribute("orgUnitPath"));
            Assert.Equal("/Ucitelji", (string)Uporabnik("nina.potocnik").Attribute("orgUnitPath"));
            Enota("/Ucitelji", false);
            // Ucitelji now holds its two earlier users plus the moved ones, expected in
            // alphabetical order.
            Assert.Equal(new[] { "ana.novak", "luka.krajnc", "marjeta.kovac", "nina.potocnik" }, Seznam.Items.Cast<ListViewItem>().Select(i => i.Text));
        }

        [Fact]
        public void NovoGesloNastaviGeslaOznacenim()
        {
            Zacni();
            Enota("/Ucitelji", false);
            Oznaci("ana.novak", "marjeta.kovac");
            string[] gesla = null;
            Odgovori("OknoGesla", o =>
            {
                // Generated passwords are read from the fourth column before Nastavi applies them.
                gesla = ((OknoGesla)o).listViewUporabniki.Items.Cast<ListViewItem>().Select(i => i.SubItems[3].Text).ToArray();
                Klikni(o, "buttonNastavi");
                Klikni(o, "buttonZapri");
            });
            // The message box is matched only after OknoGesla's answer is dequeued, so it must
            // follow that dialog in the queue.
            Odgovori("MessageBoxForm", o => o.Close());
            Klikni(okno, "buttonNovoGeslo");
            Cakaj(() => true);
            // Each password has eight characters: the capitalised name cut to at most four
            // letters, then digits. So "ana" gives "Ana" and five digits, and "marjeta" gives
            // "Marj" and four.
            Assert.Matches("^Ana[0-9]{5}$", gesla[0]);
            Assert.Matches("^Marj[0-9]{4}$", gesla[1]);
            Assert.Equal(gesla[0], (string)Uporabnik("ana.novak").Attribute("password"));
            Assert.Equal(gesla[1], (string)Uporabnik("marjeta.kovac").Attribute("password"));
            // An unmarked user keeps the password stored in the sample domain.
            Assert.Equal("Jane1234", (string)Uporabnik("janez.horvat").Attribute("password"));
        }

        [Fact]
        public void VnosUporabnikovShraniCsv()
        {
            Zacni();
            // A fresh Guid name keeps the file from clashing with any other file in the temp
            // folder.
            string csv = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
            Odgovori("OknoVnosUporabnikov", o =>
            {
                DataGridView mreza = Polje<DataGridView>(o, "dataGridViewUporabniki");
                mreza.Rows.Add(2);
                mreza.Rows[0].Cells[0].Value = "Miha"; mreza.Rows[0].Cells[1].Value = "Bizjak"; mreza.Rows[0].Cells[2].Value = "Miha1234";
                mreza.Rows[1].Cells[0].Value = "Eva"; mreza.Rows[1].Cells[1].Value = "Kos"; mreza.Rows[1].Cells[2].Value = "Eva12345";
                // Shrani opens DialogForm modally inside this answer; the timer keeps ticking in
                // that nested loop, so the next queued answer closes it before Zapri runs.
                Klikni(o, "buttonShrani");
                Klikni(o, "buttonZapri");
            });
            Odgovori("DialogForm", o =>
            {
                // The exact type check skips ComboBox subclasses, and the last plain one receives
                // the path.
                o.Controls.OfType<ComboBox>().Last(c => c.GetType() == typeof(ComboBox)).Text = csv;
                o.Controls.OfType<Button>().Single(b => b.Text == "Save").PerformClick();
            });
            Klikni(okno, "vnosUporabnikovToolStripMenuItem");
            Cakaj(() => true);
            Assert.Equal(new[] { "email address,first name,last name,password", "miha.bizjak@sola.example,Miha,Bizjak,Miha1234",
                "eva.kos@sola.example,Eva,Kos,Eva12345" }, File.ReadAllLines(csv));
        }

        [Fact]
        public void VizitkaPokazeImeInRazlicico()
        {
            Zacni();
            string besedilo = null;
            Odgovori("About", o =>
            {
                // Texts of all top-level controls are joined with spaces, so the name and version
                // may come from separate labels.
                besedilo = String.Join(" ", o.Controls.Cast<Control>().Select(c => c.Text));
                Klikni(o, "buttonOK");
            });
            Klikni(okno, "vizitkaToolStripMenuItem");
            Cakaj(() => true);
            Assert.Contains("UserAccountsManager Različica 1.0.0", besedilo);
        }

        [Fact]
        public void IzhodZapreProgram()
        {
            Zacni();
            Klikni(okno, "izhodToolStripMenuItem");
            // Passes only once exit has disposed the main window.
            Cakaj(() => okno.IsDisposed);
        }
    }
}
