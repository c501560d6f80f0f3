/*
 * Wraps one row of the Devices table and gives access to that device's performance samples. Basic
 * properties read and write columns through the base row's field accessors, and GetNode resolves
 * the owning entity by NodeID through the database's entity table. Every sample query first goes
 * through createPerfFilter, which builds a time-range and counter-mask filter, then through
 * openPerfDataEnum, which adds the device ID filter and sorts by record time. Each sample
 * resolution (high, medium, low) has its own PerfDataTable, created on first use and kept in
 * m_PerfDataTables for the life of this object.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using MonitorWebAccess.db;

namespace MonitorWebAccess
{
    public class Device : ObjectBase
    {
        /// <summary>
        /// Database that owns this row; it is used to reach the entity table for GetNode and is
        /// handed to each PerfDataTable created here.
        /// </summary>
        protected Database m_Database;
        
        #region Constructor

        internal Device(SqlDataReader i_SqlReader, Connection i_Connection, Database i_Database) :
            base(i_SqlReader, i_Connection, Schemes.Device)
        {
            m_Database = i_Database;
        }
        #endregion

        #region Data Basic Properties

        /// <summary>
        /// The ID is taken as non-null: if the column holds NULL, calling .Value on the empty
        /// nullable throws InvalidOperationException.
        /// </summary>
        public long ID
        {
            get
            {
                long l_res = Converter.ToInt64(getFieldValue(DeviceScheme.fn_deviceID)).Value;
                return l_res;
            }
        }

        /// <summary>
        /// Stored in the machineID column; the setter only changes the in-memory row through
        /// setFieldValue.
        /// </summary>
        public long NodeID
        {
            get
            {
                long l_res = Converter.ToInt64(getFieldValue(DeviceScheme.fn_machineID)).Value;
                return l_res;
            }
            set
            {
                setFieldValue(DeviceScheme.fn_machineID, value);
            }
        }

        /// <summary>
        /// Looks up the entity whose key equals NodeID, so the node is read from the entity table
        /// on every call rather than cached.
        /// </summary>
        public Entity GetNode()
        {
            IPrimaryKey l_EntityPrimaryKey = Schemes.Entity.CreatePrimaryKeyValue(NodeID);
            Entity l_Entity = m_Database.EntityTable.GetObject(l_EntityPrimaryKey);
            return l_Entity;
        }

        /// <summary>
        /// Only copies the entity's ID into NodeID; the entity object itself is not kept.
        /// </summary>
        public void SetNode(Entity i_Node)
        {
            NodeID = i_Node.ID;
        }

        /// <summary>
        /// Numbered from 1, so a stored value of 0 or anything above 8 cannot match a named member
        /// other than Unknown.
        /// </summary>
        public enum Subsystems 
        { 
            Unknown = 0x01,
            CPU = 0x02, 
            Memory = 0x03, 
            Network = 0x04, 
            Disk = 0x05, 
            Swap = 0x06, 
            System = 0x07, 
            Overall = 0x08 
        }
        
        public Subsystems Subsystem
        {
            get
            {
                int l_res = Converter.ToInt(getFieldValue(DeviceScheme.fn_subsystem)).Value;
                // Maps the stored number case by case; any value outside 2 to 8, including 1, ends
                // up as Unknown.
                switch (l_res)
                {
                    case 0x02:
                        return Subsystems.CPU;
                    case 0x03:
                        return Subsystems.Memory;
                    case 0x04:
                        return Subsystems.Network;
                    case 0x05:
                        return Subsystems.Disk;
                    case 0x06:
                        return Subsystems.Swap;
                    case 0x07:
                        return Subsystems.System;
                    case 0x08:
                        return Subsystems.Overall;
                    default:
                        return Subsystems.Unknown;
                }
            }
            set
            {
                // Written as a short to match the SmallInt subsystem column.
                setFieldValue(DeviceScheme.fn_subsystem, (short)value);
            }
        }
        #endregion

        #region Subobjects

        /// <summary>
        /// Combines an optional time window with a required counter-mask test. For example, with
        /// only a start date given the result is (recordTime &gt;= start) AND maskTest; with
        /// neither date given it is just maskTest.
        /// </summary>
        protected ISqlFilter createPerfFilter(DateTime? i_StartDateUtc, DateTime? i_EndDateUtc, long i_Counter)
        {
            ISqlFilter l_Filter = null;
            ISqlFilter l_FromFilter = null;
            ISqlFilter l_ToFilter = null;
            // The counter mask is tested against each row's paramsMask with the HaveOneOfBits
            // method, so i_Counter can carry several counter bits at once.
            ISqlFilter l_CounterMaskFilter = new BitTestFilter(PerfDataScheme.fn_paramsMask, i_Counter, BitTestFilter.Method.HaveOneOfBits);
            if (i_StartDateUtc != null)
                l_FromFilter = PerfDataTable.CreateTimeFilter(i_StartDateUtc.Value, FieldFilter.Comparation.GreaterOrEqual);
            if (i_EndDateUtc != null)
                l_ToFilter = PerfDataTable.CreateTimeFilter(i_EndDateUtc.Value, FieldFilter.Comparation.LessOrEqual);
            // Both bounds are inclusive; when both exist they are joined first, so the mask test
            // is always the outer right-hand operand.
            if (l_FromFilter != null && l_ToFilter != null)
                l_Filter = new AndFilter(l_FromFilter, l_ToFilter);
            else
                if (l_FromFilter != null)
                    l_Filter = l_FromFilter;
                else 
                    if (l_ToFilter != null)
                        l_Filter = l_ToFilter;
            if (l_Filter != null)
                l_Filter = new AndFilter(l_Filter, l_CounterMaskFilter);
            else
                l_Filter = l_CounterMaskFilter;
            return l_Filter;
        }

        /// <summary>
        /// Each resolution-specific entry point differs only in the sample type it passes to
        /// openPerfDataEnum.
        /// </summary>
        public void OpenPerfDataHighEnum(
            DateTime? i_StartDateUtc, DateTime? i_EndDateUtc, long i_Counter,
            out ObjectEnum<PerfData> o_PerfData)
        {
            openPerfDataEnum(PerfDataScheme.Types.High, createPerfFilter(i_StartDateUtc, i_EndDateUtc, i_Counter),  out o_PerfData);
        }

        public void OpenPerfDataMedEnum(
            DateTime? i_StartDateUtc, DateTime? i_EndDateUtc, long i_Counter,
            out ObjectEnum<PerfData> o_PerfData)
        {
            openPerfDataEnum(PerfDataScheme.Types.Medium, createPerfFilter(i_StartDateUtc, i_EndDateUtc, i_Counter), out o_PerfData);
        }

        public void OpenPerfDataLowEnum(
            DateTime? i_StartDateUtc, DateTime? i_EndDateUtc, long i_Counter, out ObjectEnum<PerfData> o_PerfData)
        {
            openPerfDataEnum(PerfDataScheme.Types.Low, createPerfFilter(i_StartDateUtc, i_EndDateUtc, i_Counter), out o_PerfData);
        }

        public void OpenPerfDataEnum(PerfDataScheme.Types i_Type,
            DateTime? i_StartDateUtc, DateTime? i_EndDateUtc, long i_Counter, 
            out ObjectEnum<PerfData> o_PerfData)
        {
            openPerfDataEnum(i_Type, createPerfFilter(i_StartDateUtc, i_EndDateUtc, i_Counter), out o_PerfData);
        }

        /// <summary>
        /// Returns what the resolution's table reports as the earliest record time among this
        /// device's rows that also match i_Filter; a null filter means no filter beyond the device.
        /// </summary>
        public DateTime? GetMinPerfTimeUtc(PerfDataScheme.Types i_Type, ISqlFilter i_Filter)
        {
            PerfDataTable l_table = getPerfDataTable(i_Type);
            ISqlFilter l_SqlFilter = new FieldFilter(PerfDataScheme.fn_deviceID, ID);
            if (i_Filter != null)
                l_SqlFilter = new AndFilter(l_SqlFilter, i_Filter);
            return l_table.GetMinTime(l_SqlFilter);
        }

        /// <summary>
        /// Counterpart of GetMinPerfTimeUtc that asks the table for the latest record time under
        /// the same device and filter rules.
        /// </summary>
        public DateTime? GetMaxPerfTimeUtc(PerfDataScheme.Types i_Type, ISqlFilter i_Filter)
        {
            PerfDataTable l_table = getPerfDataTable(i_Type);
            ISqlFilter l_SqlFilter = new FieldFilter(PerfDataScheme.fn_deviceID, ID);
            if (i_Filter != null)
                l_SqlFilter = new AndFilter(l_SqlFilter, i_Filter);
            return l_table.GetMaxTime(l_SqlFilter);
        }

        /// <summary>
        /// Every enumeration is limited to this device by ID before the caller's filter is added,
        /// so a caller's filter can only narrow it further.
        /// </summary>
        protected void openPerfDataEnum(PerfDataScheme.Types i_Type,
            ISqlFilter i_SqlFilter,
            out ObjectEnum<PerfData> o_PerfData)
        {
            PerfDataTable l_table = getPerfDataTable(i_Type);
            ISqlFilter l_SqlFilter = new FieldFilter(PerfDataScheme.fn_deviceID, ID);
            if (i_SqlFilter != null)
                l_SqlFilter = new AndFilter(l_SqlFilter, i_SqlFilter);
            // Sorting by record time gives samples in time order for the enum.
            ISqlSorter l_Sorter = new FieldSorter(PerfDataScheme.fn_recordTime);
            l_table.OpenEnum(l_SqlFilter, l_Sorter, out o_PerfData);
        }

        public TimeSpan GetAverageHighStep(long i_Counter)
        { return GetAverageStep(PerfDataScheme.Types.High, i_Counter); }

        public TimeSpan GetAverageMedStep(long i_Counter)
        { return GetAverageStep(PerfDataScheme.Types.Medium, i_Counter); }

        public TimeSpan GetAverageLowStep(long i_Counter)
        { return GetAverageStep(PerfDataScheme.Types.Low, i_Counter); }

        /// <summary>
        /// Limits the rows to this device and to rows whose mask passes the HaveOneOfBits test for
        /// i_Counter, and leaves the step computation to the resolution's table; no time window is
        /// applied here.
        /// </summary>
        public TimeSpan GetAverageStep(PerfDataScheme.Types i_Type, long i_Counter)
        {
            ISqlFilter l_SqlFilter = new AndFilter(
                new FieldFilter(PerfDataScheme.fn_deviceID, ID),
                new BitTestFilter(PerfDataScheme.fn_paramsMask, i_Counter, BitTestFilter.Method.HaveOneOfBits));
            PerfDataTable l_table = getPerfDataTable(i_Type);
            return l_table.GetAverageStep(l_SqlFilter);
        }

        /// <summary>
        /// Returns the cached table for the resolution if there is one, otherwise builds it and
        /// stores it for later calls.
        /// </summary>
        protected PerfDataTable getPerfDataTable(PerfDataScheme.Types i_Type)
        {
            PerfDataTable l_Table;
            if (m_PerfDataTables.TryGetValue(i_Type, out l_Table))
                return l_Table;
            // Building a table needs the host, reached through GetNode and then LoadHost, so the
            // first call for each resolution reads from the database.
            l_Table = new PerfDataTable(m_Connection, new PerfDataScheme(GetNode().LoadHost(), i_Type), m_Database);
            m_PerfDataTables[i_Type] = l_Table;
            return l_Table;
        }

        /// <summary>
        /// Cache of per-resolution tables; it belongs to this Device instance and is never cleared.
        /// </summary>
        protected Dictionary<PerfDataScheme.Types, PerfDataTable> m_PerfDataTables = new Dictionary<PerfDataScheme.Types, PerfDataTable>();
        #endregion

        /// <summary>
        /// An empty string is returned when the name column is NULL, since Converter.ToString maps
        /// NULL and DBNull to string.Empty.
        /// </summary>
        public string Name
        {
            get
            {
                string l_res = Converter.ToString(getFieldValue(DeviceScheme.fn_deviceName));
                return l_res;
            }
            set
            {
                setFieldValue(DeviceScheme.fn_deviceName, value);
            }
        }
    }
}
