/*
 * Remote object through which a second start of the viewer hands a file to the running copy's task
 * engine or reopens its main window; each method logs its failures instead of throwing them back
 * to the caller.
 */
using System;
using Utilities;
using System.Windows.Forms;

namespace ReportViewer
{
    class LRMediator : MarshalByRefObject
    {
        #region Methods
        public void SendFileName(string sFileName)
        {
            try
            {
                TaskManagementEngine.Instance().AddTasksFromFile(sFileName);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
        }

        public void RestoreMainWnd(bool forcibly)
        {
            try
            {
                MainForm mainWnd = (MainForm)Application.OpenForms["MainForm"];
                if (mainWnd == null)
                    return;
                // A hidden main window stays hidden unless forcibly is set.
                if (!forcibly && !mainWnd.Visible)
                    return;
                mainWnd.BeginInvoke(new EventHandler(mainWnd.OpenToolStripMenuItem1_Click), new object[] { null, null });
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
        }
        #endregion //Methods
    }
}
