/*
 * Downloads the resource at a URL with WebClient and returns its whole body as one string,
 * disposing the client and reader afterwards.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.IO;

namespace PerfHelperAPI
{
    public class HttpsHelper : IHttpsHelper
    {
        public string LoadText(string i_Url)
        {
            using (WebClient webClient = new WebClient())
            using (StreamReader sReader = new StreamReader(webClient.OpenRead(i_Url)))
            {
                // ReadToEnd holds the entire response in memory, and errors raised by OpenRead
                // reach the caller uncaught.
                return sReader.ReadToEnd();
            }
        }
    }
}
