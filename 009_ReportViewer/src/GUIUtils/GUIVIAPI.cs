using System;
using System.IO;

namespace GUIUtils
{
    public class GUIVIAPI
    {
        /// <summary>
        /// Describes configs for building reports.
        /// </summary>
        public static class Config 
        {
            public const string PRODUCT_NAME = "DalvaTra";
            public const string LOG_FILE_NAME = "report_viewer.log";
            public const string LOG_LOW_LEVEL = "low_level.log";
            /// <summary>
            /// Number of legacy connections that are savedin History section of File menu.
            /// </summary>
            public const int m_HistoryLen = 6;
            /// <summary>
            /// Content of "Collection path" field.
            /// </summary>
            public static string CollectionPath = String.Empty;
            /// <summary>
            /// These static fields hold process-wide state that every caller shares.
            /// </summary>
            public static int numberOfLicCPUs = 1;
            public static bool evaulationMode = false;
            public static bool sendToTray = false;

            public static string m_ReportTitle = String.Empty;
            public static string m_ReportsFolder = String.Empty;
            public static bool KeepData = true;
            /// <summary>
            /// Paper size state.
            /// </summary>
            public static CustPaperSizeState m_CustPaperSizeState;
            /// <summary>
            /// Callouts show state.
            /// </summary>
            public static CalloutsVisibilityState m_CalloutsVisibilityState =
                CalloutsVisibilityState.UseFromVmr;

            public static int PaperSizeIndex;

            /// <summary>
            /// This stores nothing itself; it reads and writes
            /// ReportWriters.Utils.DateFormatPattern, so setting it changes date formatting there
            /// too.
            /// </summary>
            public static string DateFormatPattern
            {
                get
                {
                    return ReportWriters.Utils.DateFormatPattern;
                }
                set
                {
                    ReportWriters.Utils.DateFormatPattern = value;
                }
            }

            public static string GetDefaultReportFolder()
            {
                // A trailing separator is trimmed before appending, so the result never holds a
                // doubled separator and always ends in one.
                return Environment.GetFolderPath(Environment.SpecialFolder.Personal).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar + "My Cyleno Reports" + Path.DirectorySeparatorChar; 
            }
        }

        /// <summary>
        /// Zero means the value is taken from the Vmr source, matching the default of the
        /// UseCustPSize setting.
        /// </summary>
        public enum CustPaperSizeState
        {
            UseFromVmr = 0,
            UseCustomPaperSize = 1,
            DoNotUseCustomPaperSize = 2
        }

        public enum CalloutsVisibilityState
        {
            UseFromVmr = 0,
            Show = 1,
            DoNotShow = 2
        }

        /// <summary>
        /// Checks and determines whether paths are Browsers' paths.
        /// </summary>
        private class BrowserPaths
        {
            /// <summary>
            /// A match is a plain substring test on the path, so it is case-sensitive and matches
            /// anywhere in the path, not only at its start.
            /// </summary>
            public static bool CheckPath(string sPath)
            {
                string internetCache = Environment.GetFolderPath(Environment.SpecialFolder.InternetCache);
                string temp = Path.GetTempPath();
                if (sPath.Contains(internetCache))
                    return true;
                if (sPath.Contains(temp))
                    return true;
                return false;
            }
        }
    }

}
