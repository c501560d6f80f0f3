/*
 * Copies the reader's current row into a dictionary keyed by column name when constructed, so the
 * values stay readable after the reader moves on.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

namespace MonitorWebAccess.db
{
	public abstract class ReadOnlyObjectBase
	{
		protected Connection m_Connection;
		private Dictionary<string, object> m_Fields = new Dictionary<string, object>(
			new PStringNoCaseComparer() );

		protected ReadOnlyObjectBase(Connection i_Connection, SqlDataReader i_Reader)
		{
			m_Connection = i_Connection;

			for (int i = 0; i < i_Reader.FieldCount; ++i)
			{
				// A repeated column name keeps the later value, and database nulls are stored as
				// DBNull.Value.
				m_Fields[i_Reader.GetName(i)] = i_Reader.GetValue(i);
			}
		}
		
		protected object getFieldValue(string i_FieldName)
		{
			// An unknown name throws KeyNotFoundException.
			return m_Fields[i_FieldName];
		}

	}


}
