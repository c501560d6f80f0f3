/*
 * Adds primary-key lookups to ReadOnlyTable, taking the table name from the IScheme it holds.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace MonitorWebAccess.db
{
	public abstract class Table<_obj_t> : ReadOnlyTable<_obj_t>
	{
		protected IScheme m_Scheme;

		protected Table(Connection i_Connection, IScheme i_Scheme)
			: base(i_Connection)
		{
			m_Scheme = i_Scheme;
		}

		protected override string _tableName
		{
			get { return m_Scheme.TableName; }
		}

		public _obj_t FindObject(IPrimaryKey i_PrimaryKey)
		{
			IList<_obj_t> l_List = Load(i_PrimaryKey.ToSqlFilter(), null);

			// No match gives default(_obj_t), which is null for reference types; with several
			// matches the first one is returned.
			if (l_List.Count == 0)
				return default(_obj_t);
			else
				return l_List[0];
		}

		public _obj_t GetObject(IPrimaryKey i_PrimaryKey)
		{
			_obj_t l_Object = FindObject(i_PrimaryKey);
			// Turns the not-found case from FindObject into an ObjectNotFoundException.
			if (l_Object == null)
				throw new ObjectNotFoundException();

			return l_Object;
		}
	}
}
