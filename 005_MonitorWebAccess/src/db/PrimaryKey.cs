/*
 * Composite primary key held as an ordered list of columns with their values. A scheme adds the
 * column descriptions, the values are then filled from a data reader or set by index or name, and
 * ToSqlFilter turns the key into an equality filter joined with AND across all its columns.
 */
using System.Collections.Generic;
using System.Data.SqlClient;

namespace MonitorWebAccess.db
{
    public class PrimaryKey : IPrimaryKey
    {
        #region Members

        public class Field
        {
            public FieldInfo Info;
            public object Value;

            internal Field(FieldInfo i_Info)
            {
                Info = i_Info;
                Value = null;
            }

            internal Field(FieldInfo i_Info, object i_Value)
            {
                Info = i_Info;
                Value = i_Value;
            }
        }


        /// <summary>
        /// Order matters: GetValue and SetValue by index, and the filter order, follow the order in
        /// which fields were added.
        /// </summary>
        protected IList<Field> m_Fields = new List<Field>();
        #endregion

        #region Construction + Initialization

        internal void AddFieldInfo(FieldInfo i_Info)
        {
            m_Fields.Add(new Field(i_Info));
        }

        internal void AddField(FieldInfo i_Info, object i_Value)
        {
            m_Fields.Add(new Field(i_Info, i_Value));
        }
        #endregion

        /// <summary>
        /// Looks each key column up in the reader by its name, so the reader's result set must
        /// contain every key column.
        /// </summary>
        void IPrimaryKey.LoadFromReader(SqlDataReader i_SqlReader)
        {
            foreach (Field l_Field in m_Fields)
                l_Field.Value = i_SqlReader.GetValue(i_SqlReader.GetOrdinal(l_Field.Info.Name));
        }

        int IPrimaryKey.ColumnCount
        {
            get
            {
                return m_Fields.Count;
            }
        }

        FieldInfo IPrimaryKey.GetInfo(int i_Index)
        {
            return m_Fields[i_Index].Info;
        }

        object IPrimaryKey.GetValue(int i_Index)
        {
            return m_Fields[i_Index].Value;
        }

        void IPrimaryKey.SetValue(int i_Index, object i_Value)
        {
            m_Fields[i_Index].Value = i_Value;
        }

        /// <summary>
        /// Matches names without regard to case and updates only the first match; an unknown name
        /// changes nothing and raises no error.
        /// </summary>
        void IPrimaryKey.SetValue(string i_Name, object i_Value)
        {
            foreach (Field l_Field in m_Fields)
                if (string.Compare(l_Field.Info.Name, i_Name, true) == 0)
                {
                    l_Field.Value = i_Value;
                    break;
                }
        }


        /// <summary>
        /// Needs at least one field. Filters nest to the left, so keys (a, b, c) give ((a = va) AND
        /// (b = vb)) AND (c = vc).
        /// </summary>
        ISqlFilter IPrimaryKey.ToSqlFilter()
        {
            ISqlFilter l_Filter = new FieldFilter(m_Fields[0].Info.Name, m_Fields[0].Value);
            ISqlFilter l_CurrentFilter = l_Filter;
            for (int l_Indx = 1; l_Indx < m_Fields.Count; ++l_Indx)
                l_CurrentFilter = new AndFilter(l_CurrentFilter, new FieldFilter(m_Fields[l_Indx].Info.Name, m_Fields[l_Indx].Value));

            return l_CurrentFilter;
        }
    }
}
