/*
 * Wraps one property-collector result so its values can be read by name, and builds a Datacenter
 * entity from such a result. The accessor picks its lookup strategy through a delegate. With no
 * property set it uses a stub that returns null. By default it scans the properties linearly, and
 * after EnableFastSearch it uses a dictionary. Datacenter's constructor reads the same three paths
 * that its CreatePropertySpec requests, so the two lists must change together.
 */
namespace Cyleno.VimSoap
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Wrapper for ObjectContent with easy access to properties.
    /// </summary>
    internal class ObjectContentAccessor
    {
        /// <summary>
        /// The raw result; every lookup strategy reads its propSet.
        /// </summary>
        protected VimApi.ObjectContent m_VimObjectContent;
        /// <summary>
        /// Find calls through this delegate, so replacing it changes how every later lookup works
        /// without any branching in Find.
        /// </summary>
        protected GetDelegate getter;
        /// <summary>
        /// Maps property name to value; it stays null until EnableFastSearch runs on content that
        /// has properties.
        /// </summary>
        protected Dictionary<string, object> m_Indexes;

        public ObjectContentAccessor(VimApi.ObjectContent i_VimObjectContent)
        {
            m_VimObjectContent = i_VimObjectContent;
            // Without a property set every lookup returns null, so Find<T> yields default(T) for
            // any name.
            getter = m_VimObjectContent.propSet != null ? new GetDelegate(getSimple) : new GetDelegate(getDummy);
        }

        public VimApi.ManagedObjectReference VimObject
        {
            get { return m_VimObjectContent.obj; }
        }

        /// <summary>
        /// Enables fast search.
        /// </summary>
        /// <remarks>
        /// Can increase memory consumption but improves search complexity from O(N) to O(1)
        /// (if N - number of properties from ObjectContent request).
        /// </remarks>
        public void EnableFastSearch()
        {
            // There is nothing to index, so getter stays the stub that returns null.
            if (m_VimObjectContent.propSet == null)
                return;

            // A second call keeps the existing index and getter.
            if (m_Indexes != null)
                return;

            m_Indexes = new Dictionary<string, object>(m_VimObjectContent.propSet.Length);
            foreach (VimApi.DynamicProperty property in m_VimObjectContent.propSet)
            {
                // This uses indexer assignment, so when names repeat the last value wins, whereas
                // getSimple returns the first match.
                m_Indexes[property.name] = property.val;
            }
            getter = new GetDelegate(getFast);
        }

        /// <summary>
        /// Find property value.
        /// </summary>
        public object Find(string i_PropName)
        {
            return getter(i_PropName);
        }

        public T Find<T>(string i_PropName)
        {
            object val = Find(i_PropName);
            if (val == null)
            {
                // For value types a missing property becomes zero or false; for example, Find<int>
                // of an absent name returns 0, the same as a real 0.
                return default(T);
            }
            // The cast unboxes, so for value types the stored value must be exactly T; reading a
            // boxed int as long throws InvalidCastException.
            return (T)val;
        }

        protected object getFast(string i_PropName)
        {
            object val = null;
            // TryGetValue leaves val null on a miss, so a missing name and a stored null look
            // alike.
            m_Indexes.TryGetValue(i_PropName, out val);
            return val;
        }

        protected object getDummy(string i_PropName)
        {
            return null;
        }

        protected object getSimple(string i_PropName)
        {
            foreach (VimApi.DynamicProperty property in m_VimObjectContent.propSet)
            {
                // The == comparison is ordinal and case-sensitive, and the scan stops at the first
                // matching name.
                if (property.name == i_PropName)
                {
                    return property.val;
                }
            }
            return null;
        }

        protected delegate object GetDelegate(string i_PropName);
    }

    /// <summary>
    /// Datacenter with name, parent and datastores.
    /// </summary>
    public class Datacenter : Entity
    {
        #region Const

        internal const string type_name = "Datacenter";

        internal const string prop_name = "name";
        internal const string prop_parent = "parent";
        internal const string prop_datastores = "datastore";

        #endregion // Const

        protected VimApi.ManagedObjectReference[] m_Datastores;

        internal Datacenter(ObjectContentAccessor i_Content)
            : base(i_Content.VimObject)
        {
            // parse read results
            m_Name = i_Content.Find<string>(prop_name);
            // With no parent reference, m_ParentId keeps whatever value the base class gave it.
            VimApi.ManagedObjectReference parentRef = i_Content.Find<VimApi.ManagedObjectReference>(prop_parent);
            if (parentRef != null)
            {
                m_ParentId = parentRef.Value;
            }
            m_Datastores = i_Content.Find<VimApi.ManagedObjectReference[]>(prop_datastores);
            if (m_Datastores == null)
            {
                // An empty array lets callers iterate Datastores without checking for null.
                m_Datastores = new VimApi.ManagedObjectReference[0];
            }
        }

        public static VimApi.PropertySpec CreatePropertySpec()
        {
            // allSpecified = true makes the XML serializer emit all = false, so only the paths in
            // pathSet are fetched.
            return new VimApi.PropertySpec()
            {
                type = type_name,
                all = false,
                allSpecified = true,
                pathSet = new String[]
                            { 
                                prop_name, 
                                prop_parent,
                                prop_datastores
                            }
            };
        }

        internal VimApi.ManagedObjectReference[] Datastores { get { return m_Datastores; } }
    }
}
