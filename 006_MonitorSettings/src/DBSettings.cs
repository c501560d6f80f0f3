/*
 * Wraps one SMO connection to a SQL Server and uses it to find servers and databases, recognise
 * and version-check the monitor database, and create, update, check, register or drop it.
 * connectServer must run first: it sets _sqlServer, which most other methods require. Without it
 * they return false or -1, or throw InvalidOperationException. The database name defaults to
 * "monitor" until setDBName changes it. The credentials captured at connect time are passed to the
 * native helper library before each native call, because those calls take no arguments of their
 * own. Native failures are written to Log and rethrown.
 */
using System;
using System.Text;
using System.IO;
using System.ServiceProcess;
using System.Collections.Specialized;
using System.Runtime.InteropServices;
using System.DirectoryServices;
using System.Security.Principal;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Net;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Common;


namespace MonitorSettings
{
	internal class DBSettings
	{
        private const string DB_DEPLOY_SCRIPT = "db.sql";

		/// <summary>
		/// Base registry path; registerDB and unregisterDB append "db_config" to it under both
		/// HKEY_LOCAL_MACHINE and HKEY_CURRENT_USER.
		/// </summary>
		public static string REG_MONITOR_KEY_PATH = @"SOFTWARE\Cyleno\Cyleno Monitor for VMware\";
		
		public static int CurrentMonitorVersion = 450;

		/// <summary>
		/// Stays null until connectServer succeeds in creating it, and disconnectServer sets it
		/// back to null; every operation below checks it first.
		/// </summary>
		private Server  _sqlServer = null;

		/// <summary>
		/// Target database for every check, create, update, register and drop call; set through
		/// setDBName.
		/// </summary>
		private string DBName = "monitor";

		private string serverName = "";

        private string m_Username = "";
        private string m_Password = "";

		public DBSettings()
		{
		}

        /// <summary>
        /// Must be called before Run or CheckDataIntegrity, because those native entry points take
        /// no server, database or credentials themselves.
        /// </summary>
        [DllImport("SetupHelper.dll")]
        private static extern void SetDatabaseOptions(
            [MarshalAs(UnmanagedType.LPWStr)]string i_Server,
            [MarshalAs(UnmanagedType.LPWStr)]string i_DBName,
            [MarshalAs(UnmanagedType.LPWStr)]string i_Username,
            [MarshalAs(UnmanagedType.LPWStr)]string i_Password
            );

        [DllImport("SetupHelper.dll")]
        private static extern void CreateDatabase();

        [DllImport("SetupHelper.dll")]
        private static extern void Run();

        /// <summary>
        /// Callers read this right after a native call: after Run any value above 0 is a failure,
        /// after CheckDataIntegrity only the value 2 is.
        /// </summary>
        [DllImport("SetupHelper.dll")]
        private static extern int GetStatus();

        /// <summary>
        /// Fills the caller's buffer with at most count characters; every caller here passes a
        /// 1024-capacity StringBuilder and 1024.
        /// </summary>
        [DllImport("SetupHelper.dll")]
        private static extern void GetStatusText([MarshalAs(UnmanagedType.LPWStr)]StringBuilder status, int count);

        [DllImport("SetupHelper.dll")]
        private static extern bool CheckDataIntegrity(bool i_Fix);

		public void setDBName(string newName)
		{
            this.DBName = newName;
		}

		/// <summary>
		/// Lists the servers SMO finds on the network, taking the first column of each returned
		/// row; the collection is empty when none answer.
		/// </summary>
		public StringCollection enumInstances()
		{
			StringCollection Data = new StringCollection();
            DataTable dt = SmoApplication.EnumAvailableSqlServers();
            foreach (DataRow row in dt.Rows)
            {
                
                    Data.Add(row[0].ToString());
            }

            return Data;
		}

		/// <summary>
		/// Appends the names of non-system databases to the caller's collection without clearing it
		/// first, and adds nothing when not connected.
		/// </summary>
		public void enumDatabases(StringCollection sc)
		{
            if (_sqlServer == null) return;

            for (int i = 0; i < this._sqlServer.Databases.Count; i++)
            {
                if (this._sqlServer.Databases[i].IsSystemObject == false)
                {
                    sc.Add(this._sqlServer.Databases[i].Name);
                }
            }
		}

        /// <summary>
        /// A non-empty UserName switches SMO to Windows impersonation with the given password,
        /// while an empty one connects as the current Windows user. The method returns true or lets
        /// the exception from Connect propagate.
        /// </summary>
        public bool connectServer(string FullSQLServerName, string UserName, string Pass)
        {
            _sqlServer = null;

            serverName = FullSQLServerName;
            _sqlServer = new Server(FullSQLServerName);

            if (UserName.Length > 0)
            {
                _sqlServer.ConnectionContext.LoginSecure = true;
                _sqlServer.ConnectionContext.ConnectAsUser = true;
                _sqlServer.ConnectionContext.ConnectAsUserName = UserName;
                _sqlServer.ConnectionContext.ConnectAsUserPassword = Pass;

                m_Username = UserName;
                m_Password = Pass;
            }
            else
            {
                string d = Environment.UserDomainName;
                m_Username = "";
                m_Password = "";
            }

            if (m_Username.Length > 0)
            {
                int pos = m_Username.IndexOf('@');
                if (pos != -1)
                {
                    string host = m_Username.Substring(pos + 1);
                    string username = m_Username.Substring(0, pos);

                    m_Username = host + "\\" + username;
                }
            }

            // Connect throws when the server is unreachable or the login fails, so the true result
            // only means it succeeded.
            _sqlServer.ConnectionContext.Connect();
            return true;
        }

		/// <summary>
		/// Disconnects if connected and clears the server, so later calls behave as not connected;
		/// always returns true.
		/// </summary>
		public bool disconnectServer(string FullSQLServerName)
		{
			if(_sqlServer != null)
			{
				_sqlServer.ConnectionContext.Disconnect();
			}
			
			_sqlServer = null;

			return true;
		}

        /// <summary>
        /// Returns 0 only when DBName contains all three tables Triggered_Alarms, Actions and
        /// Alarms, and -1 otherwise or when not connected. Each match is removed from the list; for
        /// example, a database with only Alarms and Actions leaves one name, so the result is -1.
        /// </summary>
        public int CheckIfMonitorDB()
        {
            if (this._sqlServer == null)
            {
                return -1;
            }
           
            Database monitorDB = _sqlServer.Databases[DBName];
            TableCollection tc = monitorDB.Tables;
            StringCollection monTable = new StringCollection();
            monTable.Add("Triggered_Alarms");
            monTable.Add("Actions");
            monTable.Add("Alarms");

            foreach (Table t in tc)
            {
                if (monTable.Contains(t.Name))
                {
                    monTable.Remove(t.Name);
                }
            }

            if (monTable.Count == 0)
            {
                //posible monitor DB
                return 0;
            }

            return -1;
        }

		/// <summary>
		/// Returns -1 when not connected or the database lacks the three monitor tables. Returns 0
		/// when the database is absent or has no version procedure. Otherwise it returns the int in
		/// the first column of the procedure's result, or 0 if that result has no rows.
		/// </summary>
		public int checkDB()
		{
			int currentVersion = 0;
			bool result = false;

			if(_sqlServer == null) return -1;

			result = _sqlServer.Databases.Contains(DBName);
			if(!result) return 0;

            string connStr;

            // Builds a separate ADO.NET connection string from the name given to connectServer. It
            // uses SSPI with UID and PWD when an impersonation user was set, and a trusted
            // connection otherwise.
            connStr = "server=" + serverName + ";database=" + DBName + ";";
            if (_sqlServer.ConnectionContext.ConnectAsUserName.Length > 0)
            {
                connStr += "Integrated Security=SSPI;UID=" + _sqlServer.ConnectionContext.ConnectAsUserName + ";PWD=" + _sqlServer.ConnectionContext.ConnectAsUserPassword;
            }
            else
            {
                connStr += "Trusted_Connection=yes";
            }


			SqlConnection conn = new SqlConnection(connStr);
			
            // The table check runs through SMO before the ADO.NET connection is opened, so a
            // foreign database returns -1 without any SQL being sent.
            if (this.CheckIfMonitorDB() == -1)
            {
                return -1;
            }


			// Looks in sysobjects for a stored procedure with this name; an empty result is
			// treated as a database too old to carry a version.
			SqlCommand com = new SqlCommand("select * from sysobjects where id = object_id(N'sp_veeamdbver')  and OBJECTPROPERTY(id, N'IsProcedure') = 1", conn);
			com.CommandType = CommandType.Text;
			com.Connection.Open();
			SqlDataReader reader = com.ExecuteReader();
			if(!reader.Read())
			{
				//not such procedure
				//considered to be old db
				reader.Close();
				conn.Close();
				return 0;
			}

			reader.Close();
            com.Dispose();

			// The command text is just the procedure name, which SQL Server runs as an EXEC; it
			// reuses the connection opened above.
			com = new SqlCommand("sp_veeamdbver", conn);
			SqlDataReader rdr = com.ExecuteReader();
			if(rdr.HasRows)
			{
				rdr.Read();
				// The cast requires the first column to be a SQL int; any other type throws
				// InvalidCastException.
				currentVersion = (int)rdr.GetValue(0);
			}

			conn.Close();

			return currentVersion;
		}

		/// <summary>
		/// Hands server, database and stored credentials to the native helper, then runs it. A
		/// positive status becomes an exception carrying the helper's text, which is logged and
		/// rethrown. Returns false only when not connected.
		/// </summary>
		public bool CreateDB()
		{
            if (_sqlServer == null)
            {
                return false;
            }

            try
            {
                SetDatabaseOptions(_sqlServer.Name, DBName, m_Username, m_Password);
                Run();
                int err = GetStatus();
                if (err > 0)
                {
                    StringBuilder msg = new StringBuilder(1024);
                    GetStatusText(msg, 1024);
                    throw new Exception(msg.ToString());
                }

            }
            catch (Exception e)
            {
                Log.Instance().Write(e);
                throw;
            }


            return true;
		}

        /// <summary>
        /// Unlike CreateDB, throws InvalidOperationException when not connected. It checks without
        /// fixing, treats status 2 as an error, and otherwise returns the native result.
        /// </summary>
        public bool CheckIntegriry()
        {
            if (_sqlServer == null)
            {
                throw new InvalidOperationException();
            }

            try
            {
                SetDatabaseOptions(_sqlServer.Name, DBName, m_Username, m_Password);

                bool val = CheckDataIntegrity(false);

                if (GetStatus() == 2)
                {
                    StringBuilder msg = new StringBuilder(1024);
                    GetStatusText(msg, 1024);
                    throw new Exception(msg.ToString());
                }
                return val;
            }
            catch (Exception e)
            {
                Log.Instance().Write(e);
                throw;
            }
        }

        /// <summary>
        /// Same sequence as CheckIntegriry, but passes true so the native helper repairs what it
        /// finds; its boolean result is not used.
        /// </summary>
        public void FixIntegrity()
        {
            if (_sqlServer == null)
            {
                throw new InvalidOperationException();
            }

            try
            {
                SetDatabaseOptions(_sqlServer.Name, DBName, m_Username, m_Password);

                CheckDataIntegrity(true);

                if (GetStatus() == 2)
                {
                    StringBuilder msg = new StringBuilder(1024);
                    GetStatusText(msg, 1024);
                    throw new Exception(msg.ToString());
                }
            }
            catch (Exception e)
            {
                Log.Instance().Write(e);
                throw;
            }
        }

        /// <summary>
        /// Runs the same native sequence as CreateDB: options, Run, then a status above 0 raised as
        /// an exception.
        /// </summary>
        public bool updateDB()
        {
            if (_sqlServer == null)
            {
                return false;
            }

            try
            {
                SetDatabaseOptions(_sqlServer.Name, DBName, m_Username, m_Password);
                Run();
                int err = GetStatus();
                if (err > 0)
                {
                    StringBuilder msg = new StringBuilder(1024);
                    GetStatusText(msg, 1024);
                    throw new Exception(msg.ToString());
                }

            }
            catch (Exception e)
            {
                Log.Instance().Write(e);
                throw;
            }


            return true;

        }


        /// <summary>
        /// Writes host and db_name under HKEY_LOCAL_MACHINE and again under HKEY_CURRENT_USER, plus
        /// service_host under HKEY_CURRENT_USER only. Returns false if either key cannot be
        /// created, which can leave the machine key written and the user key not.
        /// </summary>
        public bool registerDB()
        {
            if (_sqlServer == null)
            {
                return false;
            }

            RegistryKey reg = Registry.LocalMachine;
            reg = reg.CreateSubKey(REG_MONITOR_KEY_PATH + "db_config");
            if (reg == null)
            {
                return false;
            }

            string servName = _sqlServer.Name.ToString();
            string localhost = "";
            // Only the host part is lowercased and has "localhost" replaced by the machine name,
            // so on machine "srv1", "LOCALHOST\SQLEXPRESS" becomes "srv1\SQLEXPRESS" with the
            // instance case kept. A name without a backslash is lowercased whole.
            int pos = servName.IndexOf('\\');
            if (pos != -1)
            {
                localhost = servName.Substring(0, pos);
                localhost = localhost.ToLower();
                localhost = localhost.Replace("localhost", Dns.GetHostName());
                servName = localhost + "\\" + servName.Substring(pos + 1);
            }
            else
            {
                localhost = servName.ToLower();
                servName = localhost.Replace("localhost", Dns.GetHostName());
            }

            reg.SetValue("host", servName);
            reg.SetValue("db_name", this.DBName);


            reg = Registry.CurrentUser;
            reg = reg.CreateSubKey(REG_MONITOR_KEY_PATH + "db_config");
            if (reg == null)
            {
                return false;
            }

            reg.SetValue("host", servName);
            reg.SetValue("db_name", this.DBName);
            reg.SetValue("service_host", Dns.GetHostName());

            return true;

        }

        /// <summary>
        /// Removes the db_config key from both hives; the single-argument DeleteSubKeyTree throws
        /// when the key does not exist, so a second call fails.
        /// </summary>
        public bool unregisterDB()
        {
            if (_sqlServer == null)
            {
                return false;
            }

            RegistryKey reg = Registry.LocalMachine;
            reg.DeleteSubKeyTree(REG_MONITOR_KEY_PATH + "db_config");
            reg = Registry.CurrentUser;
            reg.DeleteSubKeyTree(REG_MONITOR_KEY_PATH + "db_config");

            return true;

        }

        public bool DropDB()
        {
            if (this._sqlServer == null)
            {
                return false;
            }

            if (this._sqlServer != null)
            {
                try
                {
                    // Clears this process's ADO.NET connection pools, such as the one checkDB
                    // used, and ends other sessions on the database. Failures here are only
                    // logged, so KillDatabase is still attempted, and its own exceptions
                    // propagate.
                    SqlConnection.ClearAllPools();
                    this._sqlServer.KillAllProcesses(this.DBName);
                }
                catch (Exception e)
                {
                    Log.Instance().Write(e);
                }

                this._sqlServer.KillDatabase(this.DBName);
                return true;
            }

            
            return false;
        }

		/// <summary>
		/// Splits a script into batches at lines that equal GO in any letter case, leaving the GO
		/// lines out. Text after the last GO is dropped, so "A\nGO\nB" yields only "A\n".
		/// </summary>
		private StringCollection ReadTSQLScript(StreamReader reader)
		{
			StringCollection sc = new StringCollection();

			string line;
			string entry = string.Empty;
			StringBuilder sb = new StringBuilder("\n");
		
			while(!reader.EndOfStream)
			{
				line = reader.ReadLine();
				sb.AppendFormat("{0}\n", line);

				if(line.ToUpper() == "GO")
				{
					sc.Add(entry);
					entry = string.Empty;
				}
				else
				{
					entry += line + "\n";
				}
			}
			return sc;
		}

	}
}
