// Stand-in for the VimService SOAP proxy of the VMware VI API: it finds the VimServer registered
// under the host of its Url and hands every call to it. The session rides in a cookie, as with
// the real proxy, so a CookieContainer must be set before Login.
using System;
using System.Net;

namespace VimApi
{
    public class VimService : IDisposable
    {
        const string SessionCookie = "vmware_soap_session";

        public string Url { get; set; }
        public string UserAgent { get; set; }
        public IWebProxy Proxy { get; set; }
        public CookieContainer CookieContainer { get; set; }
        public int Timeout { get; set; } = 100000;

        public void Dispose() { }

        VimServer Server
        {
            get
            {
                VimServer server = VimServer.Find(new Uri(Url).Host);
                if (server == null)
                    throw new WebException("Unable to connect to the remote server " + Url);
                return server;
            }
        }

        // The server of a call that needs a logged-in session.
        VimServer Session
        {
            get
            {
                VimServer server = Server;
                Cookie cookie = null;
                if (CookieContainer != null)
                    lock (CookieContainer) // the multi-thread perf loader calls from several threads
                        cookie = CookieContainer.GetCookies(new Uri(Url))[SessionCookie];
                server.CheckSession(cookie == null ? null : cookie.Value);
                return server;
            }
        }

        public ServiceContent RetrieveServiceContent(ManagedObjectReference _this) { return Server.Content; }

        /// <summary>
        /// Returns nothing and ignores locale, while the real Login returns the UserSession; here
        /// the session key reaches the caller only through the cookie.
        /// </summary>
        public void Login(ManagedObjectReference _this, string userName, string password, string locale)
        {
            string session = Server.Login(userName, password);
            if (CookieContainer != null)
                CookieContainer.Add(new Uri(Url), new Cookie(SessionCookie, session));
        }

        public void Logout(ManagedObjectReference _this)
        {
            Session.Logout(CookieContainer.GetCookies(new Uri(Url))[SessionCookie].Value);
        }

        public DateTime CurrentTime(ManagedObjectReference _this) { return Session.Now; }

        public ObjectContent[] RetrieveProperties(ManagedObjectReference _this, PropertyFilterSpec[] specSet) { return Session.RetrieveProperties(specSet); }

        public ManagedObjectReference CreateCollectorForEvents(ManagedObjectReference _this, EventFilterSpec filter) { return Session.CreateCollector(filter); }

        public Event[] ReadNextEvents(ManagedObjectReference _this, int maxCount) { return Session.ReadNext<Event>(_this, maxCount); }

        public ManagedObjectReference CreateCollectorForTasks(ManagedObjectReference _this, TaskFilterSpec filter) { return Session.CreateCollector(filter); }

        public TaskInfo[] ReadNextTasks(ManagedObjectReference _this, int maxCount) { return Session.ReadNext<TaskInfo>(_this, maxCount); }

        public void DestroyCollector(ManagedObjectReference _this) { Session.DestroyCollector(_this); }

        public PerfProviderSummary QueryPerfProviderSummary(ManagedObjectReference _this, ManagedObjectReference entity) { return Session.QueryPerfProviderSummary(entity); }

        /// <summary>
        /// beginTime, endTime and intervalId are ignored, so the list does not depend on them; the
        /// real call narrows the metrics to the given time range and interval.
        /// </summary>
        public PerfMetricId[] QueryAvailablePerfMetric(ManagedObjectReference _this, ManagedObjectReference entity, DateTime beginTime, bool beginTimeSpecified,
            DateTime endTime, bool endTimeSpecified, int intervalId, bool intervalIdSpecified)
        {
            return Session.QueryAvailablePerfMetric(entity);
        }

        public PerfEntityMetricBase[] QueryPerf(ManagedObjectReference _this, PerfQuerySpec[] querySpec) { return Session.QueryPerf(querySpec); }

        public VirtualMachineMksTicket AcquireMksTicket(ManagedObjectReference _this) { return Session.AcquireMksTicket(_this); }
    }
}
