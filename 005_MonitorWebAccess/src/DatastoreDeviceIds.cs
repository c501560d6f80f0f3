/*
 * Finds the devices tied to a datastore in two steps: a stored procedure returns the matching
 * device IDs, then one DeviceTable load fetches those devices. Query sets up the command through a
 * CommandVMInit or CommandHostInit object and turns each returned row into a Result that exposes
 * only its deviceID. LoadVM and LoadHost differ only in which initializer they use.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;


namespace MonitorWebAccess
{
	using db;

	internal class DatastoreDeviceIds
	{
		/// <summary>
		/// Example: the procedure returns IDs 5, 7 and 9; the filter becomes ((deviceID=5 OR
		/// deviceID=7) OR deviceID=9), and DeviceTable.Load runs once with it.
		/// </summary>
		public static IList<Device> LoadVM( Database i_Database,
								 long	i_DatastoreID,
                                 bool   i_NotExcludedOnly )
		{
            Query query = new Query(i_Database.Connection);
			IList<Result> devices = query.LoadVM( i_DatastoreID, i_NotExcludedOnly);

			// With no IDs, an empty list is returned before any filter is built, because the chain
			// below starts from devices[0].
			if (devices.Count == 0)
			{
				return new List<Device>();
			}

			// Each further ID is ORed onto the filter built so far, so the filter nests to the
			// left and gains one term per ID.
			ISqlFilter filter = new FieldFilter(DeviceScheme.fn_deviceID, devices[0].DeviceID);
			for (int i = 1; i < devices.Count; ++i )
			{
				filter = new OrFilter(filter,
					new FieldFilter(DeviceScheme.fn_deviceID, devices[i].DeviceID));
			}

			return i_Database.DeviceTable.Load( filter, null );
		}

        /// <summary>
        /// Same steps as LoadVM, but the ID list comes from the host stored procedure.
        /// </summary>
        public static IList<Device> LoadHost(Database i_Database,
                                 long i_DatastoreID,
                                 bool i_NotExcludedOnly)
        {
            Query query = new Query(i_Database.Connection);
            IList<Result> devices = query.LoadHost(i_DatastoreID, i_NotExcludedOnly);

            if (devices.Count == 0)
            {
                return new List<Device>();
            }

            ISqlFilter filter = new FieldFilter(DeviceScheme.fn_deviceID, devices[0].DeviceID);
            for (int i = 1; i < devices.Count; ++i)
            {
                filter = new OrFilter(filter,
                    new FieldFilter(DeviceScheme.fn_deviceID, devices[i].DeviceID));
            }

            return i_Database.DeviceTable.Load(filter, null);
        }

		protected class Result : ReadOnlyObjectBase
		{
			public Result(Connection i_Connection, SqlDataReader i_Reader) :
				base(i_Connection, i_Reader) { }
			
			/// <summary>
			/// Value throws if the converter yields no value, so a row with a null deviceID fails
			/// here.
			/// </summary>
			public long DeviceID
			{
                get { return Converter.ToInt64(getFieldValue("deviceID")).Value; }
			}
		}

		protected class Query : QueryBase<Result>
		{
			public Query(Connection i_Connection) :
				base(i_Connection) { }

			/// <summary>
			/// Builds one Result from the reader's current row, copying all of its columns.
			/// </summary>
			protected override Result createObject(SqlDataReader i_SqlReader)
			{
				return new Result(m_Connection, i_SqlReader);
			}

            public IList<Result> LoadVM( long i_DatastoreId, bool i_NotExcludedOnly)
			{
                CommandVMInit prepare = new CommandVMInit(i_DatastoreId, i_NotExcludedOnly);
				return execute(prepare);
			}

            public IList<Result> LoadHost(long i_DatastoreId, bool i_NotExcludedOnly)
            {
                CommandHostInit prepare = new CommandHostInit(i_DatastoreId, i_NotExcludedOnly);
                return execute(prepare);
            }


			protected class CommandVMInit : ISqlCommandInitializer
            {
                protected long m_ID;
                protected bool m_NotExcludedOnly;

                public CommandVMInit(long i_ID, bool i_NotExcludedOnly)
                {
					m_ID = i_ID;
                    m_NotExcludedOnly = i_NotExcludedOnly;
				}

				/// <summary>
				/// The parameter names must match those the stored procedure declares; the boolean
				/// is passed through unchanged.
				/// </summary>
				public void InitCommand(SqlCommand i_SqlCommand)
				{
					i_SqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    i_SqlCommand.CommandText = "sp_getdatastorevmwithdev";
					i_SqlCommand.Parameters.Add(new SqlParameter("@i_DatastoreID", m_ID));
                    i_SqlCommand.Parameters.Add(new SqlParameter("@i_NotExcludedOnly", m_NotExcludedOnly));
				}
			}

            protected class CommandHostInit : ISqlCommandInitializer
            {
                protected long m_ID;
                protected bool m_NotExcludedOnly;

                public CommandHostInit(long i_ID, bool i_NotExcludedOnly)
                {
                    m_ID = i_ID;
                    m_NotExcludedOnly = i_NotExcludedOnly;
                }

                public void InitCommand(SqlCommand i_SqlCommand)
                {
                    i_SqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    i_SqlCommand.CommandText = "sp_getdatastorehostwithdev";
                    i_SqlCommand.Parameters.Add(new SqlParameter("@i_DatastoreID", m_ID));
                    i_SqlCommand.Parameters.Add(new SqlParameter("@i_NotExcludedOnly", m_NotExcludedOnly));
                }
            }
		}
	}
}
