using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Xunit;

namespace MonitorDatabase.Tests
{
    /// <summary>
    /// db.sql on the SQL Server stand-in, used through SqlClient in the forms that 005's db layer
    /// and 006's DBSettings send.
    /// </summary>
    public class MonitorDatabaseTests : IClassFixture<MonitorServer>
    {
        private readonly MonitorServer m_Server;

        public MonitorDatabaseTests(MonitorServer server)
        {
            m_Server = server;
        }

        private static SqlCommand command(SqlConnection connection, string text, params SqlParameter[] parameters)
        {
            SqlCommand result = new SqlCommand(text, connection);
            result.Parameters.AddRange(parameters);
            return result;
        }

        private static SqlParameter typed(string name, SqlDbType type, object value)
        {
            return new SqlParameter(name, type) { Value = value };
        }

        /// <summary>
        /// DBSettings.checkDB, with its connection string and both commands.
        /// </summary>
        private int checkDB(string database)
        {
            using (SqlConnection conn = new SqlConnection("server=" + m_Server.DataSource + ";database=" + database + ";Trusted_Connection=yes"))
            {
                SqlCommand com = new SqlCommand("select * from sysobjects where id = object_id(N'sp_veeamdbver')  and OBJECTPROPERTY(id, N'IsProcedure') = 1", conn);
                com.Connection.Open();
                using (SqlDataReader reader = com.ExecuteReader())
                    if (!reader.Read())
                        return 0;
                using (SqlDataReader rdr = new SqlCommand("sp_veeamdbver", conn).ExecuteReader())
                {
                    Assert.True(rdr.HasRows);
                    rdr.Read();
                    return (int)rdr.GetValue(0);
                }
            }
        }

        [Fact]
        public void CheckDbReadsVersion450FromTheDeployedSchema()
        {
            Assert.Equal(450, checkDB(MonitorServer.Catalog));
        }

        [Fact]
        public void CheckDbTakesNeitherAMissingProcedureNorATableOfThatNameForTheVersion()
        {
            m_Server.CreateDatabase("monitor_tests_old");
            Assert.Equal(0, checkDB("monitor_tests_old"));
            using (SqlConnection connection = m_Server.Open("monitor_tests_old"))
                command(connection, "CREATE TABLE [dbo].[sp_veeamdbver] ([version] int NULL)").ExecuteNonQuery();
            Assert.Equal(0, checkDB("monitor_tests_old"));
        }

        [Fact]
        public void ScriptRunAgainKeepsTheRowsAndRestoresADroppedTable()
        {
            using (SqlConnection connection = m_Server.Open(MonitorServer.Catalog))
            {
                command(connection, "insert into [Actions] ([actionID]) values (900)").ExecuteNonQuery();
                command(connection, "DROP TABLE [dbo].[Triggers]").ExecuteNonQuery();
                MonitorServer.Deploy(connection);
                Assert.Equal(1L, Convert.ToInt64(command(connection, "SELECT count(*) FROM [Actions] where  actionID=@fltrParam0 ", new SqlParameter("@fltrParam0", 900L)).ExecuteScalar()));
                Assert.Equal(0L, Convert.ToInt64(command(connection, "SELECT count(*) FROM [Triggers]").ExecuteScalar()));
            }
            Assert.Equal(450, checkDB(MonitorServer.Catalog));
        }

        [Fact]
        public void ParameterisedRowsReadBackWithTheirTypes()
        {
            byte[] summary = System.Text.Encoding.Unicode.GetBytes("Name\nvm 101\n");
            DateTime beat = new DateTime(2024, 3, 1, 10, 20, 30, 500);
            using (SqlConnection connection = m_Server.Open(MonitorServer.Catalog))
            {
                command(connection, "insert into [Infrastructure] ([nodeID], [nodeName], [nodeType], [parentID], [hostID], [customData], [stringNodeID]) values (@a, @b, @c, @d, @e, @f, @g)",
                    typed("@a", SqlDbType.BigInt, 101L), typed("@b", SqlDbType.NVarChar, "VM 'ü'"), typed("@c", SqlDbType.SmallInt, (short)4),
                    typed("@d", SqlDbType.BigInt, 100L), typed("@e", SqlDbType.BigInt, 100L), typed("@f", SqlDbType.VarBinary, summary),
                    typed("@g", SqlDbType.VarChar, "vm-101")).ExecuteNonQuery();
                command(connection, "insert into [Hosts] ([nodeID], [tableName]) values (@a, @b)", typed("@a", SqlDbType.BigInt, 100L), typed("@b", SqlDbType.NVarChar, "h100")).ExecuteNonQuery();
                // ObjectBase.saveExistingObject and ServiceHeartbeat, as FieldInfo types their values.
                Assert.Equal(1, command(connection, "update Hosts set credentials=@param1, CPUCount=@param2 where  nodeID=@fltrParam2 ",
                    typed("@param1", SqlDbType.Image, new byte[] { 1, 2, 3 }), typed("@param2", SqlDbType.SmallInt, true), new SqlParameter("@fltrParam2", 100L)).ExecuteNonQuery());
                command(connection, "insert into [ServiceHeartbeat] ([hbTime]) values (@a)", typed("@a", SqlDbType.DateTime, beat)).ExecuteNonQuery();

                using (SqlDataReader r = command(connection, "SELECT  * FROM [Infrastructure] where  ( nodeID=@fltrParam0  and  nodeName like@fltrParam1 ) ",
                    new SqlParameter("@fltrParam0", 101L), new SqlParameter("@fltrParam1", "VM%")).ExecuteReader())
                {
                    Assert.True(r.Read());
                    Assert.Equal(101L, r["nodeID"]);
                    Assert.Equal("VM 'ü'", r["nodeName"]);
                    Assert.Equal((short)4, r["nodeType"]);
                    Assert.Equal(summary, (byte[])r["customData"]);
                    Assert.Equal("vm-101", r["stringNodeID"]);
                    Assert.Equal(DBNull.Value, r["powerState"]);
                    Assert.False(r.Read());
                }
                using (SqlDataReader r = command(connection, "select credentials from Hosts where  nodeID=@fltrParam0 ", new SqlParameter("@fltrParam0", 100L)).ExecuteReader())
                {
                    Assert.True(r.Read());
                    Assert.Equal(new byte[] { 1, 2, 3 }, (byte[])r[0]);
                }
                Assert.Equal(beat, command(connection, "SELECT  * FROM [ServiceHeartbeat] where  ( hbTime>=@fltrParam0  and  hbTime<=@fltrParam1 ) order by  hbTime asc ",
                    new SqlParameter("@fltrParam0", beat.AddSeconds(-1)), new SqlParameter("@fltrParam1", beat.AddSeconds(1))).ExecuteScalar());
            }
        }

        [Fact]
        public void PerfTablesOfAHostHoldA64BitCounterMaskThatTopAndBitTestsRead()
        {
            long diskCommandsIssued = 0x10000000000L, diskReadRate = 0x4000000L;
            using (SqlConnection connection = m_Server.Open(MonitorServer.Catalog))
            {
                SqlCommand addHost = command(connection, "sp_addhost", new SqlParameter("@nodeID", 700L), new SqlParameter("@hostType", (short)1), new SqlParameter("@tableName", "h700"));
                addHost.CommandType = CommandType.StoredProcedure;
                addHost.ExecuteNonQuery();
                for (int i = 0; i < 12; i++)
                    command(connection, "insert into [h700_HIGH] ([recordTime], [deviceID], [paramsMask], [paramsData]) values (@a, @b, @c, @d)",
                        new SqlParameter("@a", 1000L + 20 * i), new SqlParameter("@b", 7001L), new SqlParameter("@c", diskCommandsIssued | diskReadRate), new SqlParameter("@d", new byte[16])).ExecuteNonQuery();

                // PerfDataTable.GetAverageStep and GetMinTime.
                List<long> times = new List<long>();
                using (SqlDataReader r = command(connection, "SELECT TOP 10  * FROM [h700_HIGH] where  ( deviceID=@fltrParam0  and  paramsMask&@fltrParam1<>0 ) order by  recordTime asc ",
                    new SqlParameter("@fltrParam0", 7001L), new SqlParameter("@fltrParam1", diskCommandsIssued)).ExecuteReader())
                    while (r.Read())
                        times.Add((long)r["recordTime"]);
                Assert.Equal(10, times.Count);
                Assert.Equal(1180L, times[9]);
                Assert.Equal(1000L, command(connection, "SELECT  MIN(recordTime) FROM [h700_HIGH] where  deviceID=@fltrParam0 ", new SqlParameter("@fltrParam0", 7001L)).ExecuteScalar());
                Assert.Equal(DBNull.Value, command(connection, "SELECT  MAX(recordTime) FROM [h700_MED] where  deviceID=@fltrParam0 ", new SqlParameter("@fltrParam0", 7001L)).ExecuteScalar());
                Assert.Equal(0L, Convert.ToInt64(command(connection, "SELECT count(*) FROM [h700_HIGH] where  paramsMask&@fltrParam0<>0 ", new SqlParameter("@fltrParam0", 1L)).ExecuteScalar()));
            }
        }

        [Fact]
        public void RolledBackTransactionLeavesNoRowAndACommittedOneKeepsIt()
        {
            using (SqlConnection connection = m_Server.Open(MonitorServer.Catalog))
            {
                foreach (bool commit in new[] { false, true })
                {
                    SqlTransaction transaction = connection.BeginTransaction();
                    SqlCommand insert = command(connection, "insert into [Alarms] ([alarmID], [name]) values (@a, @b)", new SqlParameter("@a", 500L), new SqlParameter("@b", "cpu"));
                    insert.Transaction = transaction;
                    Assert.Equal(1, insert.ExecuteNonQuery());
                    if (commit)
                        transaction.Commit();
                    else
                        transaction.Rollback();
                    Assert.Equal(commit ? 1L : 0L, Convert.ToInt64(command(connection, "SELECT count(*) FROM [Alarms] where  alarmID=@fltrParam0 ", new SqlParameter("@fltrParam0", 500L)).ExecuteScalar()));
                }
            }
        }

        /// <summary>
        /// DatastoreDeviceIds: the procedures by name, with the parameters it passes.
        /// </summary>
        private static List<long> datastoreDevices(SqlConnection connection, string procedure, long datastore, bool notExcludedOnly)
        {
            SqlCommand call = command(connection, procedure, new SqlParameter("@i_DatastoreID", datastore), new SqlParameter("@i_NotExcludedOnly", notExcludedOnly));
            call.CommandType = CommandType.StoredProcedure;
            List<long> devices = new List<long>();
            using (SqlDataReader r = call.ExecuteReader())
                while (r.Read())
                    devices.Add((long)r["deviceID"]);
            devices.Sort();
            return devices;
        }

        [Fact]
        public void DatastoreProceduresReturnTheDiskDevicesOfItsVmsOrHostsLeavingExcludedOnesOutWhenAsked()
        {
            using (SqlConnection connection = m_Server.Open(MonitorServer.Catalog))
            {
                command(connection, "insert into [Infrastructure] ([nodeID], [nodeType]) values (201, 4), (202, 4), (203, 1), (300, 9)").ExecuteNonQuery();
                command(connection, "insert into [Devices] ([deviceID], [machineID], [subsystem]) values (2011, 201, 5), (2012, 201, 2), (2021, 202, 5), (2031, 203, 5)").ExecuteNonQuery();
                command(connection, "insert into [DatastoreReference] ([datastoreID], [nodeID], [excluded]) values (300, 201, 0), (300, 202, 1), (300, 203, 0)").ExecuteNonQuery();

                Assert.Equal(new List<long> { 2011 }, datastoreDevices(connection, "sp_getdatastorevmwithdev", 300, true));
                Assert.Equal(new List<long> { 2011, 2021 }, datastoreDevices(connection, "sp_getdatastorevmwithdev", 300, false));
                Assert.Equal(new List<long> { 2031 }, datastoreDevices(connection, "sp_getdatastorehostwithdev", 300, true));
            }
        }

        [Fact]
        public void BadStatementArrivesAsSqlExceptionAndTheConnectionGoesOn()
        {
            using (SqlConnection connection = m_Server.Open(MonitorServer.Catalog))
            {
                SqlException e = Assert.Throws<SqlException>(() => command(connection, "SELECT  * FROM [NoSuchTable] where  id=@fltrParam0 ", new SqlParameter("@fltrParam0", 1L)).ExecuteReader());
                Assert.Equal(208, e.Number);
                Assert.Equal(450, command(connection, "sp_veeamdbver").ExecuteScalar());
            }
        }
    }
}
