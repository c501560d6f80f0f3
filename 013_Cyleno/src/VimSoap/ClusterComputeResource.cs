/*
 * Holds one cluster's name, parent reference, high-availability and load-balancing flags and
 * capacity totals, read once from a property retrieval result. CreatePropertySpec names the
 * property paths to fetch for the cluster type, and the constructor reads back the same paths from
 * an ObjectContentAccessor, so the two lists must stay in step. The values are set only during
 * construction and are exposed afterwards through read-only properties.
 */
using VimApi;

namespace Cyleno.VimSoap
{
    public class ClusterComputeResource : Entity
    {
        #region prop and type names
        internal const string type_name = "ClusterComputeResource";
        internal const string prop_name = "name";
        internal const string prop_parent = "parent";
        /// <summary>
        /// Dotted paths reach into nested data objects of the cluster; each one the constructor
        /// reads must also be listed in CreatePropertySpec's pathSet, or it is not retrieved.
        /// </summary>
        internal const string prop_cfg_das_enabled = "configuration.dasConfig.enabled";
        internal const string prop_cfg_drs_enabled = "configuration.drsConfig.enabled";
        internal const string prop_sum_totalCpu = "summary.totalCpu";
        internal const string prop_sum_totalMem = "summary.totalMemory";
        internal const string prop_sum_numHost = "summary.numHosts";
        internal const string prop_sum_numCpuCores = "summary.numCpuCores";
        #endregion
        
        protected bool m_DasEnabled;
        protected bool m_DrsEnabled;
        protected int m_TotalCpu;
        protected long m_TotalMemory;
        protected int m_NumHost;
        protected int m_NumCpuCores;

        /// <summary>
        /// Fills every field from one retrieved object's properties; the VimObject passed to the
        /// base class identifies the cluster itself, and m_Name and m_ParentId belong to that base
        /// class.
        /// </summary>
        internal ClusterComputeResource(ObjectContentAccessor i_Content)
            : base(i_Content.VimObject)
        {
            m_Name = i_Content.Find<string>(prop_name);
            ManagedObjectReference l_Parent = i_Content.Find<ManagedObjectReference>(prop_parent);
            // Only the parent reference's Value string is kept; with no parent reference the field
            // is left as the base class set it.
            if (l_Parent != null)
            {
                m_ParentId = l_Parent.Value;
            }
            m_DasEnabled = i_Content.Find<bool>(prop_cfg_das_enabled);
            m_DrsEnabled = i_Content.Find<bool>(prop_cfg_drs_enabled);
            m_TotalCpu = i_Content.Find<int>(prop_sum_totalCpu);
            m_TotalMemory = i_Content.Find<long>(prop_sum_totalMem);
            m_NumHost = i_Content.Find<int>(prop_sum_numHost);
            // numCpuCores is read as a short and widened into the int field.
            m_NumCpuCores = i_Content.Find<short>(prop_sum_numCpuCores);
        }

        /// <summary>
        /// Create a property specification and return it
        /// </summary>
        public static PropertySpec CreatePropertySpec()
        {
            PropertySpec l_PropertySpec = new PropertySpec();
            l_PropertySpec.type = type_name;
            // all=false limits retrieval to pathSet; allSpecified must also be true, or the
            // serializer leaves the all flag out of the request.
            l_PropertySpec.all = false;
            l_PropertySpec.allSpecified = true;
            l_PropertySpec.pathSet = new string[]
                {
                    prop_name,
                    prop_parent,
                    prop_cfg_das_enabled,
                    prop_cfg_drs_enabled,
                    prop_sum_totalCpu,
                    prop_sum_totalMem,
                    prop_sum_numHost,
                    prop_sum_numCpuCores
                };
            return l_PropertySpec;
        }

        public int NumCpuCores
        {
            get { return m_NumCpuCores; }
        }

        public int NumHost
        {
            get { return m_NumHost; }
        }

        public long TotalMemory
        {
            get { return m_TotalMemory; }
        }

        public int TotalCpu
        {
            get { return m_TotalCpu; }
        }

        public bool DrsEnabled
        {
            get { return m_DrsEnabled; }
        }

        public bool DasEnabled
        {
            get { return m_DasEnabled; }
        }
    }
}
