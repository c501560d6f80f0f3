/*
 * Tree node that pairs one EntityUI with a mutable list of child nodes, for building an entity
 * hierarchy.
 */
using System.Collections.Generic;
using MonitorWebAccess.db;

namespace MonitorWebAccess
{
    public class EntityHierarchy
    {
        protected EntityUI m_Entity;
        /// <summary>
        /// Starts empty; callers add children through the Childs property, which hands out this
        /// same list.
        /// </summary>
        protected IList<EntityHierarchy> m_Childs = new List<EntityHierarchy>();

        internal EntityHierarchy(EntityUI i_Object)
        {
            m_Entity = i_Object;
        }

        /// <summary>
        /// Delegates to the wrapped EntityUI, so it reflects whatever entity that object holds at
        /// the time of the call.
        /// </summary>
        public Entity Entity
        {
            get
            {
                return m_Entity.Entity;
            }
        }

        public EntityUI EntityUI
        {
            get
            {
                return m_Entity;
            }
        }

        public IList<EntityHierarchy> Childs
        {
            get
            {
                return m_Childs;
            }
        }
    }
}
