/*
 * Describes the Hosts table to the db layer: its name and six columns with their SQL types, with
 * nodeID as the single primary-key column. CreatePrimaryKeyValue builds a key from this scheme
 * filled with a node ID, for looking up one host row.
 */
namespace MonitorWebAccess
{
        public class HostScheme : db.ISchemeImpl
        {
            public static string fn_nodeID = "nodeID";
            internal static string fn_hostType = "hostType";
            internal static string fn_tableName = "tableName";
            internal static string fn_lastPollTime = "lastPollTime";
            internal static string fn_CPUCount = "CPUCount";
            internal static string fn_credentials = "credentials";

            protected override string getTableName()
            {
                return "Hosts";
            }

            protected override void fillFields()
            {
                db.FieldInfo field = addField(fn_nodeID, System.Data.SqlDbType.BigInt);
                field.ConstraintArray.Add(new db.PrimaryKeyConstraint());
                field = addField(fn_hostType, System.Data.SqlDbType.SmallInt);
                // tableName is limited to 64 characters.
                field = addField(fn_tableName, System.Data.SqlDbType.NVarChar, 64);
                field = addField(fn_lastPollTime, System.Data.SqlDbType.BigInt);
                field = addField(fn_CPUCount, System.Data.SqlDbType.SmallInt);
                // credentials is an Image column, which holds variable-length binary data.
                field = addField(fn_credentials, System.Data.SqlDbType.Image);
            }

            internal db.IPrimaryKey CreatePrimaryKeyValue(long i_ID)
            {
                db.IPrimaryKey key = ((db.IScheme)this).CreatePrimaryKey();
                key.SetValue(fn_nodeID, i_ID);
                return key;
            }
        }
}
