/*
 * Builds the shared fixture data set in the order the tests rely on. First it adds objects with
 * their properties and connectors. Then it adds the report definitions from DataSetOptions, then
 * the caption, root, collection and history-window options, and last the two-collection history
 * and object-type summary. Build always starts a fresh DataSetCreator. WriteVmr can first prune
 * the report and type rows to the requested ids before VmrWritter saves the set. The history ids
 * and the property values are chosen to line up, for example vm-1's current 4096 MB with its first
 * history value.
 */
using System;
using System.Data;
using System.Linq;
using Cyleno.Vmr;
using DataSets;

namespace SampleData
{
    /// <summary>
    /// A small inventory built the way the collector builds one, through DataSetCreator,
    /// DataSetAux and DataSetOptions: datacenter dc-1 with cluster cl-1, hosts host-1 and host-2,
    /// VMs vm-1..vm-3 (vm-1 has a snapshot), datastores ds-local (host-1 only) and ds-shared (both
    /// hosts), vSwitch0 with network net-vm (on host-1) and VMkernel port vmk0, and a history of two
    /// collections in which vm-1's memory changed and vm-3 was added. The root is VI object vc. Each VM
    /// is a child of its host, datastore and network; the Visio reports show VMs.
    /// Build() returns it; WriteVmr(path[, reportIds]) writes it as a .vmr file.
    /// </summary>
    public static class Sample
    {
        /// <summary>
        /// One week apart. The first starts the history window, and the second is both the
        /// collection date and the window's end.
        /// </summary>
        public static readonly DateTime FirstCollection = new DateTime(2024, 3, 1, 8, 0, 0);
        public static readonly DateTime SecondCollection = new DateTime(2024, 3, 8, 8, 0, 0);

        public static DataSetVi Build()
        {
            DataSetCreator creator = new DataSetCreator();
            // Every helper writes through this DataSetAux, which fills the creator's data set,
            // returned at the end.
            DataSetAux aux = new DataSetAux(creator, null);
            DataSetVi ds = creator.DataSet;

            Obj(aux, "vc", VIObjectType.VI, "vc.example.local");
            Obj(aux, "dc-1", VIObjectType.Datacenter, "Datacenter");
            Obj(aux, "cl-1", VIObjectType.ClusterComputeResource, "Cluster");
            aux.AddProperty("cl-1", VIPropType.HA, "True", true);
            aux.AddProperty("cl-1", VIPropType.DRS, "True", true);
            aux.AddConnector("vc", "dc-1", VIObjectType.VI, VIObjectType.Datacenter);
            aux.AddConnector("dc-1", "cl-1", VIObjectType.Datacenter, VIObjectType.ClusterComputeResource);

            Obj(aux, "ds-local", VIObjectType.Storage, "local-1");
            Obj(aux, "ds-shared", VIObjectType.SharedStorage, "shared-1");
            // 100 GB with 80 free, and 500 GB with 50 free. Each is stored as text with a GB unit
            // and as a bare number.
            Datastore(aux, "ds-local", "VMFS", "100", "80");
            Datastore(aux, "ds-shared", "NFS", "500", "50");
            aux.AddProperty("ds-shared", VIPropType.Multiple_Host_Access, "True", false);
            aux.AddConnector("vc", "ds-local", VIObjectType.VI, VIObjectType.Storage);
            aux.AddConnector("vc", "ds-shared", VIObjectType.VI, VIObjectType.SharedStorage);

            Obj(aux, "net-vm", VIObjectType.Network, "VM Network");
            aux.AddProperty("net-vm", VIPropType.VLANID, "10", true);
            aux.AddConnector("vc", "net-vm", VIObjectType.VI, VIObjectType.Network);

            // Both hosts join the root and the cluster and share ds-shared. Only host-1 gets
            // ds-local, just below the loop.
            foreach (string host in new[] { "host-1", "host-2" })
            {
                Obj(aux, host, VIObjectType.HostSystem, host + ".example.local");
                aux.AddProperty(host, VIPropType.Connection_State, "connected", true);
                aux.AddProperty(host, VIPropType.Manufacturer, "Example Inc.", false);
                aux.AddProperty(host, VIPropType.Model, "X100", false);
                aux.AddProperty(host, VIPropType.Processors, "2", false);
                aux.AddProperty(host, VIPropType.memorySize, "65536", false);
                aux.AddConnector("vc", host, VIObjectType.VI, VIObjectType.HostSystem);
                aux.AddConnector("cl-1", host, VIObjectType.ClusterComputeResource, VIObjectType.HostSystem);
                aux.AddConnector(host, "ds-shared", VIObjectType.HostSystem, VIObjectType.SharedStorage);
            }
            aux.AddConnector("host-1", "ds-local", VIObjectType.HostSystem, VIObjectType.Storage);

            // The switch, physical NIC, VMkernel port and VM network all hang off host-1 only.
            Obj(aux, "vswitch0", VIObjectType.HostVirtualSwitch, "vSwitch0");
            Obj(aux, "vmnic0", VIObjectType.PhysicalNic, "vmnic0");
            Obj(aux, "vmk0", VIObjectType.VMKernel, "vmk0");
            aux.AddProperty("vmk0", VIPropType.IP_Address, "10.0.0.11", true);
            aux.AddProperty("vmk0", VIPropType.VMotion_Enabled, "True", true);
            aux.AddConnector("host-1", "vswitch0", VIObjectType.HostSystem, VIObjectType.HostVirtualSwitch);
            aux.AddConnector("host-1", "vmnic0", VIObjectType.HostSystem, VIObjectType.PhysicalNic);
            aux.AddConnector("vmnic0", "vswitch0", VIObjectType.PhysicalNic, VIObjectType.HostVirtualSwitch);
            aux.AddConnector("vswitch0", "vmk0", VIObjectType.HostVirtualSwitch, VIObjectType.VMKernel);
            aux.AddConnector("vswitch0", "net-vm", VIObjectType.HostVirtualSwitch, VIObjectType.Network);
            aux.AddConnector("host-1", "net-vm", VIObjectType.HostSystem, VIObjectType.Network);
            aux.AddConnector("vmk0", "net-vm", VIObjectType.VMKernel, VIObjectType.Network);

            // vm-1's 4096 MB matches its first history value, and it alone is marked as having
            // snapshots.
            Vm(aux, "vm-1", "host-1", "ds-local", "4096", "Yes");
            Vm(aux, "vm-2", "host-1", "ds-shared", "2048", "No");
            Vm(aux, "vm-3", "host-2", "ds-shared", "1024", "No");
            Obj(aux, "snap-1", VIObjectType.Snapshot, "before-upgrade");
            // The snapshot's file name goes in through AddPropertyEx with index 1 rather than
            // through AddProperty.
            aux.AddPropertyEx("snap-1", null, VIPropType.SnapshotFileName, 1, "vm-1-000001.vmdk", false);
            aux.AddConnector("vm-1", "snap-1", VIObjectType.VirtualMachine, VIObjectType.Snapshot);

            // Adds a report definition for each formatter. The tests pick sets by these rows' ids,
            // and WriteVmr prunes by them.
            DataSetOptions.VisioStorageReportToDataSet(ds, DataSetReport.VisioStorageFilter);
            DataSetOptions.VisioNetworkReportToDataSet(ds, DataSetReport.VisioNetworkFilter);
            DataSetOptions.VisioConfigurationReportToDataSet(ds, DataSetReport.VisioConfigurationFilter);
            DataSetOptions.VisioVMotionReportToDataSet(ds);
            DataSetOptions.VisioStorageReportFreeSpaceToDataSet(ds, DataSetReport.VisioStorageFreeSpaceFilter);
            DataSetOptions.InventoryExcelReportToDataSet(ds);
            DataSetOptions.StorageCapacityExcelReportToDataSet(ds);
            DataSetOptions.ChangeManagementExcelReportToDataSet(ds);
            DataSetOptions.RawDataExcelReportToDataSet(ds);
            DataSetOptions.InventoryWordReportToDataSet(ds);
            DataSetOptions.InventoryPDFReportToDataSet(ds);
            DataSetOptions.PermissionsExcelReportToDataSet(ds);
            DataSetOptions.MultipathExcelReportToDataSet(ds);
            DataSetOptions.MultipathVisioReportToDataSet(ds);

            DataSetOptions.ReportCaptionToDatatable(ds, "Sample infrastructure");
            DataSetOptions.CollectionPathToDatatable(ds, "vc.example.local");
            // The collection date is stored as text in a year-month-day hour-minute form.
            DataSetOptions.CollectionDateToDatatable(ds, SecondCollection.ToString("yyyy-MM-dd HH:mm"));
            DataSetOptions.ServerNameToDatatable(ds, "vc.example.local");
            DataSetOptions.RootNameToDatatable(ds, "vc.example.local");
            DataSetOptions.RootObjectKeyToDatatable(ds, "vc");
            DataSetOptions.UseCalloutsToDatatable(ds, true);
            DataSetOptions.ShowVMToDatatable(ds, true);
            // Tests can move this start later, as the history-window test does with the second
            // collection.
            DataSetOptions.HistoryStartDateToDatatable(ds, FirstCollection);
            DataSetOptions.HistoryEndDateToDatatable(ds, SecondCollection);

            // History is added last, after all report definitions and options.
            AddHistory(creator, ds);
            return ds;
        }

        /// <summary>
        /// Writes the sample as a .vmr file through VmrWritter. Given report ids, only those
        /// reports (and their type rows) stay, so the viewer queues only their sets.
        /// </summary>
        public static void WriteVmr(string path, params string[] reportIds)
        {
            WriteVmr(Build(), path, reportIds);
        }

        /// <summary>
        /// The same for a sample that the caller has changed.
        /// </summary>
        public static void WriteVmr(DataSetVi ds, string path, params string[] reportIds)
        {
            // A null or empty id list keeps every report.
            if (reportIds != null && reportIds.Length > 0)
            {
                // Rows in both the report and type tables are matched by their ReportId column, so
                // a type row stays only when its report does.
                foreach (DataRow row in ds.DataTableReports.Select().Concat(ds.DataTableTypes.Select()))
                    if (!reportIds.Contains((string)row["ReportId"]))
                        row.Delete();
                // AcceptChanges removes the deleted rows for good before the write.
                ds.AcceptChanges();
            }
            new VmrWritter().Write(ds, path);
        }

        private static void Obj(DataSetAux aux, string key, VIObjectType type, string name)
        {
            // Each object gets a Name property equal to its display name and a MoRef equal to its
            // key.
            aux.AddObject(key, type, name);
            aux.AddProperty(key, VIPropType.Name, name, true);
            aux.AddProperty(key, VIPropType.MoRef, key, false);
        }

        private static void Datastore(DataSetAux aux, string key, string fsType, string capacityGB, string freeGB)
        {
            aux.AddProperty(key, VIPropType.FS_type, fsType, true);
            aux.AddProperty(key, VIPropType.Capacity, capacityGB + " GB", true);
            aux.AddProperty(key, VIPropType.CapacityGB_numeric, capacityGB, false);
            aux.AddProperty(key, VIPropType.Free_Space, freeGB + " GB", true);
            aux.AddProperty(key, VIPropType.Free_SpaceGB_numeric, freeGB, false);
        }

        private static void Vm(DataSetAux aux, string key, string host, string datastore, string memoryMB, string hasSnapshots)
        {
            // The display name is the key in upper case, so vm-1 shows as VM-1 in every report.
            Obj(aux, key, VIObjectType.VirtualMachine, key.ToUpperInvariant());
            aux.AddProperty(key, VIPropType.Guest_OS, "Linux", true);
            aux.AddProperty(key, VIPropType.CPU, "2", true);
            aux.AddProperty(key, VIPropType.Memory_MB, memoryMB, true);
            aux.AddProperty(key, VIPropType.Power_State, "poweredOn", true);
            aux.AddProperty(key, VIPropType.Connection_State, "connected", false);
            aux.AddProperty(key, VIPropType.Has_snapshots, hasSnapshots, true);
            aux.AddProperty(key, VIPropType.HasLocalDevices, "false", false);
            aux.AddConnector(host, key, VIObjectType.HostSystem, VIObjectType.VirtualMachine);
            // Only ds-local is connected as plain storage. Any other datastore key is connected as
            // shared storage.
            aux.AddConnector(datastore, key, datastore == "ds-local" ? VIObjectType.Storage : VIObjectType.SharedStorage, VIObjectType.VirtualMachine);
            aux.AddConnector("net-vm", key, VIObjectType.Network, VIObjectType.VirtualMachine);
        }

        /// <summary>
        /// Collection 1 saw vc, dc-1, cl-1, host-1, host-2, vm-1 (4096 MB) and vm-2; collection 2
        /// saw vm-1 with 8192 MB and the new vm-3. Each object's parent is a _LINK_ property whose
        /// value is the parent key, as DataSetHelper reads it. As the collector writes them, the
        /// history rows carry an empty name suffix where the property has none.
        /// </summary>
        private static void AddHistory(DataSetCreator creator, DataSetVi ds)
        {
            creator.AddDate(1, FirstCollection);
            creator.AddDate(2, SecondCollection);
            // The history objects' columns are key, type, name, parent key and creating collection
            // id. Object ids are the row number plus one, so vm-1 is 6 and vm-3 is 8.
            string[,] objects =
            {
                // key, type, name, parent, creation
                { "vc", "VI", "vc.example.local", null, "1" },
                { "dc-1", "Datacenter", "Datacenter", "vc", "1" },
                { "cl-1", "ClusterComputeResource", "Cluster", "dc-1", "1" },
                { "host-1", "HostSystem", "host-1.example.local", "cl-1", "1" },
                { "host-2", "HostSystem", "host-2.example.local", "cl-1", "1" },
                { "vm-1", "VirtualMachine", "VM-1", "host-1", "1" },
                { "vm-2", "VirtualMachine", "VM-2", "host-1", "1" },
                { "vm-3", "VirtualMachine", "VM-3", "host-2", "2" },
            };
            // One counter numbers the property rows across all objects so that each gets a
            // distinct id.
            int propId = 0;
            for (int i = 0; i < objects.GetLength(0); i++)
            {
                int id = i + 1;
                int created = int.Parse(objects[i, 4]);
                creator.AddObjectHistory(id, objects[i, 0], objects[i, 1], created, 0, objects[i, 2]);
                // The name is recorded as created and last modified in the object's own creating
                // collection.
                AddPropertyHistory(creator, ++propId, id, created, created, VIPropType.Name, objects[i, 2]);
                if (objects[i, 3] != null)
                {
                    // The link property is named after the object's own type. For host-1 that is
                    // _LINK_HostSystem_ with value cl-1. The property type is -1, with an empty
                    // suffix.
                    string link = "_LINK_" + objects[i, 1] + "_";
                    creator.AddPropertyHistory(++propId, id, null, created, created, false, -1, link, "", objects[i, 3]);
                }
            }
            // vm-1, id 6, has 4096 MB from collection 1, then 8192 MB created in 1 and modified in
            // 2. These are the two values the change report shows.
            AddPropertyHistory(creator, ++propId, 6, 1, 1, VIPropType.Memory_MB, "4096");
            AddPropertyHistory(creator, ++propId, 6, 1, 2, VIPropType.Memory_MB, "8192");

            DataSetVi.DataTableObjectTypeSummaryDataTable summary = ds.DataTableObjectTypeSummary;
            // Summary rows for the root, with a count of 2 each.
            AddSummary(summary, VIObjectType.HostSystem, 2);
            AddSummary(summary, VIObjectType.VirtualMachine, 2);
            AddSummary(summary, VIObjectType.Datastore, 2);
        }

        private static void AddPropertyHistory(DataSetCreator creator, int id, int objectId, int created, int modified, VIPropType type, string value)
        {
            DataSetViProp prop = DataSetViProp.GetProp(type);
            // The report name and suffix come from the property's definition. A missing suffix is
            // stored as an empty string.
            creator.AddPropertyHistory(id, objectId, null, created, modified, false, (int)type, prop.ReportName, prop.ReportNameSuffix ?? "", value);
        }

        private static void AddSummary(DataSetVi.DataTableObjectTypeSummaryDataTable summary, VIObjectType type, int count)
        {
            // Column order is root key, root name, type as an integer, count.
            summary.Rows.Add("vc", "vc.example.local", (int)type, count);
        }
    }
}
