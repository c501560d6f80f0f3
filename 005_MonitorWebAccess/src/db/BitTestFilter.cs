using System;
using System.Text;
using System.Data.SqlClient;

namespace MonitorWebAccess.db
{
  /// <summary>
  /// Generator of where statements with bit operations 
  /// Can be used for for statuses with special bit
  /// <code>where status &amp;2&lt;&gt;0 </code>
  /// </summary>
  public class BitTestFilter : ISqlFilter
  {
    /// <summary>
    /// Test method
    /// </summary>
    public enum Method
    {
      /// <summary>
      /// At least one of bits is set
      /// f&amp;i&lt;&gt;0
      /// </summary>
      HaveOneOfBits,
    };

    protected string m_FieldName;
    protected long m_Value;
    protected Method m_Method;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="i_FieldName">Name of field where operation</param>
    /// <param name="i_Value">Integer bits mask</param>
    /// <param name="i_Method">Test method</param>
    public BitTestFilter(string i_FieldName, long i_Value, Method i_Method)
    {
      m_FieldName = i_FieldName;
      m_Value = i_Value;
      m_Method = i_Method;
    }

    protected void completeCommand(SqlCommand i_SqlCommand)
    {
      // Named from the parameter count, as in FieldFilter, so the mask does not collide with other
      // filters' parameters.
      string paramName = String.Format("@fltrParam{0}",
        i_SqlCommand.Parameters.Count);

      i_SqlCommand.Parameters.Add(new SqlParameter(paramName, m_Value));
      System.Text.StringBuilder builder = new System.Text.StringBuilder();
      // An unknown method appends nothing, leaving only the field name after it with the mask
      // parameter still added.
      switch (m_Method)
      {
        // Emits "&@fltrParamN<>0", which is true when the field shares at least one set bit with
        // the mask; a mask of 0 never matches.
        case Method.HaveOneOfBits:
          builder.Append('&');
          builder.Append(paramName);
          builder.Append("<>0 ");
          break;
        default:
          break;
      }
      i_SqlCommand.CommandText += builder.ToString();
    }

    #region ISqlFilter Members

    void ISqlFilter.AppendToSqlCommand(SqlCommand i_SqlCommand)
    {
      // The field name must be appended before completeCommand, which adds the operator and the
      // mask parameter after it.
      System.Text.StringBuilder builder = new System.Text.StringBuilder();
      builder.Append(' ');
      builder.Append(m_FieldName);
      i_SqlCommand.CommandText += builder.ToString();
      completeCommand(i_SqlCommand);
    }

    public void AppendToSqlCommand(SqlCommand i_SqlCommand)
    {
      ((ISqlFilter)this).AppendToSqlCommand(i_SqlCommand);
    }

    #endregion
  }
}
