// Stand-in for a vCenter server: the vim25 SOAP endpoint (POST /sdk) on 127.0.0.1. It answers
// RetrieveServiceContent, Login and Logout, the view manager's CreateContainerView and DestroyView,
// the property collector's RetrievePropertiesEx and ContinueRetrievePropertiesEx, and the
// performance manager's QueryPerfProviderSummary, QueryAvailablePerfMetric and QueryPerf from the
// inventory it is given. It checks the user and password, keeps sessions by cookie, and answers
// anything else, or a call without a session, with a SOAP fault.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using Vim25Api;

namespace VCenterStandIn
{
    public class VCenterHost
    {
        private const string Vim = "urn:vim25";
        private const string SessionCookie = "vmware_soap_session";
        private static readonly Dictionary<string, XmlSerializer> Serializers = new Dictionary<string, XmlSerializer>();
        private readonly string _user;
        private readonly string _password;
        private readonly PropertyCollector _collector;
        private readonly HashSet<string> _sessions = new HashSet<string>();
        private readonly object _sync = new object();
        private HttpListener _listener;

        public VCenterHost(VCenterInventory inventory, string user, string password)
        {
            Inventory = inventory;
            _user = user;
            _password = password;
            _collector = new PropertyCollector(inventory);
        }

        public VCenterInventory Inventory { get; }

        /// <summary>
        /// The SDK address to give the accessor: http://127.0.0.1:PORT/sdk.
        /// </summary>
        public string Url { get; private set; }

        public void Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = "http://127.0.0.1:" + port + "/sdk";
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string body;
            int status = 200;
            try
            {
                var request = new XmlDocument();
                request.Load(context.Request.InputStream);
                var call = request.GetElementsByTagName("Body", "http://schemas.xmlsoap.org/soap/envelope/")[0].ChildNodes.OfType<XmlElement>().First();
                lock (_sync)
                    body = Call(call, context);
            }
            catch (VimFault fault)
            {
                status = 500;
                body = "<soapenv:Fault><faultcode>ServerFaultCode</faultcode><faultstring>" + SecurityElementEscape(fault.Message) +
                    "</faultstring><detail><" + fault.FaultType + "Fault xmlns=\"" + Vim + "\"/></detail></soapenv:Fault>";
            }
            byte[] bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"UTF-8\"?><soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" " +
                "xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"><soapenv:Body>" + body + "</soapenv:Body></soapenv:Envelope>");
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static string SecurityElementEscape(string text) => System.Security.SecurityElement.Escape(text);

        private string Call(XmlElement call, HttpListenerContext context)
        {
            string method = call.LocalName;
            if (method == "RetrieveServiceContent")
                return Reply(method, Inventory.serviceContent);
            if (method == "Login")
            {
                if (Text(call, "userName") != _user || Text(call, "password") != _password)
                    throw new VimFault("InvalidLogin", "Cannot complete login due to an incorrect user name or password.");
                string key = Guid.NewGuid().ToString();
                _sessions.Add(key);
                context.Response.Headers.Add("Set-Cookie", SessionCookie + "=" + key + "; Path=/");
                return Reply(method, new UserSession());
            }
            var cookie = context.Request.Cookies[SessionCookie];
            if (cookie == null || !_sessions.Contains(cookie.Value))
                throw new VimFault("NotAuthenticated", "The session is not authenticated.");
            switch (method)
            {
                case "Logout":
                    _sessions.Remove(cookie.Value);
                    return Reply<object>(method, null);
                case "CreateContainerView":
                    return Reply(method, _collector.CreateContainerView(Arg<ManagedObjectReference>(call, "container"),
                        Args<string>(call, "type"), XmlConvert.ToBoolean(Text(call, "recursive"))));
                case "DestroyView":
                    _collector.DestroyView(Arg<ManagedObjectReference>(call, "_this"));
                    return Reply<object>(method, null);
                case "RetrievePropertiesEx":
                    return Reply(method, _collector.Retrieve(Args<PropertyFilterSpec>(call, "specSet"), Arg<RetrieveOptions>(call, "options")));
                case "ContinueRetrievePropertiesEx":
                    return Reply(method, _collector.Continue(Text(call, "token")));
                case "QueryPerfProviderSummary":
                    return Reply(method, _collector.QueryPerfProviderSummary(Arg<ManagedObjectReference>(call, "entity")));
                case "QueryAvailablePerfMetric":
                    string interval = Text(call, "intervalId");
                    return Reply(method, _collector.QueryAvailablePerfMetric(Arg<ManagedObjectReference>(call, "entity"),
                        interval == null ? (int?)null : XmlConvert.ToInt32(interval)));
                case "QueryPerf":
                    return Reply(method, _collector.QueryPerf(Args<PerfQuerySpec>(call, "querySpec")));
                default:
                    throw new VimFault("MethodNotFound", "The method " + method + " is not served here.");
            }
        }

        private static IEnumerable<XmlElement> Elements(XmlElement call, string name)
        {
            return call.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == name);
        }

        private static string Text(XmlElement call, string name)
        {
            return Elements(call, name).FirstOrDefault()?.InnerText;
        }

        private static T Arg<T>(XmlElement call, string name)
        {
            return Args<T>(call, name).FirstOrDefault();
        }

        private static T[] Args<T>(XmlElement call, string name)
        {
            if (typeof(T) == typeof(string))
                return Elements(call, name).Select(e => (T)(object)e.InnerText).ToArray();
            var serializer = Serializer(typeof(T), name);
            return Elements(call, name).Select(e => (T)serializer.Deserialize(new XmlNodeReader(e))).ToArray();
        }

        private static XmlSerializer Serializer(Type type, string root)
        {
            lock (Serializers)
            {
                XmlSerializer serializer;
                if (!Serializers.TryGetValue(type.FullName + "|" + root, out serializer))
                    Serializers[type.FullName + "|" + root] = serializer = new XmlSerializer(type, null, new Type[0], new XmlRootAttribute(root) { Namespace = Vim }, Vim);
                return serializer;
            }
        }

        private static string Reply<T>(string method, T value)
        {
            var text = new StringBuilder();
            using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
                Serializer(typeof(Response<T>), method + "Response").Serialize(writer, new Response<T> { returnval = value });
            return text.ToString();
        }
    }

    public class Response<T>
    {
        [XmlElement("returnval")]
        public T returnval;
    }
}
