/*
 * Writes formatted entries to a Storage. Each entry starts with a prefix of timestamp, thread id
 * and padded severity, and its continuation lines are indented to the prefix width. After each
 * write, if the storage has grown past LogsMaxSize plus the saved declaration, it is shifted and
 * the declaration from AddDeclaration is repeated at the new start. Failures inside the logger
 * never reach callers: they go to LoggingError, which raises LoggingErrorOccured and, unless
 * handled, writes to the Windows event log up to a configured count. Synchronized wraps a log so
 * that its writes are serialized on one lock.
 */
using System;
using System.Text;
using System.IO;
using System.Threading;
using System.Reflection;
using System.Net.NetworkInformation;

namespace Cyleno.Common
{
	public class VLog
	{
		#region Synchronized log class
		/// <summary>
		/// Shares the inner log's storage and options; its own state matters only for m_decl, and
		/// every write is delegated to the inner log under the lock.
		/// </summary>
		private class SynchronizedVLog : VLog
		{
			private VLog m_innerLog;
			/// <summary>
			/// The lock belongs to this wrapper, so writes made directly on the inner log, or
			/// through a second wrapper from another Synchronized call, are not serialized with
			/// these.
			/// </summary>
			private object m_syncLocker = new object();

			public SynchronizedVLog(VLog log)
				: base(log.Storage, log.Options)
			{
				m_innerLog = log;
			}

			protected override void LogIt(LogLevels level, Severity sev, string text, string desc)
			{
				lock (m_syncLocker)
				{
					// AddDeclaration runs on the wrapper; the wrapped log rotates and repeats it.
					m_innerLog.m_decl = m_decl;
					m_innerLog.LogIt(level, sev, text, desc);
				}
			}
		}
		#endregion
		#region Properties
		public bool IsSynchronized
		{
            // Synchronized returns an existing wrapper unchanged, so wrappers never nest.
            get { return this is SynchronizedVLog; }
		}
		public LogOptions Options
		{
            get { return m_options; }
		}
		public Storage Storage
		{
            get { return m_storage; }
		}
		public string TimeFormat
		{
			get	{ return m_timeFormat; }
			// Output uses the format of the log that runs LogIt; on a synchronized wrapper that is
			// the wrapped log, so set the format there.
			set	{ m_timeFormat = value; }
        }
        #endregion
		#region Misc stuff
		public VLog(Storage storage)
			: this(storage, LogOptions.Defaults)
		{
		}
		public VLog(Storage storage, LogOptions options)
		{
            Init(storage, options);
		}
		// initializes underlying storage using for logging
		private void Init(Storage storage, LogOptions options)
		{
			try
			{
                m_storage = storage;
				m_options = options;
				m_decl = string.Empty;
				// Day.month.year with a 24-hour clock.
				m_timeFormat = "dd.MM.yyyy HH:mm:ss";
			}
			catch (Exception exc)
			{
				LoggingError("Failed to initialize log{0}{1}", Environment.NewLine, exc.ToString());
			}
		}
		/// <summary>
		/// Call this before logging: until it runs, m_decl is empty and a rotation repeats no
		/// header. Any exception while building the header, for example from the assembly or
		/// network queries, is reported through LoggingError and leaves m_decl unchanged.
		/// </summary>
		public void AddDeclaration()
		{
			try
			{
				StringBuilder sb = new StringBuilder();
				BuildDeclaration(sb);

				m_decl = sb.ToString();

				m_storage.AppendLine("Starting new log");
				m_storage.AppendLine(m_decl);
			}
			catch (Exception exc)
			{
				LoggingError("Failed to add declaration{0}{1}", Environment.NewLine, exc.ToString());
			}
        }
        #endregion
		#region Logging methods
		// Message log

		public void Message(string text)
		{
			Message(text, null);
		}

		public void Message(string text, string desc)
		{
			// Overloads without a level take Options.LogLevel.
			Message(this.Options.LogLevel, text, desc);
		}

		public void Message(LogLevels level, string text)
		{
			Message(level, text, null);
		}

		public void Message(LogLevels level, string text, string desc)
		{
			LogIt(level, Severity.Message, text, desc);
		}

		// Warning log

		public void Warning(string text)
		{
			Warning(text, null);
		}

		public void Warning(string text, string desc)
		{
			Warning(this.Options.LogLevel, text, desc);
		}

		public void Warning(LogLevels level, string text)
		{
			Warning(level, text, null);
		}

		public void Warning(LogLevels level, string text, string desc)
		{
			LogIt(level, Severity.Warning, text, desc);
		}

		// Error log

		public void Error(string text)
		{
			Error(text, null);
		}

		public void Error(string text, string desc)
		{
			Error(this.Options.LogLevel, text, desc);
		}

		public void Error(LogLevels level, string text)
		{
			Error(level, text, null);
		}

		public void Error(LogLevels level, string text, string desc)
		{
			LogIt(level, Severity.Error, text, desc);
		}

		// Exception log

		public void Exception(Exception exc)
		{
			Exception(exc, null);
		}

		public void Exception(Exception exc, string text)
		{
			Exception(this.Options.LogLevel, exc, text);
		}

		public void Exception(LogLevels level, Exception exc, string text)
		{
			// With a null text, msg begins with a newline that the split discards, so the first
			// line of the exception's ToString output sits on the prefix line.
			LogIt(level, Severity.Error, text, exc.ToString());
		}

		protected virtual void LogIt(LogLevels level, Severity sev, string text, string desc)
		{
            try
			{
				// A null desc adds nothing; an empty desc adds a newline that the split below
				// removes.
				string msg = text + ((desc == null) ? string.Empty : Environment.NewLine + desc);
                // The severity is left-aligned in 10 characters, so "Info" gets six trailing
                // spaces and message text lines up across severities.
                string prefix = string.Format("[{1}] <{2}> {3,-10}", Environment.NewLine, DateTime.Now.ToString(this.TimeFormat), Thread.CurrentThread.ManagedThreadId, SeverityToString(sev));
				// RemoveEmptyEntries also drops any blank lines inside the text or description.
				string[] lines = msg.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
				// The indent equals the prefix width, so continuation lines start under the first
				// line's text.
				string ident = new string(' ', prefix.Length);
                
				for (int i = 1; i < lines.Length; i++)
					lines[i] = ident + lines[i];

				// The prefix has no line end of its own; the first line completes it.
				m_storage.Append(prefix);
				foreach (string line in lines)
					m_storage.AppendLine(line);

				if (IsSchiftNeeded())
				{
                    m_storage.AppendFormat("{0}{1}{0}", Environment.NewLine, "To be continue...");
					// After the shift, the continuation marker and the saved declaration begin the
					// new content.
					m_storage.Shift(this.Options.LogsMaxCount);
                    m_storage.AppendLine("Continue previous log...");
					m_storage.AppendLine(m_decl);
				}
			}
			catch (Exception exc)
			{
                // Storage name, text, description, severity and the exception go to the error
                // channel instead of the log.
                LoggingError("Cannot write into storage {1}.{0} Text: {2}{0}Description: {3}{0}Severity: {4}{0}{5}", Environment.NewLine, m_storage.FullName, text, desc, sev, exc.ToString());
			}
		}
		protected virtual string SeverityToString(Severity sev)
		{
			switch (sev)
			{
			case Severity.Message:
				return "Info";
			case Severity.Warning:
				return "Warning";
			case Severity.Error:
				return "Error";
			default:
				return "Unknown";
			}
		}
		protected virtual void BuildDeclaration(StringBuilder sb)
		{
			sb.AppendFormat("Log has been started by '{1}\\{2}' user ({3}){0}", Environment.NewLine, Environment.UserDomainName, Environment.UserName, Environment.UserInteractive ? "Interactive" : "Non-interactive");
			LogLevels level = this.Options.LogLevel;
			sb.AppendFormat("Logging level is {1} ({2}){0}", Environment.NewLine, (int)level, level.ToString());
			sb.AppendLine("OS: " + Environment.OSVersion.VersionString);

			Assembly assembly = Assembly.GetEntryAssembly();
			sb.AppendFormat("Module: {1}. File version: {2}, Assembly version: {3}{0}", Environment.NewLine, assembly.Location, System.Diagnostics.FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion, assembly.GetName().Version.ToString());

            // One line per interface, followed by unicast and gateway address lines only when the
            // interface has any.
            NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface networkInterface in networkInterfaces)
            {
                sb.AppendFormat("Network Interface, Name: {1}, Description: {2}, Interface Type: {3}, Operational Status: {4};{0}",
                    Environment.NewLine, networkInterface.Name, networkInterface.Description,
                    networkInterface.NetworkInterfaceType.ToString(), networkInterface.OperationalStatus.ToString());

                IPInterfaceProperties ipProperies = networkInterface.GetIPProperties();
                if (ipProperies.UnicastAddresses.Count > 0)
                {
                    sb.Append("\tUnicast IPAddresses:");
                    foreach (UnicastIPAddressInformation unicastIp in ipProperies.UnicastAddresses)
                        sb.AppendFormat(" {0};", unicastIp.Address.ToString());
                    sb.AppendLine();
                }

                if (ipProperies.GatewayAddresses.Count > 0)
                {
                    sb.Append("\tGateway IPAddresses:");
                    foreach (GatewayIPAddressInformation gatewayIpAdress in ipProperies.GatewayAddresses)
                        sb.AppendFormat(" {0};", gatewayIpAdress.Address.ToString());
                    sb.AppendLine();
                }
            }
		}
        #endregion
		#region Logging error handling
		private void LoggingError(string text, params object[] args)
		{
			LoggingError(string.Format(text, args));
		}
		private void LoggingError(string text)
		{
			// Counts every internal error, handled or not, for the life of this instance.
			m_internalErrorsOccured++;

            LoggingErrorEventArgs args = new LoggingErrorEventArgs(text);
            OnLoggingErrorOccured(args);

			// The event log is written only when no subscriber set Handled, internal-error logging
			// is on, and the count is within the limit. With a limit of 3, errors 1–3 are written
			// and later ones are not.
			if (!args.Handled && this.Options.LoggingInternalErrors && this.Options.LoggingInternalErrorsMaxCount >= m_internalErrorsOccured)
			{
				// Written under source "CylenoLog" with event id 1 and category 0, using the
				// possibly edited args.Text.
				System.Diagnostics.EventLog.WriteEvent("CylenoLog", new System.Diagnostics.EventInstance(1, 0, System.Diagnostics.EventLogEntryType.Error), args.Text);
			}
		}
		#endregion

        private LogOptions m_options;
        private int m_internalErrorsOccured;
        private Storage m_storage;
        private string m_decl;
        private string m_timeFormat;

        #region LoggingErrorOccured event
        public event EventHandler<LoggingErrorEventArgs> LoggingErrorOccured;

        /// <summary>
        /// Subscribers can set Handled to suppress the event log entry, or replace Text to change
        /// what is written.
        /// </summary>
        protected void OnLoggingErrorOccured(LoggingErrorEventArgs args)
        {
            if (LoggingErrorOccured != null)
                LoggingErrorOccured(this, args);
        }

        public class LoggingErrorEventArgs : EventArgs
        {
            public bool Handled;
            public string Text;

            public LoggingErrorEventArgs(string text)
            {
                this.Text = text;
            }
        }
        #endregion

        /// <summary>
        /// An existing wrapper is returned as is; any other log gets a new wrapper with its own
        /// lock.
        /// </summary>
        public static VLog Synchronized(VLog log)
        {
            if (log == null)
                throw new ArgumentNullException("log");
            else if (log is SynchronizedVLog)
                return log;
            else
                return new SynchronizedVLog(log);
        }

		private bool IsSchiftNeeded()
        {
            // With LogsMaxSize 1000 and a 200-character declaration, rotation happens once the
            // storage length exceeds 1202.
            return this.m_storage.Length > this.Options.LogsMaxSize + this.m_decl.Length + 2;
        }
	}
}
