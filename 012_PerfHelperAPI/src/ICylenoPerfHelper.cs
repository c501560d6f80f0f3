/*
 * Declares the COM contract of the performance helper and the enums it exchanges. Init takes
 * server credentials and limits; PopulateInfrastructure, Populate and PopulateHistorical take time
 * ranges and host lists; Id, Name, Element, Info, Values, Instances and TimeStamps return
 * per-entity data keyed by an entity index string or position. CreateEventWithTaskEnum yields
 * events over a time range. Each enum adds alias names that share the values of its primary
 * members, so either spelling passes the same number across COM.
 */
using System;
using System.Runtime.InteropServices;


namespace PerfHelperAPI
{
    [ComVisible(true)]
    public enum PowerState
    {
        /// <summary>
        /// Off, On, Suspended and Unknown take the implicit values 0–3. Every alias maps onto one
        /// of them, so notSupported cannot be told apart from Unknown once stored. Enum.ToString
        /// may return any of the names for a shared value.
        /// </summary>
        Off, On, Suspended, Unknown,
        // names used by 013
        PoweredOff = Off, PoweredOn = On, poweredOn = On, unknown = Unknown, notSupported = Unknown
    }

    [ComVisible(true)]
    public enum CounterId
    {
        /// <summary>
        /// cidUnknown is -1, below every other counter. Values are explicit and non-contiguous: a
        /// member added without a value after cidCPUUsageMax would silently get 4.
        /// </summary>
        cidUnknown = -1,

        // CPU
        cidCPUUsage = 1,
        cidCPUUsageMHz = 5,
        cidCPUSystem = 9,
        cidCPUWait = 10,
        cidCPUReady = 11,
        cidCPUUsed = 14,
        /// <summary>
        /// Declared out of numeric order, with 3 placed between 14 and 15, so numeric ranges cannot
        /// be read from declaration order.
        /// </summary>
        cidCPUUsageMax = 3,
        cidCPUCostop = 15,
        cidCPUDemand = 16,
        cidCPUIdle = 17,
        cidCPUReservedCapacity = 18,

        // DISK
        cidDiskUsage = 131073,
        cidDiskReadRate = 131078,
        cidDiskWriteRate = 131079,
        cidDiskReadRequests = 131076,
        cidDiskWriteRequests = 131077,
        cidDiskBusResets = 131080,
        cidDiskCommandsAborted = 131081,
        cidDiskReadLatency = 131082,
        cidDiskWriteLatency = 131083,
        cidDiskCommandsIssued = 131084,

        // NETWORK
        cidNetUsage = 196609,
        cidNetPacketsReceived = 196612,
        cidNetPacketsTransmitted = 196613,
        cidNetDataReceiveRate = 196614,
        cidNetDataTransmitRate = 196615,

        // MEMORY
        cidMemConsumed = 65611,
        cidMemUsage = 65537,
        cidMemActive = 65545,
        cidMemShared = 65549,
        cidMemBaloon = 65582,
        cidMemOverhead = 65586,
        cidMemSwapped = 65591,
        cidMemSwapUsed = 65561,
        cidMemGranted = 65612,
        cidMemLatency = 65613,
        cidMemSwapTarget = 65614,
        cidMemCompressed = 65615,

        // Heartbeat
        cidSysHeartbeat = 150,

        // names used by 013 (PerfMonitor, Service, EsxEmulator) for the same counters
        CpuUsagePercent = cidCPUUsage, CpuUsage = cidCPUUsage, cpuUsageAve = cidCPUUsage, CpuUsageMhz = cidCPUUsageMHz,
        /// <summary>
        /// Aliases refer to the cid members instead of repeating numbers, so changing a cid value
        /// moves all its aliases with it. For example, CpuReady, CpuReadyMillis and cpuReadyAve all
        /// equal cidCPUReady, 11.
        /// </summary>
        CpuSystemMillis = cidCPUSystem, CpuWaitMillis = cidCPUWait, WaitSum = cidCPUWait, CpuUsedMillis = cidCPUUsed,
        CpuReadyMillis = cidCPUReady, CpuReady = cidCPUReady, cpuReadyAve = cidCPUReady, CpuUsageMax = cidCPUUsageMax,
        CostopSum = cidCPUCostop, cpuCostopAve = cidCPUCostop, cpuDemandAve = cidCPUDemand, cpuIdleAve = cidCPUIdle,
        cpuReservedCapacityAve = cidCPUReservedCapacity,
        DiskUsagePercent = cidDiskUsage, DiskUsage = cidDiskUsage, DiskReadBytes = cidDiskReadRate, DiskRead = cidDiskReadRate,
        DiskWriteBytes = cidDiskWriteRate, DiskWrite = cidDiskWriteRate, DiskReadOperations = cidDiskReadRequests,
        DiskReadIops = cidDiskReadRequests, DiskWriteOperations = cidDiskWriteRequests, DiskWriteIops = cidDiskWriteRequests,
        DiskBusResetsNumber = cidDiskBusResets, DiskCommandsAbortedNumber = cidDiskCommandsAborted,
        DiskTotalReadLatency = cidDiskReadLatency, DiskTotalWriteLatency = cidDiskWriteLatency, DiskCommands = cidDiskCommandsIssued,
        NetUsageBps = cidNetUsage, NetUsage = cidNetUsage, NetReceivedPackets = cidNetPacketsReceived, NetPackRx = cidNetPacketsReceived,
        NetTransmittedPackets = cidNetPacketsTransmitted, NetPackTx = cidNetPacketsTransmitted,
        NetReceivedBytes = cidNetDataReceiveRate, NetRx = cidNetDataReceiveRate,
        NetTransmittedBytes = cidNetDataTransmitRate, NetTx = cidNetDataTransmitRate,
        MemConsumedBytes = cidMemConsumed, MemoryConsumed = cidMemConsumed, MemUsagePercent = cidMemUsage, MemActiveBytes = cidMemActive,
        MemSharedBytes = cidMemShared, MemoryShared = cidMemShared, MemBalloonedBytes = cidMemBaloon,
        MemOverheadBytes = cidMemOverhead, MemoryOverhead = cidMemOverhead, MemSwappedBytes = cidMemSwapped, MemorySwapped = cidMemSwapped,
        MemSwapUsedBytes = cidMemSwapUsed, MemoryGranted = cidMemGranted, MemoryLatency = cidMemLatency,
        MemorySwapTarget = cidMemSwapTarget, MemoryCompressed = cidMemCompressed,
        SysHeartbeat = cidSysHeartbeat, Heartbeat = cidSysHeartbeat
    };

    [ComVisible(true)]
    public enum GroupId
    {
        gidCPU = 0,
        gidDisk = 131,
        gidNet = 196,
        /// <summary>
        /// 4 * 16 + 1 evaluates to 65, so gidMem is 65, gidSwap 66 and gidSystem 67.
        /// </summary>
        gidMem = (int)0x04 * 16 + 1,
        gidSwap = (int)0x04 * 16 + 2,
        gidSystem = (int)0x04 * 16 + 3,
        // names used by 013: Service (heartbeat counts as idVmDatastore) and EsxEmulator
        idCpu = gidCPU, idDisk = gidDisk, idNet = gidNet, idMem = gidMem, idMemBalloon = gidSwap, idVmDatastore = gidSystem,
        /// <summary>
        /// Both alias sets reuse the gid values. idMemBalloon and Mem2 equal gidSwap (66), and
        /// idVmDatastore and Sys equal gidSystem (67).
        /// </summary>
        Cpu = gidCPU, Disk = gidDisk, Net = gidNet, Mem = gidMem, Mem2 = gidSwap, Sys = gidSystem
    }


    /// <summary>
    /// COM identifies this interface by its Guid and late-bound callers find members by DispId, so
    /// both must stay unchanged for existing clients.
    /// </summary>
    [Guid("128e0e89-11f5-4944-afc3-81012b8e6faa")]
    public interface ICylenoPerfHelper
    {
        /// <summary>
        /// Takes the server address and credentials, an allowed time difference in seconds, a cap
        /// on entities per performance query, and the i_DisableMTPerfLoad flag.
        /// </summary>
        [DispId(1)]
        void Init(String host, String user, String pass, int i_AllowedTimeDiffInSec, int i_MaxEntitiesInPerfQuery, bool i_DisableMTPerfLoad);
        [DispId(2)]
        void Disconnect();
        [DispId(3)]
        bool IsVc();
        [DispId(4)]
        DateTime ServerTime();
        [DispId(5)]
        String[] GetTicket(String moref); // retuns array! even this one..
        /// <summary>
        /// gets the current API Version
        /// </summary>
        [DispId(6)]
        String ApiVersion { get; }
        /// <summary>
        /// checks if the connection to the Server is lost
        /// and tries to restore it when it is lost
        /// </summary>
        /// <returns>true if the connection is currently restored, the connection was never lost or the new connection is established</returns>
        [DispId(7)]
        bool RestoreConnectionIfNecessary();
        /// <summary>
        /// gets the current ProductLineID
        /// can be virtualCenter, embeddedEsx, esx
        /// </summary>
        [DispId(8)]
        String ProductLineID { get; }

        [DispId(100)]
        void PopulateInfrastructure();
        /// <summary>
        /// Populate and PopulateHistorical both take local start and end times plus a host list and
        /// return string arrays; the historical variant adds an interval.
        /// </summary>
        [DispId(104)]
        String[] Populate(DateTime i_StartDateLocal, DateTime i_EndDateLocal, String[] i_Hosts);
        [DispId(105)]
        String[] PopulateHistorical(DateTime i_StartDateLocal, DateTime i_EndDateLocal, String[] i_Hosts, int i_Interval);

        [DispId(201)]
        String Id(String i_EntityIndex);
        [DispId(202)]
        String Name(String i_EntityIndex);
        [DispId(203)]
        bool isHost(String i_EntityIndex);
        /// <summary>
        /// Element is overloaded. This form returns entity fields through out parameters, while the
        /// next returns an ICylenoEntity; separate DispIds 204 and 205 let late-bound clients reach
        /// each form.
        /// </summary>
        [DispId(204)]
        bool Element(int idx, out String type, out String id, out String name, out String parentId, out int index, out PowerState ps, out String connState);
        [DispId(205)]
        bool Element(int idx, out ICylenoEntity o_Entity);
        [DispId(206)]
        String[] Info(String i_EntityId, String type);
        /// <summary>
        /// Values pairs a CounterId with an instance name, while Instances takes a GroupId even
        /// though its parameter is named counter.
        /// </summary>
        [DispId(207)]
        long[] Values(String i_EntityIndex, CounterId counter, String instance);
        [DispId(208)]
        String[] Instances(String i_EntityIndex, GroupId counter);
        [DispId(209)]
        DateTime[] TimeStamps(String i_EntityIndex);

        /// <summary>
        /// Returns an ICylenoEventEnum over a local time range, narrowed by category and type
        /// filter arrays.
        /// </summary>
        [DispId(301)]
        ICylenoEventEnum CreateEventWithTaskEnum(DateTime i_StartDateLocal, DateTime i_EndDateLocal, string[] i_CategoryFilter, string[] i_TypeFilter);
    }
}
