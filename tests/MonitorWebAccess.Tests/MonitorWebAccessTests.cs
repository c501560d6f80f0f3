/*
 * Builds a monitor database of fixed content and checks what MonitorWebAccess reads back from it.
 * WebAccessServer inserts a host record, a node tree, devices, performance rows, service
 * heartbeats and events through one connection that it closes at the end of its constructor.
 * Sample times are offsets from Start, so each expected report value traces back to the inserts;
 * event times are offsets from Now, so day-long windows hold them. Each test instance opens its
 * own MonitorWebAccess and temporary directory. Reports are written there through
 * ReportWriterComWrapper, polled until finished, and read back with VmrReader.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using Cyleno.Vmr;
using DataSets;
using MonitorDatabase.Tests;
using MonitorWebAccess.db;
using Xunit;

namespace MonitorWebAccess.Tests
{
    /// <summary>
    /// The monitor database of the tests, filled as the collector fills it: a vCenter (host 100,
    /// tables h100_*) with a datacenter, a VM folder, a compute resource, a host, two VMs (one in
    /// a sub-folder) and a datastore; node IDs grow from parent to child, but for folder web (109) in
    /// folder apps (110).
    /// </summary>
    public class WebAccessServer : MonitorServer
    {
        /// <summary>
        /// A fixed UTC hour: every performance and heartbeat row sits at a minute offset from it,
        /// and End closes the report period one hour later.
        /// </summary>
        public static readonly DateTime Start = new DateTime(2024, 3, 1, 10, 0, 0, DateTimeKind.Utc);
        public static readonly DateTime End = Start.AddHours(1);
        /// <summary>
        /// Read once at type initialization; the events are stored relative to it and one test
        /// compares an event time against the same value.
        /// </summary>
        public static readonly DateTime Now = DateTime.UtcNow;
        /// <summary>
        /// Open only while the constructor runs; Execute, Node and Perf use it and cannot be called
        /// after it is disposed.
        /// </summary>
        private readonly SqlConnection m_Connection;

        public WebAccessServer() : base("monitor_web_tests")
        {
            m_Connection = Open(Database);
            // Registers host 100 with table prefix h100 before any Perf call, whose inserts go to
            // tables named h100_MED and h100_HIGH.
            SqlCommand addHost = new SqlCommand("sp_addhost", m_Connection) { CommandType = System.Data.CommandType.StoredProcedure };
            addHost.Parameters.AddWithValue("@nodeID", 100L);
            addHost.Parameters.AddWithValue("@hostType", (short)3);
            addHost.Parameters.AddWithValue("@tableName", "h100");
            addHost.ExecuteNonQuery();
            Node(100, "vc01", 3, 0, null);
            Node(101, "dc01", 6, 100, null);
            Node(102, "vm", 7, 101, null);
            Node(103, "cr01", 8, 101, null);
            Node(104, "esx01", 1, 103, null);
            // customData holds names and values on alternate lines, which Node stores as UTF-16;
            // the last line has no value after it.
            Node(105, "web01", 4, 102, "config.guestFullName\nDebian 12\nsummary.config.numCPU\n2\nruntime.powerState\npoweredOff\nunpaired");
            Node(106, "sub", 7, 102, null);
            Node(107, "db01", 4, 106, null);
            Node(108, "ds01", 9, 101, null);
            // Folder 109 is inserted before its parent 110, and the hierarchy test still expects
            // it under apps.
            Node(109, "web", 7, 110, null);
            Node(110, "apps", 7, 106, null);
            // Device 1001 is web01's cpu0, 1002 its heartbeat and 1003 its disk; 1007 is db01's
            // disk, which the datastore report must leave out.
            Execute("insert into Devices (deviceID, machineID, subsystem, deviceName) values (1001, 105, 2, 'cpu0'), (1002, 105, 7, 'heartbeat'), (1003, 105, 5, 'scsi0:0'), (1007, 107, 5, 'scsi0:0')");
            Execute("insert into DatastoreReference (datastoreID, nodeID, excluded) values (108, 105, 0), (108, 107, 1)");

            // With both bits set, each row carries two values, usage first and MHz second; the
            // trend report turns them into two extends.
            long cpu = PerfData.cnt_CpuUsage | PerfData.cnt_CpuUsageMHz;
            // Medium rows fall at minutes 5, 15 and 25; the 99900 at minute 25 lies where high
            // rows already exist and must not reach the report.
            Perf("MED", 1001, 5, cpu, 1000, 500);
            Perf("MED", 1001, 15, cpu, 2000, 600);
            Perf("MED", 1001, 25, cpu, 99900, 99900);
            Perf("HIGH", 1001, 20, cpu, 3000, 700);
            Perf("HIGH", 1001, 25, cpu, 5000, 900);
            Perf("HIGH", 1001, 40, cpu, 6000, 1000);
            Perf("HIGH", 1001, 50, cpu, 7000, 1100);
            Perf("HIGH", 1001, 55, cpu, 8000, 1200);
            // Heartbeat samples fall at each half minute except 30.5 to 39.5, and that gap splits
            // web01's uptime in two.
            for (int minute = 0; minute < 60; minute++)
            {
                if (minute < 30 || minute >= 40)
                    Perf("HIGH", 1002, minute + 0.5, PerfData.cnt_Heartbeat, 1);
            }
            // Service heartbeats fall at whole minutes 0 to 10 and 20 to 60; the report marks the
            // minutes between as unavailable.
            for (int minute = 0; minute <= 60; minute++)
            {
                if (minute <= 10 || minute >= 20)
                    Execute("insert into ServiceHeartbeat (hbTime) values (@p0)", Start.AddMinutes(minute));
            }
            Perf("HIGH", 1003, 1, PerfData.cnt_DiskCommandsIssued, 10);
            Perf("HIGH", 1003, 2, PerfData.cnt_DiskCommandsIssued, 20);
            Perf("HIGH", 1007, 1, PerfData.cnt_DiskCommandsIssued, 1000);

            // Ages relative to Now are 50 minutes, 10 minutes, 3 days, 20 minutes and 5 minutes,
            // stored as UTC file times; only the 3-day event lies outside a one-day window.
            Execute("insert into Events (hostID, localEventID, eventTime, targetNodeID, eventDescription, eventCategory) values " +
                "(100, 1, @p0, 105, 'powered off', 4), (100, 2, @p1, 105, 'powered on', 4), (100, 3, @p2, 105, 'reconfigured', 3), " +
                "(100, 4, @p3, 107, 'db01 alarm', 1), (100, 5, @p4, 104, 'not responding', 2)",
                Now.AddMinutes(-50).ToFileTimeUtc(), Now.AddMinutes(-10).ToFileTimeUtc(), Now.AddDays(-3).ToFileTimeUtc(),
                Now.AddMinutes(-20).ToFileTimeUtc(), Now.AddMinutes(-5).ToFileTimeUtc());
            m_Connection.Dispose();
        }

        private void Execute(string sql, params object[] values)
        {
            SqlCommand command = new SqlCommand(sql, m_Connection);
            for (int i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("@p" + i, values[i]);
            command.ExecuteNonQuery();
        }

        private void Node(long id, string name, short type, long parent, string summary)
        {
            Execute("insert into Infrastructure (nodeID, nodeName, nodeType, parentID, hostID, customData) values (@p0, @p1, @p2, @p3, 100, @p4)",
                id, name, type, parent, Encoding.Unicode.GetBytes(summary ?? ""));
        }

        private void Perf(string resolution, long device, double minute, long mask, params long[] values)
        {
            // Each value becomes 8 bytes in BitConverter's machine byte order, concatenated in the
            // order given; recordTime is the UTC file time of Start plus the minute.
            Execute("insert into [h100_" + resolution + "] (recordTime, deviceID, paramsMask, paramsData) values (@p0, @p1, @p2, @p3)",
                Start.AddMinutes(minute).ToFileTimeUtc(), device, mask, values.SelectMany(v => BitConverter.GetBytes(v)).ToArray());
        }

    }

    public class MonitorWebAccessTests : IClassFixture<WebAccessServer>, IDisposable
    {
        private static readonly Guid TrendReport = new Guid("D74DB4BE-3DE3-4c8e-808B-00B657B737BD");
        private readonly WebAccessServer m_Server;
        private readonly MonitorWebAccess m_Access;
        /// <summary>
        /// One directory per test instance, since xunit creates an instance for each test; Dispose
        /// deletes it along with everything written into it.
        /// </summary>
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "mwa-tests-" + Guid.NewGuid().ToString("N"));

        public MonitorWebAccessTests(WebAccessServer server)
        {
            m_Server = server;
            m_Access = new MonitorWebAccess(server.DataSource, server.Database);
            Directory.CreateDirectory(m_Dir);
        }

        public void Dispose()
        {
            m_Access.Disconnect();
            Directory.Delete(m_Dir, true);
        }

        private Entity entity(long id)
        {
            return m_Access.EntityTable.GetObject(Schemes.Entity.CreatePrimaryKeyValue(id));
        }

        /// <summary>
        /// A trend report as the web page asks for it, from the start to the end of the data.
        /// </summary>
        private IReportWriterComWrapper report(int type, string target, params long[] nodes)
        {
            IReportWriterComWrapper report = new ReportWriterComWrapper();
            report.Init(m_Server.DataSource, m_Server.Database);
            report.Type = type;
            foreach (long node in nodes)
                report.AddNode(node);
            report.StartTime = WebAccessServer.Start;
            report.EndTime = WebAccessServer.End;
            // Six points over the one-hour period give the 10-minute slots traced in the tests;
            // callers add counters and options before calling Write.
            report.MaxPointCount = 6;
            report.TemplateFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates", "Trend_Report.xlsx");
            report.TargetFileName = Path.Combine(m_Dir, target);
            return report;
        }

        private static string finish(IAsyncWriteControllerComWrapper progress)
        {
            // Polls every 20 ms with no time limit; Result is empty on success and otherwise holds
            // the error message.
            while (!progress.IsFinished)
                Thread.Sleep(20);
            return progress.Result;
        }

        private static string line(string node, int minute, string device, string value)
        {
            // Expected CSV row: root name vc01, then the node, the slot time converted to local
            // time in en-US form, the device and the value, each ended by a semicolon.
            DateTime local = TimeZone.CurrentTimeZone.ToLocalTime(WebAccessServer.Start.AddMinutes(minute));
            return string.Format("vc01;{0};{1};{2};{3};", node, local.ToString(new CultureInfo("en-US")), device, value);
        }

        private static string[] lines(VmrReader.Extend extend)
        {
            // Removing empty entries drops the blank after the last newline, so the header is
            // element 0 and the data rows follow it.
            using (StreamReader reader = new StreamReader(extend.Stream))
                return reader.ReadToEnd().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        }

        private static object value(VmrReader vmr, string reportId, long type)
        {
            return new BinaryFormatter().Deserialize(vmr.OpenExtend(reportId, type).Stream);
        }

        [Fact]
        public void TrendReportOfAVmHoldsTheAveragedCountersAndItsAvailability()
        {
            IReportWriterComWrapper writer = report(1, "vm.vmr", 105);
            writer.AddCounter(PerfData.cnt_CpuUsage);
            writer.AddCounter(PerfData.cnt_CpuUsageMHz);
            writer.Caption = "Web servers";
            writer.Author = "admin";
            writer.VmAvailability = true;
            Assert.Equal("", finish(writer.Write()));

            VmrReader vmr = new VmrReader(Path.Combine(m_Dir, "vm.vmr"));
            string id = vmr.DataSet.DataTableReports.Cast<DataSetVi.DataTableReportsRow>().Single().ReportId;
            Assert.Equal(TrendReport, DataSetOptions.GetReportType(vmr.DataSet, id));
            // 10-minute slots (60 minutes over 6 points): the medium table before the high one's
            // first sample, a slot without samples written as an empty value after half a slot.
            IList<VmrReader.Extend> data = vmr.OpenExtends(id, 0x10001);
            Assert.Equal(new[] { "Usage (%)", "Usage (MHz)" }, data.Select(e => e.Name));
            // Trace in percent: slot 0 takes medium 1000, giving 10; slot 10 takes medium 2000,
            // giving 20; slot 20 averages high 3000 and 5000 to 40 and ignores medium 99900; slot
            // 30 has nothing, so it is empty at minute 35; slot 40 takes 6000, giving 60; slot 50
            // averages 7000 and 8000 to 75.
            Assert.Equal(new[] { "Top;Level 1;Date;DeviceName;Value;", line("web01", 0, "cpu0", "10"), line("web01", 10, "cpu0", "20"),
                line("web01", 20, "cpu0", "40"), line("web01", 35, "cpu0", ""), line("web01", 40, "cpu0", "60"), line("web01", 50, "cpu0", "75") },
                lines(data[0]));
            // The second values follow the same slots: 500, 600, the average of 700 and 900,
            // empty, 1000, and the average of 1100 and 1200.
            Assert.Equal(new[] { "500", "600", "800", "", "1000", "1150" }, lines(data[1]).Skip(1).Select(l => l.Split(';')[4]));

            VmrReader.Extend uptime = vmr.OpenExtends(id, 9).Single();
            Assert.Equal("web01", uptime.Name);
            DateTime start = WebAccessServer.Start;
            // Heartbeats from 0.5 to 29.5 and from 40.5 to 59.5 yield uptime ranges from minute 0
            // to 29 and from minute 40 to End.
            Assert.Equal(new[] { new KeyValuePair<DateTime, DateTime>(start, start.AddMinutes(29)), new KeyValuePair<DateTime, DateTime>(start.AddMinutes(40), WebAccessServer.End) },
                (IList<KeyValuePair<DateTime, DateTime>>)new BinaryFormatter().Deserialize(uptime.Stream));
            Assert.Equal(new[] { new KeyValuePair<DateTime, DateTime>(start.AddMinutes(10), start.AddMinutes(20)) },
                (IList<KeyValuePair<DateTime, DateTime>>)value(vmr, id, 10));
            // The type-2 extend holds the template bytes unchanged; reading at most 100000 bytes
            // matches only while the template stays below that size.
            Assert.Equal(File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates", "Trend_Report.xlsx")),
                new BinaryReader(vmr.OpenExtend(id, 2).Stream).ReadBytes(100000));
            // Types 3 to 8 hold the period length in ticks, the start, the end, the root names,
            // the author and the caption.
            Assert.Equal(TimeSpan.FromHours(1).Ticks, (long)value(vmr, id, 3));
            Assert.Equal(start, (DateTime)value(vmr, id, 4));
            Assert.Equal(WebAccessServer.End, (DateTime)value(vmr, id, 5));
            Assert.Equal(new List<string> { "vc01" }, (List<string>)value(vmr, id, 6));
            Assert.Equal("admin", (string)value(vmr, id, 7));
            Assert.Equal("Web servers", (string)value(vmr, id, 8));
            vmr.Release();

            // A period in which the service wrote no heartbeats is unavailable as a whole.
            IReportWriterComWrapper earlier = report(1, "earlier.vmr", 105);
            earlier.AddCounter(PerfData.cnt_CpuUsage);
            earlier.VmAvailability = true;
            // A day earlier there are no service heartbeats, so the single unavailable range spans
            // the whole period.
            earlier.StartTime = start.AddDays(-1);
            earlier.EndTime = WebAccessServer.End.AddDays(-1);
            Assert.Equal("", finish(earlier.Write()));
            vmr = new VmrReader(Path.Combine(m_Dir, "earlier.vmr"));
            id = vmr.DataSet.DataTableReports.Cast<DataSetVi.DataTableReportsRow>().Single().ReportId;
            Assert.Equal(new[] { new KeyValuePair<DateTime, DateTime>(start.AddDays(-1), WebAccessServer.End.AddDays(-1)) },
                (IList<KeyValuePair<DateTime, DateTime>>)value(vmr, id, 10));
            vmr.Release();
        }

        [Fact]
        public void DatastoreReportCombinesTheDisksOfItsVmsLeavingOutExcludedOnes()
        {
            IReportWriterComWrapper writer = report(2, "ds.vmr", 108);
            writer.AddCounter(PerfData.cnt_DiskCommandsIssued);
            Assert.Equal("", finish(writer.Write()));

            VmrReader vmr = new VmrReader(Path.Combine(m_Dir, "ds.vmr"));
            string id = vmr.DataSet.DataTableReports.Cast<DataSetVi.DataTableReportsRow>().Single().ReportId;
            string[] csv = lines(vmr.OpenExtends(id, 0x40001).Single());
            // 15 is the average of web01's 10 and 20; db01's 1000 is left out because its
            // datastore reference is excluded.
            Assert.Equal(line("ds01", 0, "", "15"), csv[1]);
            // The 10-minute slot has no samples and is written empty at its midpoint; the file
            // holds the header and six rows.
            Assert.Equal(line("ds01", 15, "", ""), csv[2]);
            Assert.Equal(7, csv.Length);
            // No availability was requested, so there are no type-9 extends.
            Assert.Empty(vmr.OpenExtends(id, 9));
            vmr.Release();
        }

        [Fact]
        public void WriteOfAMissingHostEndsWithItsMessageAndCancelStopsAWrite()
        {
            IReportWriterComWrapper missing = report(0, "missing.vmr", 999);
            missing.AddCounter(PerfData.cnt_CpuUsage);
            // Node 999 was never inserted; the write finishes with this exact text and leaves no
            // file behind.
            Assert.Equal("Cannot find the specfified entity", finish(missing.Write()));
            Assert.False(File.Exists(Path.Combine(m_Dir, "missing.vmr")));

            IReportWriterComWrapper writer = report(1, "cancelled.vmr", 105);
            writer.AddCounter(PerfData.cnt_CpuUsage);
            writer.VmAvailability = true;
            IAsyncWriteControllerComWrapper progress = writer.Write();
            // IsFinished is checked without polling, so the test requires the controller to be
            // finished as soon as Cancel returns, with no partial file left.
            progress.Cancel();
            Assert.True(progress.IsFinished);
            Assert.False(File.Exists(Path.Combine(m_Dir, "cancelled.vmr")));
        }

        [Fact]
        public void HierarchyDropsComputeResourcesAndFoldersUnderADatacenter()
        {
            EntityHierarchy root = m_Access.EntityTable.LoadWithHierarchy().Single();
            Assert.Equal("vc01", root.Entity.Name);
            EntityHierarchy datacenter = root.Childs.Single();
            // esx01 sits under cr01 and web01 under folder vm, yet both appear directly under
            // dc01: those two levels are dropped, while sub is kept.
            Assert.Equal(new[] { "esx01", "web01", "sub", "ds01" }, datacenter.Childs.Select(c => c.Entity.Name));
            Assert.Equal(new[] { "db01", "apps" }, datacenter.Childs[2].Childs.Select(c => c.Entity.Name));
            Assert.Equal("web", datacenter.Childs[2].Childs[1].Childs.Single().Entity.Name);
            // web01's UI parent is the datacenter, not the folder it is stored under.
            Assert.Equal(101L, datacenter.Childs[1].EntityUI.UIParentID);
        }

        [Fact]
        public void SummaryOfAVmDecodesItsCustomData()
        {
            // ToDictionary throws on a repeated label, so each of the nine labels must occur only
            // once.
            Dictionary<string, string> summary = entity(105).LoadSummary().ToDictionary(s => s.Name, s => s.Value);
            Assert.Equal("Debian 12", summary["Guest OS:"]);
            Assert.Equal("2 vCPU", summary["CPU:"]);
            Assert.Equal("Powered Off", summary["State:"]);
            Assert.Equal("Not Installed", summary["VMware Tools:"]);
            Assert.Equal(9, summary.Count);
        }

        [Fact]
        public void EventsSinceAPeriodComeNewestFirstForTheNodeItsSubtreeOrItsHost()
        {
            TimeSpan day = TimeSpan.FromDays(1);
            // web01's own events within a day, newest first; the reconfigured event is three days
            // old and is left out.
            Assert.Equal(new[] { "powered on", "powered off" }, entity(105).LoadEvents(day, false, true).Select(e => e.Description));
            // Folder sub's subtree holds db01, whose alarm is its only event.
            Assert.Equal(new[] { "db01 alarm" }, entity(106).LoadEvents(day, true, true).Select(e => e.Description));
            // From the root, every event within a day appears newest first, at ages of 5, 10, 20
            // and 50 minutes.
            Assert.Equal(new[] { "not responding", "powered on", "db01 alarm", "powered off" }, entity(100).LoadEvents(day, true, false).Select(e => e.Description));
            Assert.Equal(3, entity(105).LoadEvents(false, false).Count);
            Event first = entity(105).LoadEvents(day, false, false)[0];
            Assert.Equal(Event.Categories.Info, first.Category);
            // Time comes back in local time; converted to UTC, it must be within one second of Now
            // minus 10 minutes.
            Assert.InRange((WebAccessServer.Now.AddMinutes(-10) - first.Time.ToUniversalTime()).Duration().TotalSeconds, 0, 1);
        }

        [Fact]
        public void FiltersAndSortersBecomeSqlWithParameters()
        {
            ISqlFilter filter = new AndFilter(new OrFilter(new FieldFilter("nodeType", (short)4), new FieldFilter("nodeName", "ds%", FieldFilter.Comparation.Like)),
                new NullFilter("powerState", NullFilter.Condition.IsNull));
            ISqlSorter sorter = new MultiFieldSorter(new FieldSorter("nodeType", FieldSorter.Direction.Desc), new FieldSorter("nodeID"));
            SqlCommand command = new SqlCommand();
            filter.AppendToSqlCommand(command);
            sorter.AppendToSqlCommand(command);
            // Text and spacing are compared exactly; filter parameters are numbered in the order
            // they appear, and the sorter adds none.
            Assert.Equal(" ( ( nodeType=@fltrParam0  or  nodeName like @fltrParam1 )  and  powerState is null )  nodeType desc , nodeID asc ", command.CommandText);
            Assert.Equal(new object[] { (short)4, "ds%" }, command.Parameters.Cast<SqlParameter>().Select(p => p.Value));

            ObjectEnum<Entity> rows;
            m_Access.EntityTable.OpenEnum(filter, sorter, out rows);
            // nodeType 4 matches the two VMs and the like pattern matches ds01; sorting by type
            // descending puts ds01 first, then the VMs by ID.
            Assert.Equal(new[] { "ds01", "web01", "db01" }, rows.Select(e => e.Name).ToArray());
            rows.Close();

            // TOP 10, MIN and MAX over the rows holding a counter's bit.
            Device cpu = entity(105).LoadDevices().Single(d => d.Subsystem == Device.Subsystems.CPU);
            // High cpu rows at minutes 20, 25, 40, 50 and 55 span 35 minutes over 4 steps, 8.75
            // minutes each.
            Assert.Equal(TimeSpan.FromMinutes(8.75), cpu.GetAverageStep(PerfDataScheme.Types.High, PerfData.cnt_CpuUsage));
            ISqlFilter usage = new BitTestFilter("paramsMask", PerfData.cnt_CpuUsage, BitTestFilter.Method.HaveOneOfBits);
            // The earliest medium row with the usage bit is at minute 5 and the latest high one at
            // minute 55; no row has the memory bit, so that query gives null.
            Assert.Equal(WebAccessServer.Start.AddMinutes(5), cpu.GetMinPerfTimeUtc(PerfDataScheme.Types.Medium, usage));
            Assert.Equal(WebAccessServer.Start.AddMinutes(55), cpu.GetMaxPerfTimeUtc(PerfDataScheme.Types.High, usage));
            Assert.Null(cpu.GetMaxPerfTimeUtc(PerfDataScheme.Types.High, new BitTestFilter("paramsMask", PerfData.cnt_MemUsage, BitTestFilter.Method.HaveOneOfBits)));
        }

        [Fact]
        public void ChangesInATransactionThatIsRolledBackAreGone()
        {
            // Rollback must undo the save so that the shared fixture keeps disk 1007's original
            // name for the other tests.
            Transaction transaction = m_Access.BeginTransaction();
            Device disk = entity(107).LoadDevices().Single();
            disk.Name = "renamed";
            disk.Save();
            Assert.Equal("renamed", entity(107).LoadDevices().Single().Name);
            transaction.Rollback();
            Assert.Equal("scsi0:0", entity(107).LoadDevices().Single().Name);
        }
    }
}
