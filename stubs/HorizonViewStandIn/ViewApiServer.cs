// Stand-in for a Horizon connection server's View API: SOAP 1.1 over HTTP on 127.0.0.1 at
// /view-vlsi/sdk, in the urn:vdi namespace. It answers from the inventory it is given: a JSON object
// with one list per entity ("Pod", "Machine", "Session", ...), each item holding the entity's fields
// as the API names them (ids as {"id": "..."}; "@type" gives an item's xsi:type in query results).
// It signs users in with the user, password and domain it is given and keeps the session in a
// cookie, and for each call in a session it lists, gets and updates entities, runs queries page by
// page, and carries out the machine and session operations on the inventory. Anything else, a call
// outside a session or an unknown id comes back as a SOAP fault.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace HorizonViewStandIn
{
    public class ViewApiServer
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Vdi = "urn:vdi";
        private static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";
        private const string SessionCookie = "JSESSIONID";

        private readonly JObject _inventory;
        private readonly string _user;
        private readonly string _password;
        private readonly string _domain;
        private readonly object _sync = new object();
        private readonly HashSet<string> _sessions = new HashSet<string>();
        private readonly Dictionary<string, Queue<JObject>> _queries = new Dictionary<string, Queue<JObject>>();
        private HttpListener _listener;

        public ViewApiServer(JObject inventory, string user, string password, string domain)
        {
            _inventory = inventory;
            _user = user;
            _password = password;
            _domain = domain;
        }

        /// <summary>http://127.0.0.1:port/view-vlsi/sdk, the address to give the accessor.</summary>
        public string Address { get; private set; }

        public JObject Inventory => _inventory;

        public void Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Address = "http://127.0.0.1:" + port + "/view-vlsi/sdk";
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/view-vlsi/");
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            if (_listener.IsListening)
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
            int status = 200;
            XElement body;
            try
            {
                XElement operation;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    operation = XDocument.Parse(reader.ReadToEnd()).Root.Element(Soap + "Body").Elements().First();
                lock (_sync)
                    body = new XElement(Vdi + (operation.Name.LocalName + "Response"),
                        new XAttribute(XNamespace.Xmlns + "xsi", Xsi.NamespaceName),
                        Call(operation.Name.LocalName, operation, context));
            }
            catch (ViewFault fault)
            {
                status = 500;
                body = Fault(fault.Message);
            }
            catch (Exception ex)
            {
                status = 500;
                body = Fault(ex.Message);
            }
            var envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap.NamespaceName), new XElement(Soap + "Body", body));
            var bytes = Encoding.UTF8.GetBytes(envelope.ToString(SaveOptions.DisableFormatting));
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static XElement Fault(string message)
        {
            return new XElement(Soap + "Fault",
                new XElement("faultcode", "s:Server"),
                new XElement("faultstring", message));
        }

        private class ViewFault : Exception
        {
            public ViewFault(string message) : base(message) { }
        }

        private static string Value(XElement operation, string name, string child = null)
        {
            var element = operation.Elements().FirstOrDefault(e => e.Name.LocalName == name);
            if (element != null && child != null)
                element = element.Elements().FirstOrDefault(e => e.Name.LocalName == child);
            return element?.Value;
        }

        /// <summary>The answer of one operation: the returnval elements, none for a void operation.</summary>
        private IEnumerable<XElement> Call(string name, XElement operation, HttpListenerContext context)
        {
            if (name == "AuthenticationManager_Login")
            {
                if (!string.Equals(Value(operation, "username"), _user, StringComparison.OrdinalIgnoreCase)
                    || Value(operation, "password", "utf8String") != _password
                    || !string.Equals(Value(operation, "domain"), _domain, StringComparison.OrdinalIgnoreCase))
                    throw new ViewFault("Invalid user name or password");
                var session = Guid.NewGuid().ToString("N");
                _sessions.Add(session);
                context.Response.Headers.Add(HttpResponseHeader.SetCookie, SessionCookie + "=" + session + "; Path=/");
                return Enumerable.Empty<XElement>();
            }

            var cookie = context.Request.Cookies[SessionCookie];
            if (cookie == null || !_sessions.Contains(cookie.Value))
                throw new ViewFault("Session is not authenticated");
            if (name == "AuthenticationManager_Logout")
            {
                _sessions.Remove(cookie.Value);
                return Enumerable.Empty<XElement>();
            }

            int underscore = name.IndexOf('_');
            var entity = underscore < 0 ? name : name.Substring(0, underscore);
            var verb = underscore < 0 ? string.Empty : name.Substring(underscore + 1);
            if (entity == "QueryService")
                return Query(verb, operation);

            var list = _inventory[entity] as JArray ?? throw new ViewFault("Unsupported operation " + name);
            switch (verb)
            {
                case "List":
                    return list.Children<JObject>().Select(Returnval);
                case "Get":
                    return new[] { Returnval(Find(list, Value(operation, "id", "id"))) };
                case "GetInfos":
                    return Ids(operation).Select(id => Returnval(Find(list, id)));
                case "Update":
                    var item = Find(list, Value(operation, "id", "id"));
                    foreach (var update in operation.Elements().Where(e => e.Name.LocalName == "updates"))
                        Set(item, Value(update, "key"), update.Elements().First(e => e.Name.LocalName == "value"));
                    return Enumerable.Empty<XElement>();
                case "EnterMaintenanceMode":
                    SetState(Find(list, Value(operation, "id", "id")), "MAINTENANCE");
                    return Enumerable.Empty<XElement>();
                case "ExitMaintenanceMode":
                case "Recover":
                    SetState(Find(list, Value(operation, "id", "id")), "AVAILABLE");
                    return Enumerable.Empty<XElement>();
                case "RestartMachines":
                    foreach (var id in Ids(operation))
                        SetState(Find(list, id), "AVAILABLE");
                    return Enumerable.Empty<XElement>();
                case "Disconnect":
                    Set(Find(list, Value(operation, "id", "id")), "sessionData.sessionState", new XElement("value", "DISCONNECTED"));
                    return Enumerable.Empty<XElement>();
                case "Logoff":
                case "LogoffForced":
                    list.Remove(Find(list, Value(operation, "id", "id")));
                    return Enumerable.Empty<XElement>();
                default:
                    throw new ViewFault("Unsupported operation " + name);
            }
        }

        private static IEnumerable<string> Ids(XElement operation)
        {
            return operation.Elements().Where(e => e.Name.LocalName == "ids").Select(e => e.Elements().First().Value).ToList();
        }

        private static JObject Find(JArray list, string id)
        {
            return list.Children<JObject>().FirstOrDefault(o => (string)o["id"]?["id"] == id)
                ?? throw new ViewFault("Requested entity does not exist");
        }

        private static void SetState(JObject machine, string state)
        {
            Set(machine, "base.basicState", new XElement("value", state));
        }

        /// <summary>Sets the field at a dotted path, creating the objects on the way.</summary>
        private static void Set(JObject item, string path, XElement value)
        {
            var names = path.Split('.');
            var target = item;
            foreach (var name in names.Take(names.Length - 1))
                target = (JObject)(target[name] ?? (target[name] = new JObject()));
            var type = (string)value.Attribute(Xsi + "type");
            JToken token = value.Value;
            if (type != null && type.EndsWith("boolean"))
                token = value.Value == "true";
            else if (type != null && (type.EndsWith("int") || type.EndsWith("long")))
                token = long.Parse(value.Value);
            target[names.Last()] = token;
        }

        /// <summary>
        /// Create lists the entities of the definition's type, hands back the first page and keeps
        /// the rest under a new query id for GetNext; Delete drops a query.
        /// </summary>
        private IEnumerable<XElement> Query(string verb, XElement operation)
        {
            switch (verb)
            {
                case "Create":
                    var definition = operation.Elements().First(e => e.Name.LocalName == "definition");
                    var type = Value(definition, "queryEntityType");
                    int.TryParse(Value(definition, "maxPageSize"), out var pageSize);
                    var id = Guid.NewGuid().ToString("N");
                    _queries[id] = new Queue<JObject>((_inventory[type] as JArray)?.Children<JObject>().Select(o => TypedAs(o, type)) ?? Enumerable.Empty<JObject>());
                    return new[] { Page(id, pageSize) };
                case "GetNext":
                    var next = Value(operation, "id", "id");
                    if (!_queries.ContainsKey(next))
                        throw new ViewFault("Requested entity does not exist");
                    return new[] { Page(next, 0) };
                case "Delete":
                    _queries.Remove(Value(operation, "id", "id"));
                    return Enumerable.Empty<XElement>();
                case "DeleteAll":
                    _queries.Clear();
                    return Enumerable.Empty<XElement>();
                default:
                    throw new ViewFault("Unsupported operation QueryService_" + verb);
            }
        }

        private static JObject TypedAs(JObject item, string type)
        {
            var copy = (JObject)item.DeepClone();
            if (copy["@type"] == null)
                copy.AddFirst(new JProperty("@type", type));
            return copy;
        }

        private XElement Page(string id, int pageSize)
        {
            var queue = _queries[id];
            var results = new List<JObject>();
            while (queue.Count > 0 && (pageSize <= 0 || results.Count < pageSize))
                results.Add(queue.Dequeue());
            var page = new XElement(Vdi + "returnval");
            foreach (var result in results)
                page.Add(Element("results", result));
            page.Add(new XElement(Vdi + "id", new XElement(Vdi + "id", id)));
            page.Add(new XElement(Vdi + "remainingCount", queue.Count));
            return page;
        }

        private static XElement Returnval(JObject item) => Element("returnval", item);

        /// <summary>
        /// An inventory item as the API writes it: one element per field in urn:vdi, lists as
        /// repeated elements, "@type" as xsi:type.
        /// </summary>
        private static XElement Element(string name, JToken token)
        {
            var element = new XElement(Vdi + name);
            if (token is JObject item)
            {
                foreach (var property in item.Properties())
                {
                    if (property.Name == "@type")
                        element.Add(new XAttribute(Xsi + "type", (string)property.Value));
                    else if (property.Value is JArray array)
                        element.Add(array.Select(v => Element(property.Name, v)));
                    else
                        element.Add(Element(property.Name, property.Value));
                }
            }
            else if (token.Type == JTokenType.Boolean)
                element.Value = (bool)token ? "true" : "false";
            else if (token.Type == JTokenType.Date)
                element.Value = System.Xml.XmlConvert.ToString((DateTime)token, System.Xml.XmlDateTimeSerializationMode.RoundtripKind);
            else
                element.Value = token.ToString();
            return element;
        }
    }
}
