/*
 * Combines two sorters by appending the first, a comma, then the second; nesting these gives more
 * sort keys. Example: a asc and b desc produce " a asc , b desc ".
 */
using System.Data.SqlClient;

namespace MonitorWebAccess.db
{
	public class MultiFieldSorter : ISqlSorter
	{
		protected ISqlSorter	m_SqlSorter1;
		protected ISqlSorter	m_SqlSorter2;

		public MultiFieldSorter(ISqlSorter i_SqlSorter1, ISqlSorter i_SqlSorter2)
		{
			m_SqlSorter1 = i_SqlSorter1;
			m_SqlSorter2 = i_SqlSorter2;
		}

		void ISqlSorter.AppendToSqlCommand(SqlCommand i_SqlCommand)
		{
			m_SqlSorter1.AppendToSqlCommand(i_SqlCommand);
			i_SqlCommand.CommandText += ',';
			m_SqlSorter2.AppendToSqlCommand(i_SqlCommand);
		}

		public void AppendToSqlCommand(SqlCommand i_SqlCommand)
		{
			((ISqlSorter)this).AppendToSqlCommand(i_SqlCommand);
		}
	}
}
