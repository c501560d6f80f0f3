/*
 * Alarm table over the Alarm scheme: createObject turns each reader row into an Alarm that shares
 * this table's connection and the Database given to the constructor.
 */
using MonitorWebAccess.db;
using System.Data.SqlClient;

namespace MonitorWebAccess 
{	
	public class AlarmTable : Table<Alarm>
	{
		          protected Database m_Database;

        internal AlarmTable(Connection i_Connection, Database i_Database)
            : base(i_Connection, Schemes.Alarm)
        {
            m_Database = i_Database;
        }

        protected override Alarm createObject(SqlDataReader i_SqlReader)
        {
            return new Alarm(i_SqlReader, m_Connection, m_Database);
        }
	}
}
