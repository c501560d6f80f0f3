namespace MonitorSettings
{
    partial class DBList
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
        	System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DBList));
        	this.DBsListBox = new System.Windows.Forms.ListBox();
        	this.SelectedDBTextBox = new System.Windows.Forms.TextBox();
        	this.DBLabel = new System.Windows.Forms.Label();
        	this.DBsNextButton = new System.Windows.Forms.Button();
        	this.DBsBackButton = new System.Windows.Forms.Button();
        	this.label1 = new System.Windows.Forms.Label();
        	this.label2 = new System.Windows.Forms.Label();
        	this.label3 = new System.Windows.Forms.Label();
        	this.Cancelbutton = new System.Windows.Forms.Button();
        	this.SuspendLayout();
        	// 
        	// DBsListBox
        	// 
        	this.DBsListBox.FormattingEnabled = true;
        	this.DBsListBox.Location = new System.Drawing.Point(38, 95);
        	this.DBsListBox.Name = "DBsListBox";
        	this.DBsListBox.Size = new System.Drawing.Size(294, 160);
        	this.DBsListBox.TabIndex = 1;
        	this.DBsListBox.SelectedIndexChanged += new System.EventHandler(this.DBsListBox_SelectedIndexChanged);
        	// 
        	// SelectedDBTextBox
        	// 
        	this.SelectedDBTextBox.Location = new System.Drawing.Point(38, 69);
        	this.SelectedDBTextBox.Name = "SelectedDBTextBox";
        	this.SelectedDBTextBox.Size = new System.Drawing.Size(294, 20);
        	this.SelectedDBTextBox.TabIndex = 0;
        	this.SelectedDBTextBox.TextChanged += new System.EventHandler(this.SelectedDBTextBox_TextChanged);
        	// 
        	// DBLabel
        	// 
        	this.DBLabel.AutoSize = true;
        	this.DBLabel.BackColor = System.Drawing.Color.Transparent;
        	this.DBLabel.Location = new System.Drawing.Point(35, 53);
        	this.DBLabel.Name = "DBLabel";
        	this.DBLabel.Size = new System.Drawing.Size(56, 13);
        	this.DBLabel.TabIndex = 2;
        	this.DBLabel.Text = "Database:";
        	// 
        	// DBsNextButton
        	// 
        	this.DBsNextButton.BackColor = System.Drawing.SystemColors.Control;
        	this.DBsNextButton.Enabled = false;
        	this.DBsNextButton.Location = new System.Drawing.Point(168, 271);
        	this.DBsNextButton.Name = "DBsNextButton";
        	this.DBsNextButton.Size = new System.Drawing.Size(75, 23);
        	this.DBsNextButton.TabIndex = 3;
        	this.DBsNextButton.Text = "&Next >";
        	this.DBsNextButton.UseVisualStyleBackColor = false;
        	this.DBsNextButton.Click += new System.EventHandler(this.DBsNextButton_Click);
        	// 
        	// DBsBackButton
        	// 
        	this.DBsBackButton.BackColor = System.Drawing.SystemColors.Control;
        	this.DBsBackButton.DialogResult = System.Windows.Forms.DialogResult.Retry;
        	this.DBsBackButton.Location = new System.Drawing.Point(87, 271);
        	this.DBsBackButton.Name = "DBsBackButton";
        	this.DBsBackButton.Size = new System.Drawing.Size(75, 23);
        	this.DBsBackButton.TabIndex = 2;
        	this.DBsBackButton.Text = "< &Back";
        	this.DBsBackButton.UseVisualStyleBackColor = false;
        	this.DBsBackButton.Click += new System.EventHandler(this.DBsBackButton_Click);
        	// 
        	// label1
        	// 
        	this.label1.AutoSize = true;
        	this.label1.BackColor = System.Drawing.Color.Transparent;
        	this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
        	this.label1.Location = new System.Drawing.Point(20, 6);
        	this.label1.Name = "label1";
        	this.label1.Size = new System.Drawing.Size(99, 13);
        	this.label1.TabIndex = 5;
        	this.label1.Text = "Select database";
        	// 
        	// label2
        	// 
        	this.label2.AutoSize = true;
        	this.label2.BackColor = System.Drawing.Color.Transparent;
        	this.label2.Location = new System.Drawing.Point(35, 21);
        	this.label2.Name = "label2";
        	this.label2.Size = new System.Drawing.Size(258, 13);
        	this.label2.TabIndex = 6;
        	this.label2.Text = "Choose an available database on the selected server";
        	// 
        	// label3
        	// 
        	this.label3.AutoSize = true;
        	this.label3.BackColor = System.Drawing.Color.Transparent;
        	this.label3.Location = new System.Drawing.Point(35, 34);
        	this.label3.Name = "label3";
        	this.label3.Size = new System.Drawing.Size(175, 13);
        	this.label3.TabIndex = 7;
        	this.label3.Text = "or enter the name of new database.";
        	// 
        	// Cancelbutton
        	// 
        	this.Cancelbutton.BackColor = System.Drawing.SystemColors.Control;
        	this.Cancelbutton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        	this.Cancelbutton.Location = new System.Drawing.Point(257, 271);
        	this.Cancelbutton.Name = "Cancelbutton";
        	this.Cancelbutton.Size = new System.Drawing.Size(75, 23);
        	this.Cancelbutton.TabIndex = 4;
        	this.Cancelbutton.Text = "&Cancel";
        	this.Cancelbutton.UseVisualStyleBackColor = false;
        	// 
        	// DBList
        	// 
        	this.AcceptButton = this.DBsNextButton;
        	this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        	this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        	this.BackgroundImage = global::MonitorSettings.Properties.Resources.background;
        	this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
        	this.CancelButton = this.Cancelbutton;
        	this.ClientSize = new System.Drawing.Size(374, 310);
        	this.Controls.Add(this.Cancelbutton);
        	this.Controls.Add(this.label3);
        	this.Controls.Add(this.label2);
        	this.Controls.Add(this.label1);
        	this.Controls.Add(this.DBsBackButton);
        	this.Controls.Add(this.DBsNextButton);
        	this.Controls.Add(this.DBLabel);
        	this.Controls.Add(this.SelectedDBTextBox);
        	this.Controls.Add(this.DBsListBox);
        	this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        	this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        	this.MaximizeBox = false;
        	this.MinimizeBox = false;
        	this.Name = "DBList";
        	this.ShowInTaskbar = false;
        	this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        	this.Text = "Databases";
        	this.ResumeLayout(false);
        	this.PerformLayout();
        }
    	private System.Windows.Forms.TextBox SelectedDBTextBox;
    	private System.Windows.Forms.Label DBLabel;
    	private System.Windows.Forms.Button DBsBackButton;
    	private System.Windows.Forms.Label label1;
    	private System.Windows.Forms.Label label2;
    	private System.Windows.Forms.Label label3;
    	private System.Windows.Forms.Button Cancelbutton;
    	private System.Windows.Forms.Button DBsNextButton;
    	private System.Windows.Forms.ListBox DBsListBox;

        #endregion
    }
}
