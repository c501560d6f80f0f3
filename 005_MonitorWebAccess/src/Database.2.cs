/*
 * Owns one database connection and one table object per scheme, all built over that connection in
 * the constructor. Each table except ServiceHeartbeatTable also gets this Database, so row objects
 * can reach other tables through it. Disconnect drops every table, then closes the connection;
 * afterwards each table getter throws InvalidOperationException("Disconnected") and Connection
 * returns null.
 */
using System;
using MonitorWebAccess.db;

namespace MonitorWebAccess
{
public class Database : IDisposable
{
	/// <summary>
	/// The connection is opened before any table is created, so tables receive a live connection;
	/// if Open throws, no table is built.
	/// </summary>
	internal Database(string i_ConnectionString)
	{
		m_Connection = new Connection(i_ConnectionString);
		m_Connection.Open();
		m_EntityTable = new EntityTable(m_Connection, this);
		m_HostTable = new HostTable(m_Connection, this);
		m_AlarmTable = new AlarmTable(m_Connection, this);
		m_TriggerTable = new TriggerTable(m_Connection, this);
		m_ActionTable = new ActionTable(m_Connection, this);
		m_TriggeredAlarmTable = new TriggeredAlarmTable(m_Connection, this);
		m_DeviceTable = new DeviceTable(m_Connection, this);
		m_EventTable = new EventTable(m_Connection, this);
		m_ServiceHeartbeatTable = new ServiceHeartbeatTable(m_Connection);
	}

	~Database()
	{ //dtor is empty
	}
	
	//--IDisposable
	void IDisposable.Dispose()
	{ Disconnect(); }
	
	/// <summary>
	/// A second call only repeats the collection, since the fields are already null and the
	/// connection check skips Close.
	/// </summary>
	internal void Disconnect()
	{ m_HostTable = null;
		m_EntityTable = null;
		m_AlarmTable = null;
		m_TriggerTable = null;
		m_ActionTable = null;
		m_TriggeredAlarmTable = null;
		m_DeviceTable = null;
		m_EventTable = null;
		m_ServiceHeartbeatTable = null;
		// A full collection, with pending finalizers run, happens after the table references are
		// dropped and before the connection is closed.
		GC.Collect();
		GC.WaitForPendingFinalizers();
		if(m_Connection != null)
		{ m_Connection.Close();
			m_Connection = null;
		}
	}
	
	public Connection Connection
	{ get { return m_Connection; } }
	
	/// <summary>
	/// Every table getter follows this pattern: it returns the table built in the constructor, or
	/// throws once Disconnect has cleared it.
	/// </summary>
	internal DeviceTable DeviceTable
	{ get { if(m_DeviceTable == null)
				throw new InvalidOperationException("Disconnected");
			return m_DeviceTable; }
	}
	
	internal TriggeredAlarmTable TriggeredAlarmTable
	{ get { if(m_TriggeredAlarmTable == null)
				throw new InvalidOperationException("Disconnected");
			return m_TriggeredAlarmTable; }
	}
	
	internal HostTable HostTable
	{ get { if(m_HostTable == null)
				throw new InvalidOperationException("Disconnected");
			return m_HostTable; }
	}

	internal EntityTable EntityTable
	{ get { if(m_EntityTable == null)
				throw new InvalidOperationException("Disconnected");
			return m_EntityTable; }
	}
	
	internal AlarmTable AlarmTable
	{ get { if(m_AlarmTable == null)
				throw new InvalidOperationException("Disconnected");
			return m_AlarmTable; }
	}
	
	internal TriggerTable TriggerTable
	{ get { if(m_TriggerTable == null)
				throw new InvalidOperationException("Disconnected");
			return m_TriggerTable; }
	}
	
	internal ActionTable ActionTable
	{ get { if(m_ActionTable == null)
				throw new InvalidOperationException("Disconnected");
			return m_ActionTable; }
	}
	
	internal EventTable EventTable
	{ get { if(m_EventTable == null)
				throw new InvalidOperationException("Disconnected");
			return m_EventTable; }
	}
	
	internal ServiceHeartbeatTable ServiceHeartbeatTable
	{ get { if(m_ServiceHeartbeatTable == null)
				throw new InvalidOperationException("Disconnected");
			return m_ServiceHeartbeatTable; }
	}
	
	/// <summary>
	/// Needs a connected Database, because Disconnect sets m_Connection to null.
	/// </summary>
	internal Transaction BeginTransaction()
	{ return m_Connection.BeginTransaction(); }
	
	protected Connection m_Connection;
	protected HostTable m_HostTable;
	protected EntityTable m_EntityTable;
	protected AlarmTable m_AlarmTable;
	protected TriggerTable m_TriggerTable;
	protected ActionTable m_ActionTable;
	protected TriggeredAlarmTable m_TriggeredAlarmTable;
	protected DeviceTable m_DeviceTable;
	protected EventTable m_EventTable;
	protected ServiceHeartbeatTable m_ServiceHeartbeatTable;
}
}

namespace MonitorWebAccess.db
{
/// <summary>
/// Same shape as ISqlFilter: an implementation writes its part directly into the command it is
/// handed.
/// </summary>
public interface ISqlSorter
{
	void AppendToSqlCommand(System.Data.SqlClient.SqlCommand i_SqlCommand);
}
}
