/*
 * Base for row objects. Each object holds a primary key and a cache of column values keyed by
 * field name, each value with a modified flag. The reader constructor loads the key and every
 * scheme column present in the row. Columns not loaded are fetched one at a time by getFieldValue,
 * using a select filtered on the key. setFieldValue only changes the cache and marks fields
 * modified; Save writes the modified ones back in one update, and Remove deletes the row by key.
 * Each database call opens the shared Connection and closes it again in a finally block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;

namespace MonitorWebAccess.db
{
	public abstract class ObjectBase
	{
		/// <summary>
		/// Null for objects built with the connection-only constructor and after Remove; the code
		/// below branches on this to tell a stored row from one that has no row.
		/// </summary>
		protected IPrimaryKey m_PrimaryKey;
		protected Connection  m_Connection;
		private IScheme m_Scheme;
		/// <summary>
		/// Per-object cache of values that were loaded or set; fields absent here are read lazily.
		/// </summary>
		private IDictionary<string, RuntimeFieldInfo> m_Fields = new Dictionary<string, RuntimeFieldInfo>(new PStringNoCaseComparer());

		protected ObjectBase(SqlDataReader i_SqlReader,
		                     Connection i_Connection,
		                     IScheme i_Scheme)
		{
			m_Connection = i_Connection;
			m_Scheme     = i_Scheme;

			// Key fields come from the scheme and their values from the current reader row, so the
			// reader must already be positioned on a row.
			m_PrimaryKey = m_Scheme.CreatePrimaryKey();
			m_PrimaryKey.LoadFromReader(i_SqlReader);
			loadFromReader(i_SqlReader);
		}

		public ObjectBase(Connection i_Connection,
		                  IScheme i_Scheme)
		{
			m_Connection = i_Connection;
			m_Scheme     = i_Scheme;
	
			initNewObject();
		}

		public void Save()
		{
			if (m_PrimaryKey != null)
				saveExistingObject();
			else
				saveNewObject();
		}

		public void Remove()
		{
			if (m_PrimaryKey == null)
				return;

			StringBuilder l_CommandText = new StringBuilder();
			SqlCommand    l_SqlCommand  = m_Connection.CreateCommand();
			l_CommandText.Append("delete from ");
			l_CommandText.Append(m_Scheme.TableName);
			l_CommandText.Append(" where ");
			l_SqlCommand.CommandText = l_CommandText.ToString();

			ISqlFilter l_Filter = m_PrimaryKey.ToSqlFilter();
			l_Filter.AppendToSqlCommand(l_SqlCommand);
			m_Connection.Open();
			try
			{
				l_SqlCommand.ExecuteNonQuery();
			}
			finally
			{
				finalizeSqlOperation(null);
			}

			// Clearing the key turns later Remove calls into no-ops and makes lazy reads of
			// uncached fields throw.
			m_PrimaryKey = null;
		}

		protected void clearModifiedFlag()
		{
			foreach (RuntimeFieldInfo l_RuntimeFieldInfo in m_Fields.Values)
				l_RuntimeFieldInfo.IsModified = false;
		}

		private void loadFromReader(SqlDataReader i_SqlReader)
		{
			foreach (FieldInfo l_FieldInfo in m_Scheme.Fields.Values)
			{
				int l_FieldOrdinal;
				try
				{
					l_FieldOrdinal = i_SqlReader.GetOrdinal(l_FieldInfo.Name);
				}
				catch
				{
					// GetOrdinal throws for a column the reader does not have, so such a field is
					// left uncached for a later lazy read.
					continue;
				}
				RuntimeFieldInfo l_RuntimeFieldInfo = new RuntimeFieldInfo(i_SqlReader.GetValue(l_FieldOrdinal), false, l_FieldInfo);
				m_Fields[l_FieldInfo.Name] = l_RuntimeFieldInfo;
			}
		}

		protected object getFieldValue(string i_Name)
		{
			RuntimeFieldInfo l_FieldInfo;
			if (m_Fields.TryGetValue(i_Name, out l_FieldInfo) && (l_FieldInfo != null))
				return l_FieldInfo.Value;
			else
			{
				object l_Value = null;

				// Free read request
				if (m_PrimaryKey == null)
					throw new InvalidOperationException();

				FieldInfo l_SchemeFieldInfo;
				if (!m_Scheme.Fields.TryGetValue(i_Name, out l_SchemeFieldInfo))
					throw new ArgumentException("Requested field was not found in the scheme");

				// Issues a one-column select such as "select actionValue from <table> where <key
				// filter>"; the scalar result is cached as unmodified, so later reads skip the
				// database.
				m_Connection.Open();
				try
				{
					StringBuilder l_CommandText = new StringBuilder();
					l_CommandText.Append("select ");
					l_CommandText.Append(i_Name);
					l_CommandText.Append(" from ");
					l_CommandText.Append(m_Scheme.TableName);
					l_CommandText.Append(" where ");
					SqlCommand l_SqlCommand = m_Connection.CreateCommand();
					l_SqlCommand.CommandText = l_CommandText.ToString();
					ISqlFilter l_Filter = m_PrimaryKey.ToSqlFilter();
					l_Filter.AppendToSqlCommand(l_SqlCommand);
					l_Value = l_SqlCommand.ExecuteScalar();

					RuntimeFieldInfo l_NewFieldInfo = new RuntimeFieldInfo(l_Value, false, l_SchemeFieldInfo);
					m_Fields[i_Name] = l_NewFieldInfo;
				}
				finally
				{
					finalizeSqlOperation(null);
				}

				return l_Value;
			}
		}

		protected void setFieldValue(string i_Name, object i_Value)
		{
			RuntimeFieldInfo l_FieldInfo = null;
			// Ищем среди ранее загруженных полей. Возможно, таковых нет,
			// если производилось создание нового объекта.
			m_Fields.TryGetValue(i_Name, out l_FieldInfo);
			// A field not seen before is added as modified, so the next Save includes it; in both
			// branches nothing is written to the database here.
			if (l_FieldInfo == null)
			{
				// Ищем среди схемы
				FieldInfo l_SchemeFieldInfo;
				if (!m_Scheme.Fields.TryGetValue(i_Name, out l_SchemeFieldInfo))
					throw new ArgumentException("Requested field was not found in the scheme");

				l_FieldInfo = new RuntimeFieldInfo(i_Value, true, l_SchemeFieldInfo);
				m_Fields[i_Name] = l_FieldInfo;
			}
			else
			{
				l_FieldInfo.Value      = i_Value;
				l_FieldInfo.IsModified = true;
			}
		}

		protected void saveNewObject()
		{
			throw new NotImplementedException();
		}

		protected void saveExistingObject()
		{
			bool l_DoUpdate = false;

			SqlCommand    l_SqlCommand  = m_Connection.CreateCommand();
			StringBuilder l_CommandText = new StringBuilder();
			l_CommandText.Append("update ");
			l_CommandText.Append(m_Scheme.TableName);
			l_CommandText.Append(" set");
			l_SqlCommand.CommandText = l_CommandText.ToString();

			bool l_FirstField = true;
			int  l_ParamIndex = 0;
			foreach (KeyValuePair<string, RuntimeFieldInfo> l_FieldPair in m_Fields)
			{
				// Only modified fields enter the update; unchanged cached values are not
				// rewritten.
				if (l_FieldPair.Value.IsModified)
				{
					l_DoUpdate = true;
					FieldInfo l_FieldInfo = l_FieldPair.Value.FieldInfo;

					if (l_FirstField)
						l_FirstField = false;
					else
						l_SqlCommand.CommandText += ',';

					l_SqlCommand.CommandText += ' ';
					l_SqlCommand.CommandText += l_FieldInfo.Name;
					l_SqlCommand.CommandText += '=';
					// The assignment inside the call pre-increments, so names run @param1, @param2
					// and so on; two changed fields a and b give "update T set a=@param1,
					// b=@param2 where ...".
					string l_ParameterName = String.Format("@param{0}", l_ParamIndex = l_ParamIndex + 1);
					l_SqlCommand.CommandText += l_ParameterName;
					// A null cached value is sent as DBNull.Value, so the column is set to SQL
					// NULL.
					l_SqlCommand.Parameters.Add(l_FieldInfo.ToSqlParameter(l_ParameterName, l_FieldPair.Value.Value != null ? l_FieldPair.Value.Value : (object)DBNull.Value));
				}
			}

			// If no field is modified, no command is sent at all.
			if (!l_DoUpdate)
				return;

			l_SqlCommand.CommandText += " where ";
			ISqlFilter l_Filter = m_PrimaryKey.ToSqlFilter();
			l_Filter.AppendToSqlCommand(l_SqlCommand);

			m_Connection.Open();
			try
			{
				l_SqlCommand.ExecuteNonQuery();
			}
			finally
			{
				finalizeSqlOperation(null);
			}

			// Flags are cleared only after the update succeeds, so a failed Save leaves them set
			// for another attempt.
			clearModifiedFlag();
		}

		private void finalizeSqlOperation(SqlDataReader i_SqlReader)
		{
			if (m_Connection != null)
				m_Connection.Close();
			if (i_SqlReader != null)
				i_SqlReader.Close();
		}

		protected virtual void initNewObject()
		{
		}

		/// <summary>
		/// Cache entry holding the current value, whether it differs from the stored row, and the
		/// scheme description used to build the update parameter.
		/// </summary>
		private class RuntimeFieldInfo
		{
			public object Value      = null;
			public bool   IsModified = false;
			public FieldInfo FieldInfo = null;

			public RuntimeFieldInfo(object       i_Value,
			                        bool         i_IsModified,
			                        FieldInfo i_FieldInfo)
			{
				Value      = i_Value;
				IsModified = i_IsModified;
				FieldInfo  = i_FieldInfo;
			}
		}
	}
}
