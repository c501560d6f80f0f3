/*
 * Read-only layer over one table that builds SELECT and COUNT statements through nested command
 * initializers and runs them with QueryBase. SelectCommandInitializer joins an optional TOP clause
 * or aggregate column expression with the bracketed table name from _tableName. It then lets the
 * filter and sorter append their own text and parameters after where and order by. Load, GetCount
 * and OpenEnum are thin wrappers that pass null for any filter or sorter they do not take, and
 * getObjects and getCount can be overridden.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;

namespace MonitorWebAccess.db
{
	public abstract class ReadOnlyTable<_obj_t> : QueryBase<_obj_t>
	{
		public class TopFilter
		{
			/// <summary>
			/// Count limits the number of rows and Percent a share of them; WITH TIES is appended
			/// only when requested.
			/// </summary>
			public enum Type { Count, Percent };

			protected Type m_Type;
			protected string m_Expression;
			protected bool m_WithTies;

			public TopFilter(int i_Count)
			{
				m_Type = Type.Count;
				// The count is turned into text once, here, and spliced into the statement later.
				m_Expression = i_Count.ToString();
				m_WithTies = false;
			}

			public TopFilter(Type i_Type, int i_Count, bool i_WithTies)
			{
				m_Type = i_Type;
				m_Expression = i_Count.ToString();
				m_WithTies = i_WithTies;
			}

			public override string ToString()
			{
				StringBuilder l_Builder = new StringBuilder();

				// Produces, for example, "TOP 10", or "TOP 5 PERCENT WITH TIES" for (Percent, 5,
				// true).
				l_Builder.Append("TOP ");
				l_Builder.Append(m_Expression);
				if (m_Type == Type.Percent)
					l_Builder.Append(" PERCENT");
				if (m_WithTies)
					l_Builder.Append(" WITH TIES");

				return l_Builder.ToString();
			}
		}

		public interface ISelectQueryFields
		{
			string ToString();
		}

		public class SelectQueryMaxField : ISelectQueryFields
		{
			protected string m_FieldName;

			public SelectQueryMaxField(string i_FieldName)
			{
				m_FieldName = i_FieldName;
			}

			/// <summary>
			/// Explicit implementation, so this text is produced only through an ISelectQueryFields
			/// reference, as InitCommand uses; it yields "MAX(&lt;field name&gt;)".
			/// </summary>
			string ISelectQueryFields.ToString()
			{
				StringBuilder l_Builder = new StringBuilder();

				l_Builder.Append("MAX(");
				l_Builder.Append(m_FieldName);
				l_Builder.Append(')');

				return l_Builder.ToString();
			}
		}

		public class SelectQueryMinField : ISelectQueryFields
		{
			protected string m_FieldName;

			public SelectQueryMinField(string i_FieldName)
			{
				m_FieldName = i_FieldName;
			}

			string ISelectQueryFields.ToString()
			{
				StringBuilder l_Builder = new StringBuilder();

				l_Builder.Append("MIN(");
				l_Builder.Append(m_FieldName);
				l_Builder.Append(')');

				return l_Builder.ToString();
			}
		}

		public class SelectCommandInitializer : ISqlCommandInitializer
		{
			protected ISqlFilter m_SqlFilter;
			protected ISqlSorter m_SqlSorter;
			protected TopFilter  m_TopFilter;
			protected ReadOnlyTable<_obj_t> m_Container;
			protected ISelectQueryFields m_QueryFields;

			/// <summary>
			/// None of the constructors sets both a TOP filter and query fields, so a statement
			/// carries at most one of them.
			/// </summary>
			internal SelectCommandInitializer(ReadOnlyTable<_obj_t> i_Container,
			                                  ISqlFilter i_SqlFilter,
			                                  ISqlSorter i_SqlSorter)
			{
				m_Container = i_Container;
				m_SqlFilter = i_SqlFilter;
				m_SqlSorter = i_SqlSorter;
				m_TopFilter = null;
				m_QueryFields = null;
			}

			internal SelectCommandInitializer(ReadOnlyTable<_obj_t> i_Container,
											  ISqlFilter i_SqlFilter,
											  ISqlSorter i_SqlSorter,
											  TopFilter  i_TopFilter)
			{
				m_Container = i_Container;
				m_SqlFilter = i_SqlFilter;
				m_SqlSorter = i_SqlSorter;
				m_TopFilter = i_TopFilter;
				m_QueryFields = null;
			}

			internal SelectCommandInitializer(ReadOnlyTable<_obj_t> i_Container,
			                                  ISqlFilter i_SqlFilter,
			                                  ISqlSorter i_SqlSorter,
			                                  ISelectQueryFields i_Fields)
			{
				m_Container = i_Container;
				m_SqlFilter = i_SqlFilter;
				m_SqlSorter = i_SqlSorter;
				m_TopFilter = null;
				m_QueryFields = i_Fields;
			}

			void ISqlCommandInitializer.InitCommand(SqlCommand i_Command)
			{
				i_Command.CommandType = CommandType.Text;

				StringBuilder l_Builder = new StringBuilder();
				l_Builder.Append("SELECT ");
				// With TOP 10 and no query fields the text starts "SELECT TOP 10  *"; with a MIN
				// field and no TOP it starts "SELECT  MIN(...)".
				if (m_TopFilter != null)
					l_Builder.Append(m_TopFilter.ToString());
				l_Builder.Append(' ');
				if (m_QueryFields != null)
				{
					l_Builder.Append(' ');
					l_Builder.Append(m_QueryFields.ToString());
				}
				else
					l_Builder.Append(" *");
				// The brackets quote the table name as a single identifier.
				l_Builder.Append(" FROM [");
				l_Builder.Append(m_Container._tableName);
				l_Builder.Append(']');
				i_Command.CommandText = l_Builder.ToString();

				// The filter is appended before the sorter because SQL requires WHERE ahead of
				// ORDER BY; a null filter or sorter drops its clause entirely.
				if (m_SqlFilter != null)
				{
					i_Command.CommandText += " where ";
					m_SqlFilter.AppendToSqlCommand(i_Command);
				}

				if (m_SqlSorter != null)
				{
					i_Command.CommandText += " order by ";
					m_SqlSorter.AppendToSqlCommand(i_Command);
				}
			}
		}

		public class SqlCountCommandInitializer : ISqlCommandInitializer
		{
			protected ISqlFilter m_SqlFilter;
			protected ReadOnlyTable<_obj_t> m_Container;

			internal SqlCountCommandInitializer(ReadOnlyTable<_obj_t> i_Container,
			                                    ISqlFilter i_SqlFilter)
			{
				m_Container = i_Container;
				m_SqlFilter = i_SqlFilter;
			}

			void ISqlCommandInitializer.InitCommand(SqlCommand i_Command)
			{
				i_Command.CommandType = CommandType.Text;

				StringBuilder l_Builder = new StringBuilder();
				// The result is a single count, read by getCount via executeScalar.
				i_Command.CommandText = "SELECT count(*) FROM [";
				i_Command.CommandText += m_Container._tableName;
				i_Command.CommandText += ']';

				if (m_SqlFilter != null)
				{
					i_Command.CommandText += " where ";
					m_SqlFilter.AppendToSqlCommand(i_Command);
				}
			}
		}

		protected abstract string _tableName { get; }

		protected ReadOnlyTable(Connection i_Connection)
			: base(i_Connection)
		{ }

		public IList<_obj_t> Load()
		{
			return getObjects(null, null);
		}

		internal IList<_obj_t> Load(ISqlFilter i_SqlFilter,
									ISqlSorter i_SqlSorter)
		{
			return getObjects(i_SqlFilter, i_SqlSorter);
		}

		public Int64 GetCount()
		{
			return getCount(null);
		}

		internal Int64 GetCount(ISqlFilter i_SqlFilter)
		{
			return getCount(i_SqlFilter);
		}

		public void OpenEnum(out ObjectEnum<_obj_t> o_Enumerator)
		{
			// A null filter and sorter select every row, in whatever order the server returns.
			openEnumerator(new SelectCommandInitializer(this, null, null), out o_Enumerator);
		}

		public void OpenEnum(ISqlFilter     i_SqlFilter,
		                     ISqlSorter     i_SqlSorter,
		                     out ObjectEnum<_obj_t> o_Enumerator)
		{
			openEnumerator(new SelectCommandInitializer(this, i_SqlFilter, i_SqlSorter), out o_Enumerator);
		}

		protected virtual IList<_obj_t> getObjects(ISqlFilter i_SqlFilter,
		                                           ISqlSorter i_SqlSorter)
		{
			return execute(new SelectCommandInitializer(this, i_SqlFilter, i_SqlSorter));
		}

		protected virtual long getCount(ISqlFilter i_SqlFilter)
		{
			// The converter result is nullable, and .Value throws InvalidOperationException if it
			// yields no value.
			return Converter.ToInt64(executeScalar(new SqlCountCommandInitializer(this, i_SqlFilter))).Value;
		}
	}
}
