/*
 * Builds a fixed-size About dialog entirely in code, showing the product name from Config and the
 * application's product version.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ReportViewer
{
	/// <summary>
	/// Product name and version.
	/// </summary>
	public class AboutForm : Form
	{
		public AboutForm()
		{
			Text = "About " + GUIUtils.GUIVIAPI.Config.PRODUCT_NAME;
			ClientSize = new Size(320, 110);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;

			Label info = new Label();
			info.Name = "lblInfo";
			info.Location = new Point(12, 12);
			info.Size = new Size(296, 50);
			info.Text = GUIUtils.GUIVIAPI.Config.PRODUCT_NAME + " Report Viewer" + Environment.NewLine + "Version " + Application.ProductVersion;

			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.Location = new Point(233, 75);

			Controls.Add(info);
			Controls.Add(ok);
			// OK serves as both the accept and the cancel button, so Enter and Esc both close the
			// dialog with DialogResult.OK.
			AcceptButton = ok;
			CancelButton = ok;
		}
	}
}
