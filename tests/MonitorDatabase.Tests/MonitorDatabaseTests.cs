using System;
using System.Data.SqlClient;
using Xunit;

namespace MonitorDatabase.Tests
{
    /// <summary>
    /// db.sql on the SQL Server stand-in. What 005 and 006 send is tested through their own code
    /// (MonitorWebAccess.Tests, MonitorSettings.Tests); here the script's own rule that the
    /// upgrade rests on.
    /// </summary>
    public class MonitorDatabaseTests : IClassFixture<MonitorServer>
    {
        private readonly MonitorServer m_Server;

        public MonitorDatabaseTests(MonitorServer server)
        {
            m_Server = server;
        }

        [Fact]
        public void ScriptRunAgainKeepsTheRowsAndRestoresADroppedTable()
        {
            using (SqlConnection connection = m_Server.Open(m_Server.Database))
            {
                new SqlCommand("insert into [Actions] ([actionID]) values (900)", connection).ExecuteNonQuery();
                new SqlCommand("DROP TABLE [dbo].[Triggers]", connection).ExecuteNonQuery();
                MonitorServer.Deploy(connection);
                SqlCommand count = new SqlCommand("SELECT count(*) FROM [Actions] where  actionID=@fltrParam0 ", connection);
                count.Parameters.AddWithValue("@fltrParam0", 900L);
                Assert.Equal(1L, Convert.ToInt64(count.ExecuteScalar()));
                Assert.Equal(0L, Convert.ToInt64(new SqlCommand("SELECT count(*) FROM [Triggers]", connection).ExecuteScalar()));
                Assert.Equal(450, new SqlCommand("sp_veeamdbver", connection).ExecuteScalar());
            }
        }
    }
}
