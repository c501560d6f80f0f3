/*
 * Appends a single "field operator @parameter" test to a command's WHERE text, with the value
 * passed as a SqlParameter and the operator chosen from the Comparation enum.
 */
namespace MonitorWebAccess.db
{
  /// <summary>
  /// Simple unary filter
  /// </summary>
  public class FieldFilter : ISqlFilter
  {
    protected string m_FieldName;
    protected object m_FieldValue;
    /// <summary>
    /// Holds the SQL text of the operator, not the enum value; conversion happens once in the
    /// constructor.
    /// </summary>
    protected string m_Comparation;

    /// <summary>
    /// Comparation type
    /// </summary>
    public enum Comparation
    {
      Equal,
      NotEqual,
      Like,
      Greater,
      GreaterOrEqual,
      Less,
      LessOrEqual
    };

    /// <summary>
    /// Without a Comparation the test is equality.
    /// </summary>
    public FieldFilter(string i_FieldName, object i_FieldValue)
    {
      m_FieldName = i_FieldName;
      m_FieldValue = i_FieldValue;
      m_Comparation = "=";
    }

    public FieldFilter(string i_FieldName, object i_FieldValue,
      Comparation i_Comparation)
    {
      m_FieldName = i_FieldName;
      m_FieldValue = i_FieldValue;
      m_Comparation = comparationToString(i_Comparation);
    }

    /// <summary>
    /// An undefined enum value, such as one cast from an int, throws ArgumentException when the
    /// filter is constructed.
    /// </summary>
    protected string comparationToString(Comparation i_Comparation)
    {
      switch (i_Comparation)
      {
        case Comparation.Equal:
          return "=";

        case Comparation.Greater:
          return ">";

        case Comparation.GreaterOrEqual:
          return ">=";

        case Comparation.Less:
          return "<";

        case Comparation.LessOrEqual:
          return "<=";

        case Comparation.Like:
          return " like ";

        case Comparation.NotEqual:
          return "<>";

        default:
          throw new System.ArgumentException();
      } // switch
    }

    #region ISqlFilter Members

    void ISqlFilter.AppendToSqlCommand(
      System.Data.SqlClient.SqlCommand i_SqlCommand)
    {
      // A null value throws, so testing for SQL null needs NullFilter instead.
      if(m_FieldName == null || m_FieldValue == null)
      {
        throw new System.InvalidOperationException();
      }

      // The name derives from how many parameters the command already has: with two already added
      // this becomes @fltrParam2, so filters appended to the same command get distinct names.
      string paramName = System.String.Format("@fltrParam{0}",
        i_SqlCommand.Parameters.Count);

      System.Text.StringBuilder builder = new System.Text.StringBuilder();
      builder.Append(' ');
      builder.Append(m_FieldName);
      // No spaces go around the operator; "like" carries its own, giving e.g. " name like @fltrParam0 ".
      builder.Append(m_Comparation);
      builder.Append(paramName);
      builder.Append(' ');

      // Only the value goes in as a parameter; the field name and operator are placed into the
      // text as they are.
      i_SqlCommand.Parameters.Add(new System.Data.SqlClient.SqlParameter(paramName, m_FieldValue));
      i_SqlCommand.CommandText += builder.ToString();
    }

    public void AppendToSqlCommand(System.Data.SqlClient.SqlCommand i_SqlCommand)
    {
      ((ISqlFilter)this).AppendToSqlCommand(i_SqlCommand);
    }

    #endregion
  }
}
