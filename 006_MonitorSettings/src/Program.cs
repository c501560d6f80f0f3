/*
 * Starts the settings application as a single instance. Main first handles a /lic command line,
 * which installs a license file through LicenseSettings and exits with code 0 on success or -1 on
 * failure. Otherwise, if another process with the same name is running, it brings that window
 * forward and exits; only then does it run MainForm.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;
using System.Diagnostics;

namespace MonitorSettings
{
    static class Program
    {
        [DllImport("User32", EntryPoint = "ShowWindow")]
        private static extern int ShowWindow(int hwnd, int nCmdShow);

        [DllImport("User32", EntryPoint = "SetForegroundWindow")]
        private static extern int SetForegroundWindow(int hWnd);

        [DllImport("User32.dll")]
        private static extern int FindWindowEx(int hWndParent, int hWndChildAfter, string strClassName, string strWindowName);

        [DllImport("user32.dll")]
        static extern int GetWindowThreadProcessId(int hWnd, out int ProcessId);

        /// <summary>
        /// ShowWindow command codes; SW_SHOW displays the window at its current size and position.
        /// </summary>
        private const Int32 SW_RESTORE = 9;
        private const Int32 SW_SHOW = 5;
        private static Mutex m_mutex;
        [STAThread]
        static void Main()
        {
            // Named mutex created with initial ownership and kept in a static field. The instance
            // check below goes by process name, not by this mutex.
            m_mutex = new Mutex(true, "CylenoMonitorSettings");
            
            // Runs before the instance check, so a license can be installed while the UI is
            // already open.
            processCommandLine();

            if (RunningInstance())
                return;

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }

        static void processCommandLine()
        {
            string[] cmdLine = Environment.GetCommandLineArgs();
            if (cmdLine.Length < 2)
                return;
                

            if (cmdLine[1] == "/lic")
            {
                // /lic without a file path falls through to normal startup.
                if (cmdLine.Length < 3)
                    return;

                LicenseSettings licenseSettings = new LicenseSettings();
                string errorMessage;
                bool bRes = licenseSettings.installLicense(cmdLine[2], out errorMessage);
                Environment.Exit(bRes ? 0 : -1);
            }
        }

        /// <summary>
        /// Returns true at the first other process with this process name. Its window is shown and
        /// focused only when it has a main window handle, since 0 means none.
        /// </summary>
        static bool RunningInstance()
        {
            Process currentProcess = Process.GetCurrentProcess();
            Process[] processArray = Process.GetProcessesByName(currentProcess.ProcessName);
            foreach (Process process in processArray)
                if (process.Id != currentProcess.Id)
                {
                    int hwnd = (int)process.MainWindowHandle;
                    if (hwnd != 0)
                    {
                        ShowWindow(hwnd, SW_SHOW);
                        SetForegroundWindow(hwnd);
                    }
                    return true;
                }

            return false;
        }
    }
}
