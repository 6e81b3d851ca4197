/*
 * Signs in to a Google Apps domain, shows its organization units as a tree and the users of the
 * selected unit as a checked list, and lets the operator act on the checked users. When the window
 * is shown, Connect repeats the login dialog until the service objects and customer ID are set,
 * then builds the tree. Those objects are used by every later call. Choosing a node loads its
 * users on a background worker, and naslednjaPot holds the most recent request made while a load
 * is running. Activate, suspend, move and new-password actions read each checked row's address
 * column and its Tag, then reload the list.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Security.Cryptography;
using Google.GData.Client;
using Google.GData.Apps;
using Google.GData.Extensions.Apps;

namespace UserAccountsManager
{
    public class OknoGlavno : Form
    {
        private System.ComponentModel.IContainer components = null;
        private TreeView treeViewUporabniki;
        private ImageList imageList1;
        private ListView listView1;
        private ColumnHeader columnPolnoIme;
        private ColumnHeader columnEmail;
        private ColumnHeader columnStatus;
        private CheckBox checkBoxIzberiVse;
        private Button buttonActivate;
        private Button buttonSuspend;
        private Button buttonPremakni;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel statusText;
        private BackgroundWorker processConnect;
        private BackgroundWorker processFillUsers;
        private BackgroundWorker processMoveUsers;
        private ColumnHeader columnDatumZadnjePrijave;
        private CheckBox checkBoxPodrobnosti;
        private Button buttonNovoGeslo;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem uporabnikiToolStripMenuItem;
        private ToolStripMenuItem vnosUporabnikovToolStripMenuItem;
        private ToolStripMenuItem pomočToolStripMenuItem;
        private ToolStripMenuItem vizitkaToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem aktivirajToolStripMenuItem;
        private ToolStripMenuItem suspendirajToolStripMenuItem;
        private ToolStripMenuItem premakniToolStripMenuItem;
        private ToolStripMenuItem programToolStripMenuItem;
        private ToolStripMenuItem izhodToolStripMenuItem;
        private ColumnHeader columnSkupina;

        /// <summary>
        /// The one login dialog, kept for the whole session; its Domain also labels the tree root
        /// and is passed to the child dialogs.
        /// </summary>
        OknoLogin login = new OknoLogin();
        /// <summary>
        /// Set by Connect; RestoreUser, SuspendUser and RetrieveUser go through it, and it is
        /// handed to the password dialog.
        /// </summary>
        AppsService service;
        /// <summary>
        /// Customer ID that every organization call needs; it is read from the sign-in result.
        /// </summary>
        string customerId;
        OrganizationService organization;
        /// <summary>
        /// Kept after the tree is built because the move dialog lists units in this feed's order,
        /// and the move worker indexes the feed by the combo box's SelectedIndex.
        /// </summary>
        AppsExtendedFeed organizationUnits;
        AppsExtendedFeed organizationUsers;
        /// <summary>
        /// Unit path requested while a user load was still running; it is started when that load
        /// completes, then cleared.
        /// </summary>
        string naslednjaPot;

        /// <summary>
        /// The status label is emptied so the placeholder text set in InitializeComponent is not
        /// shown before connecting.
        /// </summary>
        public OknoGlavno()
        {
            InitializeComponent();

            statusText.Text = "";
        }

        /// <summary>
        /// components owns imageList1, so disposing it also releases the images.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and wires all controls. imageList1 keys 0, 1 and 2 are the image indexes the user
        /// rows use, with 2 marking a suspended user.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OknoGlavno));
            this.treeViewUporabniki = new TreeView();
            this.imageList1 = new ImageList(this.components);
            this.listView1 = new ListView();
            this.columnPolnoIme = new ColumnHeader();
            this.columnEmail = new ColumnHeader();
            this.columnStatus = new ColumnHeader();
            this.columnDatumZadnjePrijave = new ColumnHeader();
            this.columnSkupina = new ColumnHeader();
            this.checkBoxIzberiVse = new CheckBox();
            this.buttonActivate = new Button();
            this.buttonSuspend = new Button();
            this.buttonPremakni = new Button();
            this.statusStrip = new StatusStrip();
            this.statusText = new ToolStripStatusLabel();
            this.processConnect = new BackgroundWorker();
            this.processFillUsers = new BackgroundWorker();
            this.processMoveUsers = new BackgroundWorker();
            this.checkBoxPodrobnosti = new CheckBox();
            this.buttonNovoGeslo = new Button();
            this.menuStrip1 = new MenuStrip();
            this.programToolStripMenuItem = new ToolStripMenuItem();
            this.izhodToolStripMenuItem = new ToolStripMenuItem();
            this.uporabnikiToolStripMenuItem = new ToolStripMenuItem();
            this.vnosUporabnikovToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.aktivirajToolStripMenuItem = new ToolStripMenuItem();
            this.suspendirajToolStripMenuItem = new ToolStripMenuItem();
            this.premakniToolStripMenuItem = new ToolStripMenuItem();
            this.pomočToolStripMenuItem = new ToolStripMenuItem();
            this.vizitkaToolStripMenuItem = new ToolStripMenuItem();
            this.statusStrip.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeViewUporabniki
            // 
            this.treeViewUporabniki.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left));
            this.treeViewUporabniki.ImageIndex = 0;
            this.treeViewUporabniki.ImageList = this.imageList1;
            this.treeViewUporabniki.Location = new System.Drawing.Point(12, 27);
            this.treeViewUporabniki.Name = "treeViewUporabniki";
            this.treeViewUporabniki.SelectedImageIndex = 1;
            this.treeViewUporabniki.Size = new System.Drawing.Size(244, 513);
            this.treeViewUporabniki.StateImageList = this.imageList1;
            this.treeViewUporabniki.TabIndex = 0;
            this.treeViewUporabniki.AfterSelect += new TreeViewEventHandler(this.treeViewUporabniki_AfterSelect);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "group");
            this.imageList1.Images.SetKeyName(1, "user");
            this.imageList1.Images.SetKeyName(2, "suspended");
            // 
            // listView1
            // 
            this.listView1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
            this.listView1.CheckBoxes = true;
            this.listView1.Columns.AddRange(new ColumnHeader[] {
                this.columnPolnoIme,
                this.columnEmail,
                this.columnStatus,
                this.columnDatumZadnjePrijave,
                this.columnSkupina});
            this.listView1.Location = new System.Drawing.Point(262, 56);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(903, 484);
            this.listView1.SmallImageList = this.imageList1;
            this.listView1.Sorting = SortOrder.Ascending;
            this.listView1.TabIndex = 1;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = View.Details;
            this.listView1.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(this.listView1_ItemSelectionChanged);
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
            // columnStatus
            // 
            this.columnStatus.Text = "Status";
            this.columnStatus.Width = 140;
            // 
            // columnDatumZadnjePrijave
            // 
            this.columnDatumZadnjePrijave.Text = "Datum zadnje prijave";
            this.columnDatumZadnjePrijave.Width = 182;
            // 
            // columnSkupina
            // 
            this.columnSkupina.Text = "Skupina";
            this.columnSkupina.Width = 120;
            // 
            // checkBoxIzberiVse
            // 
            this.checkBoxIzberiVse.AutoSize = true;
            this.checkBoxIzberiVse.Location = new System.Drawing.Point(268, 31);
            this.checkBoxIzberiVse.Name = "checkBoxIzberiVse";
            this.checkBoxIzberiVse.Size = new System.Drawing.Size(71, 17);
            this.checkBoxIzberiVse.TabIndex = 2;
            this.checkBoxIzberiVse.Text = "Izberi vse";
            this.checkBoxIzberiVse.UseVisualStyleBackColor = true;
            this.checkBoxIzberiVse.CheckedChanged += new EventHandler(this.checkBoxIzberiVse_CheckedChanged);
            // 
            // buttonActivate
            // 
            this.buttonActivate.Location = new System.Drawing.Point(345, 27);
            this.buttonActivate.Name = "buttonActivate";
            this.buttonActivate.Size = new System.Drawing.Size(75, 23);
            this.buttonActivate.TabIndex = 3;
            this.buttonActivate.Text = "Aktiviraj";
            this.buttonActivate.UseVisualStyleBackColor = true;
            this.buttonActivate.Click += new EventHandler(this.buttonActivate_Click);
            // 
            // buttonSuspend
            // 
            this.buttonSuspend.Location = new System.Drawing.Point(426, 27);
            this.buttonSuspend.Name = "buttonSuspend";
            this.buttonSuspend.Size = new System.Drawing.Size(75, 23);
            this.buttonSuspend.TabIndex = 4;
            this.buttonSuspend.Text = "Suspendiraj";
            this.buttonSuspend.UseVisualStyleBackColor = true;
            this.buttonSuspend.Click += new EventHandler(this.buttonSuspend_Click);
            // 
            // buttonPremakni
            // 
            this.buttonPremakni.Location = new System.Drawing.Point(507, 27);
            this.buttonPremakni.Name = "buttonPremakni";
            this.buttonPremakni.Size = new System.Drawing.Size(75, 23);
            this.buttonPremakni.TabIndex = 5;
            this.buttonPremakni.Text = "Premakni";
            this.buttonPremakni.UseVisualStyleBackColor = true;
            this.buttonPremakni.Click += new EventHandler(this.buttonPremakni_Click);
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new ToolStripItem[] {
                this.statusText});
            this.statusStrip.Location = new System.Drawing.Point(0, 557);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(1177, 22);
            this.statusStrip.TabIndex = 7;
            this.statusStrip.Text = "statusStrip";
            // 
            // statusText
            // 
            this.statusText.Name = "statusText";
            this.statusText.Size = new System.Drawing.Size(60, 17);
            this.statusText.Text = "statusText";
            // 
            // processConnect
            // 
            this.processConnect.WorkerReportsProgress = true;
            this.processConnect.WorkerSupportsCancellation = true;
            this.processConnect.DoWork += new DoWorkEventHandler(this.processConnect_DoWork);
            this.processConnect.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.processConnect_RunWorkerCompleted);
            // 
            // processFillUsers
            // 
            this.processFillUsers.WorkerReportsProgress = true;
            this.processFillUsers.DoWork += new DoWorkEventHandler(this.processFillUsers_DoWork);
            this.processFillUsers.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.processFillUsers_RunWorkerCompleted);
            // 
            // processMoveUsers
            // 
            this.processMoveUsers.WorkerReportsProgress = true;
            this.processMoveUsers.DoWork += new DoWorkEventHandler(this.processMoveUsers_DoWork);
            this.processMoveUsers.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.processMoveUsers_RunWorkerCompleted);
            // 
            // checkBoxPodrobnosti
            // 
            this.checkBoxPodrobnosti.AutoSize = true;
            this.checkBoxPodrobnosti.Location = new System.Drawing.Point(669, 31);
            this.checkBoxPodrobnosti.Name = "checkBoxPodrobnosti";
            this.checkBoxPodrobnosti.Size = new System.Drawing.Size(115, 17);
            this.checkBoxPodrobnosti.TabIndex = 8;
            this.checkBoxPodrobnosti.Text = "Prikaži podrobnosti";
            this.checkBoxPodrobnosti.UseVisualStyleBackColor = true;
            // 
            // buttonNovoGeslo
            // 
            this.buttonNovoGeslo.Location = new System.Drawing.Point(588, 27);
            this.buttonNovoGeslo.Name = "buttonNovoGeslo";
            this.buttonNovoGeslo.Size = new System.Drawing.Size(75, 23);
            this.buttonNovoGeslo.TabIndex = 9;
            this.buttonNovoGeslo.Text = "Novo geslo";
            this.buttonNovoGeslo.UseVisualStyleBackColor = true;
            this.buttonNovoGeslo.Click += new EventHandler(this.buttonNovoGeslo_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new ToolStripItem[] {
                this.programToolStripMenuItem,
                this.uporabnikiToolStripMenuItem,
                this.pomočToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1177, 24);
            this.menuStrip1.TabIndex = 11;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // programToolStripMenuItem
            // 
            this.programToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.izhodToolStripMenuItem});
            this.programToolStripMenuItem.Name = "programToolStripMenuItem";
            this.programToolStripMenuItem.Size = new System.Drawing.Size(65, 20);
            this.programToolStripMenuItem.Text = "Program";
            // 
            // izhodToolStripMenuItem
            // 
            this.izhodToolStripMenuItem.Name = "izhodToolStripMenuItem";
            this.izhodToolStripMenuItem.Size = new System.Drawing.Size(103, 22);
            this.izhodToolStripMenuItem.Text = "Izhod";
            this.izhodToolStripMenuItem.Click += new EventHandler(this.izhodToolStripMenuItem_Click);
            // 
            // uporabnikiToolStripMenuItem
            // 
            this.uporabnikiToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.vnosUporabnikovToolStripMenuItem,
                this.toolStripSeparator1,
                this.aktivirajToolStripMenuItem,
                this.suspendirajToolStripMenuItem,
                this.premakniToolStripMenuItem});
            this.uporabnikiToolStripMenuItem.Name = "uporabnikiToolStripMenuItem";
            this.uporabnikiToolStripMenuItem.Size = new System.Drawing.Size(77, 20);
            this.uporabnikiToolStripMenuItem.Text = "Uporabniki";
            // 
            // vnosUporabnikovToolStripMenuItem
            // 
            this.vnosUporabnikovToolStripMenuItem.Name = "vnosUporabnikovToolStripMenuItem";
            this.vnosUporabnikovToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
            this.vnosUporabnikovToolStripMenuItem.Text = "Vnos uporabnikov";
            this.vnosUporabnikovToolStripMenuItem.Click += new EventHandler(this.vnosUporabnikovToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(167, 6);
            // 
            // aktivirajToolStripMenuItem
            // 
            this.aktivirajToolStripMenuItem.Name = "aktivirajToolStripMenuItem";
            this.aktivirajToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
            this.aktivirajToolStripMenuItem.Text = "Aktiviraj";
            this.aktivirajToolStripMenuItem.Click += new EventHandler(this.aktivirajToolStripMenuItem_Click);
            // 
            // suspendirajToolStripMenuItem
            // 
            this.suspendirajToolStripMenuItem.Name = "suspendirajToolStripMenuItem";
            this.suspendirajToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
            this.suspendirajToolStripMenuItem.Text = "Suspendiraj";
            this.suspendirajToolStripMenuItem.Click += new EventHandler(this.suspendirajToolStripMenuItem_Click);
            // 
            // premakniToolStripMenuItem
            // 
            this.premakniToolStripMenuItem.Name = "premakniToolStripMenuItem";
            this.premakniToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
            this.premakniToolStripMenuItem.Text = "Premakni";
            this.premakniToolStripMenuItem.Click += new EventHandler(this.premakniToolStripMenuItem_Click);
            // 
            // pomočToolStripMenuItem
            // 
            this.pomočToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.vizitkaToolStripMenuItem});
            this.pomočToolStripMenuItem.Name = "pomočToolStripMenuItem";
            this.pomočToolStripMenuItem.Size = new System.Drawing.Size(57, 20);
            this.pomočToolStripMenuItem.Text = "Pomoč";
            // 
            // vizitkaToolStripMenuItem
            // 
            this.vizitkaToolStripMenuItem.Name = "vizitkaToolStripMenuItem";
            this.vizitkaToolStripMenuItem.Size = new System.Drawing.Size(108, 22);
            this.vizitkaToolStripMenuItem.Text = "Vizitka";
            this.vizitkaToolStripMenuItem.Click += new EventHandler(this.vizitkaToolStripMenuItem_Click);
            // 
            // OknoGlavno
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1177, 579);
            this.Controls.Add(this.buttonNovoGeslo);
            this.Controls.Add(this.checkBoxPodrobnosti);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.buttonPremakni);
            this.Controls.Add(this.buttonSuspend);
            this.Controls.Add(this.buttonActivate);
            this.Controls.Add(this.checkBoxIzberiVse);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.treeViewUporabniki);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "OknoGlavno";
            this.Text = "User Accounts Manager";
            this.Shown += new EventHandler(this.OknoGlavno_Shown);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /* Samodejna povezava z GAM strežnikom takoj, ko je okno prikazano, in
           napolnitev organizacijskih skupin. Če pride do napake pri povezavi,
           se sporočilo o napaki izpiše v pogovorno okno in ponovno pojavi
           pogovorno okno za vnos podatkov za povezavo. */
        private void OknoGlavno_Shown(object sender, EventArgs e)
        {
            Connect();
        }

        /// <summary>
        /// Runs on the UI thread from Shown, so the window stays blocked while it signs in and
        /// reads the units.
        /// </summary>
        private void Connect()
        {
            statusText.Text = "Povezujem...";

            // Each failed attempt clears the session objects and reopens the login dialog; the
            // loop ends when they are set or the dialog is cancelled.
            do
            {
                if (login.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        service = new AppsService(login.Domain, login.Username, login.Password);
                        organization = new OrganizationService(login.Domain, Application.ProductName);
                        organization.setUserCredentials(login.Username, login.Password);
                        // Both service objects must exist before this call, because it needs the
                        // organization client's credentials.
                        customerId = organization.RetrieveCustomerId(login.Domain).Properties[1].Value;
                    }
                    catch (AppsException e1)
                    {
                        // The error code is shown with the message so the operator can tell why
                        // the sign-in was refused.
                        MessageBox.Show(e1.Message + "\r\n" + e1.ErrorCode);
                        service = null;
                        organization = null;
                        customerId = "";
                    }
                    catch (Exception e2)
                    {
                        service = null;
                        organization = null;
                        customerId = "";
                        MessageBox.Show(e2.Message);
                    }
                }
                else
                {
                    // Cancelling the login ends the application, and return stops the unit tree
                    // from being read without a session.
                    Application.Exit();
                    return;
                }
            } while (service == null || organization == null || customerId == null);

            // A failure here is only reported; the window stays open with an empty or partial
            // tree.
            try
            {
                statusText.Text = "Berem organizacijske skupine...";
                FillOrganizationUnits();
                statusText.Text = "Pripravljen";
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

        /* Povezava z GAM strežnikom v ločenem opravilu */
        private void processConnect_DoWork(object sender, DoWorkEventArgs e)
        {
            // Same sign-in steps as Connect, but the dialog comes from the worker argument, and
            // this local login hides the field.
            try
            {
                OknoLogin login = (OknoLogin)e.Argument;
                service = new AppsService(login.Domain, login.Username, login.Password);
                organization = new OrganizationService(login.Domain, Application.ProductName);
                organization.setUserCredentials(login.Username, login.Password);
                customerId = organization.RetrieveCustomerId(login.Domain).Properties[1].Value;
            }
            catch (AppsException e1)
            {
                MessageBox.Show(e1.Message + "\r\n" + e1.ErrorCode);
                service = null;
                organization = null;
                customerId = "";
            }
            catch (Exception e2)
            {
                service = null;
                organization = null;
                customerId = "";
                MessageBox.Show(e2.Message);
            }
        }

        /* Prenos podatkov o vseh organizacijskih skupinah. Če pride med delom
           do napake pri prenosu organizacijskih skupin, se sporočilo o napaki
           izpiše v pogovorno okno */
        private void processConnect_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // RunWorkerCompleted is raised on the UI thread, so the tree can be filled without
            // Invoke.
            try
            {
                statusText.Text = "Berem organizacijske skupine...";
                FillOrganizationUnits();
                statusText.Text = "Pripravljen";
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

        /* Branje drevesa organizacijskih skupin */
        private void FillOrganizationUnits()
        {
            try
            {
                // Old nodes are cleared first so rebuilding does not duplicate the tree.
                treeViewUporabniki.Nodes.Clear();
                TreeNode root = new TreeNode(login.Domain);
                // The root's Name is "/", so selecting the root loads users with the path "/".
                root.Name = "/";
                organizationUnits = organization.RetrieveAllOrganizationUnits(customerId);
                AppsExtendedEntry orgUnit;
                TreeNode node;
                foreach (AtomEntry entry in organizationUnits.Entries)
                {
                    orgUnit = (AppsExtendedEntry)entry;
                    // Node text comes from Properties[2]; node Name comes from Properties[3], and
                    // that Name is both what Find matches for children and the path used when the
                    // node is selected.
                    node = new TreeNode(orgUnit.Properties[2].Value);
                    // The Tag holds the whole entry.
                    node.Tag = orgUnit;
                    node.Name = orgUnit.Properties[3].Value;
                    // A unit is nested under its parent, keyed by Properties[1] and searched at
                    // any depth. A unit whose parent is not yet in the tree is added directly
                    // under the root, so parents must come before their children in the feed.
                    TreeNode[] nadrejene = root.Nodes.Find(orgUnit.Properties[1].Value, true);
                    if (nadrejene.Length > 0)
                    {
                        nadrejene[0].Nodes.Add(node);
                    }
                    else
                    {
                        root.Nodes.Add(node);
                    }
                    
                }
                // The root is attached only after all units are placed, so the TreeView receives
                // the finished tree in one step.
                treeViewUporabniki.Nodes.Add(root);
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

        /* V ločenem opravilu se vsi prebrani uporabniki napolnijo v seznam */
        private void FillOrganizationUsers(string path)
        {
            // While a previous fill is still running, the path is kept and read when that fill
            // completes, so the last selected unit is shown.
            if (processFillUsers.IsBusy)
            {
                naslednjaPot = path;
                return;
            }
            // The path travels as the worker argument and is read back from e.Argument in DoWork.
            processFillUsers.RunWorkerAsync(path);
        }

        private void processFillUsers_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The status text and the list are set through Invoke because this runs on the
                // worker thread and they belong to the UI thread.
                this.Invoke((MethodInvoker)(() => { statusText.Text = "Berem uporabnike..."; }));
                string path = (string)e.Argument;

                // The list is emptied before the request, so rows from the previous unit never mix
                // with the new ones.
                this.Invoke((MethodInvoker)(() => { listView1.Items.Clear(); }));

                // One request fetches every user of the unit; with details on, each row also costs
                // one RetrieveUser call.
                organizationUsers = organization.RetrieveAllOrganizationUsersByOrgUnit(customerId, path);

                UserEntry user;
                AppsExtendedEntry orgUser;
                for (int i = 0; i < organizationUsers.Entries.Count; i++)
                {
                    ListViewItem item = null;
                    user = null;

                    orgUser = (AppsExtendedEntry)organizationUsers.Entries[i];

                    if (checkBoxPodrobnosti.Checked)
                    {
                        // The user is looked up by the part of the address before '@'.
                        user = service.RetrieveUser(orgUser.Properties[0].Value.Split('@')[0]);
                        item = new ListViewItem(user.Name.GivenName + " " + user.Name.FamilyName);
                        item.SubItems.Add(orgUser.Properties[0].Value);
                        if (user.Login.Suspended)
                        {
                            item.SubItems.Add("Suspendiran");
                            // The Tag is set on the address column: true marks active and false
                            // marks suspended. Activation and suspension read it to skip users
                            // already in that state.
                            item.SubItems[1].Tag = false;
                            item.ImageIndex = 2;
                        }
                        else
                        {
                            item.SubItems.Add("Aktiven");
                            item.SubItems[1].Tag = true;
                            item.ImageIndex = 1;
                        }
                        // The last-login column is left empty, and Properties[1] of the entry
                        // fills the group column.
                        item.SubItems.Add("");
                        item.SubItems.Add(orgUser.Properties[1].Value);
                    }
                    else
                    {
                        // Without details, the name column shows the address part before '@' and
                        // the status column stays blank.
                        item = new ListViewItem(orgUser.Properties[0].Value.Split('@')[0]);
                        item.SubItems.Add(orgUser.Properties[0].Value);
                        item.SubItems.Add("");
                        // Without details the suspension state is not fetched, so the rows are left
                        // untagged, and both activation and suspension act on all of them.
                        item.SubItems[1].Tag = null;
                        item.SubItems.Add("");
                    }

                    // Each row is added as soon as it is built, so the list grows while loading.
                    // An exception ends the loop but keeps the rows already added.
                    this.Invoke((MethodInvoker)(() => { listView1.Items.Add(item); }));
                }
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

        /// <summary>
        /// IsBusy is already false when this handler runs, so a queued path starts loading at once
        /// instead of being queued again.
        /// </summary>
        private void processFillUsers_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            statusText.Text = "Pripravljen";
            if (naslednjaPot != null)
            {
                string path = naslednjaPot;
                // The field is cleared before the call so the same path is not loaded again after
                // the next completion.
                naslednjaPot = null;
                FillOrganizationUsers(path);
            }
        }

        /* Ob izbiri organizacijske skupine v drevesu se prikažejo uporabniki iz 
           te skupine */
        private void treeViewUporabniki_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                // The node's Name is the unit path: "/" for the root, Properties[3] for any other
                // unit.
                FillOrganizationUsers(treeViewUporabniki.SelectedNode.Name);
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

        /* Izberi vse uporabnike v seznamu za nadaljnje delo */
        private void checkBoxIzberiVse_CheckedChanged(object sender, EventArgs e)
        {
            // Sets every row's check box; a later change of selection in the list replaces these
            // checks.
            if (checkBoxIzberiVse.Checked)
            {
                foreach (ListViewItem item in listView1.Items)
                {
                    item.Checked = true;
                }
            }
            else
            {
                foreach (ListViewItem item in listView1.Items)
                {
                    item.Checked = false;
                }
            }
        }

        /* Aktivira uporabnike, ki so v seznamu izbrani. Če je med izbranimi že
           tudi kateri od aktivnih uporabnikov, se ta ne aktivira ponovno */
        private void aktivirajUporabnike()
        {
            // Without a selected unit there is nothing to reload afterwards, so nothing is done.
            if (treeViewUporabniki.SelectedNode == null) return;
            foreach (ListViewItem item in listView1.CheckedItems)
            {
                // Rows tagged as active are skipped.
                if (!true.Equals(item.SubItems[1].Tag))
                {
                    // Rows tagged false and untagged rows are restored, one call per user, by the
                    // address part before '@'.
                    service.RestoreUser(item.SubItems[1].Text.Split('@')[0]);
                }
            }
            // Reloading the unit refreshes the status text, icons and Tags; the reload runs on the
            // worker, so the list updates afterwards.
            FillOrganizationUsers(treeViewUporabniki.SelectedNode.Name);
        }

        private void buttonActivate_Click(object sender, EventArgs e)
        {
            aktivirajUporabnike();
        }

        /* Suspendira uporabnike, ki so v seznamu izbrani. Če je med izbranimi že
           tudi kateri od suspendiranih uporabnikov, se ta ne suspendira 
           ponovno */
        private void suspendirajUporabnike()
        {
            if (treeViewUporabniki.SelectedNode == null) return;
            foreach (ListViewItem item in listView1.CheckedItems)
            {
                // Rows tagged as suspended are skipped.
                if (!false.Equals(item.SubItems[1].Tag))
                {
                    // Rows tagged true and untagged rows are suspended, one call per user, by the
                    // address part before '@'.
                    service.SuspendUser(item.SubItems[1].Text.Split('@')[0]);
                }
            }
            FillOrganizationUsers(treeViewUporabniki.SelectedNode.Name);
        }

        private void buttonSuspend_Click(object sender, EventArgs e)
        {
            suspendirajUporabnike();
        }

        /* Ob spremembi izbire v seznamu se označijo natanko izbrani uporabniki,
           vsi ostali pa se odznačijo. */
        private void listView1_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // Check marks follow the selection exactly. For example, selecting rows 0 and 2 of
            // five leaves only those two checked, and any checks made earlier are cleared.
            for (int i = 0; i < listView1.Items.Count; i++)
            {
                if (listView1.SelectedIndices.Contains(i))
                {
                    listView1.Items[i].Checked = true;
                }
                else
                {
                    listView1.Items[i].Checked = false;
                }
            }
        }
        
        /* Pogovorno okno za premikanje uporabnikov in priprava podatkov v
           pogovorno okno. */
        private void premakniUporabnike()
        {
            if (treeViewUporabniki.SelectedNode == null) return;
            OknoPremakni okno = new OknoPremakni();
            // Units are added in feed order, which keeps a combo index equal to the feed index
            // that the move worker uses.
            foreach (AtomEntry entry in organizationUnits.Entries)
            {
                AppsExtendedEntry orgUnit = (AppsExtendedEntry)entry;
                okno.comboBoxSkupina.Items.Add(orgUnit.Properties[2].Value);
            }
            okno.usernames.Clear();
            foreach (ListViewItem item in listView1.CheckedItems)
            {
                // The full address from the second column is passed, not the shorter name.
                okno.usernames.Add(item.SubItems[1].Text);
            }
            okno.label2.Text = treeViewUporabniki.SelectedNode.Text;
            okno.selectedNodeText = treeViewUporabniki.SelectedNode.Text;
            // The current unit's path is passed as the users' old path, and its text is used in
            // the progress message.
            okno.selectedNodePath = treeViewUporabniki.SelectedNode.Name;
            okno.comboBoxSkupina.SelectedIndex = 0;
            if (okno.ShowDialog() == DialogResult.OK)
            {
                // The dialog object itself is the worker argument; after it closes, its list,
                // selection and source unit are read there.
                processMoveUsers.RunWorkerAsync(okno);
            }
        }

        /* Z gumbom za premikanje se izvede pogovorno okno za izbiro ciljne skupine
           in začetek opravila premikanja uporabnikov, če se to potrdi */
        private void buttonPremakni_Click(object sender, EventArgs e)
        {
            premakniUporabnike();
        }

        /* Premikanje uporabnikov je v ločenem opravilu, da se sproti prikazuje
           ocena preostalega časa */
        private void processMoveUsers_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                OknoPremakni okno = (OknoPremakni)e.Argument;
                AppsExtendedEntry orgUnit = (AppsExtendedEntry)
                    organizationUnits.Entries[okno.comboBoxSkupina.SelectedIndex];
                string path = orgUnit.Properties[3].Value;
                int pocetno = okno.usernames.Count;
                string cas = "";
                for (int i = 0; i < pocetno; i++)
                {
                    DateTime pred = DateTime.Now;
                    // statusText is set through Invoke because this runs on the worker thread.
                    this.Invoke((MethodInvoker)(() => { statusText.Text = "Premikam uporabnika " + okno.usernames[i] + " iz " + 
                                      okno.selectedNodeText +
                                      " v " + orgUnit.Properties[2].Value + ". " + cas; }));
                    // Moves run one at a time and in list order. An exception stops the remaining
                    // moves, but users already moved stay in the new unit.
                    organization.UpdateOrganizationUser(customerId, okno.usernames[i], path, okno.selectedNodePath);
                    DateTime poNalogi = DateTime.Now;
                    // The estimate is the duration of the user just moved multiplied by the users
                    // still to move, not counting the one just moved. For example, 3 seconds at
                    // i = 2 of 10 gives 21 seconds. The text is shown with the next user.
                    cas = "Do konca še približno " + ((poNalogi - pred).Seconds * (pocetno - i - 1)).ToString() + " sekund.";
                }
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
        
        /* Po premikanju se seznam uporabnikov osveži */
        private void processMoveUsers_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread; the list shows the source unit again, without the users that
            // were moved.
            statusText.Text = "Pripravljen";
            FillOrganizationUsers(treeViewUporabniki.SelectedNode.Name);
        }

        private void buttonNovoGeslo_Click(object sender, EventArgs e)
        {
            // Builds a proposed password for each checked row and shows them in OknoGesla, which
            // receives the service, the domain and the unit name.
            if (treeViewUporabniki.SelectedNode == null) return;
            RNGCryptoServiceProvider rand = new RNGCryptoServiceProvider();
            byte[] nakljucno = new byte[1];
            OknoGesla okno = new OknoGesla();
            okno.service = service;
            okno.domena = login.Domain;
            okno.organizacijskaEnota = treeViewUporabniki.SelectedNode.Text;
            string uporabniskoIme = "";
            string ime = "";
            string priimek = "";
            string eNaslov = "";
            string geslo = "";
            foreach (ListViewItem item in listView1.CheckedItems)
            {
                eNaslov = item.SubItems[1].Text;
                // The name is split from the address part before '@'. For example, "abc.DEF" gives
                // "Abc" and "Def", and "abcdef" with no dot gives "Abcdef" for both parts.
                uporabniskoIme = eNaslov.Split('@')[0];
                ime = "";
                priimek = "";
                if (uporabniskoIme.Contains('.'))
                {
                    ime = uporabniskoIme.Split('.')[0];
                    priimek = uporabniskoIme.Split('.')[1];
                }
                else
                {
                    ime = uporabniskoIme;
                    priimek = uporabniskoIme;
                }
                ime = Char.ToUpper(ime[0]) + ime.Substring(1).ToLower();
                priimek = Char.ToUpper(priimek[0]) + priimek.Substring(1).ToLower();
                geslo = "";
                // The password starts with at most four letters of the first name and is padded
                // with random digits up to eight characters. For example, "Abcdef" becomes "Abcd"
                // plus four digits, and "Abc" gets five digits.
                if (ime.Length > 4) geslo = ime.Remove(4);
                else geslo = ime;
                while (geslo.Length < 8)
                {
                    rand.GetBytes(nakljucno);
                    // Bytes 250 to 255 are discarded, so each digit 0 to 9 comes from exactly 25
                    // byte values and every digit is equally likely.
                    if (nakljucno[0] < 250) geslo += (nakljucno[0] % 10).ToString();
                }
                okno.listViewUporabniki.
                    Items.Add(ime + " " + priimek).
                    SubItems.AddRange(new String[] { eNaslov, uporabniskoIme, geslo });
            }
            // The dialog is modal; it and the random generator are disposed only after it closes.
            okno.ShowDialog();
            okno.Dispose();
            rand.Dispose();
        }

        private void vizitkaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            About okno = new About();
            okno.ShowDialog();
        }

        private void vnosUporabnikovToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The user-entry dialog gets only the domain; the list is not reloaded afterwards.
            OknoVnosUporabnikov okno = new OknoVnosUporabnikov();
            okno.domena = login.Domain;
            okno.ShowDialog();
        }

        /// <summary>
        /// The menu items call the same methods as the buttons, so both paths follow the same
        /// rules.
        /// </summary>
        private void aktivirajToolStripMenuItem_Click(object sender, EventArgs e)
        {
            aktivirajUporabnike();
        }

        private void suspendirajToolStripMenuItem_Click(object sender, EventArgs e)
        {
            suspendirajUporabnike();
        }

        private void premakniToolStripMenuItem_Click(object sender, EventArgs e)
        {
            premakniUporabnike();
        }

        private void izhodToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Closing the main window ends the application's message loop.
            Close();
        }

    }
}
