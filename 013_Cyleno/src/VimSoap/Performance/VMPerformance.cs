using System.Collections.Generic;

using VimApi;
using PerfHelperAPI;

namespace Cyleno.VimSoap.Performance
{
    /// <summary>
    /// Information about counter metrics
    /// </summary>
    public class CounterInfo
    {
        protected CounterId m_Id;
        protected string m_Name;

        /// <summary>
        /// Create counter info
        /// </summary>
        /// <param name="i_Id">Counter id</param>
        /// <param name="i_Name">Counter name</param>
        internal CounterInfo(CounterId i_Id, string i_Name)
        {
            m_Id = i_Id;
            m_Name = i_Name;
        }

        /// <summary>
        /// Get counter id
        /// </summary>
        public CounterId ID { 
            get { 
                return m_Id; 
            } 
        }
        
        /// <summary>
        /// Get counter name
        /// </summary>
        public string Name {
            get {
                return m_Name;
            }
        }
    }

    /// <summary>
    /// Holds the entity whose performance data is collected together with the provider summary and
    /// the metric ids read for it.
    /// </summary>
    public class MonitoringObject {
        public MonitoringObject(Entity i_Entity) {
            Entity = i_Entity;
        }

        // Target entity on which collection perf data is performed.
        internal readonly Entity                   Entity;

        internal VimApi.PerfProviderSummary        VimPerfProvider;
        internal List<VimApi.PerfMetricId>         VimRealTimePerfMetricIds;
        internal List<VimApi.PerfMetricId>         VimHistoricalPerfMetricIds;
    }
}
