// Stand-in for a NetScaler appliance: its NITRO REST API (/nitro/v1) on 127.0.0.1, answered from
// the inventory it is given: {"config": {resource: object or [objects]}, "stat": {...}}. It logs
// users in (the NITRO_AUTH_TOKEN cookie, or basic authentication), reads a resource whole, by its
// name or by "args" filters, and carries out enable, disable and kill on the inventory. Errors
// come back as NITRO does: an HTTP error with {"errorcode", "message"}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace NetScalerStandIn
{
    public class NitroHost
    {
        private const string Prefix = "/nitro/v1/";
        private static readonly string[] KeyFields = { "name", "vservername", "servicegroupname", "certkey", "filename" };
        private readonly string _user;
        private readonly string _password;
        private readonly HashSet<string> _sessions = new HashSet<string>();
        private readonly object _sync = new object();
        private HttpListener _listener;

        public NitroHost(JObject inventory, string user, string password)
        {
            Inventory = inventory;
            _user = user;
            _password = password;
        }

        public JObject Inventory { get; }

        /// <summary>
        /// The appliance's address as the accessor's service IP setting takes it: 127.0.0.1:PORT.
        /// </summary>
        public string Address { get; private set; }

        public void Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Address = "127.0.0.1:" + port;
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://" + Address + "/");
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }

        /// <summary>
        /// Ends every session, as the appliance does when they time out.
        /// </summary>
        public void ExpireSessions()
        {
            lock (_sync)
                _sessions.Clear();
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
            JObject reply;
            int status = 200;
            try
            {
                lock (_sync)
                    reply = Call(context);
            }
            catch (NitroError error)
            {
                status = error.Status;
                reply = new JObject { ["errorcode"] = error.Code, ["message"] = error.Message, ["severity"] = "ERROR" };
                if (status == 401)
                    context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"NITRO\"");
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply.ToString());
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private JObject Call(HttpListenerContext context)
        {
            var request = context.Request;
            string[] path = request.Url.AbsolutePath.Substring(Prefix.Length).Split('/').Select(Uri.UnescapeDataString).ToArray();
            string kind = path[0], resource = path.Length > 1 ? path[1] : "", name = path.Length > 2 ? path[2] : null;
            JObject body = request.HttpMethod == "POST" ? JObject.Parse(new StreamReader(request.InputStream).ReadToEnd()) : null;
            var done = new JObject { ["errorcode"] = 0, ["message"] = "Done", ["severity"] = "NONE" };

            if (kind == "config" && resource == "login")
            {
                if ((string)body["login"]["username"] != _user || (string)body["login"]["password"] != _password)
                    throw new NitroError(401, 354, "Invalid username or password");
                string session = Guid.NewGuid().ToString("N");
                _sessions.Add(session);
                context.Response.AppendCookie(new Cookie("NITRO_AUTH_TOKEN", session, "/nitro/v1"));
                done["sessionid"] = session;
                return done;
            }
            Authenticate(request);
            if (kind == "config" && resource == "logout")
            {
                _sessions.Remove(request.Cookies["NITRO_AUTH_TOKEN"]?.Value ?? "");
                return done;
            }
            if (request.HttpMethod == "POST")
            {
                Act(resource, request.QueryString["action"], (JObject)body[resource]);
                return done;
            }

            var found = Inventory[kind]?[resource];
            if (found == null)
                throw new NitroError(404, 258, "No such resource [" + resource + "]");
            if (found is JArray)
            {
                var items = ((JArray)found).Children<JObject>().Where(o => (name == null || Key(o) == name) && Matches(o, request.QueryString["args"])).ToArray();
                if (name != null && items.Length == 0)
                    throw new NitroError(404, 258, "No such resource [" + resource + ", " + name + "]");
                done[resource] = new JArray(items);
            }
            else
            {
                done[resource] = found;
            }
            return done;
        }

        private void Authenticate(HttpListenerRequest request)
        {
            var cookie = request.Cookies["NITRO_AUTH_TOKEN"];
            if (cookie != null && _sessions.Contains(cookie.Value))
                return;
            string authorization = request.Headers["Authorization"];
            if (authorization != null && authorization.StartsWith("Basic "))
            {
                string[] credentials = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6))).Split(new[] { ':' }, 2);
                if (credentials[0] == _user && credentials.Length == 2 && credentials[1] == _password)
                    return;
                throw new NitroError(401, 354, "Invalid username or password");
            }
            throw new NitroError(401, 444, "Session expired or killed. Please login again");
        }

        private static string Key(JObject item)
        {
            return KeyFields.Select(f => (string)item[f]).FirstOrDefault(v => v != null);
        }

        /// <summary>
        /// NITRO filter arguments, "key:value,key:value": every one must equal the item's field.
        /// </summary>
        private static bool Matches(JObject item, string args)
        {
            if (string.IsNullOrEmpty(args))
                return true;
            return args.Split(',').Select(a => a.Split(new[] { ':' }, 2)).All(a => a.Length == 2 && (string)item[a[0]] == Uri.UnescapeDataString(a[1]));
        }

        /// <summary>
        /// enable and disable set the state of the named resource (for "vserver", of any virtual
        /// server; for "service", also of its bindings; for "servicegroup", also of its members'
        /// bindings) in its configuration and its statistics; kill ends the matching ICA connections.
        /// </summary>
        private void Act(string resource, string action, JObject target)
        {
            if (action == "kill")
            {
                var connections = Inventory["config"]?[resource] as JArray;
                var ended = connections?.Children<JObject>().Where(c => target.Properties().All(p => JToken.DeepEquals(c[p.Name], p.Value))).ToList();
                if (ended == null || ended.Count == 0)
                    throw new NitroError(404, 258, "No such resource [" + resource + "]");
                ended.ForEach(c => c.Remove());
                return;
            }
            if (action != "enable" && action != "disable")
                throw new NitroError(400, 1091, "Invalid action [" + action + "]");
            string name = Key(target);
            bool enable = action == "enable";
            string state = resource == "servicegroup" ? (enable ? "ENABLED" : "DISABLED") : (enable ? "UP" : "OUT OF SERVICE");
            var items = new[] { "config", "stat" }.SelectMany(kind => ((JObject)Inventory[kind] ?? new JObject()).Properties())
                .Where(p => resource == "vserver" ? p.Name.EndsWith("vserver") : p.Name == resource)
                .SelectMany(p => p.Value is JArray ? p.Value.Children<JObject>() : Enumerable.Empty<JObject>())
                .Where(o => Key(o) == name).ToList();
            // The virtual servers' bindings that name this resource in the given field.
            List<JObject> Bindings(string suffix, string field) => ((JObject)Inventory["config"] ?? new JObject()).Properties()
                .Where(p => p.Name.EndsWith(suffix)).SelectMany(p => p.Value is JArray ? p.Value.Children<JObject>() : Enumerable.Empty<JObject>())
                .Where(o => (string)o[field] == name).ToList();
            // A service's state shows as well in the bindings of the virtual servers it serves.
            if (resource == "service")
                items.AddRange(Bindings("_service_binding", "servicename"));
            // A service group's members go out of service with it in the virtual servers' bindings of them.
            if (resource == "servicegroup")
                Bindings("_servicegroupmember_binding", "servicegroupname").ForEach(m => m["curstate"] = enable ? "UP" : "OUT OF SERVICE");
            if (items.Count == 0)
                throw new NitroError(404, 258, "No such resource [" + resource + ", " + name + "]");
            foreach (var item in items)
            {
                foreach (string field in new[] { "curstate", "state" })
                {
                    if (item[field] != null)
                        item[field] = state;
                }
            }
        }

        private class NitroError : Exception
        {
            public NitroError(int status, int code, string message) : base(message)
            {
                Status = status;
                Code = code;
            }

            public int Status { get; }

            public int Code { get; }
        }
    }
}
