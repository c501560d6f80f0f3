/*
 * Gives the rest of the code one shared database Connection and a set of table objects built on
 * it. Each table property creates its object on first read and caches it in a field, so later
 * reads return the same instance. All of these objects are bound to the same Connection, and so
 * share its open count and its transaction stack. Connect and BeginTransaction each open the
 * connection one level and Disconnect closes one level, so these calls must be balanced before the
 * underlying SqlConnection closes. The CreateDatastore methods fetch a datastore's device lists
 * through DatastoreDeviceIds.
 */
using System.Data.SqlClient;

namespace MonitorWebAccess
{
	using db;
	
	public class Database
	{
		/// <summary>
		/// The Connection wrapper is built here but not opened; the first Connect or
		/// BeginTransaction opens it.
		/// </summary>
		public Database( string i_ConnectionString )
		{
			// The connection string is stored here and handed to the shared connection.
			m_ConnectionString = i_ConnectionString;
			m_Connection = new Connection(m_ConnectionString);
		}

		/// <summary>
		/// Opens are counted inside Connection, so each call needs a matching Disconnect. The same
		/// shared wrapper is returned every time.
		/// </summary>
		public Connection Connect()
		{
            m_Connection.Open();

			return m_Connection;
		}

		/// <summary>
		/// Lowers the open count by one; the SqlConnection is closed and disposed only when the
		/// count reaches zero.
		/// </summary>
		public void Disconnect()
		{
			m_Connection.Close();
		}

        /// <summary>
        /// Lazy creation: the first read builds the table and later reads reuse it. It holds
        /// m_Connection, so it sees the same open state and transactions as every other table here.
        /// </summary>
        public HostTable HostTable
		{
			get
			{
				if (m_HostTable == null)
				{
					m_HostTable = new HostTable(m_Connection);
				}

				return m_HostTable;
			}
		}

        /// <summary>
        /// The three event reports use the same EventReportTable class with different schemes, and
        /// each is cached in its own field.
        /// </summary>
        public Reports.EventReportTable SoapEventReport
		{
			get
			{
				if (m_SoapEventReport == null)
				{
                    m_SoapEventReport = new Reports.EventReportTable(m_Connection, Schemes.EventreportSoapEvent);
				}

				return m_SoapEventReport;
			}
		}

        public Reports.EventReportTable ManagementIPLostReport
        {
            get
            {
                if (m_ManagementIPLostReport == null)
                {
                    m_ManagementIPLostReport = new Reports.EventReportTable(m_Connection, Schemes.EventreportMgmtIpLost);
                }

                return m_ManagementIPLostReport;
            }
        }

        public Reports.EventReportTable DatastoreSpaceShortageReport
        {
            get
            {
                if (m_DatastoreSpaceShortageReport == null)
                {
                    m_DatastoreSpaceShortageReport = new Reports.EventReportTable(m_Connection, Schemes.EventreportDsSpaceShortage);
                }

                return m_DatastoreSpaceShortageReport;
            }
        }

        public Reports.PerfReportTable PerfReportTable
        {
            get
            {
                if (m_PerfReportTable == null)
                {
                    m_PerfReportTable = new Reports.PerfReportTable(m_Connection, Schemes.PerfReport);
                }

                return m_PerfReportTable;
            }
        }

        /// <summary>
        /// Unlike the other tables, this one is given the Database itself rather than the
        /// connection.
        /// </summary>
        public Reports.PerfReportReferenceTable PerfReportReferenceTable
        {
            get
            {
                if (m_PerfReportReferenceTable == null)
                {
                    m_PerfReportReferenceTable = new Reports.PerfReportReferenceTable(this);
                }

                return m_PerfReportReferenceTable;
            }
        }

		/// <summary>
		/// Plain TableBase is used for schemes that have no specialized table class.
		/// </summary>
		public TableBase StatCommon
		{
			get
			{
				if (m_StatCommon == null)
				{
                    m_StatCommon = new TableBase(m_Connection, Schemes.CommonStat);
				}

				return m_StatCommon;
			}
		}

		/// <summary>
		/// The Database is passed along with the connection so that the rows this table creates can
		/// reach other tables, as TriggeredAlarm.GetNode does.
		/// </summary>
		public TriggeredAlarmTable TriggeredAlarmTable
		{
			get
			{
				if (m_TriggeredAlarms == null)
				{
					m_TriggeredAlarms = new TriggeredAlarmTable(m_Connection, this);
				}

				return m_TriggeredAlarms;
			}
		}

		public TriggerTable TriggerTable
		{
			get
			{
				if (m_Triggers == null)
				{
					m_Triggers = new TriggerTable(m_Connection, this);
				}

				return m_Triggers;
			}
		}

		public EntityTable EntityTable
		{
			get
			{
				if (m_EntityTable == null)
				{
					m_EntityTable = new EntityTable(m_Connection, Schemes.Entity);
				}

				return m_EntityTable;
			}
		}

        public TableBase ClusterTable
		{
			get
			{
				if (m_ClusterTable == null)
				{
                    m_ClusterTable = new TableBase(m_Connection, Schemes.Cluster);
				}

				return m_ClusterTable;
			}
		}

        public TableBase ClusterGroupTable
        {
            get
            {
                if (m_ClusterGroupTable == null)
                {
                    m_ClusterGroupTable = new TableBase(m_Connection, Schemes.ClusterGroup);
                }

                return m_ClusterGroupTable;
            }
        }

        public TableBase ClusterGroupReferenceTable
        {
            get
            {
                if (m_ClusterGroupReferenceTable == null)
                {
                    m_ClusterGroupReferenceTable = new TableBase(m_Connection, Schemes.ClusterGroupReference);
                }

                return m_ClusterGroupReferenceTable;
            }
        }

        public TableBase PortGroupTable
        {
            get
            {
                if (m_PortGroupTable == null)
                {
                    m_PortGroupTable = new TableBase(m_Connection, Schemes.PortGroup);
                }

                return m_PortGroupTable;
            }
        }
        
        public TableBase PortGroupReferenceTable
        {
            get
            {
                if (m_PortGroupReferenceTable == null)
                {
                    m_PortGroupReferenceTable = new TableBase(m_Connection, Schemes.PortGroupReference);
                }

                return m_PortGroupReferenceTable;
            }
        }
        
        public TableBase DatastoreTable
        {
            get
            {
                if (m_DatastoreTable == null)
                {
                    m_DatastoreTable = new TableBase(m_Connection, Schemes.Datastore);
                }

                return m_DatastoreTable;
            }
        }
        
        public TableBase DatastoreReferenceTable
        {
            get
            {
                if (m_DatastoreReferenceTable == null)
                {
                    m_DatastoreReferenceTable = new TableBase(m_Connection, Schemes.DatastoreReference);
                }

                return m_DatastoreReferenceTable;
            }
        }

        public TableBase DatastoreDestinations
        {
            get
            {
                if (m_DatastoreDestinations == null)
                {
                    m_DatastoreDestinations = new TableBase(m_Connection, Schemes.DatastoreDestinations);
                }

                return m_DatastoreDestinations;
            }
        }

        public TableBase DatastoreHostReference
        {
            get
            {
                if (m_DatastoreHostReference == null)
                {
                    m_DatastoreHostReference = new TableBase(m_Connection, Schemes.DatastoreHostReference);
                }

                return m_DatastoreHostReference;
            }
        }

		public TableBase StatGenericObject
		{
			get
			{
				if (m_StatGenericObject == null)
				{
                    m_StatGenericObject = new TableBase(m_Connection, Schemes.StatGenericObject);
				}

				return m_StatGenericObject;
			}
		}

		public DeviceTable DeviceTable
		{
			get
			{
				if (m_DeviceTable == null)
				{
					m_DeviceTable = new DeviceTable(m_Connection);
				}

				return m_DeviceTable;
			}
		}

		public TableBase DeviceInterfaceTable
		{
			get
			{
				if (m_DeviceInterfaceTable == null)
				{
                    m_DeviceInterfaceTable = new TableBase(m_Connection, Schemes.DeviceInterface);
				}

				return m_DeviceInterfaceTable;
			}
		}

        public TableBase VmInPortGroup
        {
            get
            {
                if (m_VmInPortGroup == null)
                {
                    m_VmInPortGroup = new TableBase(m_Connection, Schemes.VmInPortGroup);
                }

                return m_VmInPortGroup;
            }
        }

		/// <summary>
		/// Passes false as the not-excluded-only flag to the VM stored procedure, then casts the
		/// returned device list.
		/// </summary>
		public Db1Table CreateDatastoreDevices( long i_DatastoreID )
		{
			return (Db1Table)DatastoreDeviceIds.LoadVM(this, i_DatastoreID, false);
		}

        /// <summary>
        /// Same as CreateDatastoreDevices, but passes true as the not-excluded-only flag.
        /// </summary>
        public Db1Table CreateDatastoreNotExcludedDevices(long i_DatastoreID)
        {
            return (Db1Table)DatastoreDeviceIds.LoadVM(this, i_DatastoreID, true);
        }

        /// <summary>
        /// Host variant: the device IDs come from the host stored procedure, with the flag set to
        /// false.
        /// </summary>
        public Db1Table CreateHostDatastoreDevices(long i_DatastoreID)
        {
            return (Db1Table)DatastoreDeviceIds.LoadHost(this, i_DatastoreID, false);
        }

        public Db1Table CreateHostDatastoreNotExcludedDevices(long i_DatastoreID)
        {
            return (Db1Table)DatastoreDeviceIds.LoadHost(this, i_DatastoreID, true);
        }


		/// <summary>
		/// Connect runs first so the SqlConnection is open before its BeginTransaction is called.
		/// This counts as one open level, so a Disconnect is still needed after the commit or
		/// rollback.
		/// </summary>
		public Transaction BeginTransaction()
		{
			return Connect().BeginTransaction();
		}

		/// <summary>
		/// Returns the wrapper without opening it.
		/// </summary>
		public Connection Connection { get { return m_Connection; } }

		private string m_ConnectionString = string.Empty;
		/// <summary>
		/// Created in the constructor from m_ConnectionString.
		/// </summary>
		private	Connection m_Connection;
        /// <summary>
        /// Each table field stays null until its property is first read.
        /// </summary>
        private HostTable m_HostTable = null;
        private Reports.EventReportTable m_SoapEventReport = null;
        private Reports.EventReportTable m_ManagementIPLostReport = null;
        private Reports.EventReportTable m_DatastoreSpaceShortageReport = null;
        private Reports.PerfReportTable m_PerfReportTable = null;
        private Reports.PerfReportReferenceTable m_PerfReportReferenceTable = null;
		private TableBase m_StatCommon = null;
		private TriggeredAlarmTable m_TriggeredAlarms = null;
		private TriggerTable m_Triggers = null;
		private EntityTable m_EntityTable = null;
		private TableBase m_VmInPortGroup = null;
		private TableBase m_ClusterTable = null;
		private TableBase m_ClusterGroupTable = null;
		private TableBase m_ClusterGroupReferenceTable = null;
		private TableBase m_PortGroupTable = null;
		private TableBase m_PortGroupReferenceTable = null;
		private TableBase m_DatastoreTable = null;
		private TableBase m_DatastoreReferenceTable = null;
		private TableBase m_DatastoreDestinations = null;
		private TableBase m_DatastoreHostReference = null;
		private TableBase m_StatGenericObject = null;
		private DeviceTable m_DeviceTable = null;
		private TableBase m_DeviceInterfaceTable = null;
    }
}
