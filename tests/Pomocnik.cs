/*
 * Base for UI tests: each instance copies domena.xml to a temp file, points GAPPS_DOMAIN_FILE at
 * it and starts a 50 ms WinForms timer. Tests queue answers by form type name. On each tick, the
 * timer hands the head of the queue to the first visible, unanswered form of that type, which
 * works even inside a modal dialog's own message loop. Cakaj pumps messages until its condition
 * holds and the queue is empty. It wraps and throws an exception stored by a failed answer, and
 * one 15-second deadline from construction bounds the whole test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;

namespace UserAccountsManager.Tests
{
    /* Poganja prava okna kot uporabnik: modalnim oknom odgovarja s časovnikom,
       na opravila v ozadju čaka s črpanjem sporočil. Domena je sveža kopija
       vzorčne domene. */
    public abstract class Pomocnik : IDisposable
    {
        /// <summary>
        /// GetTempFileName already creates the file, which is why the copy must overwrite it.
        /// </summary>
        protected string domena = Path.GetTempFileName();
        private List<KeyValuePair<string, Action<Form>>> odgovori = new List<KeyValuePair<string, Action<Form>>>();
        private HashSet<Form> odgovorjena = new HashSet<Form>();
        private Exception napaka;
        /// <summary>
        /// Set at construction, so the 15 seconds cover the whole test rather than each wait.
        /// </summary>
        private DateTime konec = DateTime.Now.AddSeconds(15);
        private System.Windows.Forms.Timer ura = new System.Windows.Forms.Timer { Interval = 50 };

        protected Pomocnik()
        {
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "domena.xml"), domena, true);
            Environment.SetEnvironmentVariable("GAPPS_DOMAIN_FILE", domena);
            ura.Tick += Preveri;
            ura.Start();
        }

        public void Dispose()
        {
            ura.Dispose();
            // A snapshot is taken because disposing forms changes OpenForms.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
            File.Delete(domena);
        }

        /* Naslednje okno vrste vrsta, ki se prikaže, dobi odgovor */
        protected void Odgovori(string vrsta, Action<Form> odgovor)
        {
            odgovori.Add(new KeyValuePair<string, Action<Form>>(vrsta, odgovor));
        }

        private void Preveri(object sender, EventArgs e)
        {
            List<Form> okna = Application.OpenForms.Cast<Form>().ToList();
            // Hidden forms are forgotten so that a dialog shown again can be answered again.
            odgovorjena.RemoveWhere(f => !f.Visible);
            if (DateTime.Now > konec)
            {
                /* Preteklo: modalna okna se zaprejo, da se test konča z napako */
                napaka = napaka ?? new TimeoutException("Ni odgovora: " + String.Join(", ", okna.Select(f => f.GetType().Name)));
                // Cancelling modal dialogs lets their ShowDialog calls return, so Cakaj can throw.
                foreach (Form f in okna.Where(f => f.Modal)) f.DialogResult = DialogResult.Cancel;
                return;
            }
            Form okno = okna.FirstOrDefault(f => f.Visible && !odgovorjena.Contains(f) && odgovori.Count > 0 && f.GetType().Name == odgovori[0].Key);
            if (okno == null) return;
            odgovorjena.Add(okno);
            Action<Form> odgovor = odgovori[0].Value;
            odgovori.RemoveAt(0);
            // BeginInvoke runs the answer after this tick returns; a dialog it opens pumps its own
            // loop, where later answers still fire.
            okno.BeginInvoke((MethodInvoker)(() =>
            {
                try { odgovor(okno); }
                catch (Exception napaka) { this.napaka = napaka; }
            }));
        }

        /* Črpa sporočila, dokler pogoj ne velja in ni odgovorjeno vsem oknom */
        protected void Cakaj(Func<bool> pogoj)
        {
            while (!(pogoj() && odgovori.Count == 0))
            {
                if (napaka != null) throw new Exception("Odgovor oknu", napaka);
                if (DateTime.Now > konec) throw new TimeoutException("Čakam na: " + String.Join(", ", odgovori.Select(o => o.Key)));
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        protected static T Polje<T>(object o, string ime)
        {
            // Reads a public or private instance field by name; an unknown name makes GetField
            // return null, so the call throws.
            return (T)o.GetType().GetField(ime, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
        }

        protected static void Klikni(object o, string ime)
        {
            object gumb = Polje<object>(o, ime);
            if (gumb is Button) ((Button)gumb).PerformClick();
            else ((ToolStripMenuItem)gumb).PerformClick();
        }

        protected static void Prijava(Form login, string geslo)
        {
            Polje<TextBox>(login, "textBoxDomena").Text = "sola.example";
            Polje<TextBox>(login, "textBoxUporabnik").Text = "admin";
            Polje<TextBox>(login, "textBoxGeslo").Text = geslo;
            Klikni(login, "buttonOK");
        }

        protected XElement Uporabnik(string ime)
        {
            // The file is reloaded on each call so records written by the app are seen; Single
            // throws if the name is absent or repeated.
            return XDocument.Load(domena).Root.Elements("user").Single(u => (string)u.Attribute("userName") == ime);
        }
    }
}
