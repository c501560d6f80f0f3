/*
 * Holds a fixed catalogue of descriptors, one per registered VIObjectType, each with a display
 * name, two visibility flags and a comment text. The static registry mObjs is filled once, under
 * mSyncLock, the first time a static lookup runs. GetObjectByType, GetRSObjects and Mob2ViType
 * each call InitObjs before reading it. Callers look descriptors up by enum value, list all of
 * them, or convert between an enum value and its member-name string.
 */
using System;
using System.Data;
using System.Web;
using System.Collections;
using System.Collections.Generic;

namespace DataSets
{
    //
    // VI objects meta-schema
    //
    public class DataSetViObject
    {
        //
        // members
        //
        private VIObjectType mTyp;
        /// <summary>
        /// For most entries this is the enum name split into words; a few, such as ESX or VMFile,
        /// keep the enum name as is.
        /// </summary>
        private string mDisplayName;
        private string mComments;
        /// <summary>
        /// Only stored and exposed; no code in this class filters on it.
        /// </summary>
        private bool mShowInRS;
        /// <summary>
        /// Like ShowInRS, only stored and exposed here.
        /// </summary>
        private bool mShowInChangeManagement;
        
        //
        //properties
        //
        public VIObjectType Typ { get { return mTyp;}}
        /// <summary>
        /// The enum's underlying integer value, so it changes if the enum's members are renumbered.
        /// </summary>
        public int ID { get { return (int)mTyp; } }
        /// <summary>
        /// The enum member name, the same string Vi2MobType produces.
        /// </summary>
        public string NameBase {get { return mTyp.ToString();}}
        public string DisplayName { get { return mDisplayName;}}
        public string Comments { get {return mComments;}}
        public bool ShowInRS { get { return mShowInRS; } }
        public bool ShowInChangeManagement { get { return mShowInChangeManagement; } }

        //
        //constructor ctor
        //
        public DataSetViObject(
            VIObjectType theTyp,
            string displayName, 
            bool showInRS,
            bool showInChangeManagement,
            string comments
            ) 
        { 
            // Fields are set once here and never changed afterwards; the class exposes only
            // getters.
            mTyp = theTyp; 
            mDisplayName = displayName;
            mShowInRS = showInRS;
            mShowInChangeManagement = showInChangeManagement;
            mComments = comments; 
        }

        //
        // static members
        //

        private static Dictionary<VIObjectType, DataSetViObject> mObjs = new Dictionary<VIObjectType,DataSetViObject>();
        /// <summary>
        /// Guards the one-time fill in InitObjs; the lookups themselves read mObjs after the lock
        /// is released.
        /// </summary>
        private static object mSyncLock = new object();

        /// <summary>
        /// Indexer lookup: a type missing from the catalogue throws KeyNotFoundException.
        /// </summary>
        public static DataSetViObject GetObjectByType(VIObjectType objType)
        {
            InitObjs();
            return mObjs[objType];
        }

        /// <summary>
        /// Returns a new ArrayList holding every registered descriptor, whatever its ShowInRS
        /// value, in the dictionary's enumeration order. Changing the list does not change the
        /// registry.
        /// </summary>
        public static ArrayList GetRSObjects()
        {
            ArrayList list = new ArrayList();
            InitObjs();
            foreach (KeyValuePair<VIObjectType, DataSetViObject> pair in mObjs)
            {
                list.Add(pair.Value);
            }
            return list;
        }

        /// <summary>
        /// Scans the registry for a key whose enum name equals mobTyp with a case-sensitive
        /// comparison. Example: "HostSystem" gives VIObjectType.HostSystem, but "hostsystem" throws
        /// InvalidOperationException. Null or empty input throws ArgumentNullException, and enum
        /// members not in the registry are never returned.
        /// </summary>
        public static VIObjectType Mob2ViType(string mobTyp)
        {
            if (String.IsNullOrEmpty(mobTyp) == true)
                throw new ArgumentNullException("Failed in convert VI type to DataSet type, because it reference is null or empty.");
            InitObjs();
            foreach (KeyValuePair<VIObjectType, DataSetViObject> pair in mObjs)
            {
                if (pair.Key.ToString() == mobTyp)
                    return pair.Key;
            }
            throw new InvalidOperationException(String.Format("Failed in convert VI type '{0}' to DataSet type.", mobTyp));
        }

        /// <summary>
        /// Does not consult the registry, so it accepts any enum value; for a registered type
        /// Mob2ViType converts the result back.
        /// </summary>
        public static String Vi2MobType(VIObjectType viTyp)
        {
            return viTyp.ToString();
        }

        /// <summary>
        /// The Count check under the lock makes every later call return at once. A thread that
        /// arrives during the fill waits on the lock until the fill is done, so no caller reads a
        /// partly built catalogue.
        /// </summary>
        private static void InitObjs()
        {
            lock(mSyncLock)
            {
                if (mObjs.Count > 0)
                    return;
                // A fresh dictionary replaces the empty initial one before entries are added.
                mObjs = new Dictionary<VIObjectType, DataSetViObject>();

                //                                          enum                    display         showInRS showInChangeManagement comments
	            mObjs.Add(VIObjectType.DistributedVirtualPort    ,new DataSetViObject(VIObjectType.DistributedVirtualPort    , "Distributed Virtual Port"   , true , true, ""));
                // Each row adds a key and a descriptor built for the same enum value. Keep the two
                // equal, or GetObjectByType(t).Typ would differ from t. Dictionary.Add throws
                // ArgumentException on a repeated key, so each type may appear only once. Every
                // row passes an empty comments argument.
                mObjs.Add(VIObjectType.DistributedVirtualPortgroup    ,new DataSetViObject(VIObjectType.DistributedVirtualPortgroup    , "Distributed Virtual Portgroup"         , true , true, ""));
                mObjs.Add(VIObjectType.DistributedVirtualSwitch    ,new DataSetViObject(VIObjectType.DistributedVirtualSwitch    , "Distributed Virtual Switch"   , true , true, ""));
                // The four VApp detail types have ShowInRS false and ShowInChangeManagement true;
                // VirtualApp itself sets both flags true.
                mObjs.Add(VIObjectType.VAppEntityConfigInfo				,new DataSetViObject(VIObjectType.VAppEntityConfigInfo				, "VApp Entity Config Info"    , false, true, ""));
                mObjs.Add(VIObjectType.VAppPropertyInfo					,new DataSetViObject(VIObjectType.VAppPropertyInfo					, "VApp Property Info"         , false, true, ""));
                mObjs.Add(VIObjectType.VAppOvfSectionInfo				,new DataSetViObject(VIObjectType.VAppOvfSectionInfo				, "VApp Ovf Section Info"      , false, true, ""));
                mObjs.Add(VIObjectType.VAppProductInfo					,new DataSetViObject(VIObjectType.VAppProductInfo					, "VApp Product Info"          , false, true, ""));
                mObjs.Add(VIObjectType.VirtualApp						,new DataSetViObject(VIObjectType.VirtualApp						, "Virtual App"                , true, true, ""));
                // User, Privilege and Role have ShowInRS false but ShowInChangeManagement true.
                mObjs.Add(VIObjectType.User								,new DataSetViObject(VIObjectType.User								, "User"                       , false, true, ""));
                mObjs.Add(VIObjectType.Privilege						,new DataSetViObject(VIObjectType.Privilege							, "Privilege"                  , false, true, ""));
                mObjs.Add(VIObjectType.Role								,new DataSetViObject(VIObjectType.Role								, "Role"                       , false, true, ""));
                // From here through FileSystemVolumeInfo every entry sets both flags false; this
                // covers the datastore, iSCSI, multipath, volume and SCSI topology detail types.
                mObjs.Add(VIObjectType.DatastoreSummary                 ,new DataSetViObject(VIObjectType.DatastoreSummary                  , "Datastore Summary"          , false, false, ""));
                mObjs.Add(VIObjectType.DatastoreInfo                    ,new DataSetViObject(VIObjectType.DatastoreInfo                     , "Datastore Info"             , false, false, ""));
				mObjs.Add(VIObjectType.HostInternetScsiHbaIPProperties  ,new DataSetViObject(VIObjectType.HostInternetScsiHbaIPProperties   , "Host Internet Scsi Hba IPProperties", false, false, ""));
                mObjs.Add(VIObjectType.HostInternetScsiHbaIPCapabilities,new DataSetViObject(VIObjectType.HostInternetScsiHbaIPCapabilities , "Host Internet Scsi Hba IPCapabilities", false, false, ""));
                mObjs.Add(VIObjectType.HostInternetScsiHbaDiscoveryProperties, new DataSetViObject(VIObjectType.HostInternetScsiHbaDiscoveryProperties  , "Host Internet Scsi Hba Discovery Properties", false, false, ""));
                mObjs.Add(VIObjectType.HostInternetScsiHbaDiscoveryCapabilities, new DataSetViObject(VIObjectType.HostInternetScsiHbaDiscoveryCapabilities , "Host Internet Scsi Hba Discovery Capabilities", false, false, ""));
                mObjs.Add(VIObjectType.HostInternetScsiHbaSendTarget    , new DataSetViObject(VIObjectType.HostInternetScsiHbaSendTarget     , "Host Internet Scsi Hba Send Target"       , false, false, ""));
                mObjs.Add(VIObjectType.HostInternetScsiHbaAuthenticationProperties, new DataSetViObject(VIObjectType.HostInternetScsiHbaAuthenticationProperties , "Host Internet Scsi Hba Authentication Properties", false, false, ""));
                mObjs.Add(VIObjectType.HostInternetScsiHbaAuthenticationCapabilities, new DataSetViObject(VIObjectType.HostInternetScsiHbaAuthenticationCapabilities , "Host Internet Scsi Hba Authentication Capabilities", false, false, ""));
                mObjs.Add(VIObjectType.HostTargetTransport              , new DataSetViObject(VIObjectType.HostTargetTransport               , "Host Target Transport"      , false, false, ""));
                mObjs.Add(VIObjectType.HostMultipathInfoLogicalUnitPolicy, new DataSetViObject(VIObjectType.HostMultipathInfoLogicalUnitPolicy , "Host Multipath Info Logical Unit Policy", false, false, ""));
                mObjs.Add(VIObjectType.HostMultipathInfoLogicalUnit     , new DataSetViObject(VIObjectType.HostMultipathInfoLogicalUnit      , "Host Multipath Info Logical Unit", false, false, ""));
                mObjs.Add(VIObjectType.HostNasVolume                    , new DataSetViObject(VIObjectType.HostNasVolume                     , "Host Nas Volume"                   , false, false, ""));
                mObjs.Add(VIObjectType.HostVmfsVolume                   , new DataSetViObject(VIObjectType.HostVmfsVolume                    , "Host Vmfs Volume"                  , false, false, ""));
                mObjs.Add(VIObjectType.HostMountInfo                    , new DataSetViObject(VIObjectType.HostMountInfo                     , "Host Mount Info"            , false, false, ""));
                mObjs.Add(VIObjectType.HostScsiDiskPartition            , new DataSetViObject(VIObjectType.HostScsiDiskPartition             , "Host Scsi Disk Partition"   , false, false, ""));
                mObjs.Add(VIObjectType.HostFileSystemMountInfo			,new DataSetViObject(VIObjectType.HostFileSystemMountInfo			 , "Host File System Mount Info", false, false, ""));
                mObjs.Add(VIObjectType.HostScsiTopologyLun				,new DataSetViObject(VIObjectType.HostScsiTopologyLun				 , "Host Scsi Topology Lun"     , false, false, ""));
                mObjs.Add(VIObjectType.HostScsiTopologyTarget			,new DataSetViObject(VIObjectType.HostScsiTopologyTarget			 , "Host Scsi Topology Target"  , false, false, ""));
                mObjs.Add(VIObjectType.HostScsiTopologyInterface        , new DataSetViObject(VIObjectType.HostScsiTopologyInterface         , "Host Scsi Topology Interface", false, false, ""));
                mObjs.Add(VIObjectType.MultiPathInfo                    , new DataSetViObject(VIObjectType.MultiPathInfo                     , "Multi Path Info"                   , false, false, ""));
                mObjs.Add(VIObjectType.SCSITopology                     , new DataSetViObject(VIObjectType.SCSITopology                      , "SCSITopology"               , false, false, ""));
                mObjs.Add(VIObjectType.FileSystemVolumeInfo             , new DataSetViObject(VIObjectType.FileSystemVolumeInfo              , "File System Volume Info"           , false, false, ""));
                // Permission sets both flags true.
                mObjs.Add(VIObjectType.Permission                       , new DataSetViObject(VIObjectType.Permission                        , "Permission"                 , true, true, ""));
                // The fibre channel and block HBA entries set only ShowInChangeManagement.
                mObjs.Add(VIObjectType.HostFibreChannelHba              , new DataSetViObject(VIObjectType.HostFibreChannelHba               , "Host Fibre Channel Hba"     , false, true, ""));
                mObjs.Add(VIObjectType.HostBlockHba                     , new DataSetViObject(VIObjectType.HostBlockHba                      , "Host Block Hba"             , false, true, ""));
				// ESX sets both flags; VI on the next row sets only ShowInChangeManagement.
				mObjs.Add(VIObjectType.ESX								,new DataSetViObject(VIObjectType.ESX								 , "ESX"                        , true, true, ""));
                mObjs.Add(VIObjectType.VI								,new DataSetViObject(VIObjectType.VI								 , "VI"                         , false, true, ""));
                // VMFile, like the storage detail block above, sets both flags false.
                mObjs.Add(VIObjectType.VMFile                           , new DataSetViObject(VIObjectType.VMFile                            , "VMFile"                     , false, false, ""));
				// CustomAttribute sets both flags true.
				mObjs.Add(VIObjectType.CustomAttribute					,new DataSetViObject(VIObjectType.CustomAttribute					 , "Custom Attribute"           , true, true, ""));
                // From the multipath path entry through ServiceNic, each entry has ShowInRS false
                // and ShowInChangeManagement true.
                mObjs.Add(VIObjectType.HostMultipathInfoPath            , new DataSetViObject(VIObjectType.HostMultipathInfoPath             , "Host Multipath Info Path"   , false, true, ""));
                mObjs.Add(VIObjectType.VirtualDisk                      , new DataSetViObject(VIObjectType.VirtualDisk                       , "Virtual Disk"               , false, true, ""));
                mObjs.Add(VIObjectType.OrphanedVirtualMachine           , new DataSetViObject(VIObjectType.OrphanedVirtualMachine            , "Orphaned Virtual Machine"          , false, true, ""));
                mObjs.Add(VIObjectType.VC                               , new DataSetViObject(VIObjectType.VC                                , "VC"                         , false, true, ""));
                mObjs.Add(VIObjectType.NetworkDisconnected              , new DataSetViObject(VIObjectType.NetworkDisconnected               , "Network Disconnected"       , false, true, ""));
                mObjs.Add(VIObjectType.RootResourcePool                 , new DataSetViObject(VIObjectType.RootResourcePool                  , "Root Resource Pool"         , false, true, ""));
                mObjs.Add(VIObjectType.ServiceNic                       , new DataSetViObject(VIObjectType.ServiceNic                        , "Service Nic"                , false, true, ""));
                // Cluster compute resource, folder and datacenter set both flags true.
                mObjs.Add(VIObjectType.ClusterComputeResource           , new DataSetViObject(VIObjectType.ClusterComputeResource            , "Cluster Compute Resource"   , true, true, ""));
                mObjs.Add(VIObjectType.Folder                           , new DataSetViObject(VIObjectType.Folder                            , "Folder"                     , true, true, ""));
                mObjs.Add(VIObjectType.Datacenter                       , new DataSetViObject(VIObjectType.Datacenter                        , "Datacenter"                 , true, true, ""));
                // The internet SCSI and parallel SCSI HBAs and the SCSI disk set only
                // ShowInChangeManagement.
                mObjs.Add(VIObjectType.HostInternetScsiHba              , new DataSetViObject(VIObjectType.HostInternetScsiHba               , "Host Internet Scsi Hba"     , false, true, ""));
                mObjs.Add(VIObjectType.HostParallelScsiHba              , new DataSetViObject(VIObjectType.HostParallelScsiHba               , "Host Parallel Scsi Hba"     , false, true, ""));
                mObjs.Add(VIObjectType.HostScsiDisk                     , new DataSetViObject(VIObjectType.HostScsiDisk                      , "Host Scsi Disk"             , false, true, ""));
                // Network sets both flags; VMKernel and ServiceConsole on the following rows set
                // only ShowInChangeManagement.
                mObjs.Add(VIObjectType.Network                          , new DataSetViObject(VIObjectType.Network                           , "Network"                    , true, true, ""));
                mObjs.Add(VIObjectType.VMKernel                         , new DataSetViObject(VIObjectType.VMKernel                          , "VMKernel"                   , false, true, ""));
                mObjs.Add(VIObjectType.ServiceConsole                   , new DataSetViObject(VIObjectType.ServiceConsole                    , "Service Console"            , false, true, ""));
                // From PhysicalNic through SharedStorage each entry sets both flags true.
                mObjs.Add(VIObjectType.PhysicalNic                      , new DataSetViObject(VIObjectType.PhysicalNic                       , "Physical Nic"               , true, true, ""));
                mObjs.Add(VIObjectType.HostVirtualSwitch                , new DataSetViObject(VIObjectType.HostVirtualSwitch                 , "Host Virtual Switch"        , true, true, ""));
                mObjs.Add(VIObjectType.ResourcePool                     , new DataSetViObject(VIObjectType.ResourcePool                      , "Resource Pool"              , true, true, ""));
                mObjs.Add(VIObjectType.VirtualMachine                   , new DataSetViObject(VIObjectType.VirtualMachine                    , "Virtual Machine"            , true, true, ""));
                mObjs.Add(VIObjectType.HostSystem                       , new DataSetViObject(VIObjectType.HostSystem                        , "Host System"                , true, true, ""));
                mObjs.Add(VIObjectType.Storage                          , new DataSetViObject(VIObjectType.Storage                           , "Storage"                    , true, true, ""));
                mObjs.Add(VIObjectType.SharedStorage                    , new DataSetViObject(VIObjectType.SharedStorage                     , "Shared Storage"             , true, true, ""));
                // HostProfile is the last entry and, like the storage details, sets both flags
                // false.
                mObjs.Add(VIObjectType.HostProfile						, new DataSetViObject(VIObjectType.HostProfile						 , "Host Profile"				, false, false, ""));
            }
        }
    }
}
