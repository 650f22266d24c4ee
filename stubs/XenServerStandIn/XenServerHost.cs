// Stand-in for a XenServer pool master. It answers the JSON-RPC calls of the XenAPI stub
// (POST /jsonrpc) and the rrd_updates export (GET /rrd_updates) from the inventory it is given:
// one object per class (pool, host, host_metrics, VM, VM_metrics, VM_guest_metrics, SR, PBD, VBD,
// VDI, VIF) mapping opaque references to records, and "rrd", the current value of each data
// source. It checks the password, keeps sessions, and carries out VM power and host
// enable/disable calls on the inventory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace XenServerStandIn
{
    public class XenServerHost
    {
        private const int SampleStep = 5;
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private readonly JObject _inventory;
        private readonly string _user;
        private readonly string _password;
        private readonly HashSet<string> _sessions = new HashSet<string>();
        private readonly object _sync = new object();
        private HttpListener _listener;

        public XenServerHost(JObject inventory, string user, string password)
        {
            _inventory = inventory;
            _user = user;
            _password = password;
        }

        public string BaseAddress { get; private set; }

        public int Port { get; private set; }

        public JObject Inventory { get { return _inventory; } }

        public void Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            BaseAddress = "http://127.0.0.1:" + port;
            _listener = new HttpListener();
            _listener.Prefixes.Add(BaseAddress + "/");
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
            string body, type = "application/json";
            int status = 200;
            lock (_sync)
            {
                if (context.Request.Url.AbsolutePath == "/rrd_updates")
                {
                    type = "text/xml";
                    body = RrdUpdates(context.Request, ref status);
                }
                else
                {
                    string text = new StreamReader(context.Request.InputStream).ReadToEnd();
                    body = Rpc(JObject.Parse(text)).ToString();
                }
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = type;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private JObject Rpc(JObject request)
        {
            var reply = new JObject { ["jsonrpc"] = "2.0", ["id"] = request["id"] };
            try
            {
                reply["result"] = Call((string)request["method"], (JArray)request["params"]);
            }
            catch (XenError error)
            {
                reply["error"] = new JObject { ["code"] = 1, ["message"] = error.Message, ["data"] = new JArray(error.Data) };
            }
            return reply;
        }

        private JToken Call(string method, JArray args)
        {
            string[] name = method.Split('.');
            string cls = name[0], call = name[1];
            if (method == "session.login_with_password")
            {
                if ((string)args[0] != _user || (string)args[1] != _password)
                    throw new XenError("SESSION_AUTHENTICATION_FAILED", (string)args[0], "Authentication failure");
                string session = "OpaqueRef:" + Guid.NewGuid();
                _sessions.Add(session);
                return session;
            }
            if (!_sessions.Contains((string)args[0]))
                throw new XenError("SESSION_INVALID", (string)args[0]);
            if (method == "session.logout")
            {
                _sessions.Remove((string)args[0]);
                return null;
            }

            JObject records = Records(cls);
            if (call == "get_all_records")
                return records;
            if (call == "get_by_uuid")
            {
                var found = records.Properties().FirstOrDefault(p => (string)p.Value["uuid"] == (string)args[1]);
                if (found == null)
                    throw new XenError("UUID_INVALID", cls, (string)args[1]);
                return found.Name;
            }
            var record = records[(string)args[1]] as JObject;
            if (record == null)
                throw new XenError("HANDLE_INVALID", cls, (string)args[1]);
            switch (method)
            {
                case "host.get_hostname":
                    return record["hostname"] ?? record["name_label"];
                case "host.disable":
                    record["enabled"] = false;
                    return null;
                case "host.enable":
                    record["enabled"] = true;
                    return null;
                case "VM.get_allowed_operations":
                    return new JArray(AllowedOperations(record));
            }
            if (cls != "VM" || !AllowedOperations(record).Contains(call))
                throw new XenError("OPERATION_NOT_ALLOWED", method);
            if (call == "start")
            {
                record["power_state"] = "Running";
                record["resident_on"] = (string)record["affinity"] ?? Records("host").Properties().First().Name;
            }
            else if (call.EndsWith("shutdown"))
            {
                record["power_state"] = "Halted";
                record["resident_on"] = "OpaqueRef:NULL";
            }
            return null;
        }

        private static string[] AllowedOperations(JObject vm)
        {
            switch ((string)vm["power_state"])
            {
                case "Halted":
                    return new[] { "start", "clone", "copy", "snapshot", "export" };
                case "Running":
                    return new[] { "clean_shutdown", "hard_shutdown", "clean_reboot", "hard_reboot", "pause", "suspend", "snapshot", "checkpoint" };
                case "Suspended":
                    return new[] { "hard_shutdown" };
                default:
                    return new string[0];
            }
        }

        private JObject Records(string cls)
        {
            return _inventory[cls] as JObject ?? new JObject();
        }

        /// <summary>
        /// One row for every sample step from start to now, each carrying the inventory's current
        /// data source values; a start in the future gives no rows.
        /// </summary>
        private string RrdUpdates(HttpListenerRequest request, ref int status)
        {
            string expected = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(_user + ":" + _password));
            if (request.Headers["Authorization"] != expected)
            {
                status = 401;
                return "<error>authentication required</error>";
            }
            long now = (long)(DateTime.UtcNow - Epoch).TotalSeconds / SampleStep * SampleStep;
            long start = long.Parse(request.QueryString["start"]);
            var sources = (_inventory["rrd"] as JObject ?? new JObject()).Properties().ToList();
            var rows = new List<string>();
            for (long t = now; t > start; t -= SampleStep)
                rows.Add("<row><t>" + t + "</t>" + string.Concat(sources.Select(s => "<v>" + s.Value + "</v>")) + "</row>");
            return "<xport><meta><start>" + start + "</start><step>" + SampleStep + "</step><end>" + now + "</end><rows>" + rows.Count +
                "</rows><columns>" + sources.Count + "</columns><legend>" + string.Concat(sources.Select(s => "<entry>AVERAGE:" + s.Name + "</entry>")) +
                "</legend></meta><data>" + string.Concat(rows) + "</data></xport>";
        }

        private class XenError : Exception
        {
            public XenError(params string[] data) : base(string.Join(" ", data))
            {
                Data = data;
            }

            public new string[] Data { get; private set; }
        }
    }
}
