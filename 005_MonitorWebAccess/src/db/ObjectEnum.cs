/*
 * Streams query results as objects: Open executes the initializer's command, and each Current
 * builds a new object from the reader's row. The instance is its own enumerator, so only one
 * enumeration runs at a time, and the Dispose at the end of a foreach closes it.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Collections;

namespace MonitorWebAccess.db
{
public class ObjectEnum<_obj_t> : IEnumerable<_obj_t>, IEnumerator<_obj_t>
{
	public delegate _obj_t createObjectDelegate(SqlDataReader i_SqlReader);
	
	internal ObjectEnum(createObjectDelegate i_CreateObjectDelegate,
		QueryBase<_obj_t>.ISqlCommandInitializer i_SqlCommandInitializer, Connection i_Connection)
	{ createObject = i_CreateObjectDelegate;
		m_Connection = i_Connection;
		m_SqlCommandInitializer = i_SqlCommandInitializer;
	}
	
	~ObjectEnum()
	{ //dtor is empty
	}
	
	/// <summary>
	/// Open must precede enumeration, since MoveNext reads m_SqlReader directly; a second Open
	/// while already open does nothing.
	/// </summary>
	public void Open()
	{
		if(m_Initialized)
			return;
			
		m_Connection.Open();
		try
		{ prepareReader();
			m_Initialized = true;
		}
		catch
		{ m_Connection.Close();
			// If executing fails, the connection is closed again and the object stays
			// uninitialized.
			throw;
		}
	}
	
	protected void prepareReader()
	{ SqlCommand cmd = m_Connection.CreateCommand();
		m_SqlCommandInitializer.InitCommand(cmd);
		m_SqlReader = cmd.ExecuteReader();
	}
	
	//--IEnumerator
	void IEnumerator.Reset()
	{ if(!m_Initialized)
			throw new InvalidOperationException("Enumeration is not initialized");
		// Reset re-executes the command with a new reader.
		if(m_SqlReader != null)
		{ m_SqlReader.Close();
			m_SqlReader = null;
		}
		prepareReader();
	}
	
	bool IEnumerator.MoveNext()
	{ return m_SqlReader.Read(); }
	
	Object IEnumerator.Current
	{ get { return createObject(m_SqlReader); } }
	
	_obj_t IEnumerator<_obj_t>.Current
	{ get { return createObject(m_SqlReader); } }
	
	//--IEnumerable
	IEnumerator IEnumerable.GetEnumerator()
	{ return this; }
	
	IEnumerator<_obj_t> IEnumerable<_obj_t>.GetEnumerator()
	{ return this; }
	
	//--IDisposable
	public void Close()
	{ if(!m_Initialized)
		{ m_Connection = null;
			// A never-opened instance only drops its connection reference, without closing the
			// connection.
			return;
		}
		if(m_SqlReader != null)
		{ m_SqlReader.Close();
			m_SqlReader = null;
		}
		if(m_Connection != null)
			m_Connection.Close();
		// Clearing the flag lets Open run again.
		m_Initialized = false;
	}
	
	void IDisposable.Dispose()
	{ Close(); }
	
	protected SqlDataReader m_SqlReader;
	protected createObjectDelegate createObject;
	protected Connection m_Connection;
	protected QueryBase<_obj_t>.ISqlCommandInitializer m_SqlCommandInitializer;
	protected bool m_Initialized;
}
}
