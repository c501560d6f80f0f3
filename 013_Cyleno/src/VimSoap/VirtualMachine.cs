/*
 * Describes which virtual machine properties to fetch and wraps one fetched result as an Entity
 * with read-only properties. CreatePropertySpec lists the property paths for the VirtualMachine
 * type. The constructor reads each of those values from an ObjectContentAccessor with Find and
 * maps the server power state onto PowerState. FormatVmxPath turns the bracketed datastore name in
 * the raw vmx path into that datastore's URL. GetCustomFields joins the custom field definitions
 * with their values by key. InvalidResponceException is the error EventManager throws when the
 * event description response has an unexpected shape.
 */
using System.Collections.Generic;

using VimApi;
using PerfHelperAPI;

namespace Cyleno.VimSoap
{
    /// <summary>
    /// Soap virtual machine wrapper (cyleno object)
    /// </summary>
    public class VirtualMachine : Entity, IVirtualMachine
    {
    #region VIM constants
        /// <summary>
        /// Sent as PropertySpec.type, so it must match the server's managed object type name
        /// exactly.
        /// </summary>
        internal const string type_name = "VirtualMachine";
        internal const string prop_name = "name";
        internal const string prop_resourcePool = "resourcePool";
        internal const string prop_rt_connState = "runtime.connectionState";
        internal const string prop_rt_powerState = "runtime.powerState";
        internal const string prop_cfg_datastoreUrl = "config.datastoreUrl";
        internal const string prop_sum_cfg_vmPath = "summary.config.vmPathName";
        internal const string prop_cfg_guestName = "config.guestFullName";
        internal const string prop_sum_cfg_numCpu = "summary.config.numCpu";
        internal const string prop_sum_cfg_MemSize = "summary.config.memorySizeMB";
        internal const string prop_sum_gst_tools = "summary.guest.toolsStatus";
        internal const string prop_gst_ip = "guest.ipAddress";
        internal const string prop_gst_hostName = "guest.hostName";
        internal const string prop_sum_cfg_ann = "summary.config.annotation";
        internal const string prop_rt_host = "runtime.host";
        internal const string prop_rt_bootTime = "runtime.bootTime";
        internal const string prop_availableField = "availableField";
        internal const string prop_value = "value";
    #endregion

        /// <summary>
        /// Create request for VM properties.
        /// </summary>
        /// <returns>See <see cref="VimApi.PropertySpec"></see></returns>
        static public VimApi.PropertySpec CreatePropertySpec()
        {
            VimApi.PropertySpec propSpec = new VimApi.PropertySpec();
            propSpec.type = type_name;
            propSpec.all = false;
            propSpec.allSpecified = true;
            // The constructor reads these paths through Find, so a new property needs both an
            // entry in this list and a matching Find call with the right type.
            propSpec.pathSet = (new string[] { 
                prop_name,
                prop_resourcePool,
                prop_rt_connState,
                prop_rt_powerState,
                prop_cfg_datastoreUrl,
                prop_sum_cfg_vmPath,
                prop_cfg_guestName,
                prop_sum_cfg_numCpu,prop_sum_cfg_MemSize,
                prop_sum_gst_tools,
                prop_gst_ip,
                prop_gst_hostName,
                prop_sum_cfg_ann,
                prop_rt_host,
                prop_rt_bootTime,
                prop_availableField,
                prop_value});
            return propSpec;
        }

        internal VirtualMachine(ObjectContentAccessor i_Content, string i_HostId)
            : base(i_Content.VimObject)
        {
            // The accessor is kept for the object's lifetime. The id below is a plain
            // concatenation with no separator, so a host id "h1" and an object value "vm-5" give
            // "h1vm-5".
            m_Content = i_Content;
            // global id is combination of host Id and VM Id, because VM can be migrated from host to host
            m_Id = i_HostId + m_Content.VimObject.Value;
            // extract properties, data consistency is guarantied by Content idea
            m_Name = m_Content.Find<string>(prop_name);
            m_ConnState = m_Content.Find<VimApi.VirtualMachineConnectionState>(prop_rt_connState);
            // Read as a nullable DateTime, so a machine with no boot time can hold null here.
            m_BootTime = m_Content.Find<System.Nullable<System.DateTime>>(prop_rt_bootTime);
            // resource pool can be null (throw ArgNull exception otherwise)
            VimApi.ManagedObjectReference respool = m_Content.Find<VimApi.ManagedObjectReference>(prop_resourcePool);
            if (null != respool)
            {
                // Set only when a resource pool was returned; otherwise m_ParentId keeps whatever
                // value the base class gave it.
                m_ParentId = respool.Value;
            }
            // Only three states are mapped; any other value leaves m_PowerState at its default
            // value.
            switch(m_Content.Find<VimApi.VirtualMachinePowerState>(prop_rt_powerState))
            {
                case VimApi.VirtualMachinePowerState.poweredOff:
                    m_PowerState = PowerState.PoweredOff;
                    break;
                case VimApi.VirtualMachinePowerState.suspended:
                    m_PowerState = PowerState.Suspended;
                    break;
                case VimApi.VirtualMachinePowerState.poweredOn:
                    m_PowerState = PowerState.PoweredOn;
                    break;
            }
            // The datastore name and URL pairs are kept raw; FormatVmxPath uses them to resolve
            // the vmx path.
            m_Datastores = m_Content.Find<VimApi.VirtualMachineConfigInfoDatastoreUrlPair[]>(prop_cfg_datastoreUrl);
            m_VmxPath = m_Content.Find<string>(prop_sum_cfg_vmPath);
            m_GuestName = m_Content.Find<string>(prop_cfg_guestName);
            m_NumCpu = m_Content.Find<int>(prop_sum_cfg_numCpu);
            m_MemSizeMB = m_Content.Find<int>(prop_sum_cfg_MemSize);
            m_Annotation = m_Content.Find<string>(prop_sum_cfg_ann);
            m_ToolsStatus = m_Content.Find<VimApi.VirtualMachineToolsStatus>(prop_sum_gst_tools);
            m_IpAddress = m_Content.Find<string>(prop_gst_ip);
            m_GuestHostName = m_Content.Find<string>(prop_gst_hostName);
            m_Host = m_Content.Find<VimApi.ManagedObjectReference>(prop_rt_host);
            // Definitions and values are stored separately; GetCustomFields matches them by key.
            m_AvailableField = m_Content.Find<VimApi.CustomFieldDef[]>(prop_availableField);
            m_Value = m_Content.Find<VimApi.CustomFieldValue[]>(prop_value);
        }

        /// <summary>Gets difinition of datastores that contains vm data</summary>
        /// <remarks>You can convert this value to real paths and find their in Vm's parent host
        /// <see cref="ObjectContentAccessor.Find{T}"/>
        /// <see cref="System.String.Split"/>
        /// </remarks>
        // not intended for external use
        public VimApi.VirtualMachineConfigInfoDatastoreUrlPair[] Datastores { get { return m_Datastores; } }
        public string RawVmxPath { get { return m_VmxPath; } }
        public VimApi.VirtualMachineConnectionState ConnState { get { return m_ConnState; } }
        public System.Nullable<System.DateTime> BootTime { get { return m_BootTime; } }
        public PowerState PowerState { get { return m_PowerState; } }
        public string GuestName { get { return m_GuestName; } }
        public VimApi.ManagedObjectReference Host { get { return m_Host; } }
        public string GuestHostName { get { return m_GuestHostName; } }
        public string IpAddress { get { return m_IpAddress; } }
        public VimApi.VirtualMachineToolsStatus ToolsStatus { get { return m_ToolsStatus; } }
        public int NumCpu { get { return m_NumCpu; } }
        public int MemSizeMb { get { return m_MemSizeMB; } }
        public string Annotation { get { return m_Annotation; } }

        /// <summary>
        /// Calculate path to VMX file based on datastore info
        /// </summary>
        /// <returns>The full path to vmx configuration file of VM.</returns>       
        /// <remarks>Vmx path looks like "[datastore1 (1)] somefolder/VM_name/VM_name.vmx" and we need to retrieve its full path.</remarks>
        public string FormatVmxPath()
        {
            // A null path gives an empty string. An empty path, or a missing datastore list,
            // returns the raw path unchanged.
            if (null == m_Datastores || string.IsNullOrEmpty(m_VmxPath))
                return (m_VmxPath == null) ? string.Empty : m_VmxPath;

            string vmxPath = m_VmxPath;
            // extract datastore name from vmx path
            int nLeft = vmxPath.IndexOf('[');
            if (nLeft < 0)
                return m_VmxPath;
            int nRight = vmxPath.IndexOf(']', nLeft + 1);
            if (nRight < 0)
                return m_VmxPath;
            // For "[datastore1 (1)] folder/vm.vmx", nLeft is 0, nRight is 15 and dsName is
            // "datastore1 (1)"; a path with no brackets or no closing bracket was already returned
            // unchanged above.
            string dsName = vmxPath.Substring(nLeft + 1, nRight - nLeft - 1);

            // search datastore info
            string ds = null;
            // The loop has no break, so when several entries share the name, the last URL wins.
            foreach (VimApi.VirtualMachineConfigInfoDatastoreUrlPair dsInfo in m_Datastores)
            {
                if (dsInfo.name == dsName)
                    ds = dsInfo.url;
            }
            // does not contain datastore
            if (null == ds)
                return m_VmxPath;

            // The slash is added only when missing, so the URL and the relative path are always
            // joined by exactly one slash.
            if (!ds.EndsWith("/"))
                ds += '/';
            // Replace removes every occurrence of the bracketed name, and Trim drops the leftover
            // space, so URL "/vol/a" and "[ds] f/vm.vmx" give "/vol/a/f/vm.vmx".
            vmxPath = vmxPath.Replace("[" + dsName + "]", "").Trim();
            vmxPath = ds + vmxPath;
            return vmxPath;
        }

        public PerfHelperAPI.ICustomField[] GetCustomFields()
        {
            // Returns null rather than an empty array when either the definitions or the values
            // are missing.
            if (null == m_AvailableField || null == m_Value)
                return null;
            Dictionary<int,string> id2name = new Dictionary<int,string>(m_AvailableField.Length);
            foreach(VimApi.CustomFieldDef curCustomFieldDef in m_AvailableField){
                // Add throws ArgumentException if two definitions share a key.
                id2name.Add(curCustomFieldDef.key, curCustomFieldDef.name);
            }
            List<PerfHelperAPI.ICustomField> customField = new List<PerfHelperAPI.ICustomField>(m_Value.Length);
            foreach (VimApi.CustomFieldValue curCustomFieldValue in m_Value)
            {
                string curCustomFieldName;
                // Only string values become fields; other value kinds, and values whose key has no
                // definition, are skipped silently.
                if (!(curCustomFieldValue is VimApi.CustomFieldStringValue))
                    continue;
                if (!id2name.TryGetValue(curCustomFieldValue.key, out curCustomFieldName))
                    continue;
                VimApi.CustomFieldStringValue curCustomFieldStrValue = (VimApi.CustomFieldStringValue)curCustomFieldValue;

                customField.Add(new VirtualMachine.CustomField(curCustomFieldName, curCustomFieldStrValue.value));
            }
            // The array is rebuilt and stored again on every call; the stored copy is not reused
            // as a cache.
            m_CustomField=customField.ToArray();
            return m_CustomField;
        }

        #region Private
        protected VimApi.VirtualMachineConfigInfoDatastoreUrlPair[] m_Datastores;
        protected string m_VmxPath;
        protected VimApi.VirtualMachineConnectionState m_ConnState;
        protected System.Nullable<System.DateTime> m_BootTime;
        protected PowerState m_PowerState;
        protected string m_GuestName;
        protected VimApi.ManagedObjectReference m_Host;
        protected string m_GuestHostName;
        protected string m_IpAddress;
        protected VimApi.VirtualMachineToolsStatus m_ToolsStatus;
        protected int m_NumCpu;
        protected int m_MemSizeMB;
        protected string m_Annotation;
        protected VimApi.CustomFieldDef[] m_AvailableField;
        protected VimApi.CustomFieldValue[] m_Value;
        protected PerfHelperAPI.ICustomField[] m_CustomField;
        private ObjectContentAccessor m_Content;
        /// <summary>
        /// Holds one name and value pair produced by GetCustomFields.
        /// </summary>
        protected class CustomField : PerfHelperAPI.ICustomField
        {
            public CustomField(string i_Name, string i_Value)
            {
                m_Name = i_Name;
                m_Value = i_Value;
            }

            public string Name
            {
                get { return m_Name; }
            }

            public string Value
            {
                get { return m_Value; }
            }

            protected string m_Name;
            protected string m_Value;
        }
        #endregion
    }

    /// <summary>
    /// Thrown by EventManager.init when the property response holds no array of event details.
    /// </summary>
    public class InvalidResponceException : System.Exception
    {
        public InvalidResponceException() : base() { }
    }
}
