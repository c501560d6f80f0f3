/*
 * Defines, for each Visio report kind, which object types and parent-child connector types are
 * kept, and turns each list into string names. Objects are named by their VIObjectType name.
 * Connectors are named by the parent name followed by the child name, so the VMFile to Snapshot
 * pair becomes "VMFileSnapshot", the same form DataSetAux uses for connector type names. Each
 * public property builds a new array on every read, with object names first and connector names
 * after, so callers can change the result without affecting the static lists. The free-space
 * filter is a fixed list of names rather than one derived from type pairs.
 */
namespace DataSets
{
    /// <summary>
    /// One parent-to-child connector entry; the report filters read its two fields to build the
    /// connector name.
    /// </summary>
    public class VIConnType 
    {
        public VIObjectType mParentTyp;
        public VIObjectType mChildTyp;

        public VIConnType(VIObjectType parent, VIObjectType child)
        {
            mParentTyp = parent;
            mChildTyp = child;
        }
    }
    public class DataSetReport
    {
        /// <summary>
        /// Object types whose names head the configuration filter array, in this order.
        /// </summary>
        private static VIObjectType[] VisioConfigurationReportObjFilter =
{
                VIObjectType.VMFile,
                VIObjectType.Snapshot,
                VIObjectType.Issue,
                VIObjectType.VirtualDisk,
                VIObjectType.NetworkAdapter,
                VIObjectType.Datacenter
            };
 
        /// <summary>
        /// Connector pairs for the configuration report. Entry order only sets order in the
        /// returned array, and each name is built parent first, so VirtualDisk to VMFile gives
        /// "VirtualDiskVMFile".
        /// </summary>
        private static VIConnType[] VisioConfigurationReportConnFilter = 
{
                new VIConnType(VIObjectType.VMFile, VIObjectType.Snapshot),
                new VIConnType(VIObjectType.VMFile, VIObjectType.VirtualDisk),
                new VIConnType(VIObjectType.VMFile, VIObjectType.Issue),
                new VIConnType(VIObjectType.VMFile, VIObjectType.NetworkAdapter),
                
                new VIConnType(VIObjectType.Snapshot, VIObjectType.Datacenter),
                new VIConnType(VIObjectType.Snapshot, VIObjectType.Snapshot),
                new VIConnType(VIObjectType.Snapshot, VIObjectType.Datacenter),

                new VIConnType(VIObjectType.VirtualDisk, VIObjectType.Snapshot),
                new VIConnType(VIObjectType.VirtualDisk, VIObjectType.VMFile),
                new VIConnType(VIObjectType.VirtualDisk, VIObjectType.NetworkAdapter),

                new VIConnType(VIObjectType.NetworkAdapter, VIObjectType.Snapshot),
            
                new VIConnType(VIObjectType.VirtualDisk,VIObjectType.VirtualDisk),

            };

        /// <summary>
        /// Returns 18 strings: the six object names, then the twelve connector names built from the
        /// pairs above.
        /// </summary>
        public static string[] VisioConfigurationFilter
        {
            get
            {
                System.Collections.Generic.List<string> filter = new System.Collections.Generic.List<string> ();
                foreach(VIObjectType t in VisioConfigurationReportObjFilter)
                    filter.Add(t.ToString()); 

                foreach(VIConnType c in VisioConfigurationReportConnFilter)
                    filter.Add(c.mParentTyp.ToString() + c.mChildTyp.ToString());

                return filter.ToArray();
            }
        }

        /// <summary>
        /// Object types whose names head the network filter array.
        /// </summary>
        private static VIObjectType[] VisioNetworkReportObjFilter =
{
                VIObjectType.VirtualMachine,
                VIObjectType.HostSystem,
                VIObjectType.HostVirtualSwitch,
                VIObjectType.PhysicalNic,
                VIObjectType.OrphanedVirtualMachine,
                VIObjectType.VI,
                VIObjectType.Network,
                VIObjectType.Datacenter
            };

        private static VIConnType[] VisioNetworkReportConnFilter = 
{
                new VIConnType(VIObjectType.VI, VIObjectType.HostSystem),
                new VIConnType(VIObjectType.HostSystem, VIObjectType.VirtualMachine),
                new VIConnType(VIObjectType.VI, VIObjectType.Network),
                new VIConnType(VIObjectType.VirtualMachine, VIObjectType.Datacenter),
                new VIConnType(VIObjectType.VI, VIObjectType.OrphanedVirtualMachine),
                new VIConnType(VIObjectType.OrphanedVirtualMachine, VIObjectType.HostSystem),

                new VIConnType(VIObjectType.VirtualMachine, VIObjectType.PhysicalNic),
                new VIConnType(VIObjectType.VirtualMachine, VIObjectType.HostVirtualSwitch),
                new VIConnType(VIObjectType.Network, VIObjectType.Datacenter),
            };


        /// <summary>
        /// Returns 17 strings, the eight object names then nine connector names; the pair VI to
        /// HostSystem yields "VIHostSystem".
        /// </summary>
        public static string[] VisioNetworkFilter
        {
            get 
            {
                System.Collections.Generic.List<string> filter = new System.Collections.Generic.List<string>();
                foreach(VIObjectType t in VisioNetworkReportObjFilter)
                    filter.Add(t.ToString()); 

                foreach(VIConnType c in VisioNetworkReportConnFilter)
                    filter.Add(c.mParentTyp.ToString() + c.mChildTyp.ToString());

                return filter.ToArray();
            }
        }

        private static VIObjectType[] VisioStorageReportObjFilter =
{
                VIObjectType.Storage,
                VIObjectType.SharedStorage,
                VIObjectType.VI,
                VIObjectType.Datacenter
            };

        private static VIConnType[] VisioStorageReportConnFilter = 
{
                new VIConnType(VIObjectType.VI, VIObjectType.Storage),
                new VIConnType(VIObjectType.VI, VIObjectType.SharedStorage),
                new VIConnType(VIObjectType.Storage, VIObjectType.Datacenter),
                new VIConnType(VIObjectType.SharedStorage, VIObjectType.Datacenter),
            };
  
        /// <summary>
        /// Returns 8 strings, the four storage object names then four connector names such as
        /// "StorageDatacenter".
        /// </summary>
        public static string[] VisioStorageFilter
        {
            get
            {
                System.Collections.Generic.List<string> filter = new System.Collections.Generic.List<string>();
                foreach (VIObjectType t in VisioStorageReportObjFilter)
                    filter.Add(t.ToString());

                foreach (VIConnType c in VisioStorageReportConnFilter)
                    filter.Add(c.mParentTyp.ToString() + c.mChildTyp.ToString());

                return filter.ToArray();
            }
        }

        /// <summary>
        /// Unlike the other filters, this list is written out by hand. It holds the two storage
        /// object names, then plain and storage-kind-suffixed names for the free, medium and full
        /// datastore categories: eleven strings, none derived from VIConnType pairs.
        /// </summary>
        public static string[] VisioStorageFreeSpaceFilter
        {
            get
            {
                System.Collections.Generic.List<string> filter = new System.Collections.Generic.List<string>();
                filter.Add(VIObjectType.Storage.ToString());
                filter.Add(VIObjectType.SharedStorage.ToString());
                filter.Add("FreeDatastore");
                filter.Add("MediumDatastore");
                filter.Add("FullDatastore");
                filter.Add("FreeDatastoreStorage");
                filter.Add("FreeDatastoreSharedStorage");
                filter.Add("MediumDatastoreStorage");
                filter.Add("MediumDatastoreSharedStorage");
                filter.Add("FullDatastoreStorage");
                filter.Add("FullDatastoreSharedStorage");
                return filter.ToArray();
            }

        }
    }
}
