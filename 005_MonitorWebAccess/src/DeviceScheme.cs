/*
 * Describes the Devices table layout to the schema base class and builds primary-key values for
 * it. fillFields declares deviceID as the only primary-key column plus the owning machine,
 * subsystem code and name.
 */
using MonitorWebAccess.db;
using System.Data;

namespace MonitorWebAccess
{
    public class DeviceScheme : ISchemeImpl
    {
        /// <summary>
        /// These column names are static fields, not constants, so they are read at run time by
        /// Device and any filters built on them.
        /// </summary>
        internal static string fn_deviceID = "deviceID";
        internal static string fn_machineID = "machineID";
        internal static string fn_subsystem = "subsystem";
        internal static string fn_deviceName = "deviceName";

        protected override string getTableName()
        {
            return "Devices";
        }

        protected override void fillFields()
        {
            FieldInfo l_Info = addField(fn_deviceID, SqlDbType.BigInt);
            l_Info.ConstraintArray.Add(new PrimaryKeyConstraint());

            l_Info = addField(fn_machineID, SqlDbType.BigInt);

            l_Info = addField(fn_subsystem, SqlDbType.SmallInt);
            l_Info = addField(fn_deviceName, SqlDbType.NVarChar, 255);
        }

        /// <summary>
        /// Gets a key template from the scheme and fills deviceID by name; a lookup such as
        /// PerfData.GetDevice passes the result to the device table.
        /// </summary>
        internal IPrimaryKey CreatePrimaryKeyValue(long i_ID)
        {
            IPrimaryKey result = ((IScheme)this).CreatePrimaryKey();

            result.SetValue(fn_deviceID, i_ID);

            return result;
        }

    }
}
