// Stand-in for the BusinessView web service (PSService.asmx, namespace
// http://services.example/BusinessView/PSService) that 008 Cyleno.BusinessView calls.
// A document/literal SOAP 1.1 responder on a free loopback port answering GetCategories and
// GetExcludedObjects from a store that the caller fills through AddCategory, AddGroup and
// AddExcludedObject. Nothing in it is fixed: an empty store answers with no result element,
// as a service returning null does.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml;

namespace BusinessViewService
{
    public class BusinessViewServer : IDisposable
    {
        const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
        const string ServiceNs = "http://services.example/BusinessView/PSService";

        class Item
        {
            public string Name, FriendlyName;
            public List<Item> Groups = new List<Item>();
        }

        readonly List<Item> categories = new List<Item>();
        readonly List<KeyValuePair<string, string>> excluded = new List<KeyValuePair<string, string>>();
        readonly HttpListener listener = new HttpListener();

        public BusinessViewServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/PSService.asmx";
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>The service's address, to be set as the client's Url.</summary>
        public string Url { get; private set; }

        public void AddCategory(string name, string friendlyName)
        {
            lock (categories) categories.Add(new Item { Name = name, FriendlyName = friendlyName });
        }

        public void AddGroup(string category, string name, string friendlyName)
        {
            lock (categories)
                categories.Find(c => c.Name == category).Groups.Add(new Item { Name = name, FriendlyName = friendlyName });
        }

        public void AddExcludedObject(string vCenterServer, string objectMoRef)
        {
            lock (categories) excluded.Add(new KeyValuePair<string, string>(vCenterServer, objectMoRef));
        }

        public void Dispose()
        {
            listener.Close();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                try { Answer(context); }
                catch (Exception e) { Reply(context, 500, w => Fault(w, e.Message)); }
            }
        }

        void Answer(HttpListenerContext context)
        {
            if (context.Request.HttpMethod != "POST" || !context.Request.Url.AbsolutePath.EndsWith("/PSService.asmx", StringComparison.OrdinalIgnoreCase))
            {
                context.Response.StatusCode = 404;
                context.Response.Close();
                return;
            }
            var request = new XmlDocument();
            request.Load(context.Request.InputStream);
            var ns = new XmlNamespaceManager(request.NameTable);
            ns.AddNamespace("soap", SoapNs);
            ns.AddNamespace("bv", ServiceNs);
            XmlElement call = (XmlElement)request.SelectSingleNode("/soap:Envelope/soap:Body/bv:*", ns);
            string method = call == null ? null : call.LocalName;
            lock (categories)
            {
                if (method == "GetCategories")
                    Reply(context, 200, w => Result(w, method, categories.Count, () => categories.ForEach(c => WriteItem(w, c))));
                else if (method == "GetExcludedObjects")
                {
                    XmlNode server = call.SelectSingleNode("bv:vCenterServer", ns);
                    string filter = server == null ? "" : server.InnerText;
                    var found = excluded.FindAll(e => filter.Length == 0 || string.Equals(e.Key, filter, StringComparison.OrdinalIgnoreCase));
                    Reply(context, 200, w => Result(w, method, found.Count, () => found.ForEach(e =>
                    {
                        w.WriteStartElement("ExcludedObject", ServiceNs);
                        w.WriteElementString("vCenterServer", ServiceNs, e.Key);
                        w.WriteElementString("ObjectMoRef", ServiceNs, e.Value);
                        w.WriteEndElement();
                    })));
                }
                else
                    Reply(context, 500, w => Fault(w, "Unknown call: " + (method ?? "none")));
            }
        }

        static void Result(XmlWriter w, string method, int count, Action items)
        {
            w.WriteStartElement(method + "Response", ServiceNs);
            if (count > 0)
            {
                w.WriteStartElement(method + "Result", ServiceNs);
                items();
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }

        static void WriteItem(XmlWriter w, Item item)
        {
            w.WriteStartElement("PartitionSerializationItem", ServiceNs);
            w.WriteElementString("Name", ServiceNs, item.Name);
            w.WriteElementString("FriendlyName", ServiceNs, item.FriendlyName);
            w.WriteStartElement("Groups", ServiceNs);
            item.Groups.ForEach(g => WriteItem(w, g));
            w.WriteEndElement();
            w.WriteEndElement();
        }

        static void Fault(XmlWriter w, string message)
        {
            w.WriteStartElement("soap", "Fault", SoapNs);
            w.WriteElementString("faultcode", "soap:Server");
            w.WriteElementString("faultstring", message);
            w.WriteEndElement();
        }

        static void Reply(HttpListenerContext context, int status, Action<XmlWriter> body)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/xml; charset=utf-8";
            using (var w = XmlWriter.Create(context.Response.OutputStream))
            {
                w.WriteStartElement("soap", "Envelope", SoapNs);
                w.WriteStartElement("soap", "Body", SoapNs);
                body(w);
                w.WriteEndElement();
                w.WriteEndElement();
            }
            context.Response.Close();
        }
    }
}
