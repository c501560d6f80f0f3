/*
 * Table of service heartbeat rows, turning each reader row into a ServiceHeartbeat and adding a
 * query by time range. The range query builds an inclusive filter on the heartbeat time column,
 * orders by that column and opens an enumeration through the base table.
 */
using System;
using MonitorWebAccess.db;
using System.Data.SqlClient;

namespace MonitorWebAccess
{
    public class ServiceHeartbeatTable : Table<ServiceHeartbeat>
    {
        internal ServiceHeartbeatTable(Connection i_Connection) :
            base(i_Connection, Schemes.ServiceHeartbeat)
        {
        }

        /// <summary>
        /// Called by the base table for each reader row; the new object shares this table's
        /// connection.
        /// </summary>
        protected override ServiceHeartbeat createObject(SqlDataReader i_SqlReader)
        {
            return new ServiceHeartbeat(i_SqlReader, m_Connection);
        }


        /// <summary>
        /// Both bounds are converted to UTC before filtering, so local or UTC inputs select the
        /// same rows; the bounds are inclusive, so a heartbeat exactly at i_From or i_To is
        /// included.
        /// </summary>
        public void OpenEnum(DateTime i_From, DateTime i_To, out ObjectEnum<ServiceHeartbeat> o_Enum)
        {
            ISqlFilter l_Filter = new FieldFilter(ServiceHeartbeatScheme.fn_hbTime, i_From.ToUniversalTime(), FieldFilter.Comparation.GreaterOrEqual);
            l_Filter = new AndFilter(l_Filter, new FieldFilter(ServiceHeartbeatScheme.fn_hbTime, i_To.ToUniversalTime(), FieldFilter.Comparation.LessOrEqual));

            ISqlSorter l_Sorter = new FieldSorter(ServiceHeartbeatScheme.fn_hbTime);

            OpenEnum(l_Filter, l_Sorter, out o_Enum);
        }
    }
}
