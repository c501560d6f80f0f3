/*
 * Log keeps one instance per file name in a static dictionary. CreateInstance returns the cached
 * instance or builds a new one, and the path-and-name overload derives a dated file name that
 * changes once a month has passed. Each write locks the instance, makes sure the directory exists,
 * then opens, appends and closes the file, so no handle stays open between calls. Exception
 * logging formats the whole chain of inner exceptions. SerializeUtils converts an object to a
 * BinaryFormatter byte array and back.
 */
using System;
using System.Threading;
using System.IO;
using System.Collections.Generic;

namespace Utilities
{
	public class Log
	{
        #region Static Fields
        /// <summary>
        /// Keys are full file names compared with the default case-sensitive string comparer.
        /// </summary>
        static Dictionary<string, Log> m_Logs = new Dictionary<string, Log>();
        /// <summary>
        /// The date embedded in generated file names. It is set on first use and reset when it is a
        /// month or more old.
        /// </summary>
        static DateTime last_log_date = DateTime.MinValue;
        #endregion
		private string mFileName;

		public string FileName
		{
			get { return mFileName; }
		}
		
		/// <summary>
		/// Opening and closing a writer first makes an unwritable path throw here, before anything
		/// is cached. With append false this also empties the file.
		/// </summary>
		private Log(string FileName, bool append)
		{
			if (string.IsNullOrEmpty(FileName))
				throw (new ArgumentNullException("FileName is empty"));
				
			// Check if log file can be opened for writing (or appending)
			using (StreamWriter writer = new StreamWriter(FileName, append)) { writer.Close(); }

			mFileName = FileName;
		}
        public static Log CreateInstance(string path, string log_name)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            if (last_log_date == DateTime.MinValue)
            {
                last_log_date = DateTime.Now;
            }
            else
            {
                // Example: a stored date one month or more before now clears the cache and takes
                // today's date, so later calls write to a new file. Calls inside the month reuse
                // the stored date and share one file.
                if (last_log_date <= DateTime.Now.AddMonths(-1))
                {
                    m_Logs.Clear();
                    last_log_date = DateTime.Now;
                }
            }
            // The name has the form <path><separator><log_name>-log(dd-MM-yy).txt and uses the
            // stored date, not today's.
            string files_name = path + Path.DirectorySeparatorChar + log_name + "-log(" + last_log_date.ToString("dd-MM-yy") + ").txt";
            return Log.CreateInstance(files_name, true);
        }

        public static void DestroyInstance(string path, string log_name)
        {
            string files_name = path + Path.DirectorySeparatorChar + log_name + "-log("+last_log_date.ToString("dd-MM-yy")+").txt";
        }
        public static void DestroyInstance(string FileName)
        {
            string locker;
            Log logCache;
            // Locks the FileName string object that was passed in. The Log stays in m_Logs after
            // Close, so CreateInstance still returns it.
            Monitor.Enter(locker = FileName);
            try
            {
                if (m_Logs.TryGetValue(FileName, out logCache) &&
                    logCache != null)
                {
                    logCache.Close();
                }
            }
            finally { Monitor.Exit(locker); }
        }

		/// <summary>
		/// A cached instance is returned whatever append says, so append only matters the first
		/// time a file name is seen.
		/// </summary>
		static public Log CreateInstance(string FileName, bool append)
		{
			Log logCache;
            if (m_Logs.TryGetValue(FileName, out logCache) &&
                 logCache != null)
            {
                return logCache;
            }

            logCache = new Log(FileName, append);
            // Add throws if the key already exists, which here can only happen when a null was
            // stored under it.
            m_Logs.Add(FileName, logCache);

			return logCache;
		}

		private void Close()
		{
		}

		/// <summary>
		/// Clears the log file
		/// </summary>
		public void Clear()
		{
			// Truncates the file to zero length while holding the instance lock, so writes through
			// this instance cannot interleave with it.
			lock (this)
			{
				File.WriteAllText(mFileName, string.Empty);
			}
		}

		/// <summary>
		/// Write empty line to log
		/// </summary>
		public void WriteLine()
		{
			lock (this)
			{
				// Check directory existance 
				string logDirectory = Path.GetDirectoryName(mFileName);
				if (!Directory.Exists(logDirectory)) Directory.CreateDirectory(logDirectory);
			
				using (StreamWriter writer = new StreamWriter(mFileName, true))
				{
					writer.WriteLine();
					writer.Close();
				}
			}
		}


		/// <summary>
		/// Write message to log
		/// </summary>
		/// <param name="message"></param>
		public string WriteToLog(string message)
		{
			lock (this)
			{
				// Check directory existance 
				string logDirectory = Path.GetDirectoryName(mFileName);
				if (!Directory.Exists(logDirectory)) Directory.CreateDirectory(logDirectory);
				
				using (StreamWriter writer = new StreamWriter(mFileName, true))
				{
					writer.WriteLine(message);
					writer.Close();
				}
			}
			return message;
		}

		/// <summary>
		/// Write a line of a certain character with a certain length to the log
		/// </summary>
		/// <param name="character"></param>
		/// <param name="count"></param>
		public void WriteCharacters(char character, int count)
		{
			// Example: ('-', 3) writes "---" and a line break. A count of zero or less writes only
			// the line break.
			lock (this)
			{
				// Check directory existance 
				string logDirectory = Path.GetDirectoryName(mFileName);
				if (!Directory.Exists(logDirectory)) Directory.CreateDirectory(logDirectory);

				using (StreamWriter writer = new StreamWriter(mFileName, true))
				{
					for (int i = 0; i < count; i++)
					{
						writer.Write(character);
					}
					writer.WriteLine();
					writer.Close();
				}
			}
		}

		/// <summary>
		/// builds a log-friendly string, a 'toString()' of the exception
		/// </summary>
		/// <param name="exc">the exception to log info about</param>
		/// <returns>log-friendly string</returns>
		private string GetExceptionLogMessage(Exception exc)
		{
			string logMessage = "---\r\n";
		
			logMessage += string.Format("Type: {0}\r\nMessage: {1}\r\nSource: {2}\r\nStack Trace: {3}\r\n", 
				exc.GetType().ToString(), exc.Message, exc.Source, exc.StackTrace);

			// Recurses down the InnerException chain, wrapping each inner block in Begin and End
			// markers, so nested exceptions appear nested in the text.
			if (exc.InnerException != null)
			{
				string message = this.GetExceptionLogMessage(exc.InnerException);
				logMessage += "----- Begin Inner exception -----\r\n";
				logMessage += message;
				logMessage += "----- End Inner exception -----\r\n";
			}

			return logMessage + "---\r\n";
		}


		/// <summary>
		/// this method simply logs an exception message, nothing more
		/// </summary>
		/// <param name="exc">exception to log</param>
		public string LogAllExceptionInfo(Exception exc)
		{
			// Adds the current date and time around the formatted chain, writes it, and returns
			// the exact text that was logged.
			string logMessage = string.Format(
				"===== Begin Exception =====\r\nDate: {0}\r\nTime: {1}\r\n{2}\r\n===== End Exception =====\r\n",
				DateTime.Now.ToShortDateString(), DateTime.Now.ToLongTimeString(), this.GetExceptionLogMessage(exc));
			return WriteToLog(logMessage);
		}

	}

	public static class SerializeUtils<T>
	{
		/// <summary>
		/// The object graph of T must be marked serializable, or BinaryFormatter throws.
		/// </summary>
		public static byte[] Serialize(T theObj)
		{
			byte[] theResult = null;
			
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter ser = 
				new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			using (MemoryStream stream = new MemoryStream()) 
			{
				ser.Serialize(stream, theObj);
				theResult = stream.ToArray();
			}

			return theResult;
		}

		/// <summary>
		/// The cast throws InvalidCastException if the bytes hold an object that is not a T.
		/// </summary>
		public static T Deserialize(byte[] buf)
		{
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = 
				new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

			using (MemoryStream ms = new MemoryStream(buf))
			{
				return (T) bf.Deserialize(ms);
			}
		}
	}
}
