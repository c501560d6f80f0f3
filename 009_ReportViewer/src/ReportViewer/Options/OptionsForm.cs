/*
 * Builds the Options dialog in code and fills its fields from GUIVIAPI.Config. addRow places the
 * rows at fixed positions. The two state combo boxes map their selected index directly to enum
 * values, and the custom paper size list is enabled only while its state asks for a custom size.
 * Cancel writes nothing, because the Config is changed only in btnOK_Click.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GUIUtils;

namespace ReportViewer.Options
{
	/// <summary>
	/// The settings of GUIVIAPI.Config that reach generation. OK writes them back to the Config;
	/// MainForm saves the Config to Settings on exit.
	/// </summary>
	public class OptionsForm : Form
	{
		/// <summary>
		/// The paper sizes VisioReport.VisioHelper maps, in PaperSizeIndex order.
		/// </summary>
		private static readonly string[] PaperSizes = { "Letter", "Legal", "A3", "A4", "A5", "B4", "B5", "Folio", "Note", "C", "D", "E" };

		internal TextBox txtReportsFolder = new TextBox();
		internal TextBox txtReportTitle = new TextBox();
		internal ComboBox cbDateFormat = new ComboBox();
		internal CheckBox chkSendToTray = new CheckBox();
		internal CheckBox chkKeepData = new CheckBox();
		internal ComboBox cbCallouts = new ComboBox();
		internal ComboBox cbPaperSizeState = new ComboBox();
		internal ComboBox cbPaperSize = new ComboBox();
		internal Button btnOK = new Button();

		public OptionsForm()
		{
			Text = "Options";
			ClientSize = new Size(460, 300);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;

			Button browse = new Button();
			browse.Text = "Browse...";
			browse.Click += new EventHandler(btnBrowse_Click);
			// The row number sets the vertical position, with each row placed 30 pixels below the
			// one before.
			addRow(0, "Reports folder:", txtReportsFolder, browse);
			addRow(1, "Report title:", txtReportTitle, null);
			addRow(2, "Date format:", cbDateFormat, null);
			addRow(3, "Callouts:", cbCallouts, null);
			addRow(4, "Paper size:", cbPaperSizeState, null);
			addRow(5, "Custom paper size:", cbPaperSize, null);
			chkSendToTray.Text = "Send to tray on close";
			chkSendToTray.Location = new Point(12, 196);
			chkSendToTray.AutoSize = true;
			chkKeepData.Text = "Keep data";
			chkKeepData.Location = new Point(12, 222);
			chkKeepData.AutoSize = true;
			Controls.Add(chkSendToTray);
			Controls.Add(chkKeepData);

			// DropDownList lets the user pick only listed entries, so no typed text reaches
			// btnOK_Click.
			foreach (ComboBox combo in new ComboBox[] { cbDateFormat, cbCallouts, cbPaperSizeState, cbPaperSize })
				combo.DropDownStyle = ComboBoxStyle.DropDownList;
			cbDateFormat.Items.AddRange(ReportWriters.Utils.PossibleDatePatterns);
			// Item order follows the values of the two state enums.
			cbCallouts.Items.AddRange(new object[] { "Use from report file", "Show", "Do not show" });
			cbPaperSizeState.Items.AddRange(new object[] { "Use from report file", "Use custom paper size", "Do not use custom paper size" });
			cbPaperSize.Items.AddRange(PaperSizes);
			// This handler is attached before loadConfig runs, so setting the state there already
			// enables or disables cbPaperSize.
			cbPaperSizeState.SelectedIndexChanged += delegate { cbPaperSize.Enabled = cbPaperSizeState.SelectedIndex == (int)GUIVIAPI.CustPaperSizeState.UseCustomPaperSize; };

			btnOK.Text = "OK";
			btnOK.Location = new Point(292, 262);
			btnOK.Click += new EventHandler(btnOK_Click);
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.Location = new Point(373, 262);
			Controls.Add(btnOK);
			Controls.Add(cancel);
			AcceptButton = btnOK;
			CancelButton = cancel;

			loadConfig();
		}

		private void addRow(int row, string caption, Control field, Control extra)
		{
			Label label = new Label();
			label.Text = caption;
			// Example: row 2 puts the label at y 75, the field at y 72 and any extra control at y
			// 70, so the three line up despite their different heights.
			label.Location = new Point(12, 15 + row * 30);
			label.AutoSize = true;
			field.Location = new Point(130, 12 + row * 30);
			// With an extra control the field narrows to 230 and ends at x 360, which leaves room
			// for the control at x 368 beside it.
			field.Width = extra == null ? 318 : 230;
			Controls.Add(label);
			Controls.Add(field);
			if (extra != null)
			{
				extra.Location = new Point(368, 10 + row * 30);
				Controls.Add(extra);
			}
		}

		private void loadConfig()
		{
			txtReportsFolder.Text = GUIVIAPI.Config.m_ReportsFolder;
			txtReportTitle.Text = GUIVIAPI.Config.m_ReportTitle;
			// A pattern missing from PossibleDatePatterns leaves the list without a selection, and
			// btnOK_Click then keeps the stored pattern.
			cbDateFormat.SelectedItem = GUIVIAPI.Config.DateFormatPattern;
			chkSendToTray.Checked = GUIVIAPI.Config.sendToTray;
			chkKeepData.Checked = GUIVIAPI.Config.KeepData;
			cbCallouts.SelectedIndex = (int)GUIVIAPI.Config.m_CalloutsVisibilityState;
			cbPaperSizeState.SelectedIndex = (int)GUIVIAPI.Config.m_CustPaperSizeState;
			// An out-of-range index falls back to the first size, so an index of 12 or -1 selects
			// Letter.
			cbPaperSize.SelectedIndex = GUIVIAPI.Config.PaperSizeIndex >= 0 && GUIVIAPI.Config.PaperSizeIndex < PaperSizes.Length ? GUIVIAPI.Config.PaperSizeIndex : 0;
		}

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			using (FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				// The dialog opens at the folder currently typed in the box. Cancelling it leaves
				// the box as it was.
				dialog.SelectedPath = txtReportsFolder.Text;
				if (dialog.ShowDialog(this) == DialogResult.OK)
					txtReportsFolder.Text = dialog.SelectedPath;
			}
		}

		internal void btnOK_Click(object sender, EventArgs e)
		{
			// An empty folder falls back to the default, as MainForm.LoadProps does.
			GUIVIAPI.Config.m_ReportsFolder = txtReportsFolder.Text.Trim().Length == 0 ? GUIVIAPI.Config.GetDefaultReportFolder() : txtReportsFolder.Text.Trim();
			GUIVIAPI.Config.m_ReportTitle = txtReportTitle.Text;
			if (cbDateFormat.SelectedItem != null)
				GUIVIAPI.Config.DateFormatPattern = (string)cbDateFormat.SelectedItem;
			GUIVIAPI.Config.sendToTray = chkSendToTray.Checked;
			GUIVIAPI.Config.KeepData = chkKeepData.Checked;
			// These casts mirror loadConfig, turning each selected index back into the enum value
			// or the paper size position.
			GUIVIAPI.Config.m_CalloutsVisibilityState = (GUIVIAPI.CalloutsVisibilityState)cbCallouts.SelectedIndex;
			GUIVIAPI.Config.m_CustPaperSizeState = (GUIVIAPI.CustPaperSizeState)cbPaperSizeState.SelectedIndex;
			GUIVIAPI.Config.PaperSizeIndex = cbPaperSize.SelectedIndex;
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
