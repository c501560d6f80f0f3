/*
 * Describes the Events table to the db layer. fillFields registers each column with its SQL type
 * and size, and marks hostID and localEventID as primary-key columns. As a result,
 * CreatePrimaryKey on this scheme yields a two-part key. CreatePrimaryKeyValue builds such a key
 * and fills in both parts, which is what a lookup of a single event needs.
 */
using System.Data;

namespace MonitorWebAccess
{
	public class EventScheme : global::MonitorWebAccess.db.ISchemeImpl
	{
		#region field names
		internal static string fn_hostID          = "hostID";
		internal static string fn_localEventID    = "localEventID";
		internal static string fn_eventTime       = "eventTime";
		internal static string fn_eventCategory   = "eventCategory";
		internal static string fn_targetNodeID    = "targetNodeID";
		internal static string fn_eventDescription= "eventDescription";
		internal static string fn_eventType       = "eventType";
		internal static string fn_taskType        = "taskType";
		internal static string fn_taskStatus      = "taskStatus";
		#endregion

		protected override string getTableName()
		{
			return "Events";
		}

		protected override void fillFields()
		{
			db.FieldInfo l_HostIDField = addField(fn_hostID, SqlDbType.BigInt);
			l_HostIDField.ConstraintArray.Add(new db.PrimaryKeyConstraint());

			db.FieldInfo l_LocalEventIdField = addField(fn_localEventID, SqlDbType.BigInt);
			l_LocalEventIdField.ConstraintArray.Add(new db.PrimaryKeyConstraint());

			addField(fn_eventTime       , SqlDbType.BigInt);
			addField(fn_targetNodeID    , SqlDbType.BigInt);
			// The third argument is the column size handed to FieldInfo, here 1024 for the
			// description and 256 for the type strings below.
			addField(fn_eventDescription, SqlDbType.NVarChar, 1024);
			addField(fn_eventType       , SqlDbType.NVarChar, 256);
			addField(fn_eventCategory   , SqlDbType.SmallInt);
			addField(fn_taskType        , SqlDbType.NVarChar, 256);
			addField(fn_taskStatus      , SqlDbType.SmallInt);
		}

		internal db.IPrimaryKey CreatePrimaryKeyValue(long i_HostID, long i_EventID)
		{
			// The cast is needed because CreatePrimaryKey is an explicit IScheme implementation in
			// ISchemeImpl.
			db.IPrimaryKey l_NewKey = ((db.IScheme)this).CreatePrimaryKey();
			l_NewKey.SetValue(EventScheme.fn_hostID    , i_HostID);
			l_NewKey.SetValue(EventScheme.fn_localEventID, i_EventID);
			return l_NewKey;
		}
	}
}
