/*
 * Sends exception text to the application log file, a message box, the console or the event-log
 * subscribers. FormatMessage builds that text by walking the InnerException chain from the
 * outermost exception inward, one message per line, optionally with each stack trace. The other
 * methods split or forward that text. Show and ToEventLog swallow any failure of the log-file
 * write, so the dialog or subscriber output still happens.
 */
using System;
using System.Text;

namespace CommonTools
{
    public static class CCatcher
    {
        public static void Write(string error)
        {
            // Each non-empty line becomes its own Error entry, because LogFile escapes newlines
            // inside a single entry. A message with a stack trace therefore yields one log entry
            // per stack line.
            string[] subStrings = error.Split
                (new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string msg in subStrings)
                LogFile.AppendToLog(msg, LogFile.Severity.Error);
        }

        public static void Write(Exception ex)
        {
            Write(FormatMessage(ex, true));
        }

        public static void Show(Exception ex)
        {
            try
            {
                Write(FormatMessage(ex, true));
            }
            catch
            {
            }

            // The dialog shows only the messages, without stack traces, and uses the entry
            // assembly's product name as its title.
            System.Windows.Forms.MessageBox.Show(FormatMessage(ex),
                    EnvironmentEx.GetProductName(),
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error);
        }

        public static void ToConsole(Exception ex)
        {
            string[] subStrings = FormatMessage(ex, true).Split
                    (new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string str in subStrings)
                Console.WriteLine(str);
        }

        public static void ToEventLog(Exception ex)
        {
            try
            {
                Write(ex);
            }
            catch
            {
            }

            // Subscribers get the messages only. The log file, written just above, also gets the
            // stack traces.
            EventLogSender.AppendToLog(FormatMessage(ex, false), CommonTools.LogFile.Severity.Error);
        }

        public static string FormatMessage(Exception ex)
        {
            return FormatMessage(ex, false);
        }

        ///<summary>
        ///Format exception message to string with details if required
        ///</summary>
        public static string FormatMessage(Exception ex, bool withStack)
        {
            StringBuilder sb = new StringBuilder();

            // ex.Message is read before any null check, so ex must not be null. For an outer
            // exception with one inner exception, the result is the outer message, a newline, then
            // the inner message.
            do
            {
                if (sb.Length > 0)
                    sb.Append(Environment.NewLine);

                sb.Append(ex.Message);

                // The stack trace is appended with no separator, so its first frame shares a line
                // with the message.
                if (withStack && ex.StackTrace != null)
                    sb.Append(ex.StackTrace);

                ex = ex.InnerException;

            } while (ex != null);

            return sb.ToString();
        }
    }
}
