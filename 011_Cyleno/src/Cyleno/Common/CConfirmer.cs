/*
 * Shows modal Yes/No warning prompts built from localized resource strings, and returns true only
 * when the user presses Yes. Button2 makes "No" the default, so pressing Enter does not confirm a
 * delete.
 */
using System.Windows.Forms;
using Cyleno.Common.Properties;

namespace Cyleno.Common
{
	public static class CConfirmer
	{
		public static bool ConfirmFileDelete(string fileName)
		{
			DialogResult result = MessageBox.Show(
				string.Format(Resources.ConfirmDeleteWarning, fileName),
				Resources.ConfirmFileDeleteCaption,
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Warning,
				MessageBoxDefaultButton.Button2);

			return result == DialogResult.Yes;
		}


		public static bool ConfirmMultipleDelete(int itemsCount)
		{
			// The count is formatted into the warning text through its string form.
			DialogResult result = MessageBox.Show(
				string.Format(Resources.ConfirmMultiDeleteWarning, itemsCount.ToString()),
				Resources.ConfirmMultiFileDeleteCaption,
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Warning,
				MessageBoxDefaultButton.Button2);

			return result == DialogResult.Yes;
		}

		/// <summary>
		/// Like the file variants, "No" is the default button here.
		/// </summary>
		public static bool ConfirmFolderDelete(string folderName)
		{
			// Uses the same warning text as a file delete; only the caption differs.
			DialogResult result = MessageBox.Show(
				string.Format(Resources.ConfirmDeleteWarning, folderName),
				Resources.ConfirmFolderDeleteCaption,
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Warning,
				MessageBoxDefaultButton.Button2);

			return result == DialogResult.Yes;
		}
	}
}
