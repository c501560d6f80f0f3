/*
 * Describes the Triggers table for the db layer: column names as constants, the column types
 * registered in fillFields, and a helper that turns a trigger ID into a primary key value.
 */
namespace MonitorWebAccess
{
  public class TriggerScheme : global::MonitorWebAccess.db.ISchemeImpl
  {
    /// <summary>
    /// Unlike ActionScheme's names these are const, so they are fixed at compile time and cannot be
    /// reassigned.
    /// </summary>
    internal const string m_fnTriggerID = "triggerID";
    internal const string m_fnAlarmID = "alarmID";
    internal const string m_fnType = "type";
    internal const string m_fnOperator = "operator";
    internal const string m_fnWarningLevel = "warningLevel";
    internal const string m_fnAlertLevel = "alertLevel";


    protected override string getTableName()
    { return "Triggers"; }

    protected override void fillFields()
    {
      global::MonitorWebAccess.db.FieldInfo field;

      // triggerID is the only column with a PrimaryKeyConstraint; alarmID is a plain BigInt column
      // with no constraint added here.
      field = addField(m_fnTriggerID, System.Data.SqlDbType.BigInt);
      field.ConstraintArray.Add(
        new global::MonitorWebAccess.db.PrimaryKeyConstraint());

      field = addField(m_fnAlarmID, System.Data.SqlDbType.BigInt);

      field = addField(m_fnType, System.Data.SqlDbType.SmallInt);

      field = addField(m_fnOperator, System.Data.SqlDbType.SmallInt);
      
      field = addField(m_fnWarningLevel, System.Data.SqlDbType.SmallInt);

      field = addField(m_fnAlertLevel, System.Data.SqlDbType.SmallInt);

    } // fillFields()

    internal global::MonitorWebAccess.db.IPrimaryKey CreatePrimaryKeyValue(long i_ID)
    {
      // The key is created through the IScheme interface, then the given ID is stored under
      // triggerID.
      global::MonitorWebAccess.db.IPrimaryKey res = ((global::MonitorWebAccess.db.IScheme)this).CreatePrimaryKey();
      res.SetValue(m_fnTriggerID, i_ID);
      return res;
    }
  } // class TriggerScheme
} // ns MonitorWebAccess
