/*
 * Describes a per-host performance table, keyed by record time and device ID together. Its name
 * joins the host's table prefix, an underscore and a level suffix.
 */
using System;
using System.Text;
using System.Data;

namespace MonitorWebAccess
{
public class PerfDataScheme : db.ISchemeImpl
{
	public enum Types
	{
		High,
		Low,
		Medium
	}
	
	/// <summary>
	/// Example: a host with prefix P and Types.Medium gives the table name P_MED.
	/// </summary>
	internal PerfDataScheme(Host i_HostInfo, Types i_Type)
	{
		StringBuilder sb = new StringBuilder();
		sb.Append(i_HostInfo.TableNamePrefix);
		sb.Append('_');
		sb.Append(type2Name(i_Type));
		m_PerfDataTableName = sb.ToString();
	}
	
	override protected string getTableName()
	{ return m_PerfDataTableName; }
	
	/// <summary>
	/// Both recordTime and deviceID carry a PrimaryKeyConstraint, so a row is identified by the
	/// pair.
	/// </summary>
	override protected void fillFields()
	{
		db.FieldInfo info = addField(fn_recordTime, SqlDbType.BigInt);
		info.ConstraintArray.Add(new db.PrimaryKeyConstraint());
		
		info = addField(fn_deviceID, SqlDbType.BigInt);
		info.ConstraintArray.Add(new db.PrimaryKeyConstraint());

		info = addField(fn_paramsMask, SqlDbType.Int);
		info = addField(fn_paramsData, SqlDbType.VarBinary, 80);
	}

	protected string type2Name(Types i_Type)
	{ switch(i_Type)
		{ case Types.High: return "HIGH";
			case Types.Low: return "LOW";
			case Types.Medium: return "MED";
			// Reached only when a value cast into Types lies outside its three members.
			default: throw new ArgumentException();
		}
	}
	
	internal static string fn_recordTime = "recordTime";
	internal static string fn_deviceID = "deviceID";
	internal static string fn_paramsMask = "paramsMask";
	internal static string fn_paramsData = "paramsData";
	
	protected string m_PerfDataTableName;
}
}
