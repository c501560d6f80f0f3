/*
 * Drives DBSettings against the shared server fixture in the same way as the database tab. Each
 * test takes its database name from Name, so the fixture's Dispose drops it. connect drops any
 * leftover database of that name before pointing a DBSettings at it with empty credentials.
 * checkDB is read as a state: 0 when the database is absent, -1 when it exists but lacks monitor
 * objects, and otherwise the version the script reports. The tests cover creation, listing,
 * registry registration, upgrade, replacement, integrity repair, error messages and repeated
 * opening of the server browse window.
 */
using System;
using System.Collections.Specialized;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace MonitorSettings.Tests
{
    /// <summary>
    /// The database tab's calls (MainForm → DBSettings → SMO and SetupHelper stand-ins) on the SQL
    /// Server stand-in, with the current account as the window uses it by default.
    /// </summary>
    public class DatabaseTests : IClassFixture<SqlServerFixture>
    {
        private readonly SqlServerFixture m_Server;

        public DatabaseTests(SqlServerFixture server)
        {
            m_Server = server;
        }

        /// <summary>
        /// Dropping first means a database left by an earlier failed run cannot make checkDB report
        /// anything but 0 before the test builds its own.
        /// </summary>
        private DBSettings connect(string database)
        {
            m_Server.Execute("master", "DROP DATABASE IF EXISTS [" + database + "]");
            DBSettings settings = new DBSettings();
            settings.connectServer(m_Server.DataSource, "", "");
            settings.setDBName(database);
            return settings;
        }

        /// <summary>
        /// enumDatabases fills a StringCollection, and copying it into an array lets xunit's
        /// Contains and DoesNotContain search it.
        /// </summary>
        private static string[] databases(DBSettings settings)
        {
            StringCollection names = new StringCollection();
            settings.enumDatabases(names);
            string[] result = new string[names.Count];
            names.CopyTo(result, 0);
            return result;
        }

        [Fact]
        public void CreateListRegisterAndDropTheMonitorDatabase()
        {
            // Registered under a key of the test's own: the machine's registration stays, and no
            // other run of the tests meets this one.
            string root = @"SOFTWARE\MonitorSettings.Tests " + Guid.NewGuid().ToString("N");
            // The path ends in a backslash because the key paths below are built by appending
            // "db_config" to it.
            DBSettings.REG_MONITOR_KEY_PATH = root + @"\";
            string name = m_Server.Name("settings_create");
            DBSettings settings = connect(name);
            Assert.Equal(0, settings.checkDB());

            Assert.True(settings.CreateDB());
            Assert.Equal(DBSettings.CurrentMonitorVersion, settings.checkDB());
            Assert.Contains(name, databases(settings));
            Assert.DoesNotContain("master", databases(settings));

            Assert.True(settings.registerDB());
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(DBSettings.REG_MONITOR_KEY_PATH + "db_config"))
            {
                Assert.Equal(m_Server.DataSource, key.GetValue("host"));
                Assert.Equal(name, key.GetValue("db_name"));
            }
            Assert.True(settings.unregisterDB());
            Assert.Null(Registry.LocalMachine.OpenSubKey(DBSettings.REG_MONITOR_KEY_PATH + "db_config"));
            // DeleteSubKey throws when the key is missing or still has subkeys, so these two lines
            // also require the root to exist under both hives and to hold nothing by now.
            Registry.LocalMachine.DeleteSubKey(root);
            Registry.CurrentUser.DeleteSubKey(root);

            Assert.True(settings.DropDB());
            Assert.DoesNotContain(name, databases(settings));
            Assert.Equal(0, settings.checkDB());
        }

        [Fact]
        public void BrowseListsTheServersEachTimeItOpens()
        {
            // Twenty openings, each polling up to 500 times at 10 ms (5 s) while DoEvents lets the
            // window's handlers run; the list counts as filled once it is enabled.
            for (int opening = 0; opening < 20; opening++)
                using (SQLInstances browse = new SQLInstances())
                {
                    browse.Show();
                    ListBox servers = (ListBox)browse.Controls.Find("ServersListBox", true)[0];
                    for (int i = 0; i < 500 && !servers.Enabled; i++)
                    {
                        Application.DoEvents();
                        Thread.Sleep(10);
                    }
                    Assert.True(servers.Enabled, "opening " + (opening + 1) + " left the list empty");
                }
        }

        [Fact]
        public void AnOlderVersionIsUpgraded()
        {
            string name = m_Server.Name("settings_upgrade");
            DBSettings settings = connect(name);
            settings.CreateDB();
            // Replacing the version procedure with one that returns 400 makes the freshly created
            // database look older, so updateDB has something to upgrade.
            m_Server.Execute(name, "DROP PROCEDURE [dbo].[sp_veeamdbver]", "CREATE PROCEDURE [dbo].[sp_veeamdbver] AS SELECT 400 AS [version]");
            Assert.Equal(400, settings.checkDB());

            Assert.True(settings.updateDB());
            Assert.Equal(DBSettings.CurrentMonitorVersion, settings.checkDB());
        }

        [Fact]
        public void ADatabaseWithoutTheMonitorTablesIsNotAMonitorDatabaseUntilReplaced()
        {
            string name = m_Server.Name("settings_other");
            DBSettings settings = connect(name);
            m_Server.Execute("master", "CREATE DATABASE [" + name + "]");
            // With only these two tables the database exists, so checkDB gives -1 rather than 0
            // until DropDB and CreateDB replace it.
            m_Server.Execute(name, "CREATE TABLE [Alarms] ([id] int)", "CREATE TABLE [Actions] ([id] int)");
            Assert.Equal(-1, settings.checkDB());

            settings.DropDB();
            settings.CreateDB();
            Assert.Equal(DBSettings.CurrentMonitorVersion, settings.checkDB());
        }

        [Fact]
        public void IntegrityFixRestoresADroppedTableAndProcedure()
        {
            string name = m_Server.Name("settings_integrity");
            DBSettings settings = connect(name);
            settings.CreateDB();
            Assert.True(settings.CheckIntegriry());

            // Either loss fails the integrity check, and with the version procedure gone checkDB
            // falls to -1; FixIntegrity must restore both.
            m_Server.Execute(name, "DROP TABLE [dbo].[Triggered_Alarms]", "DROP PROCEDURE [dbo].[sp_veeamdbver]");
            Assert.False(settings.CheckIntegriry());
            Assert.Equal(-1, settings.checkDB());

            settings.FixIntegrity();
            Assert.True(settings.CheckIntegriry());
            Assert.Equal(DBSettings.CurrentMonitorVersion, settings.checkDB());
        }

        [Fact]
        public void ErrorsOfTheHelperCarryItsStatusText()
        {
            string name = m_Server.Name("settings_missing");
            DBSettings settings = connect(name);
            // Assert.Throws matches the exact type, so the helper's failure must surface as a
            // plain Exception whose message names the missing database.
            Exception check = Assert.Throws<Exception>(() => settings.CheckIntegriry());
            Assert.Contains(name, check.Message);

            // A DBSettings that never connected throws this type instead of attempting a repair.
            Assert.Throws<InvalidOperationException>(() => new DBSettings().FixIntegrity());
        }
    }
}
