/*
 * Joins two filters with SQL "and", wrapping both in one pair of parentheses so the result can be
 * nested inside other filters without losing precedence.
 */
using System;
using System.Data.SqlClient;

namespace MonitorWebAccess.db
{
  /// <summary>
  /// 'And' binary filter
  /// </summary>
  public class AndFilter : ISqlFilter
  {
    protected ISqlFilter m_Filter1;
    protected ISqlFilter m_Filter2;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="i_Filter1">First filter</param>
    /// <param name="i_Filter2">Second filter</param>
    public AndFilter(ISqlFilter i_Filter1, ISqlFilter i_Filter2)
    {
      // Null sides are rejected when the filter is built rather than when SQL is generated.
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
      // The fields are protected and can be reassigned by a subclass, so they are checked again
      // here.
      if (m_Filter1 == null || m_Filter2 == null)
      {
        throw new System.InvalidOperationException();
      }

      // Each side appends its own text and parameters in turn; two FieldFilters give " (
      // a=@fltrParam0  and  b=@fltrParam1 ) ".
      i_SqlCommand.CommandText += " (";
      m_Filter1.AppendToSqlCommand(i_SqlCommand);
      i_SqlCommand.CommandText += " and ";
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
