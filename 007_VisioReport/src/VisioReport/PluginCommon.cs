/*
 * Defines string constants for object type names, grouped into two static classes. ObjectsTypes
 * holds the accepted type names. SpecialObjectTypes holds extra labels that its own comment marks
 * as not matching VIM object types.
 */
using System;

namespace VisioReport
{
    /// <summary>
    /// Akceptowane typy obiektów
    /// </summary>
    static class ObjectsTypes
    {
        public const string VIRTUAL_MACHINE = "VirtualMachine";
        /// <summary>
        /// The constant's name and its value differ. Any string comparison sees only the value
        /// "VirtualMachineMultipleCards".
        /// </summary>
        public const string VIRTUAL_MACHINE_MANY_NIC = "VirtualMachineMultipleCards";
        public const string OT_VIRTUAL_MACHINE_NO_NETWORK = "VirtualMachineNoNetwork";
        public const string OT_VIRTUAL_MACHINE_ORPHANED = "OrphanedVirtualMachine";
        public const string HOST_SYSTEM = "HostSystem";
        /// <summary>
        /// The OT_ prefix is only part of the constant's name and does not appear in its value.
        /// </summary>
        public const string OT_PHYSICAL_NIC = "PhysicalNic";
        public const string OT_SERVICE_NIC = "ServiceNic";
        public const string OT_HOST_VIRTUAL_SWITCH = "HostVirtualSwitch";
        public const string NETWORK = "Network";
        public const string NETWORK_DISCONNECTED = "NetworkDisconnected";
        public const string OT_VM_KERNEL = "VMKernel";
        public const string OT_SERVICE_CONSOLE = "ServiceConsole";
        public const string OT_TEMPLATE_CONFIG = "TemplateConfig";
        public const string OT_TEMPLATE_RELATIONS = "TemplateRelations";
        public const string LUN = "Lun";
        /// <summary>
        /// "StorageLun" is a different string from LUN's "Lun", so the two never compare equal.
        /// </summary>
        public const string OT_STORAGE_LUN = "StorageLun";
        public const string OT_TARGET = "Target";
        public const string OT_STORAGE_ADAPTER = "StorageAdapter";
        public const string STORAGE = "Storage";
        public const string SHARED_STORAGE = "SharedStorage";
        public const string CLUSTER_COMPUTE_RESOURCE = "ClusterComputeResource";
        public const string DATACENTER = "Datacenter";
        public const string FOLDER = "Folder";
        public const string OT_RESOURCE_POOL = "ResourcePool";
        public const string OT_ROOT_RESOURCE_POOL = "RootResourcePool";
    }
    /// <summary>
    /// Special Object Types - do not correspond to VIM object types
    /// </summary>
    static class SpecialObjectTypes
    {
        /// <summary>
        /// None of these values repeats a value from ObjectsTypes, so the string alone tells which
        /// set a label came from.
        /// </summary>
        public const string VMOTION_CONFIG = "VMotionConfig";
        public const string NO_VMOTION = "NoVmotion";
        public const string NO_REPORT = "NoReport";
        public const string PROBLEM_VM = "ProblemVM";
        public const string RUNNING_VM = "RunningVM";
        public const string ERROR_VM = "ErrorVM";
        /// <summary>
        /// Datastore labels are three separate strings with no ordering between them.
        /// </summary>
        public const string FREEDATASTORE = "FreeDatastore";
        public const string MEDIUMDATASTORE = "MediumDatastore";
        public const string FULLDATASTORE = "FullDatastore";
    }
}
