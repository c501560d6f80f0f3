/*
 * Appends an "is null" or "is not null" test on one field to a command's WHERE text; it adds no
 * parameter.
 */
using System;
using System.Text;
using System.Data.SqlClient;

namespace MonitorWebAccess.db
{
  /// <summary>
  /// Check for null values in data row
  /// </summary>
  public class NullFilter : ISqlFilter
  {
    public enum Condition
    {
      IsNull,
      IsNotNull
    };
    
    protected string m_FieldName;
    protected Condition m_Condition;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="i_FieldName">Name of field</param>
    /// <param name="i_Condition">Condition to check </param>
    public NullFilter(string i_FieldName, Condition i_Condition)
    {
      m_FieldName = i_FieldName;
      m_Condition = i_Condition;
    }

    /// <summary>
    /// An undefined Condition value throws ArgumentException, and since this runs only when SQL is
    /// generated, a bad value passes the constructor unnoticed.
    /// </summary>
    protected string conditionToString(Condition i_Condition)
    {
      switch (i_Condition)
      {
        case Condition.IsNull:
          return "is null";

        case Condition.IsNotNull:
          return "is not null";

        default:
          throw new System.ArgumentException();
      } // switch
    }

    #region ISqlFilter Members

    /// <summary>
    /// Nothing is added to Parameters, so the count that later FieldFilters use to name parameters
    /// is unchanged; the field name itself is not checked for null here.
    /// </summary>
    void ISqlFilter.AppendToSqlCommand(SqlCommand i_SqlCommand)
    {
      System.Text.StringBuilder builder = new System.Text.StringBuilder();
      builder.Append(' ');
      builder.Append(m_FieldName);
      builder.Append(" ");
      builder.Append(conditionToString(m_Condition));
      builder.Append(' ');
      i_SqlCommand.CommandText += builder.ToString();
    }

    public void AppendToSqlCommand(SqlCommand i_SqlCommand)
    {
      ((ISqlFilter)this).AppendToSqlCommand(i_SqlCommand);
    }

    #endregion
  }
}
