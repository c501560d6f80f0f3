/*
 * Row object for the Trigger scheme: each property reads or writes one named column through the
 * base field accessors. The owning Database is kept so the linked alarm can be looked up.
 */
using System;
using System.Data.SqlClient;

namespace MonitorWebAccess
{
public class Trigger : db.ObjectBase
{
	public enum Operators
	{
		Unknown = -1,
		Above = 1,
		Below = 2,
		EqualTo = 3,
		NotEqualTo = 4
	}
	
	public enum Types
	{
		None			= 0x00,
		VMCpuUsage		= 0x01,
		VMMemoryUsage	= 0x02,
		VMNetworkUsage	= 0x03,
		VMDiskUsage		= 0x04,
		VMState		= 0x05,
		HostCpuUsage	= 0x10,
		HostMemoryUsage	= 0x11,
		HostNetworkUsage= 0x12,
		HostDiskUsage	= 0x13,
		HostState	= 0x14
	}
	
	internal Trigger(SqlDataReader i_SqlReader, db.Connection i_Connection, Database i_Database)
		: base(i_SqlReader, i_Connection, Schemes.Trigger)
	{ m_Database = i_Database; }

	public long ID
	{ get { return (long)(db.Converter.ToInt64(getFieldValue("triggerID"))); } }
	
	public long AlarmID
	{ get { return (long)(db.Converter.ToInt64(getFieldValue("alarmID"))); }
		set { setFieldValue("alarmID", value); }
	}
	
	/// <summary>
	/// Builds an Alarm key from AlarmID and loads the alarm through the Database's AlarmTable,
	/// which throws InvalidOperationException once the Database is disconnected.
	/// </summary>
	public Alarm GetAlarm()
	{ db.IPrimaryKey pk = Schemes.Alarm.CreatePrimaryKeyValue(AlarmID);
		return m_Database.AlarmTable.GetObject(pk); }
		
	/// <summary>
	/// Only the alarm's ID is copied into alarmID.
	/// </summary>
	public void SetAlarm(Alarm i_Alarm)
	{ AlarmID = i_Alarm.ID; }
	
	/// <summary>
	/// Only the listed codes map to members, so any other stored value, such as 0x06, reads as
	/// None. The setter writes the enum code as a short, for example HostNetworkUsage as 0x12 (18).
	/// </summary>
	public Types Type
	{ get { switch(db.Converter.ToInt(getFieldValue("type")))
			{ case (int)Types.VMCpuUsage: return Types.VMCpuUsage;
				case (int)Types.VMMemoryUsage: return Types.VMMemoryUsage;
				case (int)Types.VMNetworkUsage: return Types.VMNetworkUsage;
				case (int)Types.VMDiskUsage: return Types.VMDiskUsage;
				case (int)Types.VMState: return Types.VMState;
				case (int)Types.HostCpuUsage: return Types.HostCpuUsage;
				case (int)Types.HostMemoryUsage: return Types.HostMemoryUsage;
				case (int)Types.HostNetworkUsage: return Types.HostNetworkUsage;
				case (int)Types.HostDiskUsage: return Types.HostDiskUsage;
				case (int)Types.HostState: return Types.HostState;
				default: return Types.None;
			}
		}
		set { setFieldValue("type", (short)value); }
	}
	
	/// <summary>
	/// Codes 1 to 4 map to operators; anything else, including 0, reads as Unknown, and setting
	/// Unknown writes -1.
	/// </summary>
	public Operators Operator
	{ get { switch(db.Converter.ToInt(getFieldValue("operator")))
			{ case (int)Operators.Above: return Operators.Above;
				case (int)Operators.Below: return Operators.Below;
				case (int)Operators.EqualTo: return Operators.EqualTo;
				case (int)Operators.NotEqualTo: return Operators.NotEqualTo;
				default: return Operators.Unknown;
			}
		}
		set { setFieldValue("operator", (short)value); }
	}
	
	public Int16 WarningLevel
	{ get { return (Int16)(db.Converter.ToInt16(getFieldValue("warningLevel"))); }
		set { setFieldValue("warningLevel", value); }
	}
	
	public Int16 AlertLevel
	{ get { return (Int16)(db.Converter.ToInt16(getFieldValue("alertLevel"))); }
		set { setFieldValue("alertLevel", value); }
	}
	
	protected Database m_Database;
}
}
