/*
 * Describes the Alarms table layout to the schema base class and builds primary-key values for it.
 * The base class gets the table name from getTableName and the column list from fillFields, in
 * which alarmID is the only column marked as primary key.
 */
using System.Data;
using MonitorWebAccess.db;

namespace MonitorWebAccess
{
    public class AlarmScheme : ISchemeImpl
    {
        /// <summary>
        /// Column names used both when the columns are declared in fillFields and when values are
        /// set by name in CreatePrimaryKeyValue.
        /// </summary>
        internal const string m_fnAlarmID = "alarmID";
        internal const string m_fnNodeID = "nodeID";
        internal const string m_fnName = "name";
        internal const string m_fnDescription = "description";
        internal const string m_fnEnabled = "enabled";
        internal const string m_fnTolerance = "tolerance";
        internal const string m_fnFrequency = "frequency";
        internal const string m_fnAlarmType = "alarmType";

        protected override string getTableName()
        {
            return "Alarms";
        }

        protected override void fillFields()
        {
            FieldInfo l_Info = addField(m_fnAlarmID, SqlDbType.BigInt);
            l_Info.ConstraintArray.Add(new PrimaryKeyConstraint());

            l_Info = addField(m_fnNodeID, SqlDbType.BigInt);
            l_Info = addField(m_fnName, SqlDbType.NVarChar, 255);
            l_Info = addField(m_fnDescription, SqlDbType.NVarChar, 255);
            l_Info = addField(m_fnEnabled, SqlDbType.SmallInt);
            l_Info = addField(m_fnTolerance, SqlDbType.SmallInt);
            l_Info = addField(m_fnFrequency, SqlDbType.SmallInt);
            l_Info = addField(m_fnAlarmType, SqlDbType.SmallInt);
        }

        /// <summary>
        /// Builds the key from the scheme's own key template, so it holds exactly the columns
        /// marked PrimaryKeyConstraint (here only alarmID), then fills alarmID with the given ID;
        /// the result can be passed to a table lookup.
        /// </summary>
        internal IPrimaryKey CreatePrimaryKeyValue(long i_ID)
        {
            IPrimaryKey result = ((IScheme)this).CreatePrimaryKey();
            result.SetValue(m_fnAlarmID, i_ID);
            return result;
        }
    }
}
