/*
 * Describes the Triggered_Alarms table: five columns, with alarmID and triggeredAtNode together
 * forming the primary key. CreatePrimaryKeyValue sets both parts, so one alarm can have a separate
 * row for each node it triggered at.
 */
using System.Data;

namespace MonitorWebAccess
{
	public class TriggeredAlarmScheme : db.ISchemeImpl
	{
		internal static string fn_alarmID = "alarmID";
		internal static string fn_triggeredTime = "triggeredTime";
		internal static string fn_status = "status";
		internal static string fn_triggerID = "triggerID";
		internal static string fn_triggeredAtNode = "triggeredAtNode";

		protected override string getTableName()
		{
			return "Triggered_Alarms";
		}

		protected override void fillFields()
		{
			var field = addField(fn_alarmID, SqlDbType.BigInt);
			field.ConstraintArray.Add(new db.PrimaryKeyConstraint());
			field = addField(fn_triggeredAtNode, SqlDbType.BigInt);
			field.ConstraintArray.Add(new db.PrimaryKeyConstraint());
			// triggeredTime is a BigInt that holds DateTime ticks, as written by
			// TriggeredAlarm.Time.
			field = addField(fn_triggeredTime, SqlDbType.BigInt);
			field = addField(fn_status, SqlDbType.SmallInt);
			field = addField(fn_triggerID, SqlDbType.BigInt);
		}

		internal db.IPrimaryKey CreatePrimaryKeyValue(long i_AlarmID, long i_NodeID)
		{
			db.IPrimaryKey key = ((db.IScheme)this).CreatePrimaryKey();
			key.SetValue(fn_alarmID, i_AlarmID);
			key.SetValue(fn_triggeredAtNode, i_NodeID);
			return key;
		}
	}
}
