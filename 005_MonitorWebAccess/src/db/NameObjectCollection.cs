/*
 * Name-keyed object store that exposes the protected set and get operations of
 * NameObjectCollectionBase through public methods and an indexer.
 */
using System;

namespace MonitorWebAccess.db
{
    public class NameObjectCollection : System.Collections.Specialized.NameObjectCollectionBase
    {
        public void Set(String i_Name, Object i_Value)
        {
            // BaseSet replaces the value of the first entry with this name, or adds a new entry if
            // none exists.
            BaseSet(i_Name, i_Value);
        }

        public Object Get(String i_Name)
        {
            // BaseGet returns null both for a missing name and for a stored null.
            return BaseGet(i_Name);
        }

        public Object this[String i_Name]
        {
            get
            {
                return Get(i_Name);
            }
            set
            {
                Set(i_Name, value);
            }
        }
    }
}
