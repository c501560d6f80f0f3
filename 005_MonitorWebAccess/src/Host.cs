/*
 * Wraps one row of the hosts table and links it to the entity table. ID, type, last poll time and
 * CPU count are read from columns, with nullable results where a column may be empty. GetInfo
 * fetches the entity whose key equals this host's ID, and GetInfrastructure loads every entity
 * whose hostID column matches this host's first primary-key value.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using MonitorWebAccess.db;

namespace MonitorWebAccess
{
    public class Host : ObjectBase
    {
        protected Database m_Database;
        internal Host(SqlDataReader i_SqlReader, Connection i_Connection, Database i_Database) :
            base(i_SqlReader, i_Connection, Schemes.Host)
        {
            m_Database = i_Database;
        }

        public long ID
        {
            get
            {
                long l_res = Converter.ToInt64(getFieldValue(HostScheme.fn_nodeID)).Value;
                return l_res;
            }
        }

        public int? HostType
        {
            get
            {
                int? l_res = Converter.ToInt(getFieldValue(HostScheme.fn_hostType));
                return l_res;
            }
        }

        /// <summary>
        /// Returned as the raw stored number; no time conversion is applied here.
        /// </summary>
        public long? LastPollTime
        {
            get
            {
                long? l_res = Converter.ToInt64(getFieldValue(HostScheme.fn_lastPollTime));
                return l_res;
            }
        }

        public int? CPUCount
        {
            get
            {
                int? l_res = Converter.ToInt(getFieldValue(HostScheme.fn_CPUCount));
                return l_res;
            }
        }

        /// <summary>
        /// Filters on the first value of this row's loaded primary key rather than on the ID
        /// property, and passes null as the second argument to the entity table's Load.
        /// </summary>
        public IList<Entity> GetInfrastructure()
        {
            ISqlFilter l_EntityFilter = new FieldFilter(EntityScheme.fn_hostID, m_PrimaryKey.GetValue(0));
            return m_Database.EntityTable.Load(l_EntityFilter, null);
        }

        /// <summary>
        /// Each call runs a new lookup; the result is not cached.
        /// </summary>
        public Entity GetInfo()
        {
            IPrimaryKey l_HostPrimaryKey = Schemes.Entity.CreatePrimaryKeyValue(ID);
            Entity l_Host = m_Database.EntityTable.GetObject(l_HostPrimaryKey);
            return l_Host;
        }

        /// <summary>
        /// Internal prefix read from the host's tableName column; an empty string is returned when
        /// it is NULL.
        /// </summary>
        internal string TableNamePrefix
        {
            get
            {
                string l_res = Converter.ToString(getFieldValue(HostScheme.fn_tableName));
                return l_res;
            }
        }
    }
}
