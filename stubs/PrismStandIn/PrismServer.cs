// Stand-in for a Nutanix Prism gateway (REST v1 and v2.0 under /PrismGateway/services/rest/).
// It answers from the inventory it is given: clusters, ha, hosts, storage_containers,
// virtual_disks, vms and snapshots, each a JSON array of v2-shaped entities. It checks basic
// authentication, pages and filters lists, shapes VMs for v1, and carries out power and
// maintenance actions on the inventory.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace PrismStandIn
{
    public class PrismServer
    {
        private const string RestPath = "/PrismGateway/services/rest/";
        private readonly JObject _inventory;
        private readonly string _authorization;
        private readonly object _sync = new object();
        private HttpListener _listener;

        public PrismServer(JObject inventory, string user, string password)
        {
            _inventory = inventory;
            _authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
        }

        /// <summary>http://127.0.0.1:port, the address to give the accessor.</summary>
        public string BaseAddress { get; private set; }

        /// <summary>Number of requests answered, refused ones included.</summary>
        public int RequestCount;

        public void Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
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

        public JObject Inventory { get { return _inventory; } }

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
            Interlocked.Increment(ref RequestCount);
            int status = 200;
            JToken body;
            try
            {
                if (context.Request.Headers["Authorization"] != _authorization)
                {
                    status = 401;
                    body = new JObject { ["message"] = "Authentication required" };
                }
                else
                {
                    lock (_sync)
                        body = Route(context.Request, ref status);
                }
            }
            catch (Exception ex)
            {
                status = 500;
                body = new JObject { ["message"] = ex.Message };
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body.ToString());
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private JToken Route(HttpListenerRequest request, ref int status)
        {
            string path = request.Url.AbsolutePath;
            if (!path.StartsWith(RestPath))
                return NotFound(ref status);
            string[] parts = path.Substring(RestPath.Length).Trim('/').Split('/');
            string version = parts[0];
            string entity = parts.Length > 1 ? parts[1] : string.Empty;

            if (request.HttpMethod == "POST" && parts.Length == 4)
                return Act(entity, parts[2], parts[3], ReadBody(request), ref status);
            if (request.HttpMethod != "GET")
                return NotFound(ref status);
            if (entity == "ha")
                return _inventory["ha"] ?? NotFound(ref status);
            var list = _inventory[entity] as JArray;
            if (list == null)
                return NotFound(ref status);

            var query = request.QueryString;
            System.Collections.Generic.IEnumerable<JObject> items = list.Children<JObject>();
            if (query["filterCriteria"] != null)
                items = Filter(items, query["filterCriteria"]);
            if (entity == "vms")
                items = version == "v1" ? items.Select(ToV1) : items.Select(vm => ToV2(vm, query));
            var all = items.ToList();

            int start = 0, length = all.Count;
            if (query["offset"] != null) start = int.Parse(query["offset"]);
            if (query["length"] != null) length = int.Parse(query["length"]);
            if (query["count"] != null)
            {
                length = int.Parse(query["count"]);
                start = (int.Parse(query["page"] ?? "1") - 1) * length;
            }
            var page = all.Skip(start).Take(length).ToList();
            var metadata = new JObject
            {
                ["grand_total_entities"] = list.Count,
                ["total_entities"] = all.Count,
                ["count"] = page.Count,
                ["start_index"] = start,
                ["end_index"] = start + page.Count,
            };
            if (version == "v1")
                metadata = new JObject
                {
                    ["grandTotalEntities"] = list.Count,
                    ["totalEntities"] = all.Count,
                    ["count"] = page.Count,
                };
            return new JObject { ["metadata"] = metadata, ["entities"] = new JArray(page) };
        }

        /// <summary>filterCriteria of the form field==value.</summary>
        private static System.Collections.Generic.IEnumerable<JObject> Filter(System.Collections.Generic.IEnumerable<JObject> items, string criteria)
        {
            string[] pair = criteria.Split(new[] { "==" }, StringSplitOptions.None);
            return items.Where(i => string.Equals(Flag(i[pair[0]]), pair[1], StringComparison.OrdinalIgnoreCase));
        }

        private static string Flag(JToken token)
        {
            if (token == null) return "0";
            if (token.Type == JTokenType.Boolean) return (bool)token ? "1" : "0";
            return token.ToString();
        }

        /// <summary>A v2 VM in the camelCase shape of v1, with its stats and guest tools.</summary>
        private static JObject ToV1(JObject vm)
        {
            return new JObject
            {
                ["uuid"] = vm["uuid"],
                ["vmName"] = vm["name"],
                ["powerState"] = ((string)vm["power_state"] ?? "unknown").ToLowerInvariant(),
                ["hostUuid"] = vm["host_uuid"],
                ["hostName"] = vm["host_name"],
                ["clusterUuid"] = vm["cluster_uuid"],
                ["ipAddresses"] = vm["ip_addresses"] ?? new JArray(),
                ["stats"] = vm["stats"] ?? new JObject(),
                ["nutanixGuestTools"] = new JObject { ["enabled"] = vm["guest_tools_enabled"] ?? false },
                ["acropolisVm"] = true,
                ["nonNdfsDetails"] = Flag(vm["is_cvm"]) == "1" ? "controller vm" : null,
                ["memoryCapacityInBytes"] = (long?)vm["memory_mb"] * 1048576,
                ["numVCpus"] = vm["num_vcpus"],
            };
        }

        /// <summary>The v2 VM with disk and NIC configuration only when asked for.</summary>
        private static JObject ToV2(JObject vm, System.Collections.Specialized.NameValueCollection query)
        {
            var copy = (JObject)vm.DeepClone();
            foreach (string key in new[] { "stats", "ip_addresses", "guest_tools_enabled", "is_cvm", "host_name" })
                copy.Remove(key);
            if (query["include_vm_disk_config"] != "true") copy.Remove("vm_disk_info");
            if (query["include_vm_nic_config"] != "true") copy.Remove("vm_nics");
            return copy;
        }

        private JToken Act(string entity, string uuid, string action, JObject body, ref int status)
        {
            var list = _inventory[entity] as JArray;
            string key = entity == "storage_containers" ? "storage_container_uuid" : "uuid";
            var item = list?.Children<JObject>().FirstOrDefault(i => (string)i[key] == uuid);
            if (item == null)
                return NotFound(ref status);
            switch (entity + "/" + action)
            {
                case "vms/set_power_state":
                    string transition = (string)body["transition"];
                    string state = (string)item["power_state"];
                    if (transition == "ON" || transition == "RESET" || transition == "ACPI_REBOOT")
                    {
                        if ((transition != "ON") != (state == "on"))
                            return Refuse(ref status, "VM " + uuid + " is " + state);
                        item["power_state"] = "on";
                    }
                    else if (transition == "OFF" || transition == "ACPI_SHUTDOWN")
                    {
                        if (state != "on")
                            return Refuse(ref status, "VM " + uuid + " is " + state);
                        item["power_state"] = "off";
                    }
                    else
                        return Refuse(ref status, "Unknown transition " + transition);
                    break;
                case "hosts/enter_maintenance_mode":
                    item["host_in_maintenance_mode"] = true;
                    item["host_maintenance_mode_reason"] = "kEnteredMaintenanceMode";
                    break;
                case "hosts/exit_maintenance_mode":
                    item["host_in_maintenance_mode"] = false;
                    item["host_maintenance_mode_reason"] = null;
                    break;
                default:
                    return NotFound(ref status);
            }
            status = 201;
            return new JObject { ["task_uuid"] = Guid.NewGuid().ToString() };
        }

        private static JObject ReadBody(HttpListenerRequest request)
        {
            using (var reader = new StreamReader(request.InputStream))
            {
                string text = reader.ReadToEnd();
                return string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
            }
        }

        private static JToken NotFound(ref int status)
        {
            status = 404;
            return new JObject { ["message"] = "Not found" };
        }

        private static JToken Refuse(ref int status, string message)
        {
            status = 400;
            return new JObject { ["message"] = message };
        }
    }
}
