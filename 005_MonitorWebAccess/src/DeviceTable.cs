/*
 * Table of Device rows over Schemes.Device; createObject builds each Device from the current
 * reader row, handing it the connection and the Database kept from the constructor.
 */
using MonitorWebAccess.db;
using System.Data.SqlClient;

namespace MonitorWebAccess
{
  public class DeviceTable : Table<Device>
  {
    protected Database m_Database;

    internal DeviceTable(Connection i_Connection, Database i_Database)
      : base(i_Connection, Schemes.Device)
    {
      m_Database = i_Database;
    }

    protected override Device createObject(SqlDataReader i_SqlReader)
    {
      return new Device(i_SqlReader, m_Connection, m_Database);
    }
  }
}
