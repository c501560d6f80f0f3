/*
 * A thin front object for performance and inventory queries: every member forwards unchanged to
 * one Service instance held in m_Service, adding no logic of its own. The call order and any
 * shared state are whatever that Service keeps. Callers go through Init, then
 * PopulateInfrastructure and Populate or PopulateHistorical. After that, Element, TimeStamps,
 * Instances and Values read the loaded entities, and Disconnect ends the session. The fixed Guid
 * gives the class a stable identity when it is exposed through COM.
 */
using System;
using System.Runtime.InteropServices;
using PerfHelperAPI;
using Cyleno.VimSoap;

namespace PerfHelper
{
    [Guid("8001F3EA-5D58-41a7-869D-5E3127800C50")]
    public class CylenoPerfHelper : ICylenoPerfHelper
    {
        public CylenoPerfHelper()
		{
		}

        /// <summary>
        /// Created when the object is constructed and never replaced, so every call on this wrapper
        /// reaches the same Service and shares its connection and loaded data. Being typed as the
        /// interface, it lets every member below forward with a single line.
        /// </summary>
        protected ICylenoPerfHelper m_Service = new Service();
       
        #region IPerfScan Members

        public void Init
            (
                string host,
                string user,
                string pass,
				int i_AllowedTimeDiffInSec,
				int i_MaxEntitiesInPerfQuery,
				bool i_DisableMTPerfLoad
            )
        {
			// The time-difference, entity-per-query and multithreading arguments are passed
			// through untouched, so any checks on them happen inside Service.
			m_Service.Init(host, user, pass, i_AllowedTimeDiffInSec, i_MaxEntitiesInPerfQuery, i_DisableMTPerfLoad);
        }

		public bool IsVc()
		{
			return m_Service.IsVc();
		}

		public string ApiVersion
		{
			get { return m_Service.ApiVersion; }
		}

		public void Disconnect()
        {
			m_Service.Disconnect();
        }

		public DateTime ServerTime()
		{
			return m_Service.ServerTime();
		}

		public void PopulateInfrastructure()
        {
			m_Service.PopulateInfrastructure();
        }

        /// <summary>
		/// Populates Perf Helper object with filtered data.
        /// </summary>
		/// <returns>All entities on which statistics</returns>
		public string[] Populate(DateTime i_StartDateLocal, DateTime i_EndDateLocal, String[] i_Hosts)
        {
			// Dates are named as local times; any conversion is left to Service.
			return m_Service.Populate(i_StartDateLocal, i_EndDateLocal, i_Hosts);
        }

		/// <summary>
		/// Populates Perf Helper object with historical data.
		/// </summary>
		/// <returns>All entities on which statistics</returns>
		public String[] PopulateHistorical(DateTime i_StartDateLocal, DateTime i_EndDateLocal, String[] i_Hosts, Int32 i_Interval)
		{
			return m_Service.PopulateHistorical(i_StartDateLocal, i_EndDateLocal, i_Hosts, i_Interval);
		}

		/// <summary>
		/// Element
		/// </summary>
		public bool Element(int idx, out string type, out string id, out string name,
			out string parentId, out int index, out PowerState ps, out string connState)
        {
			// The out parameters are filled by Service, so on a false return their values are
			// whatever Service assigned.
			return m_Service.Element(idx, out type, out id, out name, out parentId, out index, out ps, out connState);
        }

        public bool Element(int idx, out ICylenoEntity o_Entity)
        {
            return m_Service.Element(idx, out o_Entity);
        }

        public DateTime[] TimeStamps(string index)
        {
			return m_Service.TimeStamps(index);
        }

        public string[] Instances(string index, GroupId counter)
        {
			return m_Service.Instances(index, counter);
        }

		public Int64[] Values(string index, CounterId counter, string instance)
		{
			return m_Service.Values(index, counter, instance);
		}

		public string Id(string index)
		{
			return m_Service.Id(index);
		}

		public string Name(string idx)
		{
			return m_Service.Name(idx);
		}

		public bool isHost(string idx)
		{
			return m_Service.isHost(idx);
		}

		public string[] Info(string id, string type)
		{
			return m_Service.Info(id, type);
		}

        #endregion

        #region *** Event Log implementation ***
        public ICylenoEventEnum CreateEventWithTaskEnum(DateTime i_StartDateLocal, DateTime i_EndDateLocal, String[] i_CategoryFilter, String[] i_TypeFilter)
        {
            return m_Service.CreateEventWithTaskEnum(i_StartDateLocal, i_EndDateLocal, i_CategoryFilter, i_TypeFilter);
        }
        #endregion

        /// <summary>
        /// Forwarded as is; the emulator's version of this member throws NotSupportedException
        /// instead.
        /// </summary>
        public System.String[] GetTicket(System.String moref)
		{
			return m_Service.GetTicket(moref);
		}

        /// <summary>
        /// Tries to restore connection to VSphere if needed
        /// </summary>
        /// <returns>Returns true if connection was re-established</returns>
        public bool RestoreConnectionIfNecessary()
        { 
            // Lets callers recover a dropped session before querying again, without tearing the
            // object down.
            return m_Service.RestoreConnectionIfNecessary();
        }

        /// <summary>
        /// Gets product line ID that the service runs with
        /// </summary>
        public string ProductLineID
        { 
            get
            {
                return m_Service.ProductLineID;
            }
        }
    }
}
