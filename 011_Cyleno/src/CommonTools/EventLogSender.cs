/*
 * Passes log lines to in-process subscribers and writes them nowhere itself. AppendToLog packs the
 * text and optional severity into an array. The private overload unpacks them, defaulting to Info,
 * and raises OnAppendToLogEvent with a null sender and the current local time. With no subscriber
 * the call still returns true. If a handler throws, the error goes to the Windows event log
 * "CylenoLog" and false is returned.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace CommonTools
{
    public static class EventLogSender
    {
        public class AppendToLogEventArgs : EventArgs
        {
            public readonly LogFile.Severity Type;
            public readonly DateTime Date;
            public readonly string Text;
            
            public AppendToLogEventArgs(
                LogFile.Severity parType, DateTime parDate, string parText)
            {
                Type = parType;
                Text = parText;
                Date = parDate;
            }
        }
        
        private static EventHandler<AppendToLogEventArgs> _appendToLogHandler;
        public static event EventHandler<AppendToLogEventArgs> OnAppendToLogEvent
        {
            // On static accessors, Synchronized locks on the type, so concurrent add and remove
            // calls do not interleave.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _appendToLogHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _appendToLogHandler -= value; }
        }

        public static bool AppendToLog(string str) {
            return AppendToLog(new object[] { str });
        }
        public static bool AppendToLog(string str, LogFile.Severity type) {
            return AppendToLog(new object[] { str, type });
        }

        private static bool AppendToLog(params Object[] args)
        {
            try
            {
                string str = (string)args[0];
                LogFile.Severity severity = CommonTools.LogFile.Severity.Info;

                if (args.Length > 1)
                    severity = (LogFile.Severity)args[1];
            
                if (_appendToLogHandler != null)
                    _appendToLogHandler(null, new AppendToLogEventArgs(severity, DateTime.Now, str));
                
                return true;
            }
            catch (Exception ex)
            {
                EventLog.WriteEvent("CylenoLog",
                    new EventInstance(1, 0, EventLogEntryType.Error),
                    string.Format("Cannot write into log: {0}", ex.Message));

                return false;
            }

        }

        /// <summary>
        /// True while at least one handler is attached.
        /// </summary>
        public static bool EventsListen
        {
            get { return _appendToLogHandler != null; }
        }

    }
}
