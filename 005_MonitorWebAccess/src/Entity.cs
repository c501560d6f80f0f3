/*
 * Wraps one node row of a tree of entities, read through a SqlDataReader, and turns its coded
 * columns into typed properties and enums. Related rows are reached through the shared Database:
 * children by the parentID column, devices by machineID, events by target node or host ID, and
 * performance data through a table created on first use and tied to the node's host. LoadSummary
 * decodes the customData bytes into name/value pairs. localizeSummary then picks a formatter by
 * Type that fills a fixed list of labelled slots, and it returns the raw pairs for other types or
 * when formatting throws.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using MonitorWebAccess.db;

namespace MonitorWebAccess
{
    public class Entity : ObjectBase
    {
        /// <summary>
        /// Shared database used for every lookup of related rows: entities, events, hosts and
        /// devices.
        /// </summary>
        protected Database m_Database;
        /// <summary>
        /// Created on the first OpenPerfDataHighEnum call and reused afterwards, so it stays tied
        /// to the host loaded at that first call.
        /// </summary>
        protected PerfDataTable m_PerfDataHighTable;


        /// <summary>
        /// Passes the reader row, connection and entity scheme to the base, and keeps the database
        /// for navigation to related rows.
        /// </summary>
        internal Entity(SqlDataReader i_SqlReader, Connection i_Connection, Database i_Database)
            : base(i_SqlReader, i_Connection, Schemes.Entity)
        {
            m_Database = i_Database;
        }


        #region Properties
        public long ID
        {
            get
            {
                return Converter.ToInt64(getFieldValue(EntityScheme.fn_nodeID)).Value;
            }
        }
        #endregion

        /// <summary>
        /// Decodes customData as UTF-16 text, splits it on newlines and pairs consecutive lines as
        /// name then value. For example, the lines a, b and c yield one pair (a, b), and the
        /// unpaired last line is dropped. A null column gives an empty list; otherwise the pairs go
        /// through localizeSummary before being returned.
        /// </summary>
        public IList<Summary> LoadSummary()
        {
            IList<Summary> List = new List<Summary>();
            byte[] Data = CustomData;
            if(Data == null)
                return List;

            // UnicodeEncoding.Unicode is UTF-16 little-endian, so the bytes must have been written
            // in that encoding for the names to match the keys the localize methods look for.
            String Description = UnicodeEncoding.Unicode.GetString(Data);

            String[] FieldArray = Description.Split('\n');

            // Stepping by two while i+1 is still in range means an odd number of lines drops the
            // last one, and a single line yields no pairs.
            for(int i=0; (i+1) < FieldArray.Length; i+=2)
            {
                List.Add(new Summary(FieldArray[i], FieldArray[i+1]));
            }

            List = localizeSummary(List);

            return List;
        }

        public String Name
        {
            get
            {
                return Converter.ToString(getFieldValue(EntityScheme.fn_nodeName));
            }
        }


        #region Type
        /// <summary>
        /// Codes 1 to 15 and 32767 map onto the enum values with the same number, and anything else
        /// reads as Unknown. ToInt returns a nullable int, so .Value throws if the column converts
        /// to null.
        /// </summary>
        public Types Type
        {
            get
            {
                int value = Converter.ToInt(getFieldValue(EntityScheme.fn_nodeType)).Value;
                switch(value)
                {
                    case 1:
                        return Types.Host;
                    case 2:
                        return Types.RPool;
                    case 3:
                        return Types.VCenter;
                    case 4:
                        return Types.VM;
                    case 5:
                        return Types.Cluster;
                    case 6:
                        return Types.Datacenter;
                    case 7:
                        return Types.Folder;
                    case 8:
                        return Types.ComputeResource;
                    case 9:
                        return Types.Datastore;
                    case 10:
                        return Types.DatastoreFolder;
                    case 11:
                        return Types.VirtualApp;
                    case 12:
                        return Types.BVCategory;
                    case 13:
                        return Types.BVGroup;
                    case 14:
                        return Types.CVCategory;
                    case 15:
                        return Types.CVGroup;
                    case 32767:
                        return Types.Root;
                    default:
                        return Types.Unknown;
                }
            }
        }
        /// <summary>
        /// Raw bytes of the customData column. LoadSummary treats a null result as no summary at
        /// all.
        /// </summary>
        public byte[] CustomData
        {
            get
            {
                return Converter.ToByteArray(getFieldValue(EntityScheme.fn_customData));
            }
        }
        #endregion

        #region State
        /// <summary>
        /// Only 1 and 2 map to Ok and LicenseError. Every other stored value, 0 included whatever
        /// the Type, reads as Deleted. .Value throws if the column converts to null.
        /// </summary>
        public States State
        {
            get
            {
                int value = Converter.ToInt(getFieldValue(EntityScheme.fn_nodeState)).Value;
                switch(value)
                {
                    case 0:
                        switch(Type)
                        {
                            case Types.Host:
                            case Types.VCenter:
                                return States.Deleted;
                            case Types.RPool:
                            default:
                                return States.Deleted;
                        }
                    case 1:
                        return States.Ok;
                    case 2:
                        return States.LicenseError;
                    default:
                        return States.Deleted;
                }
            }
        }
        #endregion

        #region
        /// <summary>
        /// Unlike State and Type, a null column is handled here and reads as Unknown instead of
        /// throwing. Codes 0 to 2 map to named states, and any other code reads as Unknown.
        /// </summary>
        public PowerStates PowerState
        {
            get
            {
                int? state = Converter.ToInt(getFieldValue(EntityScheme.fn_powerState));
                if(!state.HasValue)
                    return PowerStates.Unknown;
                switch(state.Value)
                {
                    case 0:
                        return PowerStates.PoweredOff;
                    case 1:
                        return PowerStates.PoweredOn;
                    case 2:
                        return PowerStates.Suspended;
                    default:
                        return PowerStates.Unknown;
                }
            }
        }
        #endregion

        #region
        /// <summary>
        /// A null column or any code outside 1 to 6 reads as Unknown. Unknown is 0 in the enum, so
        /// a stored 0 also reads as Unknown.
        /// </summary>
        public ConnStates ConnState
        {
            get
            {
                int? state = Converter.ToInt(getFieldValue(EntityScheme.fn_connState));
                if(!state.HasValue)
                    return ConnStates.Unknown;
                switch(state.Value)
                {
                    case 1:
                        return ConnStates.Connected;
                    case 2:
                        return ConnStates.Disconnected;
                    case 3:
                        return ConnStates.NotResponding;
                    case 4:
                        return ConnStates.Inaccessible;
                    case 5:
                        return ConnStates.Invalid;
                    case 6:
                        return ConnStates.Orphaned;
                    default:
                        return ConnStates.Unknown;
                }
            }
        }
        #endregion

        #region Load Events by
        /// <summary>
        /// Non-recursive: events whose target node is this entity. Recursive on a node whose
        /// ParentID is 0: every event carrying this node's host ID. Recursive otherwise: this node
        /// plus all descendants, joined by OR. Results come back newest first from loadEvents.
        /// </summary>
        public IList<Event> LoadEvents(Boolean i_Recursive, Boolean i_UseTransaction)
        {
            ISqlFilter SqlFilter = null;

            if(i_Recursive)
            {
                // ParentID 0 switches to a single filter on the events' hostID column, so no
                // descendant walk or per-child queries run in that case.
                if(ParentID == 0)
                {
                    SqlFilter = new FieldFilter(EventScheme.fn_hostID, HostID);
                }
                else
                {
                    SqlFilter = new FieldFilter(EventScheme.fn_targetNodeID, ID);
                    // The descendant walk runs one query per visited node, and the filter grows by
                    // one OR clause per descendant. For node 10 with descendants 11 and 12, the
                    // filter becomes target 10, OR target 11, OR target 12, nested left to right.
                    IList<Entity> ChildList = LoadChilds(true, i_UseTransaction);
                    for(int i=0; i<ChildList.Count; i++)
                    {
                        SqlFilter = new OrFilter(SqlFilter, new FieldFilter(EventScheme.fn_targetNodeID, ChildList[i].ID));
                    }
                }
            }
            else
            {
                SqlFilter = new FieldFilter(EventScheme.fn_targetNodeID, ID);
            }
            return loadEvents(SqlFilter);
        }

        /// <summary>
        /// Builds the same node filter as the overload without a period, then ANDs in a condition
        /// that eventTime is greater than now minus the period. For a one-hour period queried at
        /// 12:00 UTC, only events after 11:00 UTC are kept.
        /// </summary>
        public IList<Event> LoadEvents(TimeSpan i_Period, Boolean i_Recursive, Boolean i_UseTransaction)
        {
            ISqlFilter SqlFilter = null;
            if(i_Recursive)
            {
                if(ParentID == 0)
                {
                    SqlFilter = new FieldFilter(EventScheme.fn_hostID, HostID);
                }
                else
                {
                    SqlFilter = new FieldFilter(EventScheme.fn_targetNodeID, ID);
                    IList<Entity> ChildList = LoadChilds(true, i_UseTransaction);
                    for(int i=0; i<ChildList.Count; i++)
                    {
                        SqlFilter = new OrFilter(SqlFilter, new FieldFilter(EventScheme.fn_targetNodeID, ChildList[i].ID));
                    }
                }
            }
            else
            {
                SqlFilter = new FieldFilter(EventScheme.fn_targetNodeID, ID);
            }

            // Computed in UTC so that ToFileTimeUtc converts it without a time-zone shift. A
            // period larger than the time elapsed since DateTime.MinValue throws
            // ArgumentOutOfRangeException.
            DateTime Time = DateTime.UtcNow-i_Period;

            Time.ToFileTimeUtc();

            // ToFileTimeUtc yields a count of 100-nanosecond intervals, so eventTime is compared
            // against that number. The comparison is strictly greater, so an event exactly at the
            // cutoff is excluded.
            SqlFilter = new AndFilter(SqlFilter, new FieldFilter(EventScheme.fn_eventTime, Time.ToFileTimeUtc(), FieldFilter.Comparation.Greater));

            return loadEvents(SqlFilter);
        }

        /// <summary>
        /// Every event query ends here, sorted by eventTime descending so the newest event comes
        /// first.
        /// </summary>
        protected IList<Event> loadEvents(ISqlFilter i_SqlFilter)
        {
            ISqlSorter Sorter = new FieldSorter(EventScheme.fn_eventTime, FieldSorter.Direction.Desc);

            return m_Database.EventTable.Load(i_SqlFilter, Sorter);
        }
        #endregion


        public long HostID
        {
            get
            {
                return Converter.ToInt64(getFieldValue(EntityScheme.fn_hostID)).Value;
            }
        }

        /// <summary>
        /// Looks up the host row keyed by this node's hostID. OpenPerfDataHighEnum uses it to build
        /// the performance-data scheme.
        /// </summary>
        public Host LoadHost()
        {
            IPrimaryKey PrimaryKey = Schemes.Host.CreatePrimaryKeyValue(HostID);

            return m_Database.HostTable.GetObject(PrimaryKey);
        }

        #region Devices
        public IList<Device> LoadDevices()
        {
            return LoadDevices(null);
        }

        /// <summary>
        /// Always restricts the result to devices whose machineID is this entity's ID. A caller's
        /// filter, when given, is ANDed with that condition. No sorter is passed, so the order is
        /// whatever the table load returns.
        /// </summary>
        internal IList<Device> LoadDevices(ISqlFilter i_Filter)
        {
            ISqlFilter Filter = new FieldFilter(DeviceScheme.fn_machineID, this.ID);
            if(i_Filter != null)
            {
                Filter = new AndFilter(i_Filter, Filter);
            }
            return m_Database.DeviceTable.Load(Filter, null);
        }
        #endregion

        #region Load Childs
        /// <summary>
        /// Only direct children: rows whose parentID is this entity's ID, with no sorter.
        /// </summary>
        public IList<Entity> LoadChilds()
        {
            ISqlFilter Filter = new FieldFilter(EntityScheme.fn_parentID, this.ID);
            return m_Database.EntityTable.Load(Filter, null);
        }

        /// <summary>
        /// Recursive mode collects every descendant into one flat list. Non-recursive mode returns
        /// only direct children, and i_UseTransaction is then ignored.
        /// </summary>
        public IList<Entity> LoadChilds(Boolean i_Recursive, Boolean i_UseTransaction)
        {
            if(i_Recursive)
            {
                IList<Entity> Buffer = new List<Entity>();
                // When requested, a transaction is opened on this connection around the walk. The
                // finally block rolls it back whether the walk succeeds or throws, so nothing done
                // under it is committed.
                Transaction Transaction = null;
                if(i_UseTransaction)
                {
                    Transaction = m_Connection.BeginTransaction();
                }
                try
                {
                    this.loadChildsRecursive(Buffer, this);
                }
                finally
                {
                    if(Transaction != null)
                        Transaction.Rollback();
                }
                return Buffer;
            }
            else
            {
                return LoadChilds();
            }
        }

        /// <summary>
        /// Adds each child before its own descendants, giving pre-order. If A has children B and C,
        /// and B has child D, the buffer receives B, D, C. The root itself is never added. The
        /// parentID links must form a tree, because a node that is its own ancestor makes this
        /// recursion never end.
        /// </summary>
        protected void loadChildsRecursive(IList<Entity> i_Buffer, Entity i_Root)
        {
            IList<Entity> Childs = i_Root.LoadChilds();
            foreach(Entity Child in Childs)
            {
                i_Buffer.Add(Child);
                loadChildsRecursive(i_Buffer, Child);
            }
        }
        #endregion

        internal long ParentID
        {
            get
            {
                return Converter.ToInt64(getFieldValue(EntityScheme.fn_parentID)).Value;
            }
        }

        /// <summary>
        /// Builds the same key from ParentID as GetParent, but resolves it with FindObject instead
        /// of GetObject.
        /// </summary>
        internal Entity TryGetParent()
        {
            IPrimaryKey PrimaryKey = Schemes.Entity.CreatePrimaryKeyValue(ParentID);

            return m_Database.EntityTable.FindObject(PrimaryKey);
        }

        internal Entity GetParent()
        {
            IPrimaryKey PrimaryKey = Schemes.Entity.CreatePrimaryKeyValue(ParentID);

            return m_Database.EntityTable.GetObject(PrimaryKey);
        }


        internal string StringNodeID
        {
            get
            {
                return Converter.ToString(getFieldValue(EntityScheme.fn_stringNodeID));
            }
        }


        /// <summary>
        /// Opens an enumeration of performance-data rows belonging to any of this entity's devices,
        /// returned through the out parameter. The table is built only on the first call, from
        /// LoadHost and the High scheme type.
        /// </summary>
        public void OpenPerfDataHighEnum(out ObjectEnum<PerfData> o_PerfData)
        {
            if(m_PerfDataHighTable == null)
            {
                m_PerfDataHighTable = new PerfDataTable(m_Connection, new PerfDataScheme(LoadHost(), PerfDataScheme.Types.High), m_Database);
            }

            ISqlFilter Filter = null;
            IList<Device> Childs = LoadDevices();
            // With no devices, the filter is on device ID -1 rather than null, so the enumeration
            // is still opened with a device condition.
            if(Childs.Count == 0)
            {
                Filter = new FieldFilter(PerfDataScheme.fn_deviceID, -1);
            }
            else
            {
                // Starts from the first device and folds in the rest. For devices 5, 7 and 9, the
                // filter on deviceID becomes 5, OR 7, OR 9, nested left to right.
                Filter = new FieldFilter(PerfDataScheme.fn_deviceID, Childs[0].ID);
                for(int i=1; i<Childs.Count; i++)
                {
                    Filter = new OrFilter(Filter, new FieldFilter(PerfDataScheme.fn_deviceID, Childs[i].ID));
                }
            }
            m_PerfDataHighTable.OpenEnum(Filter, null, out o_PerfData);
        }




        /// <summary>
        /// Returns i_Size Summary slots, each with an empty Name and Value. This lets the localize
        /// methods assign by index, and any slot left unmatched shows an empty string rather than
        /// null.
        /// </summary>
        private IList<Summary> createAndFillList(int i_Size)
        {
            IList<Summary> List = new List<Summary>(i_Size);
            for(int i=0; i<i_Size; i++)
            {
                List.Add(new Summary());
            }
            return List;
        }

        /// <summary>
        /// Produces a single Name slot filled from the about.fullName entry. Names are matched
        /// case-insensitively, and a later matching entry overwrites an earlier one.
        /// </summary>
        protected IList<Summary> localizeVCSummary(IList<Summary> i_List)
        {
            IList<Summary> L = createAndFillList(1);
            L[0].Name = "Name:";

            foreach(Summary Info in i_List)
            {
                // Each entry is handled inside its own try, so a value that throws skips only that
                // entry and leaves the other slots as filled so far.
                try
                {
                    if(String.Compare(Info.Name, "about.fullName", true) == 0)
                    {
                        L[0].Value = Info.Value;
                    }
                }
                catch
                {
                }
            }
            return L;
        }

        /// <summary>
        /// Maps known keys to six fixed slots by index. Unknown keys are ignored, and unmatched
        /// slots keep an empty value. The two enabled flags read Enabled only for a
        /// case-insensitive true, and Disabled for anything else.
        /// </summary>
        protected IList<Summary> localizeClusterSummary(IList<Summary> i_List)
        {
            IList<Summary> L = createAndFillList(6);
            L[0].Name = "VMware DRS:";
            L[1].Name = "VMware HA:";
            L[2].Name = "Total CPU Resources:";
            L[3].Name = "Total Memory:";
            L[4].Name = "Number of Hosts:";
            L[5].Name = "Total Processors:";

            foreach(Summary Info in i_List)
            {
                try
                {
                    if(String.Compare(Info.Name, "configuration.dasConfig.enabled", true) == 0)
                    {
                        if(String.Compare(Info.Value, "true", true) == 0)
                        {
                            L[1].Value = "Enabled";
                        }
                        else
                        {
                            L[1].Value = "Disabled";
                        }
                    }
                    else if(String.Compare(Info.Name, "configuration.drsConfig.enabled", true) == 0)
                    {
                        if(String.Compare(Info.Value, "true", true) == 0)
                        {
                            L[0].Value = "Enabled";
                        }
                        else
                        {
                            L[0].Value = "Disabled";
                        }
                    }
                    else if(String.Compare(Info.Name, "summary.totalCPU", true) == 0)
                    {
                        // An empty value leaves the slot empty instead of writing a bare unit.
                        if(!String.IsNullOrEmpty(Info.Value))
                        {
                            L[2].Value = String.Format("{0} MHz", Info.Value);
                        }
                    }
                    else if(String.Compare(Info.Name, "summary.totalMemory", true) == 0)
                    {
                        if(!String.IsNullOrEmpty(Info.Value))
                        {
                            // The value is treated as bytes and divided by 1024*1024 with integer
                            // division: 4294967296 becomes 4096 MB, while 1572864 becomes 1 MB
                            // because the half megabyte is dropped. A non-numeric value makes
                            // Convert.ToInt64 throw FormatException, which the empty catch
                            // swallows, leaving the slot empty.
                            Int64 Mem = Convert.ToInt64(Info.Value)/(1024*1024);
                            L[3].Value = String.Format("{0} MB", Mem);
                        }
                    }
                    else if(String.Compare(Info.Name, "summary.numHosts", true) == 0)
                    {
                        L[4].Value = Info.Value;
                    }
                    else if(String.Compare(Info.Name, "summary.numCpuCores", true) == 0)
                    {
                        L[5].Value = Info.Value;
                    }
                }
                catch
                {
                }
            }

            return L;
        }
        /// <summary>
        /// Nine fixed slots. Power state and tools status each translate three known values into
        /// display text and pass any other value through unchanged.
        /// </summary>
        protected IList<Summary> localizeVMSummary(IList<Summary> i_List)
        {
            IList<Summary> L = createAndFillList(9);
            L[0].Name = "Guest OS:";
            L[1].Name = "CPU:";
            L[2].Name = "Memory:";
            L[3].Name = "VMware Tools:";
            L[4].Name = "IP Address:";
            L[5].Name = "DNS Name:";
            L[6].Name = "State:";
            L[7].Name = "Host:";
            L[8].Name = "Notes:";
            // Fill default values for important Info
            L[3].Value = "Not Installed";

            foreach(Summary Info in i_List)
            {
                try
                {
                    if(String.Compare(Info.Name, "config.guestFullName", true) == 0)
                    {
                        L[0].Value = Info.Value;
                    }
                    else if(String.Compare(Info.Name, "guest.hostName", true) == 0)
                    {
                        L[5].Value = Info.Value;
                    }
                    else if(String.Compare(Info.Name, "guest.ipAddress", true) == 0)
                    {
                        L[4].Value = Info.Value;
                    }
                    else if(String.Compare(Info.Name, "summary.config.memorySizeMB", true) == 0)
                    {
                        // Memory and CPU count are formatted without an emptiness check, so an
                        // empty value still produces the unit alone, for example " MB".
                        L[2].Value = String.Format("{0} MB", Info.Value);
                    }
                    else if(String.Compare(Info.Name, "summary.config.numCPU", true) == 0)
                    {
                        L[1].Value = String.Format("{0} vCPU", Info.Value);
                    }
                    else if(String.Compare(Info.Name, "runtime.powerState", true) == 0)
                    {
                        if(String.Compare(Info.Value, "poweredOn", true) == 0)
                        {
                            L[6].Value = "Powered On";
                        }
                        else if(String.Compare(Info.Value, "poweredOff", true) == 0)
                        {
                            L[6].Value = "Powered Off";
                        }
                        else if(String.Compare(Info.Value, "suspended", true) == 0)
                        {
                            L[6].Value = "Suspended";
                        }
                        else
                        {
                            L[6].Value = Info.Value;
                        }
                    }
                    else if(String.Compare(Info.Name, "summary.guest.toolsStatus", true) == 0)
                    {
                        if(String.Compare(Info.Value, "toolsOk", true) == 0)
                        {
                            L[3].Value = "OK";
                        }
                        else if(String.Compare(Info.Value, "toolsNotInstalled", true) == 0)
                        {
                            L[3].Value = "Not Installed";
                        }
                        else if(String.Compare(Info.Value, "toolsNotRunning", true) == 0)
                        {
                            L[3].Value = "Not Running";
                        }
                        else
                        {
                            L[3].Value = Info.Value;
                        }
                    }

                    else if(String.Compare(Info.Name, "runtime.host.name", true) == 0)
                    {
                        L[7].Value = Info.Value;
                    }
                    else if(String.Compare(Info.Name, "summary.config.annotation", true) == 0)
                    {
                        L[8].Value = Info.Value;
                    }
                }
                catch
                {
                }

            }

            return L;
        }
        /// <summary>
        /// Twelve slots, with CPU in 0 to 5 and memory in 6 to 11 in the same layout. Share level
        /// and share count arrive as separate entries in any order, so they are buffered in locals
        /// and combined only after the loop.
        /// </summary>
        protected IList<Summary> localizeResPoolSummary(IList<Summary> i_List)
        {
            IList<Summary> L = createAndFillList(12);
            L[0].Name = "CPU Shares:";
            L[1].Name = "CPU Reservation:";
            L[2].Name = "CPU Type:";
            L[3].Name = "CPU Limit:";
            L[4].Name = "CPU Unreserved:";
            L[5].Name = "CPU Usage:";
            L[6].Name = "Memory Shares:";
            L[7].Name = "Memory Reservation:";
            L[8].Name = "Memory Type:";
            L[9].Name = "Memory Limit:";
            L[10].Name = "Memory Unreserved:";
            L[11].Name = "Memory Usage:";

            String CpuShares_Level = null;
            String CpuShares_Value = null;
            String MemoryShares_Level = null;
            String MemoryShares_Value = null;

            foreach(Summary Info in i_List)
            {
                try
                {
                    if(String.Compare(Info.Name, "config.cpuAllocation.reservation", true) == 0)
                    {
                        L[1].Value = String.Format("{0} MHz", Info.Value);
                    }
                    else if(String.Compare(Info.Name, "config.cpuAllocation.shares.level", true) == 0)
                    {
                        CpuShares_Level = Info.Value;
                    }
                    else if(String.Compare(Info.Name, "config.cpuAllocation.shares.shares", true) == 0)
                    {
                        CpuShares_Value = Info.Value;
                    }
                    else if(String.Compare(Info.Name, "summary.runtime.cpu.unreservedForPool", true) == 0)
                    {
                        L[4].Value = String.Format("{0} MHz", Info.Value);
                    }
                    else if(String.Compare(Info.Name, "summary.runtime.cpu.overallUsage", true) == 0)
                    {
                        L[5].Value = String.Format("{0} MHz", Info.Value);
                    }
                    else if(String.Compare(Info.Name, "config.cpuAllocation.limit", true) == 0)
                    {
                        // Only the exact string -1 means Unlimited. Any other value, an empty one
                        // included, is shown with MHz appended.
                        if(Info.Value == "-1")
                        {
                            L[3].Value = "Unlimited";
                        }
                        else
                        {
                            L[3].Value = String.Format("{0} MHz", Info.Value);
                        }
                    }
                    else if(String.Compare(Info.Name, "config.cpuAllocation.expandableReservation", true) == 0)
                    {
                        // This comparison is case-sensitive, unlike the name matching, so only
                        // lowercase true gives Expandable and True reads as Fixed.
                        if(String.Compare(Info.Value, "true") == 0)
                        {
                            L[2].Value = "Expandable";
                        }
                        else
                        {
                            L[2].Value = "Fixed";
                        }
                    }
                    else if(String.Compare(Info.Name, "config.memoryAllocation.reservation", true) == 0)
                    {
                        L[7].Value = String.Format("{0} MB", Info.Value);
                    }
                    else if(String.Compare(Info.Name, "config.memoryAllocation.shares.level", true) == 0)
                    {
                        MemoryShares_Level = Info.Value;
                    }
                    else if(String.Compare(Info.Name, "config.memoryAllocation.shares.shares", true) == 0)
                    {
                        MemoryShares_Value = Info.Value;
                    }
                    else if(String.Compare(Info.Name, "summary.runtime.memory.unreservedForPool", true) == 0)
                    {
                        if(!String.IsNullOrEmpty(Info.Value))
                        {
                            // Integer division by 1024*1024 turns the byte count into whole
                            // megabytes, the same way as the cluster memory slot.
                            Int64 Ufp = (Convert.ToInt64(Info.Value)/(1024*1024));
                            L[10].Value = String.Format("{0} MB", Ufp);
                        }
                    }
                    else if(String.Compare(Info.Name, "summary.runtime.memory.overallUsage", true) == 0)
                    {
                        if(!String.IsNullOrEmpty(Info.Value))
                        {
                            Int64 Ufp = (Convert.ToInt64(Info.Value)/(1024*1024));
                            L[11].Value = String.Format("{0} MB", Ufp);
                        }
                    }
                    else if(String.Compare(Info.Name, "config.memoryAllocation.limit", true) == 0)
                    {
                        if(Info.Value == "-1")
                        {
                            L[9].Value = "Unlimited";
                        }
                        else
                        {
                            L[9].Value = String.Format("{0} MB", Info.Value);
                        }
                    }
                    else if(String.Compare(Info.Name, "config.memoryAllocation.expandableReservation", true) == 0)
                    {
                        if(String.Compare(Info.Value, "true") == 0)
                        {
                            L[8].Value = "Expandable";
                        }
                        else
                        {
                            L[8].Value = "Fixed";
                        }
                    }
                }
                catch
                {
                }
            }
            // Both parts must be present and non-empty. For level normal with 1000 shares, the
            // slot reads normal (1000); if either part is missing, the slot stays empty.
            if(!String.IsNullOrEmpty(CpuShares_Level) && !String.IsNullOrEmpty(CpuShares_Value))
            {
                L[0].Value = String.Format("{0} ({1})", CpuShares_Level, CpuShares_Value);
            }
            if(!String.IsNullOrEmpty(MemoryShares_Level) && !String.IsNullOrEmpty(MemoryShares_Value))
            {
                L[6].Value = String.Format("{0} ({1})", MemoryShares_Level, MemoryShares_Value);
            }
            return L;
        }
        /// <summary>
        /// Twelve slots. Memory size is converted from bytes to whole MB, while CPU and memory
        /// usage are shown as given with MHz or MB added.
        /// </summary>
        protected IList<Summary> localizeHostSummary(IList<Summary> i_List)
        {
            IList<Summary> L = createAndFillList(12);
            L[0].Name = "Manufacturer:";
            L[1].Name = "Model:";
            L[2].Name = "Processors:";
            L[3].Name = "Processor Type:";
            L[4].Name = "Memory:";
            L[5].Name = "Number of Nics:";
            L[6].Name = "Number of HBAs:";
            L[7].Name = "State:";
            L[8].Name = "Maintenance Mode:";
            L[9].Name = "VMotion Enabled:";
            L[10].Name = "CPU Usage:";
            L[11].Name = "Memory Usage:";


            foreach(Summary Info in i_List)
            {
                try
                {
                    if(String.Compare(Info.Name, "summary.hardware.cpuModel", true) == 0)
                    {
                        L[3].Value = Info.Value;
                    }
                    else if(String.Compare(Info.Name, "summary.config.vmotionEnabled", true) == 0)
                    {
                        if(String.Compare(Info.Value, "true", true) == 0)
                        {
                            L[9].Value = "Yes";
                        }
                        else
                        {
                            L[9].Value = "No";
                        }
                    }
                    else if(String.Compare(Info.Name, "summary.hardware.memorySize", true) == 0)
                    {
                        if(!String.IsNullOrEmpty(Info.Value))
                        {
                            Int64 Mem = Convert.ToInt64(Info.Value)/(1024*1024);
                            L[4].Value = String.Format("{0} MB", Mem);
                        }
                    }
                    else if(String.Compare(Info.Name, "summary.hardware.numNics", true) == 0)
                    {
                        L[5].Value = Info.Value;
                    }
                    else if(String.Compare(Info.Name, "summary.hardware.vendor", true) == 0)
                    {
                        L[0].Value = Info.Value;
                    }
                    else if(String.Compare(Info.Name, "summary.hardware.model", true) == 0)
                    {
                        L[1].Value = Info.Value;
                    }
                    else if(String.Compare(Info.Name, "summary.runtime.connectionState", true) == 0)
                    {
                        L[7].Value = Info.Value;
                    }
                    else if(String.Compare(Info.Name, "summary.runtime.inMaintenanceMode", true) == 0)
                    {
                        if(String.Compare(Info.Value, "true", true) == 0)
                        {
                            L[8].Value = "Yes";
                        }
                        else
                        {
                            L[8].Value = "No";
                        }
                    }
                    else if(String.Compare(Info.Name, "summary.quickStats.overallCpuUsage", true) == 0)
                    {
                        if(!String.IsNullOrEmpty(Info.Value))
                        {
                            L[10].Value = String.Format("{0} MHz", Info.Value);
                        }
                    }
                    else if(String.Compare(Info.Name, "summary.quickStats.overallMemoryUsage", true) == 0)
                    {
                        Info.Name = "Memory Usage:";
                        if(!String.IsNullOrEmpty(Info.Value))
                        {
                            L[11].Value = String.Format("{0} MB", Info.Value);
                        }
                    }
                    else if(String.Compare(Info.Name, "summary.hardware.numHBAs", true) == 0)
                    {
                        L[6].Value = Info.Value;
                    }
                    else if(String.Compare(Info.Name, "summary.hardware.cpuMhz", true) == 0)
                    {
                        // The Processors slot combines core count and clock speed, whichever entry
                        // comes first. cpuMhz 2400 followed by numCpuCores 8 gives 2400 MHz, then
                        // 8 CPU x 2400 MHz, and the reverse order ends with the same text.
                        if(!String.IsNullOrEmpty(Info.Value))
                        {
                            String Freq = String.Format("{0} MHz", Info.Value);
                            if(String.IsNullOrEmpty(L[2].Value))
                            {
                                L[2].Value = Freq;
                            }
                            else
                            {
                                L[2].Value = String.Format("{0} x {1}", L[2].Value, Freq);
                            }
                        }
                    }
                    else if(String.Compare(Info.Name, "summary.hardware.numCpuCores", true) == 0)
                    {
                        if(!String.IsNullOrEmpty(Info.Value))
                        {
                            String Count = String.Format("{0} CPU", Info.Value);
                            if(String.IsNullOrEmpty(L[2].Value))
                            {
                                L[2].Value = Count;
                            }
                            else
                            {
                                // The core count goes in front here, so the combined text keeps
                                // the count-then-speed order in either arrival order.
                                L[2].Value = String.Format("{0} x {1}", Count, L[2].Value);
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            return L;
        }

        /// <summary>
        /// Dispatches on Type. Other types, Unknown included, get the raw pairs back unchanged. Any
        /// exception, such as Type throwing on a null nodeType, also falls back to the raw list.
        /// </summary>
        protected IList<Summary> localizeSummary(IList<Summary> i_List)
        {
            try
            {
                switch(Type)
                {
                    case Types.VCenter:
                        return localizeVCSummary(i_List);
                    case Types.Cluster:
                        return localizeClusterSummary(i_List);
                    case Types.Host:
                        return localizeHostSummary(i_List);
                    case Types.VM:
                        return localizeVMSummary(i_List);
                    case Types.RPool:
                        return localizeResPoolSummary(i_List);
                }
            }
            catch
            {
            }

            return i_List;
        }

        /// <summary>
        /// A mutable name/value pair. The parameterless constructor starts both parts at
        /// String.Empty, while the two-argument constructor stores whatever it is given, null
        /// included.
        /// </summary>
        public class Summary
        {
            protected String m_Name;
            protected String m_Value;

            internal Summary()
            {
                m_Name = String.Empty;
                m_Value = String.Empty;
            }

            internal Summary(String i_Name, String i_Value)
            {
                m_Name = i_Name;
                m_Value = i_Value;
            }


            public String Name
            {
                set
                {
                    m_Name = value;
                }
                get
                {
                    return m_Name;
                }
            }

            public String Value
            {
                set
                {
                    m_Value = value;
                }
                get
                {
                    return m_Value;
                }
            }
        }

        public enum States
        {
            Deleted = 0,
            Error = 0,
            Ok = 1,
            LicenseError = 2,
        }

        /// <summary>
        /// Unknown is -1 and comes only from PowerState's null or unrecognised cases, while 0 to 2
        /// equal the stored codes.
        /// </summary>
        public enum PowerStates
        {
            Unknown = -1,
            PoweredOff = 0,
            PoweredOn = 1,
            Suspended = 2,
        }

        /// <summary>
        /// The numbers equal the stored connState codes 1 to 6, and Unknown takes 0.
        /// </summary>
        public enum ConnStates
        {
            Unknown = 0,
            Connected = 1,
            Disconnected = 2,
            NotResponding = 3,
            Inaccessible = 4,
            Invalid = 5,
            Orphaned = 6,
        }

        /// <summary>
        /// Each named value equals the nodeType code the Type getter maps to it, and Unknown is -1.
        /// </summary>
        public enum Types
        {
            Host = 1,
            RPool = 2,
            VCenter = 3,
            VM = 4,
            Cluster = 5,
            Datacenter = 6,
            Folder = 7,
            ComputeResource = 8,
            Datastore = 9,
            DatastoreFolder = 10,
            VirtualApp = 11,
            BVCategory = 12,
            BVGroup = 13,
            CVCategory = 14,
            CVGroup = 15,
            Root = 32767,
            Unknown = -1,
        }

    }
}
