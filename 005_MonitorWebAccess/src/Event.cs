/*
 * Read-only view of one row of an event table, built from a data reader with the database kept for
 * follow-up lookups. The properties convert stored columns, such as a file-time timestamp, a
 * numeric category and a nullable target node ID, into typed values, and LoadEntity uses that node
 * ID to fetch the related entity from the database's entity table.
 */
using System;
using MonitorWebAccess.db;
using System.Data.SqlClient;

namespace MonitorWebAccess
{
    public class Event : ObjectBase
    {
        protected Database m_Database;
        internal Event(SqlDataReader i_SqlReader, Connection i_Connection, Database i_Database) :
            base(i_SqlReader, i_Connection, Schemes.Event)
        {
            m_Database = i_Database;
        }

        public long HostID
        {
            get
            {
                // Taken as non-null; a NULL host ID makes .Value throw InvalidOperationException.
                long l_res = Converter.ToInt64(getFieldValue(EventScheme.fn_hostID)).Value;
                return l_res;
            }
        }

        public long EventID
        {
            get
            {
                long l_res = Converter.ToInt64(getFieldValue(EventScheme.fn_localEventID)).Value;
                return l_res;
            }
        }

        /// <summary>
        /// The column holds a Windows file time (100 ns ticks since 1601 UTC); FromFileTime
        /// converts it to local time, unlike PerfData.TimeUtc, which keeps UTC.
        /// </summary>
        public DateTime Time
        {
            get
            {
                long l_res = Converter.ToInt64(getFieldValue(EventScheme.fn_eventTime)).Value;
                return DateTime.FromFileTime(l_res);
            }
        }

        /// <summary>
        /// Nullable because an event need not target a node; LoadEntity depends on that null case.
        /// </summary>
        public long? EntityID
        {
            get
            {
                long? l_res = Converter.ToInt64(getFieldValue(EventScheme.fn_targetNodeID));
                return l_res;
            }
        }

        /// <summary>
        /// Returns false with a null entity when the event has no target node; otherwise it returns
        /// true with whatever the entity table's GetObject gives for that key.
        /// </summary>
        public bool LoadEntity(out Entity o_Entity)
        {
            long? l_EntityID = EntityID;
            if (l_EntityID == null)
            {
                o_Entity = null;
                return false;
            }
            IPrimaryKey l_EntityPrimaryKey = Schemes.Entity.CreatePrimaryKeyValue(l_EntityID.Value);
            o_Entity = m_Database.EntityTable.GetObject(l_EntityPrimaryKey);
            return true;
        }

        /// <summary>
        /// Unknown is -1, outside the stored range 1 to 4, so it cannot collide with a real
        /// category value.
        /// </summary>
        public enum Categories { Warning = 1, Error = 2, User = 3, Info = 4, Unknown = -1 };

        public Categories Category
        {
            get
            {
                // A NULL column and any number other than 1 to 4 both come back as Unknown.
                int? l_res = Converter.ToInt(getFieldValue(EventScheme.fn_eventCategory));
                if (l_res == null)
                    return Categories.Unknown;
                switch (l_res.Value)
                {
                    case 1:
                        return Categories.Warning;
                    case 2:
                        return Categories.Error;
                    case 3:
                        return Categories.User;
                    case 4:
                        return Categories.Info;
                }
                return Categories.Unknown;
            }
        }

        public string Description
        {
            get
            {
                return Converter.ToString(getFieldValue(EventScheme.fn_eventDescription));
            }
        }

        public string Type
        {
            get
            {
                string l_res = Converter.ToString(getFieldValue(EventScheme.fn_eventType));
                return l_res;
            }
        }

    }
}
