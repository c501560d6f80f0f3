/*
 * Builds a single report file from stored performance data. A caller sets the counters, node ids,
 * report type, dates, period and file names, then calls Write once, either directly or on a worker
 * thread through WriteAsync. Write validates the settings and fills defaults, turns the node ids
 * into NodeReportInfo entries, and loads one shared ComPerfDataEnumCache with every counter and
 * node. It then runs one DataWritter per counter, each writing to a temp file in a per-run working
 * directory. Optional VM uptime intervals, service downtime gaps and report metadata are
 * serialized as extend streams and passed with the data files to VmrWritter. ProgressReporter
 * turns step and iteration calls into an overall 0–100 progress value, which it raises through
 * OnStepChanged and OnStepProgress.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Runtime.Serialization.Formatters.Binary;

using MonitorWebAccess.db;
using Cyleno.Vmr;

using CylenoPerfDataRetriever;

namespace MonitorWebAccess.Performance
{
    /// <summary>
    /// Holds all report settings until Write runs. Write may run only once per instance:
    /// m_WriteCalled is checked and set under m_ThisLock.
    /// </summary>
    public class ReportWritter
    {
        /// <summary>
        /// Carries the step that ProgressReporter.NextStep has just entered.
        /// </summary>
        public class StepChangedEventArgs : EventArgs
        {
            protected global::MonitorWebAccess.Performance.ReportWritter.Steps m_Step;

            internal StepChangedEventArgs(global::MonitorWebAccess.Performance.ReportWritter.Steps i_Step)
            {
                m_Step = i_Step;
            }

            public global::MonitorWebAccess.Performance.ReportWritter.Steps Step
            {
                get
                {
                    return m_Step;
                }
            }
        }

        /// <summary>
        /// Carries overall progress as a percent across all steps, not progress within the current
        /// step.
        /// </summary>
        public class StepProgressEventArgs : EventArgs
        {
            protected float m_Progress;

            internal StepProgressEventArgs(float i_Progress)
            {
                m_Progress = i_Progress;
            }

            public float StepProgress
            {
                get
                {
                    return m_Progress;
                }
            }
        }

        /// <summary>
        /// Gives each step a percent slot sized by its weight, and splits that slot evenly among
        /// the step's iterations. The container's events are raised from here, with the container
        /// as sender.
        /// </summary>
        public class ProgressReporter
        {
            /// <summary>
            /// Weigth is a fraction of the whole run. The ProgressReporter constructor fills
            /// StartPercent and EndPercent, NextStep sets IterationCount, and NextStep and
            /// _finished stamp the start and end times.
            /// </summary>
            public class StepInfo
            {
                public Steps Step;
                public float Weigth;
                public float StartPercent;
                public float EndPercent;

                public DateTime m_StepStart;
                public DateTime m_StepEnd;

                /// <summary>
                /// Starts at 1 and is replaced by the count passed to NextStep when the step
                /// begins.
                /// </summary>
                public int IterationCount = 1;

                internal StepInfo(Steps i_Step, float i_Weigth)
                {
                    Step = i_Step;
                    Weigth = i_Weigth;
                }
            }
            /// <summary>
            /// Progress events are held back until the value has moved at least 0.5 percentage
            /// points from the last reported value. A value of exactly 0 is always passed through.
            /// </summary>
            protected const float m_ReportProgressDelta = 0.5f;//as a %

            protected ReportWritter m_Container;
            protected float m_LastReportedProgress;

            protected IList<StepInfo> m_StepList;
            protected int m_CurrentIteration;

            /// <summary>
            /// -1 means no step has begun yet. The first NextStep moves to index 0, and
            /// StepProgress before that would index the list at -1 and throw.
            /// </summary>
            protected int m_CurrentStep = -1;

            protected float m_CurrentProgress;

            /// <summary>
            /// Lays the steps end to end in list order. Weights 0.4, 0.5 and 0.1 give the slots
            /// 0–40, 40–90 and 90–100, so weights that add up to 1 end at 100.
            /// </summary>
            internal ProgressReporter(ReportWritter i_Container, IList<StepInfo> i_StepList)
            {
                m_Container = i_Container;
                m_StepList = i_StepList;

                //fill in precent slots
                float weight = 0;
                foreach (StepInfo info in m_StepList)
                {
                    info.StartPercent = weight;
                    info.EndPercent = info.StartPercent + 100 * info.Weigth;

                    weight = info.EndPercent;
                }
            }

            /// <summary>
            /// Calls beyond the last step are ignored. Otherwise it closes the timing of the
            /// previous step, opens the new one, resets the iteration counter and raises
            /// OnStepChanged.
            /// </summary>
            internal void NextStep(int i_IterationCount)
            {
                ++m_CurrentStep;
                if (m_CurrentStep >= m_StepList.Count)
                {
                    return;
                }

                DateTime now = DateTime.Now;
                if (m_CurrentStep > 0)
                    m_StepList[m_CurrentStep - 1].m_StepEnd = now;
                m_StepList[m_CurrentStep].m_StepStart = now;

                m_StepList[m_CurrentStep].IterationCount = i_IterationCount;
                m_CurrentIteration = 0;
                raiseStepChanged(m_StepList[m_CurrentStep].Step);
            }

            /// <summary>
            /// Marks one more iteration of the current step as complete. StepProgress places later
            /// progress after all completed iterations.
            /// </summary>
            internal void NextStepIteration()
            {
                m_CurrentIteration++;
            }

            /// <summary>
            /// i_Progress is 0–100 within the current iteration. Example: a 0–95 slot with 19
            /// iterations gives 5 per iteration, so after 3 completed iterations, 50 maps to 0 + 15
            /// + 2.5 = 17.5.
            /// </summary>
            internal void StepProgress(float i_Progress)
            {
                StepInfo stepInfo = m_StepList[m_CurrentStep];
                float endPercent = stepInfo.EndPercent;
                float startsPercent = stepInfo.StartPercent;
                float percentPerIteration = (endPercent - startsPercent) / stepInfo.IterationCount;


                float progress = startsPercent +
                                    percentPerIteration * m_CurrentIteration +
                                    percentPerIteration * i_Progress / 100;

                raiseStepProgress(progress);
            }

            protected void raiseStepChanged(Steps i_Step)
            {
                if (m_Container.OnStepChanged != null)
                    m_Container.OnStepChanged(m_Container, new StepChangedEventArgs(i_Step));
            }

            /// <summary>
            /// m_CurrentProgress is updated even when the event is held back, so polling
            /// CurrentProgress sees every value. Example: if 10 was last reported, 10.3 is held
            /// back and 10.6 is raised.
            /// </summary>
            protected void raiseStepProgress(float i_Progress)
            {
                m_CurrentProgress = i_Progress;
                if (Math.Abs(i_Progress - m_LastReportedProgress) < m_ReportProgressDelta &&
                    i_Progress != 0)
                {
                    return;
                }
                if (m_Container.OnStepProgress != null)
                    m_Container.OnStepProgress(m_Container, new StepProgressEventArgs(i_Progress));
                m_LastReportedProgress = i_Progress;
            }


            internal float CurrentProgress
            {
                get
                {
                    return m_CurrentProgress;
                }
            }

            /// <summary>
            /// NextStep only stamps the end of the previous step, so the last step needs this call
            /// to get its end time.
            /// </summary>
            public void _finished()
            {
                m_StepList[m_CurrentStep].m_StepEnd = DateTime.Now;
            }

            public void _print_weight()
            {
                TimeSpan total_time = new TimeSpan(0);
                foreach (StepInfo st in m_StepList)
                {
                    total_time += (st.m_StepEnd - st.m_StepStart);
                }
                foreach (StepInfo st in m_StepList)
                {
                    TimeSpan step_time = st.m_StepEnd - st.m_StepStart;
                }
            }
        }

        /// <summary>
        /// Transforms one raw sample before output. The implementation here returns null for any
        /// value it rejects.
        /// </summary>
        public interface IValueProcessor
        {
            Object Process(Object i_Value);
        }

        /// <summary>
        /// Multiplies numeric samples by m_k. Example: with k = 0.01, 4250 becomes 42.5. With
        /// m_AllowNegative false, -3 becomes null.
        /// </summary>
        public class MultValueProcessor : IValueProcessor
        {
            protected double m_k;
            protected bool m_AllowNegative;

            public MultValueProcessor(double i_k, bool i_AllowNegative)
            {
                m_AllowNegative = i_AllowNegative;
                m_k = i_k;
            }

            Object IValueProcessor.Process(Object i_Value)
            {
                if (i_Value == null)
                {
                    return null;
                }
                try
                {
                    double double_val = Convert.ToDouble(i_Value);
                    if (!m_AllowNegative && (double_val < 0))
                        return null;
                    return double_val * m_k;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// One node in the report, together with its top parent and the device list last loaded for
        /// a (subsystem, counter) pair.
        /// </summary>
        public class NodeReportInfo
        {
            public readonly Entity Node;
            public readonly Entity TopParent;

            protected IList<Device> m_Devices;
            protected bool m_ReportSeparateDevices;

            /// <summary>
            /// Unknown and -1 mark that no devices have been loaded, so the first LoadDevices call
            /// with a real subsystem and counter always loads.
            /// </summary>
            protected Device.Subsystems m_Subsystem = Device.Subsystems.Unknown;
            protected long m_Counter = -1;

            internal NodeReportInfo(Entity i_Node, Entity i_TopParent)
            {
                Node = i_Node;
                TopParent = i_TopParent;
            }

            /// <summary>
            /// Reloads only when the subsystem or counter differs from the last call. A datastore
            /// gets a merged device list for every counter except free space, and every other case
            /// gets the node's own devices for the subsystem, reported one by one.
            /// </summary>
            public void LoadDevices(Database i_Database, Device.Subsystems i_Subsystem, long i_Counter)
            {
                if (i_Subsystem == m_Subsystem && m_Counter == i_Counter)
                {
                    return;
                }

                m_Subsystem = i_Subsystem;
                m_Counter = i_Counter;
                if (Node.Type == Entity.Types.Datastore && m_Counter != PerfData.cnt_DiskFreeSpace)
                {
                    m_ReportSeparateDevices = false;
                    switch (m_Counter)
                    {
                        case PerfData.cnt_DiskReadRate:
                        case PerfData.cnt_DiskWriteRate:
                        case PerfData.cnt_DiskReadRequests:
                        case PerfData.cnt_DiskWriteRequests:
                        case PerfData.cnt_DiskBusResets:
                        case PerfData.cnt_DiskCommandsAborted:
                        case PerfData.cnt_DiskCommandsIssued:
                            // These rate, request and command counters take their devices from the
                            // VM-side loader; the two latency counters below use the host-side
                            // loader.
                            m_Devices = DatastoreDeviceIds.LoadVM(i_Database, Node.ID, true);
                            break;
                        case PerfData.cnt_DiskReadLatency:
                        case PerfData.cnt_DiskWriteLatency:
                            m_Devices = DatastoreDeviceIds.LoadHost(i_Database, Node.ID, true);
                            break;
                        // A datastore counter not listed here gets an empty device list.
                        default:
                            m_Devices = new List<Device>();
                            break;
                    }
                }
                else
                {
                    m_ReportSeparateDevices = true;
                    // Reached for non-datastore nodes, and for datastores when the counter is free
                    // space.
                    m_Devices = Node.LoadDevices(new FieldFilter(DeviceScheme.fn_subsystem, i_Subsystem));
                }
            }

            public IList<Device> Devices
            {
                get
                {
                    return m_Devices;
                }
            }

            public bool ReportSeparateDevices
            {
                get
                {
                    return m_ReportSeparateDevices;
                }
            }

            public Device.Subsystems LoadedForSubsystem
            {
                get
                {
                    return m_Subsystem;
                }
            }

            public long LoadedForCounter
            {
                get
                {
                    return m_Counter;
                }
            }
        }

        /// <summary>
        /// The order matches the step lists built in createProgressReporter. VmUptimeData appears
        /// only when uptime reporting is on.
        /// </summary>
        public enum Steps
        {
            CollectingData,
            VmUptimeData,
            WrittingVmr
        }

        /// <summary>
        /// Chooses which entity type shouldReportNode keeps, and whether VM uptime can be reported.
        /// </summary>
        public enum Types
        {
            ESX,
            VM,
            Datastores
        }

        public delegate void StepChangedDelegate(Object sender, StepChangedEventArgs e);
        public event StepChangedDelegate OnStepChanged;

        internal void raiseStepChanged(Steps i_Step)
        {
            if (OnStepChanged != null)
                OnStepChanged(this, new StepChangedEventArgs(i_Step));
        }

        public delegate void StepProgressDelegate(Object sender, StepProgressEventArgs e);
        public event StepProgressDelegate OnStepProgress;

        internal void raiseStepProgress(float i_Progress)
        {
            if (OnStepProgress != null)
                OnStepProgress(this, new StepProgressEventArgs(i_Progress));
        }

        /// <summary>
        /// An extend type keeps its kind in the low 16 bits and a data subsystem in the high 16
        /// bits. Example: ExtendType_Data | ExtendType_Data_Disk = 0x00040001.
        /// </summary>
        protected const long ExtendTypeMask_Type = 0x0000FFFF;
        protected const long ExtendTypeMask_DataSubsystem = 0xFFFF0000;

        /// <summary>
        /// Kind values for the low half. Only ExtendType_Data is combined with a subsystem code.
        /// </summary>
        protected const long ExtendType_Data = 1;
        protected const long ExtendType_Template = 2;
        protected const long ExtendType_Timespan = 3;
        protected const long ExtendType_PeriodStart = 4;
        protected const long ExtendType_PeriodEnd = 5;
        protected const long ExtendType_Hosts = 6;
        protected const long ExtendType_Author = 7;
        protected const long ExtendType_Caption = 8;
        protected const long ExtendType_VMUptimeData = 9;
        protected const long ExtendType_ServiceDowntime = 10;

        /// <summary>
        /// Subsystem codes for the high half, chosen by extendTypeFromSubsystemType.
        /// </summary>
        protected const long ExtendType_Data_CPU = 0x00010000;
        protected const long ExtendType_Data_Memory = 0x00020000;
        protected const long ExtendType_Data_Network = 0x00030000;
        protected const long ExtendType_Data_Disk = 0x00040000;
        protected const long ExtendType_Data_Swap = 0x00050000;

        protected const string m_cReportName = "Trend Report (Microsoft Excel)";

        /// <summary>
        /// Exposes a value as an extend by serializing it with BinaryFormatter. The value is kept
        /// as given, so a reference type keeps the same object. Each OpenStream call serializes it
        /// again into a new MemoryStream.
        /// </summary>
        public class ValueTypeExtendStream<T> : VmrWritter.IExtend
        {
            // serialization support
            protected long m_Type;
            protected long m_SizeofT;
            protected T m_Value;
            protected string m_Name;

            /// <summary>
            /// Used for unnamed extends, so Name is the empty string.
            /// </summary>
            public ValueTypeExtendStream(
                ref T i_Val,
                long i_Type
            )
            {
                m_Value = i_Val;
                m_Type = i_Type;
                m_Name = String.Empty;

                // Serializes once up front only to learn Length. A T that BinaryFormatter cannot
                // serialize makes the constructor throw.
                using (Stream tempStream = OpenStream())
                {
                    m_SizeofT = tempStream.Length;
                }
            }

            public ValueTypeExtendStream(
                string i_Name,
                ref T i_Val,
                long i_Type
            )
            {
                m_Value = i_Val;
                m_Type = i_Type;
                m_Name = i_Name;

                using (Stream tempStream = OpenStream())
                {
                    m_SizeofT = tempStream.Length;
                }
            }

            public long Type
            {
                get
                {
                    return m_Type;
                }
            }

            public string Name
            {
                get
                {
                    return m_Name;
                }
            }

            public long Length
            {
                get
                {
                    return m_SizeofT;
                }
            }

            /// <summary>
            /// Returns the stream rewound to the start. The caller owns it and must dispose it.
            /// </summary>
            public Stream OpenStream()
            {
                BinaryFormatter bf = new BinaryFormatter();

                MemoryStream memoryStream = new MemoryStream();
                bf.Serialize(memoryStream, m_Value);

                memoryStream.Position = 0;

                return memoryStream;
            }
        }


        /// <summary>
        /// Per-subsystem counter lists. AddCounter fills them without duplicates, keeping the order
        /// in which counters were added.
        /// </summary>
        protected List<long>    m_CpuCounters;
        protected List<long>    m_MemCounters;
        protected List<long>    m_NetCounters;
        protected List<long>    m_DiskCounters;
        protected List<long>    m_SwapCounters;

        /// <summary>
        /// Returned for subsystems that have no counter list, so loops over it do nothing.
        /// </summary>
        protected List<long>    m_EmptyCounters;
        
        /// <summary>
        /// The concatenation of all subsystem lists, built once by initCounters.
        /// </summary>
        protected IList<long> m_AllCounters;

        /// <summary>
        /// The nodes actually reported, after filtering by type and removing duplicates; built by
        /// makeNodesList.
        /// </summary>
        protected IList<NodeReportInfo> m_NodeList;


        protected ProgressReporter m_ProgressReporter;
        /// <summary>
        /// The exception caught inside Write, or null after a successful run.
        /// </summary>
        protected Exception        m_WriteResult;
        
        /// <summary>
        /// Ids from AddNodeId. checkInputData resolves them into m_NodesForReport.
        /// </summary>
        protected IList<long> m_NodeIdsForReport = new List<long>();
        protected IList<Entity> m_NodesForReport = new List<Entity>();
        
        /// <summary>
        /// Serializes Write and the locked setters. A setter called while Write runs blocks until
        /// Write returns.
        /// </summary>
        private Object m_ThisLock = new Object();

        protected Types m_Type;

        protected Database m_Database;
        protected TimeSpan m_Period;
        protected TimeZone m_TimeZone;
        protected DateTime? m_StartDateUtc = null;
        protected DateTime? m_EndDateUtc = null;
        protected String m_TemplateFileName;
        protected String m_TargetFileName;
        /// <summary>
        /// Upper bound on time points. checkInputData widens m_Period when the range would give
        /// more points than this.
        /// </summary>
        protected long m_MaxTimePointCount = 500;
        protected IList<Device.Subsystems> m_Subsystems;
        protected String m_Caption = "Trend Report";
        protected String m_Author = "";
        protected Boolean m_WriteCalled = false;
        protected String m_WorkingDirectory;
        protected Boolean m_ReportVMUptime = false;
        protected ComPerfDataEnumCache m_DataCache;
        /// <summary>
        /// Distinct names of the nodes' top parents, in first-seen order.
        /// </summary>
        protected List<String> m_TopNames;

        /// <summary>
        /// When true, makeNodesList also scans each root's children.
        /// </summary>
        protected Boolean m_DetectChildNodes;

        protected String m_DatabaseHost;
        protected String m_DatabaseName;

        /// <summary>
        /// Passed unchanged to VmrWritter as the report type.
        /// </summary>
        protected Guid m_ReportType = new Guid("D74DB4BE-3DE3-4c8e-808B-00B657B737BD");

        /// <summary>
        /// Starts with empty counter lists. Settings are applied through properties and Add methods
        /// before Write.
        /// </summary>
        internal ReportWritter(
            Database i_Database,
            String i_DatabaseHost,
            String i_DatabaseName
            )
        {
            m_Database = i_Database;

            m_DatabaseHost = i_DatabaseHost;
            m_DatabaseName = i_DatabaseName;

            m_AllCounters = new List<long>();
            m_CpuCounters = new List<long>();
            m_MemCounters = new List<long>();
            m_NetCounters = new List<long>();
            m_DiskCounters = new List<long>();
            m_SwapCounters = new List<long>();

            m_EmptyCounters = new List<long>();
        }

        //Controls async report generation
        public class AsyncWriteController
        {
            protected Thread m_Worker;
            protected ReportWritter m_Writter;

            internal AsyncWriteController(Thread i_Thread, ReportWritter i_Writter)
            {
                m_Worker = i_Thread;
                m_Writter = i_Writter;
            }

            /// <summary>
            /// Join(0) returns at once; it is true once the worker thread has ended.
            /// </summary>
            public bool IsFinished
            {
                get
                {
                    return m_Worker.Join(0);
                }
            }

            /// <summary>
            /// Throws while the worker is still running. Afterwards it is null on success, or the
            /// exception Write recorded.
            /// </summary>
            public Exception Result
            {
                get
                {
                    if (!IsFinished)
                        throw new InvalidOperationException();
                    return m_Writter.WriteResult;
                }
            }

            public float CurrentProgress
            {
                get
                {
                    return m_Writter.CurrentProgress;
                }
            }

            /// <summary>
            /// Abort raises ThreadAbortException inside Write. Write's catch records it in
            /// m_WriteResult, and its finally runs cleanup before Join returns.
            /// </summary>
            public void Cancel()
            {
                if (IsFinished)
                    return;
                m_Worker.Abort();
                m_Worker.Join();
                // Stopped inside SqlClient, the worker leaves a reply unread on its connection,
                // which Mono's SqlClient would pool again for the next caller: none is reused.
                System.Data.SqlClient.SqlConnection.ClearAllPools();
            }
        }

        /// <summary>
        /// Generates report in a background thread
        /// </summary>
        /// <returns></returns>
        public AsyncWriteController WriteAsync()
        {
            Thread workerThread = new Thread(writeThread);
            AsyncWriteController res = new AsyncWriteController(workerThread, this);

            workerThread.Start();

            return res;

        }

        /// <summary>
        /// Failures inside Write's inner try are already stored in m_WriteResult before the
        /// rethrow. Catching them here keeps an unhandled exception from ending the process.
        /// </summary>
        protected void writeThread()
        {
            try
            {
                Write();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Result of WriteAsync method
        /// </summary>
        internal Exception WriteResult
        {
            get
            {
                return m_WriteResult;
            }
        }

        /// <summary>
        /// Generates report
        /// </summary>
        public void Write()
        {
            // Order matters. checkInputData may switch m_ReportVMUptime off, which decides between
            // a two-step and a three-step progress plan. The working directory is created only
            // after validation passes, so a failed validation leaves m_WorkingDirectory null and
            // the finally skips deletion.
            lock (m_ThisLock)
            {
                // A second call throws, even when the first call failed.
                if (m_WriteCalled)
                {
                    throw new Exception("Not possible");
                }
                m_WriteCalled = true;

                CultureInfo currentCulture = null;
                Transaction transaction = null;
                try
                {
                    try
                    {
                        // One transaction covers the whole run. Each DataWritter is told not to
                        // open its own.
                        transaction = m_Database.BeginTransaction();

                        // start
                        checkInputData();
                        createProgressReporter();
                        createWorkingDirectory();

                        IList<VmrWritter.IExtend> extendStreams = new List<VmrWritter.IExtend>(m_Subsystems.Count);

                        // change current culture
                        // needs for DateTime invariant formating
                        currentCulture = Thread.CurrentThread.CurrentCulture;
                        Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US", false);

                        // Each counter is one iteration of CollectingData. Example: 3 CPU counters
                        // plus 2 memory counters give 5, so each counter gets a fifth of the
                        // step's slot.
                        int totalReportIteration = 0;
                        foreach (Device.Subsystems ss in m_Subsystems)
                        {
                            totalReportIteration += getSubsystemCounters(ss).Count;
                        }
                        m_ProgressReporter.NextStep(totalReportIteration);


                        // create cache and load counters
                        m_DataCache = new ComPerfDataEnumCacheClass();
                        m_DataCache.DatabaseHost = m_DatabaseHost;
                        m_DataCache.DatabaseName = m_DatabaseName;
                        m_DataCache.FrequencyInSec = (int)m_Period.TotalSeconds;

                        m_DataCache.StartTimeUtc = m_StartDateUtc.Value;
                        m_DataCache.EndTimeUtc = m_EndDateUtc.Value;

                        foreach (long cntr in m_AllCounters)
                        {
                            m_DataCache.AddCounter(cntr);
                        }

                        foreach (NodeReportInfo nri in m_NodeList)
                        {
                            m_DataCache.AddNodeID(nri.Node.ID);
                        }

                        // The flag is true only for datastore reports.
                        m_DataCache.InitCache(m_Type == Types.Datastores);

                        // collect data for counters
                        foreach (Device.Subsystems ss in m_Subsystems)
                        {
                            // Subsystems without an extend type (-1) produce no data files.
                            long type = extendTypeFromSubsystemType(ss);
                            if (type >= 0)
                            {
                                foreach (long counter in getSubsystemCounters(ss))
                                {

                                    // Each counter writes to its own file inside the working
                                    // directory, which the finally block deletes.
                                    String outFile = getTempDataFileName();

                                    // Report Writter
                                    DataWritter dataWritter =
                                        new DataWritter(
                                            m_Database,
                                            m_ProgressReporter,
                                            ss,
                                            counter,
                                            getValueProcessor(counter),
                                            m_NodeList,
                                            m_DatabaseHost,
                                            m_DatabaseName,
                                            m_DataCache);

                                    dataWritter.UseTransaction = false;

                                    dataWritter.Write(
                                            outFile,
                                            StartDateUtc,
                                            EndDateUtc,
                                            Period,
                                            TimeZone
                                            );

                                    // fix assertion failed relates to memory mapped file that 
                                    // prohibited deleting
                                    GC.Collect();
                                    GC.WaitForPendingFinalizers();


                                    // Example: a CPU counter is stored as 0x00010001
                                    // (ExtendType_Data | ExtendType_Data_CPU), named by its
                                    // counter2String label.
                                    extendStreams.Add(
                                        new VmrWritter.FileExtend(
                                            outFile,
                                            ExtendType_Data | type,
                                            counter2String(counter)
                                        )
                                    );

                                    // Advancing after each counter makes progress for the next
                                    // counter start in its own slice.
                                    m_ProgressReporter.NextStepIteration();
                                }
                            }
                        }


                        if (m_ReportVMUptime)
                        {

                            // One iteration per node plus one for the service downtime scan.
                            m_ProgressReporter.NextStep(m_NodeList.Count + 1); //nodes + gaps

                            foreach (NodeReportInfo nri in m_NodeList)
                            {
                                IList<KeyValuePair<DateTime, DateTime>> gaps = loadVmUptimeIntervals(nri);

                                // Each node's intervals are stored under the node's name, so the
                                // name is the only link between an extend and its node.
                                extendStreams.Add(new ValueTypeExtendStream<IList<KeyValuePair<DateTime, DateTime>>>(nri.Node.Name, ref gaps, ExtendType_VMUptimeData));

                                m_ProgressReporter.NextStepIteration();
                                m_ProgressReporter.StepProgress(100);
                            }

                            // The last iteration of this step covers the service heartbeat gaps,
                            // which are stored unnamed.
                            m_ProgressReporter.NextStepIteration();
                            IList<KeyValuePair<DateTime, DateTime>> gaps2 = loadServiceUnavailTime();

                            extendStreams.Add(new ValueTypeExtendStream<IList<KeyValuePair<DateTime, DateTime>>>(ref gaps2, ExtendType_ServiceDowntime));
                        }

                        // The template is stored inside the output file, named "Template".
                        extendStreams.Add(new VmrWritter.FileExtend(m_TemplateFileName, ExtendType_Template, "Template"));

                        // The range is stored in ticks as a long, next to the serialized start and
                        // end values.
                        long timespan = (m_EndDateUtc.Value - m_StartDateUtc.Value).Ticks;
                        extendStreams.Add(new ValueTypeExtendStream<long>(ref timespan, ExtendType_Timespan));

                        // The ref arguments are only read; the constructors copy the values into
                        // the extend.
                        extendStreams.Add(new ValueTypeExtendStream<DateTime?>(ref m_StartDateUtc, ExtendType_PeriodStart));
                        extendStreams.Add(new ValueTypeExtendStream<DateTime?>(ref m_EndDateUtc, ExtendType_PeriodEnd));
                        extendStreams.Add(new ValueTypeExtendStream<List<String>>(ref m_TopNames, ExtendType_Hosts));
                        extendStreams.Add(new ValueTypeExtendStream<String>(ref m_Caption, ExtendType_Caption));
                        extendStreams.Add(new ValueTypeExtendStream<String>(ref m_Author, ExtendType_Author));

                        // The final step has one iteration, so StepProgress(100) after VmrWritter
                        // finishes reports the end of the last slot, which is 100.
                        m_ProgressReporter.NextStep(1);
                        VmrWritter vmrw = new VmrWritter(m_cReportName);
                        vmrw.Write(
                            extendStreams,
                            m_ReportType,
                            TargetFileName
                            );

                        m_ProgressReporter.StepProgress(100);
                        m_ProgressReporter._finished();
                        m_ProgressReporter._print_weight();
                    }
                    catch (Exception e)
                    {
                        // The exception is recorded before the rethrow so
                        // AsyncWriteController.Result can return it.
                        m_WriteResult = e;
                        throw;
                    }
                }
                finally
                {
                    // Cleanup order: commit, force finalizers so the temp files can be deleted,
                    // remove the working directory ignoring any error, then restore the saved
                    // culture if one was captured.
                    transaction.Commit();

                    // fix assertion failed relates to memory mapped file that 
                    // prohibited deleting
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    try
                    {
                        if (m_WorkingDirectory != null)
                            Directory.Delete(m_WorkingDirectory, true);
                    }
                    catch (Exception)
                    {
                    }
                    if (currentCulture != null)
                        Thread.CurrentThread.CurrentCulture = currentCulture;
                }
            }
        }

        /// <summary>
        /// Write-only. checkInputData switches it off again unless Type is VM.
        /// </summary>
        public Boolean VmAvailability
        {
            set
            {
                m_ReportVMUptime = value;
            }
        }

        /// <summary>
        /// Returns the periods in which the node had valid heartbeat samples at 60-second
        /// averaging, with the first and last stretched to the report edges. Example: for
        /// 10:00–11:00 with valid samples 10:05–10:20 and 10:31–10:59 and no holes at either end,
        /// the result is (10:00, 10:20) and (10:31, 11:00). Zero-length pairs at the start and end
        /// mark edges without uptime.
        /// </summary>
        protected IList<KeyValuePair<DateTime, DateTime>> loadVmUptimeIntervals(NodeReportInfo i_Nri)
        {
            i_Nri.LoadDevices(m_Database, Device.Subsystems.System, PerfData.cnt_Heartbeat);

            List<KeyValuePair<DateTime, DateTime>> res = new List<KeyValuePair<DateTime, DateTime>>();

            // A node with no heartbeat devices returns only the two zero-length edge markers, the
            // same result as a node with no valid samples.
            if (i_Nri.Devices.Count == 0)
            {
                res.Add(new KeyValuePair<DateTime, DateTime>(m_StartDateUtc.Value, m_StartDateUtc.Value));
                res.Add(new KeyValuePair<DateTime, DateTime>(m_EndDateUtc.Value, m_EndDateUtc.Value));

                return res;
            }

            IPerfDataEnum en = new PerfDataEnumClass();
            en.Counter = PerfData.cnt_Heartbeat;
            en.StartTimeUtc = m_StartDateUtc.Value;
            en.EndTimeUtc = m_EndDateUtc.Value;
            en.FrequencyInSec = 60;
            foreach (Device dev in i_Nri.Devices)
            {
                en.AddDeviceId(dev.ID);
            }
            en.CalculatorType = CalculatorTypes.AvgCalculator;
            en.DatabaseHost = m_DatabaseHost;
            en.DatabaseName = m_DatabaseName;


            DateTime? lastusedDate = null;
            DateTime? intervalBeginDate = null;
            en.Open();
            try
            {
                Boolean valid_points_found = false;
                while (en.MoveNext())
                {
                    // A run starts at the first valid sample after an invalid one, and each
                    // further valid sample moves its end forward.
                    if (en.IsCurrentValid)
                    {
                        if (!valid_points_found)
                        {
                            intervalBeginDate = DateTime.SpecifyKind(en.CurrentTimeUtc, DateTimeKind.Utc);
                        }

                        lastusedDate = DateTime.SpecifyKind(en.CurrentTimeUtc, DateTimeKind.Utc);
                        valid_points_found = true;
                    }
                    else
                    {
                        if (valid_points_found)
                        {
                            if (intervalBeginDate.HasValue)
                            {
                                // A run of a single sample that is closed by an invalid sample is
                                // dropped.
                                if (lastusedDate.Value != intervalBeginDate.Value)
                                {
                                    res.Add(new KeyValuePair<DateTime, DateTime>(intervalBeginDate.Value, lastusedDate.Value));
                                }
                            }
                        }
                        valid_points_found = false;
                        intervalBeginDate = null;
                    }
                }
                // A run still open at the end of the data is kept, even if it holds a single
                // sample.
                if (valid_points_found)
                {
                    if (intervalBeginDate.HasValue)
                    {
                        res.Add(new KeyValuePair<DateTime, DateTime>(intervalBeginDate.Value, lastusedDate.Value));
                        intervalBeginDate = null;
                    }
                }

                if (res.Count > 0)
                {
                    // When the enumerator reports HasHoleAtStart, a zero-length marker at the
                    // period start is inserted. Otherwise the first interval is pulled back to
                    // begin at the period start.
                    if (en.HasHoleAtStart)
                    {
                        res.Insert(0, new KeyValuePair<DateTime, DateTime>(m_StartDateUtc.Value, m_StartDateUtc.Value));
                    }
                    else
                    {
                        KeyValuePair<DateTime, DateTime> first = res[0];
                        res[0] = new KeyValuePair<DateTime, DateTime>(m_StartDateUtc.Value, first.Value);
                    }

                    if (en.HasHoleAtEnd)
                    {
                        res.Add(new KeyValuePair<DateTime, DateTime>(m_EndDateUtc.Value, m_EndDateUtc.Value));
                    }
                    else
                    {
                        if (intervalBeginDate.HasValue)
                        {
                            res.Add(new KeyValuePair<DateTime, DateTime>(intervalBeginDate.Value, m_EndDateUtc.Value));
                        }
                        else
                        {
                            // The last interval is pushed out to end at the period end.
                            KeyValuePair<DateTime, DateTime> last = res[res.Count - 1];
                            res[res.Count - 1] = new KeyValuePair<DateTime, DateTime>(last.Key, m_EndDateUtc.Value);
                        }
                    }
                }
                else
                {
                    res.Add(new KeyValuePair<DateTime, DateTime>(m_StartDateUtc.Value, m_StartDateUtc.Value));
                    res.Add(new KeyValuePair<DateTime, DateTime>(m_EndDateUtc.Value, m_EndDateUtc.Value));
                }
            }
            finally
            {
                // The enumerator is closed even when reading throws.
                en.Close();
            }

            return res;
        }

        /// <summary>
        /// Looks for gaps longer than ServiceHeartbeat.MaxUnavail between the period start, each
        /// heartbeat in enumeration order, and the period end. Example: for 10:00–10:30 with
        /// heartbeats at 10:02 and 10:20, the candidate gaps are 10:00–10:02, 10:02–10:20 and
        /// 10:20–10:30, and each is kept only if longer than MaxUnavail.
        /// </summary>
        protected IList<KeyValuePair<DateTime, DateTime>> loadServiceUnavailTime()
        {
            ObjectEnum<ServiceHeartbeat> heartbeats;
            m_Database.ServiceHeartbeatTable.OpenEnum(m_StartDateUtc.Value, m_EndDateUtc.Value, out heartbeats);

            IList<KeyValuePair<DateTime, DateTime>> gaps = new List<KeyValuePair<DateTime, DateTime>>();
            Boolean first = true;
            // Placeholder only. With no heartbeats, t stays at the period start and the end
            // check below is measured against it.
            DateTime t = m_StartDateUtc.Value;
            foreach (ServiceHeartbeat heartbeat in heartbeats)
            {
                if (first)
                {
                    // Only the first heartbeat is compared with the period start; later ones are
                    // compared with the heartbeat before them.
                    if (heartbeat.Time - m_StartDateUtc > ServiceHeartbeat.MaxUnavail)
                    {
                        gaps.Add(new KeyValuePair<DateTime, DateTime>(m_StartDateUtc.Value, heartbeat.Time));
                    }
                    t = heartbeat.Time;
                    first = false;
                }
                else
                {
                    if (heartbeat.Time - t > ServiceHeartbeat.MaxUnavail)
                    {
                        gaps.Add(new KeyValuePair<DateTime, DateTime>(t, heartbeat.Time));
                    }
                    t = heartbeat.Time;
                }
            }

            // With no heartbeats this yields one gap spanning the whole period, provided it
            // exceeds MaxUnavail.
            if (m_EndDateUtc - t > ServiceHeartbeat.MaxUnavail)
            {
                gaps.Add(new KeyValuePair<DateTime, DateTime>(t, m_EndDateUtc.Value));
            }

            return gaps;
        }

        public String Caption
        {
            set
            {
                m_Caption = value;
            }
        }

        public String Author
        {
            set
            {
                m_Author = value;
            }
        }

        /// <summary>
        /// Values below 2 are raised to 2 by checkInputData.
        /// </summary>
        public int MaxPointCount
        {
            set
            {
                m_MaxTimePointCount = value;
            }
        }

        /// <summary>
        /// Specifies counter to include into report
        /// </summary>
        /// <param name="i_Counter"></param>
        public void AddCounter(long i_Counter)
        {
            switch (i_Counter)
            {
                //cpu
                case PerfData.cnt_CpuSystem:
                case PerfData.cnt_CpuUsed:
                case PerfData.cnt_CpuWait:
                case PerfData.cnt_CpuReady:
                case PerfData.cnt_AvgCpuReady:
                case PerfData.cnt_CpuUsage:
                case PerfData.cnt_CpuUsageMHz:
                    {
                        // This break leaves the switch, skipping the Add.
                        if (m_CpuCounters.Contains(i_Counter))
                        {
                            break;
                        }
                        m_CpuCounters.Add(i_Counter);
                    }
                    break;

                //memory
                case PerfData.cnt_MemConsumed:
                case PerfData.cnt_MemBalloon:
                case PerfData.cnt_MemShared:
                case PerfData.cnt_MemOverhead:
                case PerfData.cnt_MemActive:
                case PerfData.cnt_MemUsage:
                    {
                        if (m_MemCounters.Contains(i_Counter))
                        {
                            break;
                        }
                        m_MemCounters.Add(i_Counter);
                    }
                    break;

                //network
                case PerfData.cnt_NetRx:
                case PerfData.cnt_NetTx:
                case PerfData.cnt_NetPacketsRx:
                case PerfData.cnt_NetPacketsTx:
                case PerfData.cnt_NetRxRate:
                case PerfData.cnt_NetTxRate:
                case PerfData.cnt_NetUsage:
                    {
                        if (m_NetCounters.Contains(i_Counter))
                        {
                            break;
                        }
                        m_NetCounters.Add(i_Counter);
                    }
                    break;

                //disk
                case PerfData.cnt_DiskRead:
                case PerfData.cnt_DiskWritten:
                case PerfData.cnt_DiskReadRate:
                case PerfData.cnt_DiskWriteRate:
                case PerfData.cnt_DiskReadRequests:
                case PerfData.cnt_DiskWriteRequests:
                case PerfData.cnt_DiskUsage:
                case PerfData.cnt_DiskCommandsIssued:
                case PerfData.cnt_DiskBusResets:
                case PerfData.cnt_DiskCommandsAborted:
                case PerfData.cnt_DiskReadLatency:
                case PerfData.cnt_DiskWriteLatency:
                case PerfData.cnt_DiskFreeSpace:
                    {
                        if (m_DiskCounters.Contains(i_Counter))
                        {
                            break;
                        }
                        m_DiskCounters.Add(i_Counter);
                    }
                    break;

                //swap
                case PerfData.cnt_Swapped:
                case PerfData.cnt_SwapUsed:
                    {
                        if (m_SwapCounters.Contains(i_Counter))
                        {
                            break;
                        }
                        m_SwapCounters.Add(i_Counter);
                    }
                    break;
                default:
                    throw new ArgumentException("Invalid counter");

            }
        }

        /// <summary>
        /// Returns 0 until Write has created the reporter. The value is read without taking the
        /// lock.
        /// </summary>
        public float CurrentProgress
        {
            get
            {
                if (m_ProgressReporter == null)
                {
                    return 0;
                }
                return m_ProgressReporter.CurrentProgress;
            }
        }

        /// <summary>
        /// Each plan's weights add up to 1 (0.4 + 0.5 + 0.1 and 0.95 + 0.05), so the last slot ends
        /// at 100.
        /// </summary>
        protected void createProgressReporter()
        {
            IList<ProgressReporter.StepInfo> si =
                new List<ProgressReporter.StepInfo>();

            if (m_ReportVMUptime)
            {
                si.Add(new ProgressReporter.StepInfo(Steps.CollectingData, 0.4f)); //performance
                si.Add(new ProgressReporter.StepInfo(Steps.VmUptimeData, 0.5f));
                si.Add(new ProgressReporter.StepInfo(Steps.WrittingVmr, 0.1f));
                m_ProgressReporter = new ProgressReporter(this, si);
            }
            else
            {
                si.Add(new ProgressReporter.StepInfo(Steps.CollectingData, 0.95f)); //performance
                si.Add(new ProgressReporter.StepInfo(Steps.WrittingVmr, 0.05f));
                m_ProgressReporter = new ProgressReporter(this, si);
            }
        }

        protected void createWorkingDirectory()
        {
            // GetTempPath ends with a directory separator, so appending a GUID gives a fresh
            // directory directly under the temp folder.
            m_WorkingDirectory = System.IO.Path.GetTempPath();

            m_WorkingDirectory += Guid.NewGuid().ToString();

            System.IO.Directory.CreateDirectory(m_WorkingDirectory);
        }

        /// <summary>
        /// Returns a high-half subsystem code, or -1 for any subsystem that has no data extend.
        /// </summary>
        protected long extendTypeFromSubsystemType(Device.Subsystems i_Subsystem)
        {
            switch (i_Subsystem)
            {
                case Device.Subsystems.CPU:
                    return ExtendType_Data_CPU;
                case Device.Subsystems.Disk:
                    return ExtendType_Data_Disk;
                case Device.Subsystems.Memory:
                    return ExtendType_Data_Memory;
                case Device.Subsystems.Network:
                    return ExtendType_Data_Network;
                case Device.Subsystems.Swap:
                    return ExtendType_Data_Swap;

                default:
                    return -1;
            }
        }

        /// <summary>
        /// Adds node id to report
        /// 
        /// </summary>
        /// <param name="i_Id"></param>
        public void AddNodeId(long i_Id)
        {
            foreach (long id in m_NodeIdsForReport)
            {
                if (id == i_Id)
                    throw new ArgumentException("Node with same ID is already added");
            }
            m_NodeIdsForReport.Add( i_Id );
        }

        /// <summary>
        /// Random GUID names keep the per-counter files from colliding inside the working
        /// directory.
        /// </summary>
        protected String getTempDataFileName()
        {
            return m_WorkingDirectory + Path.DirectorySeparatorChar + Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Runs inside Write, before any data is read. It fills defaults, rejects missing settings
        /// with InvalidOperationException, fixes the period, resolves nodes, and builds the counter
        /// list.
        /// </summary>
        protected void checkInputData()
        {
            // attempt to fill in all values by default
            if (TimeZone == null)
            {
                TimeZone = System.TimeZone.CurrentTimeZone;
            }

            if (String.IsNullOrEmpty(TemplateFileName))
            {
                throw new InvalidOperationException("Template file must be specified");
            }

            if (String.IsNullOrEmpty(TargetFileName))
            {
                throw new InvalidOperationException("Target file must be specified");
            }

            if (!m_StartDateUtc.HasValue)
                throw new InvalidOperationException("Start date must be specified");

            if (!m_EndDateUtc.HasValue)
                throw new InvalidOperationException("End date must be specified");

            if (m_Caption == null)
                throw new InvalidOperationException("Caption must be not null");

            if (m_Author == null)
                throw new InvalidOperationException("Author must be not null");


            // period min is 1 min, period max = (end-start)/500
            if (m_Period.TotalMinutes < 1)
            {
                m_Period = new TimeSpan(0, 1, 0);
            }

            if (m_MaxTimePointCount < 2)
            {
                m_MaxTimePointCount = 2;
            }

            // resulted total time points count
            long tempCounts = (m_EndDateUtc.Value - m_StartDateUtc.Value).Ticks / m_Period.Ticks;
            if (tempCounts > m_MaxTimePointCount)
            {
                m_Period = new TimeSpan((m_EndDateUtc.Value - m_StartDateUtc.Value).Ticks / m_MaxTimePointCount);
            }

            // Uptime data is produced only for VM reports.
            if (Type != Types.VM)
            {
                m_ReportVMUptime = false;
            }



            //list all objects 

            try
            {
                // Any failed lookup is rethrown as one InvalidOperationException, with the
                // original as inner exception.
                foreach (long nodeId in m_NodeIdsForReport)
                {
                    Entity node = m_Database.EntityTable.GetObject(Schemes.Entity.CreatePrimaryKeyValue(nodeId));
                    m_NodesForReport.Add(node);
                }
            }
            catch (Exception exc)
            {
                throw new InvalidOperationException("Cannot find the specfified entity", exc);
            }
            
            makeNodesList();

            // Fails when no resolved entity, or child if scanned, matches Type. The message names
            // the expected kind.
            if (m_NodeList.Count == 0)
            {
                switch (m_Type)
                {
                    case Types.VM:
                        throw new InvalidOperationException("No VMs found");
                    case Types.ESX:
                        throw new InvalidOperationException("No ESX hosts found");
                    case Types.Datastores:
                        throw new InvalidOperationException("No datastores found");
                    default:
                        throw new InvalidOperationException("No entities found");
                }
            }
            

            // With no subsystems chosen, all five are used in this order, which is also the order
            // of the data extends.
            if (m_Subsystems == null || m_Subsystems.Count == 0)
            {
                m_Subsystems = new List<Device.Subsystems>(5);
                m_Subsystems.Add(Device.Subsystems.CPU);
                m_Subsystems.Add(Device.Subsystems.Disk);
                m_Subsystems.Add(Device.Subsystems.Memory);
                m_Subsystems.Add(Device.Subsystems.Network);
                m_Subsystems.Add(Device.Subsystems.Swap);
            }

            // Must come last: whether an empty counter list is an error depends on
            // m_ReportVMUptime, which is final only at this point.
            initCounters();
        }

        /// <summary>
        /// Keeps only entities of the report's type, whether they are roots or, when
        /// m_DetectChildNodes is set, children. It then collects the distinct top-parent names in
        /// node order.
        /// </summary>
        protected void makeNodesList()
        {
            m_NodeList = new List<NodeReportInfo>();

            if (m_DetectChildNodes)
            {
                foreach (Entity root in m_NodesForReport)
                {
                    if (shouldReportNode(root))
                        addNodeReportInfo(root);

                    foreach (Entity node in root.LoadChilds(true, false))
                    {
                        if (shouldReportNode(node))
                            addNodeReportInfo(node);
                    }
                }
            }
            else
            {
                foreach (Entity root in m_NodesForReport)
                {
                    if (shouldReportNode(root))
                        addNodeReportInfo(root);
                }
            }

            m_TopNames = new List<string>();
            foreach (NodeReportInfo nri in m_NodeList)
            {
                if (!m_TopNames.Contains(nri.TopParent.Name))
                {
                    m_TopNames.Add(nri.TopParent.Name);
                }
            }
        }

        /// <summary>
        /// An entity reached from two roots, or as both a root and a child, is added once, by ID.
        /// </summary>
        protected void addNodeReportInfo(Entity i_Node)
        {
            foreach (NodeReportInfo info in m_NodeList)
            {
                if (info.Node.ID == i_Node.ID)
                    return; // do not add dublicates
            }

            m_NodeList.Add(new NodeReportInfo(i_Node, getTopParent(i_Node)));
        }

        /// <summary>
        /// Walks up until TryGetParent returns null. Each VCenter or Host found overwrites res, so
        /// the outermost one wins. Example: a VM under a Host under a VCenter gets the VCenter;
        /// with no such ancestor the node is its own top parent.
        /// </summary>
        protected Entity getTopParent(Entity i_Node)
        {
            Entity res = null;
            Entity parent = i_Node;
            do
            {
                parent = parent.TryGetParent();
                if (parent == null)
                    break;
                if (parent.Type == Entity.Types.VCenter || parent.Type == Entity.Types.Host)
                {
                    res = parent;
                }
            } while (true);

            if (res == null)
            {
                res = i_Node;
            }
            return res;
        }

        /// <summary>
        /// The node's entity type must match the report type, and any other report type matches
        /// nothing.
        /// </summary>
        protected Boolean shouldReportNode(Entity i_Root)
        {
            switch (m_Type)
            {
                case Types.VM:
                    return i_Root.Type == Entity.Types.VM;
                case Types.ESX:
                    return i_Root.Type == Entity.Types.Host;
                case Types.Datastores:
                    return i_Root.Type == Entity.Types.Datastore;
                default:
                    return false;
            }
        }

        public Types Type
        {
            get
            {
                return m_Type;
            }
            set
            {
                m_Type = value;
            }
        }

        /// <summary>
        /// TargetFileName, TemplateFileName, TimeZone and Period take the lock on write only, so
        /// setting them waits for a running Write.
        /// </summary>
        public String TargetFileName
        {
            get
            {
                return m_TargetFileName;
            }
            set
            {
                lock (m_ThisLock)
                {
                    m_TargetFileName = value;
                }
            }
        }

        public String TemplateFileName
        {
            get
            {
                return m_TemplateFileName;
            }
            set
            {
                lock (m_ThisLock)
                {
                    m_TemplateFileName = value;
                }
            }
        }

        public TimeZone TimeZone
        {
            get
            {
                return m_TimeZone;
            }
            set
            {
                lock (m_ThisLock)
                {
                    m_TimeZone = value;
                }
            }
        }

        public TimeSpan Period
        {
            get
            {
                return m_Period;
            }
            set
            {
                lock (m_ThisLock)
                {
                    m_Period = value;
                }
            }
        }

        /// <summary>
        /// Reading before a value is set throws, through Nullable.Value. An Unspecified kind is
        /// marked UTC without shifting the time, and a Local value is stored as given.
        /// </summary>
        public DateTime EndDateUtc
        {
            get
            {
                return m_EndDateUtc.Value;
            }
            set
            {
                lock (m_ThisLock)
                {
                    if (value.Kind == DateTimeKind.Unspecified)
                        m_EndDateUtc = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    else
                        m_EndDateUtc = value;
                }
            }
        }

        /// <summary>
        /// Same rules as EndDateUtc: reading throws until set, Unspecified is marked UTC, and Local
        /// is kept.
        /// </summary>
        public DateTime StartDateUtc
        {
            get
            {
                return m_StartDateUtc.Value;
            }
            set
            {
                lock (m_ThisLock)
                {
                    if (value.Kind == DateTimeKind.Unspecified)
                        m_StartDateUtc = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    else
                        m_StartDateUtc = value;
                }
            }
        }

        /// <summary>
        /// Null means values are written unscaled. Every scaling processor here rejects negatives.
        /// Examples: 0.0009765625 × 2048 = 2, 0.01 × 4250 = 42.5, and 9.3132257461547852E-10 ×
        /// 1073741824 = 1.
        /// </summary>
        protected IValueProcessor getValueProcessor(long i_Counter)
        {
            switch (i_Counter)
            {
                //CPU
                case PerfData.cnt_CpuSystem:
                case PerfData.cnt_CpuUsed:
                case PerfData.cnt_CpuWait:
                case PerfData.cnt_CpuReady:
                    return null;
                case PerfData.cnt_AvgCpuReady:
                    return new MultValueProcessor(0.01d, false);
                case PerfData.cnt_CpuUsage:
                    return new MultValueProcessor(0.01d, false);
                case PerfData.cnt_CpuUsageMHz:
                    return null;
                //MEMORY
                case PerfData.cnt_MemConsumed:
                case PerfData.cnt_MemBalloon:
                case PerfData.cnt_MemShared:
                case PerfData.cnt_MemOverhead:
                case PerfData.cnt_MemActive:
                    return new MultValueProcessor(0.0009765625d, false);
                case PerfData.cnt_MemUsage:
                    return new MultValueProcessor(0.01d, false);
                //NETWORK
                case PerfData.cnt_NetRx:
                case PerfData.cnt_NetTx:
                case PerfData.cnt_NetPacketsRx:
                case PerfData.cnt_NetPacketsTx:
                    return null;
                case PerfData.cnt_NetRxRate:
                case PerfData.cnt_NetTxRate:
                case PerfData.cnt_NetUsage:
                    return new MultValueProcessor(0.0009765625d, false);
                //DISK
                case PerfData.cnt_DiskRead:
                case PerfData.cnt_DiskWritten:
                    return null;
                case PerfData.cnt_DiskReadRate:
                case PerfData.cnt_DiskWriteRate:
                    return new MultValueProcessor(0.0009765625d, false);
                case PerfData.cnt_DiskReadRequests:
                case PerfData.cnt_DiskWriteRequests:
                    return null;
                case PerfData.cnt_DiskUsage:
                    return new MultValueProcessor(0.0009765625d, false);
                case PerfData.cnt_DiskCommandsIssued:
                case PerfData.cnt_DiskBusResets:
                case PerfData.cnt_DiskCommandsAborted:
                case PerfData.cnt_DiskReadLatency:
                case PerfData.cnt_DiskWriteLatency:
                    return null;
                case PerfData.cnt_DiskFreeSpace:
                    return new MultValueProcessor(9.3132257461547852E-10d, false);
                //SWAP
                case PerfData.cnt_Swapped:
                    return new MultValueProcessor(0.0009765625d, false);
                case PerfData.cnt_SwapUsed:
                    return null;
                default:
                    break;
            }

            return null;
        }

        /// <summary>
        /// Gives the column label stored as the data extend's name. Labels can repeat across
        /// subsystems, such as "Usage (%)" for CPU and memory, and unlisted counters get "unknown".
        /// </summary>
        protected String counter2String(long i_Counter)
        {
            switch (i_Counter)
            {
                //CPU
                case PerfData.cnt_CpuSystem:
                    return "System (ms)";
                case PerfData.cnt_CpuUsed:
                    return "Used (ms)";
                case PerfData.cnt_CpuWait:
                    return "Wait (ms)";
                case PerfData.cnt_CpuReady:
                    return "Ready (ms)";
                case PerfData.cnt_AvgCpuReady:
                    return "Average Ready (%)";
                case PerfData.cnt_CpuUsage:
                    return "Usage (%)";
                case PerfData.cnt_CpuUsageMHz:
                    return "Usage (MHz)";

                //MEMORY
                case PerfData.cnt_MemConsumed:
                    return "Consumed (MB)";
                case PerfData.cnt_MemBalloon:
                    return "Balloon (MB)";
                case PerfData.cnt_MemShared:
                    return "Shared (MB)";
                case PerfData.cnt_MemOverhead:
                    return "Overhead (MB)";
                case PerfData.cnt_MemActive:
                    return "Active (MB)";
                case PerfData.cnt_MemUsage:
                    return "Usage (%)";

                //NETWORK
                case PerfData.cnt_NetRx:
                    return "NetRx";
                case PerfData.cnt_NetTx:
                    return "NetTx";
                case PerfData.cnt_NetPacketsRx:
                    return "Packets Received";
                case PerfData.cnt_NetPacketsTx:
                    return "Packets Transmitted";
                case PerfData.cnt_NetRxRate:
                    return "Received Speed (MB/sec)";
                case PerfData.cnt_NetTxRate:
                    return "Transmitted Speed (MB/sec)";
                case PerfData.cnt_NetUsage:
                    return "Usage (MB/sec)";

                //DISK
                case PerfData.cnt_DiskRead:
                    return "DiskRead";
                case PerfData.cnt_DiskWritten:
                    return "DiskWritten";
                case PerfData.cnt_DiskReadRate:
                    return "Read Speed (MB/sec)";
                case PerfData.cnt_DiskWriteRate:
                    return "Write Speed (MB/sec)";
                case PerfData.cnt_DiskReadRequests:
                    return "Read Requests";
                case PerfData.cnt_DiskWriteRequests:
                    return "Write Requests";
                case PerfData.cnt_DiskUsage:
                    return "Usage (MB/sec)";
                case PerfData.cnt_DiskCommandsIssued:
                    return "Commands Issued";
                case PerfData.cnt_DiskBusResets:
                    return "Bus Resets";
                case PerfData.cnt_DiskCommandsAborted:
                    return "Commands Aborted";
                case PerfData.cnt_DiskReadLatency:
                    return "Read Latency (ms)";
                case PerfData.cnt_DiskWriteLatency:
                    return "Write Latency (ms)";
                case PerfData.cnt_DiskFreeSpace:
                    return "Free Space (GB)";

                //SWAP
                case PerfData.cnt_Swapped:
                    return "Swap (MB)";
                case PerfData.cnt_SwapUsed:
                    return "Swap Used (KB)";
                default:
                    break;
            }
            return "unknown";
        }

        /// <summary>
        /// Concatenates in CPU, memory, network, disk, swap order, whatever m_Subsystems holds, so
        /// the cache loads every added counter. Fails when there is nothing to report at all.
        /// </summary>
        protected void initCounters()
        {
            appendToList(m_AllCounters, m_CpuCounters);
            appendToList(m_AllCounters, m_MemCounters);
            appendToList(m_AllCounters, m_NetCounters);
            appendToList(m_AllCounters, m_DiskCounters);
            appendToList(m_AllCounters, m_SwapCounters);

            if (m_AllCounters.Count == 0 && !m_ReportVMUptime)
                throw new Exception("Invalid parameters");
        }

        /// <summary>
        /// Returns the live list, not a copy; callers only read it.
        /// </summary>
        protected IList<long> getSubsystemCounters(Device.Subsystems i_Subsystem)
        {
            switch (i_Subsystem)
            {
                case Device.Subsystems.CPU:
                    return m_CpuCounters;
                case Device.Subsystems.Memory:
                    return m_MemCounters;
                case Device.Subsystems.Network:
                    return m_NetCounters;
                case Device.Subsystems.Disk:
                    return m_DiskCounters;
                case Device.Subsystems.Swap:
                    return m_SwapCounters;
                default:
                    return m_EmptyCounters;
            }
        }

        /// <summary>
        /// Appends without clearing, which is safe because Write, and so initCounters, runs once
        /// per instance.
        /// </summary>
        protected void appendToList<T>(IList<T> i_Target, IList<T> i_Source)
        {
            foreach (T t in i_Source)
            {
                i_Target.Add(t);
            }
        }
    }
}
