/*
 * Wraps one alarm row read from a SqlDataReader and exposes its columns as typed properties. Each
 * property reads and writes through the base class's field accessors. The alarm is linked to an
 * Entity only through the node ID stored in the nodeID column, and that entity is looked up
 * through the Database kept by the constructor.
 */
using System;
using System.Data.SqlClient;
using MonitorWebAccess.db;

namespace MonitorWebAccess
{
    public class Alarm : ObjectBase
    {
        #region Members
        /// <summary>
        /// Kept so GetInfrastructure can look up the linked entity in the same database's entity
        /// table.
        /// </summary>
        protected Database m_Database;
        #endregion

        #region Constructor
        /// <summary>
        /// Passes the reader, connection and alarm scheme to the base class, and keeps the database
        /// for later lookups.
        /// </summary>
        internal Alarm(SqlDataReader i_SqlReader, Connection i_Connection, Database i_Database)
            : base(i_SqlReader, i_Connection, Schemes.Alarm)
        {
            m_Database = i_Database;
        }
        #endregion

        #region Properties
        public Int64 ID
        {
            get
            {
                return Converter.ToInt64(getFieldValue("alarmID")).Value;
            }
        }

        public Int64 InfrastructureID
        {
            get
            {
                return Converter.ToInt64(getFieldValue("nodeID")).Value;
            }
            set
            {
                setFieldValue("nodeID", value);
            }
        }

        /// <summary>
        /// Builds an entity primary key from the current nodeID value and fetches that row from the
        /// entity table, so the result follows whatever InfrastructureID holds at the time of the
        /// call.
        /// </summary>
        public Entity GetInfrastructure()
        {
            IPrimaryKey PrimaryKey = Schemes.Entity.CreatePrimaryKeyValue(this.InfrastructureID);

            return m_Database.EntityTable.GetObject(PrimaryKey);
        }

        /// <summary>
        /// Only the entity's ID is copied into nodeID. The Entity object itself is not kept, so
        /// GetInfrastructure looks it up again.
        /// </summary>
        public void SetInfrastructure(Entity i_Infrastructure)
        {
            this.InfrastructureID = i_Infrastructure.ID;
        }

        public String Name
        {
            get
            {
                return Converter.ToString(getFieldValue("name"));
            }
            set
            {
                setFieldValue("name", value);
            }
        }

        public String Description
        {
            get
            {
                return Converter.ToString(getFieldValue("description"));
            }
            set
            {
                setFieldValue("description", value);
            }
        }

        public Boolean Enabled
        {
            get
            {
                return Converter.ToBool(getFieldValue("enabled")).Value;
            }
            set
            {
                setFieldValue("enabled", value);
            }
        }

        public Int16 Tolerance
        {
            get
            {
                return Converter.ToInt16(getFieldValue("tolerance")).Value;
            }
            set
            {
                setFieldValue("tolerance", value);
            }
        }

        public Int16 Frequency
        {
            get
            {
                return Converter.ToInt16(getFieldValue("frequency")).Value;
            }
            set
            {
                setFieldValue("frequency", value);
            }
        }

        /// <summary>
        /// Only 1 and 2 map to named values, and any other stored number reads as Unknown. The
        /// setter stores the enum's number as a short, so setting Unknown writes -1, which reads
        /// back as Unknown.
        /// </summary>
        public Types Type
        {
            get
            {
                // ToInt returns a nullable int, so .Value throws if the column converts to null.
                int value = Converter.ToInt(getFieldValue("alarmType")).Value;
                switch(value)
                {
                    case 1: 
                        return Types.Host;
                    case 2:
                        return Types.VM;
                    default:
                        return Types.Unknown;
                }
            }
            set
            {
                setFieldValue("alarmType", (short)value);
            }
        }
        #endregion

        /// <summary>
        /// The named values equal the codes stored in alarmType, and Unknown's -1 is distinct from
        /// both recognised codes.
        /// </summary>
        public enum Types
        {
            Unknown = -1,
            Host = 1,
            VM = 2,
        }

    }
}
