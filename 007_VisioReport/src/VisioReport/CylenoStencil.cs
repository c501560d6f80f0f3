/*
 * Opens the report stencil document and hands out its masters by name. OpenStencil must run first:
 * it stores the opened document, and every getter reads masters from it.
 * GetVisioMasterByObjectType turns a report object type string into the master to drop, so the
 * name constants here must match the stencil's master names exactly. A failure to open is logged
 * and rethrown as StencilNotFoundException.
 */
using System;
using Visio = Microsoft.Office.Interop.Visio;

namespace VisioReport
{
    /// <summary>
    /// The single instance lives in Stencils. The constants are master names looked up in the
    /// stencil document, plus the stencil's file name.
    /// </summary>
    internal class CylenoStencil
    {
        /// <summary>
        /// Several of these names also serve directly as type keys in GetVisioMasterByObjectType,
        /// so renaming one changes both the lookup key and the master it finds.
        /// </summary>
        public const string DYNAMIC_CONNECTOR = "Dynamic connector";
        public const string VIRTUAL_MACHINE_1NIC_EL = "VM 1 card";
        public const string VIRTUAL_MACHINE_MANY_NIC_EL = "VM many cards";
        public const string VIRTUAL_MACHINE_NO_NETWORK_EL = "VM No Network";
        public const string ESX_SERVER_EL = "ESX";
        public const string PHYSICAL_NIC_EL = "Network Card";
        public const string SERVICE_NIC_EL = "ServiceVNic";
        public const string VIRTUAL_SWITCH_EL = "Virtual Switch";
        public const string VIRTUAL_NETWORK_EL = "Virtual Network";
        public const string VIRTUAL_NETWORK_DISCONNECTED_EL = "Network Disconnected";
        public const string OT_VM_KERNEL_EL = "VMkernel";
        public const string OT_SERVICE_CONSOLE_EL = "Service Console";
        public const string OT_NO_VMOTION_EL = "NoVmotion";
        public const string OT_TEMPLATE_CONFIG_EL = "Template config";
        public const string OT_TEMPLATE_RELATIONS_EL = "Template relations";
        public const string OT_LUN_EL = "Lun";
        public const string OT_STORAGE_LUN_EL = "Storage lun";
        public const string OT_TARGET_EL = "Target";
        public const string OT_STORAGE_ADAPTER_EL = "Storage adapter";

        public const string STORAGE_EL = "Storage";
        public const string REMOTE_STORAGE_EL = "Remote Storage";
        public const string CLUSTER_EL = "Cluster";
        public const string DATACENTER_EL = "Datacenter";
        public const string FOLDER_EL = "folder";

        public const string RESOURCE_POOL_EL = "Resource Pool";

        public const string OT_NO_REPORT_EL = "NoReport";

        public const string BORDER_EL = "Border modern 1";

        /// <summary>
        /// Master that CalloutEl.Drop places for each callout.
        /// </summary>
        public const string MAIN_CALLOUT = "Side box callout";
        public const string FREEDATASTORE = "FreeDatastore";
        public const string MEDIUMDATASTORE = "MediumDatastore";
        public const string FULLDATASTORE = "FullDatastore";
        public const string PROBLEM_VM = "Problem VM";
        public const string RUNNING_VM = "Running VM";
        public const string ERROR_VM = "VM Error";

        /// <summary>
        /// File name joined to the folder passed to OpenStencil.
        /// </summary>
        public const string CYLENO_SHAPES = "cyleno reporter.2.vss";

        /// <summary>
        /// Null until OpenStencil succeeds, and every master getter reads through it.
        /// </summary>
        private Visio.Document m_StencilDoc;

        internal void OpenStencil(Visio.Application visApp, string containingPath)
        {
            // The stencil file must sit in the given folder under the fixed name CYLENO_SHAPES.
            string stencilPath = containingPath + System.IO.Path.DirectorySeparatorChar + CYLENO_SHAPES;

            Cyleno.Common.Log.Message("Opening stencil...", stencilPath);
            try
            {
                m_StencilDoc =
                    visApp.Documents.OpenEx(stencilPath, (short)Microsoft.Office.Interop.Visio.VisOpenSaveArgs.visOpenDocked);
                Cyleno.Common.Log.Message("Opened.");
            }
            catch (Exception e)
            {
                // Any failure, whatever its cause, is logged with the path and replaced by
                // StencilNotFoundException, which carries only the path.
                Cyleno.Common.Log.Exception(e, stencilPath);
                throw new StencilNotFoundException(stencilPath);
            }
        }

        /// <summary>
        /// Пытается извлечь шаблон соединителя для вызова методом Drop из страницы.
        /// </summary>
        /// <returns></returns>
        public Visio.Master GetConnector()
        {
            // Used by the connector callout manager for each temporary connector it drops.
            return m_StencilDoc.Masters[DYNAMIC_CONNECTOR];
        }

        /// <summary>
        /// Пытается извлечь шаблон рамки
        /// </summary>
        /// <returns></returns>
        public Visio.Master Border
        {
            get { return m_StencilDoc.Masters[BORDER_EL]; }
        }

        /// <summary>
        /// Пытается извлечь шаблон для основных выносок
        /// </summary>
        /// <returns></returns>
        public Visio.Master MainCallout
        {
            get { return m_StencilDoc.Masters[MAIN_CALLOUT]; }
        }

        /// <summary>
        /// Maps a type string to its master using case-sensitive equality tests in order. Unmatched
        /// types, null included, return null, so callers must check the result. For keys that are
        /// the constants themselves (Storage, NoVmotion, NoReport, Target, Lun and the three
        /// datastore states), the type name and the master name are the same string.
        /// </summary>
        public Visio.Master GetVisioMasterByObjectType(string sType)
        {
            if (sType == "VirtualMachine")
            {
                // VirtualMachine and OrphanedVirtualMachine share the one-card master.
                return m_StencilDoc.Masters[VIRTUAL_MACHINE_1NIC_EL];
            }
            else if (sType == "VirtualMachineMultipleCards")
            {
                return m_StencilDoc.Masters[VIRTUAL_MACHINE_MANY_NIC_EL];
            }
            else if (sType == "VirtualMachineNoNetwork")
            {
                return m_StencilDoc.Masters[VIRTUAL_MACHINE_NO_NETWORK_EL];
            }
            else if (sType == "OrphanedVirtualMachine")
            {
                return m_StencilDoc.Masters[VIRTUAL_MACHINE_1NIC_EL];
            }
            else if (sType == "HostSystem")
            {
                return m_StencilDoc.Masters[ESX_SERVER_EL];
            }
            else if (sType == "Network")
            {
                return m_StencilDoc.Masters[VIRTUAL_NETWORK_EL];
            }
            else if (sType == "NetworkDisconnected")
            {
                return m_StencilDoc.Masters[VIRTUAL_NETWORK_DISCONNECTED_EL];
            }
            else if (sType == "HostVirtualSwitch")
            {
                return m_StencilDoc.Masters[VIRTUAL_SWITCH_EL];
            }
            else if (sType == "PhysicalNic")
            {
                return m_StencilDoc.Masters[PHYSICAL_NIC_EL];
            }
            else if (sType == STORAGE_EL)
            {
                return m_StencilDoc.Masters[STORAGE_EL];
            }
            else if (sType == "SharedStorage")
            {
                return m_StencilDoc.Masters[REMOTE_STORAGE_EL];
            }
            else if (sType == "ClusterComputeResource")
            {
                return m_StencilDoc.Masters[CLUSTER_EL];
            }
            else if (sType == "Datacenter")
            {
                return m_StencilDoc.Masters[DATACENTER_EL];
            }
            else if (sType == "Folder")
            {
                return m_StencilDoc.Masters[FOLDER_EL];
            }
            else if (sType == "ResourcePool" || sType == "RootResourcePool")
            {
                // Both pool types share one master.
                return m_StencilDoc.Masters[RESOURCE_POOL_EL];
            }
            else if (sType == "ServiceNic")
            {
                return m_StencilDoc.Masters[SERVICE_NIC_EL];
            }
            else if (sType == "VMKernel")
            {
                return m_StencilDoc.Masters[OT_VM_KERNEL_EL];
            }
            else if (sType == "ServiceConsole")
            {
                return m_StencilDoc.Masters[OT_SERVICE_CONSOLE_EL];
            }
            else if (sType == OT_NO_VMOTION_EL)
            {
                return m_StencilDoc.Masters[OT_NO_VMOTION_EL];
            }
            else if (sType == OT_NO_REPORT_EL)
            {
                // NoReport is the type ConfigurationReport gives its placeholder object, so the
                // placeholder draws with this master.
                return m_StencilDoc.Masters[OT_NO_REPORT_EL];
            }
            else if (sType == "TemplateConfig")
            {
                return m_StencilDoc.Masters[OT_TEMPLATE_CONFIG_EL];
            }
            else if (sType == "TemplateRelations")
            {
                return m_StencilDoc.Masters[OT_TEMPLATE_RELATIONS_EL];
            }
            else if (sType == "StorageAdapter")
            {
                return m_StencilDoc.Masters[OT_STORAGE_ADAPTER_EL];
            }
            else if (sType == OT_TARGET_EL)
            {
                return m_StencilDoc.Masters[OT_TARGET_EL];
            }
            else if (sType == OT_LUN_EL)
            {
                return m_StencilDoc.Masters[OT_LUN_EL];
            }
            else if (sType == "StorageLun")
            {
                return m_StencilDoc.Masters[OT_STORAGE_LUN_EL];
            }
            else if (sType == FREEDATASTORE)
            {
                return m_StencilDoc.Masters[FREEDATASTORE];
            }
            else if (sType == MEDIUMDATASTORE)
            {
                return m_StencilDoc.Masters[MEDIUMDATASTORE];
            }
            else if (sType == FULLDATASTORE)
            {
                return m_StencilDoc.Masters[FULLDATASTORE];
            }
            else if (sType == "VMotionConfig")
            {
                // VMotionConfig reuses the ServiceNic master.
                return m_StencilDoc.Masters[SERVICE_NIC_EL];
            }
            else if (sType == "RunningVM")
            {
                return m_StencilDoc.Masters[RUNNING_VM];
            }
            else if (sType == "ProblemVM")
            {
                return m_StencilDoc.Masters[PROBLEM_VM];
            }
            else if (sType == "ErrorVM")
            {
                return m_StencilDoc.Masters[ERROR_VM];
            }
            // Reached for any type not listed above.
            return null;
        }
    }
}
