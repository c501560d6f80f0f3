/*
 * Describes the Actions table for the db layer: column names held as static strings, a fillFields
 * step that registers each column with its SQL Server type, and a helper that builds a primary key
 * value from an action ID.
 */
namespace MonitorWebAccess
{
  public class ActionScheme
    : global::MonitorWebAccess.db.ISchemeImpl
  {
    /// <summary>
    /// These names are not readonly, so assigning one changes the column name used by fillFields
    /// and CreatePrimaryKeyValue for every later call.
    /// </summary>
    internal static string fn_actionID = "actionID";
    internal static string fn_alarmID = "alarmID";
    internal static string fn_actionType = "actionType";
    internal static string fn_actionValue = "actionValue";
    internal static string fn_green2yellow = "green2yellow";
    internal static string fn_yellow2red = "yellow2red";
    internal static string fn_red2yellow = "red2yellow";
    internal static string fn_yellow2green = "yellow2green";
	 
    protected override string getTableName()
    { return "Actions"; }

    protected override void fillFields()
    {
      global::MonitorWebAccess.db.FieldInfo field;

      // actionID is the only column given a PrimaryKeyConstraint, which is why
      // CreatePrimaryKeyValue fills in just this one field.
      field = addField(fn_actionID, System.Data.SqlDbType.BigInt);
      field.ConstraintArray.Add(
        new global::MonitorWebAccess.db.PrimaryKeyConstraint() );

      field = addField(fn_alarmID, System.Data.SqlDbType.BigInt);
      
      field = addField(fn_actionType, System.Data.SqlDbType.SmallInt);
      
      // 255 is the size passed for the NVarChar column; the other columns pass no size.
      field = addField(fn_actionValue, System.Data.SqlDbType.NVarChar, 255);
    
      field = addField(fn_green2yellow, System.Data.SqlDbType.SmallInt);
      
      field = addField(fn_yellow2red, System.Data.SqlDbType.SmallInt);

      field = addField(fn_red2yellow, System.Data.SqlDbType.SmallInt);
      
      field = addField(fn_yellow2green, System.Data.SqlDbType.SmallInt);

    } // fillFields()
    
    
    internal global::MonitorWebAccess.db.IPrimaryKey CreatePrimaryKeyValue(long i_ID)
    {
      // Casts to IScheme to reach CreatePrimaryKey, then stores the given ID under actionID.
      global::MonitorWebAccess.db.IPrimaryKey res = ((global::MonitorWebAccess.db.IScheme)this).CreatePrimaryKey();
      res.SetValue(fn_actionID, i_ID);
      return res;
    }
    
  } // class ActionScheme
} // ns MonitorWebAccess
