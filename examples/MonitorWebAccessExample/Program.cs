// MW1, MW2: what the monitor's web page does through COM, against the SQL Server stand-in: a trend
// report of two VMs through ReportWriterComWrapper, its progress polled to the end, then the
// hierarchy, a VM's summary and its events through the MonitorWebAccess facade. The lines below
// fill the database as the collector would: hosts, infrastructure, devices, performance rows at
// two resolutions, events, and heartbeats with a gap; node IDs grow from parent to child, in the
// order the collector finds them.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Threading;
using MonitorDatabase.Tests;
using MonitorWebAccess;

class Program
{
    const string Catalog = "monitor_example";

    class ExampleServer : MonitorServer
    {
        public ExampleServer() : base(Program.Catalog) { }
    }

    static SqlConnection s_Connection;

    static void Execute(string sql, params object[] values)
    {
        SqlCommand command = new SqlCommand(sql, s_Connection);
        for (int i = 0; i < values.Length; i++)
            command.Parameters.Add(new SqlParameter("@p" + i, values[i] ?? DBNull.Value));
        command.ExecuteNonQuery();
    }

    static void Node(long id, string name, short type, long parent, string summary)
    {
        Execute("insert into Infrastructure (nodeID, nodeName, nodeType, parentID, hostID, customData, nodeState) values (@p0, @p1, @p2, @p3, 100, @p4, 1)",
            id, name, type, parent, Encoding.Unicode.GetBytes(summary));
    }

    // One sample: a bit per counter in the mask, its values lowest bit first.
    static void Perf(string resolution, long device, DateTime time, long mask, params long[] values)
    {
        byte[] data = new byte[values.Length * 8];
        for (int i = 0; i < values.Length; i++)
            BitConverter.GetBytes(values[i]).CopyTo(data, i * 8);
        Execute("insert into [h100_" + resolution + "] (recordTime, deviceID, paramsMask, paramsData) values (@p0, @p1, @p2, @p3)",
            time.ToFileTimeUtc(), device, mask, data);
    }

    static void Fill(DateTime start, DateTime end)
    {
        SqlCommand addHost = new SqlCommand("sp_addhost", s_Connection) { CommandType = CommandType.StoredProcedure };
        addHost.Parameters.AddWithValue("@nodeID", 100L);
        addHost.Parameters.AddWithValue("@hostType", (short)3);
        addHost.Parameters.AddWithValue("@tableName", "h100");
        addHost.ExecuteNonQuery();
        Node(100, "vc01.example", 3, 0, "about.fullName\nVMware vCenter Server 4.1.0\n");
        Node(101, "Datacenter", 6, 100, "");
        Node(102, "vm", 7, 101, "");
        Node(103, "Cluster", 8, 101, "");
        Node(104, "esx01.example", 1, 103, "summary.hardware.vendor\nDell Inc.\nsummary.hardware.numCpuCores\n8\nsummary.hardware.cpuMhz\n2400\n");
        Node(105, "web01", 4, 102, "config.guestFullName\nDebian GNU/Linux 12 (64-bit)\nsummary.config.numCPU\n2\n" +
            "summary.config.memorySizeMB\n4096\nruntime.powerState\npoweredOn\nguest.ipAddress\n10.0.0.10\n");
        Node(106, "db01", 4, 102, "config.guestFullName\nDebian GNU/Linux 12 (64-bit)\n");
        Execute("insert into Devices (deviceID, machineID, subsystem, deviceName) values (1001, 105, 2, 'cpu0'), (1002, 105, 7, 'heartbeat'), (1101, 106, 2, 'cpu0')");

        // CPU usage (hundredths of a percent) and MHz: medium resolution every 5 minutes for the
        // first 90 minutes, high resolution every 20 seconds after that.
        long cpu = MonitorWebAccess.PerfData.cnt_CpuUsage | MonitorWebAccess.PerfData.cnt_CpuUsageMHz;
        for (DateTime t = start; t < end; t = t.AddSeconds(20))
        {
            int minute = (int)(t - start).TotalMinutes;
            bool high = minute >= 90;
            if (high || t.Second == 0 && minute % 5 == 0)
            {
                Perf(high ? "HIGH" : "MED", 1001, t, cpu, 2000 + 40 * minute, 500 + 10 * minute);
                Perf(high ? "HIGH" : "MED", 1101, t, cpu, 6000 - 30 * minute, 1800 - 5 * minute);
            }
            // web01 was down from minute 60 to 70: no heartbeat then.
            if (minute < 60 || minute >= 70)
                Perf("HIGH", 1002, t, MonitorWebAccess.PerfData.cnt_Heartbeat, 1);
            // The monitoring service itself missed its heartbeats from minute 40 to 45.
            if (t.Second == 0 && (minute <= 40 || minute >= 45))
                Execute("insert into ServiceHeartbeat (hbTime) values (@p0)", t);
        }

        DateTime now = DateTime.UtcNow;
        Execute("insert into Events (hostID, localEventID, eventTime, targetNodeID, eventDescription, eventType, eventCategory) values " +
            "(100, 1, @p0, 105, 'web01 on esx01.example is powered off', 'VmPoweredOffEvent', 4), " +
            "(100, 2, @p1, 105, 'web01 on esx01.example is powered on', 'VmPoweredOnEvent', 4), " +
            "(100, 3, @p2, 105, 'Reconfigured web01', 'VmReconfiguredEvent', 3), " +
            "(100, 4, @p3, 104, 'Host esx01.example is not responding', 'HostNotRespondingEvent', 2)",
            now.AddMinutes(-50).ToFileTimeUtc(), now.AddMinutes(-40).ToFileTimeUtc(), now.AddDays(-3).ToFileTimeUtc(), now.AddMinutes(-5).ToFileTimeUtc());
    }

    static void Print(IList<EntityHierarchy> nodes, string indent)
    {
        foreach (EntityHierarchy node in nodes)
        {
            Console.WriteLine("{0}{1} ({2})", indent, node.Entity.Name, node.Entity.Type);
            Print(node.Childs, indent + "  ");
        }
    }

    static int Main(string[] args)
    {
        DateTime end = DateTime.UtcNow.Date.AddHours(DateTime.UtcNow.Hour);
        DateTime start = end.AddHours(-2);
        string target = args.Length > 0 ? Path.GetFullPath(args[0]) : Path.Combine(Path.GetTempPath(), "trend.vmr");
        using (MonitorServer server = new ExampleServer())
        {
            using (s_Connection = server.Open(server.Database))
                Fill(start, end);

            // MW1: the trend report, as the web page asks for it.
            IReportWriterComWrapper report = new ReportWriterComWrapper();
            report.Init(server.DataSource, server.Database);
            report.Type = 1;
            report.AddNode(105);
            report.AddNode(106);
            report.AddCounter(MonitorWebAccess.PerfData.cnt_CpuUsage);
            report.AddCounter(MonitorWebAccess.PerfData.cnt_CpuUsageMHz);
            report.StartTime = start;
            report.EndTime = end;
            report.MaxPointCount = 24;
            report.VmAvailability = true;
            report.Caption = "Web servers, last two hours";
            report.Author = Environment.UserName;
            report.TemplateFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates", "Trend_Report.xlsx");
            report.TargetFileName = target;
            IAsyncWriteControllerComWrapper progress = report.Write();
            while (!progress.IsFinished)
            {
                Console.WriteLine("Writing the trend report: {0:0}%", progress.CurrentProgress);
                Thread.Sleep(200);
            }
            if (progress.Result != "")
            {
                Console.WriteLine("The trend report failed: " + progress.Result);
                return 1;
            }
            Console.WriteLine("Trend report written to " + target);

            // MW2: the database as the web page shows it.
            using (MonitorWebAccess.MonitorWebAccess access = new MonitorWebAccess.MonitorWebAccess(server.DataSource, server.Database))
            {
                foreach (Host host in access.Hosts.Load())
                    Console.WriteLine("Monitored host {0}: {1} entities", host.GetInfo().Name, host.GetInfrastructure().Count);
                Print(access.EntityTable.LoadWithHierarchy(), "");
                Entity vm = access.EntityTable.GetObject(Schemes.Entity.CreatePrimaryKeyValue(105));
                Console.WriteLine("Summary of {0}:", vm.Name);
                foreach (Entity.Summary line in vm.LoadSummary())
                    Console.WriteLine("  {0} {1}", line.Name, line.Value);
                Console.WriteLine("Events of {0} in the last day:", vm.Name);
                foreach (Event e in vm.LoadEvents(TimeSpan.FromDays(1), false, false))
                    Console.WriteLine("  {0:u} {1} {2}", e.Time.ToUniversalTime(), e.Category, e.Description);
            }
        }
        return 0;
    }
}
