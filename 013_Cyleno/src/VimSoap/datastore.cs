/*
 * Wraps a storage datastore. The constructor copies the name, URL, space figures, accessibility
 * and type from the info and summary properties. For VMFS stores it also copies the extent disk
 * names and the volume UUID. It records how many machines and hosts reference the store.
 * CreatePropertySpec requests exactly the four properties the constructor reads, so both must be
 * used together. SetParentDatacenter assigns the parent afterwards from a datacenter.
 */
using System;
using VimApi;
using PerfHelperAPI;

namespace Cyleno.VimSoap
{
	public class Datastore : Entity, ICylenoDatastore
	{
		#region *** ICylenoDatastore implementation ***
		public string Url
		{
			get { return m_Url; }
		}

		/// <summary>
		/// Returns the stored array itself, not a copy; it is empty for non-VMFS datastores.
		/// </summary>
		public string[] DiskCanonicalNames()
		{
			return m_DiskCanonicalNames;
		}

		public long DatastoreFreeSpace
		{
			get { return m_FreeSpace; }
		}

		public long DatastoreCapacity
		{
			get { return m_Capacity; }
		}

		public bool IsAccessible
		{
			get { return m_IsAccessible; } 
        }
        #endregion

        /// <summary>
        /// The parent is set here from outside, not from the retrieved properties.
        /// </summary>
        internal void SetParentDatacenter(Datacenter i_Datacenter)
        {
            m_ParentId = i_Datacenter.Id;
        }

        #region *** additional datastore parameters ***
        public int VmCount { get { return m_VmCount; } }
        public int HostCount { get { return m_HostCount; } }
        public String DatastoreType { get { return m_DatastoreType; } }

        public String VmfsUuid { get { return m_VmfsUuid; } }
        #endregion

        internal const string type_name = "Datastore";

		internal const string prop_inf = "info";
		internal const string prop_sum = "summary";
		internal const string prop_vm = "vm";
		internal const string prop_host = "host";

		protected string m_Url;
		protected string[] m_DiskCanonicalNames;
		protected long m_FreeSpace;
		protected long m_Capacity;
		protected bool m_IsAccessible;

        protected String m_DatastoreType;
        protected Int32 m_VmCount;
        protected Int32 m_HostCount;
        /// <summary>
        /// Starts as an empty string so non-VMFS datastores report "" rather than null.
        /// </summary>
        protected String m_VmfsUuid = String.Empty;

		internal Datastore(ObjectContentAccessor i_Content )
			: base(i_Content.VimObject)
		{
			// VIM API 2.1 - Datastore_Info
			DatastoreInfo info = i_Content.Find<DatastoreInfo>(prop_inf);
			m_Name = info.name;
			m_Url = info.url;

            // VIM API 2.x - Datastore_Summary
            DatastoreSummary summary = i_Content.Find<DatastoreSummary>(prop_sum);
            // Free space and capacity are copied as reported by the summary, as long values.
            m_FreeSpace = summary.freeSpace;
            m_Capacity = summary.capacity;
            m_IsAccessible = summary.accessible;
            m_DatastoreType = summary.type;

			// VIM API 2.1 - VmfsDatastoreInfo
            {
                // Only VMFS info carries extents and a volume UUID; other datastore kinds leave
                // the disk name list empty.
                if (info is VmfsDatastoreInfo)
                {
                    var vmfsInfo = (VmfsDatastoreInfo)info;
                    // The array has one slot per extent, filled in extent order with each
                    // partition's disk name.
                    m_DiskCanonicalNames = new string[vmfsInfo.vmfs.extent.Length];
                    Int32 i = 0;
                    foreach (HostScsiDiskPartition part in vmfsInfo.vmfs.extent)
                    {
                        m_DiskCanonicalNames[i] = part.diskName;
                        i++;
                    }

                    m_VmfsUuid = vmfsInfo.vmfs.uuid;
                }
                else
                    m_DiskCanonicalNames = new string[0];

                // Count: VMs and Hosts
                {
                    Array els = i_Content.Find<Array>(prop_vm);
                    // Only the lengths of the vm and host reference arrays are kept, not the
                    // references themselves.
                    m_VmCount = els.Length;
                    els = i_Content.Find<Array>(prop_host);
                    m_HostCount = els.Length;
                }
            }
		}

		public static PropertySpec CreatePropertySpec()
		{
			return new PropertySpec { type = type_name, all = false, allSpecified = true,
										   pathSet = new[] {prop_inf, prop_sum, prop_vm, prop_host}};
		}
	}
}
