/*
 * Two table classes whose only addition to db.Table is a createObject override. Each keeps the
 * Database it was built with and hands it to every row object it creates, so those rows can reach
 * other tables.
 */
using MonitorWebAccess.db;
using System.Data.SqlClient;

namespace MonitorWebAccess
{
	public class TriggeredAlarmTable : db.Table<TriggeredAlarm>
	{
		protected Database m_Database;

		internal TriggeredAlarmTable(Connection i_Connection, Database i_Database)
			: base(i_Connection, Schemes.TriggeredAlarm)
		{
			m_Database = i_Database;
		}

		protected override TriggeredAlarm createObject(SqlDataReader i_SqlReader)
		{
			return new TriggeredAlarm(i_SqlReader, m_Connection, m_Database);
		}
	}

	public class TriggerTable : db.Table<Trigger>
	{
		protected Database m_Database;

		internal TriggerTable(Connection i_Connection, Database i_Database)
			: base(i_Connection, Schemes.Trigger)
		{
			m_Database = i_Database;
		}

		protected override Trigger createObject(SqlDataReader i_SqlReader)
		{
			return new Trigger(i_SqlReader, m_Connection, m_Database);
		}
	}
}
