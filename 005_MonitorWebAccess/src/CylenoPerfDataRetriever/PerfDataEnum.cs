using System;
using System.Collections.Generic;
using MonitorWebAccess;
using MonitorWebAccess.db;

namespace CylenoPerfDataRetriever
{
	/// <summary>
	/// How the samples that fall into one time slot make its value.
	/// </summary>
	public enum CalculatorTypes
	{
		/// <summary>The mean of all samples of the slot, whichever device they came from.</summary>
		Clt_NoCalculate,
		/// <summary>The mean over the devices of each device's own mean in the slot.</summary>
		AvgCalculator
	}

	/// <summary>
	/// One counter of a group of devices as a series of time slots of FrequencyInSec seconds from
	/// StartTimeUtc up to EndTimeUtc; a slot without samples is not valid.
	/// </summary>
	public interface IPerfDataEnum
	{
		long Counter { get; set; }
		DateTime StartTimeUtc { get; set; }
		DateTime EndTimeUtc { get; set; }
		int FrequencyInSec { get; set; }
		CalculatorTypes CalculatorType { get; set; }
		string DatabaseHost { get; set; }
		string DatabaseName { get; set; }
		void AddDeviceId(long i_DeviceId);
		void Open();
		bool MoveNext();
		bool IsCurrentValid { get; }
		DateTime CurrentTimeUtc { get; }
		object CurrentValue { get; }
		bool HasHoleAtStart { get; }
		bool HasHoleAtEnd { get; }
		void Close();
	}

	public class PerfDataEnumClass : IPerfDataEnum
	{
		protected List<long> m_DeviceIds = new List<long>();
		protected double?[] m_Values;
		protected int m_Current;

		public long Counter { get; set; }
		public DateTime StartTimeUtc { get; set; }
		public DateTime EndTimeUtc { get; set; }
		public int FrequencyInSec { get; set; }
		public CalculatorTypes CalculatorType { get; set; }
		public string DatabaseHost { get; set; }
		public string DatabaseName { get; set; }

		public void AddDeviceId(long i_DeviceId)
		{
			m_DeviceIds.Add(i_DeviceId);
		}

		/// <summary>
		/// Reads the devices' samples of the counter from the monitor database.
		/// </summary>
		public void Open()
		{
			List<IList<KeyValuePair<DateTime, long>>> samples = new List<IList<KeyValuePair<DateTime, long>>>();
			using (MonitorWebAccess.MonitorWebAccess access = new MonitorWebAccess.MonitorWebAccess(DatabaseHost, DatabaseName))
			{
				foreach (long id in m_DeviceIds)
					samples.Add(ReadValues(ReadDevice(access.Database, id, Counter, StartTimeUtc, EndTimeUtc, step), Counter));
			}
			open(samples);
		}

		protected TimeSpan step
		{
			get { return TimeSpan.FromSeconds(FrequencyInSec); }
		}

		/// <summary>
		/// Averages each device's samples per slot, as DataWritter.writeCountersValueImpl_old did
		/// per group of samples, negative readings counting as zero.
		/// </summary>
		internal void open(IList<IList<KeyValuePair<DateTime, long>>> i_DeviceSamples)
		{
			long ticks = step.Ticks;
			int count = (int)(((EndTimeUtc - StartTimeUtc).Ticks + ticks - 1) / ticks);
			double[] total = new double[count];
			int[] weight = new int[count];
			foreach (IList<KeyValuePair<DateTime, long>> samples in i_DeviceSamples)
			{
				double[] sum = new double[count];
				int[] n = new int[count];
				foreach (KeyValuePair<DateTime, long> sample in samples)
				{
					long slot = (sample.Key - StartTimeUtc).Ticks / ticks;
					if (sample.Key < StartTimeUtc || slot >= count)
						continue;
					sum[slot] += Math.Max(0, sample.Value);
					n[slot]++;
				}
				for (int i = 0; i < count; i++)
				{
					if (n[i] == 0)
						continue;
					bool perDevice = CalculatorType == CalculatorTypes.AvgCalculator;
					total[i] += perDevice ? sum[i] / n[i] : sum[i];
					weight[i] += perDevice ? 1 : n[i];
				}
			}
			m_Values = new double?[count];
			for (int i = 0; i < count; i++)
				m_Values[i] = weight[i] > 0 ? total[i] / weight[i] : (double?)null;
			m_Current = -1;
		}

		public bool MoveNext()
		{
			return ++m_Current < m_Values.Length;
		}

		public bool IsCurrentValid
		{
			get { return m_Values[m_Current].HasValue; }
		}

		/// <summary>
		/// The start of the current slot.
		/// </summary>
		public DateTime CurrentTimeUtc
		{
			get { return new DateTime(StartTimeUtc.Ticks + m_Current * step.Ticks, DateTimeKind.Utc); }
		}

		public object CurrentValue
		{
			get { return m_Values[m_Current]; }
		}

		public bool HasHoleAtStart
		{
			get { return m_Values.Length == 0 || !m_Values[0].HasValue; }
		}

		public bool HasHoleAtEnd
		{
			get { return m_Values.Length == 0 || !m_Values[m_Values.Length - 1].HasValue; }
		}

		public void Close()
		{
			m_Values = null;
		}

		/// <summary>
		/// The samples of one device holding any counter of i_Mask from i_StartUtc up to i_EndUtc,
		/// oldest first: the High table, then Medium for the time before High's first sample, then
		/// Low before that, until a table reaches within one slot of the start; the tables
		/// DataWritter.makeSourcePerfDataList picks.
		/// </summary>
		internal static IList<PerfData> ReadDevice(Database i_Database, long i_DeviceId, long i_Mask, DateTime i_StartUtc, DateTime i_EndUtc, TimeSpan i_Step)
		{
			Device device = i_Database.DeviceTable.GetObject(Schemes.Device.CreatePrimaryKeyValue(i_DeviceId));
			List<PerfData> res = new List<PerfData>();
			DateTime until = i_EndUtc;
			foreach (PerfDataScheme.Types type in new PerfDataScheme.Types[] { PerfDataScheme.Types.High, PerfDataScheme.Types.Medium, PerfDataScheme.Types.Low })
			{
				ObjectEnum<PerfData> rows;
				device.OpenPerfDataEnum(type, i_StartUtc, until, i_Mask, out rows);
				List<PerfData> part = new List<PerfData>();
				foreach (PerfData row in rows)
				{
					if (row.TimeUtc < until)
						part.Add(row);
				}
				res.InsertRange(0, part);
				if (part.Count == 0)
					continue;
				until = part[0].TimeUtc;
				if (until - i_Step <= i_StartUtc)
					break;
			}
			return res;
		}

		internal static IList<KeyValuePair<DateTime, long>> ReadValues(IList<PerfData> i_Rows, long i_Counter)
		{
			List<KeyValuePair<DateTime, long>> res = new List<KeyValuePair<DateTime, long>>(i_Rows.Count);
			foreach (PerfData row in i_Rows)
			{
				long value;
				if (row.TryGetValue(i_Counter, out value))
					res.Add(new KeyValuePair<DateTime, long>(row.TimeUtc, value));
			}
			return res;
		}
	}

	/// <summary>
	/// Reads the samples of a report's devices once for all its counters and hands out one
	/// IPerfDataEnum per counter and group of devices.
	/// </summary>
	public interface ComPerfDataEnumCache
	{
		string DatabaseHost { get; set; }
		string DatabaseName { get; set; }
		int FrequencyInSec { get; set; }
		DateTime StartTimeUtc { get; set; }
		DateTime EndTimeUtc { get; set; }
		void AddCounter(long i_Counter);
		void AddNodeID(long i_NodeId);
		void InitCache(bool i_Datastores);
		IPerfDataEnum OpenEnum(long i_Counter, long[] i_DeviceIds, CalculatorTypes i_CalculatorType);
	}

	public class ComPerfDataEnumCacheClass : ComPerfDataEnumCache
	{
		protected long m_Mask;
		protected List<long> m_NodeIds = new List<long>();
		protected Dictionary<long, IList<PerfData>> m_Rows = new Dictionary<long, IList<PerfData>>();

		public string DatabaseHost { get; set; }
		public string DatabaseName { get; set; }
		public int FrequencyInSec { get; set; }
		public DateTime StartTimeUtc { get; set; }
		public DateTime EndTimeUtc { get; set; }

		public void AddCounter(long i_Counter)
		{
			m_Mask |= i_Counter;
		}

		public void AddNodeID(long i_NodeId)
		{
			m_NodeIds.Add(i_NodeId);
		}

		/// <summary>
		/// Reads the devices of the nodes; a datastore's are its own and the disks of the VMs and
		/// hosts on it that are not excluded.
		/// </summary>
		public void InitCache(bool i_Datastores)
		{
			List<long> devices = new List<long>();
			using (MonitorWebAccess.MonitorWebAccess access = new MonitorWebAccess.MonitorWebAccess(DatabaseHost, DatabaseName))
			{
				foreach (long id in m_NodeIds)
				{
					List<Device> nodeDevices = new List<Device>(access.Database.EntityTable.GetObject(Schemes.Entity.CreatePrimaryKeyValue(id)).LoadDevices());
					if (i_Datastores)
					{
						nodeDevices.AddRange(DatastoreDeviceIds.LoadVM(access.Database, id, true));
						nodeDevices.AddRange(DatastoreDeviceIds.LoadHost(access.Database, id, true));
					}
					foreach (Device device in nodeDevices)
						devices.Add(device.ID);
				}
			}
			load(devices);
		}

		protected void load(IEnumerable<long> i_DeviceIds)
		{
			List<long> missing = new List<long>();
			foreach (long id in i_DeviceIds)
			{
				if (!m_Rows.ContainsKey(id) && !missing.Contains(id))
					missing.Add(id);
			}
			if (missing.Count == 0)
				return;
			using (MonitorWebAccess.MonitorWebAccess access = new MonitorWebAccess.MonitorWebAccess(DatabaseHost, DatabaseName))
			{
				foreach (long id in missing)
					m_Rows[id] = PerfDataEnumClass.ReadDevice(access.Database, id, m_Mask, StartTimeUtc, EndTimeUtc, TimeSpan.FromSeconds(FrequencyInSec));
			}
		}

		/// <summary>
		/// The series of i_Counter over the given devices, open; devices the cache did not read
		/// yet are read first.
		/// </summary>
		public IPerfDataEnum OpenEnum(long i_Counter, long[] i_DeviceIds, CalculatorTypes i_CalculatorType)
		{
			load(i_DeviceIds);
			PerfDataEnumClass res = new PerfDataEnumClass();
			res.Counter = i_Counter;
			res.StartTimeUtc = StartTimeUtc;
			res.EndTimeUtc = EndTimeUtc;
			res.FrequencyInSec = FrequencyInSec;
			res.CalculatorType = i_CalculatorType;
			res.DatabaseHost = DatabaseHost;
			res.DatabaseName = DatabaseName;
			List<IList<KeyValuePair<DateTime, long>>> samples = new List<IList<KeyValuePair<DateTime, long>>>();
			foreach (long id in i_DeviceIds)
			{
				res.AddDeviceId(id);
				samples.Add(PerfDataEnumClass.ReadValues(m_Rows[id], i_Counter));
			}
			res.open(samples);
			return res;
		}
	}
}
