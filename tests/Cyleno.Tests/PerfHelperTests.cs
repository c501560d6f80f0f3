/*
 * Tests the performance helper against a Lab of simulated VIM servers. Each test builds a Lab
 * under its own name, calls Init (with a clock-skew limit, a per-query entity limit and a loader
 * choice where given), loads the inventory, and then reads it back through the helper. The checks
 * cover entity parents, sensors, mounts and fields, counter samples over real-time and historical
 * intervals, events merged with tasks, console tickets, clock skew, session restore and query
 * splitting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PerfHelperAPI;
using VimApi;
using Xunit;

namespace Cyleno.Tests
{
    public class PerfHelperTests
    {
        /// <summary>
        /// Asks for element 0, 1, 2 and so on until Element returns false. The first false ends the
        /// list, so every element after it is left out.
        /// </summary>
        static List<ICylenoEntity> Elements(ICylenoPerfHelper helper)
        {
            List<ICylenoEntity> all = new List<ICylenoEntity>();
            ICylenoEntity entity;
            for (int i = 0; helper.Element(i, out entity); i++)
                all.Add(entity);
            return all;
        }

        [Fact] // PH1
        public void Inventory_ElementsCarryTheirParentsSensorsMountsAndFields()
        {
            Lab lab = new Lab("ph1.lab").Init();
            // The inventory is loaded here, before Elements reads it.
            lab.Helper.PopulateInfrastructure();
            List<ICylenoEntity> all = Elements(lab.Helper);

            // Single throws when a name is missing or appears twice, so either case fails the test
            // at the lookup.
            Func<string, ICylenoEntity> named = n => all.Single(e => e.Name == n);
            Assert.Equal(lab.Cluster.Value, named("esx1.lab").ParentId);
            Assert.Equal(lab.Pool.Value, named("web01").ParentId);
            // Production's parent is found by its Id, and that entity's own parent must be the
            // cluster, so this checks two levels up.
            Assert.Equal(lab.Cluster.Value, all.Single(e => e.Id == named("Production").ParentId).ParentId);
            Assert.Equal(lab.Dc.Value, named("ds1").ParentId);
            // Entity Ids end in a dash followed by the managed object's reference value.
            Assert.EndsWith("-" + lab.Web.Value, named("web01").Id);
            // Single already throws if old01 is absent, so this only requires old01 to be in the
            // inventory, even though the real-time test expects no counters for it.
            Assert.NotNull(named("old01"));

            IHardwareSensor sensor = ((IHostSystem)named("esx1.lab")).GetSensors().Single();
            Assert.Equal(HardwareSensorStates.Green, sensor.State);
            // The reading is compared to six decimal places.
            Assert.Equal(23.5, sensor.Reading, 6);
            Assert.Equal("ds1", ((IHostSystem)named("esx2.lab")).GetVmfsMountInfo().Single().DatastoreName);
            // The datastore's disk names must equal esx2's mount device names in the same order.
            Assert.Equal(((ICylenoDatastore)named("ds1")).DiskCanonicalNames(), ((IHostSystem)named("esx2.lab")).GetVmfsMountInfo().Select(m => m.DeviceName));
            ICustomField field = ((IVirtualMachine)named("web01")).GetCustomFields().Single();
            Assert.Equal("Owner=web team", field.Name + "=" + field.Value);

            string[] info = lab.Helper.Info(named("web01").Id, "VirtualMachine");
            // Info returns names and values in alternating slots, so each value sits just after
            // its name. A missing name gives IndexOf -1, which reads slot 0 and fails the
            // assertion instead of throwing.
            Assert.Equal("esx1.lab", info[Array.IndexOf(info, "runtime.host.name") + 1]);
            string[] dsInfo = lab.Helper.Info(lab.Ds.Value, "Datastore");
            Assert.Equal("2", dsInfo[Array.IndexOf(dsInfo, "summary.hostcount") + 1]);
        }

        [Fact] // PH2, real time
        public void Populate_GivesAVmCounterForEachSampleOfTheInterval()
        {
            Lab lab = new Lab("ph2.lab").Init();
            lab.Helper.PopulateInfrastructure();
            DateTime end = DateTime.Now;
            // Indexes take the form "Type:value", as built below.
            string[] indexes = lab.Helper.Populate(end.AddMinutes(-10), end, null);

            string web = "VirtualMachine:" + lab.Web.Value;
            Assert.Contains(web, indexes);
            Assert.DoesNotContain("VirtualMachine:" + lab.Old.Value, indexes);
            DateTime[] times = lab.Helper.TimeStamps(web);
            // Ten minutes of samples at 20 s apart make 600 / 20 = 30 samples.
            Assert.Equal(30, times.Length);
            // Timestamps come back in UTC, so the local bounds are converted before comparing.
            Assert.All(times, t => Assert.InRange(t, end.AddMinutes(-10).ToUniversalTime(), end.ToUniversalTime()));
            // Lab.Cpu derives the expected value from each timestamp, so the values must line up
            // with the times in order.
            Assert.Equal(times.Select(Lab.Cpu), lab.Helper.Values(web, CounterId.cidCPUUsage, ""));
            Assert.Equal(new[] { "vmhba1:0:0" }, lab.Helper.Instances(web, GroupId.gidDisk));
            // CPU is read with an empty instance; disk counters are read per device, and all 30
            // reads give 7.
            Assert.Equal(Enumerable.Repeat(7L, 30), lab.Helper.Values(web, CounterId.cidDiskReadRate, "vmhba1:0:0"));
        }

        [Fact] // PH2, historical
        public void PopulateHistorical_JoinsTheStoragesTheLoaderChoseAtTheAskedInterval()
        {
            Lab lab = new Lab("ph2h.lab").Init();
            lab.Helper.PopulateInfrastructure();
            DateTime end = DateTime.Now;
            string host = "HostSystem:" + lab.Esx1.Value;
            Assert.Contains(host, lab.Helper.PopulateHistorical(end.AddDays(-2), end, null, 300));

            // the 300 s storage keeps one day, so the older day comes from the 1800 s one, filled in to 300 s
            DateTime[] times = lab.Helper.TimeStamps(host);
            // The older day's first sample may fall up to one 1800 s step, which is 30 minutes,
            // after the asked start.
            Assert.InRange(times[0], end.AddDays(-2).ToUniversalTime(), end.AddDays(-2).AddMinutes(30).ToUniversalTime());
            Assert.InRange(times.Last(), end.AddMinutes(-5).ToUniversalTime(), end.ToUniversalTime());
            // Zipping times without its first item against times pairs each sample with the one
            // before it. Every gap must be 300 s, so the filled-in day has no holes.
            Assert.All(times.Skip(1).Zip(times, (b, a) => b - a), step => Assert.Equal(TimeSpan.FromSeconds(300), step));
            Assert.Equal(times.Select(Lab.Cpu), lab.Helper.Values(host, CounterId.cidCPUUsage, ""));
        }

        [Fact] // PH3, events with tasks
        public void EventWithTaskEnum_GivesEventsThenStartedThenFinishedTasks()
        {
            Lab lab = new Lab("ph3.lab");
            VimServer s = lab.Server;
            DateTime now = s.Now;
            s.EventInfo.Add(new EventDescriptionEventDetail { key = "VmPoweredOnEvent", category = "info", fullFormat = "{vm.name} is powered on",
                formatOnVm = "is powered on", formatOnHost = "{vm.name} is powered on", formatOnComputeResource = "{vm.name} is powered on", formatOnDatacenter = "{vm.name} is powered on" });
            // This event is 10 minutes old, inside the one-hour window queried below.
            s.Post(new VmPoweredOnEvent { createdTime = now.AddMinutes(-10), vm = new VmEventArgument { vm = lab.Web, name = "web01" } });
            // This event is three hours old, outside the window, so db01 gets no event row.
            s.Post(new VmPoweredOnEvent { createdTime = now.AddHours(-3), vm = new VmEventArgument { vm = lab.Db, name = "db01" } });
            s.MethodInfo.Add(new ElementDescription { key = "VirtualMachine.powerOn", label = "Power On", summary = "Power on a VM" });
            // The task starts and completes inside the window, so it gives both a started item and
            // a finished item.
            s.Post(new TaskInfo { descriptionId = "VirtualMachine.powerOn", entity = lab.Web, startTime = now.AddMinutes(-12), startTimeSpecified = true,
                completeTime = now.AddMinutes(-11), completeTimeSpecified = true, name = "PowerOnVM_Task", reason = new TaskReasonUser { userName = "LAB\\ops" } });
            // Without a completion time, this task gives only a started item, and with no reason
            // its initiator is empty.
            s.Post(new TaskInfo { descriptionId = "VirtualMachine.powerOn", entity = lab.Db, startTime = now.AddMinutes(-2), startTimeSpecified = true });
            lab.Init().Helper.PopulateInfrastructure();

            ICylenoEventEnum items = lab.Helper.CreateEventWithTaskEnum(DateTime.Now.AddHours(-1), DateTime.Now, null, null);
            List<string> seen = new List<string>();
            List<long> ids = new List<long>();
            ICylenoEvent first = null;
            while (items.MoveNext())
            {
                first = first ?? items.Current;
                ids.Add(items.Current.Id);
                ICylenoEventWithTask task = items.Current as ICylenoEventWithTask;
                string status = task == null ? "" : task.Status == CylenoEventWithTaskStatus.TaskStarted ? "started " : "finished ";
                seen.Add(items.Current.typeEvent + " " + status + items.Current.Entity.Name + (task != null ? " by " + items.Current.InitiatedBy : ""));
            }
            // The order is events, then started items by start time (web01 at -12 min before db01
            // at -2 min), then finished items. The db01 row ends in "by " with nothing after it.
            Assert.Equal(new[] { "VmPoweredOnEvent web01", "GeneratedFromTaskEvent started web01 by LAB\\ops", "GeneratedFromTaskEvent started db01 by ",
                "GeneratedFromTaskEvent finished web01 by LAB\\ops" }, seen);
            // The {vm.name} placeholder of the format becomes the event's single substring.
            Assert.Equal(new[] { "web01" }, first.FormattedSubstrings);
            Assert.Equal(4, ids.Distinct().Count()); // started and finished items of one task differ
        }

        [Fact] // PH3, ticket
        public void GetTicket_GivesTheMksTicketOfARunningVm()
        {
            Lab lab = new Lab("ph3t.lab").Init();
            string[] ticket = lab.Helper.GetTicket(lab.Web.Value);
            // The first four parts are host, port 902, a flag and the vmx path; the fifth is the
            // ticket itself.
            Assert.Equal(new[] { "esx1.lab", "902", "True", "[ds1] web01/web01.vmx" }, ticket.Take(4));
            Assert.NotEmpty(ticket[4]);
            Assert.ThrowsAny<Exception>(() => lab.Helper.GetTicket(lab.Old.Value));
        }

        [Fact] // rule: clock skew checked at Init
        public void Init_RefusesAServerClockPastTheAllowedSkew()
        {
            Lab lab = new Lab("skew.lab");
            // With the server 120 s ahead, a limit of 60 is exceeded and a limit of 180 is not.
            lab.Server.ClockOffset = TimeSpan.FromMinutes(2);
            Exception e = Assert.ThrowsAny<Exception>(() => lab.Init(60));
            Assert.Contains("Time difference", e.Message);
            lab.Init(180);
            // The measured offset may be 10 s either side of 120.
            Assert.InRange(lab.Helper.ServerTime() - DateTime.UtcNow, TimeSpan.FromSeconds(110), TimeSpan.FromSeconds(130));
        }

        [Fact] // rule: a lost session is restored
        public void RestoreConnectionIfNecessary_LogsInAgainOnceTheSessionIsLost()
        {
            Lab lab = new Lab("session.lab").Init();
            // False means the session was still alive and nothing was done.
            Assert.False(lab.Helper.RestoreConnectionIfNecessary());
            lab.Server.EndSessions();
            // Once the sessions are ended, calls fail until the connection is restored.
            Assert.ThrowsAny<Exception>(() => lab.Helper.ServerTime());
            Assert.True(lab.Helper.RestoreConnectionIfNecessary());
            lab.Helper.ServerTime();
        }

        [Fact] // rule: maxEntitiesPerQuery splits the performance queries, in each loader
        public void Populate_SplitsQueriesAtTheMaxEntitiesPerQuery()
        {
            Lab lab = new Lab("split.lab").Init(30, 1);
            // The server takes one entity per query, so the helper's limit of 1 must split the
            // queries.
            lab.Server.MaxQueryEntities = 1;
            lab.Helper.PopulateInfrastructure();
            Assert.Equal(4, lab.Helper.Populate(DateTime.Now.AddMinutes(-5), DateTime.Now, null).Length);
            // The third argument selects the other loader, and the split must hold there too.
            lab.Init(30, 1, true).Helper.PopulateInfrastructure();
            Assert.Equal(4, lab.Helper.Populate(DateTime.Now.AddMinutes(-5), DateTime.Now, null).Length);

            // With a limit of 0, Populate throws against this server.
            lab.Init(30, 0, true).Helper.PopulateInfrastructure();
            Assert.ThrowsAny<Exception>(() => lab.Helper.Populate(DateTime.Now.AddMinutes(-5), DateTime.Now, null));
        }
    }
}
