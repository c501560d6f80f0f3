/*
 * Wraps one heartbeat row and exposes its hbTime column as a UTC DateTime; MaxUnavail is a public
 * 90-second span.
 */
using MonitorWebAccess.db;
using System;
using System.Data.SqlClient;

namespace MonitorWebAccess
{
  public class ServiceHeartbeat : ObjectBase
  {
    public static TimeSpan MaxUnavail = new TimeSpan(0, 0, 90);

    internal ServiceHeartbeat(SqlDataReader i_SqlReader, Connection i_Connection)
      : base(i_SqlReader, i_Connection, Schemes.ServiceHeartbeat)
    {
    }

    public DateTime Time
    {
      get
      {
        DateTime? time = Converter.ToDateTime(getFieldValue(ServiceHeartbeatScheme.fn_hbTime));
        // Throws InvalidOperationException if the converter returns null; the value is labelled
        // UTC without being converted.
        return DateTime.SpecifyKind(time.Value, DateTimeKind.Utc);
      }
    }
  }
}
