/*
 * Builds a tabbed settings window in code and fills its Database, Service and License tabs from
 * the registry, the collector service and the licence when it opens. The Database tab keeps the
 * server, database, login and password it works on in fields, together with a connected flag.
 * ConnectDatabase reuses those fields, and SelectDatabase replaces them only after the database
 * has been prepared and registered. The Service and License tabs redraw their labels after every
 * action. The Users tab manages the group that the constructor names, on this computer with empty
 * credentials, and most failures are written to the log and shown in a message box through
 * ShowError.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.DirectoryServices;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace MonitorSettings
{
    /// <summary>
    /// The settings window, a tab for each job: the monitor database (choose, create, upgrade,
    /// register, check), the collector service, the licence and the local group of monitor users.
    /// </summary>
    public class MainForm : Form
    {
        private readonly DBSettings dbSettings = new DBSettings();
        private readonly ServiceSettings serviceSettings;
        private readonly LicenseSettings licenseSettings = new LicenseSettings();
        private readonly DirectoryEntrySettings directorySettings = new DirectoryEntrySettings();

        /// <summary>
        /// The database the window works on: the registered one until another is chosen.
        /// </summary>
        private string server = "", database = "monitor", login = "", password = "";
        /// <summary>
        /// True once dbSettings points at the window's server and database, so ConnectDatabase can
        /// skip reconnecting; while it is true, ShowDatabase no longer replaces the fields with the
        /// registered values.
        /// </summary>
        private bool connected;

        private Label DatabaseLabel, ServiceLabel, LicenseLabel;
        private ComboBox ModeComboBox, LogLevelComboBox;
        private ListView MembersListView;
        private TextBox AccountTextBox, SyncHostTextBox;

        /// <summary>
        /// Order matters here: the log is initialised first so that setup errors can be written,
        /// and the controls exist before the Show methods write into them.
        /// </summary>
        public MainForm()
        {
            Log.Instance().Init();
            InitializeComponent();
            serviceSettings = new ServiceSettings();
            // The group is named before any Users tab button can run, because every
            // directorySettings call there works on this group.
            directorySettings.SetGroup("Cyleno Monitoring", "Users of " + CommonDefinitions.productName);
            ShowDatabase();
            ShowService();
            ShowLicense();
        }

        /// <summary>
        /// The service buttons' lambdas read serviceSettings only when clicked, so it can still be
        /// unassigned while this runs. The combo items are the enum values themselves, so
        /// ShowService selects by value and the change handlers cast SelectedItem back.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
            TabControl tabs = new TabControl();
            tabs.Dock = DockStyle.Fill;

            TabPage page = AddPage(tabs, "Database");
            DatabaseLabel = AddLabel(page, "", 10, 10, 440, 60);
            AddButton(page, "&Select database...", 10, 80, SelectDatabase_Click);
            AddButton(page, "&Check integrity", 150, 80, CheckIntegrity_Click);
            AddButton(page, "&Unregister", 290, 80, Unregister_Click);

            page = AddPage(tabs, "Service");
            ServiceLabel = AddLabel(page, "", 10, 10, 440, 70);
            AddButton(page, "S&tart", 10, 85, (s, e) => ServiceAction(serviceSettings.startService)).Width = 80;
            AddButton(page, "St&op", 95, 85, (s, e) => ServiceAction(serviceSettings.stopService)).Width = 80;
            AddButton(page, "&Pause", 180, 85, (s, e) => ServiceAction(serviceSettings.pauseService)).Width = 80;
            AddButton(page, "&Resume", 265, 85, (s, e) => ServiceAction(serviceSettings.resumeService)).Width = 80;
            AddButton(page, "R&estart", 350, 85, (s, e) => ServiceAction(serviceSettings.restartService)).Width = 80;
            AddButton(page, "&Log on as...", 10, 120, LogonAs_Click);
            AddLabel(page, "Collector mode:", 10, 160, 100, 20);
            ModeComboBox = AddComboBox(page, 120, 157, new object[] { ServiceSettings.CollectorMode.Realtime, ServiceSettings.CollectorMode.Headquarter }, Mode_Changed);
            AddLabel(page, "Log level:", 10, 190, 100, 20);
            LogLevelComboBox = AddComboBox(page, 120, 187, new object[] { ServiceSettings.LogLevel.High, ServiceSettings.LogLevel.Low, ServiceSettings.LogLevel.Off }, LogLevel_Changed);

            page = AddPage(tabs, "License");
            LicenseLabel = AddLabel(page, "", 10, 10, 440, 120);
            AddButton(page, "&Install...", 10, 140, InstallLicense_Click);

            page = AddPage(tabs, "Users");
            MembersListView = new ListView();
            MembersListView.SetBounds(10, 10, 440, 140);
            MembersListView.View = View.Details;
            MembersListView.FullRowSelect = true;
            MembersListView.Columns.Add("Name", 120);
            MembersListView.Columns.Add("Path", 220);
            MembersListView.Columns.Add("Class", 80);
            MembersListView.ListViewItemSorter = new ColumnSorter { Order = SortOrder.Ascending };
            page.Controls.Add(MembersListView);
            AddButton(page, "&Check group", 10, 160, CheckGroup_Click);
            AddButton(page, "&Delete", 150, 160, DeleteMember_Click);
            AddLabel(page, "Account:", 10, 200, 110, 20);
            AccountTextBox = AddTextBox(page, 120, 197);
            AddButton(page, "&Add", 320, 196, AddMember_Click);
            AddLabel(page, "Other host:", 10, 235, 110, 20);
            SyncHostTextBox = AddTextBox(page, 120, 232);
            AddButton(page, "S&ynchronize", 320, 231, Synchronize_Click);

            Controls.Add(tabs);
            ClientSize = new Size(470, 300);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            Icon = (Icon)resources.GetObject("$this.Icon");
            StartPosition = FormStartPosition.CenterScreen;
            Text = CommonDefinitions.appName;
        }

        private static TabPage AddPage(TabControl tabs, string text)
        {
            TabPage page = new TabPage(text);
            tabs.TabPages.Add(page);
            return page;
        }

        private static Label AddLabel(Control parent, string text, int x, int y, int width, int height)
        {
            Label label = new Label();
            label.Text = text;
            label.SetBounds(x, y, width, height);
            parent.Controls.Add(label);
            return label;
        }

        /// <summary>
        /// Every button starts 130 pixels wide, and callers narrow it through the returned button,
        /// as the service row does with 80.
        /// </summary>
        private static Button AddButton(Control parent, string text, int x, int y, EventHandler click)
        {
            Button button = new Button();
            button.Text = text;
            button.SetBounds(x, y, 130, 23);
            button.Click += click;
            parent.Controls.Add(button);
            return button;
        }

        private static TextBox AddTextBox(Control parent, int x, int y)
        {
            TextBox box = new TextBox();
            box.SetBounds(x, y, 190, 20);
            parent.Controls.Add(box);
            return box;
        }

        /// <summary>
        /// SelectionChangeCommitted fires only on a change made by the user, so ShowService can set
        /// SelectedItem without writing the setting straight back to the service.
        /// </summary>
        private static ComboBox AddComboBox(Control parent, int x, int y, object[] items, EventHandler changed)
        {
            ComboBox box = new ComboBox();
            box.DropDownStyle = ComboBoxStyle.DropDownList;
            box.SetBounds(x, y, 150, 21);
            box.Items.AddRange(items);
            box.SelectionChangeCommitted += changed;
            parent.Controls.Add(box);
            return box;
        }

        private static void ShowError(Exception e)
        {
            Log.Instance().Write(e);
            MessageBox.Show(e.Message, CommonDefinitions.appName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private static void ShowMessage(string text)
        {
            MessageBox.Show(text, CommonDefinitions.appName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        #region database

        /// <summary>
        /// The db_config keys that registerDB writes under HKLM, where the collector service reads
        /// them.
        /// </summary>
        private void ShowDatabase()
        {
            string host = null, name = null;
            try
            {
                // A missing key leaves host null, which shows as no registered database, and a
                // read error is only logged.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(DBSettings.REG_MONITOR_KEY_PATH + "db_config"))
                    if (key != null)
                    {
                        host = key.GetValue("host") as string;
                        name = key.GetValue("db_name") as string;
                    }
            }
            catch (Exception e)
            {
                Log.Instance().Write(e);
            }
            // Registered values are adopted only before a connection is made, so a database chosen
            // in this session is not replaced by a later refresh. Login and password never come
            // from the registry and keep their current values.
            if (host != null && !connected)
            {
                server = host;
                database = name;
            }
            DatabaseLabel.Text = host == null ? "No monitor database is registered." : "Monitor database: " + name + " on " + host;
        }

        /// <summary>
        /// Server (with its browse) and database dialogs, Back returning to the server; then the
        /// database is created, upgraded or, when it isn't a monitor database, dropped and created
        /// anew if the user agrees, and registered.
        /// </summary>
        private void SelectDatabase_Click(object sender, EventArgs e)
        {
            // Works on copies, so cancelling either dialog leaves the window's database unchanged.
            string newServer = server, newDatabase = database, newLogin = login, newPassword = password;
            while (true)
            {
                using (ServerConnection connection = new ServerConnection(newServer))
                {
                    if (connection.ShowDialog(this) != DialogResult.OK)
                        return;
                    newServer = connection.ServerTextBox.Text;
                    // With authentication unchecked, the login and password become empty strings.
                    newLogin = connection.AuhtcheckBox.Checked ? connection.LoginTextBox.Text : "";
                    newPassword = connection.AuhtcheckBox.Checked ? connection.PassTextBox.Text : "";
                }
                using (DBList list = new DBList(newServer, newDatabase, newLogin, newPassword))
                {
                    DialogResult result = list.ShowDialog(this);
                    // The chosen name is kept even when the list returns Retry, so the list
                    // reopens on it after the server dialog.
                    if (!string.IsNullOrEmpty(list.dbname))
                        newDatabase = list.dbname;
                    // OK leaves the loop, Retry (Back) shows the server dialog again with the last
                    // server filled in, and any other result abandons the selection.
                    if (result == DialogResult.OK)
                        break;
                    if (result != DialogResult.Retry)
                        return;
                }
            }

            // Cleared before dbSettings is pointed at the new server. If any step below throws or
            // the user declines, the next ConnectDatabase reconnects to the window's previous
            // database rather than the half-set new one.
            connected = false;
            try
            {
                string done;
                dbSettings.connectServer(newServer, newLogin, newPassword);
                dbSettings.setDBName(newDatabase);
                // -1 means a database that is not a monitor database, 0 means none, and a version
                // below CurrentMonitorVersion means an older one. For example, when checkDB
                // returns 0, CreateDB runs and the message reports "created".
                int version = dbSettings.checkDB();
                if (version == -1)
                {
                    if (MessageBox.Show("The database \"" + newDatabase + "\" is not a monitor database. Drop it and create the monitor database in its place?",
                        CommonDefinitions.appName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                        return;
                    dbSettings.DropDB();
                    dbSettings.CreateDB();
                    done = "created";
                }
                else if (version == 0)
                {
                    dbSettings.CreateDB();
                    done = "created";
                }
                else if (version < DBSettings.CurrentMonitorVersion)
                {
                    dbSettings.updateDB();
                    done = "upgraded";
                }
                else
                    done = "up to date";
                // A failed registration is thrown so the fields below keep their old values and
                // ShowError reports the failure.
                if (!dbSettings.registerDB())
                    throw new Exception("The monitor database could not be registered.");
                // The new choice is committed only here, after the database is ready and
                // registered.
                server = newServer;
                database = newDatabase;
                login = newLogin;
                password = newPassword;
                connected = true;
                ShowDatabase();
                ShowMessage("The monitor database \"" + newDatabase + "\" is " + done + " and registered.");
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

        /// <summary>
        /// Connects to the window's database, with the current account unless one was given.
        /// </summary>
        private bool ConnectDatabase()
        {
            // The fields start empty until the registry or a selection supplies a server, so an
            // empty server means nothing to connect to yet.
            if (connected)
                return true;
            if (server.Length == 0)
            {
                ShowMessage("Select the monitor database first.");
                return false;
            }
            try
            {
                dbSettings.connectServer(server, login, password);
                dbSettings.setDBName(database);
                connected = true;
            }
            catch (Exception e)
            {
                ShowError(e);
            }
            return connected;
        }

        private void CheckIntegrity_Click(object sender, EventArgs e)
        {
            if (!ConnectDatabase())
                return;
            try
            {
                if (dbSettings.CheckIntegriry())
                    ShowMessage("The monitor database is complete.");
                else if (MessageBox.Show("Tables or procedures of the monitor database are missing. Repair the database?",
                    CommonDefinitions.appName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    dbSettings.FixIntegrity();
                    // The check runs again after the repair, so the message reports the state that
                    // was actually reached.
                    ShowMessage(dbSettings.CheckIntegriry() ? "The monitor database is repaired." : "The monitor database could not be repaired.");
                }
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

        private void Unregister_Click(object sender, EventArgs e)
        {
            if (!ConnectDatabase())
                return;
            try
            {
                dbSettings.unregisterDB();
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
            // Runs even after a failure, so the label always reflects what the registry holds now.
            ShowDatabase();
        }

        #endregion

        #region service

        /// <summary>
        /// Turns a failure into its message text, so a single failing read shows inside the status
        /// label instead of stopping the others.
        /// </summary>
        private static string Read(Func<string> read)
        {
            try
            {
                return read();
            }
            catch (Exception e)
            {
                Log.Instance().Write(e);
                return e.Message;
            }
        }

        private void ShowService()
        {
            ServiceLabel.Text = "Status: " + Read(serviceSettings.getStatusString) + "\nDescription: " + Read(serviceSettings.getDescription)
                + "\nVersion: " + Read(serviceSettings.getVersion) + "\nLog on as: " + Read(serviceSettings.getLogonAs);
            ModeComboBox.SelectedItem = serviceSettings.getCollectorMode();
            LogLevelComboBox.SelectedItem = serviceSettings.getLogLevel();
        }

        /// <summary>
        /// The outcome is shown by refreshing the status label, not through the returned value.
        /// </summary>
        private void ServiceAction(Func<bool> action)
        {
            Cursor = Cursors.WaitCursor;
            action();
            Cursor = Cursors.Default;
            ShowService();
        }

        private void LogonAs_Click(object sender, EventArgs e)
        {
            // The picker opens on the account the service currently logs on as.
            using (UserPickerForm picker = new UserPickerForm(Read(serviceSettings.getLogonAs), ""))
            {
                if (picker.ShowDialog(this) != DialogResult.OK)
                    return;
                try
                {
                    // Choosing Local System passes an empty account, and a false result is
                    // reported as the service not being installed.
                    if (!serviceSettings.setLogonAs(picker.LocalSystemRadioButton.Checked ? "" : picker.AccountTextBox.Text, picker.PassTextBox.Text))
                        ShowMessage("The collector service is not installed.");
                }
                catch (Exception ex)
                {
                    ShowError(ex);
                }
            }
            ShowService();
        }

        private void Mode_Changed(object sender, EventArgs e)
        {
            try
            {
                serviceSettings.setCollectorMode((ServiceSettings.CollectorMode)ModeComboBox.SelectedItem);
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

        private void LogLevel_Changed(object sender, EventArgs e)
        {
            try
            {
                serviceSettings.setLogLevel((ServiceSettings.LogLevel)LogLevelComboBox.SelectedItem);
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

        #endregion

        #region licence

        private void ShowLicense()
        {
            string statusInfo;
            int status;
            string details = licenseSettings.CheckLicense(out statusInfo, out status);
            // The details are appended after a blank line, and only when there are any.
            LicenseLabel.Text = statusInfo + (details.Length > 0 ? "\n\n" + details : "");
        }

        private void InstallLicense_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                string message;
                bool installed = licenseSettings.installLicense(dialog.FileName, out message);
                MessageBox.Show(message, CommonDefinitions.appName, MessageBoxButtons.OK, installed ? MessageBoxIcon.Information : MessageBoxIcon.Error);
            }
            // Runs only after a file was chosen, because cancelling returns above, so the label
            // reflects the install attempt.
            ShowLicense();
        }

        #endregion

        #region users

        /// <summary>
        /// The group on this computer, created when the user agrees; then its members are listed.
        /// </summary>
        private void CheckGroup_Click(object sender, EventArgs e)
        {
            // Declining the prompt or a failed create returns, leaving the member list as it was.
            if (!directorySettings.checkGroup(Environment.MachineName, "", ""))
            {
                if (MessageBox.Show("The group \"" + directorySettings.GetGroupName() + "\" does not exist on this computer. Create it?",
                    CommonDefinitions.appName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    return;
                if (!directorySettings.createGroup(Environment.MachineName, "", ""))
                    return;
            }
            ListMembers();
        }

        private void ListMembers()
        {
            // Cleared first, so a failure leaves the list empty rather than showing stale members.
            MembersListView.Items.Clear();
            try
            {
                foreach (DictionaryEntry member in directorySettings.getGroupMembers(Environment.MachineName, "", ""))
                {
                    // Each entry maps a member name to an array holding its path and then its
                    // class, which fill the Path and Class columns.
                    string[] details = (string[])member.Value;
                    MembersListView.Items.Add(new ListViewItem(new[] { (string)member.Key, details[0], details[1] }));
                }
            }
            catch (Exception e)
            {
                ShowError(e);
            }
        }

        /// <summary>
        /// The account is typed as DOMAIN\user or user; the group takes its WinNT path.
        /// </summary>
        private void AddMember_Click(object sender, EventArgs e)
        {
            if (AccountTextBox.Text.Length > 0 && directorySettings.addMember(Environment.MachineName, "", "", "WinNT://" + AccountTextBox.Text.Replace('\\', '/')))
                ListMembers();
        }

        private void DeleteMember_Click(object sender, EventArgs e)
        {
            try
            {
                // Members are removed by the Path column (subitem 1), not by their names.
                foreach (ListViewItem item in MembersListView.SelectedItems)
                    directorySettings.deleteMember(Environment.MachineName, "", "", item.SubItems[1].Text);
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
            // Refreshed even after an error, so members removed before the failure disappear from
            // the list.
            ListMembers();
        }

        private void Synchronize_Click(object sender, EventArgs e)
        {
            if (SyncHostTextBox.Text.Length == 0)
                return;
            try
            {
                // The local computer's WinNT entry is the source and the typed host is the target,
                // and the message appears only when the call returns true.
                if (directorySettings.synchronizeMembers(new DirectoryEntry("WinNT://" + Environment.MachineName + ",computer"), SyncHostTextBox.Text))
                    ShowMessage("The group on " + SyncHostTextBox.Text + " now has the members of this computer's group.");
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

        #endregion
    }
}
