using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Cyleno.Vmr;
using DataSets;
using Microsoft.Office.Interop.Visio;
using ReportWriters;
using RVShared;
using SampleData;
using Utilities;
using Xunit;

namespace VisioReport.Tests
{
    /// <summary>
    /// The Visio reports as the viewer runs them: the Visio formatter (ReportVisio, VisioStarter)
    /// starts the Visio stand-in, which loads the add-in and raises its marker event; the add-in
    /// reports back to a Notificator served over IPC, as the viewer serves it. The Notificator's
    /// events and the engine are static, so the tests stay in one class.
    /// </summary>
    public class ReportSetTests : IDisposable
    {
        const string NotificatorService = "ViewerNotificatorService";

        /// <summary>
        /// Visio finds the add-in among the loaded assemblies: the test host does not run from
        /// this folder, where the add-in's DLL sits.
        /// </summary>
        static readonly Assembly AddIn = typeof(VisioReportingAddin.Connect).Assembly;

        readonly string mDir = Path.Combine(Path.GetTempPath(), "vr-tests-" + Guid.NewGuid().ToString("N"));
        readonly List<Notificator.MessageType> mReported = new List<Notificator.MessageType>();

        static ReportSetTests()
        {
            string port = "VisioReportTests" + Guid.NewGuid().ToString("N");
            IpcRemoting.ServerInstance(port).AddType<Notificator>(NotificatorService);
            VisioStarter.InitializeRemoting(new RemotingConfig { PortName = port, NotificatorService = NotificatorService });
        }

        public ReportSetTests()
        {
            Notificator.MsgEvent += Reported;
            Directory.CreateDirectory(mDir);
        }

        void Reported(Notificator.Message msg, out bool cancel)
        {
            mReported.Add(msg.Type);
            cancel = false;
        }

        public void Dispose()
        {
            Directory.Delete(mDir, true);
            Notificator.MsgEvent -= Reported;
        }

        /// <summary>
        /// The first page of a saved drawing: each shape's master by shape name, and each
        /// connector as "from&gt;to" by the names of the shapes its ends are glued to.
        /// </summary>
        class Drawing
        {
            public readonly XElement Page;
            public readonly Dictionary<string, string> Masters;
            public readonly HashSet<string> Links;

            public Drawing(string file)
            {
                Page = XDocument.Load(file).Root.Element("Page");
                Masters = Page.Elements("Shape").ToDictionary(s => (string)s.Attribute("Name"), s => (string)s.Attribute("Master"));
                Dictionary<string, string> names = Page.Descendants("Shape").ToDictionary(s => (string)s.Attribute("ID"), s => (string)s.Attribute("Name"));
                Links = new HashSet<string>(Page.Elements("Connect").GroupBy(c => (string)c.Attribute("FromSheet"))
                    .Where(g => g.Count() == 2)
                    .Select(g => names[End(g, "BeginX")] + ">" + names[End(g, "EndX")]));
            }

            static string End(IEnumerable<XElement> connects, string cell)
            {
                return connects.Where(c => (string)c.Attribute("FromCell") == cell).Select(c => (string)c.Attribute("ToSheet")).Single();
            }

            public string Prop(string shape, string label)
            {
                return Page.Elements("Shape").Single(s => (string)s.Attribute("Name") == shape).Elements("Prop")
                    .Where(p => (string)p.Attribute("Label") == label).Select(p => (string)p.Attribute("Value")).SingleOrDefault();
            }
        }

        /// <summary>
        /// Runs the Visio formatter over the sample (as changed by the test) with the reports
        /// given, and reads the drawings it saved, by report label.
        /// </summary>
        Dictionary<string, Drawing> Generate(DataSetVi ds, params string[] reportIds)
        {
            string vmr = Path.Combine(mDir, "sample.vmr");
            Sample.WriteVmr(ds, vmr, reportIds);
            string folder = Path.Combine(mDir, "reports");
            IReportFormatter formatter = new ReportFormattersFactory().TryCreateFormatter(DataSetOptions.VisioReportGUID);
            formatter.Generate(new Notificator("task"), "Visio", reportIds.ToList(), new VmrReader(vmr), folder);
            Assert.Equal(Notificator.MessageType.SUCCESS, mReported.Last());
            return Directory.GetFiles(folder, "*.vsd", SearchOption.AllDirectories)
                .ToDictionary(f => Path.GetFileName(f).Split('_')[0], f => new Drawing(f));
        }

        static DataSetAux Aux(DataSetVi ds)
        {
            return new DataSetAux(new DataSetCreator(ds), null);
        }

        [Fact]
        public void VisioReportSetDrawsOneDrawingPerReportWithTheSampleObjects()
        {
            Dictionary<string, Drawing> drawings = Generate(Sample.Build(), DataSetOptions.VisioReportSet.ReportIDs.ToArray());

            Assert.Equal(new[] { "Configuration", "Datastore Utilization", "Network", "Storage", "VMotion" }, drawings.Keys.OrderBy(k => k));
            Drawing network = drawings["Network"];
            Assert.Equal("ESX", network.Masters["host-1"]);
            Assert.Equal("Running VM", network.Masters["vm-3"]);
            Assert.Equal("Virtual Network", network.Masters["net-vm"]);
            Assert.Equal("VMkernel", network.Masters["vmk0"]);
            Assert.Subset(network.Links, new HashSet<string> { "host-1>vm-1", "host-2>vm-3", "host-1>vmnic0", "vmnic0>vswitch0", "vswitch0>vmk0", "vmk0>net-vm" });
            Assert.Equal("10", network.Prop("net-vm", "VLANID"));
            Assert.Equal("Storage", drawings["Storage"].Masters["ds-local"]);
            Assert.Equal("Remote Storage", drawings["Storage"].Masters["ds-shared"]);
            Assert.Subset(drawings["Configuration"].Links, new HashSet<string> { "host-1>vm-1", "host-1>vmnic0" });
            Assert.Subset(drawings["VMotion"].Links, new HashSet<string> { "cl-1>VMotionConfig_host-1host-2",
                "VMotionConfig_host-1host-2>VMotionConfig_host-1host-2ds-shared", "VMotionConfig_host-1host-2host-1>vm-2" });
            Assert.Equal(new HashSet<string> { "FreeDatastoreKey>ds-local", "FullDatastoreKey>ds-shared" }, drawings["Datastore Utilization"].Links);
        }

        /// <summary>
        /// VMs are grouped by the hosts that share their datastores; a VM on a datastore of its
        /// host alone has a group of its own, and one with a snapshot is drawn as a problem VM.
        /// A VM on local storage alone cannot move and is left out; one on several shared datastores
        /// goes with the datastore that most hosts share.
        /// </summary>
        [Fact]
        public void VMotionGroupsVMsByTheHostsOfTheirSharedDatastores()
        {
            DataSetVi ds = Sample.Build();
            DataSetAux aux = Aux(ds);
            aux.AddObject("ds-2", VIObjectType.SharedStorage, "shared-2");
            aux.AddConnector("host-2", "ds-2", VIObjectType.HostSystem, VIObjectType.SharedStorage);
            aux.AddObject("vm-4", VIObjectType.VirtualMachine, "VM-4");
            aux.AddProperty("vm-4", VIPropType.Power_State, "poweredOff", true);
            aux.AddProperty("vm-4", VIPropType.Has_snapshots, "Yes", true);
            aux.AddConnector("host-2", "vm-4", VIObjectType.HostSystem, VIObjectType.VirtualMachine);
            aux.AddConnector("ds-2", "vm-4", VIObjectType.SharedStorage, VIObjectType.VirtualMachine);
            aux.AddConnector("net-vm", "vm-4", VIObjectType.Network, VIObjectType.VirtualMachine);
            aux.AddObject("vm-5", VIObjectType.VirtualMachine, "VM-5");
            aux.AddConnector("host-2", "vm-5", VIObjectType.HostSystem, VIObjectType.VirtualMachine);
            aux.AddConnector("ds-shared", "vm-5", VIObjectType.SharedStorage, VIObjectType.VirtualMachine);
            aux.AddConnector("ds-2", "vm-5", VIObjectType.SharedStorage, VIObjectType.VirtualMachine);

            Drawing vmotion = Generate(ds, DataSetOptions.VisioReportVMotionId)["VMotion"];

            Assert.Subset(vmotion.Links, new HashSet<string> { "VMotionConfig_host-1host-2host-1>vm-2", "VMotionConfig_host-1host-2host-2>vm-3",
                "cl-1>VMotionConfig_host-2", "VMotionConfig_host-2>VMotionConfig_host-2ds-2", "VMotionConfig_host-2host-2>vm-4", "VMotionConfig_host-1host-2host-2>vm-5" });
            Assert.Equal("Problem VM", vmotion.Masters["vm-4"]);
            Assert.Equal("Has snapshot(s): Yes; ", vmotion.Prop("vm-4", "VMotion problem"));
            Assert.Equal("Running VM", vmotion.Masters["vm-2"]);
            Assert.DoesNotContain("vm-1", vmotion.Masters.Keys);
        }

        /// <summary>
        /// An inaccessible VM is drawn as an error VM, with no network card or with several.
        /// </summary>
        [Fact]
        public void AnInaccessibleVMIsAnErrorVMWhateverItsNetworkCards()
        {
            DataSetVi ds = Sample.Build();
            DataSetAux aux = Aux(ds);
            aux.AddObject("pg-2", VIObjectType.Network, "Backup Network");
            aux.AddConnector("host-1", "pg-2", VIObjectType.HostSystem, VIObjectType.Network);
            foreach (string vm in new[] { "vm-none", "vm-two" })
            {
                aux.AddObject(vm, VIObjectType.VirtualMachine, vm);
                aux.AddProperty(vm, VIPropType.Connection_State, "inaccessible", true);
                aux.AddConnector("host-1", vm, VIObjectType.HostSystem, VIObjectType.VirtualMachine);
            }
            aux.AddConnector("net-vm", "vm-two", VIObjectType.Network, VIObjectType.VirtualMachine);
            aux.AddConnector("pg-2", "vm-two", VIObjectType.Network, VIObjectType.VirtualMachine);

            Drawing network = Generate(ds, DataSetOptions.VisioReportNetworkId)["Network"];

            Assert.Equal("VM Error", network.Masters["vm-none"]);
            Assert.Equal("VM Error", network.Masters["vm-two"]);
        }

        /// <summary>
        /// 25% and 85% used are both still normal utilization.
        /// </summary>
        [Fact]
        public void DatastoreUtilizationBoundsAreNormal()
        {
            DataSetVi ds = Sample.Build();
            DataSetAux aux = Aux(ds);
            foreach (string used in new[] { "25", "85" })
            {
                aux.AddObject("ds-" + used, VIObjectType.SharedStorage, "used-" + used);
                aux.AddProperty("ds-" + used, VIPropType.CapacityGB_numeric, "1,000", false);
                aux.AddProperty("ds-" + used, VIPropType.Free_SpaceGB_numeric, (1000 - 10 * int.Parse(used)).ToString(), false);
            }

            Drawing utilization = Generate(ds, DataSetOptions.VisioReportStorageFreeSpaceId)["Datastore Utilization"];

            Assert.Equal(new HashSet<string> { "FreeDatastoreKey>ds-local", "FullDatastoreKey>ds-shared", "MediumDatastoreKey>ds-25", "MediumDatastoreKey>ds-85" },
                utilization.Links);
        }

        /// <summary>
        /// Port groups of one network (the same moRef) are one shape, and what connects to either
        /// connects to it.
        /// </summary>
        [Fact]
        public void NetworkReportMergesNetworksByMoRef()
        {
            DataSetVi ds = Sample.Build();
            DataSetAux aux = Aux(ds);
            aux.AddObject("pg-2", VIObjectType.Network, "VM Network");
            aux.AddProperty("pg-2", VIPropType.MoRef, "net-vm", false);
            aux.AddObject("vmk1", VIObjectType.VMKernel, "vmk1");
            aux.AddConnector("vswitch0", "vmk1", VIObjectType.HostVirtualSwitch, VIObjectType.VMKernel);
            aux.AddConnector("vmk1", "pg-2", VIObjectType.VMKernel, VIObjectType.Network);

            Drawing network = Generate(ds, DataSetOptions.VisioReportNetworkId)["Network"];

            Assert.Single(network.Masters.Values, m => m == "Virtual Network");
            Assert.Subset(network.Links, new HashSet<string> { "vmk0>net-vm", "vmk1>net-vm" });
        }

        /// <summary>
        /// A collection without data gives a configuration page that says so.
        /// </summary>
        [Fact]
        public void ConfigurationReportOfNoDataSaysItIsNotAvailable()
        {
            DataSetVi ds = Sample.Build();
            Aux(ds).AddObject("none", VIObjectType.vi_NoData, "No data");
            DataSetOptions.RootObjectKeyToDatatable(ds, "none");

            Drawing configuration = Generate(ds, DataSetOptions.VisioReportConfigurationId)["Configuration"];

            Assert.Equal(new[] { "Border modern 1", "NoReport" }, configuration.Masters.Values.OrderBy(m => m));
            Assert.Equal("Report isn't available", (string)configuration.Page.Elements("Shape").First().Attribute("Text"));
        }

        /// <summary>
        /// Visio hands the add-in every marker event; one it cannot read is logged, and neither
        /// throws into Visio nor reaches the viewer.
        /// </summary>
        [Fact]
        public void BadCommandIsLoggedAndNotThrown()
        {
            InvisibleAppClass visio = new InvisibleAppClass();
            object progId = "CylenoReporterAddin.Connect";
            Assert.True(visio.COMAddIns.Item(ref progId).Connect);
            string log = Cyleno.Common.Log.Storage.FullName;
            long start = new FileInfo(log).Length;

            visio.Addons["QueueMarkerEvent"].Run("solution=reporter xml_config=<AddinConfig><Remoting");
            visio.Addons["QueueMarkerEvent"].Run("solution=other xml_config=<AddinConfig/>");

            string written;
            using (FileStream file = File.OpenRead(log))
            {
                file.Seek(start, SeekOrigin.Begin);
                written = new StreamReader(file).ReadToEnd();
            }
            Assert.Contains("InvalidOperationException", written);
            Assert.Contains("Command ignored.", written);
            Assert.Empty(mReported);
        }
    }
}
