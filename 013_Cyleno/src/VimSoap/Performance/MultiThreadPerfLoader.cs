/*
 * Loads realtime or historical performance metrics for a set of monitored objects by splitting
 * them into host groups and querying each group on its own threads. HostGroups packs hosts into
 * groups against a fifteen-host limit, keeping each cluster's hosts together, and attaches each VM
 * to its host's group. For every group, one QueryRunner thread queries the group's VMs and another
 * its hosts, and both append to one shared, locked QueryResult. The calling thread polls all
 * completion handles, then rethrows the first recorded error in runner order; if there is none, it
 * returns the merged metrics.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using VimApi;

namespace Cyleno.VimSoap.Performance
{
    class MultiThreadPerfLoader: PerfLoaderBase
    {
        public MultiThreadPerfLoader(ServiceImpl i_Service, Dictionary<int, CounterInfo> i_Vim2MonitorCounterMap, int i_MaxEntitiesInPerfQuery)
            : base(i_Service, i_Vim2MonitorCounterMap, i_MaxEntitiesInPerfQuery)
        {
        }
        
        /// <summary>
        /// The local start and end times are passed unchanged to the base class's realtime query
        /// for each object list.
        /// </summary>
        public override PerfEntityMetricBase[] LoadRealtimeMetrics(IList<MonitoringObject> i_Objects, DateTime i_StartTimeLocal, DateTime i_EndTimeLocal)
        {
            QueryResult l_QueryResult = new QueryResult();
            HostGroups l_HostGroups = new HostGroups(i_Objects);
            // Each group gets two runners, VMs first and then hosts, so both lists are sized to
            // twice the group count.
            List<QueryRunner> l_QueryRunners = new List<QueryRunner>(l_HostGroups.Groups.Count * 2);
            List<WaitHandle> l_Handles = new List<WaitHandle>(l_HostGroups.Groups.Count * 2);
            LoadParams l_LoadParams;
            QueryRunner l_QueryRunner;
            foreach (HostGroups.Group l_Group in l_HostGroups.Groups)
            {
                l_LoadParams = new LoadParams(l_Group.VMs, l_QueryResult, i_StartTimeLocal, i_EndTimeLocal);
                l_QueryRunner = new QueryRunner(doLoadRealtime, l_LoadParams);
                l_QueryRunners.Add(l_QueryRunner);
                l_Handles.Add(l_QueryRunner.WaitHandle);
                // Each runner starts its thread at once, so queries for earlier groups run while
                // later groups are still being set up.
                l_QueryRunner.Run();
                l_LoadParams = new LoadParams(l_Group.Hosts, l_QueryResult, i_StartTimeLocal, i_EndTimeLocal);
                l_QueryRunner = new QueryRunner(doLoadRealtime, l_LoadParams);
                l_QueryRunners.Add(l_QueryRunner);
                l_Handles.Add(l_QueryRunner.WaitHandle);
                l_QueryRunner.Run();
            }

            // Returns only once every runner has set its handle, so no thread is still writing to
            // l_QueryResult when Result is read.
            waitAll(l_Handles.ToArray());

            foreach (QueryRunner l_QR in l_QueryRunners)
            {
                // Errors surface only after all threads finish; the first runner in list order
                // with an error is thrown, and any later errors are dropped.
                if (l_QR.Error != null)
                {
                    throw l_QR.Error;
                }
            }

            return l_QueryResult.Result;
        }

        /// <summary>
        /// Same flow as LoadRealtimeMetrics, except that each runner carries i_Interval into the
        /// historical query.
        /// </summary>
        public override PerfEntityMetricBase[] LoadHostoricaMetrics(IList<MonitoringObject> i_Objects, DateTime i_StartTimeLocal, DateTime i_EndTimeLocal, int i_Interval)
        {
            QueryResult l_QueryResult = new QueryResult();
            HostGroups l_HostGroups = new HostGroups(i_Objects);
            List<QueryRunner> l_QueryRunners = new List<QueryRunner>(l_HostGroups.Groups.Count * 2);
            List<WaitHandle> l_Handles = new List<WaitHandle>(l_HostGroups.Groups.Count * 2);
            LoadParams l_LoadParams;
            QueryRunner l_QueryRunner;
            foreach (HostGroups.Group l_Group in l_HostGroups.Groups)
            {
                l_LoadParams = new LoadParams(l_Group.VMs, l_QueryResult, i_StartTimeLocal, i_EndTimeLocal, i_Interval);
                l_QueryRunner = new QueryRunner(doLoadHistorical, l_LoadParams);
                l_QueryRunners.Add(l_QueryRunner);
                l_Handles.Add(l_QueryRunner.WaitHandle);
                l_QueryRunner.Run();
                l_LoadParams = new LoadParams(l_Group.Hosts, l_QueryResult, i_StartTimeLocal, i_EndTimeLocal, i_Interval);
                l_QueryRunner = new QueryRunner(doLoadHistorical, l_LoadParams);
                l_QueryRunners.Add(l_QueryRunner);
                l_Handles.Add(l_QueryRunner.WaitHandle);
                l_QueryRunner.Run();
            }

            waitAll(l_Handles.ToArray());

            foreach (QueryRunner l_QR in l_QueryRunners)
            {
                if (l_QR.Error != null)
                {
                    throw l_QR.Error;
                }
            }

            return l_QueryResult.Result;
        }

        /// <summary>
        /// Polls instead of blocking. Each pass checks the handles with a zero timeout and stops at
        /// the first one not yet set, then sleeps 10 ms before the next pass.
        /// </summary>
        protected void waitAll(WaitHandle[] i_Handles)
        {
            bool l_Complete = false;
            while (!l_Complete)
            {
                l_Complete = true;
                foreach (WaitHandle l_Handle in i_Handles)
                {
                    // we can't use WaitHandle.WaitAll method because
                    // it is not supported on main thread of WinForms applications that is running in STA state
                    // (WaitHandle.WaitAll supported only on MTA threads)
                    // so we replace it with daemon Sleep/Trying routine
                    if (!l_Handle.WaitOne(0, false))
                    {
                        l_Complete = false;
                        break;
                    }
                }
                Thread.Sleep(10);
            }
        }

        protected void doLoadRealtime(LoadParams i_Params)
        {
            PerfEntityMetricBase[] l_Result = loadRealtimeMetricsImpl(i_Params.Objects, i_Params.StartTime, i_Params.EndTime);
            // Runs on a worker thread; QueryResult.Add takes a lock, so runners for other groups
            // can append at the same time.
            i_Params.Result.Add(l_Result);
        }

        protected void doLoadHistorical(LoadParams i_Params)
        {
            PerfEntityMetricBase[] l_Result = loadHistoricalMetricsImpl(i_Params.Objects, i_Params.StartTime, i_Params.EndTime, i_Params.Interval);
            i_Params.Result.Add(l_Result);
        }
        
        #region HostGroups class
        protected class HostGroups
        {
            /// <summary>
            /// A cluster is never split: findGroup gives a 20-host cluster a new group of 20, so
            /// this limit applies only when joining an existing group.
            /// </summary>
            protected const int m_MaxGroupSize = 15;

            public class Group
            {
                public readonly List<MonitoringObject> Hosts = new List<MonitoringObject>();
                public readonly List<MonitoringObject> VMs = new List<MonitoringObject>();
            }

            protected List<Group> m_Groups = new List<Group>();
            /// <summary>
            /// Maps each placed host's entity Id to its group; VMs are routed to groups by looking
            /// up their host here.
            /// </summary>
            protected Dictionary<string, Group> m_HostsLookup;   // <HostID, Group>
            
            public HostGroups(IList<MonitoringObject> i_Objects)
            {
                // Clusters are placed first, so each cluster's hosts land together before
                // standalone hosts fill the remaining room.
                List<MonitoringObject> l_Clusters = getObjects(i_Objects, "ClusterComputeResource");
                List<MonitoringObject> l_Hosts = getObjects(i_Objects, "HostSystem");
                List<MonitoringObject> l_VMs = getObjects(i_Objects, "VirtualMachine");

                m_HostsLookup = new Dictionary<string, Group>(l_Hosts.Count);

                List<MonitoringObject> l_ClusterHosts;
                Group l_Group;
                foreach (MonitoringObject l_Cluster in l_Clusters)
                {
                    // A host belongs to a cluster when its ParentId equals the cluster's Id; a
                    // cluster with no such host among the inputs is skipped.
                    l_ClusterHosts = getClusterHosts(i_Objects, l_Cluster);
                    if (l_ClusterHosts.Count == 0)
                    {
                        continue;
                    }

                    l_Group = findGroup(l_ClusterHosts.Count);
                    foreach (MonitoringObject l_Host in l_ClusterHosts)
                    {
                        addHostToGroup(l_Group, l_Host);
                    }
                }

                foreach (MonitoringObject l_Host in l_Hosts)
                {
                    // Hosts already placed through their cluster are skipped; each remaining host
                    // takes one slot in the first group that has room.
                    if (!m_HostsLookup.ContainsKey(l_Host.Entity.Id))
                    {
                        addHostToGroup(findGroup(1), l_Host);
                    }
                }

                Group l_HostGroup;
                foreach (MonitoringObject l_VM in l_VMs)
                {
                    // A VM is matched through its host reference's Value. A VM whose host is not
                    // among the input hosts joins no group, so it is not queried.
                    if (m_HostsLookup.TryGetValue(((VirtualMachine)l_VM.Entity).Host.Value, out l_HostGroup))
                    {
                        l_HostGroup.VMs.Add(l_VM);
                    }
                }
            }

            public IList<Group> Groups
            {
                get { return m_Groups.AsReadOnly(); }
            }

            /// <summary>
            /// First fit: returns the earliest group with room for i_Count more hosts, or else a
            /// new empty group. With groups of 10 and 14 hosts, a 6-host cluster gets a new group
            /// (16 and 20 exceed 15), and a single host then joins the 10-host group.
            /// </summary>
            private Group findGroup(int i_Count)
            {
                foreach (Group l_Group in m_Groups)
                {
                    if (l_Group.Hosts.Count + i_Count <= m_MaxGroupSize)
                    {
                        return l_Group;
                    }
                }

                Group l_NewGroup = new Group();
                m_Groups.Add(l_NewGroup);
                return l_NewGroup;
            }

            private List<MonitoringObject> getObjects(IList<MonitoringObject> i_Objects, string i_Type)
            {
                List<MonitoringObject> l_Members = new List<MonitoringObject>();
                foreach (MonitoringObject l_Object in i_Objects)
                {
                    if (l_Object.Entity.typeEntity == i_Type)
                    {
                        l_Members.Add(l_Object);
                    }
                }
                return l_Members;
            }
            
            private List<MonitoringObject> getClusterHosts(IList<MonitoringObject> i_Objects, MonitoringObject i_Cluster)
            {
                List<MonitoringObject> l_Members = new List<MonitoringObject>();
                foreach (MonitoringObject l_Host in i_Objects)
                {
                    if (l_Host.Entity.typeEntity == HostSystem.type_name
                        && l_Host.Entity.ParentId == i_Cluster.Entity.Id)
                    {
                        l_Members.Add(l_Host);
                    }
                }
                return l_Members;
            }

            private void addHostToGroup(Group i_Group, MonitoringObject i_Host)
            {
                i_Group.Hosts.Add(i_Host);
                m_HostsLookup[i_Host.Entity.Id] = i_Group;
            }
        }
        #endregion

        #region QueryResult class
        protected class QueryResult
        {
            protected List<PerfEntityMetricBase> m_Result = new List<PerfEntityMetricBase>();

            public void Add(PerfEntityMetricBase[] i_NewResults)
            {
                lock (m_Result)
                {
                    // Grows capacity once for the whole batch before adding; the lock serializes
                    // runners that add from different threads.
                    m_Result.Capacity += i_NewResults.Length;
                    foreach (PerfEntityMetricBase l_Metric in i_NewResults)
                    {
                        m_Result.Add(l_Metric);
                    }
                }
            }

            /// <summary>
            /// Returns a copy, read only after waitAll has seen every runner finish.
            /// </summary>
            public PerfEntityMetricBase[] Result
            {
                get { return m_Result.ToArray(); } 
            }
        }
        #endregion

        #region LoadParams class
        protected class LoadParams
        {
            public readonly QueryResult Result;
            public readonly IList<MonitoringObject> Objects;
            public readonly DateTime StartTime;
            public readonly DateTime EndTime;
            public readonly int Interval;

            /// <summary>
            /// Realtime form: Interval is set to 0, and doLoadRealtime does not read it.
            /// </summary>
            public LoadParams(IList<MonitoringObject> i_Objects, QueryResult i_Result, DateTime i_StartTime, DateTime i_EndTime)
            {
                Result = i_Result;
                Objects = i_Objects;
                StartTime = i_StartTime;
                EndTime = i_EndTime;
                Interval = 0;
            }

            public LoadParams(IList<MonitoringObject> i_Objects, QueryResult i_Result, DateTime i_StartTime, DateTime i_EndTime, int i_Interval)
            {
                Result = i_Result;
                Objects = i_Objects;
                StartTime = i_StartTime;
                EndTime = i_EndTime;
                Interval = i_Interval;
            }
        }
        #endregion
        
        #region QueryRunner class
        protected class QueryRunner
        {
            protected LoadParams m_Params;
            protected RoutineDelegate m_Routine;
            protected Exception m_Error;
            /// <summary>
            /// Starts unset and is set once, in daemon's finally block, so the waiter is released
            /// whether the routine returns or throws.
            /// </summary>
            protected ManualResetEvent m_CompleteEvent = new ManualResetEvent(false);
            
            public delegate void RoutineDelegate(LoadParams i_Params);
            public QueryRunner(RoutineDelegate i_Routine, LoadParams i_Params)
            {
                m_Routine = i_Routine;
                m_Params = i_Params;
            }
            
            public void Run()
            {
                // Starts a new foreground thread, which keeps the process alive until the query
                // returns.
                Thread l_Thread = new Thread(daemon);
                l_Thread.Start();
            }

            private void daemon()
            {
                try
                {
                    m_Routine(m_Params);
                }
                catch (Exception l_Err)
                {
                    // The exception is stored, not rethrown, and reaches the caller through Error
                    // after the wait; it is written before the event is set.
                    m_Error = l_Err;
                }
                finally
                {
                    m_CompleteEvent.Set();
                }
            }

            public Exception Error
            {
                get { return m_Error; }
            }

            public WaitHandle WaitHandle
            {
                get { return m_CompleteEvent; }
            }
        }
        #endregion
    }
}
