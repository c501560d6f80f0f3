/*
 * Holds string constants, one per connector kind. Most values join two object type names with no
 * separator, parent first. VisioReportsFiltes.GetFilter joins a VIConnType's parent and child
 * names the same way, so HOST_SYSTEM_VIRTUAL_MACHINE equals HostSystem followed by VirtualMachine.
 * The values are compared as plain strings, so their exact spelling and case matter.
 */
namespace VisioReport
{
    static class ConnectorTypes
    {
        /// <summary>
        /// The value spells WithOut with a capital O, and a plain string comparison against it must
        /// match that case exactly.
        /// </summary>
        public const string HOST_SYSTEM_HOST_VIRTUAL_SWITCH_WITHOUT_PHYSICAL_NIC = "HostSystemHostVirtualSwitchWithOutPhysicalNic";
        public const string HOST_VIRTUAL_SWITCH_NETWORK = "HostVirtualSwitchNetwork";
        public const string HOST_SYSTEM_NETWORK = "HostSystemNetwork";
        public const string HOST_SYSTEM_NETWORK_DISCONNECTED = "HostSystemNetworkDisconnected";
        public const string NETWORK_VIRTUAL_MACHINE = "NetworkVirtualMachine";
        public const string NETWORK_DISCONNECTED_VIRTUAL_MACHINE_NO_NETWORK = "NetworkDisconnectedVirtualMachineNoNetwork";
        public const string NETWORK_DISCONNECTED_VIRTUAL_MACHINE = "NetworkDisconnectedVirtualMachine";
        public const string HOST_SYSTEM_PHYSICAL_NIC = "HostSystemPhysicalNic";
        public const string PHYSICAL_NIC_HOST_VIRTUAL_SWITCH = "PhysicalNicHostVirtualSwitch";
        public const string NETWORK_SERVICE_CONSOLE = "NetworkServiceConsole";
        public const string NETWORK_VM_KERNEL = "NetworkVMKernel";
        public const string HOST_SYSTEM_STORAGE = "HostSystemStorage";
        public const string HOST_SYSTEM_SHARED_STORAGE = "HostSystemSharedStorage";
        public const string STORAGE_VIRTUAL_MACHINE = "StorageVirtualMachine";
        public const string SHARED_STORAGE_VIRTUAL_MACHINE = "SharedStorageVirtualMachine";
        public const string RESOURCE_POOL_VIRTUAL_MACHINE = "ResourcePoolVirtualMachine";
        public const string RESOURCE_POOL_RESOURCE_POOL = "ResourcePoolResourcePool";
        public const string FOLDER_DATACENTER = "FolderDatacenter";
        public const string FOLDER_CLUSTER_COMPUTE_RESOURCE = "FolderClusterComputeResource";
        public const string DATACENTER_FOLDER = "DatacenterFolder";
        /// <summary>
        /// Unlike the name, the value spells out ClusterComputeResource in full.
        /// </summary>
        public const string DATACENTER_CLUSTER = "DatacenterClusterComputeResource";
        public const string DATACENTER_HOSTSYSTEM = "DatacenterHostSystem";
        public const string DATACENTER_NETWORK = "DatacenterNetwork";
        public const string CLUSTER_COMPUTE_RESOURCE_VMOTION_CONFIG = "ClusterComputeResourceVMotionConfig";
        public const string VMOTION_CONFIG_SHARED_STORAGE = "VMotionConfigSharedStorage";
        public const string VMOTION_CONFIG_HOST_SYSTEM = "VMotionConfigHostSystem";
        public const string CLUSTER_COMPUTE_RESOURCE_RESOURCE_POOL = "ClusterComputeResourceResourcePool";
        public const string COMPUTE_RESOURCE_RESOURCE_POOL = "ComputeResourceResourcePool";
        public const string FOLDER_FOLDER = "FolderFolder";
        public const string HOST_SYSTEM_VIRTUAL_MACHINE = "HostSystemVirtualMachine";
        /// <summary>
        /// The value writes VMotion as one word, without the split between V and MOTION that the
        /// name has.
        /// </summary>
        public const string HOST_SYSTEM_V_MOTION = "HostSystemVMotion";
        public const string CLUSTER_COMPUTE_RESOURCE_HOST_SYSTEM = "ClusterComputeResourceHostSystem";
        /// <summary>
        /// These last three values are single names, not parent and child pairs.
        /// </summary>
        public const string ACTIVE_PATH_CONNECTOR = "ActivePathConnector";
        public const string DEAD_PATH_CONNECTOR = "DeadPathConnector";
        public const string CONNECTOR = "Connector";
    }
}
