/*
 * Starts the viewer as a single running copy: a named mutex, checked together with the IPC server
 * port, decides whether this process opens the main form or passes its work to the copy already
 * running. A second start fetches the LRMediator proxy over IPC remoting, sends its file name if
 * one was given and asks the running copy to restore its window. Remote calls go through
 * TryInLoop, which retries remoting failures with a pause between attempts. ListViewColumnSorter
 * orders list view rows by the text of one column, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using Utilities;

namespace ReportViewer
{
    static class Program
    {
        #region Variables
        /// <summary>
        /// Every start opens a mutex under this name; only the process that creates it becomes the
        /// running copy.
        /// </summary>
        public const string REPORT_VIEWER_MUTEX = "ReportViewerMutex";
        public const string REPORT_VIEWER_HWND_MMF = @"Local\ReportViewerHWndMMF";
        #endregion //Variables

        #region Methods
        /// <summary>
        /// Creates new instance of Report Viewer.
        /// </summary>
        /// <param name="fileName">Name of the file that is under work.</param>
        private static void CreateNewInstance(string fileName)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Application.Run blocks until the main form closes, so the mutex stays open for the
            // whole life of this copy.
            MainForm mainFrm = new MainForm(fileName);                        
            Application.Run(mainFrm);            
        }

        private static void RestorePreviousInstance(bool forcibly)
        {
            Logger.LogString("Restoring Previous Instance of Report Viewer.");
            LRMediator lr_obj = GetLRMediator();
            RestoreMainWnd(forcibly, lr_obj);
        }

        private static LRMediator GetLRMediator()
        {
            LRMediator lr_obj;
            try
            {
                Logger.LogString("Trying to get LRMediator by IpcRemoting...");
                lr_obj = IpcRemoting.GetObject<LRMediator>("ReportViewerPortName", "ViewerMediatorService");
                Logger.LogString("LRMediator received.");
            }
            catch (Exception exc)
            {                
                Logger.LogException(exc);
                // The error is logged and rethrown, so Main's catch ends this start without trying
                // the remote calls.
                throw;
            }
            return lr_obj;
        }        

        private static void RestoreMainWnd(bool forcibly, LRMediator lr_obj)
        {
            // The delegate is bound to the remote proxy, so each DynamicInvoke in TryInLoop is a
            // remote call.
            TryInLoop(new Action<bool>(lr_obj.RestoreMainWnd), forcibly);
        }

        private static void TryInLoop(Delegate method, params object[] args)
        {            
            // With 10 attempts and 500 ms between them, a running copy that is slow to register
            // gets about 4.5 s: nine pauses follow attempts 0 to 8, and attempt 9 gives up.
            TryInLoop(10, method, args);
        }

        private static void TryInLoop(int max_attempts, Delegate method, params object[] args)
        {
            LogMethodCalling(max_attempts, method, args);

            for (int i = 0; i < max_attempts; i++)
            {
                try
                {
                    Logger.LogString("Attempt: " + i.ToString());
                    // DynamicInvoke wraps exceptions from the invoked method in
                    // TargetInvocationException. A RemotingException inside (e.g. the running copy
                    // has not registered its services yet) is unwrapped so that it is retried;
                    // other failures land in the general catch and are not retried.
                    try
                    {
                        method.DynamicInvoke(args);
                    }
                    catch (System.Reflection.TargetInvocationException exc) when (exc.InnerException is System.Runtime.Remoting.RemotingException)
                    {
                        throw exc.InnerException;
                    }
                    Logger.LogString("Method called successfully.");
                    break;
                }
                catch (System.Runtime.Remoting.RemotingException remExc)
                {
                    Logger.LogException(remExc);
                    // On the last attempt the user sees the remoting message and the exception
                    // reaches the caller; earlier attempts pause and retry.
                    if (i >= max_attempts - 1)
                    {
                        MessageBox.Show(remExc.Message);
                        throw;
                    }
                    Thread.Sleep(500);
                }
                catch (Exception exc)
                {
                    // Any other failure ends the loop without retry and is not passed to the
                    // caller.
                    Logger.LogException(exc);
                    break;
                }
            }
        }

        private static void LogMethodCalling(int max_attempts, Delegate method, object[] args)
        {
            // Arguments are joined with ", " and the trailing separator is trimmed, e.g. args
            // {true} gives "True".
            string args_str = string.Empty;
            foreach (var arg in args) 
                args_str += arg.ToString() + ", ";
            args_str = args_str.TrimEnd(new char[] {',', ' '});

            string log = string.Format("Trying to call method {0} with parameters {1} for {2} attempts.",
                method.Method.Name, args_str, max_attempts);
            Logger.LogString(log);
        }

        private static void SendFileNameViaLocalRemoting(string fileName)
        {
            Logger.LogString("Send file name via local remoting.");
            LRMediator lr_obj = GetLRMediator();
            SendFileName(fileName, lr_obj);
        }

        private static void SendFileName(string fileName, LRMediator lr_obj)
        {
            TryInLoop(new Action<string>(lr_obj.SendFileName), fileName);
        }
        #endregion //Methods

        [STAThread]
        static void Main(string[] args)
        {
            Logger.SetProduct("DalvaTra", "low_level.log");

            bool bCreatedNew;
            
            string fileName = "";
            // Only the first argument is used; an absent one leaves fileName empty, which later
            // selects a forced restore.
            if (args != null && args.Length > 0)
                fileName = args[0];

            Logger.LogString("Trying to create mutex...");
            // The mutex is not taken (initiallyOwned is false); only whether this call created the
            // name matters, and holding the object keeps the name alive until Close.
            System.Threading.Mutex mutex = new System.Threading.Mutex(false, REPORT_VIEWER_MUTEX, out bCreatedNew);
            // Where the named mutex is not shared between processes (Mono), the IPC port, which
            // only the running copy holds, tells a second start.
            bCreatedNew = bCreatedNew && LocalRemoting.TryOpenServer();
            if (bCreatedNew)
            {
                Logger.LogString("Mutex was created.");
                try
                {
                    CreateNewInstance(fileName);
                }
                catch (Exception exc)
                {
                    Logger.LogException(exc);
                }
            }
            else
            {
                Logger.LogString("Mutex was not created.");
                try
                {
                    // The file is sent first, then the window is restored without force, so a
                    // running copy whose window is hidden keeps it hidden while it takes the file.
                    if (fileName.Length > 0)
                    {
                        SendFileNameViaLocalRemoting(fileName);
                        RestorePreviousInstance(false);
                    }
                    else
                    {
                        // With no file, the restore is forced so that even a hidden main window is
                        // opened.
                        RestorePreviousInstance(true);
                    }
                }
                catch (Exception exc)
                {
                    Logger.LogException(exc);
                }
            }

            // Closes this process's handle; once every handle is closed, the next start creates
            // the name again and becomes the running copy.
            mutex.Close();           
        }
    }
        /// <summary>
        /// Compares two ListViewItems by the text of sub-item SortColumn with
        /// CaseInsensitiveComparer, negating the result for Descending; both items must have that
        /// column.
        /// </summary>
        class ListViewColumnSorter : System.Collections.IComparer
        {
            private int m_ColumnToSort;
            private SortOrder m_OrderOfSort;
            private System.Collections.CaseInsensitiveComparer m_ObjectCompare;

            public ListViewColumnSorter()
            {
                m_ColumnToSort = 0;

                // Until Order is set, SortOrder.None makes Compare return 0 for every pair, so all
                // rows count as equal.
                m_OrderOfSort = SortOrder.None;

                m_ObjectCompare = new System.Collections.CaseInsensitiveComparer();
            }

            public int Compare(object x, object y)
            {
                int compareResult = 0;
                ListViewItem X = (ListViewItem)x;
                ListViewItem Y = (ListViewItem)y;

                compareResult = m_ObjectCompare.Compare(X.SubItems[m_ColumnToSort].Text, Y.SubItems[m_ColumnToSort].Text);

                if (m_OrderOfSort == SortOrder.Ascending)
                {
                    return compareResult;
                }
                else if (m_OrderOfSort == SortOrder.Descending)
                {
                    return (-compareResult);
                }
                else
                {
                    return 0;
                }
            }

            public int SortColumn
            {
                set
                {
                    m_ColumnToSort = value;
                }
                get
                {
                    return m_ColumnToSort;
                }
            }

            public SortOrder Order
            {
                set
                {
                    m_OrderOfSort = value;
                }
                get
                {
                    return m_OrderOfSort;
                }
            }
        }
}
