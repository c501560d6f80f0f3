/*
 * Fetches performance samples for a set of monitored objects from the vSphere performance manager
 * and returns them as entity metrics with UTC timestamps. Realtime loading builds one query spec
 * per object at the provider's refresh rate. Historical loading splits the requested range across
 * the server's archive intervals, queries each piece, stretches coarse series to the requested
 * sampling period and stitches the pieces together per entity. Both paths first refresh each
 * object's cached provider summary and metric IDs, then send the specs in batches through one
 * query helper. The archive intervals are read once, in the constructor, and the two public load
 * methods are left to subclasses.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using System.Collections;
using System.Web.Services.Protocols;
using VimApi;


namespace Cyleno.VimSoap.Performance
{
	internal abstract class PerfLoaderBase
	{
		#region Fields

		protected ServiceImpl m_Service;
		protected Connection m_Connection;
		/// <summary>
		/// Most query specs sent in one QueryPerf call; a batch is sent as soon as the count
		/// reaches this value, so a value of 1 or less sends every spec on its own.
		/// </summary>
		protected int m_MaxEntitiesInPerfQuery;
		/// <summary>
		/// Keyed by server counter ID; only metric IDs whose counter is a key here are ever
		/// requested.
		/// </summary>
		protected Dictionary<int, CounterInfo> m_Vim2MonitorCounterMap;

		protected ManagedObjectReference m_VimPerfManager;

		/// <summary>
		/// Archive intervals from the server, sorted by retention length from shortest to longest,
		/// with sampling periods checked to never decrease along that order.
		/// </summary>
		protected PerfInterval[] m_PerfIntervals;

		/// <summary>
		/// Orders intervals by retention length, shortest first, using the difference of the two
		/// lengths.
		/// </summary>
		protected class PerfIntervalComparer: IComparer<PerfInterval>
		{
			public int Compare(PerfInterval i_Left, PerfInterval i_Right)
			{
				return i_Left.length - i_Right.length;
			}
		}

		#endregion

		public abstract PerfEntityMetricBase[] LoadRealtimeMetrics(IList<MonitoringObject> i_Objects, DateTime i_StartTimeLocal, DateTime i_EndTimeLocal);
		
		public abstract PerfEntityMetricBase[] LoadHostoricaMetrics(IList<MonitoringObject> i_Objects, DateTime i_StartTimeLocal, DateTime i_EndTimeLocal, int i_Interval);
		
		#region Constructor, destructor

		/// <summary>
		/// Reads the archive intervals from the server before returning, so construction needs a
		/// live connection and throws if no intervals come back or their sampling periods go down
		/// as length goes up.
		/// </summary>
		public PerfLoaderBase(ServiceImpl i_Service, Dictionary<int, CounterInfo> i_Vim2MonitorCounterMap, int i_MaxEntitiesInPerfQuery)
		{
			m_Service = i_Service;
			m_Connection = m_Service.Connection;

			m_Vim2MonitorCounterMap = i_Vim2MonitorCounterMap;
			m_MaxEntitiesInPerfQuery = i_MaxEntitiesInPerfQuery;

			// Must be set before the interval load below, which queries this perf manager's
			// properties.
			m_VimPerfManager = m_Connection.VimSic.perfManager;

			loadHistoricalPerfIntervals();
		}

		#endregion

		#region Data Loading

		/// <summary>
		/// Queries recent samples for each object between the two local times, converted to server
		/// time after the clock offset is refreshed; objects with no supported realtime counters
		/// are left out of the query.
		/// </summary>
		protected PerfEntityMetricBase[] loadRealtimeMetricsImpl(IList<MonitoringObject> i_Objects, DateTime i_StartTimeLocal, DateTime i_EndTimeLocal)
		{
			var result = new List<PerfEntityMetricBase>();
				
			var perfEntityQueryArray = new List<PerfQuerySpec>();

			m_Service.SyncTimeDifference();
			DateTime startTime = m_Service.ToServerTime(i_StartTimeLocal);
			DateTime endTime = m_Service.ToServerTime(i_EndTimeLocal);

			int counter = 0;

			foreach (MonitoringObject monObject in i_Objects)
			{
				// A null refresh rate makes the helper fill the realtime metric IDs rather than
				// the historical ones.
				updateMonitoringObjectInfo(monObject, startTime, endTime, null);

				if (monObject.VimRealTimePerfMetricIds != null && monObject.VimRealTimePerfMetricIds.Count > 0)
				{
					var querySpec = new PerfQuerySpec();
					querySpec.entity = monObject.Entity.VimObject;
					querySpec.metricId = monObject.VimRealTimePerfMetricIds.ToArray();
					querySpec.startTime = startTime;
					querySpec.startTimeSpecified = true;
					querySpec.endTime = endTime;
					querySpec.endTimeSpecified = true;
                    // Realtime data is asked for at the provider's own refresh rate, not at a
                    // caller-chosen period.
                    querySpec.intervalId = monObject.VimPerfProvider.refreshRate;
					querySpec.intervalIdSpecified = true;
					perfEntityQueryArray.Add(querySpec);
					counter++;

					// Sends a full batch and starts a new one, so no single request carries more
					// than the configured number of entities.
					if (counter >= m_MaxEntitiesInPerfQuery)
					{
						loadAndAppendMetricsToResults(perfEntityQueryArray.ToArray(), result);
						perfEntityQueryArray.Clear();
						counter = 0;
					}
				}
			}
			// Sends the remaining partial batch; an empty one returns an empty array without a
			// server call.
			loadAndAppendMetricsToResults(perfEntityQueryArray.ToArray(), result);
            
			if (result != null)
			{
				// Converts every sample timestamp to UTC before the array is returned.
				prepareResult(result);				
			}

			return result.ToArray();
		}

		/// <summary>
		/// Builds a list of time pieces, each read from one archive interval, loads them oldest
		/// first and merges them per entity into one series per counter and instance at i_Interval
		/// seconds.
		/// </summary>
		protected PerfEntityMetricBase[] loadHistoricalMetricsImpl(IList<MonitoringObject> i_Objects, DateTime i_StartTimeLocal, DateTime i_EndTimeLocal, int i_Interval)
		{
			DateTime startTime = m_Service.ToServerTime(DateTime.SpecifyKind(i_StartTimeLocal, DateTimeKind.Local));
			DateTime endTime = m_Service.ToServerTime(DateTime.SpecifyKind(i_EndTimeLocal, DateTimeKind.Local));
			// All three times are in server time, so the age deltas below compare directly with
			// the archive lengths in seconds.
			DateTime now = m_Service.ToServerTime(DateTime.Now);

			// Prepare list of historical intervals available for query in order to 
			// find a proper storage for requested data. 
			// The requirements:
			// 1. Do not mix intervals. So ESX database should not be queried for one 
			// metrics and the represent interval by requesting for another sampling period. 
			// 2. We should make nice statistics

			int requestedEndTimeDeltaSec = (int)((now - endTime).TotalSeconds);  // 0 if endTime == now
			// How far back from now, in seconds, the request's end and start lie; an archive still
			// holds a point only while its length exceeds that point's age.
			int requestedStartTimeDeltaSec = (int)((now - startTime).TotalSeconds);

			// Prepare the list of historical intervals to query
			var intervalsToQuery = new List<PerfInterval>();
			foreach (var hInterval in m_PerfIntervals)
			{
				// Archives sampled more finely than requested are skipped. An archive is added
				// while it still holds data newer than the requested end, and the scan stops at
				// the first archive whose reach, length plus one sampling period, goes back past
				// the requested start. Example with i_Interval 300, archives (300 s, 86400 s) and
				// (1800 s, 604800 s), and a request from 259200 s ago to now: the first archive is
				// added but reaches only 86700 s, so the second is added too and ends the scan.
				if (hInterval.samplingPeriod >= i_Interval)
				{
					// samplingPeriod is in seconds

					// If we found an interval with the requested sampling period
					// then add it to the query and immediately stop calculations
					// because the request should be satisfied by single interval
					if (hInterval.samplingPeriod == i_Interval)
					{
						if (hInterval.length > requestedEndTimeDeltaSec)
						{
							intervalsToQuery.Add(hInterval);
						}

						if (hInterval.length + hInterval.samplingPeriod >= requestedStartTimeDeltaSec)
						{
							// We reach a boundary
							break;
						}

						// Skips the general block below, which applies the same add and stop
						// tests.
						continue;
					}

					if (hInterval.length > requestedEndTimeDeltaSec)
					{
						// The data covered by the request cannot be covered by the interval with no duration
						intervalsToQuery.Add(hInterval);
					}

					if (hInterval.length + hInterval.samplingPeriod >= requestedStartTimeDeltaSec)
					{
						// We reach a boundary
						break;
					}
				}
			}

			// Generate the series of load params that should cover the whole range of the requested period (with regard for all the requirements)
			var historyLoadParams = new List<HistoryLoadParams>();
			// intervalsToQuery runs from newest to oldest; each piece ends where the previous, newer
			// piece starts, and Insert(0) leaves the list oldest first.
			if (intervalsToQuery.Count > 0)
			{
				// Continuing the example: the first piece ends at endTime, because its end plus
				// 300 s is clamped, and starts at now minus 86400 s. The second piece ends at now
				// minus 86400 s plus 1800 s, overlapping the first by one sampling period, and
				// starts at the request start, because now minus 604800 s is clamped. The overlap
				// is dropped again during the merge.
				DateTime intervalEndTime = endTime;
				foreach (var histInterval in intervalsToQuery)
				{
					HistoryLoadParams loadParams = new HistoryLoadParams();

					loadParams.EndTime = intervalEndTime + new TimeSpan(0, 0, histInterval.samplingPeriod);
					if (loadParams.EndTime > endTime)
					{
						loadParams.EndTime = endTime; //don't want to load needless data
					}

					// Each piece starts where its archive's retention runs out, but never before
					// the requested start.
					loadParams.StartTime = now - new TimeSpan(0, 0, histInterval.length);
					if (loadParams.StartTime < startTime)
					{
						loadParams.StartTime = startTime; //don't want to load needless data
					}

					loadParams.HostSamplingPeriod = histInterval.samplingPeriod;
					loadParams.RequiredSamplingPeriod = i_Interval;

					intervalEndTime = loadParams.StartTime;

					historyLoadParams.Insert(0, loadParams);
				}
			}
			else
			{
				// With no matching archive, the whole range is queried once, using the requested
				// period as the interval ID.
				var loadParams = new HistoryLoadParams();

				loadParams.StartTime = startTime;
				loadParams.EndTime = endTime;
				loadParams.RequiredSamplingPeriod = loadParams.HostSamplingPeriod = i_Interval;

				historyLoadParams.Add(loadParams);
			}

            // Query the data using the prepared seties of load params
			var result = new List<PerfEntityMetricBase>();
			foreach (var loadParams in historyLoadParams)
			{
				int actualInterval = 0;
                // actualInterval is the interval of the first sample of the first returned entity,
                // or 0 when nothing came back.
                var metrics = loadHistoricalMetricsHelper(i_Objects, loadParams.StartTime, loadParams.EndTime, loadParams.HostSamplingPeriod, out actualInterval);
				// A non-empty answer at a different sampling period than the one asked for aborts
				// the whole load rather than mixing periods.
				if (actualInterval != loadParams.HostSamplingPeriod && metrics != null && metrics.Length > 0)
				{
					throw new Exception(String.Format("Returned unsupported sampling period - {0} (requested - {1})", actualInterval, loadParams.HostSamplingPeriod));
				}

				// prepare data for big samling interval (i_Interval exeeds the sampling period of the interval where we query the data from) 
				if (loadParams.HostSamplingPeriod != loadParams.RequiredSamplingPeriod && metrics.Length > 0)
				{
					// Number of requested-period points per archive step, by integer division:
					// 1800 / 300 gives 6, so 3 samples become (3 - 1) * 6 + 1 = 13 points spaced
					// 300 s apart.
					int consolidationValue = loadParams.HostSamplingPeriod / loadParams.RequiredSamplingPeriod;

					foreach (var metricBase in metrics)
					{
						var metric = (PerfEntityMetric)metricBase;
                        // Metrics with zero or one sample are left as they are, since there is no
                        // pair of points to fill between.
                        if (metric.sampleInfo != null && metric.sampleInfo.Length > 1)
                        {
                            int newPointCount = (metric.sampleInfo.Length - 1) * consolidationValue + 1;

                            PerfSampleInfo[] si = metric.sampleInfo;
                            PerfMetricSeries[] series = metric.value;

                            List<PerfSampleInfo> newSi = new List<PerfSampleInfo>(si.Length);
                            List<PerfMetricSeries> newSeries = new List<PerfMetricSeries>(series.Length);

                            PerfSampleInfo siBefore = si[0];
                            TimeSpan newInt = new TimeSpan(0, 0, loadParams.RequiredSamplingPeriod);

                            // generate the data between each two of the existing data points
                            for (int i = 1; i < si.Length; i++)
                            {
                                PerfSampleInfo siAfter = si[i];
                                PerfSampleInfo newSiElement = new PerfSampleInfo();

                                newSiElement.interval = loadParams.RequiredSamplingPeriod;
                                newSiElement.timestamp = siBefore.timestamp;

                                newSi.Add(newSiElement);

                                // Adds consolidationValue - 1 timestamps after each original one,
                                // stepping by the requested period, before the next original
                                // sample.
                                for (int newSiIndex = 1; newSiIndex < consolidationValue; newSiIndex++)
                                {
                                    newSiElement = new PerfSampleInfo();
                                    newSiElement.interval = loadParams.RequiredSamplingPeriod;
                                    newSiElement.timestamp = siBefore.timestamp + new TimeSpan(0, 0, loadParams.RequiredSamplingPeriod * newSiIndex);

                                    newSi.Add(newSiElement);
                                }

                                siBefore = si[i];
                            }

                            // the last data point should be always filled with the last data point of the old series
                            PerfSampleInfo newLastSiElement = new PerfSampleInfo();
                            newLastSiElement.interval = loadParams.RequiredSamplingPeriod;
                            newLastSiElement.timestamp = si[si.Length - 1].timestamp;

                            newSi.Add(newLastSiElement);
                            metric.sampleInfo = newSi.ToArray();

                            foreach (var serieBase in series)
                            {
                                // Every series is cast to the integer series type; any other
                                // series type raises InvalidCastException here.
                                var serie = (PerfMetricIntSeries)serieBase;
                                PerfMetricIntSeries newValues = new PerfMetricIntSeries();
                                newValues.id = serie.id;
                                newValues.value = new long[newPointCount];

                                int curTime = 0;
                                long prevValue = serie.value[0];
                                // Each original step becomes the earlier value followed by
                                // straight-line steps toward the next value. Values 10 then 70
                                // with a factor of 6 give 10, 20, 30, 40, 50, 60, and the next
                                // step starts at 70. The interpolated difference is truncated to
                                // int before it is added.
                                for (int valIndex = 1; valIndex < serie.value.Length; valIndex++)
                                {
                                    curTime = (valIndex - 1) * consolidationValue;
                                    long curVal = serie.value[valIndex];

                                    newValues.value[curTime] = prevValue;

                                    for (int i = 1; i < consolidationValue; i++)
                                    {
                                        newValues.value[curTime + i] = prevValue + (int)((double)(curVal - prevValue) * i / consolidationValue); //value consolidation
                                    }

                                    prevValue = serie.value[valIndex];
                                }

                                // fill the last data point with the last value of the old series
                                newValues.value[newPointCount - 1] = serie.value[serie.value.Length - 1];

                                newSeries.Add(newValues);
                            }

                            metric.value = newSeries.ToArray();
                        }
					}
				}

				// Joins this piece into the result. Entities are matched by reference type and
				// value; a new entity is appended as is, and a known one gets this piece's samples
				// added after its own.
				foreach (var item in metrics)
				{
					var newMetric = (PerfEntityMetric)item;
					PerfEntityMetric curMetric = null;
					foreach (var candidate in result)
					{
						if (newMetric.entity.type == candidate.entity.type && newMetric.entity.Value == candidate.entity.Value)
						{
							curMetric = (PerfEntityMetric)candidate;
							break;
						}
					}

					//append
					if (curMetric == null)
					{
						result.Add(newMetric);
					}
					else
					{
						if (curMetric.sampleInfo == null)
						{
							curMetric.sampleInfo = new PerfSampleInfo[0];
						}
						if (newMetric.sampleInfo == null)
						{
							newMetric.sampleInfo = new PerfSampleInfo[0];
						}

						//The loading algorithm can send duplicate data,
						//so we need to remove them
						int duplicatedItemsCount = 0;
						// Counts the trailing existing samples at or after the new piece's first
						// timestamp; these overlap the new piece and are replaced by it. Existing
						// samples at 10:00, 10:30 and 11:00 followed by a piece starting at 11:00
						// drop one sample.
						if (curMetric.sampleInfo.Length != 0 && newMetric.sampleInfo.Length != 0)
						{
							DateTime firstTime = newMetric.sampleInfo[0].timestamp;
							for (int index = curMetric.sampleInfo.Length - 1; index >= 0; index--)
							{
								if (curMetric.sampleInfo[index].timestamp >= firstTime)
								{
									++duplicatedItemsCount;
								}
								else
								{
									break;
								}
							}
						}

						//Merge them
						int count = curMetric.sampleInfo.Length + newMetric.sampleInfo.Length - duplicatedItemsCount;

						// The merged timeline keeps the existing samples minus the overlap, then
						// every sample of the new piece; count also sets the length of each merged
						// value array.
						PerfSampleInfo[] sampleInfo = new PerfSampleInfo[count];
						Array.Copy(curMetric.sampleInfo, 0, sampleInfo, 0, curMetric.sampleInfo.Length - duplicatedItemsCount);
						newMetric.sampleInfo.CopyTo(sampleInfo, curMetric.sampleInfo.Length - duplicatedItemsCount);
						curMetric.sampleInfo = sampleInfo;

						List<PerfMetricSeries> curValues;
						if (curMetric.value != null)
						{
							curValues = new List<PerfMetricSeries>(curMetric.value.Length);				
							foreach (var value in curMetric.value)
							{
								curValues.Add(value);
							}
						}
						else
						{
							curValues = new List<PerfMetricSeries>();
						}

						var newValues = newMetric.value;
						if (newValues == null)
						{
							newValues = new PerfMetricSeries[0];
						}

						//merge
						foreach (var newMetricSeriesBase in newValues)
						{
							var newMertricSeries = (PerfMetricIntSeries)newMetricSeriesBase;
							PerfMetricIntSeries curMertricSeries = null;
							// Series are matched by counter ID and instance; if several match, the
							// last one found is used.
							foreach (var candidate in curValues)
							{
								var curCandidate = (PerfMetricIntSeries)candidate;
								if (newMertricSeries.id.counterId == curCandidate.id.counterId && newMertricSeries.id.instance == curCandidate.id.instance)
								{
									curMertricSeries = curCandidate;
								}
							}
							// A series present only in the new piece is added unchanged, so its
							// array covers just that piece's samples.
							if (curMertricSeries == null)
							{
								curValues.Add(newMertricSeries);
							}
							else
							{
								long[] mergedValues = curMertricSeries.value;
								if (mergedValues == null)
								{
									mergedValues = new long[0];
								}

								long[] newMergedValues = newMertricSeries.value;
								if (newMergedValues == null)
								{
									newMergedValues = new long[0];
								}

								// Value arrays are trimmed by the same duplicate count and
								// appended in the same way as the timestamps above.
								long[] longRes = new long[count];
								Array.Copy(mergedValues, 0, longRes, 0, mergedValues.Length - duplicatedItemsCount);
								newMergedValues.CopyTo(longRes, mergedValues.Length - duplicatedItemsCount);
								curMertricSeries.value = longRes;
							}
						}

						curMetric.value = curValues.ToArray();
					}
				}
			}

			return result.ToArray();
		}

		/// <summary>
		/// Sends one window, already in server time, for all objects at the given archive period,
		/// batched like the realtime path. It reports the sampling period the server used through
		/// o_ActualInterval.
		/// </summary>
		protected PerfEntityMetricBase[] loadHistoricalMetricsHelper(IList<MonitoringObject> i_Objects, DateTime i_StartTime, DateTime i_EndTime, int i_PrefferedInterval, out int o_ActualInterval)
		{
			var result = new List<PerfEntityMetricBase>();

			o_ActualInterval = 0;

			var perfEntityQueryArray = new List<PerfQuerySpec>();

			int counter = 0;

			foreach (MonitoringObject monObject in i_Objects)
			{
				// The bounds are already in server time and do not depend on the object, so every
				// spec gets the same window.
				DateTime startTime = i_StartTime;
				DateTime endTime = i_EndTime;

				// A non-null period selects the historical branch, which lists the counters
				// available in this window at that period.
				updateMonitoringObjectInfo(monObject, startTime, endTime, i_PrefferedInterval);

				if (monObject.VimHistoricalPerfMetricIds != null && monObject.VimHistoricalPerfMetricIds.Count > 0)
				{
					var querySpec = new PerfQuerySpec();
					querySpec.entity = monObject.Entity.VimObject;
					querySpec.metricId = monObject.VimHistoricalPerfMetricIds.ToArray();
					querySpec.startTime = startTime;
					querySpec.startTimeSpecified = true;
					querySpec.endTime = endTime;
					querySpec.endTimeSpecified = true;
                    querySpec.intervalId = i_PrefferedInterval;
					querySpec.intervalIdSpecified = true;
					perfEntityQueryArray.Add(querySpec);
					counter++;
		
					if (counter >= m_MaxEntitiesInPerfQuery)
					{
						loadAndAppendMetricsToResults(perfEntityQueryArray.ToArray(), result);
						perfEntityQueryArray.Clear();
						counter = 0;
					}
				}
			}
			loadAndAppendMetricsToResults(perfEntityQueryArray.ToArray(), result);

			// Only the first entity's first sample is inspected for the returned period, which is
			// taken to hold for the whole answer.
			if (result != null && result.Count > 0 && result[0] is PerfEntityMetric)
			{
				var metric = (PerfEntityMetric)result[0];

				if (metric.sampleInfo != null && metric.sampleInfo.Length > 0)
				{
					o_ActualInterval = metric.sampleInfo[0].interval;
				}
			}

			if (result != null)
			{
				// Timestamps become UTC here, before the caller consolidates and merges them.
				prepareResult(result);				
				return result.ToArray();
			}
			else
			{
				return new PerfEntityMetricBase[0];
			}
		}

		/// <summary>
		/// Reads the perf manager's historicalInterval property with one property-collector call
		/// and keeps the first property of the first returned object.
		/// </summary>
		protected void loadHistoricalPerfIntervals()
		{
			var objSpec = new ObjectSpec();
			objSpec.obj = m_VimPerfManager;

			var propSpec = new PropertySpec();
			propSpec.all = true;
			propSpec.type = m_VimPerfManager.type;
			propSpec.pathSet = new string[] { "historicalInterval" };

			var filterSpec = new PropertyFilterSpec();
			filterSpec.objectSet = new ObjectSpec[] { objSpec };
			filterSpec.propSet = new PropertySpec[] { propSpec };

			var ocs = m_Connection.SoapService.RetrieveProperties(m_Connection.VimSic.propertyCollector, 
                new PropertyFilterSpec[] { filterSpec });
			if (ocs == null || ocs.Length == 0) 
				throw new Exception("Unable to load performance intervals");

			m_PerfIntervals = (PerfInterval[])ocs[0].propSet[0].val;
			
			// Sorting by length must come before the check below, which only tests that sampling
			// periods never decrease along that order; equal neighbouring periods pass.
			Array.Sort(m_PerfIntervals, new PerfIntervalComparer());

			// Check sampling periods are different and representation periods are in increasing order
			// Otherwise we cannot use this algorithm
			int prevSamplingPeriod = 0;
			foreach (PerfInterval hInterval in m_PerfIntervals)
			{
				if (hInterval.samplingPeriod < prevSamplingPeriod)
				{
					throw new Exception("Unsupported order of historical intervals");
				}
				
				prevSamplingPeriod = hInterval.samplingPeriod;
			}
		}

		/// <summary>
		/// Converts each sample timestamp to UTC in place; entries that are not entity metrics or
		/// have no samples are skipped.
		/// </summary>
		protected void prepareResult(IList<PerfEntityMetricBase> i_Metrics)
		{
			Debug.Assert(i_Metrics != null);

			foreach (var metricObject in i_Metrics)
			{
				var metric = metricObject as PerfEntityMetric;
				if (metric != null && metric.sampleInfo != null)
				{
					foreach (var point in metric.sampleInfo)
					{
						point.timestamp = point.timestamp.ToUniversalTime();
					}
				}
			}
		}

		/// <summary>
		/// Caches the object's provider summary on first use, then rebuilds either its realtime or
		/// its historical metric ID list. Which list is chosen depends on whether a refresh rate is
		/// given and whether the provider supports that kind of data. Only IDs whose counter
		/// appears in the counter map are kept.
		/// </summary>
		protected void updateMonitoringObjectInfo(MonitoringObject i_MonObject, DateTime i_StartTimeServer, DateTime i_EndTimeServer, Int32? i_RefreshRate)
		{
			if (i_MonObject.VimPerfProvider == null)
			{
				i_MonObject.VimPerfProvider = m_Connection.SoapService.QueryPerfProviderSummary(m_Connection.VimSic.perfManager, i_MonObject.Entity.VimObject);
			}

            // When the provider lacks realtime support, any list from an earlier call is left
            // unchanged.
            if (i_RefreshRate == null && i_MonObject.VimPerfProvider.currentSupported == true)
            {
                i_MonObject.VimRealTimePerfMetricIds = new List<PerfMetricId>();

                PerfMetricId[] metricIdArray = null;
                try
                {
                    metricIdArray = m_Connection.SoapService.QueryAvailablePerfMetric(m_Connection.VimSic.perfManager, 
                        i_MonObject.Entity.VimObject, i_StartTimeServer, true, i_EndTimeServer, true, i_MonObject.VimPerfProvider.refreshRate, true);
                }
                catch (SoapException)
                {
                    // This exception arises when it's impossible to load data for the host.
                    // It happens, for example, when an error with WMI occurs on the host.
                }
                // After a swallowed SOAP fault the array stays null and the new list stays empty,
                // so callers leave this object out of the query.
                if (metricIdArray != null)
                {
                    foreach (PerfMetricId metricId in metricIdArray)
                    {
                        if (m_Vim2MonitorCounterMap.ContainsKey(metricId.counterId))
                        {
                            i_MonObject.VimRealTimePerfMetricIds.Add(metricId);
                        }
                    }
                }
            }

            // Same filtering for archived data, queried at the given period instead of the
            // provider's refresh rate.
            if (i_RefreshRate != null  && i_MonObject.VimPerfProvider.summarySupported == true)
            {
                i_MonObject.VimHistoricalPerfMetricIds = new List<PerfMetricId>();

                PerfMetricId[] metricIdArray = null;
                try
                {
                    metricIdArray = m_Connection.SoapService.QueryAvailablePerfMetric(m_Connection.VimSic.perfManager, 
                                                                              i_MonObject.Entity.VimObject, i_StartTimeServer, true, i_EndTimeServer, true, (int)i_RefreshRate, true);
                }
                catch (SoapException)
                {
                    // This exception arises when it's impossible to load data for the host.
                    // It happens, for example, when an error with WMI occurs on the host.
                }
                if (metricIdArray != null)
                {
                    foreach (PerfMetricId metricId in metricIdArray)
                    {
                        if (m_Vim2MonitorCounterMap.ContainsKey(metricId.counterId))
                        {
                            i_MonObject.VimHistoricalPerfMetricIds.Add(metricId);
                        }
                    }
                }
            }
		}

        /// <summary>
        /// Sends one QueryPerf call with a ten-minute timeout and puts the previous timeout back in
        /// the finally block, even when the call throws. Returns an empty array when there are no
        /// specs or no answer.
        /// </summary>
        protected PerfEntityMetricBase[] loadMetrics(PerfQuerySpec[] i_QuerySpec)
        {
            if (i_QuerySpec.Length == 0)
                return new PerfEntityMetricBase[0];

            //do the job
            int currentTimeout = m_Connection.SoapService.Timeout;

            // Restore the desired timeout after querying the perf data

            m_Connection.SoapService.Timeout = 10 * 60 * 1000; // = 600000 ms = 10 minutes

            PerfEntityMetricBase[] queryPerf = null;

            try
            {
                queryPerf = m_Connection.SoapService.QueryPerf(m_Connection.VimSic.perfManager, i_QuerySpec);
            }
            finally
            {
                m_Connection.SoapService.Timeout = currentTimeout;
            }

            if (queryPerf == null)
            {
                return new PerfEntityMetricBase[0];
            }

            #region 0.811 bug fix

            //Since the ESXi4 vCenter Server service has a bug that can cause the value -1 to be delivered
            //as non-null value then we need an additional logic to remove these false negatives
            foreach (var current in queryPerf)
            {
                // Every returned element is cast to the entity metric type, and each of its series
                // to the integer series type, before negative values are set to 0 in place.
                var metric = (PerfEntityMetric)current;
                if (metric.value != null)
                {
                    foreach (var candidate in metric.value)
                    {
                        var curSeries = (PerfMetricIntSeries)candidate;
                        if (curSeries != null && curSeries.value != null)
                        {
                            for (int index = 0, count = curSeries.value.Length; index < count; index++)
                            {
                                if (curSeries.value[index] < 0)
                                {
                                    curSeries.value[index] = 0L;
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            return queryPerf;
        }

        /// <summary>
        /// Queries one batch and appends its metrics to io_Result in the order the server returned
        /// them.
        /// </summary>
        protected void loadAndAppendMetricsToResults(PerfQuerySpec[] i_QuerySpec, IList<PerfEntityMetricBase> io_Result)
        {
            var metrics = loadMetrics(i_QuerySpec);
            foreach (var metric in metrics)
            {
                io_Result.Add(metric);
            }
        }
		#endregion

        /// <summary>
        /// One time piece of a historical load: the archive period to query and the period the
        /// caller wants, which are equal unless the piece must be stretched by interpolation.
        /// </summary>
        protected class HistoryLoadParams
        {
            public DateTime StartTime;
            public DateTime EndTime;
            public int HostSamplingPeriod;
            public int RequiredSamplingPeriod;
        }
	}
}
