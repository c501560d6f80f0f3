/*
 * Lists the VI property types as an enum and keeps a lazily built table that maps each type to its
 * report text: a base report name and an optional suffix. DataSetAux reads NameBase, ReportName
 * and ReportNameSuffix from this table when it adds properties, joining base and suffix, sometimes
 * with an index between them. The table is an array indexed by the enum's integer value and sized
 * by TYPE_MAX, so enum values and InitProps calls must agree: a value with no InitProp call leaves
 * a null slot. The table is built once, under a lock, on first use.
 */
using System;

namespace DataSets
{
    /// <summary>
    /// Values count up from zero except where they are set explicitly. The integer value is the
    /// table index in DataSetViProp, so inserting a member in the middle shifts every later value
    /// and slot. Aliased pairs such as Name and name share one value and therefore one table entry.
    /// </summary>
    public enum VIPropType
    {
        ConfigIssueCreatedTime = 0,
        ConfigIssueMessage,
        ConfigIssueKey,
        ConfigIssueUserName,
        CustomFieldName,
        CustomFieldValue,
        SnapshotFileName,
        SnapshotFileSize,
        SnapshotFileSizeMBNumeric,
        SnapshotFileModified,
        VMFileName,
        VMFileCapacityGB,
        HA_PowerOffOnIsolation,
        HA_RestartPriority,
        DRS_Enabled,
        DRS_Behavior,
        DRS_Rule,
        Name,
        /// <summary>
        /// The alias takes Name's value 17, and Type continues from it at 18, so the alias adds no
        /// slot.
        /// </summary>
        name = Name,
        Type,
        Parent,
        Guest_OS,
        CPU,
        Memory_MB,
        /// <summary>
        /// HasSnapshots refers forward to Has_snapshots, which is pinned to Memory_MB + 1 = 23, so
        /// both names share slot 23 and Template continues at 24.
        /// </summary>
        HasSnapshots = Has_snapshots,
        Has_snapshots = Memory_MB + 1,
        Template,
        Vmx_File,
        Connection_State,
        connectionState = Connection_State,
        /// <summary>
        /// Same forward-alias pattern: Connection_State is 26 and connectionState shares it;
        /// Power_State is pinned to 27 and powerState shares that, so Annotation lands at 28.
        /// </summary>
        powerState = Power_State,
        Power_State = connectionState + 1,
        Annotation,
        Capacity_GB,
        VirtualDiskLabel,
        VirtualDiskSummary,
        VirtualDiskDiskMode,
        Disk_mode,
        Location,
        Vmdk_File,
        VirtualDiskPhysicalLUN,
        VirtualDiskMappingFile,
        VirtualDiskCompatibilityMode,
        SCSI_controller_name,
        SCSI_controller,
        SCSI_bus_sharing,
        PartitionName,
        PartitionCapacity,
        PartitionCapacityNumeric,
        PartitionFreeSpace,
        PartitionFreeSpaceNumeric,
        HA,
        HA_Admission_control,
        HA_Number_of_host_failures_allowed,
        DRS,
        DRS_Automation_level,
        DRS_Migration_threshold,
        DRSRuleName,
        DRSRuleEnabled,
        DRSRuleType,
        DRSRuleVMs,
        Cpu_level,
        Cpu_shares,
        Cpu_reservation,
        Cpu_limit,
        Cpu_expandable,
        Memory_level,
        Memory_shares,
        Memory_reservation,
        Memory_limit,
        Memory_expandable,
        Summary,
        FS_type,
        Capacity,
        CapacityGB_numeric,
        Free_Space,
        Free_SpaceGB_numeric,
        FS_block_size,
        Remote_Host,
        Remote_Path,
        Multiple_Host_Access,
        NetworkAdapterLabel,
        NetworkAdapterSummary,
        NetworkAdapterMAC,
        NetworkAdapterIP,
        memorySize,
        Manufacturer,
        Model,
        Processors,
        Processor_type,
        Hyperthreading,
        Processor_cores,
        Product,
        Block_Size,
        Device_Name,
        Device_Type,
        Revision,
        SCSI_Level,
        SCSI_Level_Specified,
        Serial_Number,
        Vendor,
        Policy,
        State,
        Target,
        TargetAddressTargetPort,
        Current_Speed_mb,
        Max_Speed_mb,
        Driver,
        iSCSI_Alias,
        iSCSI_Name,

        /// <summary>
        /// PCI is pinned to 107, while iSCSI_Name, counting on from Annotation at 28, ends at 105.
        /// No member has value 106, so its table slot stays null and GetProp(int) returns null for
        /// it.
        /// </summary>
        PCI = 107,
        Status,
        Bus,
        VLANID,
        DHCP,
        IP_Address,
        Subnet_Mask,
        speedMb,
        duplex,
        Number_of_ports,
        MAC_Address,
        VMotion_Enabled,

        /// <summary>
        /// The _LINK_ members, values 119 to 138, are spelled like the link names DataSetAux builds
        /// from "_LINK_" plus a parent type name.
        /// </summary>
        _LINK_DEFAULT_,
        _LINK_PARENT_,
        _LINK_Network_,
        _LINK_NetworkDisconnected_,
        _LINK_SharedStorage_,
        _LINK_Storage_,
        _LINK_HostSystem_,
        _LINK_VirtualMachine_,
        _LINK_OrphanedVirtualMachine_,
        _LINK_HostVirtualSwitch_,
        _LINK_PhysicalNic_,
        _LINK_HostScsiDisk_,
        _LINK_HostParallelScsiHba_,
        _LINK_HostInternetScsiHba_,
        _LINK_Datacenter_,
        _LINK_Folder_,
        _LINK_ClusterComputeResource_,
        _LINK_RootResourcePool_,
        _LINK_ResourcePool_,
        _LINK_VI_,

        CPU_Sockets,
        /// <summary>
        /// moRef is a forward alias of MoRef, which is pinned to CPU_Sockets + 1 = 140.
        /// </summary>
        moRef = MoRef,
        MoRef = CPU_Sockets + 1,
        CDRomMounted,
        Promiscuous_Mode,
        MAC_Address_Changes,
        Forget_Transmits,
        Average_Bandwidth,
        Peak_Bandwidth,
        Burst_Size,
        Load_Balancing,
        Network_Failure_Detection,
        Notify_Switches,
        Failback,
        Active_Adapters,
        Standby_Adapters,
        Unused_Adapters,
        VMNotes,
        VMFileModified,
        Accessible,
        FloppyDriveLabel,
        FloppyDriveSummary,
        CDDVDDriveLabel,
        CDDVDDriveSummary,
        /// <summary>
        /// PermissionGroup is set to 162, which is also the value that counting on from
        /// CDDVDDriveSummary at 161 would give.
        /// </summary>
        PermissionGroup = 162,
        PermissionPrincipal,
        PermissionPropagate,
        PermissionRoleId,
        HasLocalDevices,
        /// <summary>
        /// TYPE_MAX is 167, one past HasLocalDevices, and serves as both the table length and the
        /// NumProps result, so it has to stay the last member.
        /// </summary>
        TYPE_MAX
    }

    /// <summary>
    /// One table entry: a property type and its report name parts. InitProps creates the entries,
    /// but the public constructor lets other code create instances outside the table.
    /// </summary>
    public class DataSetViProp
    {
        private VIPropType mTyp;

        public VIPropType Typ { get { return mTyp; } }

        /// <summary>
        /// NameBase is the enum member name. For a value with two names, the declaration does not
        /// fix which spelling Enum.ToString returns.
        /// </summary>
        public string NameBase { get { return mTyp.ToString (); } }

        private string mReportName;
        public string ReportName { get { return mReportName; } }
        
        private string mReportNameSuffix;
        /// <summary>
        /// Null for every entry whose InitProp call passes null; DataSetAux treats null and empty
        /// alike and appends nothing.
        /// </summary>
        public string ReportNameSuffix { get { return mReportNameSuffix; } }

       
        /// <summary>
        /// Shared table indexed by (int)VIPropType, null until the first lookup; mSyncLock guards
        /// its creation.
        /// </summary>
        private static DataSetViProp[] mProps = null;
        private static object mSyncLock = new object();

        public static DataSetViProp GetProp(VIPropType theTyp)
        {
            InitProps ();

            // Only the upper bound is checked here. A negative value goes on to the array indexer,
            // which throws IndexOutOfRangeException instead of this exception.
            if ((int)theTyp >= mProps.Length)
            {
                throw new InvalidOperationException("Failed in getting VI property for type: '" + theTyp.ToString() + "'.");
            }
            // A slot inside the range can still be empty, as slot 106 is, and then the same
            // exception is thrown as for an out-of-range type.
            if (mProps[(int)theTyp] == null)
            {
                throw new InvalidOperationException("Failed in getting VI property for type: '" + theTyp.ToString() + "'.");
            }
            return mProps[(int)theTyp];
        }

        /// <summary>
        /// Integer lookup over indices 0 to NumProps() - 1. Unlike the enum overload, it returns
        /// null for out-of-range indices and for empty slots instead of throwing.
        /// </summary>
        public static DataSetViProp GetProp(int idx)
        {
            InitProps();

            if (idx >= 0 && idx < NumProps())
            {
                return mProps[idx];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Equals the table length, 167, so a loop from 0 below NumProps() visits every slot, empty
        /// ones included.
        /// </summary>
        public static int NumProps()
        {
            return (int)VIPropType.TYPE_MAX;
        }

        /// <summary>
        /// Writes directly into mProps, so it may only run inside InitProps after the array is
        /// allocated; a second call for the same type overwrites the earlier entry.
        /// </summary>
        private static void InitProp(VIPropType theTyp, string reportName, string reportNameSuff)
        {
            mProps[(int)theTyp] = new DataSetViProp(theTyp, reportName, reportNameSuff);
        }

        private static void InitProps()
        {
            // Every call takes the lock, even after the table exists. The null check inside it
            // builds the array only once, and other callers wait here until all entries are
            // filled.
            lock (mSyncLock)
            {
                if (mProps == null)
                {
                    // The array is assigned before its entries are filled. Readers still see a
                    // full table because both GetProp overloads enter this lock first.
                    mProps = new DataSetViProp[(int)VIPropType.TYPE_MAX];


                    // Entries in a group share a base name and differ by suffix; through
                    // AddPropertyEx with index 1, ConfigIssueMessage reads "Config Issue 1
                    // Message".
                    InitProp(VIPropType.ConfigIssueCreatedTime, "Config Issue", "Created Time");
                    InitProp(VIPropType.ConfigIssueMessage, "Config Issue", "Message");
                    InitProp(VIPropType.ConfigIssueKey, "Config Issue", "Key");
                    InitProp(VIPropType.ConfigIssueUserName, "Config Issue", "User Name");

                    InitProp(VIPropType.CustomFieldName, "Custom Field", "Name");
                    InitProp(VIPropType.CustomFieldValue , "Custom Field", "Value");

                    InitProp(VIPropType.SnapshotFileName, "Snapshot file", "Name");
                    InitProp(VIPropType.SnapshotFileSize, "Snapshot file", "Size");
                    InitProp(VIPropType.SnapshotFileSizeMBNumeric, "Snapshot file", "Size (MB) numeric");
                    InitProp(VIPropType.SnapshotFileModified, "Snapshot file", "Modified");

                    InitProp(VIPropType.VMFileName, "VMFile", "Name");
                    InitProp(VIPropType.VMFileCapacityGB , "VMFile", "Capacity (GB)");

                    // A null suffix leaves the report name standing alone: with index 3, "HA
                    // RestartPriority" becomes "HA RestartPriority 3".
                    InitProp(VIPropType.HA_PowerOffOnIsolation, "HA PowerOffOnIsolation", null);
                    InitProp(VIPropType.HA_RestartPriority, "HA RestartPriority", null);

                    InitProp(VIPropType.DRS_Enabled, "DRS Enabled", null);
                    InitProp(VIPropType.DRS_Behavior, "DRS Behavior", null);
                    InitProp(VIPropType.DRS_Rule, "DRS Rule", null);

                    // Only Name is registered; name shares its value, so GetProp(VIPropType.name)
                    // returns this same entry.
                    InitProp(VIPropType.Name, "Name", null);
                    InitProp(VIPropType.Type, "Type", null);
                    InitProp(VIPropType.Parent, "Parent", null);
                    InitProp(VIPropType.Guest_OS, "Guest OS", null);
                    InitProp(VIPropType.CPU, "CPU", null);
                    InitProp(VIPropType.Memory_MB, "Memory (MB)", null);
                    // Registered under Has_snapshots; HasSnapshots has the same value and reaches
                    // this entry too.
                    InitProp(VIPropType.Has_snapshots, "Has snapshot(s)", null);
                    InitProp(VIPropType.Template, "Template", null);
                    InitProp(VIPropType.Vmx_File, "Vmx File", null);
                    InitProp(VIPropType.Connection_State, "Connection State", null);
                    InitProp(VIPropType.Power_State, "Power State", null);
                    InitProp(VIPropType.Annotation, "Annotation", null);

                    InitProp(VIPropType.Capacity_GB, "Capacity (GB)", null);

                    // Virtual disk entries mix suffixed ones with stand-alone ones such as
                    // Disk_mode, so "Virtual Disk Disk Mode" and "Disk mode" are different report
                    // names.
                    InitProp(VIPropType.VirtualDiskLabel, "Virtual Disk", "Label");
                    InitProp(VIPropType.VirtualDiskSummary, "Virtual Disk", "Summary");
                    InitProp(VIPropType.VirtualDiskDiskMode, "Virtual Disk", "Disk Mode");
                    InitProp(VIPropType.Disk_mode, "Disk mode", null);
                    InitProp(VIPropType.Location, "Location", null);
                    InitProp(VIPropType.Vmdk_File, "Vmdk File", null);
                    InitProp(VIPropType.VirtualDiskPhysicalLUN, "Virtual Disk", "Physical LUN");
                    InitProp(VIPropType.VirtualDiskMappingFile, "Virtual Disk", "Mapping File");
                    InitProp(VIPropType.VirtualDiskCompatibilityMode, "Virtual Disk", "Compatibility Mode");
                    InitProp(VIPropType.SCSI_controller_name, "SCSI controller name", null);
                    InitProp(VIPropType.SCSI_controller, "SCSI controller", null);
                    InitProp(VIPropType.SCSI_bus_sharing, "SCSI bus sharing", null);

                    // AddProperty ignores the suffix, so it would report all five partition
                    // entries as plain "Partition"; only AddPropertyEx tells them apart.
                    InitProp(VIPropType.PartitionName, "Partition", "Name");
                    InitProp(VIPropType.PartitionCapacity, "Partition", "Capacity (GB)");
                    InitProp(VIPropType.PartitionCapacityNumeric, "Partition", "Capacity numeric (GB)");
                    InitProp(VIPropType.PartitionFreeSpace, "Partition", "Free Space (GB)");
                    InitProp(VIPropType.PartitionFreeSpaceNumeric, "Partition", "Free Space numeric (GB)");


                    InitProp(VIPropType.HA, "HA", null);
                    InitProp(VIPropType.HA_Admission_control, "HA Admission control", null);
                    InitProp(VIPropType.HA_Number_of_host_failures_allowed, "HA Number of host failures allowed", null);
                    InitProp(VIPropType.DRS, "DRS", null);
                    InitProp(VIPropType.DRS_Automation_level, "DRS Automation level", null);
                    InitProp(VIPropType.DRS_Migration_threshold, "DRS Migration threshold", null);
                    // The "(DRS) Rule" base keeps these four apart from DRS_Rule, whose report
                    // name is "DRS Rule".
                    InitProp(VIPropType.DRSRuleName, "(DRS) Rule", "Name");
                    InitProp(VIPropType.DRSRuleEnabled, "(DRS) Rule", "Enabled");
                    InitProp(VIPropType.DRSRuleType, "(DRS) Rule", "Type");
                    InitProp(VIPropType.DRSRuleVMs, "(DRS) Rule", "VMs");

                    InitProp(VIPropType.Cpu_level, "Cpu level", null);
                    InitProp(VIPropType.Cpu_shares, "Cpu shares", null);
                    InitProp(VIPropType.Cpu_reservation, "Cpu reservation", null);
                    InitProp(VIPropType.Cpu_limit, "Cpu limit", null);
                    InitProp(VIPropType.Cpu_expandable, "Cpu expandable", null);

                    InitProp(VIPropType.Memory_level, "Memory level", null);
                    InitProp(VIPropType.Memory_shares, "Memory shares", null);
                    InitProp(VIPropType.Memory_reservation, "Memory reservation", null);
                    InitProp(VIPropType.Memory_limit, "Memory limit", null);
                    InitProp(VIPropType.Memory_expandable, "Memory expandable", null);

                    InitProp(VIPropType.Summary, "Summary", null);
                    InitProp(VIPropType.FS_type, "FS type", null);
                    InitProp(VIPropType.Capacity, "Capacity", null);
                    InitProp(VIPropType.CapacityGB_numeric, "Capacity (GB) numeric", null);
                    InitProp(VIPropType.Free_Space, "Free Space", null);
                    InitProp(VIPropType.Free_SpaceGB_numeric, "Free Space (GB) numeric", null);
                    InitProp(VIPropType.FS_block_size, "FS block size", null);
                    InitProp(VIPropType.Remote_Host, "Remote Host", null);
                    InitProp(VIPropType.Remote_Path, "Remote Path", null);
                    InitProp(VIPropType.Multiple_Host_Access, "Multiple Host Access", null);


                    // With an index these give names such as "Network Adapter 2 MAC".
                    InitProp(VIPropType.NetworkAdapterLabel, "Network Adapter", "Label");
                    InitProp(VIPropType.NetworkAdapterSummary, "Network Adapter", "Summary");
                    InitProp(VIPropType.NetworkAdapterMAC, "Network Adapter", "MAC");
                    InitProp(VIPropType.NetworkAdapterIP, "Network Adapter", "IP");

                    InitProp(VIPropType.memorySize, "Memory Size", null);
                    InitProp(VIPropType.Manufacturer, "Manufacturer", null);
                    InitProp(VIPropType.Model, "Model", null);
                    InitProp(VIPropType.Processors, "Processors", null);
                    InitProp(VIPropType.Processor_type, "Processor type", null);
                    InitProp(VIPropType.Hyperthreading, "Hyperthreading", null);
                    InitProp(VIPropType.Processor_cores, "Processor cores", null);
                    InitProp(VIPropType.Product, "Product", null);
                    InitProp(VIPropType.Block_Size, "Block Size", null);
                    InitProp(VIPropType.Device_Name, "Device Name", null);
                    InitProp(VIPropType.Device_Type, "Device Type", null);
                    InitProp(VIPropType.Revision, "Revision", null);
                    InitProp(VIPropType.SCSI_Level, "SCSI Level", null);
                    InitProp(VIPropType.SCSI_Level_Specified, "SCSI Level Specified", null);
                    InitProp(VIPropType.Serial_Number, "Serial Number", null);
                    InitProp(VIPropType.Vendor, "Vendor", null);
                    InitProp(VIPropType.Policy, "Policy", null);
                    InitProp(VIPropType.State, "State", null);
                    InitProp(VIPropType.Target, "Target", null);
                    InitProp(VIPropType.TargetAddressTargetPort, "Target Address : Target Port", null);
                    InitProp(VIPropType.Current_Speed_mb, "Current Speed (MB)", null);
                    InitProp(VIPropType.Max_Speed_mb, "Max Speed (MB)", null);
                    InitProp(VIPropType.Driver, "Driver", null);
                    InitProp(VIPropType.iSCSI_Alias, "iSCSI Alias", null);
                    InitProp(VIPropType.iSCSI_Name, "iSCSI Name", null);
                    // PCI starts the run after value 106, which no member names and which gets no
                    // InitProp call, so that slot stays null.
                    InitProp(VIPropType.PCI, "PCI", null);
                    InitProp(VIPropType.Status, "Status", null);
                    InitProp(VIPropType.Bus, "Bus", null);
                    InitProp(VIPropType.VLANID, "VLANID", null);
                    InitProp(VIPropType.DHCP, "DHCP", null);
                    InitProp(VIPropType.IP_Address, "IP Address", null);
                    InitProp(VIPropType.Subnet_Mask, "Subnet Mask", null);
                    InitProp(VIPropType.speedMb, "speedMb", null);
                    InitProp(VIPropType.duplex, "duplex", null);
                    InitProp(VIPropType.Number_of_ports, "Number of ports", null);
                    InitProp(VIPropType.MAC_Address, "MAC Address", null);
                    InitProp(VIPropType.VMotion_Enabled, "VMotion Enabled", null);




                    // Link entries use the member name as the report name, so their ReportName
                    // equals their NameBase.
                    InitProp(VIPropType._LINK_DEFAULT_, "_LINK_DEFAULT_", null);
                    InitProp(VIPropType._LINK_PARENT_, "_LINK_PARENT_", null);
                    InitProp(VIPropType._LINK_Network_, "_LINK_Network_", null);
                    InitProp(VIPropType._LINK_NetworkDisconnected_, "_LINK_NetworkDisconnected_", null);
                    InitProp(VIPropType._LINK_SharedStorage_, "_LINK_SharedStorage_", null);
                    InitProp(VIPropType._LINK_Storage_, "_LINK_Storage_", null);
                    InitProp(VIPropType._LINK_HostSystem_, "_LINK_HostSystem_", null);
                    InitProp(VIPropType._LINK_VirtualMachine_, "_LINK_VirtualMachine_", null);
                    InitProp(VIPropType._LINK_OrphanedVirtualMachine_, "_LINK_OrphanedVirtualMachine_", null);
                    InitProp(VIPropType._LINK_HostVirtualSwitch_, "_LINK_HostVirtualSwitch_", null);
                    InitProp(VIPropType._LINK_PhysicalNic_, "_LINK_PhysicalNic_", null);
                    InitProp(VIPropType._LINK_HostScsiDisk_, "_LINK_HostScsiDisk_", null);
                    InitProp(VIPropType._LINK_HostParallelScsiHba_, "_LINK_HostParallelScsiHba_", null);
                    InitProp(VIPropType._LINK_HostInternetScsiHba_, "_LINK_HostInternetScsiHba_", null);
                    InitProp(VIPropType._LINK_Datacenter_, "_LINK_Datacenter_", null);
                    InitProp(VIPropType._LINK_Folder_, "_LINK_Folder_", null);
                    InitProp(VIPropType._LINK_ClusterComputeResource_, "_LINK_ClusterComputeResource_", null);
                    InitProp(VIPropType._LINK_RootResourcePool_, "_LINK_RootResourcePool_", null);
                    InitProp(VIPropType._LINK_ResourcePool_, "_LINK_ResourcePool_", null);
                    InitProp(VIPropType._LINK_VI_, "_LINK_VI_", null);
                    InitProp(VIPropType.CPU_Sockets, "CPU Sockets", null);

                    // Registered under MoRef; moRef shares value 140 and reaches this entry.
                    InitProp(VIPropType.MoRef, "Managed Object Reference", null);


                    InitProp(VIPropType.CDRomMounted, "CDROM Mounted", null);
                    InitProp(VIPropType.Promiscuous_Mode, "Promiscuous Mode", null);
                    InitProp(VIPropType.MAC_Address_Changes, "MAC Address Changes", null);
                    InitProp(VIPropType.Forget_Transmits, "Forget Transmits", null);
                    InitProp(VIPropType.Average_Bandwidth, "Average Bandwidth", null);
                    InitProp(VIPropType.Peak_Bandwidth, "Peak Bandwidth", null);
                    InitProp(VIPropType.Burst_Size, "Burst Size", null);
                    InitProp(VIPropType.Load_Balancing, "Load Balancing", null);
                    InitProp(VIPropType.Network_Failure_Detection, "Network Failure Detection", null);
                    InitProp(VIPropType.Notify_Switches, "Notify Switches", null);
                    InitProp(VIPropType.Failback, "Failback", null);
                    InitProp(VIPropType.Active_Adapters, "Active Adapters", null);
                    InitProp(VIPropType.Standby_Adapters, "Standby Adapters", null);
                    InitProp(VIPropType.Unused_Adapters, "Unused Adapters", null);

                    InitProp(VIPropType.VMNotes, "Notes", null);
                    // VMFileModified sits far from the other VMFile members in the enum but joins
                    // them through the shared base name "VMFile".
                    InitProp(VIPropType.VMFileModified, "VMFile", "Modified");

                    InitProp(VIPropType.Accessible, "Accessible", null);

                    // These suffixes are lower case, so an indexed floppy label reads "Floppy
                    // drive 1 label".
                    InitProp(VIPropType.FloppyDriveLabel, "Floppy drive", "label");
                    InitProp(VIPropType.FloppyDriveSummary, "Floppy drive", "summary");
                    InitProp(VIPropType.CDDVDDriveLabel, "CD/DVD drive", "label");
                    InitProp(VIPropType.CDDVDDriveSummary, "CD/DVD drive", "summary");

                    // The permission entries fill slots 162 to 165, starting at the explicit value
                    // given to PermissionGroup; HasLocalDevices at 166 is the last slot.
                    InitProp(VIPropType.PermissionGroup, "Group", null);
                    InitProp(VIPropType.PermissionPrincipal, "Principal", null);
                    InitProp(VIPropType.PermissionPropagate, "Propagate", null);
                    InitProp(VIPropType.PermissionRoleId, "RoleId", null);
                    InitProp(VIPropType.HasLocalDevices, "Has local devices", null);
                }
            }
        }

        /// <summary>
        /// Stores the type and both name parts unchanged; NameBase is derived from theTyp on each
        /// read rather than stored.
        /// </summary>
        public DataSetViProp(VIPropType theTyp, string reportName, string reportNameSuff)
        {
            mTyp = theTyp;
            mReportName = reportName;
            mReportNameSuffix = reportNameSuff;
        }
    }
}
