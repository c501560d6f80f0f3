using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PerfHelper;
using PerfHelperAPI;
using VimApi;

namespace PerfHelper
{
	using CounterId = PerfHelperAPI.CounterId;
	using GroupId = PerfHelperAPI.GroupId;

	[ComVisible(true)]
	[Guid("80266135-091D-46ac-B3D4-6AB6935A549D")]
	public class EsxEmulator : ICylenoPerfHelper
	{
		/// <summary>
		/// Filled by makeInfrastucture in insertion order, which is also the order Element numbers
		/// entities by: host at 0, pool at 1, machines at 2 to 7.
		/// </summary>
		protected List<FakeEntity> m_LoadedEntities;
		/// <summary>
		/// Set from the host argument of Init and used as the host entity's id, name and the pool's
		/// parent.
		/// </summary>
		protected string m_Name;
		/// <summary>
		/// Set from the same host string as m_Name; prefixed to each machine's id.
		/// </summary>
		protected string m_ID;
		/// <summary>
		/// One metric set for each host or machine entity, rebuilt on every Populate call, so
		/// earlier random values are lost.
		/// </summary>
		protected VimApi.PerfEntityMetricBase[] m_LoadedMetrics;
		/// <summary>
		/// The cast keeps only the low 32 bits of the tick count. Two emulators created within the
		/// same tick therefore produce the same value sequences.
		/// </summary>
		protected System.Random m_Rnd = new System.Random((int)System.DateTime.UtcNow.Ticks);


		public EsxEmulator()
		{
		}

		/// <summary>
		/// Rebuilds the list from scratch, dropping anything loaded before.
		/// </summary>
		protected void makeInfrastucture()
		{
			//make infrastructure
			m_LoadedEntities = new List<FakeEntity>();

			// Pre-incremented in each call below, so the machines are numbered 1 to 6 and the id
			// suffix matches the name suffix. For example, a host string "esx" gives ids
			// "esx1"…"esx6" and names "VM1"…"VM6".
			int next = 0;
			m_LoadedEntities.Add(new FakeHostSystem(m_Name, "HostSystem", m_Name, null));
			m_LoadedEntities.Add(new FakeEntity("ha-root-pool", "ResourcePool", "Resources", m_Name));

			m_LoadedEntities.Add(new FakeEntity(m_ID.ToString() + (++next).ToString(), "VirtualMachine", "VM" + next.ToString(), "ha-root-pool"));
			m_LoadedEntities.Add(new FakeEntity(m_ID.ToString() + (++next).ToString(), "VirtualMachine", "VM" + next.ToString(), "ha-root-pool"));
			m_LoadedEntities.Add(new FakeEntity(m_ID.ToString() + (++next).ToString(), "VirtualMachine", "VM" + next.ToString(), "ha-root-pool"));

			m_LoadedEntities.Add(new FakeEntity(m_ID.ToString() + (++next).ToString(), "VirtualMachine", "VM" + next.ToString(), "ha-root-pool"));
			m_LoadedEntities.Add(new FakeEntity(m_ID.ToString() + (++next).ToString(), "VirtualMachine", "VM" + next.ToString(), "ha-root-pool"));
			m_LoadedEntities.Add(new FakeEntity(m_ID.ToString() + (++next).ToString(), "VirtualMachine", "VM" + next.ToString(), "ha-root-pool"));
		}

		/// <summary>
		/// Produces one sample every 20 seconds from the start time on, and stores the result in
		/// m_LoadedMetrics for Values, Instances and TimeStamps.
		/// </summary>
		protected void makePerfData(DateTime i_StartTime, DateTime i_EndTime)
		{
			TimeSpan timeInterval = new TimeSpan(0, 0, 20);
			// To UTC
			i_StartTime = i_StartTime.ToUniversalTime();
			// Both ends are converted to UTC before subtracting, so local-offset changes inside
			// the range do not skew the count.
			i_EndTime = i_EndTime.ToUniversalTime();
			
			// The integer division truncates any partial interval. A 70-second range gives 70/20 =
			// 3 samples, at start+0s, +20s and +40s.
			int cnt = (int)((i_EndTime - i_StartTime).Ticks / timeInterval.Ticks);

			VimApi.PerfSampleInfo[] timestamps = new VimApi.PerfSampleInfo[cnt];
			for (int i = 0; i < cnt; i++)
			{
				timestamps[i] = new VimApi.PerfSampleInfo();
				timestamps[i].interval = 20;
				timestamps[i].timestamp = i_StartTime + new TimeSpan(timeInterval.Ticks * i);
			}

			List<VimApi.PerfEntityMetricBase> lst = new List<VimApi.PerfEntityMetricBase>();
			for (int i = 0; i < m_LoadedEntities.Count; i++)
			{
				FakeEntity ent = m_LoadedEntities[i];
				// Only hosts and machines get metrics. The resource pool is skipped, so its index
				// never appears in Populate's result.
				if (ent.typeEntity == "VirtualMachine" || ent.typeEntity == "HostSystem")
				{
					//right - this entity can have the metric.					
					VimApi.PerfEntityMetric metric = new VimApi.PerfEntityMetric();
					metric.entity = ent.Object;
					// Each entity gets its own array, but Clone is shallow, so the PerfSampleInfo
					// objects themselves are shared by every entity.
					metric.sampleInfo = (PerfSampleInfo[])timestamps.Clone();

					List<VimApi.PerfMetricIntSeries> metrics = new List<PerfMetricIntSeries>();

					//cpu.usage.average
					metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.CpuUsage, "", 0, 10000, cnt));

					// Instances "1" and "2" stand in for two per-CPU series next to the ""
					// aggregate series.
					metrics.Add(makeMetricSeries(CounterId.CpuUsage, "1", 0, 10000, cnt));
					metrics.Add(makeMetricSeries(CounterId.CpuUsage, "2", 0, 10000, cnt));

					//cpu.usage.maximum
					metrics.Add(makeMetricSeries(CounterId.CpuUsageMax, "", 0, 100000, cnt));

					metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.CpuUsageMhz, "1", 0, 20000, cnt));
					metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.CpuUsageMhz, "2", 0, 20000, cnt));


					// Ready, co-stop and wait series are only made for machines.
					if (ent.typeEntity == "VirtualMachine")
					{
						metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.CpuReady, "1", 0, 20000, cnt));
						metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.CpuReady, "2", 0, 20000, cnt));

						//"cpu.costop.summation"
						metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.CostopSum, "1", 0, 20000, cnt));
						metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.CostopSum, "2", 0, 20000, cnt));

						//"cpu.wait.summation"
						metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.WaitSum, "1", 0, 20000, cnt));
						metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.WaitSum, "2", 0, 20000, cnt));
					}

					//disk.usage.average
					metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.DiskUsage, "", 0, 1000, cnt));

					//disk.read.average
					metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.DiskRead, "vmhba1:0:0", 0, 1000, cnt));
					// Hosts get four disk instances (vmhba1:0:0 to vmhba1:3:0), while machines get
					// only the first one. The same split repeats for write and the two IOPS
					// counters.
					if (ent.typeEntity == "HostSystem")
					{
						metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.DiskRead, "vmhba1:1:0", 0, 1000, cnt));
						metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.DiskRead, "vmhba1:2:0", 0, 1000, cnt));
						metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.DiskRead, "vmhba1:3:0", 0, 1000, cnt));
					}

					//disk.write.average
					metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.DiskWrite, "vmhba1:0:0", 0, 1000, cnt));
					if (ent.typeEntity == "HostSystem")
					{
						metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.DiskWrite, "vmhba1:1:0", 0, 1000, cnt));
						metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.DiskWrite, "vmhba1:2:0", 0, 1000, cnt));
						metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.DiskWrite, "vmhba1:3:0", 0, 1000, cnt));
					}

					//disk.numberReadAveraged.average
					metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.DiskReadIops, "vmhba1:0:0", 0, 1000, cnt));
					if (ent.typeEntity == "HostSystem")
					{
						metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.DiskReadIops, "vmhba1:1:0", 0, 1000, cnt));
						metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.DiskReadIops, "vmhba1:2:0", 0, 1000, cnt));
						metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.DiskReadIops, "vmhba1:3:0", 0, 1000, cnt));
					}

					//disk.numberWriteAveraged.average
					metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.DiskWriteIops, "vmhba1:0:0", 0, 1000, cnt));
					if (ent.typeEntity == "HostSystem")
					{
						metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.DiskWriteIops, "vmhba1:1:0", 0, 1000, cnt));
						metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.DiskWriteIops, "vmhba1:2:0", 0, 1000, cnt));
						metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.DiskWriteIops, "vmhba1:3:0", 0, 1000, cnt));
					}

					//net.packetsRx.summation
					metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.NetPackRx, "", 0, 15000, cnt));

					//net.packetsTx.summation					
					//net.received
					//net.transmitted
					//net.usage.average
					string netDeviceDescr = ent.typeEntity == "VirtualMachine" ? "4000" : "vmnic0";
					metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.NetPackTx, netDeviceDescr, 0, 21334, cnt));
					metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.NetRx, netDeviceDescr, 0, 21334, cnt));
					metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.NetTx, netDeviceDescr, 0, 32432, cnt));
					metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.NetUsage, netDeviceDescr, 0, 32432, cnt));

					//mem.swapQuickest.average
					//"mem.granted.average"
					//"mem.latency.average"
					//"mem.swaptarget.average"
					//"mem.overhead.average"
					//"mem.shared.average"
					//"mem.consumed.average"
					//"mem.compressed.average"
					metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.MemorySwapped, "", 0, 10000, cnt));
					metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.MemoryGranted, "", 0, 234324, cnt));
					metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.MemoryLatency, "", 0, 2343, cnt));
					metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.MemorySwapTarget, "", 0, 43545, cnt));
					metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.MemoryOverhead, "", 0, 345345, cnt));
					metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.MemoryShared, "", 0, 34534, cnt));
					metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.MemoryConsumed, "", 0, 345345, cnt));
					metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.MemoryCompressed, "", 0, 34534, cnt));
				

					//sys.heartbeat.latest
					if (ent.typeEntity == "VirtualMachine")
					{
						// Heartbeat is a machine-only counter; hosts have no Sys group series.
						metrics.Add(makeMetricSeries(PerfHelperAPI.CounterId.Heartbeat, "", 0, 500, cnt));
					}

					//build PerfEntityMetric
					metric.value = metrics.ToArray();

					//add to results
					lst.Add(metric);
				}
			}

			m_LoadedMetrics = lst.ToArray();
		}

		/// <summary>
		/// Wraps the random values in one series keyed by counter id and instance, which is the
		/// pair Values later matches on.
		/// </summary>
		protected VimApi.PerfMetricIntSeries makeMetricSeries(PerfHelperAPI.CounterId i_Counter, string i_Device, 
																		int i_MinValue, int i_MaxValue, int i_SamplesCount)
		{
			VimApi.PerfMetricIntSeries metric = new PerfMetricIntSeries();
			metric.id = new PerfMetricId();
			metric.id.counterId = (int)i_Counter;
			metric.id.instance = i_Device;
			metric.value = makeCounterValues(i_MinValue, i_MaxValue, i_SamplesCount);
			return metric;
		}
		protected long[] makeCounterValues(int i_LowBound, int i_HighBound, int i_Count)
		{
			long[] arr = new long[i_Count];
			for (int i = 0; i < i_Count; i++)
				arr[i] = m_Rnd.Next(i_LowBound, i_HighBound);
			return arr;
		}

		#region *** ICylenoPerfHelper implementation ***

		/// <summary>
		/// Expects an index "type:id". Any other number of colon-separated parts returns null, so
		/// ids containing ':' cannot be found.
		/// </summary>
		protected FakeEntity findEntityByIndex(string i_Index)
		{
			if (null == m_LoadedEntities)
				return null;

			
			string[] parts = i_Index.Split(':');
			if (2 != parts.Length)
				return null; //something wrong

			foreach (var e in m_LoadedEntities)
			{
				// The entity must match on both id and type, so the same id under a different type
				// is not returned.
				if (e.Id == parts[1] && e.typeEntity == parts[0])
				{
					return e;
				}
			}
			return null;
		}
		/// <summary>
		/// Returns the first entity with the id, whatever its type.
		/// </summary>
		protected FakeEntity findEntityById(string i_Id)
		{
			if (null == m_LoadedEntities)
				return null;

			
			foreach (var e in m_LoadedEntities)
			{
				if (e.Id == i_Id)
				{
					return e;
				}
			}
			return null;
		}

		/// <summary>
		/// Matches the entity reference's type and Value against the two index parts, the same pair
		/// Populate joins to build the index.
		/// </summary>
		protected VimApi.PerfEntityMetric findMetricByIndex(string i_Index)
		{
			if (null == this.m_LoadedMetrics)
				return null;


			string[] parts = i_Index.Split(':');
			if (2 != parts.Length)
				return null; //something wrong

			foreach (var e in m_LoadedMetrics)
			{
				// The cast in the return below is a conditional "as": a stored entry that is not a
				// PerfEntityMetric yields null, as if nothing matched.
				if (e.entity.type == parts[0] && e.entity.Value == parts[1])
				{
					return e as VimApi.PerfEntityMetric;
				}
			}
			return null;
		}

		/// <summary>
		/// Only the host string is kept; credentials and tuning arguments are ignored, and no
		/// connection is made.
		/// </summary>
		public void Init(string host, string user, string pass, int i_AllowedTimeDiffInSec, int i_MaxEntitiesInPerfQuery, bool i_DisableMTPerfLoad)
		{
			m_Name = host;
			m_ID = host;
		}

		public void Disconnect()
		{
		}

		public bool IsVc()
		{
			return false;
		}

		public DateTime ServerTime()
		{
			// Returns this machine's local clock, not a remote or UTC time.
			return System.DateTime.Now;
		}

		public String[] GetTicket(string moref)
		{
			throw new NotSupportedException();
		}

		public string ApiVersion
		{
			get { return "2.5"; }
		}

		public void PopulateInfrastructure()
		{
			this.makeInfrastucture();
		}

		/// <summary>
		/// Host filtering is not emulated; metrics are made for the whole loaded inventory.
		/// </summary>
		public string[] Populate(DateTime i_StartDateLocal, DateTime i_EndDateLocal, string[] i_Hosts)
		{
			this.makePerfData(i_StartDateLocal, i_EndDateLocal);
			
			//										return list of ids
			List<string> lst = new List<string>(m_LoadedMetrics.Length);

			foreach (var met in m_LoadedMetrics)
				lst.Add(met.entity.type + ':' + met.entity.Value);
			return lst.ToArray();
		}

		public string[] PopulateHistorical(DateTime i_StartDateLocal, DateTime i_EndDateLocal, string[] i_Hosts, int i_PrefferedInterval)
		{
			// Historical loading is not emulated; callers receive null rather than an empty array.
			return null;
		}

		public string Id(string i_EntityIndex)
		{
			FakeEntity ent = this.findEntityByIndex(i_EntityIndex);
			if (null == ent)
				return null;
			return ent.Id;
		}

		public string Name(string i_EntityIndex)
		{
			FakeEntity ent = this.findEntityByIndex(i_EntityIndex);
			if (null == ent)
				return null;
			return ent.Name;
		}

		public bool isHost(string i_EntityIndex)
		{
			FakeEntity ent = this.findEntityByIndex(i_EntityIndex);
			if (null == ent)
				return false;
			return ent.typeEntity == "HostSystem";
		}

		/// <summary>
		/// Fills the flat out parameters from the entity found by the other overload. Hosts and
		/// machines report powered on and connected. Any other type, such as the resource pool,
		/// reports notSupported with an empty connection state.
		/// </summary>
		public bool Element(int i_Idx, out string o_Type, out string o_Id, out string o_Name, out string o_ParentId, out int o_Index, out PerfHelperAPI.PowerState o_Ps, out string o_ConnState)
		{
			PerfHelperAPI.ICylenoEntity entity;
			if (this.Element(i_Idx, out entity))
			{
				o_Type = entity.typeEntity;
				o_Id = entity.Id;
				o_Name = entity.Name;
				o_ParentId = entity.ParentId;
				// No index value is tracked, so -1 is reported for every entity.
				o_Index = -1;
				if (entity.typeEntity == "VirtualMachine")
				{
					o_Ps = PerfHelperAPI.PowerState.poweredOn;
					o_ConnState = VimApi.VirtualMachineConnectionState.connected.ToString();
				}
				else if (entity.typeEntity == "HostSystem")
				{
					o_Ps = PerfHelperAPI.PowerState.poweredOn;
					o_ConnState = VimApi.HostSystemConnectionState.connected.ToString();
				}
				else
				{
					o_Ps = PerfHelperAPI.PowerState.notSupported;
					o_ConnState = String.Empty;
				}

				return true;
			}

			// Out parameters must be assigned on every path, so a failed lookup still sets them to
			// empty and neutral values.
			o_Type = o_Id = o_Name = o_ParentId = o_ConnState = "";
			o_Index = -1;
			o_Ps = PerfHelperAPI.PowerState.notSupported;
			return false;
		}

        public bool Element(int idx, out PerfHelperAPI.ICylenoEntity o_Entity)
        {
            // Valid positions are 0 to Count-1 in the order makeInfrastucture added the entities.
            // Other values give null and false.
            if (idx >= 0 && idx < m_LoadedEntities.Count)
            {
                o_Entity = m_LoadedEntities[idx];
                return true;
            }
            else
            {
                o_Entity = null;
                return false;
            }
        }

		/// <summary>
		/// The same two-item answer comes back for any id and type: a "summary.about" key followed
		/// by its value.
		/// </summary>
		public string[] Info(string i_EntityId, string type)
		{
			List<string> lst = new List<string>(64);

			lst.Add("summary.about");
			lst.Add("Fake entity");

			return lst.ToArray();
		}

		/// <summary>
		/// Returns an empty array, not null, when the entity or the counter and instance pair is
		/// unknown. The aggregate series is looked up with instance "".
		/// </summary>
		public long[] Values(string i_EntityIndex, PerfHelperAPI.CounterId counter, string instance)
		{
			VimApi.PerfEntityMetric metric = this.findMetricByIndex(i_EntityIndex);
			if (null == metric)
				return new long[0];

			foreach (var serie in metric.value)
			{
				if (serie.id.counterId == (int)counter && instance == serie.id.instance)
				{
					// ConvertAll builds a new array, so callers cannot change the stored series
					// through the result.
					return Array.ConvertAll((serie as PerfMetricIntSeries).value, System.Convert.ToInt64);
				}
			}

			return new long[0];
		}

		/// <summary>
		/// Lists the distinct instance names of every series whose counter belongs to the group, in
		/// the order they first appear. For a machine, Cpu gives "", "1", "2". For the host, Disk
		/// gives "", "vmhba1:0:0", "vmhba1:1:0", "vmhba1:2:0", "vmhba1:3:0".
		/// </summary>
		public string[] Instances(string i_EntityIndex, PerfHelperAPI.GroupId i_GroupId)
		{
			VimApi.PerfEntityMetric metric = this.findMetricByIndex(i_EntityIndex);
			if (null == metric)
				return null;
			List<string> lst = new List<string>();

			foreach (var serie in metric.value)
			{
				// A counter that matches none of the branches below keeps this default and is
				// counted in the Cpu group.
				PerfHelperAPI.GroupId gr = PerfHelperAPI.GroupId.Cpu;
				//CPU
				if ((int)PerfHelperAPI.CounterId.CpuUsage == serie.id.counterId ||
					(int)PerfHelperAPI.CounterId.CpuUsageMax == serie.id.counterId ||
					(int)PerfHelperAPI.CounterId.CpuReady == serie.id.counterId ||
					(int)PerfHelperAPI.CounterId.CostopSum == serie.id.counterId ||
					(int)PerfHelperAPI.CounterId.WaitSum == serie.id.counterId ||
					(int)PerfHelperAPI.CounterId.CpuUsageMhz == serie.id.counterId)
				{
					gr = PerfHelperAPI.GroupId.Cpu;
				}
				//DISK
				else if ((int)PerfHelperAPI.CounterId.DiskUsage == serie.id.counterId ||
					(int)PerfHelperAPI.CounterId.DiskRead == serie.id.counterId ||
					(int)PerfHelperAPI.CounterId.DiskWrite == serie.id.counterId ||
					(int)PerfHelperAPI.CounterId.DiskReadIops == serie.id.counterId ||
					(int)PerfHelperAPI.CounterId.DiskWriteIops == serie.id.counterId)
				{
					gr = PerfHelperAPI.GroupId.Disk;
				}
				//NET
				else if ((int)PerfHelperAPI.CounterId.NetPackRx == serie.id.counterId ||
					(int)PerfHelperAPI.CounterId.NetPackTx == serie.id.counterId ||
					(int)PerfHelperAPI.CounterId.NetRx == serie.id.counterId ||
					(int)PerfHelperAPI.CounterId.NetTx == serie.id.counterId ||
					(int)PerfHelperAPI.CounterId.NetUsage == serie.id.counterId)
				{
					gr = PerfHelperAPI.GroupId.Net;
				}
				//MEM
				else if ((int)PerfHelperAPI.CounterId.MemorySwapped == serie.id.counterId ||
					(int)PerfHelperAPI.CounterId.MemoryGranted == serie.id.counterId ||
					(int)PerfHelperAPI.CounterId.MemoryLatency == serie.id.counterId ||
					(int)PerfHelperAPI.CounterId.MemorySwapTarget == serie.id.counterId ||
					(int)PerfHelperAPI.CounterId.MemoryOverhead == serie.id.counterId ||
					(int)PerfHelperAPI.CounterId.MemoryShared == serie.id.counterId)
				{
					gr = PerfHelperAPI.GroupId.Mem;
				}
				//MEM2
				else if((int)PerfHelperAPI.CounterId.MemoryConsumed == serie.id.counterId ||
					(int)PerfHelperAPI.CounterId.MemoryCompressed == serie.id.counterId)
				{
					// Consumed and compressed memory are reported under a separate Mem2 group, not
					// under Mem.
					gr = PerfHelperAPI.GroupId.Mem2;
				}
				//SYS
				else if ((int)PerfHelperAPI.CounterId.Heartbeat == serie.id.counterId)
				{
					gr = PerfHelperAPI.GroupId.Sys;
				}

				// A linear Contains check keeps the list free of duplicates; the same instance
				// appears once even when several counters share it.
				if (gr == i_GroupId && !lst.Contains(serie.id.instance))
					lst.Add(serie.id.instance);
			}

			return lst.ToArray();
		}

		public DateTime[] TimeStamps(string i_EntityIndex)
		{
			try
			{
				VimApi.PerfEntityMetric metric = this.findMetricByIndex(i_EntityIndex);
				// Null rather than an empty array signals an unknown index or missing samples.
				if (null == metric || null == metric.sampleInfo)
					return null;

				int cntItems = metric.sampleInfo.Length;
				DateTime[] res = new DateTime[cntItems];
				for (int i = 0; i < cntItems; i++)
				{					
					res[i] = metric.sampleInfo[i].timestamp;
				}

				return res;
			}
			catch
			{
				return null;
			}
		}

		#region *** Event Log emulation ***

		public ICylenoEventEnum CreateEventWithTaskEnum(DateTime i_StartDateLocal, DateTime i_EndDateLocal, string[] i_CategoryFilter, string[] i_TypeFilter)
		{
			throw new NotSupportedException();
		}

		public bool RestoreConnectionIfNecessary()
		{
			// There is no connection to restore, so false is always reported.
			return false;
		}

		/// <summary>
		/// Gets product line ID that the service runs with
		/// </summary>
		public string ProductLineID
		{
			get
			{
				return "ESXEmulator";
			}
		}
		#endregion

		#endregion
	}
}
