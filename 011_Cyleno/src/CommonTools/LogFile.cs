/*
 * Static, process-wide text log that several processes can append to. NewLog sets the active file,
 * rotating it when too large, and may write a header. Every AppendToLog overload ends in one
 * private writer, which filters by verbosity level and appends timestamped lines. Each file access
 * runs inside a machine-wide MachineMutex named after the file path. Failures go to the
 * "CylenoLog" event log only once per run of failures; logFailure tracks this and the next success
 * resets it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net;
using System.Reflection;
using System.Diagnostics;

namespace CommonTools
{
    public class LogFile
    {
        /// <summary>
        /// Severity is written as a label on each line and plays no part in filtering; the level
        /// value does the filtering.
        /// </summary>
        public enum Severity
        {
            Info = 0,
            Warning = 1,
            Error = 2
        }

        private LogFile() { }

        /// <summary>
        /// Set by NewLog and never cleared. While it is null, every append is ignored.
        /// </summary>
        private static FileInfo _fileInfo = null;

        public static FileInfo Info
        {
            get { return _fileInfo; }
        }

        /// <summary>
        /// Deletes the file with the earliest last-write time among those matching wildcardForLog,
        /// rescanning after each delete, until at most number remain. With 5 matches and number 3,
        /// two files are removed; number 0 removes them all. A number above 99 is rejected.
        /// </summary>
        public static void KeepNLogs(string dir, string wildcardForLog, string logFilename, int number)
        {
            if (number > 99)
                throw new ArgumentException("Max number of logs supported is 99");

            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);

            string[] logs = Directory.GetFiles(dir, wildcardForLog, SearchOption.TopDirectoryOnly);
            while (logs.Length > number)
            {
                DateTime oldest = DateTime.MaxValue;
                string name = string.Empty;
                foreach (string log in logs)
                {
                    DateTime time = Directory.GetLastWriteTime(log);
                    if (oldest > time)
                    {
                        name = log;
                        oldest = time;
                    }
                }
                File.Delete(name);
                logs = Directory.GetFiles(dir, wildcardForLog, SearchOption.TopDirectoryOnly);
            }
        }
        public static void NewLog(String filePath)
        {
            NewLog(filePath, true);
        }
        /// <summary>
        /// Makes filePath the active log, rotating it first if it exceeds MaxLogSize KB, then
        /// writes a header of user, level, OS, module and IP addresses when writeHeader is set.
        /// </summary>
        public static void NewLog(String filePath, bool writeHeader)
        {
            FileInfo info;
            StreamWriter writer;
            try
            {
                if (!Directory.Exists(Path.GetDirectoryName(filePath)))
                    Directory.CreateDirectory(Path.GetDirectoryName(filePath));

                if (File.Exists(filePath))
                {
                    info = new FileInfo(filePath);
                    // MaxLogSize is in kilobytes: with 1024, rotation happens once the file
                    // exceeds 1,048,576 bytes.
                    if (info.Length > SOptions.Instance.MaxLogSize * 1024)
                    {
                        ShiftLogs(filePath);
                    }
                }

                _fileInfo = new FileInfo(filePath);
                // The mutex name is the full path with backslashes removed. MachineMutex adds the
                // Global\ prefix, and this call waits up to 10 seconds for another holder.
                using (new MachineMutex("log", _fileInfo.FullName.Replace("\\", ""), true, 10))
                {
                    lock (_fileInfo)
                    {
                        // Opening for append creates the file if it is absent and confirms it is
                        // writable before the header is logged.
                        writer = _fileInfo.AppendText();
                        try
                        {
                            writer.Write("");
                        }
                        finally
                        {
                            if (writer != null)
                                writer.Dispose();
                        }
                    }
                }
                // Success re-arms reporting, so the next failure reaches the event log again.
                logFailure = false;
            }
            catch (Exception ex)
            {
                String message = string.Format("Cannot write into log file {0}: {1}", filePath, ex.Message);
                // Only the first of consecutive failures is reported, and the header is skipped.
                // _fileInfo may already point at the new path, so later appends still try it.
                if (!logFailure)
                {
                    EventLog.WriteEvent("CylenoLog", new EventInstance(1, 0, EventLogEntryType.Error), message);
                    logFailure = true;
                }
                return;
            }

            if (!writeHeader)
                return;
            // Each header line goes through AppendToLog, so it takes the mutex and passes the
            // level filter at the default level 1.
            AppendToLog(String.Format("Log has been started by {0}\\{1} user ({2})",
                                            Environment.UserDomainName, Environment.UserName,
                                            Environment.UserInteractive
                                                ? "Interactive"
                                                : "Non-interactive"), Severity.Info);
            AppendToLog(string.Format("Logging level is {0}", SOptions.Instance.Logginglevel));
            AppendToLog(String.Format("OS: {0}", Environment.OSVersion.ToString()));
            AppendToLog(String.Format("Module: {0} version: {1}", System.Reflection.Assembly.GetEntryAssembly().Location,
                                      FileVersionInfo.
                                          GetVersionInfo(System.Reflection.Assembly.GetEntryAssembly().Location).
                                          FileVersion));

            // Lists every address DNS returns for the machine name. With addresses A and B the
            // line reads "IP address: A, B" once the trailing comma and space are removed.
            IPAddress[] addresseslist = Dns.GetHostAddresses(Environment.MachineName);

            string ips = "";

            foreach (IPAddress ip in addresseslist)
                ips = ips + ip.ToString() + ", ";

            AppendToLog("IP address: " + ips.Remove(ips.Length - 2));
        }
        /// <summary>
        /// Rotates numbered copies of a log. Files matching FileName*Extension are ordered, then
        /// walked from last to first, so each move's destination has already been moved or deleted.
        /// The file at index i becomes FileName(i+1)Extension; those at index MaxLogCount-1 or
        /// beyond are deleted. With MaxLogCount 3 and log.txt, log1.txt, log2.txt: log2 is deleted,
        /// log1 becomes log2, and log.txt becomes log1.
        /// </summary>
        public static void ShiftLogs(string lp)
        {
            string FileName = Path.GetFileNameWithoutExtension(lp);
            string Extension = Path.GetExtension(lp);
            string Directory = Path.GetDirectoryName(lp);
            string[] Files = System.IO.Directory.GetFiles(Directory, String.Format("{0}*{1}", FileName, Extension),
                                                          SearchOption.TopDirectoryOnly);

            List<String> oldLogs = new List<string>(Files);
            // Shorter names sort first, so name2 comes before name10 and the order follows age.
            oldLogs.Sort(delegate(string a, string b)
                         {
                             return a.Length != b.Length ? a.Length.CompareTo(b.Length) : string.CompareOrdinal(a, b);
                         });

            for (Int32 i = oldLogs.Count - 1; i >= 0; i--)
            {
                if (i >= SOptions.Instance.MaxLogCount - 1)
                {
                    File.Delete(oldLogs[i]);
                    continue;
                }
                File.Move(oldLogs[i], String.Format("{0}{1}{2}{3}{4}", Directory,
                                                    Path.DirectorySeparatorChar, FileName, (i + 1), Extension));
            }
            // File.Delete ignores a missing file, so this does nothing once the first name has
            // been moved away.
            File.Delete(oldLogs[0]);
        }

        /// <summary>
        /// Every overload packs text, severity and level into an array for the private writer.
        /// Defaults are Info and level 1, and the overloads taking only a level always log as Info.
        /// </summary>
        public static void AppendToLog(string str) {
            AppendToLog(new Object[] { str });
        }
        public static void AppendToLog(string str, Int32 level) {
            AppendToLog(new Object[] { str, Severity.Info, level });
        }
        public static void AppendToLog(string str, LogFile.Severity severity) {
            AppendToLog(new Object[] { str, severity, 1 });
        }
        public static void AppendToLog(string str, Int32 level, Severity severity)
        {
            AppendToLog(new Object[] { str, severity, level });
        }
        public static void AppendToLog(LogFile.Severity severity, string format, params Object[] args) {
            AppendToLog(string.Format(format, args), severity);
        }
        public static void AppendToLog(Int32 level, string format, params Object[] args)
        {
            AppendToLog(string.Format(format, args), level);
        }
        public static void AppendToLog(Int32 level, LogFile.Severity severity, string format, params Object[] args) {
            AppendToLog(string.Format(format, args), level, severity);
        }

        /// <summary>
        /// Unpacks args by position: [0] text, [1] severity, [2] level. A line is written only when
        /// level &lt;= Logginglevel, so level 1 lines appear at Logginglevel 1 and above, while
        /// level 3 lines need at least 3.
        /// </summary>
        private static void AppendToLog(params Object[] args)
        {
            string str;
            Severity severity;
            Int32 level;

            if (_fileInfo == null)
            {
                return;
            }

            String fileName;

            try
            {
                fileName = _fileInfo.FullName;
                using (new MachineMutex("log", fileName.Replace("\\", ""), true, 10))
                {
                    str = (string) args[0];
                    severity = Severity.Info;
                    level = 1;

                    if (args.Length > 1)
                        severity = (Severity) args[1];

                    if (args.Length > 2)
                        level = (Int32) args[2];

                    if (level <= SOptions.Instance.Logginglevel)
                    {
                        // If another process deleted or rotated the file away, NewLog recreates it
                        // with a fresh header. NewLog's header writes re-enter this method while
                        // this thread already owns the named mutex, which a Windows mutex allows
                        // for its owner.
                        if (!File.Exists(_fileInfo.FullName))
                            NewLog(_fileInfo.FullName);
                        using (StreamWriter file = _fileInfo.AppendText())
                        {
                            // Writes "[time]Severity", two spaces per level, then the text. A
                            // level 2 Warning "disk low" gives "[time]Warning    disk low".
                            // Newlines become a literal \n and carriage returns are dropped, so
                            // each entry stays on one line.
                            file.Write(String.Format("[{0}]{1}{3}{2}\r\n", DateTime.Now.ToString(),
                                                     severity.ToString(),
                                                     str.Replace("\n", "\\n").Replace("\r", ""),
                                                     new string(' ', level*2)));
                        }
                    }
                }
                logFailure = false;
            }
            catch (Exception ex)
            {
                String message =
                    string.Format("Cannot write into log file {0}: {1}", _fileInfo.FullName, ex.Message);
                if (!logFailure)
                {
                    EventLog.WriteEvent("CylenoLog", new EventInstance(1, 0, EventLogEntryType.Error), message);
                    logFailure = true;
                }
            }
        }

        /// <summary>
        /// Public and shared by NewLog and the writer. True once a failure has been reported; the
        /// next successful write clears it.
        /// </summary>
        public static bool logFailure = false;
    }
}
