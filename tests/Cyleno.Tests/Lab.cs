/*
 * Builds a small vCenter inventory on a VimServer and pairs it with a CylenoPerfHelper for the
 * tests. The public fields keep the reference of each created object so tests can match them in
 * the helper's output. Init passes the helper the same host and credentials the server was built
 * with, and returns the Lab so a test can write new Lab(host).Init().
 */
using System;
using PerfHelper;
using PerfHelperAPI;
using VimApi;

namespace Cyleno.Tests
{
    /// <summary>
    /// A vCenter stand-in with a cluster of two hosts, a pool, two running VMs and one stopped,
    /// a datastore on both hosts; each host and VM counts CPU usage as seconds / 20.
    /// </summary>
    class Lab
    {
        public readonly VimServer Server;
        public readonly ManagedObjectReference Dc, Cluster, Esx1, Esx2, Pool, Web, Db, Old, Ds;
        public readonly ICylenoPerfHelper Helper = new CylenoPerfHelper();
        readonly string m_Host;

        /// <summary>
        /// Whole seconds since DateTime's zero point, divided by 20 with integer division, so the
        /// value rises by one every 20 seconds. For example, 100 seconds gives 5 and 119 still
        /// gives 5.
        /// </summary>
        public static long Cpu(DateTime t) { return t.Ticks / TimeSpan.TicksPerSecond / 20; }

        public Lab(string host)
        {
            m_Host = host;
            VimServer s = Server = new VimServer(host, true, "collector", "secret");
            Dc = s.Datacenter("Lab");
            Cluster = s.Cluster(Dc, "Cluster A", true);
            Esx1 = s.Host(Cluster, "esx1.lab");
            Esx2 = s.Host(Cluster, "esx2.lab");
            Pool = s.Pool(Cluster, "Production");
            Web = s.Vm(Esx1, Pool, "web01", VirtualMachinePowerState.poweredOn);
            Db = s.Vm(Esx2, Pool, "db01", VirtualMachinePowerState.poweredOn);
            // old01 is placed directly in the cluster rather than in the pool, and it is powered
            // off.
            Old = s.Vm(Esx2, Cluster, "old01", VirtualMachinePowerState.poweredOff);
            // 500L << 30 and 180L << 30 are 500 GiB and 180 GiB.
            Ds = s.Datastore(Dc, "ds1", 500L << 30, 180L << 30);
            s.Mount(Esx1, Ds);
            s.Mount(Esx2, Ds);
            s.Set(Web, "summary.config.vmPathName", "[ds1] web01/web01.vmx");
            s.CustomField(Web, "Owner", "web team");
            s.Sensor(Esx1, "temperature", "Ambient Temp", "green", 2350, -2, "Degrees C");
            // Only the two hosts and the two running VMs get metrics; old01 gets none. Disk reads
            // use one instance and a constant 7.
            foreach (ManagedObjectReference e in new[] { Esx1, Esx2, Web, Db })
            {
                s.Metric(e, "cpu.usage.average", "", Cpu);
                s.Metric(e, "disk.read.average", "vmhba1:0:0", t => 7);
            }
        }

        /// <summary>
        /// By default the allowed time difference is 30 s, and the other two options are 0 and
        /// false. All three go to the helper unchanged.
        /// </summary>
        public Lab Init(int allowedTimeDiffInSec = 30, int maxEntitiesInPerfQuery = 0, bool disableMultiThreadLoad = false)
        {
            Helper.Init(m_Host, "collector", "secret", allowedTimeDiffInSec, maxEntitiesInPerfQuery, disableMultiThreadLoad);
            return this;
        }
    }
}
