using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using PerfHelperAPI;

using VimApi;

namespace Cyleno.VimSoap
{
// Virtual enumerator for DMTF messages 
    /// <summary>
    /// Virtual enumerator for DMTF messages 
    /// </summary>
    [ComVisible(false),
     ClassInterface(ClassInterfaceType.None)]
    public abstract class EnumOnVimCollector<T>: IDisposable
    {
        /// <summary>
        /// Set to null by Dispose, which makes later calls to Dispose do nothing.
        /// </summary>
        protected ServiceImpl m_Service;
        protected VimApi.ManagedObjectReference m_VimCollector;
        protected T[] m_CurrentPage;
        protected int m_CurrentPosition;

        protected abstract T[] readNext();

        protected EnumOnVimCollector(ServiceImpl i_Service, VimApi.ManagedObjectReference i_VimCollector)
        {
            m_Service = i_Service;
            m_VimCollector = i_VimCollector;
        }

        #region IDisposable Members
        /// <summary>
        /// Dispose collector and free enumerator
        /// </summary>
        public void Dispose()
        {
            if (null == m_Service)
                return;
            try
            {
                // Failures while destroying the collector are ignored so that disposing, including
                // from the finalizer, never throws.
                if (null != m_Service.Connection)
                    m_Service.Connection.SoapService.DestroyCollector(m_VimCollector);
            }
            catch
            {
            }
            m_Service = null;
            m_VimCollector = null;
        }

        /// <summary>
        /// The finalizer calls the same Dispose, so a server-side collector that was never disposed
        /// is still destroyed when it is collected.
        /// </summary>
        ~EnumOnVimCollector() { Dispose(); }

        #endregion

        /// <summary>
        /// Throws until moveNext has read a page, and after a failed read, because the page is null
        /// then.
        /// </summary>
        protected T _current
        {
	        get {
	            if (null == m_CurrentPage)
                {
		            throw new System.InvalidOperationException();
		        }
	            return m_CurrentPage[m_CurrentPosition];
	        }
	    }

        protected bool moveNext()
        {
            // move to next page
            if (null == m_CurrentPage || m_CurrentPosition >= m_CurrentPage.Length - 1)
            {
                // try read next page
                m_CurrentPosition = 0;
                try
                {
                    m_CurrentPage = readNext();
                }
                catch
                {
                    // The page is cleared before rethrowing, so _current throws instead of
                    // returning an item from the old page.
                    m_CurrentPage = null;
                    throw;
                }
                // no more pages
                if (null == m_CurrentPage || 0 == m_CurrentPage.Length)
                {
                    return false;
                }
                return true;
            }
            ++m_CurrentPosition;
            return true;
        }
    }








    /// <summary>
    /// Enumerator for Vmware events
    /// </summary>
    [ComDefaultInterface(typeof(ICylenoEventEnum)),
     ClassInterface(ClassInterfaceType.None)]
    public class EventEnum : EnumOnVimCollector<VimApi.Event>, ICylenoEventEnum
    {
        #region Public interface
        public ServiceImpl Service { get { return m_Service; } }
        #endregion

        #region ICylenoEventEnum Members
        /// <summary>
        /// Current event of the enumerator
        /// </summary>
        public PerfHelperAPI.ICylenoEvent Current
        {
            get { return vim2CylenoEvent(_current);}
        }

        /// <summary>
        /// Move enumerator to next state
        /// </summary>
        /// <returns>True if there are another object or enumertor point to valid element, false otherwise</returns>
        /// <exception cref="System.Exception">
        /// Related with Vim Api!
        /// </exception>
        public bool MoveNext()
        {
            return moveNext();
        }

        #endregion

        internal EventEnum(ServiceImpl i_Service, VimApi.ManagedObjectReference i_VimEventCollector, IDictionary<string, VimApi.EventDescriptionEventDetail> i_Type2DetailMap)
            : base(i_Service, i_VimEventCollector)
        {
            m_Type2DetailMap = i_Type2DetailMap;
        }

        #region Utils
        /// <summary>
        /// Transform VimApi.Event to CylenoEvent
        /// </summary>
        /// <param name="i_VimEvent">Original event.</param>
        /// <returns>ICylenoEvent created from VimApi.Event.</returns>
        protected PerfHelperAPI.ICylenoEvent vim2CylenoEvent(VimApi.Event i_VimEvent)
        {
            string typeEvent = i_VimEvent.GetType().Name;
            // An event whose type name has no description, for example types that EventManager
            // left out as internal, gets an empty detail.
            VimApi.EventDescriptionEventDetail detail;
            if (!m_Type2DetailMap.TryGetValue(typeEvent, out detail))
                detail = new VimApi.EventDescriptionEventDetail();
            return new Event(i_VimEvent, m_Service.EntityCache, detail, m_Service.ServerToLocalTimeDiff);
        }
        #endregion
        #region Protected members
        /// <summary>
        /// At most this many events are requested per page from the collector.
        /// </summary>
        protected const int m_cLoadCount = 1000;
        protected IDictionary<string,VimApi.EventDescriptionEventDetail> m_Type2DetailMap;
        #endregion

        #region EnumOnVimCollector members

        protected override VimApi.Event[] readNext()
        {
            return m_Service.Connection.SoapService.ReadNextEvents(m_VimCollector, m_cLoadCount);
        }
        #endregion
    };
}
