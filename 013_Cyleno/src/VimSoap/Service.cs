/*
 * Exposes a connection to a SOAP-based virtual-infrastructure management service through the
 * ICylenoPerfHelper interface, so callers can read inventory, performance metrics, entity
 * properties and events. Init (via Login) creates a single ServiceImpl that owns the connection,
 * and most members throw InvalidOperationException while none exists. PopulateInfrastructure loads
 * the entity list and registers hosts and powered-on virtual machines for monitoring. Populate or
 * PopulateHistorical then fetch metrics and return "type:value" index strings. Callers pass those
 * strings back to TimeStamps, Instances, Values, Id, Name and isHost, while Element walks the
 * loaded entities by position and Info returns flattened name/value pairs.
 */
using System;
using System.Collections.Generic;
using System.Net.Security;
using VimApi;

using Cyleno.VimSoap.Performance;
using PerfHelperAPI;

namespace Cyleno.VimSoap
{
   /// <summary>
   /// Nearly all interface members are implemented explicitly, so they are reachable only through
   /// an ICylenoPerfHelper reference. Login, Logout and the protected lookup helpers are the
   /// members visible on the class itself. Loaded entities and metrics are cached in fields and
   /// stay as they are until the next reload or populate call.
   /// </summary>
   public class Service : ICylenoPerfHelper
   {
      /// <summary>
      /// Opens a new session and replaces any current one; all connection parameters go straight to
      /// the ServiceImpl constructor. If that constructor throws, m_ServiceImpl stays null, because
      /// Logout has already cleared it.
      /// </summary>
      public void Login(string i_Host, string i_UserName, string i_Password, int i_AllowedTimeDiffInSec, int i_MaxEntitiesInPerfQuery, bool i_DisableMTPerfLoad)
      {
         // Disposing the previous ServiceImpl first means at most one connection is held at a
         // time. Previously loaded entity and metric arrays are not cleared here.
         Logout();
         
         m_ServiceImpl = new ServiceImpl(i_Host, i_UserName, i_Password, i_AllowedTimeDiffInSec, i_MaxEntitiesInPerfQuery, i_DisableMTPerfLoad);
      }

      /// <summary>
      /// Disposes the connection and nulls the field, which makes later guarded calls throw "Not
      /// connected". Calling it again is a no-op because of the null check.
      /// </summary>
      public void Logout()
      {
         if (m_ServiceImpl != null)
         {
            m_ServiceImpl.Dispose();
            m_ServiceImpl = null;
         }
      }

      /// <summary>
      /// Finds the metric block for an index string of the form "type:value", as produced by
      /// Populate. It returns null if no metrics are loaded, the key is malformed or nothing
      /// matches.
      /// </summary>
      protected VimApi.PerfEntityMetric findMetricByIndex(string i_Index)
      {
         if (m_LoadedMetrics == null)
         {
            return null;
         }

         // For example, "HostSystem:host-12" splits into {"HostSystem", "host-12"}. A value that
         // itself contains ':' yields three or more parts and is rejected as malformed.
         string[] strArr = i_Index.Split(new char[] { ':' });
         if (strArr.Length != 2)
         {
            return null;
         }

         foreach (VimApi.PerfEntityMetricBase metric in m_LoadedMetrics)
         {
            // Both the entity type and the reference value must match, because the same value
            // string could occur under different types. The scan is linear over the loaded
            // metrics.
            if (metric.entity.type == strArr[0] && metric.entity.Value == strArr[1])
            {
               // Only the first match is considered. If that entry is not a PerfEntityMetric, the
               // 'as' cast gives null, and no later entry is tried.
               return metric as VimApi.PerfEntityMetric;
            }
         }

         return null;
      }


      /// <summary>
      /// Same "type:value" key format as findMetricByIndex, checked against the cached inventory:
      /// the value is compared with VimObject.Value and the type with typeEntity. The result is
      /// null until PopulateInfrastructure has loaded entities.
      /// </summary>
      protected Entity findEntityByIndex(string i_Index)
      {
         if (m_LoadedEntities == null)
         {
            return null;
         }

         string[] strArr = i_Index.Split(new char[] {':'});
         if (strArr.Length != 2)
         {
            return null;
         }
         
         foreach (Entity ent in m_LoadedEntities)
         {
            if (ent.VimObject.Value == strArr[1] && ent.typeEntity == strArr[0])
            {
               return ent;
            }
         }
         
         return null;
      }
      
      /// <summary>
      /// Looks up a loaded entity by its Id property rather than by index key. Info uses this
      /// lookup, and it returns null when nothing is loaded or nothing matches.
      /// </summary>
      protected Entity findEntityById(string i_Id)
      {
         if (m_LoadedEntities == null)
         {
            return null;
         }
         
         foreach (Entity ent in m_LoadedEntities)
         {
            if (ent.Id == i_Id)
            {
               return ent;
            }
         }
         
         return null;
      }

      /// <summary>
      /// Reloads the inventory and rebuilds the set of objects the performance monitor samples;
      /// this requires an open connection.
      /// </summary>
      protected void reloadEntities()
      {
         // Clearing first makes the monitored set mirror this reload exactly. Without it, entities
         // from an earlier load, including VMs since powered off, would keep being queried.
         m_ServiceImpl.PerfMonitor.MonitoringObjects.Clear();

         m_LoadedEntities = m_ServiceImpl.LoadEntities();

         foreach (Entity ent in m_LoadedEntities)
         {
            // Because && binds tighter than ||, every HostSystem is added whatever its state,
            // while a VirtualMachine is added only when poweredOn.
            if (ent.typeEntity == "HostSystem" || ent.typeEntity == "VirtualMachine" && ((VirtualMachine)ent).PowerState == PowerState.poweredOn)
            {
               m_ServiceImpl.PerfMonitor.MonitoringObjects.Add(new Cyleno.VimSoap.Performance.MonitoringObject(ent));
            }
         }
      }

      #region ICylenoPerfHelper Members

      /// <summary>
      /// Interface entry point for connecting; it just forwards to Login, so calling Init twice
      /// replaces the first session.
      /// </summary>
      void ICylenoPerfHelper.Init(string i_Host, string i_UserName, string i_Password, int i_AllowedTimeDiffInSec, int i_MaxEntitiesInPerfQuery, bool i_DisableMTPerfLoad)
      {
         Login(i_Host, i_UserName, i_Password, i_AllowedTimeDiffInSec, i_MaxEntitiesInPerfQuery, i_DisableMTPerfLoad);
      }

      /// <summary>
      /// Must run before Element, Id, Name, isHost or Info can find anything, since it fills
      /// m_LoadedEntities. It also decides which objects the Populate calls later fetch metrics
      /// for.
      /// </summary>
      void ICylenoPerfHelper.PopulateInfrastructure()
      {
         if (m_ServiceImpl == null)
         {
            throw new InvalidOperationException("Not connected");
         }

         reloadEntities();
      }
      
      /// <summary>
      /// Fetches real-time metrics for the given local time range and hosts, then returns one index
      /// string per returned metric block, in the same order. Those strings are the keys the
      /// per-entity query methods expect.
      /// </summary>
      string[] ICylenoPerfHelper.Populate(DateTime i_StartDateLocal, DateTime i_EndDateLocal, string[] i_Hosts)
      {
         if (m_ServiceImpl == null)
         {
            throw new InvalidOperationException("Not connected");
         }

         // This replaces the previous metric set entirely. Index strings from an earlier Populate
         // call only resolve if the same entity appears in the new set.
         m_LoadedMetrics = m_ServiceImpl.PerfMonitor.LoadRealTimeMetrics(i_StartDateLocal, i_EndDateLocal, i_Hosts);

         List<string> indexList = new List<string>(m_LoadedMetrics.Length);
         foreach(VimApi.PerfEntityMetricBase item in m_LoadedMetrics)
         {
            // The key is the entity type, a colon and the reference value, e.g. type
            // "VirtualMachine" with value "vm-42" gives "VirtualMachine:vm-42". findMetricByIndex
            // splits on that colon.
            indexList.Add(item.entity.type + ':' + item.entity.Value);
         }

         return indexList.ToArray();
      }

      /// <summary>
      /// Same as Populate, but it loads historical samples at the given interval instead of
      /// real-time ones. The returned index strings use the same "type:value" format.
      /// </summary>
      string[] ICylenoPerfHelper.PopulateHistorical(DateTime i_StartDateLocal, DateTime i_EndDateLocal, string[] i_Hosts, int i_Interval)
      {
         if (m_ServiceImpl == null)
         {
            throw new InvalidOperationException("Not connected");
         }

         m_LoadedMetrics = m_ServiceImpl.PerfMonitor.LoadHistoricalMetrics(i_StartDateLocal, i_EndDateLocal, i_Hosts, i_Interval);

         List<string> indexList = new List<string>(m_LoadedMetrics.Length);
         foreach (VimApi.PerfEntityMetricBase item in m_LoadedMetrics)
         {
            indexList.Add(item.entity.type + ':' + item.entity.Value);
         }

         return indexList.ToArray();
      }

      /// <summary>
      /// Returns the sample timestamps of one entity's metric block, one DateTime per sampleInfo
      /// entry. These line up by position with the arrays that Values returns for the same entity.
      /// </summary>
      DateTime[] ICylenoPerfHelper.TimeStamps(string i_EntityIndex)
      {
         if (m_ServiceImpl == null)
         {
            throw new InvalidOperationException("Not connected");
         }

         try
         {
            VimApi.PerfEntityMetric metric = findMetricByIndex(i_EntityIndex);
            // An unknown index and a block without sample info both give null rather than an empty
            // array.
            if (metric == null || metric.sampleInfo == null)
               return null;

            int size = metric.sampleInfo.Length;
            DateTime[] timeStamps = new DateTime[size];
            for (int i = 0; i < size; i++)
            {
               timeStamps[i] = metric.sampleInfo[i].timestamp;
            }

            return timeStamps;
         }
         catch (Exception)
         {
            // Any failure while reading the samples is also reported as null, so callers cannot
            // tell it apart from "not found".
            return null;
         }
      }

      /// <summary>
      /// Lists the distinct instance names of one entity's metric series that belong to the
      /// requested group. It maps each series' server counter id to a CounterId and buckets that
      /// into a GroupId, then keeps the series whose bucket equals i_GroupId. An unknown index
      /// gives null.
      /// </summary>
      string[] ICylenoPerfHelper.Instances(string i_EntityIndex, GroupId i_GroupId)
      {
         if (m_ServiceImpl == null)
         {
            throw new InvalidOperationException("Not connected");
         }

         VimApi.PerfEntityMetric metric = findMetricByIndex(i_EntityIndex);

         if (metric == null)
         {
            return null;
         }

         List<string> res = new List<string>();

         GroupId grp;
         Cyleno.VimSoap.Performance.PerfMonitor apMonitor = m_ServiceImpl.PerfMonitor;
         foreach (VimApi.PerfMetricSeries ser in metric.value)
         {
            // The group is reset for every series. A counter not named in any branch below stays
            // at 0, so it is returned only when the caller asks for group 0.
            grp = 0;
            // Each branch calls MapVim2MonitorCounterId again for every comparison. The first
            // branch whose list contains the mapped id decides the group.
            if (apMonitor.MapVim2MonitorCounterId(ser.id.counterId) == CounterId.cpuUsageAve ||
                apMonitor.MapVim2MonitorCounterId(ser.id.counterId) == CounterId.cpuReadyAve ||
                apMonitor.MapVim2MonitorCounterId(ser.id.counterId) == CounterId.cpuCostopAve ||
                apMonitor.MapVim2MonitorCounterId(ser.id.counterId) == CounterId.cpuDemandAve ||
                apMonitor.MapVim2MonitorCounterId(ser.id.counterId) == CounterId.cpuIdleAve ||
                apMonitor.MapVim2MonitorCounterId(ser.id.counterId) == CounterId.cpuReservedCapacityAve)
            {
               grp = GroupId.idCpu;
            }
            else if (apMonitor.MapVim2MonitorCounterId(ser.id.counterId) == CounterId.cidDiskUsage ||
                     apMonitor.MapVim2MonitorCounterId(ser.id.counterId) == CounterId.cidDiskReadRate ||
                     apMonitor.MapVim2MonitorCounterId(ser.id.counterId) == CounterId.cidDiskWriteRate ||
                     apMonitor.MapVim2MonitorCounterId(ser.id.counterId) == CounterId.cidDiskReadRequests ||
                     apMonitor.MapVim2MonitorCounterId(ser.id.counterId) == CounterId.cidDiskWriteRequests)
            {
               grp = GroupId.idDisk;
            }
            else if (apMonitor.MapVim2MonitorCounterId(ser.id.counterId) == CounterId.cidNetUsage ||
                     apMonitor.MapVim2MonitorCounterId(ser.id.counterId) == CounterId.cidNetPacketsReceived ||
                     apMonitor.MapVim2MonitorCounterId(ser.id.counterId) == CounterId.cidNetPacketsTransmitted ||
                     apMonitor.MapVim2MonitorCounterId(ser.id.counterId) == CounterId.cidNetDataReceiveRate ||
                     apMonitor.MapVim2MonitorCounterId(ser.id.counterId) == CounterId.cidNetDataTransmitRate)
            {
               grp = GroupId.idNet;
            }
            else if (apMonitor.MapVim2MonitorCounterId(ser.id.counterId) == CounterId.cidMemConsumed ||
                     apMonitor.MapVim2MonitorCounterId(ser.id.counterId) == CounterId.cidMemUsage ||
                     apMonitor.MapVim2MonitorCounterId(ser.id.counterId) == CounterId.cidMemActive ||
                     apMonitor.MapVim2MonitorCounterId(ser.id.counterId) == CounterId.cidMemShared ||
                     apMonitor.MapVim2MonitorCounterId(ser.id.counterId) == CounterId.cidMemBaloon ||
                     apMonitor.MapVim2MonitorCounterId(ser.id.counterId) == CounterId.cidMemOverhead)
            {
               grp = GroupId.idMem;
            }
            else if (apMonitor.MapVim2MonitorCounterId(ser.id.counterId) == CounterId.cidMemSwapped ||
                     apMonitor.MapVim2MonitorCounterId(ser.id.counterId) == CounterId.cidMemSwapUsed)
            {
               grp = GroupId.idMemBalloon;
            }
            else if (apMonitor.MapVim2MonitorCounterId(ser.id.counterId) == CounterId.cidSysHeartbeat)
            {
               grp = GroupId.idVmDatastore;
            }

            // Several counters in one group usually share instance names, so the Contains check
            // keeps each name once, in order of first appearance.
            if (grp == i_GroupId && !res.Contains(ser.id.instance))
            {
               res.Add(ser.id.instance);
            }
         }

         return res.ToArray();
      }

      /// <summary>
      /// Returns the sample values of one counter and instance for an entity, aligned with the
      /// TimeStamps array. An unknown entity, an unmapped counter or no matching series each give
      /// an empty array, never null.
      /// </summary>
      long[] ICylenoPerfHelper.Values(string i_EntityIndex, CounterId i_Counter, string i_Instance)
      {
         if (m_ServiceImpl == null)
         {
            throw new InvalidOperationException("Not connected");
         }

         VimApi.PerfEntityMetric metric = findMetricByIndex(i_EntityIndex);

         if (metric == null)
         {
            return new long[0];
         }

         // This translates the caller's CounterId to the server-side counter id. A negative result
         // means the counter has no server mapping.
         int ctrId = m_ServiceImpl.PerfMonitor.MapMonitor2VimCounterId(i_Counter);

         if (ctrId < 0)
         {
            return new long[0];
         }
         
         foreach (VimApi.PerfMetricSeries ser in metric.value)
         {
            // The instance string must match exactly, so callers should pass a name obtained from
            // Instances.
            if (ser.id.counterId == ctrId && i_Instance == ser.id.instance)
            {
               // The series is cast to the integer series type, and its values are copied into a
               // new long array, so the caller cannot modify the loaded metric data.
               return Array.ConvertAll<long, long>(((VimApi.PerfMetricIntSeries)ser).value, new Converter<long, long>(Convert.ToInt64));
            }
         }

         return new long[0];
      }

      /// <summary>
      /// Resolves a "type:value" index to the cached entity's Id, or null when the entity is not
      /// loaded. The result can be passed to Info.
      /// </summary>
      string ICylenoPerfHelper.Id(string i_EntityIndex)
      {
         if (m_ServiceImpl == null)
         {
            throw new InvalidOperationException("Not connected");
         }

         Entity ent = findEntityByIndex(i_EntityIndex);
         
         if (ent == null)
         {
            return null;
         }

         return ent.Id;
      }

      /// <summary>
      /// Resolves a "type:value" index to the cached entity's display name, or null when it is not
      /// in the loaded inventory.
      /// </summary>
      string ICylenoPerfHelper.Name(string i_EntityIndex)
      {
         if (m_ServiceImpl == null)
         {
            throw new InvalidOperationException("Not connected");
         }

         Entity ent = findEntityByIndex(i_EntityIndex);

         if (ent == null)
         {
            return null;
         }

         return ent.Name;
      }
      
      /// <summary>
      /// Flattened form of Element for callers that cannot use ICylenoEntity; the entity lookup is
      /// delegated to the other overload. Power and connection state are derived per entity kind.
      /// </summary>
      bool ICylenoPerfHelper.Element(int i_Idx, out string o_Type, out string o_Id, out string o_Name, out string o_ParentId, out int o_Index, out PowerState o_Ps, out string o_ConnState)
      {
         ICylenoEntity entAdapter;
         // The cast to the interface is needed to reach the explicitly implemented overload, which
         // also performs the connection check and bounds check.
         if ((this as ICylenoPerfHelper).Element(i_Idx, out entAdapter))
         {
            o_Type = entAdapter.typeEntity;
            o_Id = entAdapter.Id;
            o_Name = entAdapter.Name;
            o_ParentId = entAdapter.ParentId;
            // o_Index is -1 in both the success and the failure path.
            o_Index = -1;
            
            if (entAdapter is VirtualMachine)
            {
               VirtualMachine vm = entAdapter as VirtualMachine;
               o_Ps = vm.PowerState;
               o_ConnState = vm.ConnState.ToString();
            }
            else if (entAdapter is HostSystem)
            {
               HostSystem host = entAdapter as HostSystem;
               // A host has no power-state property here and is always reported as poweredOn.
               o_Ps = PowerState.poweredOn;
               o_ConnState = host.ConnState.ToString();
            }
            else if (entAdapter is Datastore)
            {
               Datastore ds = entAdapter as Datastore;
               o_Ps = PowerState.unknown;
               // A datastore's connection state is synthesized from IsAccessible as "connected" or
               // "inaccessible"; its power state is unknown.
               o_ConnState = ds.IsAccessible ? "connected" : "inaccessible";
            }
            else
            {
               o_Ps = PowerState.unknown;
               o_ConnState = String.Empty;
            }
            
            return true; 
         }
         else
         {
            // On failure every out string is empty rather than null, so callers can use them
            // without null checks.
            o_Type = o_Id = o_Name = o_ParentId = o_ConnState = "";
            o_Index = -1;
            o_Ps = PowerState.unknown;
            return false;
         }
      }

      /// <summary>
      /// Positional access into the entity list loaded by PopulateInfrastructure, valid for indexes
      /// 0 to Count-1. Callers typically iterate from 0 until this returns false.
      /// </summary>
      bool ICylenoPerfHelper.Element(int i_Idx, out ICylenoEntity o_Entity)
      {
         if (m_ServiceImpl == null)
         {
            throw new InvalidOperationException("Not connected");
         }

         // Out-of-range indexes, including negative ones, return false with a null entity instead
         // of throwing.
         if (i_Idx >= 0 && i_Idx < m_LoadedEntities.Count)
         {
            o_Entity = m_LoadedEntities[i_Idx];
            return true;
         }

         o_Entity = null;
         return false;
      }
      
      /// <summary>
      /// True only when the index resolves to a loaded entity whose type is "HostSystem". An
      /// unknown index gives false.
      /// </summary>
      bool ICylenoPerfHelper.isHost(string i_EntityIndex)
      {
         if (m_ServiceImpl == null)
         {
            throw new InvalidOperationException("Not connected");
         }
         
         Entity ent = findEntityByIndex(i_EntityIndex);
         if (ent == null)
         {
            return false;
         }
         
         return ent.typeEntity == "HostSystem";
      }
      
      /// <summary>
      /// Asks the connected server for its current time. Compare with ServerToLocalTimeDiff, which
      /// Info uses to correct boot times.
      /// </summary>
      DateTime ICylenoPerfHelper.ServerTime()
      {
         if (m_ServiceImpl == null)
         {
            throw new InvalidOperationException("Not connected");
         }

         return m_ServiceImpl.LoadServerTime();
      }
      
      /// <summary>
      /// Passes the managed object reference string to ServiceImpl.AcquireTicket and returns its
      /// result as is. There is no connection check, so Init must have been called.
      /// </summary>
      string[] ICylenoPerfHelper.GetTicket(string moref)
      {
         return m_ServiceImpl.AcquireTicket(moref);
      }

      /// <summary>
      /// Turns a property value into a display string. A string array becomes its items, each
      /// followed by "\n", e.g. {"a","b"} gives "a\nb\n". null becomes "", and any other value uses
      /// ToString, so enums give their names and bools give "True"/"False".
      /// </summary>
      protected string prepareInfoValue(object i_Val)
      {
         string sVal = null;
         string[] ar = i_Val as string[];
         if (ar != null)
         {
            // An empty array runs no iterations, so sVal stays null in that case.
            foreach (string item in ar)
            {
               sVal += item + "\n";
            }
         }
         else
         {
            if (i_Val != null)
               sVal = i_Val.ToString();
            else
               sVal = String.Empty;
         }
         return sVal;
      }

      /// <summary>
      /// Returns entity properties as a flat array of alternating name, value strings, e.g.
      /// {"summary.numHosts", "3", ...}. An empty or null type asks the server for product and
      /// directory information. Otherwise the entity is found by Id among the loaded entities, and
      /// the properties come from the cached object. The type argument only chooses between these
      /// two modes; the entity's own typeEntity picks the field set.
      /// </summary>
      string[] ICylenoPerfHelper.Info(string i_EntityId, string i_EntityType)
      {
          string[] res = new string[0];
          // Server mode issues a live property-collector query rather than using cached data.
          if ((i_EntityType == null) || (i_EntityType.Length == 0))
          {
             List<string> rets = new List<string>(64);

             ManagedObjectReference ud = m_ServiceImpl.Connection.VimSic.userDirectory;
             // all = false with pathSet limits the query to the single "domainList" property of
             // the user directory object.
             PropertySpec propSpec = new PropertySpec();
             propSpec.all = false;

             propSpec.pathSet = new string[] { "domainList" };
             propSpec.type = ud.type;

             PropertyFilterSpec propFilter = new PropertyFilterSpec();
             propFilter.propSet = new PropertySpec[] { propSpec };

             ObjectSpec objSpec = new ObjectSpec();
             objSpec.obj = ud;

             propFilter.objectSet = new ObjectSpec[] { objSpec };

             // This is a single RetrieveProperties call on the session's property collector with
             // one filter and one object, so at most one ObjectContent is expected back.
             ObjectContent[] retObjs = m_ServiceImpl.Connection.SoapService.RetrieveProperties(m_ServiceImpl.Connection.VimSic.propertyCollector, new PropertyFilterSpec[] { propFilter });

             // The product full name comes from the already-known about data and is always the
             // first pair, even if the query returns no properties.
             rets.Add("about.fullName");
             rets.Add(m_ServiceImpl.Connection.VimSic.about.fullName);

             // Each returned property adds a name and a prepareInfoValue-formatted value, so array
             // values such as the domain list become newline-separated text.
             if (retObjs != null && retObjs[0].propSet != null)
             {
                foreach (DynamicProperty prop in retObjs[0].propSet)
                {
                   rets.Add(prop.name);
                   rets.Add(prepareInfoValue(prop.val));
                }
             }
             return rets.ToArray();
          }
          else
          {
             // An unknown Id returns null, which differs from the empty array returned for an
             // entity of an unhandled type.
             Entity ent = findEntityById(i_EntityId);
             if (ent == null)
             {
                return null;
             }
             switch (ent.typeEntity)
             {
                case "VirtualMachine":
                   {
                      VirtualMachine vm = (VirtualMachine)ent;
                      
                      // The host is found in the ServiceImpl's EntityCache, not in
                      // m_LoadedEntities. The loop does not break, so the last entity equal to
                      // vm.Host wins; with no match, "runtime.host.name" gets an empty string.
                      Entity hostParent = null;
                      foreach (Entity it in m_ServiceImpl.EntityCache)
                      {
                         if (it.IsEqual(vm.Host))
                         {
                            hostParent = it;
                         }
                      }

                      List<string> rets = new List<string>(64);
                      rets.Add("config.guestFullName");
                      rets.Add(prepareInfoValue(vm.GuestName));
                      rets.Add("summary.config.numCpu");
                      rets.Add(prepareInfoValue(vm.NumCpu));
                      rets.Add("summary.config.memorySizeMB");
                      rets.Add(prepareInfoValue(vm.MemSizeMb));
                      rets.Add("summary.guest.toolsStatus");
                      rets.Add(prepareInfoValue(vm.ToolsStatus));

                      rets.Add("guest.ipAddress");
                      rets.Add(prepareInfoValue(vm.IpAddress));
                      rets.Add("guest.hostName");
                      rets.Add(prepareInfoValue(vm.GuestHostName));

                      rets.Add("runtime.powerState");
                      rets.Add(prepareInfoValue(vm.PowerState));
                      rets.Add("summary.config.annotation");
                      rets.Add(prepareInfoValue(vm.Annotation));
                      rets.Add("runtime.host.name");
                      rets.Add(prepareInfoValue(hostParent != null ? hostParent.Name : null));

                      rets.Add("summary.config.fullVmPathName");
                      rets.Add(prepareInfoValue(vm.FormatVmxPath()));

                      rets.Add("runtime.uptime");
                      // Uptime is reported in whole seconds and stays 0 unless the VM is powered
                      // on and has a boot time.
                      TimeSpan uptmSpan = TimeSpan.Zero;
                      if (vm.PowerState == PowerState.poweredOn)
                      {
                         if (vm.BootTime != null)
                         {
                            // Boot time is converted to UTC and shifted by the server-to-local
                            // offset before subtracting from now. For example, boot 10:00:00 UTC,
                            // offset +30 s and now 10:05:00 UTC give 10:05:00 − 10:00:30 = 270
                            // seconds. Clock skew can make this negative, so it is clamped to
                            // zero.
                            uptmSpan = DateTime.UtcNow - (vm.BootTime.Value.ToUniversalTime() + m_ServiceImpl.ServerToLocalTimeDiff);
                            if (uptmSpan < TimeSpan.Zero)
                            {
                               uptmSpan = TimeSpan.Zero;
                            }
                         }
                      }
                      // The cast truncates the fraction, so 270.9 seconds is reported as "270".
                      rets.Add(prepareInfoValue((long)uptmSpan.TotalSeconds));

                      return rets.ToArray();
                   }
                // Host properties are read from the cached HostSystem. Unlike the VM case, uptime
                // is computed whenever a boot time exists, regardless of power state.
                case "HostSystem":
                   {
                      HostSystem host = (HostSystem)ent;
                      List<string> rets = new List<string>(64);

                      rets.Add("summary.hardware.vendor");
                      rets.Add(prepareInfoValue(host.Vendor));
                      rets.Add("summary.hardware.model");
                      rets.Add(prepareInfoValue(host.Model));
                      rets.Add("summary.hardware.numCpuCores");
                      rets.Add(prepareInfoValue(host.NumCpuCores));
                      rets.Add("summary.hardware.cpuMhz");
                      rets.Add(prepareInfoValue(host.CpuMhz));
                      rets.Add("summary.hardware.numCpuPkgs");
                      rets.Add(prepareInfoValue(host.CpuPkgs));
                      rets.Add("summary.hardware.cpuModel");
                      rets.Add(prepareInfoValue(host.CpuModel));

                      rets.Add("summary.hardware.memorySize");
                      rets.Add(prepareInfoValue(host.MemorySize));

                      rets.Add("summary.hardware.numNics");
                      rets.Add(prepareInfoValue(host.NumNic));
                      rets.Add("summary.hardware.numHBAs");
                      rets.Add(prepareInfoValue(host.NumHba));

                      rets.Add("summary.runtime.connectionState");
                      rets.Add(prepareInfoValue(host.ConnState));

                      rets.Add("summary.config.vmotionEnabled");
                      rets.Add(prepareInfoValue(host.IsVMotionEnabled));

                      rets.Add("summary.runtime.inMaintenanceMode");
                      rets.Add(prepareInfoValue(host.InMaintenanceMode));

                      rets.Add("summary.quickStats.overallCpuUsage");
                      rets.Add(prepareInfoValue(host.CpuUsage));
                      rets.Add("summary.quickStats.overallMemoryUsage");
                      rets.Add(prepareInfoValue(host.MemoryUsage));

                      rets.Add("config.product.version");
                      rets.Add(prepareInfoValue(host.Version));

                      rets.Add("runtime.uptime");


                      TimeSpan uptmSpan = TimeSpan.Zero;
                      if (host.BootTime != null)
                      {
                         // Same boot-time correction and clamping as for virtual machines.
                         uptmSpan = DateTime.UtcNow - (host.BootTime.Value.ToUniversalTime() + m_ServiceImpl.ServerToLocalTimeDiff);
                         if (uptmSpan < TimeSpan.Zero)
                         {
                            uptmSpan = TimeSpan.Zero;
                         }
                      }
                      rets.Add(prepareInfoValue((long)uptmSpan.TotalSeconds));

                      return rets.ToArray();
                   }
                // Cluster properties are taken from the cached ClusterComputeResource, giving six
                // name/value pairs.
                case "ClusterComputeResource":
                   {
                      ClusterComputeResource group = (ClusterComputeResource)ent;
                      List<string> rets = new List<string>(64);

                      rets.Add("configuration.dasConfig.enabled");
                      rets.Add(prepareInfoValue(group.DasEnabled));

                      rets.Add("configuration.drsConfig.enabled");
                      rets.Add(prepareInfoValue(group.DrsEnabled));

                      rets.Add("summary.totalCpu");
                      rets.Add(prepareInfoValue(group.TotalCpu));

                      rets.Add("summary.totalMemory");
                      rets.Add(prepareInfoValue(group.TotalMemory));

                      rets.Add("summary.numHosts");
                      rets.Add(prepareInfoValue(group.NumHost));
                      rets.Add("summary.numCpuCores");
                      rets.Add(prepareInfoValue(group.NumCpuCores));

                      return rets.ToArray();
                   }
                // Resource pool properties come from the cached CPU and memory allocation and
                // usage objects, giving fourteen pairs. Those sub-objects are dereferenced without
                // null checks.
                case "ResourcePool":
                   {
                      ResourcePool pool = (ResourcePool)ent;
                      List<string> rets = new List<string>(64);

                      rets.Add("config.cpuAllocation.shares.shares");
                      rets.Add(prepareInfoValue(pool.CpuAllocation.Shares));

                      rets.Add("config.cpuAllocation.shares.level");
                      rets.Add(prepareInfoValue(pool.CpuAllocation.SharesLevel));

                      rets.Add("config.cpuAllocation.expandableReservation");
                      rets.Add(prepareInfoValue(pool.CpuAllocation.ExpReservation));

                      rets.Add("config.cpuAllocation.limit");
                      rets.Add(prepareInfoValue(pool.CpuAllocation.Limit));

                      rets.Add("config.cpuAllocation.reservation");
                      rets.Add(prepareInfoValue(pool.CpuAllocation.Reservation));

                      rets.Add("summary.runtime.cpu.unreservedForPool");
                      rets.Add(prepareInfoValue(pool.CpuUsage.UnreservedForPool));

                      rets.Add("config.memoryAllocation.shares.shares");
                      rets.Add(prepareInfoValue(pool.MemoryAllocation.Shares));

                      rets.Add("config.memoryAllocation.shares.level");
                      rets.Add(prepareInfoValue(pool.MemoryAllocation.SharesLevel));

                      rets.Add("config.memoryAllocation.expandableReservation");
                      rets.Add(prepareInfoValue(pool.MemoryAllocation.ExpReservation));

                      rets.Add("config.memoryAllocation.limit");
                      rets.Add(prepareInfoValue(pool.MemoryAllocation.Limit));

                      rets.Add("config.memoryAllocation.reservation");
                      rets.Add(prepareInfoValue(pool.MemoryAllocation.Reservation));

                      rets.Add("summary.runtime.memory.unreservedForPool");
                      rets.Add(prepareInfoValue(pool.MemoryUsage.UnreservedForPool));

                      rets.Add("summary.runtime.cpu.overallUsage");
                      rets.Add(prepareInfoValue(pool.CpuUsage.Usage));

                      rets.Add("summary.runtime.memory.overallUsage");
                      rets.Add(prepareInfoValue(pool.MemoryUsage.Usage));

                      return rets.ToArray();
                   }
                // Datastore properties come from the cached Datastore object, giving six pairs.
                case "Datastore":
                   {
                      Datastore ds = (Datastore)ent;

                      List<string> rets = new List<string>(32);

                      rets.Add("summary.url");
                      rets.Add(prepareInfoValue(ds.Url));

                      rets.Add("summary.vmcount");
                      rets.Add(prepareInfoValue(ds.VmCount));

                      rets.Add("summary.hostcount");
                      rets.Add(prepareInfoValue(ds.HostCount));

                      rets.Add("summary.type");
                      rets.Add(prepareInfoValue(ds.DatastoreType));

                      rets.Add("summary.freespace");
                      rets.Add(prepareInfoValue(ds.DatastoreFreeSpace));

                      rets.Add("summary.capacity");
                      rets.Add(prepareInfoValue(ds.DatastoreCapacity));

                      return rets.ToArray();
                   }
             }
          }
          // Only reached for entity types other than the five handled cases; those get an empty
          // array.
          return res;
      }

      private string[] Info(string i_EntityId, string i_EntityType)
      {

         if (m_ServiceImpl == null)
         {
            throw new InvalidOperationException("Not connected");
         }

         string[] res = null;
         try
         {
            List<string> propsList = new List<string>();
            
            ManagedObjectReference searchMor = m_ServiceImpl.Connection.VimSic.searchIndex;
            
            ManagedObjectReference mor = null;

            Connection con = m_ServiceImpl.Connection;
            PropertySpec propSpec = new PropertySpec();
            propSpec.all = false;
            propSpec.type = i_EntityType;

            VirtualMachine vm = null;

            if (i_EntityType == "VirtualMachine")
            {
               if (i_EntityId == "")
               {
                  return null;
               }

               vm = findEntityById(i_EntityId) as VirtualMachine;
               if (vm == null)
               {
                  return null;
               }

               mor = new ManagedObjectReference();
               mor.type = i_EntityType;
               mor.Value = vm.VimObject.Value;

               propSpec.pathSet = new string[]
               {
                  "config.guestFullName",
                  "summary.config.numCpu",
                  "summary.config.memorySizeMB",
                  "summary.guest.toolsStatus",

                  "guest.ipAddress",
                  "guest.hostName",

                  "runtime.powerState",
                  "summary.config.annotation",
                  "runtime.host",
               };
            }
            else if (i_EntityType == null || i_EntityType == "")
            {
               propsList.Add("about.fullName");
               propsList.Add(con.VimSic.about.fullName);

               mor = con.VimSic.userDirectory;
               propSpec.pathSet = new string[] { "domainList" };
               propSpec.type = mor.type;

            }
            else
            {
               mor = new ManagedObjectReference();
               mor.type = i_EntityType;
               mor.Value = i_EntityId;

               if (i_EntityType == "HostSystem")
               {
                  propSpec.pathSet = new string[]
                  {
                     "summary.hardware.vendor",
                     "summary.hardware.model",
                     "summary.hardware.numCpuCores",
                     "summary.hardware.cpuMhz",
                     "summary.hardware.numCpuPkgs",
                     "summary.hardware.cpuModel",
                     "summary.hardware.memorySize",
                     "summary.hardware.numNics",
                     "summary.hardware.numHBAs",
                     "summary.runtime.connectionState",
                     "summary.config.vmotionEnabled",
                     "summary.runtime.inMaintenanceMode",
                     "summary.quickStats.overallCpuUsage",
                     "summary.quickStats.overallMemoryUsage",
                  };

               }
               else if (i_EntityType == "ClusterComputeResource")
               {
                  propSpec.pathSet = new string[]
                  {
                     "configuration.dasConfig.enabled",
                     "configuration.drsConfig.enabled",
                     "summary.totalCpu",
                     "summary.totalMemory",
                     "summary.numHosts",
                     "summary.numCpuCores",
                  };
               }
               else if (i_EntityType == "ResourcePool")
               {
                  propSpec.pathSet = new string[]
                  {
                     "config.cpuAllocation.shares.shares",
                     "config.cpuAllocation.shares.level",
                     "config.cpuAllocation.expandableReservation",
                     "config.cpuAllocation.limit",
                     "config.cpuAllocation.reservation",
                     "summary.runtime.cpu.unreservedForPool",
                     "config.memoryAllocation.shares.shares",
                     "config.memoryAllocation.shares.level",
                     "config.memoryAllocation.expandableReservation",
                     "config.memoryAllocation.limit",
                     "config.memoryAllocation.reservation",
                     "summary.runtime.memory.unreservedForPool",
                     "summary.runtime.cpu.overallUsage",
                     "summary.runtime.memory.overallUsage",
                  };
               }
            }

            PropertyFilterSpec propFilter = new PropertyFilterSpec();
            propFilter.propSet = new PropertySpec[] { propSpec };

            ObjectSpec objSpec = new ObjectSpec();
            objSpec.obj = mor;

            propFilter.objectSet = new ObjectSpec[] { objSpec };
            ObjectContent[] retObjs = m_ServiceImpl.Connection.SoapService.RetrieveProperties(m_ServiceImpl.Connection.VimSic.propertyCollector, new PropertyFilterSpec[] { propFilter });

            const string MHost = "runtime.host";
            const string MName = "name";
            if (retObjs[0].propSet != null)
            {
               foreach (DynamicProperty dynProp in retObjs[0].propSet)
               {
                  if (dynProp.name == MHost)
                  {
                     mor = new ManagedObjectReference();
                     mor.type = "HostSystem";
                     mor.Value = ((ManagedObjectReference)dynProp.val).Value.ToString();

                     propSpec.all = false;
                     propSpec.type = "HostSystem";
                     propSpec.pathSet = new string[] { MName };

                     propFilter.propSet = new PropertySpec[] { propSpec };

                     objSpec.obj = mor;

                     propFilter.objectSet = new ObjectSpec[] { objSpec };
                     retObjs = m_ServiceImpl.Connection.SoapService.RetrieveProperties(m_ServiceImpl.Connection.VimSic.propertyCollector, new PropertyFilterSpec[] { propFilter });

                     if (retObjs.Length > 0 && retObjs[0].propSet != null)
                     {
                        string val = retObjs[0].propSet[0].val as string;
                        propsList.Add(MHost + '.' + MName);
                        propsList.Add(val);
                     }
                  }
                  else
                  {
                     propsList.Add(dynProp.name);
                     string val = null;
                     string[] ar = dynProp.val as string[];
                     if (ar != null)
                     {
                        foreach (string item in ar)
                        {
                           val += item + "\n";
                        }
                     }
                     else
                     {
                        val = dynProp.val.ToString();
                     }

                     if (val == null)
                     {
                        val = String.Empty;
                     }
                     propsList.Add(val);
                  }
               }
            }

            if (i_EntityType == "VirtualMachine")
            {
               propsList.Add("summary.config.fullVmPathName");
               propsList.Add(vm.FormatVmxPath());
            }

            res = propsList.ToArray();
            return res;
         }
         catch
         {
         }

         return null;
      }
      
      /// <summary>
      /// Ends the session if one exists. Unlike most members, it does not throw when already
      /// disconnected.
      /// </summary>
      void ICylenoPerfHelper.Disconnect()
      {
         if (m_ServiceImpl != null)
         {
            Logout();
         }
      }

      /// <summary>
      /// Reports whether the connection is to a central management server rather than a single
      /// host. CreateEventWithTaskEnum uses the same flag.
      /// </summary>
      bool ICylenoPerfHelper.IsVc()
      {
         if (m_ServiceImpl == null)
         {
            throw new InvalidOperationException("Not connected");
         }

         return m_ServiceImpl.Connection.IsVirtualCenter;
      }

      #endregion

      #region ICylenoPerfHelper Properties

      /// <summary>
      /// The API version string negotiated by the connection; it throws when not connected.
      /// </summary>
      string ICylenoPerfHelper.ApiVersion
      {
         get 
         {
            if (m_ServiceImpl == null)
            {
               throw new InvalidOperationException("Not connected");
            }

            return m_ServiceImpl.Connection.ApiVersion;
         }
      }

      /// <summary>
      /// Creates an enumerator over events and tasks in the given local time range with the
      /// category and type filters. It requires both a connection and a loaded entity cache, and
      /// otherwise throws InvalidOperationException without a message.
      /// </summary>
      ICylenoEventEnum ICylenoPerfHelper.CreateEventWithTaskEnum(DateTime i_StartDateLocal, DateTime i_EndDateLocal, string[] i_CategoryFilter, string[] i_TypeFilter)
      {
         if (m_ServiceImpl == null || m_ServiceImpl.EntityCache == null)
         {
            throw new InvalidOperationException();
         }
         
         Entity host = null;
         // For a standalone host connection, the first HostSystem in the entity cache is passed as
         // the scope. For a central server, host stays null.
         if (!m_ServiceImpl.Connection.IsVirtualCenter)
         {
            foreach (Entity ent in m_ServiceImpl.EntityCache)
            {
               if (ent.typeEntity == "HostSystem")
               {
                  host = ent;
                  break;
               }
            }
         }
         
         return m_ServiceImpl.EventWithTaskManager.CreateEnum(host, true, i_StartDateLocal, i_EndDateLocal, i_CategoryFilter, i_TypeFilter);
      }

      /// <summary>
      /// Delegates reconnection to the Connection and returns its result. There is no connection
      /// guard, so Init must have been called.
      /// </summary>
      bool ICylenoPerfHelper.RestoreConnectionIfNecessary()
      {
         return m_ServiceImpl.Connection.RestoreIfNecessary();
      }

      /// <summary>
      /// The server's product line id from its about information; as with GetTicket, no connection
      /// check is made.
      /// </summary>
      string ICylenoPerfHelper.ProductLineID
      {
         get
         {
            return m_ServiceImpl.Connection.VimSic.about.productLineId;
         }
      }
      #endregion
      
      /// <summary>
      /// The current session, set by Login and nulled by Logout. Guarded members test it for null
      /// before doing anything else.
      /// </summary>
      protected ServiceImpl m_ServiceImpl;
      
      /// <summary>
      /// Inventory from the last PopulateInfrastructure. Element indexes into it by position, and
      /// the find helpers scan it linearly.
      /// </summary>
      protected IList<Entity> m_LoadedEntities;

      /// <summary>
      /// Metric blocks from the last Populate or PopulateHistorical. Their order matches the index
      /// strings those calls returned.
      /// </summary>
      protected VimApi.PerfEntityMetricBase[] m_LoadedMetrics;

   }         
}
