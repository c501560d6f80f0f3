/*
 * Appends one sort term, the field name and then its direction, with spaces around it, to a
 * command's text. Example: a "triggeredTime" sorter with Direction.Desc appends " triggeredTime
 * desc ". Any Direction value other than Asc or Desc falls back to asc.
 */
using System.Text;
using System.Data.SqlClient;

namespace MonitorWebAccess.db
{
	public class FieldSorter : ISqlSorter
	{
		public enum Direction { Asc, Desc }

		protected string m_FieldName;
		protected Direction m_Direction;

		public FieldSorter(string i_FieldName)
		{
			m_FieldName = i_FieldName;
			m_Direction = Direction.Asc;
		}

		public FieldSorter(string i_FieldName, Direction i_Direction)
		{
			m_FieldName = i_FieldName;
			m_Direction = i_Direction;
		}

		void ISqlSorter.AppendToSqlCommand(SqlCommand i_SqlCommand)
		{
			StringBuilder result = new StringBuilder();

			result.Append(' ');
			result.Append(m_FieldName);
			result.Append(@" ");
			result.Append(directionToString(m_Direction));
			result.Append(' ');

			i_SqlCommand.CommandText += result.ToString();
		}

		/// <summary>
		/// A public wrapper, so callers can use the sorter without casting to ISqlSorter.
		/// </summary>
		public void AppendToSqlCommand(SqlCommand i_SqlCommand)
		{
			((ISqlSorter)this).AppendToSqlCommand(i_SqlCommand);
		}

		protected string directionToString(Direction i_Direction)
		{
			switch (i_Direction)
			{
				case Direction.Asc:
					return "asc";
				case Direction.Desc:
					return "desc";
				default:
					return directionToString(Direction.Asc);
			}
		}
	}
}
