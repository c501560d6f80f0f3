using System;
using System.Data.SqlClient;
using System.IO;
using SqlServerStandIn;

namespace MonitorSettings.Tests
{
    /// <summary>
    /// The SQL Server stand-in of .ci/run (SQLSERVER_DATASOURCE), else one started here; logins
    /// use integrated security, whose user gss-ntlmssp and SetupHelper take from NTLM_USER_FILE.
    /// </summary>
    public sealed class SqlServerFixture : IDisposable
    {
        private readonly TdsServer m_Server;

        public readonly string DataSource;

        public SqlServerFixture()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("NTLM_USER_FILE")))
            {
                string users = Path.Combine(Path.GetTempPath(), "monitor-settings-tests-ntlm-users");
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
        }

        /// <summary>
        /// Runs statements in a database of the server.
        /// </summary>
        public void Execute(string database, params string[] statements)
        {
            using (SqlConnection connection = new SqlConnection("Data Source=" + DataSource + ";Initial Catalog=" + database + ";Integrated Security=SSPI"))
            {
                connection.Open();
                foreach (string statement in statements)
                    new SqlCommand(statement, connection).ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            SqlConnection.ClearAllPools();
            if (m_Server != null)
                m_Server.Dispose();
        }
    }
}
