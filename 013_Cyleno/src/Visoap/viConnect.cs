/*
 * Opens and closes a web-service session with a virtualization management endpoint. Connect builds
 * the /sdk URL and optionally attaches a proxy with its credentials. It then fetches the service
 * content and logs in through its session manager. The cookie container carries the session on
 * later calls through Service. Disconnect logs out through the same session manager and releases
 * the client. Creating an instance installs a certificate check for the whole process.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Diagnostics;
using VimApi;

namespace Cyleno.Visoap
{
	public class ViConnect
	{							
		private VimApi.ManagedObjectReference m_svcRef;
		private VimApi.VimService m_service;
		private VimApi.ServiceContent m_svcContent; 

	  public VimApi.VimService Service
	  {
		  get { return m_service; }
	  }

	  public ServiceContent SvcContent
	  {
		  get { return m_svcContent; }
	  }

      public ViConnect()
	  {
         // The fixed ServiceInstance reference is the entry point from which the service content
         // is retrieved.
         m_svcRef= new VimApi.ManagedObjectReference
                                 { type = "ServiceInstance",
                                   Value = "ServiceInstance"};

         // ServicePointManager is process-wide, so this callback then judges every HTTPS
         // connection the process makes, not just this one.
         ServicePointManager.ServerCertificateValidationCallback = RemoteCertificateValidationCallback;
	  }

	  #region NetCredential class

	  private class NetCredential : System.Net.ICredentials
	  {
		  private NetworkCredential m_creds;

		  public NetCredential(string user, string password)
		  {
			  string domain = "";
			  string[] dom = user.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);

			  if (2 == dom.Length)
			  {
				  domain = dom[0];
				  user = dom[1];
			  }
			  m_creds = new NetworkCredential(user, password, domain);
		  }

		  public NetworkCredential GetCredential(Uri uriObj, string authenticationType)
		  {
			  // The same credential is returned for every URI and authentication scheme.
			  return m_creds;
		  }
	  }
      
	  #endregion



      public void Connect(string host, int port, bool bSSL, string uid, string pwd)
		{
			// With no proxy host and proxy port 8080, GetWebProxy returns an address-less
			// WebProxy, not null.
			Connect(host, port, bSSL, uid, pwd, null, 8080, null, null);
      }

		public void Connect(string host, int port, bool bSSL, string uid, string pwd, string proxy, int portProxy)
		{
			Connect(host, port, bSSL, uid, pwd, proxy, portProxy, null, null);
		}

		public void Connect(string host, int port, bool bSSL, string uid, string pwd, string proxy, int portProxy, string proxyUser, string proxyPassword)
      {
			
			if (port == 0)
				port = 443;

			string url = "http";
         if (bSSL) url += "s";
         
		 url += "://" + host + ":"+port+"/sdk";
      	          
         try
         {
            m_service = new VimService { Url = url,
                                         Proxy = GetWebProxy(proxy, portProxy, proxyUser, proxyPassword),
                                          CookieContainer = new CookieContainer(300, 20, 4096) };

            // Service content must be fetched before login, since it supplies the session manager
            // reference Login needs.
            m_svcContent = m_service.RetrieveServiceContent(m_svcRef);

            m_service.Login(m_svcContent.sessionManager, uid, pwd, null);
         }
         catch(System.Exception e)
         {
            // If the VimService constructor itself threw, m_service may still be null here.
            if (m_service != null)
               m_service.Dispose();

            //cleanup
            m_svcContent = null;
            m_service = null;

            // Only the message is passed on; the original exception and its stack are not
            // attached.
            throw new VicException(e.Message);
         }
      }

      public void Disconnect()
      {
         if (m_service != null)
         {
             // Logout uses the session manager stored by Connect; the stored service content is
             // not cleared here.
             m_service.Logout(m_svcContent.sessionManager);
             m_service.Dispose();
         }

         m_service = null;
      }

      /// <summary>
      /// Port 0 means no proxy and returns null. A port with an empty host gives a WebProxy with no
      /// address. A host without a user uses the default credentials. A host with a user uses those
      /// credentials, with a null password treated as empty.
      /// </summary>
      private WebProxy GetWebProxy(string proxy, int port, string proxyUser, string proxyPassword)
      {
         if(port == 0)
            return null;

         if (string.IsNullOrEmpty(proxy))
            return new WebProxy();

         var _webProxy = new WebProxy(proxy, port);

         if (string.IsNullOrEmpty(proxyUser))
         {
            _webProxy.UseDefaultCredentials = true;
            return _webProxy;
         }

         if(proxyPassword == null)
            proxyPassword = "";
         
         _webProxy.BypassProxyOnLocal = false;
         _webProxy.Credentials = new NetCredential(proxyUser, proxyPassword);
         return _webProxy;
      }

      private bool RemoteCertificateValidationCallback
        ( 
            object sender, 
            System.Security.Cryptography.X509Certificates.X509Certificate certificate,
            System.Security.Cryptography.X509Certificates.X509Chain chain,
            SslPolicyErrors sslPolicyErrors
        )
      {
         Trace.WriteLine(sslPolicyErrors);
         // Accepts the server certificate only when there are no policy errors, after writing the
         // error flags to the trace output.
         return sslPolicyErrors == SslPolicyErrors.None;
      }

	}

   public class VicException : System.Exception
   {
      /// <summary>
      /// Carries only the message text of the failure that caused it.
      /// </summary>
      public VicException(string msg) : base(msg){}
   }
}
