/*
 * Models a resource pool's CPU and memory allocation settings and its runtime usage, read from a
 * property-collector result. ResourcePool's constructor creates one allocation object and one
 * usage object per resource and fills them through internal write-only setters, so the public side
 * is read-only. CreatePropertySpec requests exactly the property paths the constructor reads, so a
 * path added to one list must also be added to the other. Any path missing from the result yields
 * zero, false or the enum's zero value, because Find<T> returns default(T) for absent properties.
 */
namespace Cyleno.VimSoap
{
    using System;

    /// <summary>
    /// Resource pool allocation settings.
    /// </summary>
    public class ResourceAllocation
    {
        protected long m_Reservation;
        protected long m_Limit;
        protected bool m_ExpReservation; 
        /// <summary>
        /// The ResourcePool constructor always overwrites this initial custom value; if the level
        /// path is absent, it stores default(SharesLevel), the enum's zero value.
        /// </summary>
        protected VimApi.SharesLevel m_SharesLevel = VimApi.SharesLevel.custom;
        protected int m_Shares;

        /// <summary>
        /// The internal setters let ResourcePool fill the object in, while code outside the
        /// assembly can only read it through the public getters below.
        /// </summary>
        internal long _Reservation { set { m_Reservation = value; } }
        internal long _Limit { set { m_Limit = value; } }
        internal bool _ExpReservation { set { m_ExpReservation = value; } }
        internal VimApi.SharesLevel _SharesLevel { set { m_SharesLevel = value; } }
        internal int _Shares { set { m_Shares = value; } }

        public long Reservation { get { return m_Reservation; } }
        public long Limit { get { return m_Limit; } }
        public bool ExpReservation { get { return m_ExpReservation; } }
        public VimApi.SharesLevel SharesLevel { get { return m_SharesLevel; } }
        public int Shares { get { return m_Shares; } }
    }

    /// <summary>
    /// Resource pool usage.
    /// </summary>
    public class ResourceUsage
    {
        protected long m_UnreservedForPool;
        protected long m_Usage;
        /// <summary>
        /// Usage follows the same pattern of internal setters and public getters, filled from the
        /// summary runtime paths.
        /// </summary>
        internal long _Usage { set { m_Usage = value; } }
        internal long _UnreservedForPool { set { m_UnreservedForPool = value; } }
        public long UnreservedForPool { get { return m_UnreservedForPool; } }
        public long Usage { get { return m_Usage; } }
    }

    /// <summary>
    /// Resource pool.
    /// </summary>
    public class ResourcePool : Entity
    {
        #region Const

        internal const string type_name = "ResourcePool";

        internal const string prop_name = "name";
        internal const string prop_parent = "parent";

        /// <summary>
        /// A dotted path fetches a single leaf of the nested config, and the result names each
        /// value by the same string, which is how Find locates it.
        /// </summary>
        internal const string prop_cfg_cpualc_sh_shares = "config.cpuAllocation.shares.shares";
        internal const string prop_cfg_cpualc_sh_level = "config.cpuAllocation.shares.level";
        internal const string prop_cfg_cpualc_expResr = "config.cpuAllocation.expandableReservation";
        internal const string prop_cfg_cpualc_limit = "config.cpuAllocation.limit";
        internal const string prop_cfg_cpualc_resr = "config.cpuAllocation.reservation";

        internal const string prop_cfg_malc_sh_shares = "config.memoryAllocation.shares.shares";
        internal const string prop_cfg_malc_sh_level = "config.memoryAllocation.shares.level";
        internal const string prop_cfg_malc_expResr = "config.memoryAllocation.expandableReservation";
        internal const string prop_cfg_malc_limit = "config.memoryAllocation.limit";
        internal const string prop_cfg_malc_resr = "config.memoryAllocation.reservation";

        /// <summary>
        /// These runtime summary values are read once in the constructor; the object does not
        /// refresh them afterwards.
        /// </summary>
        internal const string prop_sum_rt_cpu_unresrfpool = "summary.runtime.cpu.unreservedForPool";
        internal const string prop_sum_rt_cpu_usage = "summary.runtime.cpu.overallUsage";

        internal const string prop_sum_rt_mem_unresrfpool = "summary.runtime.memory.unreservedForPool";
        internal const string prop_sum_rt_mem_usage = "summary.runtime.memory.overallUsage";

        #endregion // Const

        protected ResourceAllocation m_CpuAllocation;
        protected ResourceAllocation m_MemoryAllocation;
        protected ResourceUsage m_CpuUsage;
        protected ResourceUsage m_MemoryUsage;

        internal ResourcePool(ObjectContentAccessor i_Content)
            : base(i_Content.VimObject)
        {
            // parse read results
            m_Name = i_Content.Find<string>(prop_name);
            VimApi.ManagedObjectReference parentRef = i_Content.Find<VimApi.ManagedObjectReference>(prop_parent);
            if (parentRef != null)
            {
                m_ParentId = parentRef.Value;
            }

            // All four objects are created even when properties are missing, so the public getters
            // never return null.
            m_CpuAllocation = new ResourceAllocation();
            m_MemoryAllocation = new ResourceAllocation();
            m_CpuUsage = new ResourceUsage();
            m_MemoryUsage = new ResourceUsage();

            // Each Find<T> unboxes, so T must match the type the server returns for that path; an
            // absent shares value gives 0, and an absent expandable flag gives false.
            m_CpuAllocation._Shares = i_Content.Find<int>(prop_cfg_cpualc_sh_shares);
            m_CpuAllocation._SharesLevel = i_Content.Find<VimApi.SharesLevel>(prop_cfg_cpualc_sh_level);
            m_CpuAllocation._ExpReservation = i_Content.Find<bool>(prop_cfg_cpualc_expResr);
            // The limit and reservation are read as long; when a path is absent the value stays 0.
            m_CpuAllocation._Limit = i_Content.Find<long>(prop_cfg_cpualc_limit);
            m_CpuAllocation._Reservation = i_Content.Find<long>(prop_cfg_cpualc_resr);

            m_MemoryAllocation._Shares = i_Content.Find<int>(prop_cfg_malc_sh_shares);
            m_MemoryAllocation._SharesLevel = i_Content.Find<VimApi.SharesLevel>(prop_cfg_malc_sh_level);
            m_MemoryAllocation._ExpReservation = i_Content.Find<bool>(prop_cfg_malc_expResr);
            m_MemoryAllocation._Limit = i_Content.Find<long>(prop_cfg_malc_limit);
            m_MemoryAllocation._Reservation = i_Content.Find<long>(prop_cfg_malc_resr);

            // The CPU and memory usage values are read the same way, and each becomes 0 when its
            // path is absent from the result.
            m_CpuUsage._UnreservedForPool = i_Content.Find<long>(prop_sum_rt_cpu_unresrfpool);
            m_CpuUsage._Usage = i_Content.Find<long>(prop_sum_rt_cpu_usage);

            m_MemoryUsage._UnreservedForPool = i_Content.Find<long>(prop_sum_rt_mem_unresrfpool);
            m_MemoryUsage._Usage = i_Content.Find<long>(prop_sum_rt_mem_usage);
        }

        public static VimApi.PropertySpec CreatePropertySpec()
        {
            // all = false with allSpecified = true restricts the fetch to the paths listed in
            // pathSet, which are the same constants the constructor reads.
            return new VimApi.PropertySpec()
            {
                type = type_name,
                all = false,
                allSpecified = true,
                pathSet = new String[]
                            { 
                                prop_name, 
                                prop_parent,
                                prop_cfg_cpualc_sh_shares,
                                prop_cfg_cpualc_sh_level,
                                prop_cfg_cpualc_expResr,
                                prop_cfg_cpualc_limit,
                                prop_cfg_cpualc_resr,
                                prop_cfg_malc_sh_shares,
                                prop_cfg_malc_sh_level,
                                prop_cfg_malc_expResr,
                                prop_cfg_malc_limit,
                                prop_cfg_malc_resr,
                                prop_sum_rt_cpu_unresrfpool,
                                prop_sum_rt_cpu_usage,
                                prop_sum_rt_mem_unresrfpool,
                                prop_sum_rt_mem_usage
                            }
            };
        }

        /// <summary>
        /// These properties return the objects built in the constructor, not copies, although their
        /// public side is read-only.
        /// </summary>
        public ResourceAllocation CpuAllocation { get { return m_CpuAllocation; } }
        public ResourceAllocation MemoryAllocation { get { return m_MemoryAllocation; } }
        public ResourceUsage CpuUsage { get { return m_CpuUsage; } }
        public ResourceUsage MemoryUsage { get { return m_MemoryUsage; } }
    }
}
