/*
 * Builds a map from the performance counters the server reports to the monitor's own CounterId
 * values, keeps the objects to monitor, and hands metric loads to a single-thread or multi-thread
 * loader. The constructor must build the counter map before it creates the loader, because the
 * loader is given that map. Each load first removes the objects tied to the listed hosts, then
 * passes the rest with the time range to the loader. A counter is matched by group key, name key
 * and rollup type, and counters that don't match are left out of the map.
 */
namespace Cyleno.VimSoap.Performance
{
    using System;
    using System.Collections.Generic;

    using VimApi;
    using PerfHelperAPI;


    #region class PerfMonitor

    /// <summary>
    /// Monitors system performance.
    /// </summary>
    public class PerfMonitor
    {
        /// <summary>
        /// Supplies the SOAP service and the service instance content used to query the performance
        /// manager.
        /// </summary>
        protected Connection m_Connection;
        protected ServiceImpl m_Service;
        /// <summary>
        /// The performance manager whose perfCounter property lists every counter the server
        /// offers.
        /// </summary>
        protected ManagedObjectReference m_VimPerfManager;

        private PerfLoaderBase m_Loader;

        /// <summary>
        /// Maps the server's counter key to the CounterId and cleaned label; only counters accepted
        /// by mapVimCounter are stored.
        /// </summary>
        protected Dictionary<int, CounterInfo> m_Vim2MonitorCounterMap = new Dictionary<int, CounterInfo>();
        /// <summary>
        /// The property hands out this same list, so objects added through it take part in the next
        /// load.
        /// </summary>
        private List<MonitoringObject> m_MonitoringObjects = new List<MonitoringObject>();
        protected int m_MaxEntitiesInPerfQuery = int.MaxValue;

        protected class HistoryLoadParams
        {
            public DateTime StartTime;
            public DateTime EndTime;
            public int HostSamplingPeriod;
            public int RequiredSamplingPeriod;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="i_Service">Service.</param>
        /// <param name="i_MaxEntitiesInPerfQuery">Maximum entities number to be processed in one performance query call.</param>
        /// <param name="i_DisableMultiThread">Do not use multi-thread mode</param>
        public PerfMonitor(ServiceImpl i_Service, int i_MaxEntitiesInPerfQuery, bool i_DisableMultiThread)
        {
            m_Service = i_Service;
            m_Connection = i_Service.Connection;
            m_MaxEntitiesInPerfQuery = i_MaxEntitiesInPerfQuery;
            // A zero or negative limit means no cap; for example, 0 becomes int.MaxValue, so one
            // query may hold every entity.
            if (m_MaxEntitiesInPerfQuery <= 0)
            {
                m_MaxEntitiesInPerfQuery = int.MaxValue;
            }

            m_VimPerfManager = m_Connection.VimSic.perfManager;
            // This must run before the loader is created, since both loaders receive
            // m_Vim2MonitorCounterMap, and it needs m_VimPerfManager from the line above.
            createVim2MonitorCounterMap();

            // The multi-thread flag chooses the loader: one thread per host group, or the calling thread.
            m_Loader = i_DisableMultiThread ? (PerfLoaderBase)new SingleThreadPerfLoader(m_Service, m_Vim2MonitorCounterMap, m_MaxEntitiesInPerfQuery)
                : new MultiThreadPerfLoader(m_Service, m_Vim2MonitorCounterMap, m_MaxEntitiesInPerfQuery);
        }

        /// <summary>
        /// Container for monitoring objects.
        /// </summary>
        internal IList<MonitoringObject> MonitoringObjects
        {
            get { return m_MonitoringObjects; }
        }

        /// <summary>
        /// Vim performance counter ID to monitor counter ID.
        /// </summary>
        internal PerfHelperAPI.CounterId MapVim2MonitorCounterId(int i_VimCounterId)
        {
            CounterInfo counterInfo;
            // This is a constant-time dictionary lookup; keys that mapVimCounter rejected fall
            // through to cidUnknown.
            if (m_Vim2MonitorCounterMap.TryGetValue(i_VimCounterId, out counterInfo))
            {
                return counterInfo.ID;
            }
            return PerfHelperAPI.CounterId.cidUnknown;
        }

        /// <summary>
        /// Monitor performance counter ID to Vim counter ID.
        /// </summary>
        internal int MapMonitor2VimCounterId(PerfHelperAPI.CounterId i_MonitorCounterId)
        {
            // The map is keyed the other way, so this is a linear scan; it returns the key of the
            // first matching entry the enumeration reaches.
            foreach (KeyValuePair<int, CounterInfo> vimPair in m_Vim2MonitorCounterMap)
            {
                if (vimPair.Value.ID == i_MonitorCounterId)
                {
                    return vimPair.Key;
                }
            }

            // -1 signals that no server counter was mapped to the requested ID.
            return -1;
        }

        private IList<MonitoringObject> excludeObjects(IList<MonitoringObject> i_Objects, string[] i_Hosts)
        {
            // With no hosts to exclude, the caller's list instance is returned as is, not a copy.
            if (i_Hosts == null || i_Hosts.Length == 0)
                return i_Objects;
            // Sized to the input count, since at most every object is kept.
            IList<MonitoringObject> objectsInHosts = new List<MonitoringObject>(i_Objects.Count);

            foreach (MonitoringObject monitorObj in i_Objects)
            {
                bool inHost = false;
                foreach (string hostId in i_Hosts)
                {
                    // A host matches when its own object id equals a listed id.
                    if ((monitorObj.Entity.VimObject.type == "HostSystem") && (hostId == monitorObj.Entity.VimObject.Value))
                    {
                        inHost = true;
                        break;
                    }

                    // A virtual machine matches through the id of the host it runs on, read from
                    // the VirtualMachine entity.
                    if (monitorObj.Entity.VimObject.type == "VirtualMachine")
                    {
                        VirtualMachine vm = monitorObj.Entity as VirtualMachine;
                        if (vm.Host.Value == hostId)
                        {
                            inHost = true;
                            break;
                        }
                    }
                }

                // Objects not tied to any listed host are kept. For example, with hosts {"host-1"}
                // a VM on host-1 and host-1 itself are dropped, a VM on host-2 is kept, and
                // entities of other types are always kept.
                if (!inHost)
                    objectsInHosts.Add(monitorObj);
            }

            return objectsInHosts;
        }
        
        public PerfEntityMetricBase[] LoadHistoricalMetrics(DateTime i_StartTimeLocal, DateTime i_EndTimeLocal, string[] i_Hosts, int i_PrefferedInterval)
        {
            IList<MonitoringObject> objects = excludeObjects(m_MonitoringObjects, i_Hosts);
            // The filtered list, the time range and the preferred interval are passed to the
            // loader unchanged.
            return m_Loader.LoadHostoricaMetrics(objects, i_StartTimeLocal, i_EndTimeLocal, i_PrefferedInterval);

        }
        public PerfEntityMetricBase[] LoadRealTimeMetrics(DateTime i_StartTimeLocal, DateTime i_EndTimeLocal, string[] i_Hosts)
        {
            IList<MonitoringObject> objects = excludeObjects(m_MonitoringObjects, i_Hosts);
            // Real-time loads use the same host filtering but take no interval argument.
            return m_Loader.LoadRealtimeMetrics(objects, i_StartTimeLocal, i_EndTimeLocal);
        }

        /// <summary>
        /// Create Vim2MonitorCounterMap.
        /// </summary>
        protected void createVim2MonitorCounterMap()
        {
            // Create object spec to construct request.
            ObjectSpec objectSpec = new ObjectSpec();
            // Only the performance manager itself is queried; no traversal to other objects is set
            // up.
            objectSpec.obj = m_VimPerfManager;

            // Create property spec, whose type and path make up one term.
            PropertySpec propertySpec = new PropertySpec();
            // all is false, so only the properties named in pathSet (perfCounter) are requested.
            propertySpec.all = false;
            propertySpec.type = m_VimPerfManager.type;
            // perfCounter is the only path requested, which is why the loop below reads
            // properties[0].
            propertySpec.pathSet = new String[] { "perfCounter" };

            // Create filter spec. A filter spec could contain multiple
            // object spec and multiple property spec.
            PropertyFilterSpec filterSpec = new PropertyFilterSpec();
            filterSpec.objectSet = new ObjectSpec[] { objectSpec };
            filterSpec.propSet = new PropertySpec[] { propertySpec };

            // This is a single synchronous call to the property collector; a null result leaves
            // the map empty.
            ObjectContent[] contents = m_Connection.SoapService.RetrieveProperties(
                m_Connection.VimSic.propertyCollector,
                new PropertyFilterSpec[] { filterSpec });
            if (contents != null)
            {
                foreach (ObjectContent content in contents)
                {
                    DynamicProperty[] properties = content.propSet;
                    // Enumerating the value as ICollection casts each element to PerfCounterInfo
                    // in the foreach.
                    foreach (PerfCounterInfo counterInfo in properties[0].val as System.Collections.ICollection)
                    {
                        CounterId counterId;
                        if (mapVimCounter(counterInfo, out counterId))
                        {
                            // The display label, not the key, becomes the stored counter name.
                            string name = counterInfo.nameInfo.label;

                            // Remove strings Absolute and Rate in the end of counter name 
                            // since we have already have CounterId.Absolute/CounterId.Rate
                            name = name.Replace("/Absolute", "");
                            // Replace removes every occurrence, not only one at the end; for
                            // example, a label "X/Rate" becomes "X".
                            name = name.Replace("/Rate", "");

                            // The key is the server's counter key; if a key repeats, the later
                            // entry overwrites the earlier one.
                            m_Vim2MonitorCounterMap[counterInfo.key] = new CounterInfo(counterId, name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Map VimCounterInfoDesc to CounterId.
        /// </summary>
        protected bool mapVimCounter(PerfCounterInfo i_CounterInfo, out CounterId o_CounterId)
        {
            // An out parameter must be set on every path; this placeholder matters only when the
            // method returns true, and createVim2MonitorCounterMap ignores it otherwise.
            o_CounterId = CounterId.CpuReadyMillis;

            Description group = i_CounterInfo.groupInfo;
            Description name = i_CounterInfo.nameInfo;
            // sys counters are accepted only for the heartbeat name, tested here together with the
            // group in one condition.
            if (isSameElementDesc(group.key, "sys") && isSameElementDesc(name.key, "heartbeat"))
            {
                switch (i_CounterInfo.rollupType)
                {
                    // Heartbeat qualifies only with summation rollup; any other rollup falls
                    // through to return false.
                    case PerfSummaryType.summation:
                        o_CounterId = CounterId.SysHeartbeat;
                        return true;
                    default:
                        break;
                }
            }
            else if (isSameElementDesc(group.key, "cpu"))
            {
                // The same name key, such as usage, appears under cpu, disk, mem and net; the
                // enclosing group test decides which CounterId it becomes.
                if (isSameElementDesc(name.key, "usage"))
                {
                    switch (i_CounterInfo.rollupType)
                    {
                        // Each name accepts a single rollup type; for example, a cpu usage counter
                        // with maximum rollup hits default and the method returns false.
                        case PerfSummaryType.average:
                            o_CounterId = CounterId.CpuUsagePercent;
                            return true;
                        default:
                            break;
                    }
                }
                else if (isSameElementDesc(name.key, "usagemhz"))
                {
                    switch (i_CounterInfo.rollupType)
                    {
                        case PerfSummaryType.average:
                            o_CounterId = CounterId.CpuUsageMhz;
                            return true;
                        default:
                            break;
                    }
                }
                else if (isSameElementDesc(name.key, "system"))
                {
                    // The cpu time names system, wait, ready and used are all accepted only with
                    // summation rollup.
                    switch (i_CounterInfo.rollupType)
                    {
                        case PerfSummaryType.summation:
                            o_CounterId = CounterId.CpuSystemMillis;
                            return true;
                        default:
                            break;
                    }
                }
                else if (isSameElementDesc(name.key, "wait"))
                {
                    switch (i_CounterInfo.rollupType)
                    {
                        case PerfSummaryType.summation:
                            o_CounterId = CounterId.CpuWaitMillis;
                            return true;
                        default:
                            break;
                    }
                }
                else if (isSameElementDesc(name.key, "ready"))
                {
                    switch (i_CounterInfo.rollupType)
                    {
                        case PerfSummaryType.summation:
                            o_CounterId = CounterId.CpuReadyMillis;
                            return true;
                        default:
                            break;
                    }
                }
                else if (isSameElementDesc(name.key, "used"))
                {
                    switch (i_CounterInfo.rollupType)
                    {
                        case PerfSummaryType.summation:
                            o_CounterId = CounterId.CpuUsedMillis;
                            return true;
                        default:
                            break;
                    }
                }
            }
            else if (isSameElementDesc(group.key, "disk"))
            {
                if (isSameElementDesc(name.key, "usage"))
                {
                    // disk usage is accepted only with average rollup, the same as cpu usage.
                    switch (i_CounterInfo.rollupType)
                    {
                        case PerfSummaryType.average:
                            o_CounterId = CounterId.DiskUsagePercent;
                            return true;
                        default:
                            break;
                    }
                }
                else if (isSameElementDesc(name.key, "numberRead"))
                {
                    // The disk operation counts numberRead and numberWrite take summation, while
                    // the read and write names below take average.
                    switch (i_CounterInfo.rollupType)
                    {
                        case PerfSummaryType.summation:
                            o_CounterId = CounterId.DiskReadOperations;
                            return true;
                        default:
                            break;
                    }
                }
                else if (isSameElementDesc(name.key, "numberWrite"))
                {
                    switch (i_CounterInfo.rollupType)
                    {
                        case PerfSummaryType.summation:
                            o_CounterId = CounterId.DiskWriteOperations;
                            return true;
                        default:
                            break;
                    }
                }
                else if (isSameElementDesc(name.key, "read"))
                {
                    switch (i_CounterInfo.rollupType)
                    {
                        case PerfSummaryType.average:
                            o_CounterId = CounterId.DiskReadBytes;
                            return true;
                        default:
                            break;
                    }
                }
                else if (isSameElementDesc(name.key, "write"))
                {
                    switch (i_CounterInfo.rollupType)
                    {
                        case PerfSummaryType.average:
                            o_CounterId = CounterId.DiskWriteBytes;
                            return true;
                        default:
                            break;
                    }
                }
                else if (isSameElementDesc(name.key, "commandsAborted"))
                {
                    switch (i_CounterInfo.rollupType)
                    {
                        case PerfSummaryType.summation:
                            o_CounterId = CounterId.DiskCommandsAbortedNumber;
                            return true;
                        default:
                            break;
                    }
                }
                else if (isSameElementDesc(name.key, "busResets"))
                {
                    // Reset and abort counts take summation, like the other disk counts.
                    switch (i_CounterInfo.rollupType)
                    {
                        case PerfSummaryType.summation:
                            o_CounterId = CounterId.DiskBusResetsNumber;
                            return true;
                        default:
                            break;
                    }
                }
                else if (isSameElementDesc(name.key, "totalReadLatency"))
                {
                    // The latency names are accepted only with average rollup.
                    switch (i_CounterInfo.rollupType)
                    {
                        case PerfSummaryType.average:
                            o_CounterId = CounterId.DiskTotalReadLatency;
                            return true;
                        default:
                            break;
                    }
                }
                else if (isSameElementDesc(name.key, "totalWriteLatency"))
                {
                    switch (i_CounterInfo.rollupType)
                    {
                        case PerfSummaryType.average:
                            o_CounterId = CounterId.DiskTotalWriteLatency;
                            return true;
                        default:
                            break;
                    }
                }
                else if (isSameElementDesc(name.key, "commands"))
                {
                    // Names are compared as whole strings, so commands never matches
                    // commandsAborted regardless of the order of tests.
                    switch (i_CounterInfo.rollupType)
                    {
                        case PerfSummaryType.summation:
                            o_CounterId = CounterId.DiskCommands;
                            return true;
                        default:
                            break;
                    }
                }
            }
            else if (isSameElementDesc(group.key, "mem"))
            {
                if (isSameElementDesc(name.key, "usage"))
                {
                    // Every mem name in this group is accepted only with average rollup.
                    switch (i_CounterInfo.rollupType)
                    {
                        case PerfSummaryType.average:
                            o_CounterId = CounterId.MemUsagePercent;
                            return true;
                        default:
                            break;
                    }
                }
                else if (isSameElementDesc(name.key, "active"))
                {
                    switch (i_CounterInfo.rollupType)
                    {
                        case PerfSummaryType.average:
                            o_CounterId = CounterId.MemActiveBytes;
                            return true;
                        default:
                            break;
                    }
                }
                else if (isSameElementDesc(name.key, "shared"))
                {
                    switch (i_CounterInfo.rollupType)
                    {
                        case PerfSummaryType.average:
                            o_CounterId = CounterId.MemSharedBytes;
                            return true;
                        default:
                            break;
                    }
                }
                else if (isSameElementDesc(name.key, "swapused"))
                {
                    switch (i_CounterInfo.rollupType)
                    {
                        case PerfSummaryType.average:
                            o_CounterId = CounterId.MemSwapUsedBytes;
                            return true;
                        default:
                            break;
                    }
                }
                else if (isSameElementDesc(name.key, "vmmemctl"))
                {
                    switch (i_CounterInfo.rollupType)
                    {
                        case PerfSummaryType.average:
                            o_CounterId = CounterId.MemBalloonedBytes;
                            return true;
                        default:
                            break;
                    }
                }
                else if (isSameElementDesc(name.key, "overhead"))
                {
                    switch (i_CounterInfo.rollupType)
                    {
                        case PerfSummaryType.average:
                            o_CounterId = CounterId.MemOverheadBytes;
                            return true;
                        default:
                            break;
                    }
                }
                else if (isSameElementDesc(name.key, "swapped"))
                {
                    switch (i_CounterInfo.rollupType)
                    {
                        case PerfSummaryType.average:
                            o_CounterId = CounterId.MemSwappedBytes;
                            return true;
                        default:
                            break;
                    }
                }
                else if (isSameElementDesc(name.key, "consumed"))
                {
                    switch (i_CounterInfo.rollupType)
                    {
                        case PerfSummaryType.average:
                            o_CounterId = CounterId.MemConsumedBytes;
                            return true;
                        default:
                            break;
                    }
                }
            }
            else if (isSameElementDesc(group.key, "net"))
            {
                if (isSameElementDesc(name.key, "usage"))
                {
                    // net usage takes average, and packet counts below take summation.
                    switch (i_CounterInfo.rollupType)
                    {
                        case PerfSummaryType.average:
                            o_CounterId = CounterId.NetUsageBps;
                            return true;
                        default:
                            break;
                    }
                }
                else if (isSameElementDesc(name.key, "packetsRx"))
                {
                    switch (i_CounterInfo.rollupType)
                    {
                        case PerfSummaryType.summation:
                            o_CounterId = CounterId.NetReceivedPackets;
                            return true;
                        default:
                            break;
                    }
                }
                else if (isSameElementDesc(name.key, "packetsTx"))
                {
                    switch (i_CounterInfo.rollupType)
                    {
                        case PerfSummaryType.summation:
                            o_CounterId = CounterId.NetTransmittedPackets;
                            return true;
                        default:
                            break;
                    }
                }
                else if (isSameElementDesc(name.key, "received"))
                {
                    // Received and transmitted byte counters take average rollup, unlike the
                    // packet counts above.
                    switch (i_CounterInfo.rollupType)
                    {
                        case PerfSummaryType.average:
                            o_CounterId = CounterId.NetReceivedBytes;
                            return true;
                        default:
                            break;
                    }
                }
                else if (isSameElementDesc(name.key, "transmitted"))
                {
                    switch (i_CounterInfo.rollupType)
                    {
                        case PerfSummaryType.average:
                            o_CounterId = CounterId.NetTransmittedBytes;
                            return true;
                        default:
                            break;
                    }
                }
            }

            // This is reached for an unmatched group, name or rollup; o_CounterId keeps its
            // placeholder and the counter is not mapped.
            return false;
        }


        /// <summary>
        /// Compare strings.
        /// </summary>
        protected bool isSameElementDesc(string i_First, string i_Second)
        {
            // String.Compare with ignoreCase true compares case-insensitively under the current
            // culture; for example, "numberRead" and "NUMBERREAD" match, and a null key equals
            // only null.
            return String.Compare(i_First, i_Second, true) == 0;
        }
    }

    #endregion // PerfMonitor
}
