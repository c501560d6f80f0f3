/*
 * Base for table schemes. The constructor creates the field map and calls the subclass's
 * fillFields, whose addField calls register the column descriptions. The IScheme members then
 * expose the table name, that map, and a primary key built from the fields carrying a
 * PrimaryKeyConstraint.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace MonitorWebAccess.db
{
	public abstract class ISchemeImpl : IScheme
	{
		protected abstract void fillFields();
		protected abstract string getTableName();

		private IDictionary<string, FieldInfo> m_FieldMap;

		public ISchemeImpl()
		{
			m_FieldMap = new Dictionary<string, FieldInfo>(new PStringNoCaseComparer());
			// This runs before any subclass constructor body, so fillFields must not depend on
			// instance fields that the subclass sets there.
			fillFields();
		}

		#region IScheme Members

		string IScheme.TableName
		{
			get { return getTableName(); }
		}

		IDictionary<string, FieldInfo> IScheme.Fields
		{
			get { return m_FieldMap; }
		}

		IPrimaryKey IScheme.CreatePrimaryKey()
		{
			PrimaryKey l_PrimaryKey = new PrimaryKey();

			foreach (FieldInfo l_FieldInfo in m_FieldMap.Values)
			{
				// Matches only the exact PrimaryKeyConstraint type; the break ensures each key
				// field is added once even if it carries several such constraints.
				foreach (ConstraintBase l_Constraint in l_FieldInfo.ConstraintArray)
					if (l_Constraint.GetType().Equals(typeof(PrimaryKeyConstraint)))
					{
						l_PrimaryKey.AddFieldInfo(l_FieldInfo);
						break;
					}
			}

			return l_PrimaryKey;
		}

		#endregion

		protected FieldInfo addField(string i_Name)
		{
			FieldInfo l_FieldInfo = new FieldInfo(i_Name);
			// Indexer assignment, so a repeated name replaces the earlier definition instead of
			// throwing.
			m_FieldMap[i_Name] = l_FieldInfo;
			return l_FieldInfo;
		}

		protected FieldInfo addField(string i_Name, SqlDbType i_Type)
		{
			FieldInfo l_FieldInfo = new FieldInfo(i_Name, i_Type);
            m_FieldMap[i_Name] = l_FieldInfo;
			return l_FieldInfo;
		}

		protected FieldInfo addField(string i_Name, SqlDbType i_Type, int i_Size)
		{
			FieldInfo l_FieldInfo = new FieldInfo(i_Name, i_Type, i_Size);
            m_FieldMap[i_Name] = l_FieldInfo;
			return l_FieldInfo;
		}
	}

}
