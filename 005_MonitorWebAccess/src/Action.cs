/*
 * Wraps one row of the action table as a db.ObjectBase and exposes its columns as typed
 * properties. Reads go through getFieldValue and writes through setFieldValue, so changes stay in
 * memory until Save is called on the base. The stored action type code is mapped onto the Types
 * enum. The alarm link is held as a raw ID, which GetAlarm resolves through the owning Database's
 * alarm table.
 */
using System;
using System.Data.SqlClient;

namespace MonitorWebAccess
{
	public class Action : db.ObjectBase
	{
		public enum Types
		{
			Unknown    = -1,
			SendEMail  = 1,
			SendTrap   = 2,
			RunScript  = 3,
			PowerOnVM  = 4,
			PowerOffVM = 5,
			SuspendVM  = 6,
			ResetVM    = 7
		}

		/// <summary>
		/// Owning database, kept so GetAlarm can reach the alarm table.
		/// </summary>
		protected Database m_Database;

		internal Action(SqlDataReader i_SqlReader,
						db.Connection i_Connection,
						Database  i_Database)
			: base(i_SqlReader, i_Connection, Schemes.Action)
		{
			m_Database = i_Database;
		}

		public Int64 ID
		{
			get { return db.Converter.ToInt64(getFieldValue(ActionScheme.fn_actionID)).Value; }
		}

		public Int64 AlarmID
		{
			get { return db.Converter.ToInt64(getFieldValue(ActionScheme.fn_alarmID)).Value; }
			set { setFieldValue(ActionScheme.fn_alarmID, value); }
		}

		public Alarm GetAlarm()
		{
			// Builds an alarm key from the stored AlarmID and fetches the matching alarm object
			// through the database's alarm table.
			db.IPrimaryKey l_PrimaryKey = Schemes.Alarm.CreatePrimaryKeyValue(AlarmID);
			return m_Database.AlarmTable.GetObject(l_PrimaryKey);
		}

		public void SetAlarm(Alarm i_Alarm)
		{
			// Only the ID is copied into the cached, modified fields; nothing reaches the database
			// until Save is called.
			AlarmID = i_Alarm.ID;
		}

		public Types Type
		{
			get
			{
				int? l_Value = db.Converter.ToInt(getFieldValue(ActionScheme.fn_actionType));
				// Nullable .Value throws InvalidOperationException when the converter yields no
				// value, so a missing type code fails here instead of mapping to Unknown.
				int l_IntValue = l_Value.Value;
				switch (l_IntValue)
				{
					case (int)Types.SendEMail:
						return Types.SendEMail;

					case (int)Types.SendTrap:
						return Types.SendTrap;

					case (int)Types.RunScript:
						return Types.RunScript;

					case (int)Types.PowerOnVM:
						return Types.PowerOnVM;

					case (int)Types.PowerOffVM:
						return Types.PowerOffVM;

					case (int)Types.SuspendVM:
						return Types.SuspendVM;

					case (int)Types.ResetVM:
						return Types.ResetVM;

					// Any code outside 1..7, for example 0 or 9, reads back as Unknown.
					default:
						return Types.Unknown;
				}
			}
			// Stored as short, so assigning Unknown writes -1.
			set { setFieldValue(ActionScheme.fn_actionType, (short)value); }
		}

		public string Value
		{
			get { return db.Converter.ToString(getFieldValue(ActionScheme.fn_actionValue)); }
			set { setFieldValue(ActionScheme.fn_actionValue, value); }
		}

		public bool Green2Yellow
		{
			get { return db.Converter.ToBool(getFieldValue(ActionScheme.fn_green2yellow)).Value; }
			set { setFieldValue(ActionScheme.fn_green2yellow, value); }
		}

		public bool Yellow2Red
		{
			get { return db.Converter.ToBool(getFieldValue(ActionScheme.fn_yellow2red)).Value; }
			set { setFieldValue(ActionScheme.fn_yellow2red, value); }
		}

		public bool Red2Yellow
		{
			get { return db.Converter.ToBool(getFieldValue(ActionScheme.fn_red2yellow)).Value; }
			set { setFieldValue(ActionScheme.fn_red2yellow, value); }
		}

		public bool Yellow2Green
		{
			get { return db.Converter.ToBool(getFieldValue(ActionScheme.fn_yellow2green)).Value; }
			set { setFieldValue(ActionScheme.fn_yellow2green, value); }
		}
	}

}
