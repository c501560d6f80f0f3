/*
 * Connects to a vSphere SOAP endpoint, measures the clock offset to the server and loads the
 * inventory as Entity objects. The ServiceImpl constructor splits an optional port off the host,
 * opens the Connection and measures the offset with initServerTimeSpans. It may reject the server
 * when the offset is too large, and then builds the performance, event and task managers around
 * itself. LoadEntities runs one property-collector query built by
 * createFilterForLoadInfrastructure, turns each returned object into an Entity according to its
 * type, and caches the result for EntityCache. ToServerTime and ServerToLocalTimeDiff reuse the
 * stored offset.
 */
namespace Cyleno.VimSoap
{
    using System;
    using System.Collections.Generic;
    using VimApi;
    using Cyleno.VimSoap.Performance;

    /// <summary>
    /// Holds the managed object reference an inventory object was built from. Id is the reference's
    /// Value, and two entities are equal when both type and Value match.
    /// </summary>
    public abstract class Entity : PerfHelperAPI.ICylenoEntity
    {
        protected string m_Id;
        protected string m_Name;
        protected string m_ParentId;
        protected ManagedObjectReference m_VimObject;
        protected Int32 m_IntIndex = -1;

        internal Entity(ManagedObjectReference i_VimEntity)
        {
            // Id alone does not carry the type, which is why IsEqual compares both type and Value.
            m_Id = i_VimEntity.Value;
            m_VimObject = i_VimEntity;
        }

        internal bool IsEqual(ManagedObjectReference i_VimObject)
        {
            if (null == i_VimObject) 
                return false;

            // A null reference is never equal. Otherwise type and Value must both match, and
            // string == compares them ordinally and case-sensitively.
            return (i_VimObject.type == m_VimObject.type && i_VimObject.Value == m_VimObject.Value);
        }

        internal bool IsEqual(Entity i_Entity)
        {
            if (null == i_Entity) 
                return false;

            // Delegates to the reference overload, passing the other entity's stored reference.
            return IsEqual(i_Entity.m_VimObject);
        }

        
        //API impl
        public string typeEntity { get { return m_VimObject.type; } }
        public string Id { get { return m_Id; } }
        public string Name { get { return m_Name; } }
        public string ParentId { get { return m_ParentId; } }
        public VimApi.ManagedObjectReference VimObject {  get { return m_VimObject; } }


    }


    public class ServiceImpl
    {
        //fields
        protected Connection m_Connection;
        protected PerfMonitor m_PerfMonitor;
        protected EventManager m_EventManager;
        protected TaskManager m_TaskManager;
        protected EventWithTaskManager m_EventWithTaskManager;
        protected IList<Entity> m_EntityCache;
        protected TimeSpan? m_ServerToLocalSpan = null;

        public ServiceImpl(string i_Host, string i_UserName, string i_Password, int i_AllowedTimeDiffInSec, int i_MaxEntitiesInPerfQuery, bool i_DisableMTPerfLoad)
        {
            // Example: "esx01:8443" gives port 8443 and host "esx01", and without a colon the port
            // stays 0. A colon at index 0 is not treated as a separator, and a non-numeric port
            // makes Int32.Parse throw FormatException.
            Int32 portNumberIndex = i_Host.IndexOf(':');
            Int32 portNumber = 0;
            if (portNumberIndex > 0)
            {
                portNumber = Int32.Parse(i_Host.Substring(portNumberIndex+1));
                i_Host = i_Host.Substring(0, portNumberIndex);
            }

            m_Connection = new Connection(i_Host, portNumber, true, i_UserName, i_Password);

            

            // The offset is measured before any manager is built, so the check below can reject
            // the server first.
            initServerTimeSpans();
            if (i_AllowedTimeDiffInSec > 0)
            {
                // Example: with 60 allowed seconds, an offset of -75 s gives 75 > 60 and the
                // constructor throws. A limit of zero or less skips the check.
                if (Math.Abs(m_ServerToLocalSpan.Value.TotalSeconds) > i_AllowedTimeDiffInSec)
                    throw (new Exception("Time difference between Cyleno Monitor server and ESX host is too large. Make sure that NTP is enabled on ESX host and try again."));
            }

            // Each manager receives this instance, and they are created last, once the connection
            // and the time offset exist.
            m_PerfMonitor = new PerfMonitor(this, i_MaxEntitiesInPerfQuery, i_DisableMTPerfLoad);
            m_EventManager = new EventManager(this);
            m_TaskManager = new TaskManager(this);
            m_EventWithTaskManager = new EventWithTaskManager(this);
        }

        public void Dispose()
        {
            // A second call finds m_Connection null and disposes nothing again.
            m_PerfMonitor = null;
            m_EventManager = null;
            m_TaskManager = null;
            m_EventWithTaskManager = null;
            if (null != m_Connection)
            {
                m_Connection.Dispose();
                m_Connection = null;
            }
        }

        //properties
        internal Connection Connection { get { return m_Connection; } }
        public PerfMonitor PerfMonitor { get { return m_PerfMonitor; } }
        public EventManager EventManager { get { return m_EventManager; } }
        public TaskManager TaskManager { get { return m_TaskManager; } }
        public EventWithTaskManager EventWithTaskManager { get { return m_EventWithTaskManager; } }
        /// <summary>
        /// Makes one SOAP round trip for the server's current time.
        /// </summary>
        public DateTime LoadServerTime() { return m_Connection.SoapService.CurrentTime(m_Connection.VimServiceInstance); }

        public string[] AcquireTicket(string moref)
        {
            // The reference is built by hand with type VirtualMachine, so moref must be a virtual
            // machine's reference value.
            ManagedObjectReference moref_vim = new ManagedObjectReference();
            moref_vim.type = "VirtualMachine";
            moref_vim.Value = moref;
            VirtualMachineMksTicket ticket = m_Connection.SoapService.AcquireMksTicket(moref_vim);

            // The array has five entries in this order: host, port, whether port was specified
            // ("True" or "False"), config file and ticket.
            List<string> ticket_list = new List<string>(5);
            ticket_list.Add(ticket.host);
            ticket_list.Add(ticket.port.ToString());
            ticket_list.Add(ticket.portSpecified.ToString());
            ticket_list.Add(ticket.cfgFile);
            ticket_list.Add(ticket.ticket);

            return ticket_list.ToArray();
        }

        private Entity createEntityInstance(ObjectContentAccessor i_Content, string i_HostId)
        {
            // Dispatches on the reference type string, and only VirtualMachine receives i_HostId.
            // Any type not listed throws, and LoadEntities catches that to skip the object.
            if (i_Content.VimObject.type == "VirtualMachine" )
                return new VirtualMachine(i_Content, i_HostId);
            if  (i_Content.VimObject.type == "HostSystem" )
                return new HostSystem(i_Content);
            if   (i_Content.VimObject.type == "ClusterComputeResource")
                return new ClusterComputeResource(i_Content);
            if  (i_Content.VimObject.type == "ClusterResourcePool")
                return new ClusterComputeResource(i_Content);
            if  (i_Content.VimObject.type == "ComputeResource")
                return new ComputeResource(i_Content);
            if  (i_Content.VimObject.type == "Datacenter")
                return new Datacenter(i_Content);
            if  (i_Content.VimObject.type == "Datastore")
                return new Datastore(i_Content);
            if  (i_Content.VimObject.type == "Folder")
                return new VimFolder(i_Content);
            if   (i_Content.VimObject.type == "ResourcePool")
                return new ResourcePool(i_Content);


            throw new Exception("Unknown entity type");
        }
        public IList<Entity> LoadEntities()
        {
            List<Entity> entities = new List<Entity>();
            // Maps a datastore's reference Value to the Datacenter that lists it. The first pass
            // fills the map and the second pass reads it.
            Dictionary<string, Datacenter> datastoreDcCache = new Dictionary<string, Datacenter>();

            // One query from the root folder returns every object the traversal reaches, with the
            // properties that each type's spec asks for.
            ObjectContent[] objects = m_Connection.SoapService.RetrieveProperties(m_Connection.VimSic.propertyCollector, createFilterForLoadInfrastructure(m_Connection.VimSic.rootFolder));
            string vcId = String.Empty;
            ObjectContent[] vcSettings;
            HostSystem vcSettingHost;
            // The prefix for entity IDs comes from the vCenter instance.id setting on a vCenter,
            // and otherwise from the Uuid of the first HostSystem that has properties. Either way
            // "-" is appended, and the prefix stays empty if neither source is found.
            if (m_Connection.IsVirtualCenter)
            {
                vcSettings = m_Connection.SoapService.RetrieveProperties(m_Connection.VimSic.propertyCollector, createFilterForGetVcId());
                if (vcSettings.Length > 0 && vcSettings[0].propSet != null)
                {
                    vcId = ((OptionValue)vcSettings[0].propSet[0].val).value.ToString() + "-";
                }
            }
            else
            {
                foreach (ObjectContent content in objects)
                {
                    if (content.obj.type == "HostSystem" && content.propSet != null)
                    {
                        vcSettingHost = new HostSystem(new ObjectContentAccessor(content));
                        vcId = vcSettingHost.Uuid + "-";
                        break;
                    }
                }
            }

            Entity entity;
            Datacenter dc;
            foreach (ObjectContent content in objects)
            {
                // Objects returned without properties are skipped entirely.
                if (content.propSet != null)
                {
                    try
                    {
                        entity = createEntityInstance(new ObjectContentAccessor(content), vcId);
                    }
                    catch 
                    {
                        continue;
                    }
                    // Virtual machines without a ParentId are left out of the result, while every
                    // other type is kept.
                    if (entity.typeEntity != "VirtualMachine" || !String.IsNullOrEmpty(((VirtualMachine)entity).ParentId))
                    {
                        entities.Add(entity);
                    }

                    // If two datacenters list the same datastore, the one returned later wins.
                    if (entity.typeEntity == "Datacenter")
                    {
                        dc = (Datacenter)entity;
                        foreach (ManagedObjectReference mor in dc.Datastores)
                        {
                            datastoreDcCache[mor.Value] = dc;
                        }
                    }
                }
            }
            // This second pass runs after all datacenters are known, and each datastore looks up
            // its Id in the map. A datastore that no datacenter listed makes the indexer throw
            // KeyNotFoundException.
            foreach (Entity e in entities)
            {
                if (e.typeEntity != "Datastore")
                    continue;
                ((Datastore)e).SetParentDatacenter(datastoreDcCache[e.Id]);
            }
            // The cache is a read-only wrapper over the same list that is returned, so changes a
            // caller makes to the returned list show through EntityCache.
            m_EntityCache = entities.AsReadOnly();
            return entities;
        }

        internal IList<Entity> EntityCache { get { return m_EntityCache; } }

        //methods
        internal DateTime ToServerTime(DateTime i_TimeLocal)
        {
            if (!m_ServerToLocalSpan.HasValue)
                initServerTimeSpans();

            // Example: with the local clock 30 s ahead, the offset is +30 s, so a local time of
            // 10:00:30 becomes 10:00:00. ToUniversalTime then converts that value according to its
            // Kind.
            return (i_TimeLocal - m_ServerToLocalSpan.Value).ToUniversalTime();
        }


        public TimeSpan ServerToLocalTimeDiff
        {
            get
            {
                if (!m_ServerToLocalSpan.HasValue)
                    initServerTimeSpans();

                return (TimeSpan)m_ServerToLocalSpan;     
            }
        }

        /// <summary>
        /// Measures the offset again with one SOAP call and replaces the stored value. Later
        /// ToServerTime calls use the new offset.
        /// </summary>
        public void SyncTimeDifference()
        {
            initServerTimeSpans();
        }

       

      

        protected void initServerTimeSpans()
        {
            // The server time is read first and the local clock right after the reply, so part of
            // the round trip ends up in the offset.
            DateTime server = this.LoadServerTime();
            DateTime local = DateTime.UtcNow;

          
            //DON'T use local time of the server
            server = server.ToUniversalTime();
            
            // Both sides are UTC, so time zones do not affect the offset, and a positive offset
            // means the local clock is ahead. Example: local 10:00:30Z and server 10:00:00Z give
            // +30 s.
            m_ServerToLocalSpan = local - server;    
        }

        protected PropertyFilterSpec[] createFilterForGetVcId()
        {
            // define traversal path starting from 'setting' object
            ObjectSpec objectSpec = new ObjectSpec();
            // The query reads only the setting object itself, with no traversal.
            objectSpec.obj = m_Connection.VimSic.setting;
            objectSpec.selectSet = new SelectionSpec[0];

            PropertySpec propertySpec = new PropertySpec();
            propertySpec.type = m_Connection.VimSic.setting.type;
            propertySpec.all = false;
            // Requests a single key from the setting object's option list, and LoadEntities reads
            // the returned OptionValue.
            propertySpec.pathSet = new string[1] { "setting[\"instance.id\"]" };

            PropertyFilterSpec propertyFilterSpec = new PropertyFilterSpec();
            propertyFilterSpec.propSet = new PropertySpec[] { propertySpec };
            propertyFilterSpec.objectSet = new ObjectSpec[] { objectSpec };

            return new PropertyFilterSpec[] { propertyFilterSpec };
        }

        protected PropertyFilterSpec[] createFilterForLoadInfrastructure(ManagedObjectReference i_RootFolder)
        {
            // The traversal specs below are joined by name. A SelectionSpec named "traverseChild"
            // points back to the Folder spec of that name, which makes the walk recursive through
            // folders, datacenters, compute resources, hosts and resource pools.
            TraversalSpec tspecDataCenterHostFolder = new TraversalSpec();
            tspecDataCenterHostFolder.type = "Datacenter";
            tspecDataCenterHostFolder.path = "hostFolder";
            tspecDataCenterHostFolder.skip = true;
            tspecDataCenterHostFolder.selectSet = new SelectionSpec[1]; tspecDataCenterHostFolder.selectSet[0] = new SelectionSpec();
            tspecDataCenterHostFolder.selectSet[0].name = "traverseChild";

            TraversalSpec tspecDataCenterDatastore = new TraversalSpec();
            tspecDataCenterDatastore.type = "Datacenter";
            tspecDataCenterDatastore.path = "datastore";
            tspecDataCenterDatastore.selectSet = new SelectionSpec[1]; tspecDataCenterDatastore.selectSet[0] = new SelectionSpec();
            tspecDataCenterDatastore.selectSet[0].name = "traverseChild";

            //Computeresource to Vm
            TraversalSpec tspecHostVm = new TraversalSpec();
            tspecHostVm.type = "HostSystem";
            tspecHostVm.path = "vm";
            tspecHostVm.selectSet = new SelectionSpec[1]; tspecHostVm.selectSet[0] = new SelectionSpec();
            tspecHostVm.selectSet[0].name = "traverseChild";

            TraversalSpec tspecClusterComputeResourceHost = new TraversalSpec();
            tspecClusterComputeResourceHost.type = "ClusterComputeResource";
            tspecClusterComputeResourceHost.path = "host";
            // Clusters and plain compute resources share the HostSystem-to-vm spec, so the virtual
            // machines on their hosts are reached too.
            tspecClusterComputeResourceHost.selectSet = new SelectionSpec[1]; tspecClusterComputeResourceHost.selectSet[0] = tspecHostVm;

            TraversalSpec tspecComputeResourceHost = new TraversalSpec();
            tspecComputeResourceHost.type = "ComputeResource";
            tspecComputeResourceHost.path = "host";
            tspecComputeResourceHost.selectSet = new SelectionSpec[1]; tspecComputeResourceHost.selectSet[0] = tspecHostVm;

            //Computeresource to resource pool to vm
            TraversalSpec tspecRP5 = new TraversalSpec();
            tspecRP5.type = "ResourcePool";
            tspecRP5.path = "resourcePool";
            tspecRP5.selectSet = new SelectionSpec[1]; tspecRP5.selectSet[0] = new SelectionSpec();
            tspecRP5.selectSet[0].name = "traverseChild";

            // The resource pool chain RP0 to RP5 spells out each nesting level explicitly, and
            // every level also carries a traverseChild reference back into the folder spec.
            TraversalSpec tspecRP4 = new TraversalSpec();
            tspecRP4.type = "ResourcePool";
            tspecRP4.path = "resourcePool";
            tspecRP4.selectSet = new SelectionSpec[2]; tspecRP4.selectSet[0] = new SelectionSpec(); tspecRP4.selectSet[1] = tspecRP5;
            tspecRP4.selectSet[0].name = "traverseChild";

            TraversalSpec tspecRP3 = new TraversalSpec();
            tspecRP3.type = "ResourcePool";
            tspecRP3.path = "resourcePool";
            tspecRP3.selectSet = new SelectionSpec[2]; tspecRP3.selectSet[0] = new SelectionSpec(); tspecRP3.selectSet[1] = tspecRP4;
            tspecRP3.selectSet[0].name = "traverseChild";

            TraversalSpec tspecRP2 = new TraversalSpec();
            tspecRP2.type = "ResourcePool";
            tspecRP2.path = "resourcePool";
            tspecRP2.selectSet = new SelectionSpec[2]; tspecRP2.selectSet[0] = new SelectionSpec(); tspecRP2.selectSet[1] = tspecRP3;
            tspecRP2.selectSet[0].name = "traverseChild";

            TraversalSpec tspecRP1 = new TraversalSpec();
            tspecRP1.type = "ResourcePool";
            tspecRP1.path = "resourcePool";
            tspecRP1.selectSet = new SelectionSpec[2]; tspecRP1.selectSet[0] = new SelectionSpec(); tspecRP1.selectSet[1] = tspecRP2;
            tspecRP1.selectSet[0].name = "traverseChild";

            TraversalSpec tspecRP0 = new TraversalSpec();
            tspecRP0.type = "ResourcePool";
            tspecRP0.path = "resourcePool";
            tspecRP0.selectSet = new SelectionSpec[2]; tspecRP0.selectSet[0] = new SelectionSpec(); tspecRP0.selectSet[1] = tspecRP1;
            tspecRP0.selectSet[0].name = "traverseChild";

            TraversalSpec tspecComputeResourceRP0 = new TraversalSpec();
            tspecComputeResourceRP0.type = "ComputeResource";
            tspecComputeResourceRP0.path = "resourcePool";
            tspecComputeResourceRP0.selectSet = new SelectionSpec[2]; tspecComputeResourceRP0.selectSet[0] = new SelectionSpec(); tspecComputeResourceRP0.selectSet[1] = tspecRP0;
            tspecComputeResourceRP0.selectSet[0].name = "traverseChild";

            //Folder extraction
            TraversalSpec FolderDataCenterSpec = new TraversalSpec();
            FolderDataCenterSpec.type = "Folder";
            FolderDataCenterSpec.name = "traverseChild";
            FolderDataCenterSpec.path = "childEntity";
            FolderDataCenterSpec.skip = true;
            // The folder spec lists nine entries. Index 0 is the recursive reference to itself,
            // and the rest are the specs that lead from a folder's children to datacenters,
            // compute resources, hosts and resource pools.
            FolderDataCenterSpec.selectSet = new SelectionSpec[9];
            FolderDataCenterSpec.selectSet[0] = new SelectionSpec();
            FolderDataCenterSpec.selectSet[1] = tspecDataCenterHostFolder;
            FolderDataCenterSpec.selectSet[2] = tspecDataCenterDatastore;
            FolderDataCenterSpec.selectSet[3] = tspecClusterComputeResourceHost;
            FolderDataCenterSpec.selectSet[4] = tspecComputeResourceHost;
            FolderDataCenterSpec.selectSet[5] = tspecComputeResourceRP0;
            FolderDataCenterSpec.selectSet[6] = tspecHostVm;
            FolderDataCenterSpec.selectSet[7] = tspecRP0;
            FolderDataCenterSpec.selectSet[8] = tspecRP1;

            // Index 0 gets its name only here, after the spec's own name is set, which closes the
            // recursion.
            FolderDataCenterSpec.selectSet[0].name = FolderDataCenterSpec.name;
            //End Extraction
            ObjectSpec vmFolderSpec = new ObjectSpec();
            // The walk starts at the root folder passed in, and LoadEntities passes the service's
            // rootFolder.
            vmFolderSpec.obj = i_RootFolder;
            vmFolderSpec.selectSet = new SelectionSpec[1];
            vmFolderSpec.selectSet[0] = FolderDataCenterSpec;

            PropertySpec crProSpec = ComputeResource.CreatePropertySpec();
            PropertySpec hostProSpec = HostSystem.CreatePropertySpec();
            PropertySpec ccrProSpec = ClusterComputeResource.CreatePropertySpec();
            PropertySpec clPool = ClusterResourcePool.CreatePropertySpec();
            PropertySpec rpProSpec = ResourcePool.CreatePropertySpec();
            PropertySpec vmProSpec = VirtualMachine.CreatePropertySpec();
            PropertySpec vmFolderProSpec = VimFolder.CreatePropertySpec();
            PropertySpec dcProSpec = Datacenter.CreatePropertySpec();
            PropertySpec dsProSpec = Datastore.CreatePropertySpec();

            PropertyFilterSpec retVal = new PropertyFilterSpec();
            // Properties are requested for these eight types, and each type's spec is supplied by
            // its entity class.
            retVal.propSet = new PropertySpec[] { hostProSpec, rpProSpec, vmProSpec, ccrProSpec, vmFolderProSpec, dcProSpec, crProSpec, dsProSpec };
            retVal.objectSet = new ObjectSpec[] { vmFolderSpec };

            return new PropertyFilterSpec[] { retVal };
        }
    

    }
}
