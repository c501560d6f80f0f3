/*
 * Dialog that finds SQL Server instances in the background and lets the user choose one. Load
 * forces the window handle to exist, disables the controls and starts a worker thread that calls
 * DBSettings.enumInstances. On success the worker stores the list in the shared instances field
 * and posts updateInstances back to the UI thread with BeginInvoke. There the list is filled and
 * OK is enabled. Clicking OK copies the selected name into the public instance field for the
 * caller to read once the dialog closes.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace MonitorSettings
{
    public class SQLInstances : Form
    {
        /// <summary>
        /// Worker running the enumeration; it is set to null after a cancel or before a fresh
        /// start.
        /// </summary>
        private Thread enumThread;

        private DBSettings dbSettings;

        private IContainer components;

        private Label ServerLabel;

        /// <summary>
        /// Written on the worker thread and read on the UI thread; the BeginInvoke call comes only
        /// after the assignment, so updateInstances sees the finished list.
        /// </summary>
        private StringCollection instances;

        private Button ServersCancelButton;

        private Button OKButton;

        /// <summary>
        /// Stays empty unless OK was clicked.
        /// </summary>
        public string instance;

        private ListBox ServersListBox;

        private Label label1;

        /// <summary>
        /// The placeholder rows stay visible until updateInstances clears the list.
        /// </summary>
        public SQLInstances()
        {
            InitializeComponent();
            instance = "";
            dbSettings = new DBSettings();
            ServersListBox.Items.Add("Retrieving data...");
            ServersListBox.Items.Add("Please wait...");
            Update();
        }

        /// <summary>
        /// Interrupt takes effect only if the worker is blocked in a wait, sleep or join, or later
        /// blocks. The reference is dropped either way, so a new thread can be started later.
        /// </summary>
        private void StopEnumerateThread()
        {
            if (enumThread != null)
            {
                enumThread.Interrupt();
                enumThread = null;
            }
        }

        /// <summary>
        /// Runs on the worker thread. If enumInstances throws, nothing is posted back, so the
        /// placeholder rows remain and the controls stay disabled.
        /// </summary>
        private void StartEnumerateThread()
        {
            MethodInvoker method = null;
            try
            {
                method = updateInstances;
                instances = dbSettings.enumInstances();
                BeginInvoke(method);
            }
            catch (Exception e)
            {
                Log.Instance().Write(e);
                instances = null;
            }
        }

        /// <summary>
        /// Runs on the UI thread through BeginInvoke, so touching the controls here is allowed.
        /// </summary>
        private void updateInstances()
        {
            ServersListBox.Items.Clear();
            if (instances != null)
            {
                for (int index = 0; index < instances.Count; ++index)
                    ServersListBox.Items.Add(instances[index].ToString());
                // The list box is Sorted, so index 0 is the alphabetically first instance, not the
                // first one returned.
                if (instances.Count > 0)
                {
                    OKButton.Enabled = true;
                    ServersListBox.SelectedIndex = 0;
                }
                else
                    OKButton.Enabled = false;
                ServersListBox.Enabled = true;
                ServersListBox.Focus();
            }
        }

        /// <summary>
        /// OK is enabled only after updateInstances has selected an entry. The button's
        /// DialogResult of OK then closes the dialog.
        /// </summary>
        private void OKButton_Click(object sender, EventArgs e) => instance = ServersListBox.Items[ServersListBox.SelectedIndex].ToString();

        private void ServersCancelButton_Click(object sender, EventArgs e)
        {
            StopEnumerateThread();
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Reading Handle creates the window handle before the worker starts, because BeginInvoke
        /// on the worker needs an existing handle. Update repaints the disabled controls right
        /// away.
        /// </summary>
        private void SQLInstances_Load(object sender, EventArgs e)
        {
            IntPtr handle = Handle;
            OKButton.Enabled = false;
            ServersListBox.Enabled = false;
            Update();
            StopEnumerateThread();
            instances = null;
            enumThread = new Thread(StartEnumerateThread);
            enumThread.Start();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The OK and Cancel buttons carry DialogResult values, so clicking either one closes the
        /// dialog; the Load handler is wired here.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SQLInstances));
            ServerLabel = new Label();
            ServersCancelButton = new Button();
            OKButton = new Button();
            ServersListBox = new ListBox();
            label1 = new Label();
            SuspendLayout();
            ServerLabel.AutoSize = true;
            ServerLabel.BackColor = Color.Transparent;
            ServerLabel.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 204);
            ServerLabel.Location = new Point(18, 41);
            ServerLabel.Name = "ServerLabel";
            ServerLabel.Size = new Size(94, 13);
            ServerLabel.TabIndex = 1;
            ServerLabel.Text = "Active Servers:";
            ServersCancelButton.BackColor = SystemColors.Control;
            ServersCancelButton.DialogResult = DialogResult.Cancel;
            ServersCancelButton.Location = new Point(211, 275);
            ServersCancelButton.Name = "ServersCancelButton";
            ServersCancelButton.Size = new Size(75, 23);
            ServersCancelButton.TabIndex = 2;
            ServersCancelButton.Text = "&Cancel";
            ServersCancelButton.UseVisualStyleBackColor = false;
            ServersCancelButton.Click += ServersCancelButton_Click;
            OKButton.BackColor = SystemColors.Control;
            OKButton.DialogResult = DialogResult.OK;
            OKButton.Location = new Point(130, 275);
            OKButton.Name = "OKButton";
            OKButton.Size = new Size(75, 23);
            OKButton.TabIndex = 1;
            OKButton.Text = "&OK";
            OKButton.UseVisualStyleBackColor = false;
            OKButton.Click += OKButton_Click;
            ServersListBox.FormattingEnabled = true;
            ServersListBox.Location = new Point(21, 57);
            ServersListBox.Name = "ServersListBox";
            ServersListBox.Size = new Size(265, 212);
            ServersListBox.Sorted = true;
            ServersListBox.TabIndex = 0;
            label1.AutoSize = true;
            label1.BackColor = Color.Transparent;
            label1.Location = new Point(18, 9);
            label1.Name = "label1";
            label1.Size = new Size(242, 26);
            label1.TabIndex = 5;
            label1.Text = "The following SQL servers are currently active on \r\n the network.";
            AcceptButton = OKButton;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            BackgroundImage = Properties.Resources.background;
            BackgroundImageLayout = ImageLayout.Stretch;
            CancelButton = ServersCancelButton;
            ClientSize = new Size(308, 309);
            Controls.Add(label1);
            Controls.Add(ServersListBox);
            Controls.Add(OKButton);
            Controls.Add(ServersCancelButton);
            Controls.Add(ServerLabel);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SQLInstances";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Select SQL Server";
            Load += SQLInstances_Load;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
