/*
 * Opens a logged-in SOAP session to a VI SDK endpoint and gives the rest of the code its service
 * stub, service content and server identity. Both constructors go through connectImpl, which
 * builds the URL, proxy and cookie store, fetches the service content and logs in. Only after that
 * succeeds does it save its arguments, which RestoreIfNecessary replays later. The getters throw
 * InvalidOperationException once the stub is gone, after Dispose or a failed connect.
 */
using System;

using VimApi;

namespace Cyleno.VimSoap
{
    public class Connection
    {
        private VimService m_SoapService;
        private ManagedObjectReference m_VimServiceInstance;
        private ServiceContent m_ServiceInstanceContent;
        bool m_IsVirtualCenter;
        string m_ApiVersion;

        /// <summary>
        /// Контрукто, устанавливающий соединение
        /// </summary>
        /// <param name="host">хост</param>
        /// <param name="port">порт</param>
        /// <param name="bSSL">флаг использования SSL</param>
        /// <param name="uid">имя пользователя</param>
        /// <param name="pwd">пароль</param>
        public Connection(string host, int port, bool bSSL, string uid, string pwd)
        {
            // A proxy port of 8080 with a null proxy host makes GetWebProxy return an empty
            // WebProxy, so this constructor connects directly; only a proxy port of 0 falls back
            // to the system proxy settings.
            connectImpl(host, port, bSSL, uid, pwd, null, 8080, null, null);
        }

        public Connection(string host, int port, bool bSSL, string uid, string pwd, string proxy, int portProxy)
        {
            connectImpl(host, port, bSSL, uid, pwd, proxy, portProxy, null, null);
        }

        public void Dispose()
        {
            if (m_SoapService != null)
            {
                // logout server
                m_SoapService.Logout(m_ServiceInstanceContent.sessionManager);

                // dispose service
                m_SoapService.Dispose();
                m_SoapService = null;
                m_ServiceInstanceContent = null;
                m_VimServiceInstance = null;
            }
        }

        /// <summary>
        /// These hold the arguments of the last successful connectImpl, with the port already
        /// defaulted, and RestoreIfNecessary replays them.
        /// </summary>
        protected string m_OriginalHost = null;
        protected int m_OriginalPort;
        protected bool m_OriginalSSL;
        protected string m_OriginalUid = null;
        protected string m_OriginalPwd = null;
        protected string m_OriginalProxy = null;
        protected int m_OriginalProxyPort;
        protected string m_OriginalProxyUser = null;
        protected string m_OriginalProxyPwd = null;


        public VimApi.VimService SoapService
        {
            get
            {
                if (null == m_SoapService)
                    throw new System.InvalidOperationException("The object is disconnected");
                return m_SoapService;
            }
        }

        public VimApi.ManagedObjectReference VimServiceInstance
        {
            get
            {
                if (m_VimServiceInstance == null)
                    throw new System.InvalidOperationException("The object is disconnected");
                return m_VimServiceInstance;
            }
        }

        public VimApi.ServiceContent VimSic
        {
            get
            {
                if (null == m_ServiceInstanceContent)
                    throw new System.InvalidOperationException("The object is disconnected");
                return m_ServiceInstanceContent;
            }
        }

        public bool IsVirtualCenter
        {
            get
            {
                if (null == m_SoapService)
                    throw new System.InvalidOperationException("The object is disconnected");
                return m_IsVirtualCenter;
            }
        }

        public string ApiVersion
        {
            get
            {
                if (null == m_SoapService)
                    throw new System.InvalidOperationException("The object is disconnected");
                return m_ApiVersion;
            }
        }

        protected void connectImpl(string i_Host, int i_Port, bool i_UseSSL, string i_Uid, string i_Pwd, string i_Proxy, int i_ProxyPort, string i_ProxyUser, string i_ProxyPassword)
        {
            // This fixed reference is the entry point that RetrieveServiceContent and CurrentTime
            // are called on.
            m_VimServiceInstance = new ManagedObjectReference();
            m_VimServiceInstance.type = "ServiceInstance";
            m_VimServiceInstance.Value = "ServiceInstance";

            // ServicePointManager is process-wide, so each connect swaps in this instance's
            // callback for every HTTPS request in the process.
            System.Net.ServicePointManager.ServerCertificateValidationCallback = RemoteCertificateValidationCallback;

            // set default port if needed
            if (i_Port == 0)
                i_Port = 443;

            // get service address
            String scheme = "http";
            if (i_UseSSL)
                scheme += "s";
            string serviceUri = scheme + "://" + i_Host + ":" + i_Port.ToString() + "/sdk";

            try
            {
                // create soap service object
                m_SoapService = new VimService();

                // set service url
                m_SoapService.Url = serviceUri;

                m_SoapService.UserAgent = "VMware VI Client";

                // set proxy
                m_SoapService.Proxy = GetWebProxy(i_Proxy, i_ProxyPort, i_ProxyUser, i_ProxyPassword);
                
                // The session from Login is carried in a cookie, so the container must be in place
                // before Login for later calls to stay authenticated.
                m_SoapService.CookieContainer = new System.Net.CookieContainer(300, 20, 4096);

                // connect to server
                m_ServiceInstanceContent = m_SoapService.RetrieveServiceContent(m_VimServiceInstance);

                // login to server
                m_SoapService.Login(m_ServiceInstanceContent.sessionManager, i_Uid, i_Pwd, null);

                // init version
                m_IsVirtualCenter = (m_ServiceInstanceContent.about.apiType == "VirtualCenter");
                m_ApiVersion = m_ServiceInstanceContent.about.apiVersion;
            }
            catch (System.Exception e)
            {
                // connection problem
                m_ServiceInstanceContent = null;

                // A failure can come after the stub exists, for example at Login, so the stub is
                // released and the getters report a disconnected object; the error is rethrown as
                // VicException with only its message.
                if (m_SoapService != null)
                {
                    m_SoapService.Dispose();
                    m_SoapService = null;
                }

                throw new VicException(e.Message);
            }

            // These are saved only after login succeeds, so a failed reconnect keeps the previous
            // settings for the next attempt.
            m_OriginalHost = i_Host;
            m_OriginalPort = i_Port;
            m_OriginalSSL = i_UseSSL;
            m_OriginalUid = i_Uid;
            m_OriginalPwd = i_Pwd;
            m_OriginalProxy = i_Proxy;
            m_OriginalProxyPort = i_ProxyPort;
            m_OriginalProxyUser = i_ProxyUser;
            m_OriginalProxyPwd = i_ProxyPassword;
        }

        public bool RestoreIfNecessary()
        {
            try
            {
                // CurrentTime serves as a cheap liveness probe, and any exception is taken as a
                // lost session, including the NullReferenceException from a null stub after
                // Dispose.
                m_SoapService.CurrentTime(m_VimServiceInstance);
                return false;
            }
            catch
            {
                // A failed reconnect escapes from inside the catch as VicException; true tells the
                // caller a new session was made.
                connectImpl(m_OriginalHost, m_OriginalPort, m_OriginalSSL, m_OriginalUid, m_OriginalPwd, m_OriginalProxy, m_OriginalProxyPort, m_OriginalProxyUser, m_OriginalProxyPwd);
                return true;
            }
        }

        private System.Net.WebProxy GetWebProxy(string proxy, int port, string proxyUser, string proxyPassword)
        {
            // There are three cases: port 0 gives null, an empty host gives an address-less
            // WebProxy that means no proxy, and otherwise the proxy is host:port with either the
            // current user's credentials or proxyUser's.
            if (port == 0)
                // no proxy settings -- proxy object will be taken from IE settings
                return null;

            if (String.IsNullOrEmpty(proxy))
                // do not use proxy server
                return new System.Net.WebProxy();

            System.Net.WebProxy webProxy = new System.Net.WebProxy(proxy, port);
            if (String.IsNullOrEmpty(proxyUser))
            {
                // use current user's credentials
                webProxy.UseDefaultCredentials = true;
                return webProxy;
            }

            // has credentials
            if (proxyPassword == null)
                proxyPassword = "";

            // A null password is sent as empty, and local addresses also go through the proxy.
            webProxy.BypassProxyOnLocal = false;
            webProxy.Credentials = new NetCredential(proxyUser, proxyPassword);
            return webProxy;
        }

        private bool RemoteCertificateValidationCallback(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            // Every handshake result is traced, and the certificate is accepted only when no
            // policy errors were reported.
            System.Diagnostics.Trace.WriteLine(sslPolicyErrors);
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }

        private class NetCredential : System.Net.ICredentials
        {
            private System.Net.NetworkCredential m_creds;

            public NetCredential(string user, string password)
            {
                string domain = "";
                // DOMAIN\name gives domain DOMAIN and user name; any other count of non-empty
                // parts keeps the whole string as the user with an empty domain.
                string[] userParts = user.Split(new char[] { '\\' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (userParts.Length == 2)
                {
                    domain = userParts[0];
                    user = userParts[1];
                }

                m_creds = new System.Net.NetworkCredential(user, password, domain);
            }

            public System.Net.NetworkCredential GetCredential(System.Uri uriObj, string authenticationType)
            {
                return m_creds;
            }
        }
    }
}
