/*
 * Builds a read-only host snapshot from one property-collector result. CreatePropertySpec lists
 * the property paths to request for HostSystem objects, and the constructor reads exactly those
 * paths back through ObjectContentAccessor.Find into fields. Every later getter returns those
 * stored values without going back to the server. The constructor flattens VMFS mount data into an
 * array once. GetSensors is different: it rebuilds its sensor list from the stored health runtime
 * on every call. Any path added to the constructor must also be added to the spec's pathSet.
 */
namespace Cyleno.VimSoap {
	using System;
	using VimApi;
	using PerfHelperAPI;
	using System.Collections.Generic;

	public class HostSystem :
		Entity, IHostSystem
	{
		#region Содержимое класса (метаданные)

		/// <summary>
		/// The new modifier hides base members of the same name, so code in this class uses these
		/// host-specific values.
		/// </summary>
		internal new const string type_name              = "HostSystem";
		internal new const string prop_name              = "name";
		internal new const string prop_parent            = "parent";
		/// <summary>
		/// Each constant is a dotted property path into the server's host object; paths are matched
		/// as exact strings when results are looked up.
		/// </summary>
		internal const string prop_rt_connState          = "runtime.connectionState";

		internal const string prop_hw_si_uuid           = "hardware.systemInfo.uuid";
		internal const string prop_sum_hw_vendor        = "summary.hardware.vendor";
		internal const string prop_sum_hw_model         = "summary.hardware.model";
		internal const string prop_sum_hw_numCpuCore    = "summary.hardware.numCpuCores";
		internal const string prop_sum_hw_cpuMhz        = "summary.hardware.cpuMhz";
		internal const string prop_sum_hw_cpuPkgs       = "summary.hardware.numCpuPkgs";
		internal const string prop_sum_hw_cpuModel      = "summary.hardware.cpuModel";
		internal const string prop_sum_hw_memSize       = "summary.hardware.memorySize";
		internal const string prop_sum_hw_numNics       = "summary.hardware.numNics";
		internal const string prop_sum_hw_numHba        = "summary.hardware.numHBAs";
		internal const string prop_sum_cfg_vmotion      = "summary.config.vmotionEnabled";
		internal const string prop_sum_rt_maintmode     = "summary.runtime.inMaintenanceMode";
		internal const string prop_sum_qs_cpu           = "summary.quickStats.overallCpuUsage";
		internal const string prop_sum_qs_mem           = "summary.quickStats.overallMemoryUsage";
		internal const string prop_cfg_version          = "config.product.version";
		internal const string prop_cfg_storage          = "config.fileSystemVolume.mountInfo";
		internal const string prop_rt_powerState         = "runtime.powerState";
		internal const string prop_rt_bootTime           = "runtime.bootTime";
		internal const string prop_cfgmgr_health          = "runtime.healthSystemRuntime";

		protected string m_ConnState            ;       
		protected int    m_MemUsage             ;
		protected int    m_CpuUsage             ;
		protected bool   m_InMaintenanceMode    ;
		protected bool   m_IsVMotionEnabled     ;
		protected int    m_NumHba               ;
		protected int    m_NumNics              ;
		protected long   m_MemSize              ;
		protected string m_CpuModel             ;
		protected int    m_CpuPkgs              ;
		protected int    m_CpuMhz               ;
		protected string m_Vendor               ;
		protected string m_Model                ;
		protected int    m_NumCpuCores          ;
		protected string m_Version              ;
		protected string m_Uuid                 ;
		protected DateTime?  m_BootTime         ;
		protected HealthSystemRuntime m_Health;
		/// <summary>
		/// The constructor always assigns this, using an empty array when no mount info came back,
		/// so GetVmfsMountInfo never returns null.
		/// </summary>
		protected IHostVmfsMountInfo[] m_HostVmfsMountInfo;

		#endregion

		internal HostSystem(ObjectContentAccessor i_Content)
			:base(i_Content.VimObject)
		{
			// ToString on the enum yields the member name, so the state is kept as that text
			// rather than as the enum.
			m_ConnState          = i_Content.Find<HostSystemConnectionState>(prop_rt_connState).ToString();

			HostSystemPowerState hostPowerState = i_Content.Find<HostSystemPowerState>(prop_rt_powerState);
			// A host in standby reports its power state separately; here it replaces the
			// connection text so ConnState alone shows the standby case.
			if (hostPowerState == HostSystemPowerState.standBy) {
				m_ConnState = "standBy";
			}
			m_Name               = i_Content.Find<string>(prop_name);
			ManagedObjectReference parent          = i_Content.Find<ManagedObjectReference>(prop_parent);
			// Without a parent reference, m_ParentId is left with whatever value it already had.
			if(parent != null)
			{
				m_ParentId           = parent.Value;
			}
			m_Vendor             = i_Content.Find<string>(prop_sum_hw_vendor);
			m_Model              = i_Content.Find<string>(prop_sum_hw_model);
			// Core and package counts are read as Int16 and widened into int fields.
			m_NumCpuCores        = i_Content.Find<Int16>(prop_sum_hw_numCpuCore);
			m_CpuMhz             = i_Content.Find<Int32>(prop_sum_hw_cpuMhz);
			m_CpuPkgs            = i_Content.Find<Int16>(prop_sum_hw_cpuPkgs);
			m_CpuModel           = i_Content.Find<string>(prop_sum_hw_cpuModel);
			m_MemSize            = i_Content.Find<long>(prop_sum_hw_memSize);
			m_NumNics            = i_Content.Find<Int32>(prop_sum_hw_numNics);
			m_NumHba             = i_Content.Find<Int32>(prop_sum_hw_numHba);
			m_IsVMotionEnabled   = i_Content.Find<bool>(prop_sum_cfg_vmotion);
			m_InMaintenanceMode  = i_Content.Find<bool>(prop_sum_rt_maintmode);
			m_CpuUsage           = i_Content.Find<Int32>(prop_sum_qs_cpu);
			m_MemUsage           = i_Content.Find<Int32>(prop_sum_qs_mem);
			m_Version            = i_Content.Find<string>(prop_cfg_version);

			m_BootTime           = i_Content.Find<DateTime?>(prop_rt_bootTime);

			m_Health = i_Content.Find<HealthSystemRuntime>(prop_cfgmgr_health);

			// Mount info covers every mounted file system, but only VMFS volumes are kept below.
			HostFileSystemMountInfo[] mountInfo = i_Content.Find<HostFileSystemMountInfo[]>(prop_cfg_storage);

			if(mountInfo != null)
			{
				// The capacity is only a starting size, since one VMFS volume can contribute
				// several entries.
				List<IHostVmfsMountInfo> mInfo = new List<IHostVmfsMountInfo>(mountInfo.Length);

				foreach(HostFileSystemMountInfo mtInfo in mountInfo)
				{
					// Volumes of any other type fail this cast and are skipped.
					HostVmfsVolume hostVol = mtInfo.volume as HostVmfsVolume;
					if(hostVol != null)
					{
						// Each extent becomes its own entry with the volume's name and uuid. For
						// example, VMFS volumes with 2 and 1 extents plus one non-VMFS mount give
						// 3 entries.
						foreach (HostScsiDiskPartition scsiPart in hostVol.extent)
						{
							mInfo.Add(new HostVmfsMountInfo(scsiPart.diskName, hostVol.name, hostVol.uuid));
						}
					}
				}

				m_HostVmfsMountInfo = mInfo.ToArray();
			}
			else
			{
				m_HostVmfsMountInfo = new IHostVmfsMountInfo[0];
			}
			
			m_Uuid = i_Content.Find<string>(prop_hw_si_uuid);
		}

		/// <summary>
		/// The spec is sent to the property collector, and the content it returns is what the
		/// constructor expects to receive.
		/// </summary>
		static public PropertySpec CreatePropertySpec()
		{
			// all=false limits retrieval to pathSet; allSpecified=true makes the serializer emit
			// that false value instead of omitting it.
			return new PropertySpec
			{
				type        = type_name,
				all         = false,
				allSpecified = true,
				pathSet     = new string[]
				{
					prop_name             ,   
					prop_parent           ,   
					prop_rt_connState     ,   
					prop_hw_si_uuid   ,
					prop_sum_hw_vendor    ,   
					prop_sum_hw_model     ,   
					prop_sum_hw_numCpuCore,   
					prop_sum_hw_cpuMhz    ,   
					prop_sum_hw_cpuPkgs   ,   
					prop_sum_hw_cpuModel  ,   
					prop_sum_hw_memSize   ,   
					prop_sum_hw_numNics   ,   
					prop_sum_hw_numHba    ,   
					prop_sum_cfg_vmotion  ,   
					prop_sum_rt_maintmode ,   
					prop_sum_qs_cpu       ,   
					prop_sum_qs_mem       ,   
					prop_cfg_version	  ,
					prop_cfg_storage	  ,
					prop_rt_bootTime	  ,
					prop_rt_powerState	  ,
					prop_cfgmgr_health 
				}
			};
		}

		#region IHostSystem

		public string ConnState
		{
			get { return m_ConnState; }
		}

		public int MemoryUsage
		{
			get { return m_MemUsage; }
		}

		public int CpuUsage
		{
			get { return m_CpuUsage; }
		}

		public bool InMaintenanceMode
		{
			get { return m_InMaintenanceMode; }
		}

		public bool IsVMotionEnabled
		{
			get { return m_IsVMotionEnabled; }
		}

		public DateTime? BootTime
		{
			get { return m_BootTime; }
		}

		public int NumHba
		{
			get { return m_NumHba; }
		}

		public int NumNic
		{
			get { return m_NumNics; }
		}

		public long MemorySize
		{
			get { return m_MemSize; }
		}

		public string CpuModel
		{
			get { return m_CpuModel; }
		}

		public int CpuPkgs
		{
			get { return m_CpuPkgs; }
		}

		public int CpuMhz
		{
			get { return m_CpuMhz; }
		}

		public string Vendor
		{
			get { return m_Vendor; }
		}

		public string Model
		{
			get { return m_Model; }
		}

		public int NumCpuCores
		{
			get { return m_NumCpuCores; }
		}

		public string Version
		{
			get { return m_Version; }
		}

		/// <summary>
		/// Each call builds a fresh array from m_Health. CPU, memory and storage elements come
		/// first, in that order, followed by the numeric sensors.
		/// </summary>
		public IHardwareSensor[] GetSensors()
		{
			List<IHardwareSensor> sensors = new List<IHardwareSensor>();
			// With no health runtime, the result is an empty array rather than null.
			if(m_Health == null) return sensors.ToArray();

			if(m_Health.hardwareStatusInfo != null)
			{
				appendHdwElementInfo(sensors, m_Health.hardwareStatusInfo.cpuStatusInfo,	  "Processors");
				appendHdwElementInfo(sensors, m_Health.hardwareStatusInfo.memoryStatusInfo,	  "Memory");
				appendHdwElementInfo(sensors, m_Health.hardwareStatusInfo.storageStatusInfo,  "Storage");
			}

			// Both levels can be absent, so each is checked before numeric sensors are appended.
			if((m_Health.systemHealthInfo != null) && (m_Health.systemHealthInfo.numericSensorInfo != null))
			{
				foreach(HostNumericSensorInfo info in m_Health.systemHealthInfo.numericSensorInfo)
				{
					sensors.Add(new HardwareSensor(info));
				}
			}

			return sensors.ToArray();
		}

		/// <summary>
		/// This appends one sensor per element to the caller's list, tagging each with the given
		/// category name; a null element array adds nothing.
		/// </summary>
		protected void appendHdwElementInfo(List<IHardwareSensor> io_Sensors, HostHardwareElementInfo[] i_Elements, string i_Type) {
			if (i_Elements == null) return;
			foreach(HostHardwareElementInfo info in i_Elements)
			{
				// The status is passed as its key string, not as a full status object.
				io_Sensors.Add(new HardwareSensor(i_Type, info.name, info.status.key));
			}
		}

		/// <summary>
		/// This returns the array built in the constructor itself, so changes a caller makes to its
		/// elements are seen by later callers.
		/// </summary>
		public IHostVmfsMountInfo[] GetVmfsMountInfo() {			
			return m_HostVmfsMountInfo;
		}

		public string Uuid
		{
			get { return m_Uuid;}
		}

		#endregion

		/// <summary>
		/// Immutable triple of disk device name, datastore (volume) name and volume uuid for one
		/// VMFS extent.
		/// </summary>
		protected class HostVmfsMountInfo : IHostVmfsMountInfo {
			
			protected string m_DeviceName = null;
			protected string m_DatastoreName = null;
			protected string m_Uuid = null;

			public HostVmfsMountInfo(string i_DeviceName, string i_DatastoreName, string i_Uuid) {
				m_DeviceName = i_DeviceName;
				m_DatastoreName = i_DatastoreName;
				m_Uuid = i_Uuid;
			}

			public string DeviceName
			{
				get { return m_DeviceName; }
			}

			public string DatastoreName
			{
				get { return m_DatastoreName; }
			}

			public string Uuid
			{
				get { return m_Uuid; }
			}
		}
	}
}
