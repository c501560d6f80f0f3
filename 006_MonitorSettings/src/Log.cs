/*
 * Provides one lazily created logger that appends timestamped lines to a text file. Every write
 * opens the file in append mode, writes, and closes it inside a lock on the instance. Any I/O
 * error is swallowed, so logging never throws to callers. Until SetLogPath runs, the file name is
 * relative and resolves against the process's current directory. Init writes a session header, and
 * the Write overloads add plain text or an exception chain.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace MonitorSettings
{
    class Log
    {
        private static Log    m_Log;
		private string  m_FileName = DEFAULT_FILE_NAME;
		
		private const string DEFAULT_FILE_NAME = "MonitorSettingsLog.log";

		private Log()
		{
			
		}

		public static Log Instance()
		{
			if(m_Log == null)
			{
				m_Log = new Log();
			}

			return m_Log;
		}

		/// <summary>
		/// Joins the directory with the platform separator, so "logs" becomes
		/// "logs\MonitorSettingsLog.log" on Windows; later writes use this path.
		/// </summary>
		public void SetLogPath(string i_LogPath)
		{
			m_FileName = i_LogPath + Path.DirectorySeparatorChar + DEFAULT_FILE_NAME;
		}

		/// <summary>
		/// Starts a session block with the OS version and the administrator check from Utils;
		/// failures, including one from that check, are ignored.
		/// </summary>
		public void Init()
		{
			try
			{
				lock(this)
				{
					StreamWriter sw = new StreamWriter(m_FileName, true);
					sw.WriteLine("{0}: {1}", DateTime.Now.ToString(), "---New Session---");
					sw.WriteLine("Windows Version: {0}", Environment.OSVersion.VersionString);
					sw.WriteLine("UserIsAdmin: {0}", Utils.IsUserAdministrator().ToString());

					sw.Close();
				}
			}
			catch(Exception)
			{
			}

		}

        /// <summary>
        /// write further from new string
        /// </summary>
        /// <param name="i_Expr"> string to write </param>
        public void Write(string i_Expr)
        {
            try
            {
				lock(this)
				{
					StreamWriter sw = new StreamWriter(m_FileName, true);

					sw.WriteLine("{0}: {1}", DateTime.Now.ToString(), i_Expr);
					sw.Close();
				}
            }
            catch(Exception)
            {
            }
        }

        /// <summary>
        /// write exception to the log file
        /// </summary>
        /// <param name="i_Exception"> exception object </param>
        public void Write(Exception i_Exception)
        {
            try
            {
				lock(this)
				{

					StreamWriter sw = new StreamWriter(m_FileName , true);
                    char[] sep = { '\r', '\n' };
                    // Trims CR and LF from both ends of each message, then writes every inner
                    // exception on its own tab-indented line, innermost last.
                    sw.WriteLine("{0}: {1}", DateTime.Now.ToString(), i_Exception.Message.Trim(sep));
                    while (i_Exception.InnerException != null)
                    {
                        sw.WriteLine("\t{0}", i_Exception.InnerException.Message.Trim(sep));
                        i_Exception = i_Exception.InnerException;
                    }
					sw.Close();
				}
            }
            catch(Exception)
            {
            }

        }

        /// <summary>
        /// writes additional description with the exception information
        /// </summary>
        /// <param name="i_Exception"> exception </param>
        /// <param name="i_Verbose">additional description</param>
        public void Write(Exception i_Exception, string i_Verbose)
        {
            try
            {
				lock(this)
				{
        
					StreamWriter sw = new StreamWriter(m_FileName, true);
                    char[] sep = { '\r', '\n' };
                    // Puts the caller's description before the outer message on the first line;
                    // inner exceptions follow as in the single-argument overload.
                    sw.WriteLine("{0}: {1} - {2}", DateTime.Now.ToString(), i_Verbose, i_Exception.Message.Trim(sep));
                    while (i_Exception.InnerException != null)
                    {
                        sw.WriteLine("\t{0}", i_Exception.InnerException.Message.Trim(sep));
                        i_Exception = i_Exception.InnerException;
                    }
					sw.Close();
				}
            }
            catch(Exception)
            {
            }

        }
    }
}
