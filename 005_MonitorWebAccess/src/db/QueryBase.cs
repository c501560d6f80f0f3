/*
 * Generic base for queries that turn SQL rows into objects. Callers pass an ISqlCommandInitializer
 * that writes the command text and parameters. The base opens the connection, runs the command,
 * and hands each row to the subclass's createObject. execute collects every row into a list and
 * executeScalar returns a single value; openEnumerator instead passes the same delegate,
 * initializer and connection to an ObjectEnum.
 */
using System.Collections.Generic;
using System.Data.SqlClient;

namespace MonitorWebAccess.db
{
	public abstract class QueryBase<_obj_t>
	{
		public interface ISqlCommandInitializer
		{
			void InitCommand(SqlCommand i_SqlCommand);
		}

		protected Connection m_Connection;

		// Called when it is the time to create new object.
		// Must return object created from data that is reachable through i_SqlReader.
		protected abstract _obj_t createObject(SqlDataReader i_SqlReader);

		protected QueryBase(Connection i_Connection)
		{
			m_Connection = i_Connection;
		}

		protected void openEnumerator(ISqlCommandInitializer i_SqlCommandInitializer, out ObjectEnum<_obj_t> o_Enumerator)
		{
			o_Enumerator = new ObjectEnum<_obj_t>(createObject, i_SqlCommandInitializer, m_Connection);
			try
			{
				o_Enumerator.Open();
			}
			catch
			{
				// The out variable is the caller's own, so on a failed Open the caller is left
				// holding null rather than an unopened enumerator.
				o_Enumerator = null;
				throw;
			}
		}

		protected object executeScalar(ISqlCommandInitializer i_SqlCommandInitializer)
		{
			m_Connection.Open();

			try
			{
				using (SqlCommand sqlCommand = m_Connection.CreateCommand())
				{
					i_SqlCommandInitializer.InitCommand(sqlCommand);
					// Returns the first column of the first row; the finally block closes the
					// connection whether this returns or throws.
					return sqlCommand.ExecuteScalar();
				}
			}
			finally
			{
				finalizeSqlOperation(null);
			}
		}

		protected IList<_obj_t> execute(ISqlCommandInitializer i_SqlCommandInitializer)
		{
			SqlDataReader l_SqlDataReader = null;
			IList<_obj_t>     l_List       = new List<_obj_t>();

			m_Connection.Open();
			try
			{
				using (SqlCommand sqlCommand = m_Connection.CreateCommand())
				{
					i_SqlCommandInitializer.InitCommand(sqlCommand);

					l_SqlDataReader = sqlCommand.ExecuteReader();
					// Every object is built while the reader is still open; once
					// finalizeSqlOperation runs, only the list remains usable.
					while (l_SqlDataReader.Read())
						l_List.Add(createObject(l_SqlDataReader));
				}
			}
			finally
			{
				finalizeSqlOperation(l_SqlDataReader);
			}

			return l_List;
		}

		private void finalizeSqlOperation(SqlDataReader i_SqlReader)
		{
			if (m_Connection != null)
				m_Connection.Close();
			if (i_SqlReader != null)
				i_SqlReader.Close();
		}
	}
}
