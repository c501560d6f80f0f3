/*
 * Represents one row of the triggered alarms table, read through ObjectBase with the
 * TriggeredAlarm scheme. Property getters convert stored column values. The Get methods build a
 * primary key from a stored ID and use the Database given at construction to fetch the related
 * alarm, node entity or trigger.
 */
using System;
using MonitorWebAccess.db;
using System.Data.SqlClient;

namespace MonitorWebAccess
{
	public class TriggeredAlarm : ObjectBase 
	{

		/// <summary>
		/// Holds the two values that make up this table's composite primary key.
		/// </summary>
		public struct IDInfo
		{
			        private long m_AlarmID;
			        private long m_TriggeredAtNodeID;

			internal IDInfo(long i_AlarmID, long i_TriggeredAtNodeID)
			{
				m_AlarmID = i_AlarmID;
				m_TriggeredAtNodeID = i_TriggeredAtNodeID;
			}

			public long AlarmID{ get{
				return m_AlarmID;
			} }

			public long TriggeredAtNodeID{ get{
				return m_TriggeredAtNodeID;
			} }
		}

		          protected Database m_Database;

        internal TriggeredAlarm(SqlDataReader i_SqlReader, Connection i_Connection, Database i_Database)
            : base(i_SqlReader, i_Connection, Schemes.TriggeredAlarm)
        {
            m_Database = i_Database;
        }

        public IDInfo ID
        {
            get
            {
                return new IDInfo(AlarmID, NodeID);
            }
        }

		/// <summary>
		/// The setter stores DateTime.Ticks because triggeredTime is a BigInt column; the getter
		/// leaves the conversion back to Converter.
		/// </summary>
		public DateTime Time{ get{
			return Converter.ToDateTime(getFieldValue(TriggeredAlarmScheme.fn_triggeredTime)).Value;
		}set{
			setFieldValue(TriggeredAlarmScheme.fn_triggeredTime, value.Ticks);
		} }

		/// <summary>
		/// Unlike the ID properties, no .Value is taken here, so a missing status comes back as
		/// null.
		/// </summary>
		public Nullable<short> Status{ get{
			return Converter.ToInt16(getFieldValue(TriggeredAlarmScheme.fn_status));
		}set{
			setFieldValue(TriggeredAlarmScheme.fn_status, value);
		} }

		          /// <summary>
		          /// Value throws when the converter yields no value, and NodeID and TriggerID
		          /// behave the same way.
		          /// </summary>
		          public long AlarmID
		          {
			          get{
				          return Converter.ToInt64(getFieldValue(TriggeredAlarmScheme.fn_alarmID)).Value;
			          }
		          }

        public Alarm GetAlarm()
        {
            IPrimaryKey id = Schemes.Alarm.CreatePrimaryKeyValue(AlarmID);
            return m_Database.AlarmTable.GetObject(id);
        }



		public long NodeID{
			get{
				return Converter.ToInt64(getFieldValue(TriggeredAlarmScheme.fn_triggeredAtNode)).Value;
			}
		}
		
        /// <summary>
        /// Looks up the entity whose primary key equals the triggeredAtNode value.
        /// </summary>
        public Entity GetNode()
        {
            IPrimaryKey id = Schemes.Entity.CreatePrimaryKeyValue(NodeID);
            return m_Database.EntityTable.GetObject(id);
        }

		
		public long TriggerID{
			get{
				return Converter.ToInt64(getFieldValue(TriggeredAlarmScheme.fn_triggerID)).Value;
			}
		}
		
        public Trigger GetTrigger()
        {
            IPrimaryKey id = Schemes.Trigger.CreatePrimaryKeyValue(TriggerID);
            return m_Database.TriggerTable.GetObject(id);
        }
	}
}
