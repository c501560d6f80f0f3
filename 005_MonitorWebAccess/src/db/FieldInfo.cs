using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;

namespace MonitorWebAccess.db
{
	/**
	 * This class describes a filed in a tables scheme
	 */
	public class FieldInfo
	{
		/// <summary>
		/// Size 0 means no length is written in the type string.
		/// </summary>
		protected int m_Size;
		protected string m_Name = string.Empty;
		/// <summary>
		/// NText is the default type when a constructor gives none.
		/// </summary>
		protected SqlDbType m_Type = SqlDbType.NText;
		protected bool m_IsNullable = true;
		protected List<ConstraintBase> m_ConstraintArray = new List<ConstraintBase>();

		internal FieldInfo(string i_Name)
		{
			m_Name = i_Name;
			m_Type = SqlDbType.NText;
			m_Size = 0;
		}

		internal FieldInfo(string i_Name, SqlDbType i_Type)
		{
			m_Name = i_Name;
			m_Type = i_Type;
			m_Size = 0;
		}

		internal FieldInfo(string i_Name, SqlDbType i_Type, int i_Size)
		{
			m_Name = i_Name;
			m_Type = i_Type;
			m_Size = i_Size;
		}

		/**
		 * Constraints belonging to the field
		 */
		public List<ConstraintBase> ConstraintArray { get { return m_ConstraintArray; } }

		/// <summary>
		/// A null value is sent as DBNull, so the database gets SQL NULL.
		/// </summary>
		public SqlParameter ToSqlParameter(string i_Name, object i_Value)
		{
			SqlParameter parameter = new SqlParameter(i_Name, m_Type);
			parameter.Value = (i_Value == null) ? Convert.DBNull : i_Value;
			return parameter;
		}

		/**
		 * Field name
		 */
		public string Name
		{
			get	{ return m_Name; }
		}

		/**
		 * Data type
		 */
		public SqlDbType Type
		{
			get	{ return m_Type; }
			set	{ m_Type = value; }
		}

		/**
		 * Specifies the data type size (e.g. 30 characters in a nvarchar(30) type)
		 * Only applicable to Bytearray, string types.
		 */
		public int Size
		{
			get	{ return m_Size; }
			set { m_Size = value; }
		}

		public bool IsNullable
		{
			get { return m_IsNullable; }
			set { m_IsNullable = value; }
		}

		/**
		 * Returns string specifing data type and optionally size of the field.
		 * Used for generation of create table query.
		 */
		public string ToTypeString()
		{
			// Size is used only for length-bearing types; any other type ignores m_Size, e.g.
			// BigInt stays "BigInt".
			int size = 0;
			switch (Type)
			{
			case SqlDbType.Binary:
			case SqlDbType.Char:
			case SqlDbType.NChar:
			case SqlDbType.NVarChar:
			case SqlDbType.VarBinary:
			case SqlDbType.VarChar:
				size = m_Size;
				break;
			}

			// Example: NVarChar with size 64 gives "NVarChar (64)", and size 0 gives "NVarChar".
			if (size == 0)
			{
				return Type.ToString();
			}

			StringBuilder buf = new StringBuilder();
			buf.Append(Type.ToString());
			buf.Append(" (");
			buf.Append(size);
			buf.Append(')');
			return buf.ToString();
		}

		/**
		 * Returns string containing fields' constraints.
		 * Used for generation of create table query.
		 */
		public string ToConstraintString()
		{
			// No constraints give an empty string, so the column clause ends with a trailing
			// space.
			if (m_ConstraintArray.Count == 0)
			{
				return string.Empty;
			}
			StringBuilder buf = new StringBuilder();
			bool firstIteration = true;

			foreach(ConstraintBase constraint in m_ConstraintArray)
			{
				if (firstIteration)
				{
					firstIteration = false;
				}
				else
				{
					buf.Append(" ");
				}
				buf.Append(constraint.ToString());
			}
			return buf.ToString();
		}


		/**
		 * Returns the string with column description for 'create table' query.
		 */
		public string ToCreateTableQuery()
		{
			StringBuilder buf = new StringBuilder();
			buf.Append(Name);
			buf.Append(' ');

			buf.Append(ToTypeString());
			buf.Append(' ');

			// Columns are nullable unless IsNullable is set to false.
			if (false == IsNullable)
			{
				buf.Append("NOT NULL");
				buf.Append(' ');
			}
			
			buf.Append(ToConstraintString());
			return buf.ToString();
		}
	}
}
