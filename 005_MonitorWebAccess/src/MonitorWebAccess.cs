/*
 * Builds a connection string from a server name and a database name using Windows integrated
 * authentication (SSPI), and wraps a Database created from it. Host and entity tables,
 * transactions and a performance report writer are passed through to that Database. Disposing
 * performs one Disconnect.
 */
using System;
using System.Data.SqlClient;

namespace MonitorWebAccess
{
	public class MonitorWebAccess : IDisposable
	{
		protected Database m_Database;

		protected string m_DatabaseHost;
		protected string m_DatabaseName;

		public MonitorWebAccess(String i_DatabaseHost, String i_DatabaseName)
		{
		    m_DatabaseHost = i_DatabaseHost;
		    m_DatabaseName = i_DatabaseName;
			m_Database = new Database(string.Format("Data Source={0};Initial Catalog={1};Integrated Security='SSPI'", i_DatabaseHost, i_DatabaseName));
		}

		void IDisposable.Dispose()
		{
			// This closes only one open level, so it balances just one earlier Connect or
			// BeginTransaction.
			Disconnect();
		}

		public void Disconnect()
		{
			m_Database.Disconnect();
		}

		public HostTable Hosts
		{
			get { return m_Database.HostTable; }
		}

		public EntityTable EntityTable
		{
			get { return m_Database.EntityTable; }
		}

		public db.Transaction BeginTransaction()
		{
			return m_Database.BeginTransaction();
		}

        public Performance.ReportWritter CreatePerformanceWritter()
        {
            return new Performance.ReportWritter(m_Database, m_DatabaseHost, m_DatabaseName);
        }

		public Database Database
		{
			get	{ return m_Database; }
		}
	} // class MonitorWebAccess
} // namespace MonitorWebAccess
