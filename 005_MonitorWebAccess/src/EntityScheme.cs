/*
 * Describes the Infrastructure table: ten columns with their SQL types and sizes, with nodeID as
 * the only primary key column. It also builds key values for lookups by node ID.
 */
using MonitorWebAccess.db;
using System.Data;

namespace MonitorWebAccess
{
public class EntityScheme : db.ISchemeImpl
{
	override protected string getTableName()
	{ return "Infrastructure"; }
		
	/// <summary>
	/// Only nodeID gets a PrimaryKeyConstraint, so keys from this scheme hold that one column;
	/// lengths are given only for the NVarChar, VarBinary and VarChar columns.
	/// </summary>
	override protected void fillFields()
	{ FieldInfo info = addField(fn_nodeID, SqlDbType.BigInt);
			info.ConstraintArray.Add(new PrimaryKeyConstraint());
		info = addField(fn_nodeName, SqlDbType.NVarChar, 255);
		info = addField(fn_nodeType, SqlDbType.SmallInt);
		info = addField(fn_parentID, SqlDbType.BigInt);
		info = addField(fn_hostID, SqlDbType.BigInt);
		info = addField(fn_customData, SqlDbType.VarBinary, 4096);
		info = addField(fn_stringNodeID, SqlDbType.VarChar, 255);
		info = addField(fn_nodeState, SqlDbType.SmallInt);
		info = addField(fn_powerState, SqlDbType.SmallInt);
		info = addField(fn_connState, SqlDbType.SmallInt);
	}
		
	/// <summary>
	/// Creates an empty key through the IScheme interface and fills nodeID; for example, 42 gives a
	/// key matching the row whose nodeID is 42.
	/// </summary>
	public IPrimaryKey CreatePrimaryKeyValue(long i_ID)
	{ IPrimaryKey pk = ((IScheme)this).CreatePrimaryKey();
		pk.SetValue(fn_nodeID, i_ID);
		return pk; }

	internal static string fn_nodeID = "nodeID";
	internal static string fn_nodeName = "nodeName";
	internal static string fn_nodeType = "nodeType";
	internal static string fn_parentID = "parentID";
	internal static string fn_hostID = "hostID";
	internal static string fn_customData = "customData";
	internal static string fn_stringNodeID = "stringNodeID";
	internal static string fn_nodeState = "nodeState";
	internal static string fn_powerState = "powerState";
	internal static string fn_connState = "connState";
}
}
