/*
 * Provides a modal dialog that asks for a SQL Server name and, optionally, Windows credentials,
 * then connects its own DBSettings when Next is pressed. Next stays disabled until the server box
 * has text, and the credential fields are usable only while the authentication box is checked. The
 * Browse buttons fill the server and logon fields from other pickers. The dialog closes with OK
 * only after connectServer returns; on any error it logs, shows the message and stays open.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using MonitorSettings.Properties;

namespace MonitorSettings
{
	public class ServerConnection : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		public System.Windows.Forms.TextBox ServerTextBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button BrowseServerButton;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button NextButton;
		private System.Windows.Forms.Button ServerCancelButton;
		public System.Windows.Forms.TextBox LoginTextBox;
		public System.Windows.Forms.TextBox PassTextBox;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.GroupBox AuthGroupBox;
		public System.Windows.Forms.CheckBox AuhtcheckBox;
		private System.Windows.Forms.Button BrowseUserButton;
		/// <summary>
		/// Created in the constructor and connected by NextButton_Click.
		/// </summary>
		private DBSettings dbSettings;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServerConnection));
			this.ServerTextBox = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.BrowseServerButton = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.NextButton = new System.Windows.Forms.Button();
			this.ServerCancelButton = new System.Windows.Forms.Button();
			this.LoginTextBox = new System.Windows.Forms.TextBox();
			this.PassTextBox = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.AuthGroupBox = new System.Windows.Forms.GroupBox();
			this.BrowseUserButton = new System.Windows.Forms.Button();
			this.AuhtcheckBox = new System.Windows.Forms.CheckBox();
			this.AuthGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// ServerTextBox
			// 
			this.ServerTextBox.Location = new System.Drawing.Point(89, 57);
			this.ServerTextBox.Name = "ServerTextBox";
			this.ServerTextBox.Size = new System.Drawing.Size(227, 20);
			this.ServerTextBox.TabIndex = 0;
			this.ServerTextBox.TextChanged += new System.EventHandler(this.ServerTextBox_TextChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Location = new System.Drawing.Point(26, 60);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(41, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "Server:";
			// 
			// BrowseServerButton
			// 
			this.BrowseServerButton.BackColor = System.Drawing.SystemColors.Control;
			this.BrowseServerButton.Location = new System.Drawing.Point(331, 54);
			this.BrowseServerButton.Name = "BrowseServerButton";
			this.BrowseServerButton.Size = new System.Drawing.Size(75, 23);
			this.BrowseServerButton.TabIndex = 1;
			this.BrowseServerButton.Text = "B&rowse...";
			this.BrowseServerButton.UseVisualStyleBackColor = false;
			this.BrowseServerButton.Click += new System.EventHandler(this.BrowseServerButton_Click);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.label2.Location = new System.Drawing.Point(21, 10);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(72, 13);
			this.label2.TabIndex = 3;
			this.label2.Text = "SQL Server";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.BackColor = System.Drawing.Color.Transparent;
			this.label3.Location = new System.Drawing.Point(45, 33);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(164, 13);
			this.label3.TabIndex = 4;
			this.label3.Text = "Select an appropriate SQL server";
			// 
			// NextButton
			// 
			this.NextButton.BackColor = System.Drawing.SystemColors.Control;
			this.NextButton.Enabled = false;
			this.NextButton.Location = new System.Drawing.Point(220, 203);
			this.NextButton.Name = "NextButton";
			this.NextButton.Size = new System.Drawing.Size(75, 23);
			this.NextButton.TabIndex = 5;
			this.NextButton.Text = "&Next >";
			this.NextButton.UseVisualStyleBackColor = false;
			this.NextButton.Click += new System.EventHandler(this.NextButton_Click);
			// 
			// ServerCancelButton
			// 
			this.ServerCancelButton.BackColor = System.Drawing.SystemColors.Control;
			this.ServerCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.ServerCancelButton.Location = new System.Drawing.Point(139, 203);
			this.ServerCancelButton.Name = "ServerCancelButton";
			this.ServerCancelButton.Size = new System.Drawing.Size(75, 23);
			this.ServerCancelButton.TabIndex = 4;
			this.ServerCancelButton.Text = "&Cancel";
			this.ServerCancelButton.UseVisualStyleBackColor = false;
			// 
			// LoginTextBox
			// 
			this.LoginTextBox.Location = new System.Drawing.Point(124, 17);
			this.LoginTextBox.Name = "LoginTextBox";
			this.LoginTextBox.Size = new System.Drawing.Size(148, 20);
			this.LoginTextBox.TabIndex = 0;
			// 
			// PassTextBox
			// 
			this.PassTextBox.Location = new System.Drawing.Point(124, 43);
			this.PassTextBox.Name = "PassTextBox";
			this.PassTextBox.Size = new System.Drawing.Size(148, 20);
			this.PassTextBox.TabIndex = 1;
			this.PassTextBox.UseSystemPasswordChar = true;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.BackColor = System.Drawing.Color.Transparent;
			this.label4.Location = new System.Drawing.Point(48, 22);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(69, 13);
			this.label4.TabIndex = 9;
			this.label4.Text = "Logon name:";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.BackColor = System.Drawing.Color.Transparent;
			this.label5.Location = new System.Drawing.Point(61, 46);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(56, 13);
			this.label5.TabIndex = 10;
			this.label5.Text = "Password:";
			// 
			// AuthGroupBox
			// 
			this.AuthGroupBox.AccessibleRole = System.Windows.Forms.AccessibleRole.CheckButton;
			this.AuthGroupBox.BackColor = System.Drawing.Color.Transparent;
			this.AuthGroupBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.AuthGroupBox.Controls.Add(this.BrowseUserButton);
			this.AuthGroupBox.Controls.Add(this.label5);
			this.AuthGroupBox.Controls.Add(this.label4);
			this.AuthGroupBox.Controls.Add(this.PassTextBox);
			this.AuthGroupBox.Controls.Add(this.LoginTextBox);
			this.AuthGroupBox.Enabled = false;
			this.AuthGroupBox.Location = new System.Drawing.Point(48, 115);
			this.AuthGroupBox.Name = "AuthGroupBox";
			this.AuthGroupBox.Size = new System.Drawing.Size(370, 78);
			this.AuthGroupBox.TabIndex = 3;
			this.AuthGroupBox.TabStop = false;
			this.AuthGroupBox.Text = "Authentication ";
			// 
			// BrowseUserButton
			// 
			this.BrowseUserButton.BackColor = System.Drawing.SystemColors.Control;
			this.BrowseUserButton.Location = new System.Drawing.Point(278, 16);
			this.BrowseUserButton.Name = "BrowseUserButton";
			this.BrowseUserButton.Size = new System.Drawing.Size(75, 21);
			this.BrowseUserButton.TabIndex = 16;
			this.BrowseUserButton.Text = "&Browse...";
			this.BrowseUserButton.UseVisualStyleBackColor = false;
			this.BrowseUserButton.Click += new System.EventHandler(this.BrowseUserButton_Click);
			// 
			// AuhtcheckBox
			// 
			this.AuhtcheckBox.AutoSize = true;
			this.AuhtcheckBox.BackColor = System.Drawing.Color.Transparent;
			this.AuhtcheckBox.Location = new System.Drawing.Point(48, 92);
			this.AuhtcheckBox.Name = "AuhtcheckBox";
			this.AuhtcheckBox.Size = new System.Drawing.Size(119, 17);
			this.AuhtcheckBox.TabIndex = 2;
			this.AuhtcheckBox.Text = "&Use Authentication ";
			this.AuhtcheckBox.UseVisualStyleBackColor = false;
			this.AuhtcheckBox.CheckedChanged += new System.EventHandler(this.AuhtcheckBox_CheckedChanged);
			// 
			// ServerConnection
			// 
			this.AcceptButton = this.NextButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = Resources.background;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.CancelButton = this.ServerCancelButton;
			this.ClientSize = new System.Drawing.Size(430, 238);
			this.Controls.Add(this.AuhtcheckBox);
			this.Controls.Add(this.AuthGroupBox);
			this.Controls.Add(this.ServerCancelButton);
			this.Controls.Add(this.NextButton);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.BrowseServerButton);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.ServerTextBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ServerConnection";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Server Connection";
			this.AuthGroupBox.ResumeLayout(false);
			this.AuthGroupBox.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

        /// <summary>
        /// Setting Text after InitializeComponent raises TextChanged, so a non-empty initial server
        /// name enables Next at once.
        /// </summary>
        public ServerConnection(string initial)
		{
			InitializeComponent();
			dbSettings = new DBSettings();
			ServerTextBox.Text = initial;
		}

		/// <summary>
		/// Copies the instance chosen in SQLInstances only when that dialog closes with OK.
		/// </summary>
		private void BrowseServerButton_Click(object sender, System.EventArgs e)
		{
            SQLInstances instOpen = new SQLInstances();
			if(DialogResult.OK == instOpen.ShowDialog())
			{
                ServerTextBox.Text = instOpen.instance;
			}
		}



		private void NextButton_Click(object sender, System.EventArgs e)
		{			
			//try to connect
			this.Enabled = false;
			try
			{
				string login = "";
				string pass = "";
				if(AuhtcheckBox.Checked)
				{
					login = LoginTextBox.Text;
					int pos = login.IndexOf('\\');
					if(pos != -1)
					{
						string user = login.Substring(pos + 1);
						string host = login.Substring(0, pos);

                        login = user + "@" + host;
					}
						

					pass = PassTextBox.Text;
					if(login.Length == 0)
					{
						MessageBox.Show("Enter Logon name", CommonDefinitions.appName, MessageBoxButtons.OK, MessageBoxIcon.Error);
						this.Enabled = true;
						return;
					}
					else if(pass.Length == 0)
					{
						MessageBox.Show("Enter Password", CommonDefinitions.appName, MessageBoxButtons.OK, MessageBoxIcon.Error);
						this.Enabled = true;
						return;
					}
				}

				dbSettings.connectServer(ServerTextBox.Text, login, pass);
			}
            catch (Exception expr)
			{
                Log.Instance().Write(expr);
                this.Enabled = true;

                MessageBox.Show(expr.Message, CommonDefinitions.appName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// Setting DialogResult closes the modal dialog with OK.
			this.DialogResult = DialogResult.OK;
		}

		private void ServerTextBox_TextChanged(object sender, System.EventArgs e)
		{
			if(ServerTextBox.Text.Length > 0)
			{
				NextButton.Enabled = true;
			}
			else
			{
				NextButton.Enabled = false;
			}
		}

		/// <summary>
		/// The group follows the checkbox, and NextButton_Click reads the logon and password only
		/// while it is checked.
		/// </summary>
		private void AuhtcheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			AuthGroupBox.Enabled = AuhtcheckBox.Checked;
		}

		/// <summary>
		/// Takes the UPN of the first picked object and removes ".\" from it, so ".\admin" becomes
		/// "admin"; nothing changes when the picker returns null.
		/// </summary>
		private void BrowseUserButton_Click(object sender, System.EventArgs e)
		{
            ObjectPicker dlg = new ObjectPicker();
			ObjectPicker.ADObject[] objs = dlg.ShowObjectPicker(this.Handle);
			if(objs != null)
			{		
				string upn = objs[0].UPN;
				upn = upn.Replace(@".\", "");
				LoginTextBox.Text = upn;
			}
		}
	}
}
