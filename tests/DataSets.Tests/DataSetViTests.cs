/*
 * Tests DataSetVi, the typed dataset, and the helpers built on it, mostly against the fixture from
 * Sample.Build. One test sends the whole dataset through XmlSerializer and checks rows, relations
 * and typed accessors on the copy. Others check how a report id is resolved to a report type, how
 * DataSetHelper builds an object's location path from history rows, and how DataSetUtils follows
 * connectors by object type. The last tests cover enum aliases and how DataSetAux applies an
 * IDataSetFilter before rows reach the dataset.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using DataSets;
using SampleData;
using Xunit;

namespace DataSets.Tests
{
    public class DataSetViTests
    {
        [Fact]
        public void RoundTripsThroughXmlSerializerWithRowsAndRelations()
        {
            DataSetVi ds = Sample.Build();
            // Adds one extend row; the check near the end expects its ItemArray as 7, 1234, id,
            // "blob", so the table's column order differs from the order of these arguments.
            DataSetOptions.WriteCustomReportInfo(ds, "CustomReport_x", 7L, 1234L, "blob");
            XmlSerializer serializer = new XmlSerializer(typeof(DataSetVi));
            MemoryStream stream = new MemoryStream();
            serializer.Serialize(stream, ds);
            stream.Position = 0;

            DataSetVi back = (DataSetVi)serializer.Deserialize(stream);

            // Tables are matched by name, so a table missing from the copy fails here with a null
            // table rather than an unequal count.
            foreach (DataTable table in ds.Tables)
                Assert.Equal(table.Rows.Count, back.Tables[table.TableName].Rows.Count);
            Assert.Equal(ds.Relations.Count, back.Relations.Count);
            DataSetVi.DataTableObjectsRow vm = back.DataTableObjects.FindByKey("vm-1");
            Assert.Equal("VirtualMachine", vm.Type);
            Assert.Contains(vm.GetDataTablePropertiesRows(), p => p.Label == "Memory (MB)" && p.Value == "4096" && p.ShowInCallout);
            Assert.Equal(new[] { "host-1" }, DataSetUtils.GetParentObjects(vm, "HostSystem").Select(r => r.Key));
            // The cast succeeds only if Select returns an array of the typed row type, not a plain
            // DataRow array.
            DataSetVi.DataTableObjectsRow[] hosts = (DataSetVi.DataTableObjectsRow[])back.DataTableObjects.Select("Type = 'HostSystem'");
            Assert.Equal(2, hosts.Length);
            // The original counts type rows by their ReportId column, while the copy reaches them
            // through the report row's relation, so this checks that the relation still links the
            // rows after deserialization.
            Assert.Equal(ds.DataTableTypes.Select("ReportId = 'VisioReportNetwork'").Length,
                ((DataSetVi.DataTableReportsRow)back.DataTableReports.Rows.Find(DataSetOptions.VisioReportNetworkId)).GetDataTableTypesRows().Length);
            Assert.Equal("Sample infrastructure", DataSetOptions.GetReportCaptionFromDatatable(back));
            Assert.True(DataSetOptions.GetUseCalloutsFromDatatable(back));
            Assert.Equal(Sample.SecondCollection, back.DataTableDates.FindByID(2).Date);
            Assert.Equal("vm-3", back.DataTableDates.FindByID(2).GetDataTableObjectsHistoryRowsByDataTableDates_DataTableObjectsHistory().Single().ObjectKey);
            Assert.Equal(new object[] { 7L, 1234L, "CustomReport_x", "blob" }, back.DataTableExtends.Rows[0].ItemArray);
            Assert.Contains(back.DataTableObjectTypeSummary.Cast<DataSetVi.DataTableObjectTypeSummaryRow>(),
                r => (VIObjectType)r.ObjectType == VIObjectType.virtualmachine && r.Count == 2);
        }

        [Fact]
        public void ReportTypeComesFromTheBuiltInSetsOrTheCustomReportRow()
        {
            // An empty dataset still resolves built-in ids, so those come from the built-in sets
            // alone; both Visio ids map to the same Visio Guid.
            DataSetVi ds = new DataSetVi();
            Assert.Equal(DataSetOptions.VisioReportGUID, DataSetOptions.GetReportType(ds, DataSetOptions.VisioReportNetworkId));
            Assert.Equal(DataSetOptions.VisioReportGUID, DataSetOptions.GetReportType(ds, DataSetOptions.VisioReportPermissionsId));
            Assert.Equal(DataSetOptions.InventoryPDFGUID, DataSetOptions.GetReportType(ds, DataSetOptions.InventoryPDFReportId));
            Assert.Contains(DataSetOptions.ReportSets, s => s.ReportType == DataSetOptions.RowDataExcelGUID
                && s.ReportIDs.SequenceEqual(new[] { DataSetOptions.RowDataExcelReportID }));

            Guid trend = Guid.NewGuid();
            // The id is generated, and only the rows added to the dataset can resolve it to the
            // Guid.
            string id = DataSetOptions.CustomReportToDataSet(ds, "Trend", trend);
            Assert.Equal(trend, DataSetOptions.GetReportType(ds, id));
            Assert.Equal("Trend", ((DataSetVi.DataTableReportsRow)ds.DataTableReports.Rows.Find(id)).Label);

            Assert.Throws<InvalidOperationException>(() => DataSetOptions.GetReportType(ds, "NoSuchReport"));
            // Adding a common-information row keyed "Other_Type" turns the unknown-id error into a
            // FormatException, so for an id outside the built-in sets that row is read and parsed
            // as a Guid.
            ds.DataTableCommonInformation.AddDataTableCommonInformationRow("Other_Type", "not a guid");
            Assert.Throws<FormatException>(() => DataSetOptions.GetReportType(ds, "Other"));
        }

        [Fact]
        public void LocationFollowsHistoryLinksUpToTheRoot()
        {
            DataSetVi ds = Sample.Build();
            DataSetHelper helper = new DataSetHelper();
            helper.Init(ds);
            // The path runs from the root down to the object, each key followed by a slash; the
            // root alone is "vc/".
            Assert.Equal("vc/dc-1/cl-1/host-2/vm-3/", helper.GetLocation("vm-3"));
            Assert.Equal("vc/", helper.GetLocation("vc"));

            // With "dc-1;cl-1" as roots, paths start at the first root met going up, so vm-1
            // starts at cl-1 below; Init is called again because the helper works from what it
            // loaded at Init.
            DataSetOptions.MultipleRootObjectKeyToDatatable(ds, "dc-1;cl-1");
            new DataSetCreator(ds).AddObjectHistory(99, "orphan", "VirtualMachine", 1, 0, "Orphan");
            helper.Init(ds);
            Assert.Equal("cl-1/host-1/vm-1/", helper.GetLocation("vm-1"));
            // An object whose history links reach no root throws, as does a key with no row at
            // all, and Init refuses a dataset without the needed data.
            Assert.Throws<InvalidOperationException>(() => helper.GetLocation("orphan"));
            Assert.Throws<InvalidOperationException>(() => helper.GetLocation("unknown"));

            Assert.Throws<InvalidOperationException>(() => helper.Init(new DataSetVi()));
        }

        [Fact]
        public void WalkersFollowConnectorsToChildAndParentObjects()
        {
            DataSetVi ds = Sample.Build();
            DataSetVi.DataTableObjectsRow host = ds.DataTableObjects.FindByKey("host-1");
            // Sorted because the walker's order is not part of what is checked.
            Assert.Equal(new[] { "vm-1", "vm-2" }, DataSetUtils.GetChildObjects(host, "VirtualMachine").Select(r => r.Key).OrderBy(k => k));
            Assert.Equal(new[] { "cl-1" }, DataSetUtils.GetParentObjects(host, "ClusterComputeResource").Select(r => r.Key));
            DataSetVi.DataTableObjectsRow shared = ds.DataTableObjects.FindByKey("ds-shared");
            // ds-shared hangs under two hosts, and asking for a type it has no parent of gives an
            // empty result, not null.
            Assert.Equal(new[] { "host-1", "host-2" }, DataSetUtils.GetParentObjects(shared, "HostSystem").Select(r => r.Key).OrderBy(k => k));
            Assert.Empty(DataSetUtils.GetParentObjects(shared, "VirtualMachine"));
        }

        [Fact]
        public void AliasesKeepTheMainNameThatIsWrittenIntoTheData()
        {
            // Aliases such as VM and virtualmachine must print the main name, since that text is
            // what gets written into the data; vi_Unknown prints "NotSet".
            Assert.Equal("VirtualMachine", VIObjectType.virtualmachine.ToString());
            Assert.Equal("VirtualMachine", VIObjectType.VM.ToString());
            Assert.Equal("Datastore", VIObjectType.datastore.ToString());
            Assert.Equal("VMKernel", VIObjectType.VmKernel.ToString());
            Assert.Equal("NotSet", VIObjectType.vi_Unknown.ToString());
            Assert.Equal(VIObjectType.VMKernel, DataSetViObject.Mob2ViType("VMKernel"));
            Assert.Equal(VIObjectType.VirtualMachine, (VIObjectType)Enum.Parse(typeof(VIObjectType), "virtualmachine", true));
            Assert.Equal("Name", DataSetViProp.GetProp(VIPropType.name).NameBase);
            Assert.Equal("MoRef", DataSetViProp.GetProp(VIPropType.moRef).NameBase);
            Assert.Equal("CD/DVD drive", DataSetViProp.GetProp(VIPropType.CDDVDDriveSummary).ReportName);
            // Property names print with underscores, as in "Power_State" for powerState.
            Assert.Equal("Connection_State", VIPropType.connectionState.ToString());
            Assert.Equal("Power_State", VIPropType.powerState.ToString());
            Assert.Equal("Has_snapshots", VIPropType.HasSnapshots.ToString());
        }

        [Fact]
        public void CollectorFilterAndLabelsShapeWhatReachesTheDataSet()
        {
            // The filter rejects Snapshot objects and the SnapshotFileName property, so those
            // calls return false, as does a connector to a rejected object and a property on a key
            // never added.
            DataSetAux aux = new DataSetAux(new DataSetCreator(), new NoSnapshots());
            Assert.True(aux.AddObject("vm-1", VIObjectType.VirtualMachine, "VM"));
            Assert.False(aux.AddObject("snap-1", VIObjectType.Snapshot, "S"));
            Assert.False(aux.AddConnector("vm-1", "snap-1", VIObjectType.VirtualMachine, VIObjectType.Snapshot));
            Assert.False(aux.AddProperty("vm-1", VIPropType.SnapshotFileName, "a.vmdk", false));
            Assert.True(aux.AddPropertyEx("vm-1", "disk", VIPropType.VirtualDiskLabel, 2, "Hard disk 2", false));
            Assert.False(aux.AddProperty("vm-9", VIPropType.Name, "no such object", false));

            // Only the AddPropertyEx call yields a label, built from its index: 2 gives "Virtual
            // Disk 2 Label".
            string[] labels = aux.DataSet.DataTableObjects.FindByKey("vm-1").GetDataTablePropertiesRows().Select(p => p.Label).ToArray();
            Assert.Equal(new[] { "Virtual Disk 2 Label" }, labels);
        }

        /// <summary>
        /// Passes every object type but Snapshot and every property but SnapshotFileName.
        /// </summary>
        private class NoSnapshots : IDataSetFilter
        {
            public bool CheckObject(VIObjectType objTyp) { return objTyp != VIObjectType.Snapshot; }
            public bool CheckProperty(VIPropType propTyp) { return propTyp != VIPropType.SnapshotFileName; }
        }
    }
}
