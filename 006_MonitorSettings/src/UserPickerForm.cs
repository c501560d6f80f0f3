/*
 * Dialog for choosing a logon identity: either the local system account, or a named account with a
 * password typed twice. The constructor preselects a mode from the given account name and syncs
 * which controls are enabled. Browse fills the account box from the directory object picker. OK
 * closes the dialog only when both password boxes match. The caller reads the public radio button
 * and text boxes after a DialogResult of OK.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MonitorSettings
{
    public class UserPickerForm : Form
    {
        private IContainer components;

        private Label PasswordLabel;

        private Label ConfirmLabel;

        public TextBox AccountTextBox;

        public TextBox PassTextBox;

        private TextBox ConfirmTextBox;

        private Button OkButton;

        private Button CancelButtonUSer;

        private Button BrowseButton;

        private RadioButton ThisAccountRadioButton;

        public RadioButton LocalSystemRadioButton;

        private GroupBox groupBox1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The OK button has no DialogResult of its own, so OkButton_Click decides whether the
        /// dialog closes. Cancel closes the dialog directly.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(UserPickerForm));
            PasswordLabel = new Label();
            ConfirmLabel = new Label();
            AccountTextBox = new TextBox();
            PassTextBox = new TextBox();
            ConfirmTextBox = new TextBox();
            OkButton = new Button();
            CancelButtonUSer = new Button();
            BrowseButton = new Button();
            ThisAccountRadioButton = new RadioButton();
            LocalSystemRadioButton = new RadioButton();
            groupBox1 = new GroupBox();
            groupBox1.SuspendLayout();
            SuspendLayout();
            PasswordLabel.AutoSize = true;
            PasswordLabel.BackColor = Color.Transparent;
            PasswordLabel.Location = new Point(11, 80);
            PasswordLabel.Name = "PasswordLabel";
            PasswordLabel.Size = new Size(56, 13);
            PasswordLabel.TabIndex = 1;
            PasswordLabel.Text = "Password:";
            ConfirmLabel.AutoSize = true;
            ConfirmLabel.BackColor = Color.Transparent;
            ConfirmLabel.Location = new Point(11, 110);
            ConfirmLabel.Name = "ConfirmLabel";
            ConfirmLabel.Size = new Size(93, 13);
            ConfirmLabel.TabIndex = 2;
            ConfirmLabel.Text = "Confirm password:";
            AccountTextBox.Location = new Point(130, 52);
            AccountTextBox.Name = "AccountTextBox";
            AccountTextBox.Size = new Size(132, 20);
            AccountTextBox.TabIndex = 2;
            AccountTextBox.TextChanged += AccountTextBox_TextChanged;
            PassTextBox.Location = new Point(130, 77);
            PassTextBox.Name = "PassTextBox";
            PassTextBox.Size = new Size(132, 20);
            PassTextBox.TabIndex = 4;
            PassTextBox.UseSystemPasswordChar = true;
            ConfirmTextBox.Location = new Point(130, 103);
            ConfirmTextBox.Name = "ConfirmTextBox";
            ConfirmTextBox.Size = new Size(132, 20);
            ConfirmTextBox.TabIndex = 5;
            ConfirmTextBox.UseSystemPasswordChar = true;
            OkButton.BackColor = SystemColors.Control;
            OkButton.Location = new Point(196, 175);
            OkButton.Name = "OkButton";
            OkButton.Size = new Size(75, 23);
            OkButton.TabIndex = 0;
            OkButton.Text = "OK";
            OkButton.UseVisualStyleBackColor = false;
            OkButton.Click += OkButton_Click;
            CancelButtonUSer.BackColor = SystemColors.Control;
            CancelButtonUSer.DialogResult = DialogResult.Cancel;
            CancelButtonUSer.Location = new Point(277, 175);
            CancelButtonUSer.Name = "CancelButtonUSer";
            CancelButtonUSer.Size = new Size(75, 23);
            CancelButtonUSer.TabIndex = 1;
            CancelButtonUSer.Text = "Cancel";
            CancelButtonUSer.UseVisualStyleBackColor = false;
            BrowseButton.BackColor = SystemColors.Control;
            BrowseButton.Location = new Point(268, 52);
            BrowseButton.Name = "BrowseButton";
            BrowseButton.Size = new Size(75, 21);
            BrowseButton.TabIndex = 3;
            BrowseButton.Text = "&Browse...";
            BrowseButton.UseVisualStyleBackColor = false;
            BrowseButton.Click += BrowseButton_Click;
            ThisAccountRadioButton.AutoSize = true;
            ThisAccountRadioButton.BackColor = Color.Transparent;
            ThisAccountRadioButton.Location = new Point(14, 53);
            ThisAccountRadioButton.Name = "ThisAccountRadioButton";
            ThisAccountRadioButton.Size = new Size(87, 17);
            ThisAccountRadioButton.TabIndex = 1;
            ThisAccountRadioButton.TabStop = true;
            ThisAccountRadioButton.Text = "&This account";
            ThisAccountRadioButton.UseVisualStyleBackColor = false;
            ThisAccountRadioButton.CheckedChanged += ThisAccountRadioButton_CheckedChanged;
            LocalSystemRadioButton.AutoSize = true;
            LocalSystemRadioButton.BackColor = Color.Transparent;
            LocalSystemRadioButton.Location = new Point(14, 24);
            LocalSystemRadioButton.Name = "LocalSystemRadioButton";
            LocalSystemRadioButton.Size = new Size(128, 17);
            LocalSystemRadioButton.TabIndex = 0;
            LocalSystemRadioButton.TabStop = true;
            LocalSystemRadioButton.Text = "&Local system account";
            LocalSystemRadioButton.UseVisualStyleBackColor = false;
            groupBox1.BackColor = Color.Transparent;
            groupBox1.BackgroundImageLayout = ImageLayout.Stretch;
            groupBox1.Controls.Add(LocalSystemRadioButton);
            groupBox1.Controls.Add(ThisAccountRadioButton);
            groupBox1.Controls.Add(BrowseButton);
            groupBox1.Controls.Add(ConfirmTextBox);
            groupBox1.Controls.Add(PassTextBox);
            groupBox1.Controls.Add(AccountTextBox);
            groupBox1.Controls.Add(ConfirmLabel);
            groupBox1.Controls.Add(PasswordLabel);
            groupBox1.Location = new Point(9, 12);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(358, 148);
            groupBox1.TabIndex = 11;
            groupBox1.TabStop = false;
            groupBox1.Text = "Logon as:";
            AcceptButton = OkButton;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            BackgroundImage = Properties.Resources.background;
            BackgroundImageLayout = ImageLayout.Stretch;
            CancelButton = CancelButtonUSer;
            ClientSize = new Size(375, 210);
            Controls.Add(groupBox1);
            Controls.Add(CancelButtonUSer);
            Controls.Add(OkButton);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "UserPickerForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Authentication ";
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
        }

        /// <summary>
        /// Only the exact, case-sensitive string LocalSystem selects system mode. The handler is
        /// called by hand because checking LocalSystemRadioButton does not change
        /// ThisAccountRadioButton, so its CheckedChanged would not fire and the account fields
        /// would stay enabled.
        /// </summary>
        public UserPickerForm(string account, string pass)
        {
            InitializeComponent();
            if (account == "LocalSystem")
                LocalSystemRadioButton.Checked = true;
            else
            {
                ThisAccountRadioButton.Checked = true;
                AccountTextBox.Text = account;
            }
            ThisAccountRadioButton_CheckedChanged(null, new System.EventArgs());
        }

        /// <summary>
        /// ShowObjectPicker returns null when nothing was picked; otherwise only the first chosen
        /// object's UPN is used.
        /// </summary>
        private void BrowseButton_Click(object sender, System.EventArgs e)
        {
            ObjectPicker objectPicker = new ObjectPicker();
            ObjectPicker.ADObject[] adObjects = objectPicker.ShowObjectPicker(Handle);
            if (adObjects != null)
                AccountTextBox.Text = adObjects[0].UPN;
        }

        /// <summary>
        /// On a mismatch the dialog stays open so the user can retype; the comparison is exact and
        /// case-sensitive.
        /// </summary>
        private void OkButton_Click(object sender, System.EventArgs e)
        {
            if (PassTextBox.Text != ConfirmTextBox.Text)
            {
                MessageBox.Show("Passwords mismatch.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// One flag drives every account-mode control, so local system mode greys out the account,
        /// password and browse fields together.
        /// </summary>
        private void ThisAccountRadioButton_CheckedChanged(object sender, System.EventArgs e)
        {
            bool check = ThisAccountRadioButton.Checked;
            AccountTextBox.Enabled = check;
            PassTextBox.Enabled = check;
            ConfirmTextBox.Enabled = check;
            ConfirmLabel.Enabled = check;
            BrowseButton.Enabled = check;
            PasswordLabel.Enabled = check;
            ConfirmTextBox.Enabled = check;
        }

        /// <summary>
        /// OK requires a non-empty account name only in account mode.
        /// </summary>
        private void AccountTextBox_TextChanged(object sender, System.EventArgs e)
        {
            if (ThisAccountRadioButton.Checked)
                OkButton.Enabled = AccountTextBox.Text.Length > 0;
        }
    }
}
