/*
 * Gives the retriever its own names for the PerfData counter constants, each equal to one
 * PerfData.cnt_* value, so a mask built from these names selects the same counters the collector
 * stored.
 */
using MonitorWebAccess;

namespace CylenoPerfDataRetriever
{
	/// <summary>
	/// The retriever's names of the counters, one bit each as the collector stores them in
	/// paramsMask (PerfData.cnt_*).
	/// </summary>
	public static class CalculatorParameters
	{
		/// <summary>
		/// These are const, so the PerfData values are compiled into every assembly that uses them;
		/// after a PerfData value changes, those callers must be rebuilt for their masks to match.
		/// </summary>
		public const long cnt_CpuSystemPct = PerfData.cnt_CpuSystem;
		public const long cnt_CpuUsagePct = PerfData.cnt_CpuUsed;
		public const long cnt_CpuTotalWaitPct = PerfData.cnt_CpuWait;
		public const long cnt_CpuTotalReadyPct = PerfData.cnt_CpuReady;
		/// <summary>
		/// The names cross here: cnt_CpuUsageMhz takes PerfData.cnt_CpuUsage and cnt_CpuUsedMhz
		/// takes PerfData.cnt_CpuUsageMHz, so choose by the PerfData constant, not by the suffix.
		/// </summary>
		public const long cnt_CpuUsageMhz = PerfData.cnt_CpuUsage;
		public const long cnt_CpuUsedMhz = PerfData.cnt_CpuUsageMHz;
		public const long cnt_AvgTotalReadyPct = PerfData.cnt_AvgCpuReady;
		public const long cnt_MemConsumedKb = PerfData.cnt_MemConsumed;
		public const long cnt_MemBalloonKb = PerfData.cnt_MemBalloon;
		public const long cnt_MemSharedKb = PerfData.cnt_MemShared;
		public const long cnt_MemOverheadKb = PerfData.cnt_MemOverhead;
		public const long cnt_MemActiveKb = PerfData.cnt_MemActive;
		public const long cnt_MemUsagePct = PerfData.cnt_MemUsage;
		public const long cnt_NetReceivedKbps = PerfData.cnt_NetRx;
		public const long cnt_NetTransmitedKbps = PerfData.cnt_NetTx;
		public const long cnt_NetReceivedPacketPerSec = PerfData.cnt_NetPacketsRx;
		public const long cnt_NetTransmitedPacketPerSec = PerfData.cnt_NetPacketsTx;
		/// <summary>
		/// The KBps pair takes PerfData's rate counters, while the Kbps pair above takes cnt_NetRx
		/// and cnt_NetTx; the two spellings differ only in the case of the B.
		/// </summary>
		public const long cnt_NetReceivedKBps = PerfData.cnt_NetRxRate;
		public const long cnt_NetTransmitedKBps = PerfData.cnt_NetTxRate;
		public const long cnt_NetIOKBps = PerfData.cnt_NetUsage;
		public const long cnt_DiskReadReqPerSec = PerfData.cnt_DiskRead;
		public const long cnt_DiskWriteReqPerSec = PerfData.cnt_DiskWritten;
		public const long cnt_DiskReadRateKBps = PerfData.cnt_DiskReadRate;
		public const long cnt_DiskWriteRateKBps = PerfData.cnt_DiskWriteRate;
		/// <summary>
		/// The plain names take the request counters, while the ReqPerSec names above take
		/// cnt_DiskRead and cnt_DiskWritten.
		/// </summary>
		public const long cnt_DiskReads = PerfData.cnt_DiskReadRequests;
		public const long cnt_DiskWrites = PerfData.cnt_DiskWriteRequests;
		public const long cnt_DiskUsageKBps = PerfData.cnt_DiskUsage;
		public const long cnt_DiskBusResets = PerfData.cnt_DiskBusResets;
		public const long cnt_DiskCommandsAborted = PerfData.cnt_DiskCommandsAborted;
		public const long cnt_DiskReadLatencyUs = PerfData.cnt_DiskReadLatency;
		public const long cnt_DiskWriteLatencyUs = PerfData.cnt_DiskWriteLatency;
		public const long cnt_DiskFreeSpaceUsageKBps = PerfData.cnt_DiskFreeSpace;
		public const long cnt_DiskCommandsIssued = PerfData.cnt_DiskCommandsIssued;
		/// <summary>
		/// Only these names carry a Mem prefix that the PerfData names lack.
		/// </summary>
		public const long cnt_MemSwapped = PerfData.cnt_Swapped;
		public const long cnt_MemSwapUsed = PerfData.cnt_SwapUsed;
	}
}
