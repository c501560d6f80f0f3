namespace Cyleno.Common
{
    /// <summary>
    /// Settings of a VLog: the level given to entries logged without one, the size in bytes past
    /// which the storage is shifted, the number of logs kept, and how internal errors are reported.
    /// </summary>
    public class LogOptions
    {
        /// <summary>
        /// Each call returns a new instance, so changing one log's options leaves the others alone.
        /// </summary>
        public static LogOptions Defaults
        {
            get { return new LogOptions(); }
        }

        LogLevels m_logLevel = LogLevels.Normal;
        long m_logsMaxSize = 1024 * 1024;
        int m_logsMaxCount = 10;
        bool m_loggingInternalErrors = true;
        int m_loggingInternalErrorsMaxCount = 10;

        public LogLevels LogLevel
        {
            get { return m_logLevel; }
            set { m_logLevel = value; }
        }

        public long LogsMaxSize
        {
            get { return m_logsMaxSize; }
            set { m_logsMaxSize = value; }
        }

        public int LogsMaxCount
        {
            get { return m_logsMaxCount; }
            set { m_logsMaxCount = value; }
        }

        public bool LoggingInternalErrors
        {
            get { return m_loggingInternalErrors; }
            set { m_loggingInternalErrors = value; }
        }

        public int LoggingInternalErrorsMaxCount
        {
            get { return m_loggingInternalErrorsMaxCount; }
            set { m_loggingInternalErrorsMaxCount = value; }
        }
    }
}
