// Stand-in for a VMware VI server (ESX host or VirtualCenter): a small inventory model that an
// example or a test builds, registered under a host name that VimService finds by its Url. It
// answers from that model: the property collector follows the specs it is given, QueryPerf makes
// samples from the metrics the builder adds, collectors page through the posted events and tasks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Web.Services.Protocols;

namespace VimApi
{
    public class VimServer
    {
        static readonly Dictionary<string, VimServer> s_Servers = new Dictionary<string, VimServer>(StringComparer.OrdinalIgnoreCase);

        class Series { public string Entity; public PerfMetricId Id; public Func<DateTime, long> Value; }

        readonly string m_User, m_Password;
        readonly Dictionary<string, ManagedObjectReference> m_Refs = new Dictionary<string, ManagedObjectReference>();
        readonly Dictionary<string, Dictionary<string, object>> m_Props = new Dictionary<string, Dictionary<string, object>>();
        readonly HashSet<string> m_Sessions = new HashSet<string>();
        readonly Dictionary<string, Queue<object>> m_Collectors = new Dictionary<string, Queue<object>>();
        readonly List<PerfCounterInfo> m_Counters = new List<PerfCounterInfo>();
        readonly List<Series> m_Series = new List<Series>();
        readonly List<CustomFieldDef> m_Fields = new List<CustomFieldDef>();
        readonly List<Event> m_Events = new List<Event>();
        readonly List<TaskInfo> m_Tasks = new List<TaskInfo>();
        int m_Next;

        /// <summary>How far the server clock is ahead of this machine's.</summary>
        public TimeSpan ClockOffset;
        /// <summary>Sampling period of real-time statistics, in seconds; they are kept for an hour.</summary>
        public int RefreshRate = 20;
        /// <summary>Most entities one QueryPerf call may ask for; 0 for no limit.</summary>
        public int MaxQueryEntities;
        public readonly List<PerfInterval> HistoricalIntervals = new List<PerfInterval>
        {
            new PerfInterval { name = "Past day", samplingPeriod = 300, length = 86400 },
            new PerfInterval { name = "Past week", samplingPeriod = 1800, length = 604800 },
            new PerfInterval { name = "Past month", samplingPeriod = 7200, length = 2592000 },
            new PerfInterval { name = "Past year", samplingPeriod = 86400, length = 31536000 },
        };
        /// <summary>Descriptions of the event types (key = event class name) and of the task methods.</summary>
        public readonly List<EventDescriptionEventDetail> EventInfo = new List<EventDescriptionEventDetail>();
        public readonly List<ElementDescription> MethodInfo = new List<ElementDescription>();
        public readonly ServiceContent Content;

        public VimServer(string host, bool virtualCenter, string user, string password)
        {
            m_User = user;
            m_Password = password;
            Content = new ServiceContent
            {
                about = new AboutInfo
                {
                    fullName = (virtualCenter ? "VMware VirtualCenter" : "VMware ESX") + " stand-in on " + host,
                    apiType = virtualCenter ? "VirtualCenter" : "HostAgent",
                    apiVersion = "4.1",
                    productLineId = virtualCenter ? "vpx" : "esx",
                },
                rootFolder = Add("Folder", "Datacenters", null, null),
                propertyCollector = Add("PropertyCollector", null, null, null),
                sessionManager = Add("SessionManager", null, null, null),
                searchIndex = Add("SearchIndex", null, null, null),
                userDirectory = Add("UserDirectory", null, null, null, "domainList", new string[0]),
                setting = Add("OptionManager", null, null, null, "setting[\"instance.id\"]",
                    new OptionValue { key = "instance.id", value = new Random().Next(64) }),
                perfManager = Add("PerformanceManager", null, null, null,
                    "perfCounter", (Func<object>)(() => m_Counters.ToArray()),
                    "historicalInterval", (Func<object>)(() => HistoricalIntervals.ToArray())),
                eventManager = Add("EventManager", null, null, null, "description.eventInfo", (Func<object>)(() => EventInfo.ToArray())),
                taskManager = Add("TaskManager", null, null, null, "description.methodInfo", (Func<object>)(() => MethodInfo.ToArray())),
            };
            lock (s_Servers)
                s_Servers[host] = this;
        }

        internal static VimServer Find(string host)
        {
            VimServer server;
            lock (s_Servers)
                s_Servers.TryGetValue(host, out server);
            return server;
        }

        public DateTime Now { get { return DateTime.UtcNow + ClockOffset; } }

        #region Building the inventory

        /// <summary>
        /// Adds a managed object with a name, a parent (listed under the parent's childPath) and
        /// further properties given as path, value pairs.
        /// </summary>
        public ManagedObjectReference Add(string type, string name, ManagedObjectReference parent, string childPath, params object[] props)
        {
            ManagedObjectReference mor = new ManagedObjectReference { type = type, Value = type.ToLowerInvariant() + "-" + (++m_Next) };
            m_Refs[mor.Value] = mor;
            m_Props[mor.Value] = new Dictionary<string, object>();
            if (name != null)
                Set(mor, "name", name);
            if (parent != null)
                Set(mor, "parent", parent);
            if (childPath != null)
                Link(parent, childPath, mor);
            Set(mor, props);
            return mor;
        }

        public void Set(ManagedObjectReference mor, params object[] props)
        {
            for (int i = 0; i < props.Length; i += 2)
                PropsOf(mor)[(string)props[i]] = props[i + 1];
        }

        public object Get(ManagedObjectReference mor, string path)
        {
            object val;
            PropsOf(mor).TryGetValue(path, out val);
            Func<object> computed = val as Func<object>;
            return computed != null ? computed() : val;
        }

        /// <summary>Appends an item to an array property.</summary>
        public void Link<T>(ManagedObjectReference mor, string path, T item)
        {
            Set(mor, path, ((Get(mor, path) as T[]) ?? new T[0]).Concat(new[] { item }).ToArray());
        }

        public ManagedObjectReference Datacenter(string name)
        {
            ManagedObjectReference dc = Add("Datacenter", name, Content.rootFolder, "childEntity", "datastore", new ManagedObjectReference[0]);
            // Only hostFolder and vmFolder are created, while a real datacenter also has
            // datastoreFolder and networkFolder, so a traversal along those paths reaches nothing
            // here.
            Set(dc, "hostFolder", Add("Folder", "host", dc, null), "vmFolder", Add("Folder", "vm", dc, null));
            return dc;
        }

        /// <summary>A cluster (or a standalone compute resource) in the datacenter, with its root pool.</summary>
        public ManagedObjectReference Cluster(ManagedObjectReference dc, string name, bool cluster)
        {
            ManagedObjectReference cr = Add(cluster ? "ClusterComputeResource" : "ComputeResource", name, (ManagedObjectReference)Get(dc, "hostFolder"), "childEntity");
            Set(cr, "resourcePool", Add("ResourcePool", "Resources", cr, null));
            return cr;
        }

        public ManagedObjectReference Host(ManagedObjectReference computeResource, string name)
        {
            return Add("HostSystem", name, computeResource, "host", "vm", new ManagedObjectReference[0],
                "runtime.connectionState", HostSystemConnectionState.connected, "hardware.systemInfo.uuid", Guid.NewGuid().ToString());
        }

        /// <summary>A resource pool in a pool, or in the root pool of a compute resource.</summary>
        public ManagedObjectReference Pool(ManagedObjectReference parent, string name)
        {
            return Add("ResourcePool", name, RootPool(parent), "resourcePool");
        }

        public ManagedObjectReference Vm(ManagedObjectReference host, ManagedObjectReference pool, string name, VirtualMachinePowerState state)
        {
            pool = RootPool(pool);
            ManagedObjectReference vm = Add("VirtualMachine", name, null, null, "resourcePool", pool, "runtime.host", host,
                "runtime.powerState", state, "runtime.connectionState", VirtualMachineConnectionState.connected,
                "availableField", (Func<object>)(() => m_Fields.ToArray()));
            Link(host, "vm", vm);
            Link(pool, "vm", vm);
            return vm;
        }

        ManagedObjectReference RootPool(ManagedObjectReference mor)
        {
            return mor.type.EndsWith("ComputeResource") ? (ManagedObjectReference)Get(mor, "resourcePool") : mor;
        }

        /// <summary>A VMFS datastore of the datacenter on one new disk.</summary>
        public ManagedObjectReference Datastore(ManagedObjectReference dc, string name, long capacity, long freeSpace)
        {
            HostVmfsVolume vmfs = new HostVmfsVolume { name = name, uuid = Guid.NewGuid().ToString("N") };
            vmfs.extent = new[] { new HostScsiDiskPartition { diskName = "naa." + vmfs.uuid } };
            ManagedObjectReference ds = Add("Datastore", name, null, null, "host", new ManagedObjectReference[0], "vm", new ManagedObjectReference[0],
                "info", new VmfsDatastoreInfo { name = name, url = "ds:///vmfs/volumes/" + vmfs.uuid + "/", vmfs = vmfs },
                "summary", new DatastoreSummary { capacity = capacity, freeSpace = freeSpace, accessible = true, type = "VMFS" });
            Link(dc, "datastore", ds);
            return ds;
        }

        public void Mount(ManagedObjectReference host, ManagedObjectReference ds)
        {
            Link(ds, "host", host);
            Link(host, "config.fileSystemVolume.mountInfo", new HostFileSystemMountInfo { volume = ((VmfsDatastoreInfo)Get(ds, "info")).vmfs });
        }

        public void CustomField(ManagedObjectReference entity, string name, string value)
        {
            CustomFieldDef def = m_Fields.Find(f => f.name == name);
            if (def == null)
                m_Fields.Add(def = new CustomFieldDef { key = m_Fields.Count + 1, name = name });
            Link<CustomFieldValue>(entity, "value", new CustomFieldStringValue { key = def.key, value = value });
        }

        public void Sensor(ManagedObjectReference host, string sensorType, string name, string state, long reading, int unitModifier, string baseUnits)
        {
            HealthSystemRuntime health = (HealthSystemRuntime)Get(host, "runtime.healthSystemRuntime")
                ?? new HealthSystemRuntime { systemHealthInfo = new HostSystemHealthInfo { numericSensorInfo = new HostNumericSensorInfo[0] } };
            health.systemHealthInfo.numericSensorInfo = health.systemHealthInfo.numericSensorInfo.Concat(new[] { new HostNumericSensorInfo
            {
                sensorType = sensorType, name = name, healthState = new ElementDescription { key = state, label = state },
                currentReading = reading, unitModifier = unitModifier, baseUnits = baseUnits,
            } }).ToArray();
            Set(host, "runtime.healthSystemRuntime", health);
        }

        /// <summary>
        /// The entity keeps statistics of a counter named "group.name.rollup" for one instance
        /// ("" for the whole entity); value gives the sample at each (UTC) time.
        /// </summary>
        public void Metric(ManagedObjectReference entity, string counter, string instance, Func<DateTime, long> value)
        {
            PerfCounterInfo info = m_Counters.Find(c => c.groupInfo.key + "." + c.nameInfo.key + "." + c.rollupType == counter);
            if (info == null)
            {
                string[] parts = counter.Split('.');
                // unitInfo, statsType and level stay null in this stub, while a real performance
                // manager fills them in for each counter it lists.
                m_Counters.Add(info = new PerfCounterInfo
                {
                    key = m_Counters.Count + 1,
                    groupInfo = new ElementDescription { key = parts[0], label = parts[0] },
                    nameInfo = new ElementDescription { key = parts[1], label = parts[1] },
                    rollupType = (PerfSummaryType)Enum.Parse(typeof(PerfSummaryType), parts[2]),
                });
            }
            m_Series.Add(new Series { Entity = PropsKey(entity), Id = new PerfMetricId { counterId = info.key, instance = instance }, Value = value });
        }

        public void Post(Event e)
        {
            e.key = m_Events.Count + 1;
            m_Events.Add(e);
        }

        public void Post(TaskInfo task)
        {
            task.key = "task-" + (m_Tasks.Count + 1);
            m_Tasks.Add(task);
        }

        /// <summary>Ends every session, as a server restart does.</summary>
        public void EndSessions()
        {
            m_Sessions.Clear();
        }

        #endregion

        #region Sessions

        internal string Login(string user, string password)
        {
            if (user != m_User || password != m_Password)
                throw Fault("Cannot complete login due to an incorrect user name or password.");
            string session = Guid.NewGuid().ToString();
            m_Sessions.Add(session);
            return session;
        }

        internal void CheckSession(string session)
        {
            if (session == null || !m_Sessions.Contains(session))
                throw Fault("The session is not authenticated.");
        }

        internal void Logout(string session)
        {
            m_Sessions.Remove(session);
        }

        static SoapException Fault(string message)
        {
            // Every fault is a plain server SoapException that carries only a message, unlike a
            // real VI server, whose faults also carry a typed detail such as InvalidLogin,
            // NotAuthenticated or ManagedObjectNotFound.
            return new SoapException(message, SoapException.ServerFaultCode);
        }

        #endregion

        #region Property collector

        Dictionary<string, object> PropsOf(ManagedObjectReference mor)
        {
            return m_Props[PropsKey(mor)];
        }

        string PropsKey(ManagedObjectReference mor)
        {
            if (mor == null || !m_Props.ContainsKey(mor.Value))
                throw Fault("The object has already been deleted or has not been completely created");
            return mor.Value;
        }

        static bool IsA(string type, string wanted)
        {
            return type == wanted || (type == "ClusterComputeResource" && wanted == "ComputeResource");
        }

        static IEnumerable<ManagedObjectReference> Refs(object val)
        {
            ManagedObjectReference one = val as ManagedObjectReference;
            return one != null ? new[] { one } : (val as ManagedObjectReference[]) ?? new ManagedObjectReference[0];
        }

        internal ObjectContent[] RetrieveProperties(PropertyFilterSpec[] specSet)
        {
            List<ObjectContent> result = new List<ObjectContent>();
            foreach (PropertyFilterSpec filter in specSet)
            {
                Dictionary<string, TraversalSpec> named = new Dictionary<string, TraversalSpec>();
                foreach (ObjectSpec os in filter.objectSet)
                    collectNamed(os.selectSet, named);
                List<ManagedObjectReference> reached = new List<ManagedObjectReference>();
                HashSet<string> walked = new HashSet<string>();
                foreach (ObjectSpec os in filter.objectSet)
                {
                    PropsKey(os.obj);
                    if (!os.skip)
                        reached.Add(m_Refs[os.obj.Value]);
                    walk(os.obj, os.selectSet, named, reached, walked);
                }
                foreach (ManagedObjectReference mor in reached.Distinct())
                {
                    PropertySpec[] specs = filter.propSet.Where(p => IsA(mor.type, p.type)).ToArray();
                    if (specs.Length == 0)
                        continue;
                    // "all" goes over the wire only when allSpecified is set
                    IEnumerable<string> paths = specs.Any(p => p.allSpecified && p.all) ? PropsOf(mor).Keys.ToArray()
                        : specs.SelectMany(p => p.pathSet ?? new string[0]).Distinct();
                    // A path the object does not hold is silently left out here, whereas the real
                    // property collector faults on a path that the object's type does not define.
                    DynamicProperty[] props = paths.Where(PropsOf(mor).ContainsKey).Select(p => new DynamicProperty { name = p, val = Get(mor, p) }).ToArray();
                    result.Add(new ObjectContent { obj = mor, propSet = props.Length > 0 ? props : null });
                }
            }
            return result.ToArray();
        }

        static void collectNamed(SelectionSpec[] set, Dictionary<string, TraversalSpec> named)
        {
            foreach (TraversalSpec ts in (set ?? new SelectionSpec[0]).OfType<TraversalSpec>())
            {
                if (ts.name != null && named.ContainsKey(ts.name))
                    continue;
                if (ts.name != null)
                    named[ts.name] = ts;
                collectNamed(ts.selectSet, named);
            }
        }

        // Follows every traversal spec that applies to the object; all objects reached are reported.
        void walk(ManagedObjectReference mor, SelectionSpec[] set, Dictionary<string, TraversalSpec> named, List<ManagedObjectReference> reached, HashSet<string> walked)
        {
            foreach (SelectionSpec sel in set ?? new SelectionSpec[0])
            {
                TraversalSpec ts = sel as TraversalSpec;
                if (ts == null && sel.name != null)
                    named.TryGetValue(sel.name, out ts);
                if (ts == null || !IsA(mor.type, ts.type) || !walked.Add(mor.Value + "/" + RuntimeHelpers.GetHashCode(ts)))
                    continue;
                foreach (ManagedObjectReference next in Refs(Get(mor, ts.path)))
                {
                    reached.Add(m_Refs[next.Value]);
                    walk(next, ts.selectSet, named, reached, walked);
                }
            }
        }

        #endregion

        #region Performance manager

        internal PerfProviderSummary QueryPerfProviderSummary(ManagedObjectReference entity)
        {
            PropsKey(entity);
            bool current = entity.type == "HostSystem" || entity.type == "VirtualMachine";
            return new PerfProviderSummary { entity = entity, currentSupported = current, summarySupported = true, refreshRate = current ? RefreshRate : -1 };
        }

        internal PerfMetricId[] QueryAvailablePerfMetric(ManagedObjectReference entity)
        {
            string key = PropsKey(entity);
            return m_Series.Where(s => s.Entity == key).Select(s => s.Id).ToArray();
        }

        internal PerfEntityMetricBase[] QueryPerf(PerfQuerySpec[] querySpec)
        {
            if (MaxQueryEntities > 0 && querySpec.Length > MaxQueryEntities)
                throw Fault("A query may name at most " + MaxQueryEntities + " entities, this one names " + querySpec.Length + ".");
            return querySpec.Select(q => (PerfEntityMetricBase)queryPerf(q)).ToArray();
        }

        /// <summary>
        /// maxSample and format are ignored, so every sample in the window is returned as a
        /// PerfEntityMetric with integer series, whereas a real performance manager caps the count
        /// at maxSample and answers a csv request with PerfEntityMetricCSV.
        /// </summary>
        PerfEntityMetric queryPerf(PerfQuerySpec q)
        {
            string key = PropsKey(q.entity);
            int interval = q.intervalIdSpecified ? q.intervalId : RefreshRate;
            PerfInterval stored = HistoricalIntervals.Find(i => i.samplingPeriod == interval);
            if (stored == null && interval != RefreshRate)
                throw Fault("Invalid interval " + interval + ".");
            DateTime now = Now;
            // samples stand at multiples of the interval, in (start, end], and no older than the storage keeps
            DateTime from = now.AddSeconds(-(stored != null ? stored.length : 3600));
            if (q.startTimeSpecified && q.startTime.ToUniversalTime() > from)
                from = q.startTime.ToUniversalTime();
            DateTime to = q.endTimeSpecified && q.endTime.ToUniversalTime() < now ? q.endTime.ToUniversalTime() : now;
            long step = TimeSpan.TicksPerSecond * interval;
            List<DateTime> times = new List<DateTime>();
            for (long t = (from.Ticks / step + 1) * step; t <= to.Ticks; t += step)
                times.Add(new DateTime(t, DateTimeKind.Utc));

            List<PerfMetricSeries> values = new List<PerfMetricSeries>();
            foreach (PerfMetricId id in q.metricId ?? QueryAvailablePerfMetric(q.entity))
            {
                // Instances are matched exactly, so a requested "*" finds no series here, while a
                // real performance manager takes "*" to mean every instance of the counter.
                Series series = m_Series.Find(s => s.Entity == key && s.Id.counterId == id.counterId && s.Id.instance == id.instance);
                if (series != null)
                    values.Add(new PerfMetricIntSeries { id = id, value = times.Select(series.Value).ToArray() });
            }
            return new PerfEntityMetric
            {
                entity = q.entity,
                sampleInfo = times.Select(t => new PerfSampleInfo { timestamp = t, interval = interval }).ToArray(),
                value = values.ToArray(),
            };
        }

        #endregion

        #region Events, tasks and tickets

        static bool inTime(DateTime? time, bool hasBegin, DateTime begin, bool hasEnd, DateTime end)
        {
            return time.HasValue && (!hasBegin || time.Value.ToUniversalTime() >= begin.ToUniversalTime())
                && (!hasEnd || time.Value.ToUniversalTime() <= end.ToUniversalTime());
        }

        // Whether the object is the entity, or with recursion lies below it (a VM lies below its host).
        bool under(ManagedObjectReference mor, ManagedObjectReference entity, bool recursive)
        {
            for (; mor != null; mor = recursive ? (ManagedObjectReference)(Get(mor, "runtime.host") ?? Get(mor, "parent")) : null)
                if (mor.Value == entity.Value)
                    return true;
            return false;
        }

        internal ManagedObjectReference CreateCollector(EventFilterSpec filter)
        {
            EventFilterSpecByTime time = filter.time ?? new EventFilterSpecByTime();
            EventFilterSpecByEntity entity = filter.entity;
            // Only time, type, category and entity narrow the events in this stub; userName,
            // eventChainId, alarm and scheduledTask in the filter are ignored, though a real
            // EventManager applies them.
            return collector("EventHistoryCollector", m_Events.Where(e =>
                inTime(e.createdTime, time.beginTimeSpecified, time.beginTime, time.endTimeSpecified, time.endTime)
                && (filter.type == null || filter.type.Contains(e.GetType().Name))
                && (filter.category == null || EventInfo.Any(d => d.key == e.GetType().Name && filter.category.Contains(d.category)))
                && (entity == null || new[] { e.vm == null ? null : e.vm.vm, e.host == null ? null : e.host.host,
                        e.computeResource == null ? null : e.computeResource.computeResource, e.datacenter == null ? null : e.datacenter.datacenter }
                    .Any(m => under(m, entity.entity, entity.recursion != EventFilterSpecRecursionOption.self)))));
        }

        internal ManagedObjectReference CreateCollector(TaskFilterSpec filter)
        {
            TaskFilterSpecByTime time = filter.time ?? new TaskFilterSpecByTime();
            TaskFilterSpecByEntity entity = filter.entity;
            // Only time and entity narrow the tasks in this stub; the state, userName,
            // eventChainId and alarm fields of the filter, which a real TaskManager applies, are
            // ignored.
            return collector("TaskHistoryCollector", m_Tasks.Where(t =>
                inTime(time.timeType == TaskFilterSpecTimeOption.queuedTime ? t.queueTime
                        : time.timeType == TaskFilterSpecTimeOption.startedTime ? (t.startTimeSpecified ? t.startTime : (DateTime?)null)
                        : (t.completeTimeSpecified ? t.completeTime : (DateTime?)null),
                    time.beginTimeSpecified, time.beginTime, time.endTimeSpecified, time.endTime)
                && (entity == null || under(t.entity, entity.entity, entity.recursion != TaskFilterSpecRecursionOption.self))));
        }

        ManagedObjectReference collector(string type, IEnumerable<object> items)
        {
            ManagedObjectReference mor = new ManagedObjectReference { type = type, Value = "session[" + Guid.NewGuid() + "]" + (++m_Next) };
            m_Collectors[mor.Value] = new Queue<object>(items);
            return mor;
        }

        internal T[] ReadNext<T>(ManagedObjectReference collector, int maxCount)
        {
            Queue<object> items;
            if (!m_Collectors.TryGetValue(collector.Value, out items))
                throw Fault("The collector has already been destroyed.");
            List<T> page = new List<T>();
            while (page.Count < maxCount && items.Count > 0)
                page.Add((T)items.Dequeue());
            return page.ToArray();
        }

        internal void DestroyCollector(ManagedObjectReference collector)
        {
            m_Collectors.Remove(collector.Value);
        }

        internal VirtualMachineMksTicket AcquireMksTicket(ManagedObjectReference vm)
        {
            PropsKey(vm);
            if (!(Get(vm, "runtime.powerState") is VirtualMachinePowerState) || (VirtualMachinePowerState)Get(vm, "runtime.powerState") != VirtualMachinePowerState.poweredOn)
                throw Fault("The operation is not allowed in the current state.");
            return new VirtualMachineMksTicket
            {
                ticket = Guid.NewGuid().ToString("N"),
                host = (string)Get((ManagedObjectReference)Get(vm, "runtime.host"), "name"),
                port = 902,
                portSpecified = true,
                cfgFile = (string)Get(vm, "summary.config.vmPathName") ?? "",
            };
        }

        #endregion
    }
}
