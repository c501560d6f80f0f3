/*
 * Table over the Action scheme: createObject turns each reader row into an Action that keeps the
 * shared connection and the owning Database.
 */
using System;
using System.Data.SqlClient;

namespace MonitorWebAccess
{
public class ActionTable : db.Table<Action>
{
	internal ActionTable(db.Connection i_Connection, Database i_Database)
		: base(i_Connection, Schemes.Action)
	{ m_Database = i_Database; }

	override protected Action createObject(SqlDataReader i_SqlReader)
	{ return new Action(i_SqlReader, m_Connection, m_Database); }
	
	protected Database m_Database;
}
}
