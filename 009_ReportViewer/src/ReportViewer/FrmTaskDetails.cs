/*
 * Builds a read-only dialog in code for one MainForm.MessageItemDetail, with a header of ID and
 * file name, a scrolling log box and a Close button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ReportViewer
{
	/// <summary>
	/// Shows one task's ID, report file and log, read-only.
	/// </summary>
	public class FrmTaskDetails : Form
	{
		public FrmTaskDetails(MainForm.MessageItemDetail detail)
		{
			Text = "Task details";
			ClientSize = new Size(560, 360);
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			ShowInTaskbar = false;

			Label header = new Label();
			header.Dock = DockStyle.Top;
			header.Height = 40;
			header.Text = "Task: " + detail.ID + Environment.NewLine + "File: " + detail.FileName;

			TextBox log = new TextBox();
			log.Name = "txtLog";
			log.Multiline = true;
			log.ReadOnly = true;
			log.ScrollBars = ScrollBars.Both;
			log.Dock = DockStyle.Fill;
			log.Text = detail.sLog;

			Button close = new Button();
			close.Text = "Close";
			close.DialogResult = DialogResult.OK;
			close.Dock = DockStyle.Bottom;

			// Docked controls are laid out from the last added back to the first. The header and
			// the button therefore claim the top and bottom edges before the filling log box takes
			// the space left between them.
			Controls.Add(log);
			Controls.Add(close);
			Controls.Add(header);
			AcceptButton = close;
			CancelButton = close;
		}
	}
}
