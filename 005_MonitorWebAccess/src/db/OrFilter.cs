/*
 * Joins two filters with SQL "or", wrapping both in parentheses so it can be combined with
 * AndFilter without changing precedence.
 */
using System;
using System.Data.SqlClient;

namespace MonitorWebAccess.db
{
  /// <summary>
  /// 'Or' binary serverside filter 
  /// </summary>
  public class OrFilter : ISqlFilter
  {
    protected ISqlFilter m_Filter1;
    protected ISqlFilter m_Filter2;

    /// <summary>
    /// Both sides must be non-null, otherwise ArgumentNullException.
    /// </summary>
    public OrFilter(ISqlFilter i_Filter1, ISqlFilter i_Filter2)
    {
      if (i_Filter1 == null || i_Filter2 == null)
      {
        throw new System.ArgumentNullException();
      }

      m_Filter1 = i_Filter1;
      m_Filter2 = i_Filter2;
    }

    #region ISqlFilter Members

    void ISqlFilter.AppendToSqlCommand(SqlCommand i_SqlCommand)
    {
      if (m_Filter1 == null || m_Filter2 == null)
      {
        throw new System.InvalidOperationException();
      }

      // Without the parentheses, "a or b" inside an AndFilter would bind as "x and a or b"; here
      // it becomes " ( a  or  b ) ".
      i_SqlCommand.CommandText += " (";
      m_Filter1.AppendToSqlCommand(i_SqlCommand);
      i_SqlCommand.CommandText += " or ";
      m_Filter2.AppendToSqlCommand(i_SqlCommand);
      i_SqlCommand.CommandText += ") ";
    }

    public void AppendToSqlCommand(SqlCommand i_SqlCommand)
    {
      ((ISqlFilter)this).AppendToSqlCommand(i_SqlCommand);
    }

    #endregion
  }
}
