using System.Data.SqlClient;
using MonitorDatabase.Tests;

namespace MonitorSettings.Tests
{
    /// <summary>
    /// The SQL Server of MonitorDatabase.Tests (the stand-in of .ci/run, else one started here),
    /// with no database of its own: each test makes the one it needs.
    /// </summary>
    public sealed class SqlServerFixture : MonitorServer
    {
        public SqlServerFixture() : base(null)
        {
        }

        /// <summary>
        /// Runs statements in a database of the server.
        /// </summary>
        public void Execute(string database, params string[] statements)
        {
            using (SqlConnection connection = Open(database))
                foreach (string statement in statements)
                    new SqlCommand(statement, connection).ExecuteNonQuery();
        }
    }
}
