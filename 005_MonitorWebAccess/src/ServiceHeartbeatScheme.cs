/*
 * Describes the ServiceHeartbeat table as one DateTime column, hbTime, with no primary-key field.
 */
using System;
using System.Data;

namespace MonitorWebAccess
{
	public class ServiceHeartbeatScheme : db.ISchemeImpl
	{
		internal static string fn_hbTime = "hbTime";

		protected override string getTableName()
		{
			return "ServiceHeartbeat";
		}

		protected override void fillFields()
		{
			addField(fn_hbTime, SqlDbType.DateTime);
		}
	}
}
