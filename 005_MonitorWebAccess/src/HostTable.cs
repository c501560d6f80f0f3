/*
 * Table over the Host scheme: each reader row becomes a Host holding the shared connection and the
 * owning Database.
 */
using System.Data.SqlClient;

namespace MonitorWebAccess
{
public class HostTable : db.Table<Host>
{
	internal HostTable(db.Connection i_Connection, Database i_Database)
		: base(i_Connection, Schemes.Host)
	{ m_Database = i_Database; }

	override protected Host createObject(SqlDataReader i_SqlReader)
	{ return new Host(i_SqlReader, m_Connection, m_Database); }
	
	protected Database m_Database;
}
}
