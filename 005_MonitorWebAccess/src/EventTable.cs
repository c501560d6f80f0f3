/*
 * Table over the Event scheme: each reader row becomes an Event holding the shared connection and
 * the owning Database.
 */
using System.Data.SqlClient;

namespace MonitorWebAccess
{
public class EventTable : db.Table<Event>
{
	internal EventTable(db.Connection i_Connection, Database i_Database)
		: base(i_Connection, Schemes.Event)
	{ m_Database = i_Database; }

	override protected Event createObject(SqlDataReader i_SqlReader)
	{ return new Event(i_SqlReader, m_Connection, m_Database); }
	
	protected Database m_Database;
}
}
