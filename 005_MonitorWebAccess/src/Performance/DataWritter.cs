/*
 * Exports one performance counter for the devices of a set of report nodes to a
 * semicolon-separated text file. The constructor loads each node's devices for the given subsystem
 * and counter. Write then stores the period, step and time zone, opens the file and runs
 * writeImpl, which writes a header and one block per node, inside a transaction that is rolled
 * back at the end when transactions are enabled. Each node's devices are read through the data
 * cache, either together or one at a time, and each valid sample becomes a row in local time, with
 * empty-value rows filling steps where no sample falls. Progress is reported as the share of
 * devices processed across all nodes, while the _old methods read a device's own perf tables and
 * average samples into step-long groups.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MonitorWebAccess;
using System.IO;
using CylenoPerfDataRetriever;
using MonitorWebAccess.db;
using System.Globalization;
using System.Threading;

namespace MonitorWebAccess.Performance
{

	class DataWritter
	{

		          protected Database m_Database;
		          protected DateTime m_StartDateUtc;
		          protected DateTime m_EndDateUtc;
		          /// <summary>
		          /// Output step: spacing of filler rows and, in the _old path, the width of an
		          /// averaging group.
		          /// </summary>
		          protected TimeSpan m_TimeSpan;
		          /// <summary>
		          /// Half of m_TimeSpan, set in Write; after a real sample, filler rows are held
		          /// back until half a step past it.
		          /// </summary>
		          protected TimeSpan m_HalfTimeSpan;
		          protected TimeZone m_TimeZone;
		          /// <summary>
		          /// Counter used as a bit mask in the time-range filter, to select sample values
		          /// and to label rows.
		          /// </summary>
		          protected long m_Counter;
		          protected IList<Host> m_Hosts;
		          protected Device.Subsystems m_Subsystem;
		          protected IList<PerfDataScheme.Types> m_PerfDataTypes; 
		          protected ReportWritter.ProgressReporter m_ProgressReporter;
		          protected ReportWritter.IValueProcessor m_ValueProcessor;
		          protected IList<ReportWritter.NodeReportInfo> m_NodeList;
		          protected string m_DatabaseHost;
		          protected string m_DatabaseName;
		          /// <summary>
		          /// Defaults to true, so writeImpl opens a transaction unless UseTransaction is
		          /// set to false before Write.
		          /// </summary>
		          protected bool m_UseTransaction = true;
		          /// <summary>
		          /// Supplies the enumerators that writeCountersValue reads samples from.
		          /// </summary>
		          protected ComPerfDataEnumCache m_DataCache;
		          /// <summary>
		          /// Totals used by handleDeviceProcessingCompleted; initProgressReporting resets
		          /// them at the start of each write.
		          /// </summary>
		          protected long m_DeviceCountToProcess;
		          protected long m_DeviceCountProcessed;

		/// <summary>
		/// Builds one output row: each appended field is followed by ';', including the last, and a
		/// null field stays empty, so the header reads Top;Level 1;Date;DeviceName;Value;.
		/// </summary>
		protected class CsvLine
		{
			protected StringBuilder sb = new StringBuilder();

			public void Append(object i_Obj)
			{
				if (i_Obj != null)
				{
					sb.Append(i_Obj.ToString());
				}
				sb.Append(';');
			}

			public override string ToString()
			{
				return sb.ToString();
			}
		}

		/// <summary>
		/// Time range that one perf table type holds for a device and counter within the requested
		/// window; a null MinTimeUtc or MaxTimeUtc makes makeSourcePerfDataList skip the type.
		/// </summary>
		protected class DevicePerfTableData
		{
			        public readonly PerfDataScheme.Types Type;
			        public readonly Nullable<DateTime> MinTimeUtc;
			        public readonly Nullable<DateTime> MaxTimeUtc;
			        public readonly Device Device;
			        public readonly long Counter;

			public DevicePerfTableData(PerfDataScheme.Types i_Type, Device i_Device, long i_Counter, DateTime i_StartDateUtc, DateTime i_EndDateUtc)
			{
				this.Device = i_Device;
				Type = i_Type;
				Counter = i_Counter;
				// Rows match when they carry at least one bit of the counter and fall inside the
				// given time window.
				ISqlFilter f = new AndFilter(
					new BitTestFilter(PerfDataScheme.fn_paramsMask, i_Counter, BitTestFilter.Method.HaveOneOfBits)
					, PerfDataTable.CreateTimeFilter(i_StartDateUtc, i_EndDateUtc)
					);
				MinTimeUtc = i_Device.GetMinPerfTimeUtc(i_Type, f);
				MaxTimeUtc = i_Device.GetMaxPerfTimeUtc(i_Type, f);
			}

			/// <summary>
			/// Opens an enumerator over the range found in the constructor, for the same type and
			/// counter.
			/// </summary>
			public void OpenPerfDataEnum(out ObjectEnum<PerfData> o_PerfData)
			{
				this.Device.OpenPerfDataEnum(Type, MinTimeUtc, MaxTimeUtc, Counter, out o_PerfData);
			}
		}

		/// <summary>
		/// Devices are loaded for every node here, before any write, because initProgressReporting
		/// later sums the node.Devices counts and writeNode reads them.
		/// </summary>
		internal DataWritter(
			Database i_Database,
			ReportWritter.ProgressReporter i_ProgressReporter,
			Device.Subsystems i_Subsystem,
			long i_Counter,
			ReportWritter.IValueProcessor i_ValueProcessor,
            IList<ReportWritter.NodeReportInfo> i_NodeList,
			string i_DatabaseHost,
            string i_DatabaseName,
            ComPerfDataEnumCache i_DataCache
		)
		{
			m_Database = i_Database;
			m_DatabaseHost = i_DatabaseHost;
			m_DatabaseName = i_DatabaseName;
			m_ProgressReporter = i_ProgressReporter;
			m_Subsystem = i_Subsystem;
			m_Counter = i_Counter;
			m_ValueProcessor = i_ValueProcessor;
			m_NodeList = i_NodeList;
			m_DataCache = i_DataCache;
			foreach (var node in m_NodeList)
			{
				node.LoadDevices(m_Database, m_Subsystem, m_Counter);				
			}
			initPerfDataTypes();
		}

		/// <summary>
		/// Resets progress and counts devices across all nodes; writeImpl calls it before the first
		/// node so percentages are based on the full device total.
		/// </summary>
		protected void initProgressReporting()
		{
			m_DeviceCountProcessed=0;
			m_DeviceCountToProcess=0;
			foreach (var n in m_NodeList)
			{
				m_DeviceCountToProcess += n.Devices.Count; 
			}
		}

		/// <summary>
		/// Adds the finished devices and reports the running percentage, e.g. after 3 of 12 devices
		/// it reports 25. Through writeNode it runs only for non-empty device lists, so the total
		/// is above zero then.
		/// </summary>
		protected void handleDeviceProcessingCompleted(int i_DevicesCount)
		{
			m_DeviceCountProcessed += i_DevicesCount;
			m_ProgressReporter.StepProgress( (float)m_DeviceCountProcessed/m_DeviceCountToProcess * 100);
		}

		/// <summary>
		/// Throws ArgumentException for an empty file name or a missing time zone. Period, step and
		/// zone go into fields before writeImpl runs, since every helper reads them from there; the
		/// file is created or overwritten and is closed even if writing throws.
		/// </summary>
		public void Write(string i_Filename, DateTime i_StartDateUtc, DateTime i_EndDateUtc, TimeSpan i_TimeSpan, TimeZone i_TimeZone)
		{
			if (string.IsNullOrEmpty(i_Filename) || i_TimeZone == null)
			{
				throw new ArgumentException();
			}
			m_StartDateUtc = i_StartDateUtc;
			m_EndDateUtc = i_EndDateUtc;
			m_TimeSpan = i_TimeSpan;
			// Integer tick division, so a 5-minute step gives 2.5 minutes and an odd tick count
			// drops the remainder.
			m_HalfTimeSpan = new TimeSpan(m_TimeSpan.Ticks / 2);
			m_TimeZone = i_TimeZone;
			using (TextWriter writer = new StreamWriter(i_Filename))
			{
				writeImpl(writer);
			}
		}

		/// <summary>
		/// Write-only switch; it takes effect at the next Write.
		/// </summary>
		public bool UseTransaction
		{
			set
			{
				m_UseTransaction = value;
			}
		}

		              /// <summary>
		              /// Writes the header, then each node in list order. When m_UseTransaction is
		              /// set, a transaction is opened first and is rolled back, never committed, in
		              /// the finally block whether or not writing succeeded; the thread culture
		              /// captured on entry is restored there too.
		              /// </summary>
		              protected void writeImpl(TextWriter i_File)
		              {
		                  Transaction t = null;
		                  if (m_UseTransaction)
		                  {
		                      t = m_Database.BeginTransaction();
		                  }
		                  CultureInfo oldCulture = Thread.CurrentThread.CurrentCulture;
		                  CultureInfo ci = new CultureInfo("en-US");
		                  try
		                  {
		                      // Must precede writeNode so the device total is known before the
		                      // first progress step.
		                      initProgressReporting();
		                      writeLine(i_File, makeHeader());
		                      foreach (var n in m_NodeList)
		                      {
		                          writeNode(i_File, n);
		                      }
		                  }
		                  finally
		                  {
		                      if (t != null)
		                      {
		                          t.Rollback();
		                      }
		                      Thread.CurrentThread.CurrentCulture = oldCulture;
		                  }
		              }

		/// <summary>
		/// Picks which perf table types cover the period for a device, searching m_PerfDataTypes in
		/// order and pulling the window's end back to the earliest time already covered. Example
		/// with start 00:00, end 12:00, step 5 min: High holds 08:00–12:00 and 07:55 is after
		/// start, so Medium is searched up to 08:00 and holds 02:00–07:58; Low, searched up to
		/// 02:00, holds 00:00–01:59, and 23:55 is before start, so the search stops.
		/// </summary>
		protected IList<DevicePerfTableData> makeSourcePerfDataList(Device i_Device, long i_Counter)
		{
			IList<DevicePerfTableData> res = new List<DevicePerfTableData>();
			IList<DevicePerfTableData> reverseList = new List<DevicePerfTableData>();
			DateTime endTime = this.m_EndDateUtc;
			DevicePerfTableData v;
			foreach (PerfDataScheme.Types t in m_PerfDataTypes)
			{
			    v = new DevicePerfTableData(t, i_Device, i_Counter, m_StartDateUtc, endTime);
				if (v.MinTimeUtc != null &&
					v.MaxTimeUtc != null)
				{
					reverseList.Add(v);
					if (v.MinTimeUtc - m_TimeSpan <= m_StartDateUtc)
					{
						break;
					}
					endTime = v.MinTimeUtc.Value;
				}
			}
			// Reverses the search order so the earliest range comes first, e.g. Low, Medium, High
			// in the example above.
			for (int i = reverseList.Count - 1; i >= 0; --i)
			{
				res.Add(reverseList[i]);
			}
			return res;
		}

		/// <summary>
		/// Writes empty-value rows at i_StartUtc plus one, two and more steps, strictly before
		/// i_EndUtc, converted to local time; e.g. start 10:00, end 10:20 and step 5 min give
		/// 10:05, 10:10 and 10:15, and an end at or before start plus one step gives no rows.
		/// </summary>
		protected void appendNulValuePeriod(TextWriter i_File, DateTime i_StartUtc, DateTime i_EndUtc, string i_Top, string i_Level1,
            string i_SubsystemName, string i_DeviceName,
            long i_Counter)
		{
			DateTime date = i_StartUtc+m_TimeSpan;
			while (date < i_EndUtc)
			{
				appendLine(i_File, i_Top, i_Level1, m_TimeZone.ToLocalTime(date), i_SubsystemName, i_DeviceName, counter2String(i_Counter), null);
				date += m_TimeSpan;
			}
		}

		/// <summary>
		/// Same filler rows as appendNulValuePeriod, with the subsystem and name taken from the
		/// device.
		/// </summary>
		protected void appendNulValuePeriod_old(TextWriter i_File, DateTime i_StartUtc, DateTime i_EndUtc, string i_Top, string i_Level1, Device i_Device, long i_Counter)
		{
			DateTime date = i_StartUtc+m_TimeSpan;
			while (date < i_EndUtc)
			{
				appendLine(i_File, i_Top, i_Level1, m_TimeZone.ToLocalTime(date), i_Device.Subsystem.ToString(), i_Device.Name, counter2String(i_Counter), null);
				date += m_TimeSpan;
			}
		}



		              /// <summary>
		              /// Reads the counter for a group of devices through one cache enumerator,
		              /// passing the device IDs in list order, and writes its samples. Progress
		              /// advances by the group's size in the finally block, also when reading
		              /// throws.
		              /// </summary>
		              protected void writeCountersValue(TextWriter i_File, IList<Device> i_Devices, 
                          string i_DeviceName, CalculatorTypes i_DevCalcType,
                          string i_TopName, string i_Level1Name)
		              {
			              try
			              {
					          List<long> oids = new List<long>(i_Devices.Count);
					          foreach (var device in i_Devices)
					          {
						          oids.Add(device.ID);
					          }
					          IPerfDataEnum e = m_DataCache.OpenEnum(m_Counter, oids.ToArray(), i_DevCalcType);
					          {
                                  // An empty device list leaves the subsystem empty instead of
                                  // indexing the first device.
                                  string subsystem="";
                                  if (i_Devices.Count > 0)
                                  {
                                      subsystem = i_Devices[0].Subsystem.ToString();
                                  }
						          writeCountersValueImpl(e, m_Counter, i_File,
                                    subsystem, i_DeviceName,
                                    i_TopName, i_Level1Name);
						          e.Close();
					          }
			              }
			              finally
			              {
				              handleDeviceProcessingCompleted(i_Devices.Count);
			              }
		              }

		              /// <summary>
		              /// Writes each valid sample as a row and fills gaps with empty rows. minTime
		              /// starts half a step past the period start and moves to half a step past
		              /// each valid sample, so fillers sit at least one and a half steps after a
		              /// sample. Example with step 10 min and samples at 10:00 and 10:40: fillers
		              /// at 10:15, 10:25 and 10:35, then the 10:40 row. Invalid samples are skipped
		              /// without moving minTime, and a final fill runs up to m_EndDateUtc.
		              /// </summary>
		              protected void writeCountersValueImpl(IPerfDataEnum i_PerfEnum, long i_Counter, 
                          TextWriter i_File, 
                          string i_SubsystemName, string i_DeviceName,
                          string i_TopName, string i_Level1Name
                          )
		              {
			              DateTime minTime = m_StartDateUtc + m_HalfTimeSpan;
			              while (i_PerfEnum.MoveNext())
			              {
				              if (i_PerfEnum.IsCurrentValid)
				              {
					              appendNulValuePeriod(i_File, minTime, i_PerfEnum.CurrentTimeUtc, i_TopName, i_Level1Name, i_SubsystemName, i_DeviceName, i_Counter);
                                  appendLine(i_File, i_TopName, i_Level1Name, m_TimeZone.ToLocalTime(i_PerfEnum.CurrentTimeUtc), i_SubsystemName, 
                                      i_DeviceName, counter2String(i_Counter), preprocessValue(i_PerfEnum.CurrentValue));
					              minTime = i_PerfEnum.CurrentTimeUtc + m_HalfTimeSpan;
				              }
			              }
			              appendNulValuePeriod(i_File, minTime, m_EndDateUtc, i_TopName, i_Level1Name, i_SubsystemName, i_DeviceName, i_Counter);
		              }

		/// <summary>
		/// Reads one device from its own perf tables instead of the cache: for each source range it
		/// writes filler rows up to the range's start, sets the gap limit to three times the
		/// device's average step for that type and counter, and writes averaged values; fillers
		/// then run from the last range's end to the period end. An empty range list writes
		/// nothing, and progress advances by one device in every case.
		/// </summary>
		protected void writeCountersValue_old(TextWriter i_File, Device i_Device, string i_TopName, string i_Level1Name)
		{
			try
			{
				IList<DevicePerfTableData> sourceDataList = makeSourcePerfDataList(i_Device, m_Counter);
				if (sourceDataList.Count == 0)
				{
					return;
				}
				Nullable<DateTime> minWroteTimeUtc=null;
				ObjectEnum<PerfData> e;
				DateTime minTime = m_StartDateUtc;
				foreach (DevicePerfTableData d in sourceDataList)
				{
					appendNulValuePeriod_old(i_File, minTime, d.MinTimeUtc.Value, i_TopName, i_Level1Name, i_Device, m_Counter);
					TimeSpan maxDataUnavailabity = new TimeSpan(i_Device.GetAverageStep(d.Type, m_Counter).Ticks*3); 
					d.OpenPerfDataEnum(out e);
					writeCountersValueImpl_old(e, m_Counter, i_File, i_Device, i_TopName, i_Level1Name, out minWroteTimeUtc, maxDataUnavailabity );
					minTime=d.MinTimeUtc.Value;
				}
				appendNulValuePeriod_old(i_File, sourceDataList[sourceDataList.Count-1].MaxTimeUtc.Value, m_EndDateUtc, i_TopName, i_Level1Name, i_Device, m_Counter);
			}
			finally
			{
				handleDeviceProcessingCompleted(1);
			}
		}

		/// <summary>
		/// Averages samples into groups: a sample joins the current group while it falls less than
		/// one step after the group's first time, and each finished group is written at the
		/// midpoint of its first and last sample times. Negative values count as zero and the
		/// average uses integer division. Example with step 10 min: samples 10:00 (4), 10:03 (7)
		/// and 10:12 (5) give a row of 5 at 10:01:30, then 10:12 starts a new group.
		/// </summary>
		protected void writeCountersValueImpl_old(ObjectEnum<PerfData> i_PerfEnum, long i_Counter, 
			TextWriter i_File, Device i_Device, string i_TopName, string i_Level1Name, out Nullable<DateTime> o_MinWroteTimeUtc, 
			TimeSpan i_MaxDataUnavailabity)
		{

			Nullable<long> sumValue = null;
			Nullable<DateTime> minTime = null;
			Nullable<DateTime> maxTime = null;
			int count = 0;
			// Ends as the first sample's time, or null when the enumerator yields nothing.
			o_MinWroteTimeUtc = null;
			foreach (PerfData data in i_PerfEnum)
			{
				long value = data.GetValue(i_Counter);
				if (value < 0 )
				{
					value = 0;
				}
				
				if (sumValue == null)
				{
					o_MinWroteTimeUtc = data.TimeUtc;
                    minTime = data.TimeUtc;
					maxTime = data.TimeUtc;
					sumValue = value;
					count = 1;
				}
				else
				{
					bool noDataGapWrote = false;
					// A zero limit turns gap detection off. Otherwise, while the sample lies more
					// than the limit after maxTime, an empty row is written and maxTime advances
					// by the limit with minTime following it; once any such row is written, the
					// current average is written and the sample starts a new group.
					if (i_MaxDataUnavailabity.Ticks > 0)
					{
						while (data.TimeUtc - maxTime > i_MaxDataUnavailabity)
						{
							appendLine(i_File, i_TopName,  i_Level1Name, 
								m_TimeZone.ToLocalTime(getAverageTime(minTime, maxTime)),
								i_Device.Subsystem.ToString(), i_Device.Name, counter2String(i_Counter), null);
                            maxTime = maxTime + i_MaxDataUnavailabity;
                            minTime = maxTime;
							noDataGapWrote = true;
						}
					}
					if (!noDataGapWrote && data.TimeUtc < minTime + m_TimeSpan)
					{
						sumValue += value;
						count++;
						maxTime = new DateTime(data.TimeUtc.Ticks); 
					}
					else
					{
						appendLine(i_File, i_TopName, i_Level1Name,
							m_TimeZone.ToLocalTime(getAverageTime(minTime, maxTime)),
							i_Device.Subsystem.ToString(), i_Device.Name, counter2String(i_Counter), preprocessValue(sumValue/count)
							);
						sumValue = value;
                        minTime = data.TimeUtc;
                        maxTime = data.TimeUtc;
						count = 1;
					}
				}
			}
			// Writes the last open group; with no samples nothing is written.
			if (sumValue != null)
			{
				appendLine(i_File, i_TopName, i_Level1Name, m_TimeZone.ToLocalTime(getAverageTime(minTime, maxTime)),
					i_Device.Subsystem.ToString(), i_Device.Name, counter2String(i_Counter), preprocessValue(sumValue/count));
			}
		}

		/// <summary>
		/// Passes the value through unchanged when no processor was given.
		/// </summary>
		protected object preprocessValue(object i_Value)
		{
			if (m_ValueProcessor == null)
			{
				return i_Value;
			}
			return m_ValueProcessor.Process(i_Value);
		}

		/// <summary>
		/// Writes five fields in header order: top, level 1, local time, device name and value.
		/// </summary>
		protected void appendLine(TextWriter i_File, object i_Top, object i_Level1, object i_Time, object i_Subsystem, object i_DeviceName, object i_CounterName, object i_Value)
		{
			CsvLine line = new CsvLine();
			line.Append(i_Top);
			line.Append(i_Level1);
			line.Append(i_Time);
			line.Append(i_DeviceName);
			line.Append(i_Value);
			writeLine(i_File, line);
		}

		/// <summary>
		/// Midpoint in ticks, marked UTC so TimeZone.ToLocalTime converts it; both arguments must
		/// have values, e.g. 10:00 and 10:03 give 10:01:30.
		/// </summary>
		protected DateTime getAverageTime(Nullable<DateTime> i_First, Nullable<DateTime> i_Last)
		{
			DateTime res;
			res = new DateTime(i_First.Value.Ticks + (i_Last.Value.Ticks - i_First.Value.Ticks) / 2, DateTimeKind.Utc);
			return res;
		}

		/// <summary>
		/// A node reports either all its devices as one series with an empty device name, read
		/// through a single enumerator, or, with ReportSeparateDevices set, one series per device
		/// under that device's name; in the combined case a null or empty list writes nothing.
		/// </summary>
		protected void writeNode(TextWriter i_File, ReportWritter.NodeReportInfo i_Node)
		{
			if (! i_Node.ReportSeparateDevices)
			{
			    IList<Device> devices = i_Node.Devices;
				if (devices != null && devices.Count>0)
				{
					writeCountersValue(i_File, devices, "", CalculatorTypes.Clt_NoCalculate, i_Node.TopParent.Name, i_Node.Node.Name);
				}
			}
			else
			{
				IList<Device> devices = i_Node.Devices;
				foreach (var dev in devices)
				{
					List<Device> singleDevice = new List<Device>(1);
				    singleDevice.Add(dev);
					writeCountersValue(i_File, singleDevice, dev.Name, CalculatorTypes.Clt_NoCalculate, i_Node.TopParent.Name, i_Node.Node.Name);
				}
			}
		}



		              /// <summary>
		              /// Column names must stay in the order in which appendLine writes fields.
		              /// </summary>
		              protected CsvLine makeHeader()
		              {
			              CsvLine res = new CsvLine();
                          res.Append("Top");		              
                          res.Append("Level 1");
			              res.Append("Date");
			              res.Append("DeviceName");
			              res.Append("Value");
			              return res;
		              }

		protected void writeLine(TextWriter i_File, CsvLine i_Line)
		{
			i_File.WriteLine(i_Line.ToString());
		}


		/// <summary>
		/// Fixes the search order used by makeSourcePerfDataList: High first, then Medium, then
		/// Low.
		/// </summary>
		protected void initPerfDataTypes()
		{
			m_PerfDataTypes = new List<PerfDataScheme.Types>(3);
			m_PerfDataTypes.Add(PerfDataScheme.Types.High);
			m_PerfDataTypes.Add(PerfDataScheme.Types.Medium);
			m_PerfDataTypes.Add(PerfDataScheme.Types.Low);
		}



		              /// <summary>
		              /// Maps each listed counter constant to a fixed label; any other value gives
		              /// unknown.
		              /// </summary>
		              protected string counter2String(long i_Counter)
		              {
			              switch (i_Counter)
			              {
				              case CalculatorParameters.cnt_CpuSystemPct:{
					              return "cnt_CpuSystem";
				              }
				              case CalculatorParameters.cnt_CpuUsagePct:{
					              return "cnt_CpuUsed";
				              }
				              case CalculatorParameters.cnt_CpuTotalWaitPct:{
					              return "cnt_CpuWait";
				              }
				              case CalculatorParameters.cnt_CpuTotalReadyPct:{
					              return "cnt_CpuReady";
				              }
				              case CalculatorParameters.cnt_CpuUsageMhz:{
					              return "cnt_CpuUsage";
				              }
				              case CalculatorParameters.cnt_CpuUsedMhz:{
					              return "cnt_CpuUsageMHz";
				              }
				              case CalculatorParameters.cnt_AvgTotalReadyPct:{
					              return "cnt_AvgCpuReady";
				              }
				              case CalculatorParameters.cnt_MemConsumedKb:{
					              return "cnt_MemConsumed";
				              }
				              case CalculatorParameters.cnt_MemBalloonKb:{
					              return "cnt_MemBalloon";
				              }
				              case CalculatorParameters.cnt_MemSharedKb:{
					              return "cnt_MemShared";
				              }
				              case CalculatorParameters.cnt_MemOverheadKb:{
					              return "cnt_MemOverhead";
				              }
				              case CalculatorParameters.cnt_MemActiveKb:{
					              return "cnt_MemActive";
				              }
				              case CalculatorParameters.cnt_MemUsagePct:{
					              return "cnt_MemUsage";
				              }
				              case CalculatorParameters.cnt_NetReceivedKbps:{
					              return "cnt_NetRx";
				              }
				              case CalculatorParameters.cnt_NetTransmitedKbps:{
					              return "cnt_NetTx";
				              }
				              case CalculatorParameters.cnt_NetReceivedPacketPerSec:{
					              return "cnt_NetPacketsRx";
				              }
				              case CalculatorParameters.cnt_NetTransmitedPacketPerSec:{
					              return "cnt_NetPacketsTx";
				              }
				              case CalculatorParameters.cnt_NetReceivedKBps:{
					              return "cnt_NetRxRate";
				              }
				              case CalculatorParameters.cnt_NetTransmitedKBps:{
					              return "cnt_NetTxRate";
				              }
				              case CalculatorParameters.cnt_NetIOKBps:{
					              return "cnt_NetUsage";
				              }
				              case CalculatorParameters.cnt_DiskReadReqPerSec:{
					              return "cnt_DiskRead";
				              }
				              case CalculatorParameters.cnt_DiskWriteReqPerSec:{
					              return "cnt_DiskWritten";
				              }
				              case CalculatorParameters.cnt_DiskReadRateKBps:{
					              return "cnt_DiskReadRate";
				              }
				              case CalculatorParameters.cnt_DiskWriteRateKBps:{
					              return "cnt_DiskWriteRate";
				              }
				              case CalculatorParameters.cnt_DiskReads:{
					              return "cnt_DiskReadRequests";
				              }
				              case CalculatorParameters.cnt_DiskWrites:{
					              return "cnt_DiskWriteRequests";
				              }
				              case CalculatorParameters.cnt_DiskUsageKBps:{
					              return "cnt_DiskUsage";
				              }
				              case CalculatorParameters.cnt_DiskBusResets:
				              {
					              return "cnt_DiskBusResets";
				              }
				              case CalculatorParameters.cnt_DiskCommandsAborted:
				              {
					              return "cnt_DiskCommandsAborted";
				              }
				              case CalculatorParameters.cnt_DiskReadLatencyUs:
				              {
					              return "cnt_DiskReadLatency";
				              }
				              case CalculatorParameters.cnt_DiskWriteLatencyUs:
				              {
					              return "cnt_DiskWriteLatency";
				              }
				              case CalculatorParameters.cnt_DiskFreeSpaceUsageKBps:
				              {
					              return "cnt_DiskFreeSpace";
				              }
				              case CalculatorParameters.cnt_DiskCommandsIssued:
				              {
					              return "cnt_DiskCommandsIssued";
				              }
				              case CalculatorParameters.cnt_MemSwapped:
				              {
					              return "cnt_Swapped";
				              }
				              case CalculatorParameters.cnt_MemSwapUsed:
				              {
					              return "cnt_SwapUsed";
				              }
				              default:{
					              return "unknown";
				              }
			              }            
		              }
	}
}
