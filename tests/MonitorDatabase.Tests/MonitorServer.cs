using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using SqlServerStandIn;

namespace MonitorDatabase.Tests
{
    /// <summary>
    /// The SQL Server that the tests log in to: the stand-in of .ci/run when SQLSERVER_DATASOURCE
    /// names it (127.0.0.1,port), else one started here. A fresh Database holds db.sql, deployed
    /// batch by batch as SetupHelper does (named after Catalog, or the catalog given; none when
    /// that is null).
    /// </summary>
    public class MonitorServer : IDisposable
    {
        public const string Catalog = "monitor_tests";

        private readonly TdsServer m_Server;
        private readonly HashSet<string> m_Databases = new HashSet<string>();

        public readonly string DataSource;
        public readonly string Database;

        public MonitorServer() : this(Catalog)
        {
        }

        protected MonitorServer(string catalog)
        {
            // Integrated security goes through gss-ntlmssp, which takes the user from this file,
            // one of this process's own: test assemblies running side by side don't rewrite it.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("NTLM_USER_FILE")))
            {
                string users = Path.GetTempFileName();
                File.WriteAllText(users, "WORKGROUP:" + Environment.UserName + ":secret\n");
                Environment.SetEnvironmentVariable("NTLM_USER_FILE", users);
            }
            DataSource = Environment.GetEnvironmentVariable("SQLSERVER_DATASOURCE");
            if (string.IsNullOrEmpty(DataSource))
            {
                m_Server = new TdsServer(0, Environment.GetEnvironmentVariable("SQLSERVER_MARIADB"));
                m_Server.Start();
                DataSource = "127.0.0.1," + m_Server.Port;
            }
            if (catalog == null)
                return;
            Database = Name(catalog);
            CreateDatabase(Database);
            using (SqlConnection connection = Open(Database))
                Deploy(connection);
        }

        /// <summary>
        /// What a database is called on this server: runs side by side, each with a stand-in of
        /// its own, share MariaDB, so the stand-in's port follows the name. Dispose drops it.
        /// </summary>
        public string Name(string database)
        {
            string name = database + "_" + DataSource.Substring(DataSource.LastIndexOf(',') + 1);
            m_Databases.Add(name);
            return name;
        }

        public static void Deploy(SqlConnection connection)
        {
            foreach (string batch in ScriptBatches(File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "db.sql"))))
                new SqlCommand(batch, connection).ExecuteNonQuery();
        }

        /// <summary>
        /// Drops the databases named here, ending their sessions first: a write cancelled midway
        /// leaves its session in a transaction, which would hold the drop.
        /// </summary>
        public void Dispose()
        {
            SqlConnection.ClearAllPools();
            using (SqlConnection master = Open("master"))
                foreach (string name in m_Databases)
                {
                    SqlCommand select = new SqlCommand("SELECT spid FROM sysprocesses WHERE dbid = DB_ID(@name)", master);
                    select.Parameters.AddWithValue("@name", name);
                    List<long> sessions = new List<long>();
                    using (SqlDataReader reader = select.ExecuteReader())
                        while (reader.Read())
                            sessions.Add(Convert.ToInt64(reader[0]));
                    foreach (long spid in sessions)
                        new SqlCommand("KILL " + spid, master).ExecuteNonQuery();
                    new SqlCommand("DROP DATABASE IF EXISTS [" + name + "]", master).ExecuteNonQuery();
                }
            if (m_Server != null)
                m_Server.Dispose();
        }

        private void CreateDatabase(string name)
        {
            using (SqlConnection master = Open("master"))
            {
                new SqlCommand("DROP DATABASE IF EXISTS [" + name + "]", master).ExecuteNonQuery();
                new SqlCommand("CREATE DATABASE [" + name + "]", master).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The connection string of MonitorWebAccess.cs:22.
        /// </summary>
        public SqlConnection Open(string catalog)
        {
            SqlConnection connection = new SqlConnection(string.Format("Data Source={0};Initial Catalog={1};Integrated Security='SSPI'", DataSource, catalog));
            connection.Open();
            return connection;
        }

        /// <summary>
        /// The batches of DBSettings.ReadTSQLScript: lines up to each line that is "GO" in any case.
        /// </summary>
        private static List<string> ScriptBatches(string[] lines)
        {
            List<string> batches = new List<string>();
            string entry = string.Empty;
            foreach (string line in lines)
            {
                if (line.ToUpper() == "GO")
                {
                    batches.Add(entry);
                    entry = string.Empty;
                }
                else
                    entry += line + "\n";
            }
            return batches;
        }
    }
}
