/*
 * Static file logger. SetProduct must supply both a product and a name before anything is written.
 * It builds a path under local application data, creates the folder and deletes any earlier file,
 * so each setup starts an empty log. Every write opens, appends and closes the file. Failures are
 * stored in ErrorMessage and reported as a false return rather than thrown, and a failure during
 * setup sets a flag that silences all later writes and ShowLog. LogStart writes a header listing
 * whether each of a fixed set of software entries is installed, with its version and path.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace Utilities
{
	public static class Logger
	{
		private const string m_csLogSeparator = "---------------------------------------------------------------------";
		/// <summary>
		/// Set only by a failed initLogger and never reset in this class, so after a setup failure
		/// every write is skipped.
		/// </summary>
		private static bool error = false;
		/// <summary>
		/// Holds the last message written successfully. LogString drops a message equal to it, so
		/// identical consecutive messages appear once. Separators do not update it, so a repeat is
		/// still dropped across a separator.
		/// </summary>
		private static string tempDetails;
		private static string logFile;
		private static string errorMessage;
		private static string logPath = null;
		private static string product = null;
		private static string name = null;

		public static string ErrorMessage
		{
			get { return errorMessage; }
		}
		public static string LogPath
		{
			get { return logPath;}
		}

		static Logger()
		{
		}

		/// <summary>
		/// Collects the keys of every product in SystemInformation.Software and reports them
		/// through the key-list overload.
		/// </summary>
		static private string enumSoftware()
		{
			// Enumerate installed software
		
			List<string> ProdKeys = new List<string>();
			SystemInformation.Software.ForEach((SoftwareProduct sp) => { ProdKeys.Add(sp.Key); });

			return enumSoftware(ProdKeys);
		}

		static private string enumSoftware(IEnumerable<string> ProdKeys)
		{
			// Enumerate installed software

			string Res = "";
			SoftwareProduct sp;

			// Each key produces either a three-line block with name, version and install path, or
			// a single "Not Installed" line.
			foreach(string Key in ProdKeys)
			{
				if (SystemInformation.Software.Installed(Key))
				{
					sp = SystemInformation.Software[Key];
			
					Res += "     " + Utils.StringJoin(sp.ProductVendor, " ", sp.ProductName) + ":\r\n";
                    Res += "         Version:      " + Utils.StrToNotNullStr(sp.VersionFoundString) + ";\r\n";
					Res += "         Installed to: '" + Utils.StrToNotNullStr(sp.PathInstallRoot)  + "';\r\n";
				}
				else
					Res +=  "(!)  "+Key+" <Not Installed>!\r\n";
			}

			return Res;
		}



		static public void LogStart()
		{
			// Enumerate installed software
			SoftwareProducts SP_Collection = SystemInformation.Software;

			// Each key is checked with Software.Installed, and a false answer is logged as not
			// installed rather than skipped.
			string[] ProdKeys = {
				"Microsoft Windows NT",
				"Microsoft Office",
				"Microsoft Office Visio",
				"Microsoft Office Excel",
				"PDF Reader",
				"Cyleno Reporter"
			};

			LogString("Logging started:");
			WriteSeparator("Environment Info");
			// Passing "\r\n" as the substitute keeps the list's line breaks as CRLF in the file.
			LogString(" ... \n" + enumSoftware(ProdKeys) + "\r\n", "\r\n");
			WriteSeparator();
		}

		static private void initLogger()
		{
			try
			{
				// Until both parts are known, logFile stays null and every write returns false.
				if (string.IsNullOrEmpty(product))
					return;

				if (string.IsNullOrEmpty(name))
					return;

				// Example: product "App" and name "run.log" give
				// <LocalApplicationData>\Cyleno\App\run.log.
				logPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
							   + @"\Cyleno\" + product;
				logFile = logPath + @"\" + name;
				if (!System.IO.Directory.Exists(logPath))
				{
					System.IO.Directory.CreateDirectory(logPath);
				}

				// Deleting the previous file makes each successful setup start a fresh log.
				if (System.IO.File.Exists(logFile))
				{
					System.IO.File.Delete(logFile);
				}
			}
			catch (Exception e)
			{
				error = true;
				errorMessage = e.Message;
			}
		}

		/// <summary>
		/// A null argument keeps the earlier value, so product and name can be set in separate
		/// calls. Every call reruns initLogger, which deletes the current file.
		/// </summary>
		static public void SetProduct(string product, string name)
		{
			if (product != null)
				Logger.product = product;
			if (name != null)
				Logger.name = name;
			initLogger();
		}

		/// <summary>
		/// Записывает в лог текущее сообщение об ошибке и сведения о состоянии,
		/// переданное в метод необработанного исключения
		/// </summary>
		/// <param name="e"></param>
		static public bool LogException(Exception e)
		{
			return LogString(getLogString(e));
		}

		static private string getLogString(Exception e)
		{
			StringBuilder sb = new StringBuilder();

			sb.AppendLine(e.GetType().ToString());
			sb.AppendLine();
			sb.AppendLine(e.Message);
			sb.AppendLine();
			sb.AppendLine(e.StackTrace);

			return sb.ToString();
		}

		/// <summary>
		/// Записывает в лог текущее сообщение об ошибке и сведения о состоянии,
		/// переданное в метод необработанного исключения
		/// </summary>
		/// <param name="e"></param>
		/// <param name="LineCarriageSubstitute"></param>
		static public bool LogException(Exception e, string LineCarriageSubstitute)
		{
			return LogString(getLogString(e), LineCarriageSubstitute);
		}

		/// <summary>
		/// Записывает переданную в метод строку в лог
		/// </summary>
		/// <param logString="logString"></param>
		static public bool LogString(string logString)
		{
			return LogString(logString, Environment.NewLine);
		}

		/// <summary>
		/// Записывает переданную в метод строку в лог
		/// </summary>
		/// <param logString="logString"></param>
		/// <param LineCarriageSubstitute="LineCarriageSubstitute"></param>
		static public bool LogString(string logString, string LineCarriageSubstitute)
		{
			// Returns false only when the logger is unconfigured or the file write fails. A
			// message skipped as a duplicate or because of the setup error flag still returns
			// true.
			if (string.IsNullOrEmpty(logFile))
				return false;

			bool Res = true;
            if (logString != tempDetails & !error)
			{
				// Each line gets a timestamp. "\r" is removed and "\n" becomes the substitute, so
				// the substitute " | " turns "a\r\nb" into "a | b" on one line.
				string logLine = System.DateTime.Now.ToString()
							 + " - " + logString.Replace("\r","").Replace("\n",LineCarriageSubstitute) + "\r\n";

				try
				{
					StreamWriter log = System.IO.File.AppendText(logFile);
					log.Write(logLine);
					log.Close();
					// Updated only after a successful write, so a failed message can be retried.
					tempDetails = logString;
				}
				catch (Exception e)
				{
					Res = false;
					errorMessage = e.Message;
				}
			}

			return Res;
		}


		static public bool WriteSeparator()
		{
			if (string.IsNullOrEmpty(logFile))
				return false;

			bool Res = true;

			if (!error)
			{
				string logLine = m_csLogSeparator+"\r\n";

				try
				{
					StreamWriter log = System.IO.File.AppendText(logFile);
					log.Write(logLine);
					log.Close();
				}
				catch (Exception e)
				{
					Res = false;
					errorMessage = e.Message;
				}
			}

			return Res;
		}

		static public bool WriteSeparator(string SeparatorText)
		{
			if (string.IsNullOrEmpty(logFile))
				return false;

			bool Res = true;

			if (!error)
			{
				int Len_Separator = m_csLogSeparator.Length;
				int Len_Text = SeparatorText.Length;
				// The text is centred in dashes taken from the separator. With a 20-character
				// separator and 6-character text, each side gets (20-6)/2 = 7 dashes. Text longer
				// than the separator gets no dashes.
				int TextStart = Math.Max(0, (Len_Separator-Len_Text)/2);
				string mls_Blank = m_csLogSeparator.Substring(0,TextStart);

				string logLine = mls_Blank + SeparatorText + mls_Blank+ "\r\n";

				try
				{
					StreamWriter log = System.IO.File.AppendText(logFile);
					log.Write(logLine);
					log.Close();
				}
				catch (Exception e)
				{
					Res = false;
					errorMessage = e.Message;
				}
			}

			return Res;
		}



		/// <summary>
		/// Открывает лог-файл в программе Блокнот для просмотра пользователем
		/// </summary>
		static public bool ShowLog() 
		{
			if (string.IsNullOrEmpty(logFile))
				return false;

			bool Res = true;

			if (error)
				return false;

			try
			{
				System.Diagnostics.Process prc = new System.Diagnostics.Process();
				prc.StartInfo.FileName = "Notepad";
				prc.StartInfo.Arguments = logFile;
				prc.StartInfo.UseShellExecute = true;
				prc.Start();
			}

			catch (Exception e)
			{
				errorMessage = e.Message;
				Res = false;
			}

			return Res;
		}
	}
}
