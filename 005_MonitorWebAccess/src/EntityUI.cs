/*
 * Pairs an Entity with a parent ID used for display. That ID starts as the entity's ParentID and
 * can be changed without altering the entity.
 */
using System.Security.Cryptography;
using System.Data.SqlClient;

namespace MonitorWebAccess
{
    public class EntityUI
	{
		protected Entity m_Entity;
		protected long m_UIParentID;

		internal EntityUI(Entity i_Entity)
		{
			m_Entity = i_Entity;
			m_UIParentID = i_Entity.ParentID;
		}
		
		public Entity Entity
		{
			get { return m_Entity; }
		}
		public long UIParentID
		{
			get { return m_UIParentID; }
			set { m_UIParentID = value; }
		}
	}
}
