/*
 * Opens a dialog that connects to an SQL instance with the given login and password, lists that
 * server's databases, and lets the user pick one or type a new name. Picking a list entry copies
 * it into the text box, and the text box's content decides whether Next is enabled. The caller
 * reads the public dbname field after the dialog closes: Next gives OK, Back gives Retry, and
 * Cancel leaves dbname unassigned.
 */
using System;
using System.Collections.Specialized;
using System.Windows.Forms;

namespace MonitorSettings
{
    public partial class DBList : Form
    {
        public string instance;
        public string dbname;	

        public DBList(string SQLInstance, string dbName, string login, string pass)
        {
            this.InitializeComponent();
            // Kept in a public field so the caller can read back which instance the dialog used.
            instance = SQLInstance;
            DBSettings dbset = new DBSettings();
            System.Collections.Specialized.StringCollection dbs = new System.Collections.Specialized.StringCollection();
            try
            {
                dbset.connectServer(instance, login, pass);
                dbset.enumDatabases(dbs);
            }
            catch (System.Exception ex)
            {
                // The error is shown and logged, and Retry is set in advance; the list is then
                // filled with whatever dbs holds.
                MessageBox.Show("Can't connect to server", "Cyleno Monitor Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.DialogResult = DialogResult.Retry;
                MonitorSettings.Log.Instance().Write(ex);
                
            }
            if(dbs != null)
                for (int i = 0; i < dbs.Count; i++)
            {
                this.DBsListBox.Items.Add(dbs[i].ToString());
            }
            // Set after the list is filled; a non-empty dbName fires TextChanged and enables Next,
            // while an empty one leaves Next disabled as the designer set it.
            this.SelectedDBTextBox.Text = dbName;
            
        }


        private void DBsListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, so a cleared selection leaves the
            // typed text alone.
            if (this.DBsListBox.SelectedIndex > -1)
            {
                this.SelectedDBTextBox.Text = this.DBsListBox.Items[this.DBsListBox.SelectedIndex].ToString();
            }
        }

        private void DBsNextButton_Click(object sender, EventArgs e)
        {
            // With an empty name the dialog stays open and dbname keeps its previous value.
            if (this.SelectedDBTextBox.Text.Length > 0)
            {
                this.dbname = this.SelectedDBTextBox.Text;
                this.DialogResult = DialogResult.OK;
            }
        }

        private void SelectedDBTextBox_TextChanged(object sender, EventArgs e)
        {
            if (this.SelectedDBTextBox.Text.Length > 0)
            {
                this.DBsNextButton.Enabled = true;
            }
            else
            {
                this.DBsNextButton.Enabled = false;
            }
        }

        private void DBsBackButton_Click(object sender, EventArgs e)
        {
            // Records the current text even when empty, so the caller can pre-fill it next time.
            this.dbname = this.SelectedDBTextBox.Text;
            this.DialogResult = DialogResult.Retry;
        }

        
    }
}
