/*
 * Builds a Visio diagram that shows, for each cluster in a DataSetVi, the groups of hosts between
 * which virtual machines could be moved over shared storage. Report<T> owns the Visio document's
 * lifecycle: it creates the document, lets the subclass fill pages, saves the file and always
 * closes it. VMotionReport walks the data in a fixed order: cluster, then hosts, then VMs, then
 * each VM's shared stores, then the cluster hosts that also see each store. It records one
 * VMConfig per VM, groups these by the sorted set of candidate hosts, and draws each group with
 * its stores, hosts and optionally VMs. A custom action marks VMs whose snapshot or local-device
 * properties match fixed values as problem VMs.
 */
using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.Visio;
using VisioNS = Microsoft.Office.Interop.Visio;
using System.Text;
using System.Data;
using System.Security.Permissions;
using DataSets;
using Cyleno.Common;

namespace VisioReport
{
    /// <summary>
    /// A settings holder with get/set pairs over private fields; the flags start false and the
    /// strings empty.
    /// </summary>
    internal class VisioReportsConfig
    {
        bool m_UseCallouts = false;
        public bool UseCallouts { get { return m_UseCallouts; } set { m_UseCallouts = value; } }

        public string CollectedFromOnDate { get { return m_CollectedFromOnDate; } set { m_CollectedFromOnDate = value; } }
        string m_CollectedFromOnDate = String.Empty;


        bool m_ShowVMs = false;
        public bool ShowVMs { get { return m_ShowVMs; } set { m_ShowVMs = value; } }
        string m_ReportsCaption = String.Empty;
        public string ReportsCaption { get { return m_ReportsCaption; } set { m_ReportsCaption = value; } }

      
        VisPaperSizes m_PaperSize;
        public VisPaperSizes PaperSize { get { return m_PaperSize; } set { m_PaperSize = value; } }
    }

    /// <summary>
    /// Subclasses implement the protected Generate(T) and create pages through CreatePage; callers
    /// use the public Generate, which supplies the open document and cleans up afterwards.
    /// </summary>
    abstract class Report<T>
    {
        protected abstract void Generate(T source);

        protected Document m_MainDocument;
        /// <summary>
        /// Any document left open from an earlier run is closed first, so only one document is held
        /// at a time.
        /// </summary>
        private void CreateDocument(string documentName)
        {
            if (m_MainDocument != null)
            {
                m_MainDocument.Close();
            }
            m_MainDocument = Engine.CreateDocumentUsingConfig(Engine.VisioApp);
            m_MainDocument.Company = "Cyleno Software";
            m_MainDocument.AlternateNames = documentName;           
        }

        /// <summary>
        /// A newly created Visio document already has one page, and the Pages collection is
        /// 1-based. So the first ReportPage wraps that existing page, and only later pages are
        /// added. This relies on m_Pages being empty at the start of each run and on CreateDocument
        /// having already been called.
        /// </summary>
        protected ReportPage CreatePage(string pageName)
        {
            ReportPage res = null;
            if (m_Pages.Count == 0)
            {
                res = new ReportPage(m_MainDocument.Pages[1], pageName);
            }
            else
            {
                res = new ReportPage(m_MainDocument.Pages.Add(), pageName);
            }
            m_Pages.Add(res);
            return res;
        }
        protected List<ReportPage> m_Pages = new List<ReportPage>();

        /// <summary>
        /// The steps run in order: create the document, let the subclass draw, then save to
        /// fileName.
        /// </summary>
        public void Generate(T source, string reportName, string fileName)
        {
            CreateDocument(reportName);
            try
            {
                Generate(source);

                Log.Message("Saving document...", fileName);
                m_MainDocument.SaveAs(fileName);
                Log.Message("Saved.");
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                // Marking the failed document as saved stops Close from treating it as having
                // unsaved changes before the exception is passed on.
                m_MainDocument.Saved = true;
                throw ex;
            }
            finally
            {
                // Runs on success and on failure, so the document is released and the page list is
                // emptied, and the next Generate call starts again from page 1.
                m_MainDocument.Close();
                m_MainDocument = null;
                m_Pages.Clear();
            }
        }
    }

    /// <summary>
    /// Builds a single "VMotion" page from a DataSetVi by grouping VMs by the set of hosts they
    /// could be moved to.
    /// </summary>
    class VMotionReport : Report<DataSetVi>
    {
        /// <summary>
        /// A host row with its VMs keyed by row Key; each VM appears at most once per host.
        /// </summary>
        class VmHost
        {
            DataSetVi.DataTableObjectsRow m_HostRow;
            public DataSetVi.DataTableObjectsRow HostRow
            {
                get { return m_HostRow; }
                set { m_HostRow = value; }
            }

            Dictionary<string, DataSetVi.DataTableObjectsRow> m_VMs = new Dictionary<string, DataSetVi.DataTableObjectsRow>();
            public Dictionary<string, DataSetVi.DataTableObjectsRow> VMs
            {
                get { return m_VMs; }
                set { m_VMs = value; }
            }

            public VmHost(DataSetVi.DataTableObjectsRow hostRow)
                : this(hostRow, new List<DataSetVi.DataTableObjectsRow>())
            {
            }

            public VmHost(DataSetVi.DataTableObjectsRow hostRow, IEnumerable<DataSetVi.DataTableObjectsRow> vms)
            {
                m_HostRow = hostRow;
                AddVMs(vms);
            }

            public void AddVMs(IEnumerable<DataSetVi.DataTableObjectsRow> vms)
            {
                foreach (DataSetVi.DataTableObjectsRow vm in vms)
                {
                    AddVM(vm);
                }
            }

            public void AddVM(DataSetVi.DataTableObjectsRow vm_row)
            {
                string vmkey = vm_row.Key;
                // If a VM key is added twice, the first row is kept and the repeat is only logged.
                if (m_VMs.ContainsKey(vmkey))
                {
                    Log.Warning("Duplicated object Key: " + vmkey +
                                " Caption: " + vm_row.Value +
                                " Type: " + vm_row.Type);
                    return;
                }

                m_VMs.Add(vmkey, vm_row);
            }
        }

        /// <summary>
        /// One group of hosts that share storage, identified by the combined keys of those hosts.
        /// Stores are collected without duplicates. The constructor uses Dictionary.Add, so the
        /// same host key passed twice throws.
        /// </summary>
        class VMotionConfig
        {
            Dictionary<string, VmHost> m_Hosts = new Dictionary<string, VmHost>();
            public Dictionary<string, VmHost> Hosts
            {
                get { return m_Hosts; }
            }

            Dictionary<string, DataSetVi.DataTableObjectsRow> m_Stores = new Dictionary<string, DataSetVi.DataTableObjectsRow>();

            public VMotionConfig(IEnumerable<DataSetVi.DataTableObjectsRow> hosts)
            {
                foreach (DataSetVi.DataTableObjectsRow host in hosts)
                {
                    VmHost vmh = new VmHost(host);
                    m_Hosts.Add(host.Key, vmh);
                }
            }

            public Dictionary<string, DataSetVi.DataTableObjectsRow> Stores
            {
                get { return m_Stores; }
            }

            public void AddStores(IEnumerable<DataSetVi.DataTableObjectsRow> stores)
            {
                foreach (DataSetVi.DataTableObjectsRow store in stores)
                {
                    if (!m_Stores.ContainsKey(store.Key))
                    {
                        m_Stores.Add(store.Key, store);
                    }
                }
            }

            /// <summary>
            /// Computed on every read from the hosts currently in the group, so adding a host to
            /// Hosts changes the key.
            /// </summary>
            public string Key
            {
                get
                {
                    List<DataSetVi.DataTableObjectsRow> hostRows = new List<DataSetVi.DataTableObjectsRow>();
                    foreach (VmHost host in m_Hosts.Values)
                    {
                        hostRows.Add(host.HostRow);
                    }
                    return GenerateConfigKey(hostRows);
                }
            }

            /// <summary>
            /// The keys are sorted with the default string comparer and then joined with no
            /// separator, so the result does not depend on the order of the hosts. For example,
            /// hosts "h2" and "h1" both give "h1h2". An empty list gives an empty string.
            /// </summary>
            public static string GenerateConfigKey(List<DataSets.DataSetVi.DataTableObjectsRow> hosts)
            {
                List<string> keys = new List<string>();
                foreach (DataSetVi.DataTableObjectsRow host in hosts)
                {
                    keys.Add(host.Key);
                }
                keys.Sort();
                string res = string.Empty;
                foreach (string key in keys)
                {
                    res += key;
                }
                return res;
            }
        }

        /// <summary>
        /// The cluster-level collector. AddVMConfig is called for every VM first, then
        /// CreateVMotionConfigs once, then SetToReportPage draws the result.
        /// </summary>
        class ClusterConfig
        {
            DataSetVi.DataTableObjectsRow m_Cluster;
            public DataSetVi.DataTableObjectsRow Cluster
            {
                get { return m_Cluster; }
            }

            Dictionary<string, VMotionConfig> m_VMotionConfigs = new Dictionary<string, VMotionConfig>();
            Dictionary<string, VMConfig> m_VmConfigs = new Dictionary<string, VMConfig>();

            public ClusterConfig(DataSetVi.DataTableObjectsRow clusterRow)
            {
                m_Cluster = clusterRow;
            }

            public Dictionary<string, VMotionConfig> VMotionConfigs
            {
                get { return m_VMotionConfigs; }
            }

            /// <summary>
            /// Keeps one config per VM key: the one with strictly more VMotionHosts. On a tie the
            /// earlier one stays. For example, a VM on store A (3 cluster hosts) and store B (2
            /// hosts) keeps the config for A.
            /// </summary>
            public void AddVMConfig(VMConfig vmConf)
            {
                string key = vmConf.VM.Key;
                if (m_VmConfigs.ContainsKey(key))
                {
                    VMConfig vmc = m_VmConfigs[key];
                    if (vmConf.VMotionHosts.Count > vmc.VMotionHosts.Count)
                    {
                        m_VmConfigs.Remove(key);
                        m_VmConfigs.Add(key, vmConf);
                    }
                }
                else
                {
                    m_VmConfigs.Add(key, vmConf);
                }
            }

            /// <summary>
            /// Finds or creates the group for this VM's set of candidate hosts. It then files the
            /// VM under its own host, adding that host to the group if it was not among the
            /// candidates, and merges all of the VM's stores into the group.
            /// </summary>
            private void UpdateVMotionConfigs(VMConfig vmConf)
            {
                string key = VMotionConfig.GenerateConfigKey(vmConf.VMotionHosts);
                VMotionConfig vmc;
                if (m_VMotionConfigs.ContainsKey(key))
                {
                    vmc = m_VMotionConfigs[key];
                }
                else
                {
                    vmc = new VMotionConfig(vmConf.VMotionHosts);
                    // At creation vmc.Key is built from the same rows as key, so the group is
                    // stored under the key it was looked up by.
                    m_VMotionConfigs.Add(vmc.Key, vmc);
                }

                string hostKey = vmConf.Host.Key;
                if (vmc.Hosts.ContainsKey(hostKey))
                {
                    vmc.Hosts[hostKey].AddVM(vmConf.VM);
                }
                else
                {
                    VmHost vmh = new VmHost(vmConf.Host);
                    vmh.AddVM(vmConf.VM);
                    vmc.Hosts.Add(hostKey, vmh);
                }

                vmc.AddStores(vmConf.Stores);
            }

            /// <summary>
            /// Must run after all AddVMConfig calls, because only the surviving config per VM is
            /// grouped.
            /// </summary>
            public void CreateVMotionConfigs()
            {
                foreach (VMConfig vmConf in m_VmConfigs.Values)
                {
                    UpdateVMotionConfigs(vmConf);
                }
            }

            /// <summary>
            /// Draws nothing if the cluster row yields no key on the page. Otherwise each group
            /// gets its own node connected to the cluster, with its stores and hosts connected to
            /// that node.
            /// </summary>
            public void SetToReportPage(ReportPage page)
            {
                string clusterKey = DataSetUtils.ReadVisioObject(m_Cluster, page);
                if (String.IsNullOrEmpty(clusterKey))
                {
                    return;
                }

                foreach (VMotionConfig vmConf in m_VMotionConfigs.Values)
                {
                    // Group node keys are prefixed, so they do not share a key with the data
                    // objects.
                    string vmConfKey = "VMotionConfig_" + vmConf.Key;
                    VisioObjInfo voi = new VisioObjInfo("VMotionConfig", vmConfKey);
                    voi.Caption = "VMotionConfig";
                    page.AddVisioObjectInfo(voi);

                    VisioConnectorInfo vci = new VisioConnectorInfo(clusterKey, vmConfKey, "ClusterComputeResourceVMotionConfig");
                    page.AddVisioConnector(vci, false);


                    foreach (DataSets.DataSetVi.DataTableObjectsRow store in vmConf.Stores.Values)
                    {
                        VisioObjInfo stor_info = DataSetUtils.VisioObjInfoCreator.DoWork(store,
                                                                                         new VMotionVMsCreatorRules(
                                                                                                 page));
                        if (stor_info != null)
                        {
                            // Prefixing with the group key gives a store or host its own shape in
                            // each group it appears in, instead of one shared shape.
                            stor_info.Key = vmConfKey + stor_info.Key;
                            page.AddVisioObjectInfo(stor_info);
                            page.AddVisioConnector(new VisioConnectorInfo(vmConfKey, stor_info.Key, "VMotionConfigSharedStorage"), false);
                        }
                    }


                    foreach (VmHost vmHost in vmConf.Hosts.Values)
                    {
                        VisioObjInfo voh = DataSetUtils.VisioObjInfoCreator.DoWork(vmHost.HostRow,
                                                                                         new VMotionVMsCreatorRules(page));
                        if (voh != null)
                        {
                            // The prefixed key is also passed to ExportVMs, so the VMs connect to
                            // this group's copy of the host.
                            voh.Key = vmConfKey + voh.Key;
                            page.AddVisioObjectInfo(voh);
                            vci = new VisioConnectorInfo(vmConfKey, voh.Key, "VMotionConfigHostSystem");
                            page.AddVisioConnector(vci, false);


                            // VMs are drawn only when the ShowVMs setting is on. Their keys are
                            // not prefixed, and because AddVMConfig kept one config per VM, each
                            // VM is filed in one group within this cluster.
                            if (Engine.VisioReportsConfig.ShowVMs)
                            {
                                ExportVMs(vmHost.VMs.Values, voh.Key, page);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Creates a shape for each VM row and a host-to-VM connector. Rows for which the
            /// creator returns null are skipped.
            /// </summary>
            private void ExportVMs(IEnumerable<DataSetVi.DataTableObjectsRow> vmRows, string hostKey, ReportPage page)
            {
                foreach (DataSetVi.DataTableObjectsRow vmrow in vmRows)
                {
                    VisioObjInfo vi = DataSetUtils.VisioObjInfoCreator.DoWork(vmrow, new VMotionVMsCreatorRules(page));
                    if (vi != null)
                    {
                        page.AddVisioObjectInfo(vi);
                        VisioConnectorInfo vci = new VisioConnectorInfo(hostKey, vi.Key, "HostSystemVirtualMachine");
                        page.AddVisioConnector(vci, false);
                    }
                }
            }

            /// <summary>
            /// The base rules for creating VM shapes, with the VMotion problem check added to their
            /// custom actions.
            /// </summary>
            public class VMotionVMsCreatorRules : DataSetUtils.InfrastructureVMsCreatorRules
            {
                public VMotionVMsCreatorRules(ReportPage page)
                    : base(page)
                {

                }

                public override DataSetUtils.VisObjInfoCustomAction[] CustomActions
                {
                    get
                    {
                        return
                            new List<DataSetUtils.VisObjInfoCustomAction>(base.CustomActions)
                                  {
                                      VMotionProblemChecker.CheckForVMotionProblem
                                  }.ToArray();
                    }
                }
            }

            /// <summary>
            /// Marks VMs as problem VMs when one of their properties matches a fixed label and
            /// value pair.
            /// </summary>
            static class VMotionProblemChecker
            {

                private const string VMotionProblemReason = "VMotionProblemReason";

                static Dictionary<string, string> m_ProblemProps;

                public static Dictionary<string, string> ProblemProperties
                {
                    get
                    {
                        return m_ProblemProps;
                    }
                }

                /// <summary>
                /// The table is keyed by the report label of each property, and its values are
                /// compared as exact strings, so each property matches only its own spelling.
                /// </summary>
                static VMotionProblemChecker()
                {
                    m_ProblemProps = new Dictionary<string, string>();
                    m_ProblemProps.Add(
                        DataSetViProp.GetProp(DataSets.VIPropType.HasSnapshots).ReportName, "Yes");
                    m_ProblemProps.Add(
                        DataSetViProp.GetProp(DataSets.VIPropType.HasLocalDevices).ReportName, "true");
                }

                /// <summary>
                /// Objects that are not VMs are left unchanged. Each property is checked against
                /// every problem pair. On a match the VM's Type becomes "ProblemVM", and the reason
                /// goes into a separate dictionary that is appended after the loop, so the
                /// collection being enumerated is not changed mid-iteration.
                /// </summary>
                public static void CheckForVMotionProblem(VisioObjInfo vm_info, DataSetVi.DataTableObjectsRow repObj)
                {
                    if (!DataSetUtils.CheckForVM(vm_info))
                        return;

                    Dictionary<string, VisObjProperty> newProps = new Dictionary<string, VisObjProperty>();
                    foreach (VisObjProperty prop in vm_info.Properties)
                    {
                        foreach (KeyValuePair<string, string> problemProp in m_ProblemProps)
                        {
                            if (prop.label == problemProp.Key &&
                                prop.prop_value == problemProp.Value)
                            {
                                vm_info.Type = "ProblemVM";
                                AddProblemReason(VMotionProblemReason,
                                                 prop,
                                                 ref newProps);
                            }
                        }
                    }
                    vm_info.Properties.AddRange(newProps.Values);
                }

                /// <summary>
                /// All matches share one reason property, created on the first match and shown in
                /// the callout. Each match appends "label: value; ", so two matches give "A: Yes;
                /// B: true; ".
                /// </summary>
                private static void AddProblemReason(string VMotionProblemReason,
                                                     VisObjProperty prop,
                                                     ref Dictionary<string, VisObjProperty> newProps)
                {
                    VisObjProperty newProp;
                    if (!newProps.ContainsKey(VMotionProblemReason))
                    {
                        newProp = new VisObjProperty();
                        newProp.name = VMotionProblemReason;
                        newProp.label = VisioReport.Properties.Resources.VMotionProblemReason;
                        newProp.show_in_callout = true;
                        newProps.Add(VMotionProblemReason, newProp);
                    }
                    else
                    {
                        newProp = newProps[VMotionProblemReason];
                    }
                    StringBuilder reason = new StringBuilder(newProp.prop_value);
                    reason.AppendFormat("{0}: {1}; ", prop.label, prop.prop_value);
                    newProp.prop_value = reason.ToString();
                }
            }
        }

        /// <summary>
        /// One VM on its current host, together with all of its shared stores and the cluster hosts
        /// that see one particular store.
        /// </summary>
        class VMConfig
        {
            List<DataSetVi.DataTableObjectsRow> m_Stores;
            List<DataSetVi.DataTableObjectsRow> m_VMotionHosts;
            DataSetVi.DataTableObjectsRow m_Host;
            DataSetVi.DataTableObjectsRow m_VM;

            public List<DataSetVi.DataTableObjectsRow> VMotionHosts
            {
                get { return m_VMotionHosts; }
                set { m_VMotionHosts = value; }
            }

            public List<DataSetVi.DataTableObjectsRow> Stores
            {
                get { return m_Stores; }
                set { m_Stores = value; }
            }

            public DataSetVi.DataTableObjectsRow VM
            {
                get { return m_VM; }
                set { m_VM = value; }
            }

            public DataSetVi.DataTableObjectsRow Host
            {
                get { return m_Host; }
                set { m_Host = value; }
            }

            public VMConfig()
            {

            }

            public VMConfig(DataSetVi.DataTableObjectsRow vmRow, DataSetVi.DataTableObjectsRow hostRow)
            {
                m_VM = vmRow;
                m_Host = hostRow;
            }
        }

        /// <summary>
        /// Compares by Key rather than by row reference, because rows reached by different walks
        /// are matched by their keys.
        /// </summary>
        private static bool IsObjectRowExists(List<DataSetVi.DataTableObjectsRow> objList,
                                              DataSetVi.DataTableObjectsRow objRow)
        {
            return objList.Exists(oRow => oRow.Key == objRow.Key);
        }

        /// <summary>
        /// Clusters are found by their Type column. A null result from the cast, or no rows at all,
        /// is treated as having no clusters.
        /// </summary>
        protected override void Generate(DataSetVi ds)
        {
            ReportPage page = CreateVMotionPage(ds);
            DataSetVi.DataTableObjectsRow[] clusters = ds.DataTableObjects.Select(string.Format("Type = '{0}'",
                                 "ClusterComputeResource")) as DataSetVi.DataTableObjectsRow[];
            bool vmotionFlag = false;
            if (clusters == null || clusters.Length == 0)
            {
                PromptNoVMotion(page, VisioReport.Properties.Resources.NoClusters);
            }
            else
            {
                foreach (DataSetVi.DataTableObjectsRow cluster_row in clusters)
                {
                    ClusterConfig clusterConf = new ClusterConfig(cluster_row);
                    List<DataSetVi.DataTableObjectsRow> hosts = GetHostsFromCluster(cluster_row);

                    foreach (DataSetVi.DataTableObjectsRow host in hosts)
                    {
                        // For each host in the cluster, its VMs are found through the host's child
                        // objects.
                        List<DataSetVi.DataTableObjectsRow> vms = GetVMsFromHost(host);

                        foreach (DataSetVi.DataTableObjectsRow vm in vms)
                        {
                            VMConfig vmConf = new VMConfig(vm, host);
                            List<DataSetVi.DataTableObjectsRow> stores = GetStoresFromVM(vm);
                            vmConf.Stores = stores;

                            // For each store, the candidate hosts are the store's hosts that also
                            // belong to this cluster. For example, a store seen by h1, h2 and h3
                            // in a cluster that holds only h1 and h2 gives [h1, h2].
                            foreach (DataSetVi.DataTableObjectsRow store in stores)
                            {
                                List<DataSetVi.DataTableObjectsRow> storeHosts = GetHostsFromStorage(store);
                                List<DataSetVi.DataTableObjectsRow> vmotionHosts = new List<DataSetVi.DataTableObjectsRow>();
                                foreach (DataSetVi.DataTableObjectsRow storeHost in storeHosts)
                                {
                                    if (IsObjectRowExists(hosts, storeHost))
                                    {
                                        vmotionHosts.Add(storeHost);
                                    }
                                }
                                // A separate config is submitted for each store, so AddVMConfig
                                // keeps the one with the most migration hosts.
                                VMConfig storeConf = new VMConfig(vm, host);
                                // Every per-store config carries the VM's full store list, so the
                                // group it joins gets all of the VM's stores, not only the one
                                // that chose the hosts.
                                storeConf.Stores = vmConf.Stores;
                                storeConf.VMotionHosts = vmotionHosts;
                                clusterConf.AddVMConfig(storeConf);
                            }
                        }
                    }
                    // Grouping happens per cluster, after every VM of every host in the cluster
                    // has been submitted.
                    clusterConf.CreateVMotionConfigs();

                    // A cluster with no groups (for example, no VMs or no shared stores) adds
                    // nothing; the flag records whether any cluster was drawn.
                    if (clusterConf.VMotionConfigs.Count != 0)
                    {
                        clusterConf.SetToReportPage(page);
                        vmotionFlag = true;
                    }
                }
            }

            if (!vmotionFlag)
            {
                PromptNoVMotion(page, VisioReport.Properties.Resources.NoVMotion);
            }

            // Replaces the radial layout set when the page was created; it must be set before
            // GenerateReport lays out the page.
            page.LayoutStyle = "compact_tree";

            page.GenerateReport();
            // The VM legend is dropped only when something was drawn.
            if (vmotionFlag)
            {
                page.DropVMLegend(true);
            }
        }

        /// <summary>
        /// Hosts are reached as parent objects of a store.
        /// </summary>
        private List<DataSetVi.DataTableObjectsRow> GetHostsFromStorage(DataSetVi.DataTableObjectsRow stor)
        {
            return DataSetUtils.GetParentObjects(stor, "HostSystem");
        }

        /// <summary>
        /// Stores are reached as parent objects of a VM.
        /// </summary>
        private List<DataSetVi.DataTableObjectsRow> GetStoresFromVM(DataSetVi.DataTableObjectsRow vm)
        {
            return DataSetUtils.GetParentObjects(vm, "SharedStorage");
        }

        /// <summary>
        /// VMs are reached as child objects of a host.
        /// </summary>
        private List<DataSetVi.DataTableObjectsRow> GetVMsFromHost(DataSetVi.DataTableObjectsRow host)
        {
            return DataSetUtils.GetChildObjects(host, "VirtualMachine");
        }

        /// <summary>
        /// Hosts are reached as child objects of a cluster.
        /// </summary>
        private List<DataSetVi.DataTableObjectsRow> GetHostsFromCluster(DataRow cluster)
        {
            return DataSetUtils.GetChildObjects(cluster, "HostSystem");
        }

        /// <summary>
        /// Creates the single report page and titles it with the configured caption plus ":
        /// VMotion".
        /// </summary>
        private ReportPage CreateVMotionPage(DataSetVi ds)
        {
            ReportPage page = CreatePage("VMotion");
            page.LayoutStyle = "radial_center_to_center";
            page.PageTitle = Engine.VisioReportsConfig.ReportsCaption + ": VMotion";
            return page;
        }

        /// <summary>
        /// Clears the page and puts a single message object on it. The object key gets a random
        /// number only so that it has some key.
        /// </summary>
        private void PromptNoVMotion(ReportPage page, string msg)
        {
            page.ClearAllShapes();
            Random rnd = new Random();
            VisioObjInfo vioi = new VisioObjInfo("NoVmotion", "id" + rnd.Next());
            vioi.Caption = msg;
            page.AddVisioObjectInfo(vioi);
        }
    }
}
