/*
 * Sets up the add-in's file log and reports assembly identity. InitLog builds the log path, starts
 * the log and writes a header describing the user, OS, module and culture. AppFullName and
 * AppVersion read the name and version of the assembly that calls them.
 */
using System;
using System.Reflection;
using System.Globalization;
using System.IO;

namespace VisioReportingAddin
{
    static class AppInit
    {
        /// <summary>
        /// First folder of the log path under the local application data folder.
        /// </summary>
        const string ApplicationDataCompany = "Cyleno";

        #region Logging
        /// <summary>
        /// The log goes under LocalApplicationData, in
        /// Cyleno\ReporterAddin\reporter_addin_log.txt. Any failure, such as a missing folder or
        /// denied access, leaves the add-in running without a log.
        /// </summary>
        static public void InitLog()
        {
            string PathInApplData =
                String.Concat(ApplicationDataCompany, Path.DirectorySeparatorChar, "ReporterAddin");
            // Note: We could use more better approach, but we have no much time. So, use as simple as possible.
            try
            {
                string ApplDataDirPath =
                    System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);

                // Trailing separators are trimmed before joining, so the path gets no doubled
                // separator at that point.
                string logPath = ApplDataDirPath.TrimEnd(Path.DirectorySeparatorChar)
                    + Path.DirectorySeparatorChar + PathInApplData
                    + Path.DirectorySeparatorChar + "reporter_addin_log.txt";

                Cyleno.Common.FileStorage fileStorage = new Cyleno.Common.FileStorage(logPath);
                // The log is started before the header is written, so the header becomes its first
                // message.
                Cyleno.Common.Log.NewLog(fileStorage);

                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                BuildDeclaration(sb);
                Cyleno.Common.Log.Message(sb.ToString());
            }
            catch (Exception e)
            {
                // don't bother user with errors while log init.
                return;
            }
        }

        private static void BuildDeclaration(System.Text.StringBuilder sb)
        {
            // Index 0 is the line break, placed last, and indexes 1 to 3 are domain, user and
            // mode, giving a line like 'DOMAIN\name' user (Interactive).
            sb.AppendFormat("Log has been started by '{1}\\{2}' user ({3}){0}", Environment.NewLine,
                Environment.UserDomainName, Environment.UserName,
                Environment.UserInteractive ? "Interactive" : "Non-interactive");
            sb.AppendLine("OS: " + Environment.OSVersion.VersionString);
            // Called from InitLog, so this is the assembly that contains InitLog. Its location,
            // file version and assembly version go into the header.
            Assembly ThisAssembly = System.Reflection.Assembly.GetCallingAssembly();
            sb.AppendFormat("Module: {1}. File version: {2}, Assembly version: {3}{0}", Environment.NewLine,
                ThisAssembly.Location, System.Diagnostics.FileVersionInfo.GetVersionInfo(ThisAssembly.Location).FileVersion,
                ThisAssembly.GetName().Version.ToString());
            CultureInfo ci = CultureInfo.CurrentCulture;
            sb.AppendLine("Culture: " + ci.EnglishName);
            sb.AppendLine(ci.TextInfo.ToString());
            sb.AppendLine("TextInfo culture name - " + ci.TextInfo.CultureName);
        }
        #endregion

        #region Gather information about addin
        public static string AppFullName
        {
            get
            {
                // The calling assembly is the one whose code reads this property, which is not
                // necessarily this one.
                Assembly ThisAssembly = System.Reflection.Assembly.GetCallingAssembly();
                return ThisAssembly.FullName;
            }
        }

        public static string AppVersion
        {
            get
            {
                Assembly ThisAssembly = System.Reflection.Assembly.GetCallingAssembly();
                return ThisAssembly.GetName().Version.ToString();
            }
        }
        #endregion
    }
}
