/*
 * Loads realtime and historical metrics by passing each call straight to the shared base
 * implementations, so the base class's batching, interval selection and merging apply unchanged.
 * The constructor only forwards its arguments, and the base constructor then loads the archive
 * intervals from the server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.Services.Protocols;
using VimApi;

namespace Cyleno.VimSoap.Performance
{
    internal class SingleThreadPerfLoader: PerfLoaderBase
    {
        public SingleThreadPerfLoader(ServiceImpl i_Service, Dictionary<int, CounterInfo> i_Vim2MonitorCounterMap, int i_MaxEntitiesInPerfQuery)
            : base(i_Service, i_Vim2MonitorCounterMap, i_MaxEntitiesInPerfQuery)
        {
        }

        public override PerfEntityMetricBase[] LoadRealtimeMetrics(IList<MonitoringObject> i_Objects, DateTime i_StartTimeLocal, DateTime i_EndTimeLocal)
        {
            return this.loadRealtimeMetricsImpl(i_Objects, i_StartTimeLocal, i_EndTimeLocal);
        }

        public override PerfEntityMetricBase[] LoadHostoricaMetrics(IList<MonitoringObject> i_Objects, DateTime i_StartTimeLocal, DateTime i_EndTimeLocal, int i_Interval)
        {
            return this.loadHistoricalMetricsImpl(i_Objects, i_StartTimeLocal, i_EndTimeLocal, i_Interval);
        }
    }
}
