// Example: what the collector service does with the VMware performance helper (013), run against
// the VI server stand-in (stubs/VimApi) that it builds first; then the same interface through the
// ESX emulator, and HttpsHelper.LoadText from a local HTTP listener.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using PerfHelper;
using PerfHelperAPI;
using VimApi;

static class Program
{
    /// <summary>
    /// The inventory is built under the same host name that the first Collect connects to, and the
    /// second run names another host. Any exception escapes Main, so 0 is returned only when every
    /// step finishes.
    /// </summary>
    static int Main()
    {
        BuildInventory("vcenter.example");
        Collect(new CylenoPerfHelper(), "vcenter.example");
        Collect(new EsxEmulator(), "esx-emulator");
        LoadText();
        return 0;
    }

    // A vCenter with one datacenter: a cluster of two hosts, a pool, three VMs and a datastore.
    static void BuildInventory(string host)
    {
        // The user and password given here are the ones Collect later passes to Init.
        VimServer s = new VimServer(host, true, "collector", "secret");
        ManagedObjectReference dc = s.Datacenter("Lab");
        ManagedObjectReference cluster = s.Cluster(dc, "Cluster A", true);
        ManagedObjectReference esx1 = s.Host(cluster, "esx1.lab"), esx2 = s.Host(cluster, "esx2.lab");
        // Both hosts get identical hardware and product values. 256L << 30 is 274,877,906,944
        // bytes of memory, and the boot time is three days before the server's Now.
        foreach (ManagedObjectReference esx in new[] { esx1, esx2 })
            s.Set(esx, "summary.hardware.vendor", "Dell", "summary.hardware.model", "R640", "summary.hardware.numCpuCores", (short)16,
                "summary.hardware.cpuMhz", 2600, "summary.hardware.memorySize", 256L << 30, "config.product.version", "4.1.0",
                "runtime.bootTime", s.Now.AddDays(-3));
        s.Sensor(esx1, "temperature", "System Board 1 Ambient Temp", "green", 2300, -2, "Degrees C");
        s.Sensor(esx1, "fan", "FAN 1 RPM", "yellow", 5400, 0, "RPM");
        ManagedObjectReference pool = s.Pool(cluster, "Production");
        ManagedObjectReference web = s.Vm(esx1, pool, "web01", VirtualMachinePowerState.poweredOn);
        ManagedObjectReference db = s.Vm(esx2, pool, "db01", VirtualMachinePowerState.poweredOn);
        // old01 sits under the cluster rather than the pool and is powered off, unlike web01 and
        // db01.
        s.Vm(esx2, cluster, "old01", VirtualMachinePowerState.poweredOff);
        // 500L << 30 is 536,870,912,000 bytes and 180L << 30 is 193,273,528,320 bytes.
        ManagedObjectReference ds = s.Datastore(dc, "ds1", 500L << 30, 180L << 30);
        s.Mount(esx1, ds);
        s.Mount(esx2, ds);
        // Only web01 is linked into the datastore's vm list; db01 is not.
        s.Link(ds, "vm", web);
        s.Set(web, "config.guestFullName", "Debian GNU/Linux 10", "summary.config.numCpu", 2, "summary.config.memorySizeMB", 4096,
            "summary.config.vmPathName", "[ds1] web01/web01.vmx", "runtime.bootTime", s.Now.AddHours(-5),
            "config.datastoreUrl", new[] { new VirtualMachineConfigInfoDatastoreUrlPair { name = "ds1", url = "/vmfs/volumes/ds1" } });
        s.CustomField(web, "Owner", "web team");
        s.Set(pool, "config.cpuAllocation.shares.level", SharesLevel.high, "config.cpuAllocation.limit", -1L);

        // statistics: a slow wave per entity, so each sample depends on its time
        foreach (ManagedObjectReference e in new[] { esx1, esx2, web, db })
        {
            // The remainder keeps the sign of the hash, so phase lies in -99..99. It only shifts
            // the sine, so a negative value does no harm.
            int phase = e.Value.GetHashCode() % 100;
            // A tick is 100 ns, so t.Ticks / 6e10 advances one radian every 6,000 s, and the
            // sample swings between 1,000 and 9,000.
            s.Metric(e, "cpu.usage.average", "", t => 5000 + (long)(4000 * Math.Sin(t.Ticks / 6e10 + phase)));
            // 6e8 ticks is one minute, so the value climbs by one per minute from 2,097,152 (2L <<
            // 20) and wraps after 1,000 minutes. The cast drops the fractional part of the
            // remainder.
            s.Metric(e, "mem.consumed.average", "", t => (2L << 20) + (long)(t.Ticks / 6e8 % 1000));
            // 3e8 ticks is 30 s, so the value steps through 0..499 and repeats every 15,000 s,
            // under the single instance vmhba1:0:0.
            s.Metric(e, "disk.read.average", "vmhba1:0:0", t => (long)(t.Ticks / 3e8 % 500));
        }

        // The key matches the type name of the event posted below, with one message format for
        // each context the event may be shown in.
        s.EventInfo.Add(new EventDescriptionEventDetail
        {
            key = "VmPoweredOnEvent", category = "info", fullFormat = "{vm.name} on {host.name} in {datacenter.name} is powered on",
            formatOnDatacenter = "{vm.name} on {host.name} is powered on", formatOnComputeResource = "{vm.name} on {host.name} is powered on",
            formatOnHost = "{vm.name} is powered on", formatOnVm = "on {host.name} is powered on",
        });
        // The event is dated 30 minutes before the server's Now, while Collect asks for events
        // from the past hour of local time.
        s.Post(new VmPoweredOnEvent
        {
            createdTime = s.Now.AddMinutes(-30), userName = "admin", fullFormattedMessage = "web01 on esx1.lab in Lab is powered on",
            vm = new VmEventArgument { vm = web, name = "web01" }, host = new HostEventArgument { host = esx1, name = "esx1.lab" },
            datacenter = new DatacenterEventArgument { datacenter = dc, name = "Lab" },
        });
        // The task posted next names this entry's key as its descriptionId.
        s.MethodInfo.Add(new ElementDescription { key = "VirtualMachine.powerOn", label = "Power On", summary = "Power on the virtual machine" });
        // The Specified flags follow the XmlSerializer convention for optional value fields, where
        // a false flag marks the time as absent.
        s.Post(new TaskInfo
        {
            name = "PowerOnVM_Task", descriptionId = "VirtualMachine.powerOn", entity = web, queueTime = s.Now.AddMinutes(-31),
            startTime = s.Now.AddMinutes(-31), startTimeSpecified = true, completeTime = s.Now.AddMinutes(-30), completeTimeSpecified = true,
        });
    }

    /// <summary>
    /// Each run follows one sequence: Init, inventory, real-time samples, then historical samples.
    /// Events and the web01 ticket follow only when IsVc is true, and Disconnect comes last.
    /// </summary>
    static void Collect(ICylenoPerfHelper helper, string host)
    {
        Console.WriteLine("== {0} through {1}", host, helper.GetType().Name);
        helper.Init(host, "collector", "secret", 30, 50, false);
        Console.WriteLine("{0} API {1}, vCenter: {2}, server time {3:u}", helper.ProductLineID, helper.ApiVersion, helper.IsVc(), helper.ServerTime());

        // Element is called only after PopulateInfrastructure.
        helper.PopulateInfrastructure();
        ICylenoEntity entity;
        // The loop runs until Element returns false, and the entity it yields is also used for the
        // type tests below.
        for (int i = 0; helper.Element(i, out entity); i++)
        {
            string type, id, name, parentId, connState;
            int index;
            PowerState ps;
            // The other Element overload gives the same index's fields as strings, plus a power
            // state that is printed as its number.
            helper.Element(i, out type, out id, out name, out parentId, out index, out ps, out connState);
            Console.WriteLine("{0,-22} {1,-22} {2,-12} parent {3,-14} {4} {5}", type, id, name, parentId, (int)ps, connState);
            // Folders and datacenters get no Info line.
            if (type != "Folder" && type != "Datacenter")
                Console.WriteLine("    info: " + string.Join(" | ", helper.Info(id, type)));
            IHostSystem hostSystem = entity as IHostSystem;
            if (hostSystem != null)
            {
                // A null array from GetSensors or GetVmfsMountInfo is treated as empty, and
                // GetCustomFields below is handled the same way.
                foreach (IHardwareSensor sensor in hostSystem.GetSensors() ?? new IHardwareSensor[0])
                    Console.WriteLine("    sensor {0} {1}: {2} {3} ({4})", sensor.SensorType, sensor.Name, sensor.Reading, sensor.Units, sensor.State);
                foreach (IHostVmfsMountInfo mount in hostSystem.GetVmfsMountInfo() ?? new IHostVmfsMountInfo[0])
                    Console.WriteLine("    vmfs {0} on {1}", mount.DatastoreName, mount.DeviceName);
            }
            IVirtualMachine vm = entity as IVirtualMachine;
            if (vm != null)
                foreach (ICustomField field in vm.GetCustomFields() ?? new ICustomField[0])
                    Console.WriteLine("    field {0} = {1}", field.Name, field.Value);
            ICylenoDatastore ds = entity as ICylenoDatastore;
            if (ds != null)
                Console.WriteLine("    {0} of {1} bytes free, disks {2}", ds.DatastoreFreeSpace, ds.DatastoreCapacity, string.Join(",", ds.DiskCanonicalNames()));
        }

        // Populate covers the last five minutes of local time. Each string it returns is the index
        // key that TimeStamps, Values, Name and Instances take.
        foreach (string index in helper.Populate(DateTime.Now.AddMinutes(-5), DateTime.Now, null))
        {
            DateTime[] times = helper.TimeStamps(index);
            long[] cpu = helper.Values(index, CounterId.cidCPUUsage, "");
            // times[times.Length - 1] assumes that every index has at least one timestamp. The cpu
            // counter is read with an empty instance name.
            Console.WriteLine("real-time {0} ({1}): {2} samples to {3:u}, cpu {4}, disk instances {5}", index, helper.Name(index), times.Length,
                times[times.Length - 1], string.Join(" ", cpu), string.Join(",", helper.Instances(index, GroupId.gidDisk)));
        }
        // Two days at 300 s per sample span 576 intervals, and a null result is treated as no
        // indexes.
        string[] historical = helper.PopulateHistorical(DateTime.Now.AddDays(-2), DateTime.Now, null, 300);
        foreach (string index in historical ?? new string[0])
        {
            DateTime[] times = helper.TimeStamps(index);
            Console.WriteLine("historical {0}: {1} samples of 300 s from {2:u} to {3:u}", index, times.Length, times[0], times[times.Length - 1]);
        }

        if (helper.IsVc())
        {
            // Both filter arguments are null, and the window is the past hour.
            ICylenoEventEnum events = helper.CreateEventWithTaskEnum(DateTime.Now.AddHours(-1), DateTime.Now, null, null);
            while (events.MoveNext())
            {
                ICylenoEvent e = events.Current;
                ICylenoEventWithTask task = e as ICylenoEventWithTask;
                // Plain events show their category. Task events show "started" for TaskStarted and
                // "finished" for any other status.
                Console.WriteLine("event {0:u} {1} {2}: {3} on {4}", e.CreatedTime, e.typeEvent, task == null ? e.Category : task.Status == CylenoEventWithTaskStatus.TaskStarted ? "started" : "finished",
                    e.FormattedFullDesc, e.Entity != null ? e.Entity.Name : "-");
            }
            ICylenoEntity vm0;
            // The inventory is walked again to find web01 by name. The cast to
            // Cyleno.VimSoap.Entity exposes its VimObject, whose Value is what GetTicket receives.
            for (int i = 0; helper.Element(i, out vm0); i++)
                if (vm0.Name == "web01")
                    Console.WriteLine("MKS ticket for web01: " + string.Join(" ", helper.GetTicket(((Cyleno.VimSoap.Entity)vm0).VimObject.Value)));
        }
        helper.Disconnect();
    }

    static void LoadText()
    {
        // Port 0 lets the system choose a free loopback port, and the probe is stopped so that the
        // HttpListener can take that port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string url = "http://localhost:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/status.txt";
        probe.Stop();
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(url.Substring(0, url.LastIndexOf('/') + 1));
        listener.Start();
        // GetContext blocks until a request arrives, so this thread answers exactly one request
        // and then ends.
        Thread server = new Thread(() =>
        {
            HttpListenerContext context = listener.GetContext();
            byte[] body = Encoding.UTF8.GetBytes("collector status: ok, served at " + DateTime.Now.ToString("u"));
            context.Response.OutputStream.Write(body, 0, body.Length);
            // Closing the response sends it to the client.
            context.Response.Close();
        });
        server.Start();
        // LoadText runs on this thread while the server thread answers.
        Console.WriteLine("== HttpsHelper.LoadText({0}): {1}", url, new HttpsHelper().LoadText(url));
        // Join waits for the answer to finish before the listener is stopped.
        server.Join();
        listener.Stop();
    }
}
