using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;
using NutanixAccessor;
using NutanixAccessor.Records;
using NutanixDomain;
using static NutanixDomain.NutanixEnums;

namespace NutanixrAccessor
{
    /// <summary>
    /// REST client of the Prism gateway: reads entity lists and posts host and VM actions, with
    /// basic authentication. The address is the cluster's IP (Prism answers on https port 9440)
    /// or a full base address such as http://127.0.0.1:8080.
    /// </summary>
    public class NutanixAPI : IDisposable
    {
        private const string RestPath = "/PrismGateway/services/rest/";
        private const string DefaultScheme = "https://";
        private const string DefaultPort = ":9440";

        private static readonly log4net.ILog _logger
            = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private readonly string _userName;
        private readonly string _password;
        private readonly Uri _baseAddress;
        private HttpClient _client;

        public NutanixAPI(string userName, string password, string ip)
        {
            _userName = userName;
            _password = password;
            string address = ip.Contains("://") ? ip.TrimEnd('/') : DefaultScheme + ip + DefaultPort;
            _baseAddress = new Uri(address + RestPath);
            _client = new HttpClient { BaseAddress = _baseAddress };
        }

        /// <summary>
        /// Cluster list: a reply with status OK means the address and the credentials are good.
        /// </summary>
        public FolderResponse DoLogin()
        {
            var response = GetData<FolderResponse>("clusters", Enums.ApiVersion.VersionTwo, out var status);
            response.StatusCode = status;
            return response;
        }

        /// <summary>
        /// Gets one entity list. A failed request returns an empty response, and status tells why:
        /// the HTTP status, or GeneralError when the appliance could not be reached.
        /// </summary>
        public T GetData<T>(string entity, Enums.ApiVersion version, out StatusCode status, string query = null)
            where T : BaseNutanixResponse, new()
        {
            using (var request = new HttpRequestMessage(HttpMethod.Get, VersionPath(version) + entity + query))
            {
                string body = Send(request, _userName, _password, out status);
                return status == StatusCode.OK ? JsonConvert.DeserializeObject<T>(body) : new T();
            }
        }

        /// <summary>
        /// Posts an action on a host or VM under the given user's credentials (user@domain when a
        /// domain is given); without a user the collector's own credentials are used.
        /// </summary>
        public StatusCode PostData(string entity, string uuid, Enums.Action action, string userName, string password, string domain)
        {
            RequestBodyParameters parameters = GetRequestBody(action);
            if (string.IsNullOrEmpty(userName))
            {
                userName = _userName;
                password = _password;
            }
            else if (!string.IsNullOrEmpty(domain))
            {
                userName = userName + "@" + domain;
            }

            using (var request = new HttpRequestMessage(HttpMethod.Post, VersionPath(Enums.ApiVersion.VersionTwo) + entity + "/" + uuid + "/" + parameters.ActionName))
            {
                request.Content = new StringContent(parameters.Json, Encoding.UTF8, "application/json");
                Send(request, userName, password, out StatusCode status);
                return status;
            }
        }

        private static RequestBodyParameters GetRequestBody(Enums.Action action)
        {
            switch (action)
            {
                case Enums.Action.HostEnterMaintainanceMode:
                    return new RequestBodyParameters { ActionName = "enter_maintenance_mode", Json = "{}" };
                case Enums.Action.HostExitMaintainanceMode:
                    return new RequestBodyParameters { ActionName = "exit_maintenance_mode", Json = "{}" };
                case Enums.Action.ForcePowerOffVM:
                    return PowerTransition("OFF");
                case Enums.Action.ForceResetVM:
                    return PowerTransition("RESET");
                case Enums.Action.PowerOnVM:
                    return PowerTransition("ON");
                case Enums.Action.RestartGuest:
                    return PowerTransition("ACPI_REBOOT");
                case Enums.Action.ShutdownGuest:
                    return PowerTransition("ACPI_SHUTDOWN");
                default:
                    throw new ArgumentOutOfRangeException(nameof(action), action, "Unknown Nutanix action");
            }
        }

        private static RequestBodyParameters PowerTransition(string transition)
        {
            return new RequestBodyParameters
            {
                ActionName = "set_power_state",
                Json = JsonConvert.SerializeObject(new { transition })
            };
        }

        private static string VersionPath(Enums.ApiVersion version)
        {
            switch (version)
            {
                case Enums.ApiVersion.VersionOne:
                    return "v1/";
                case Enums.ApiVersion.VersionThree:
                    return "v3/";
                default:
                    return "v2.0/";
            }
        }

        private string Send(HttpRequestMessage request, string userName, string password, out StatusCode status)
        {
            request.Headers.Authorization = new AuthenticationHeaderValue("Basic",
                Convert.ToBase64String(Encoding.UTF8.GetBytes(userName + ":" + password)));
            try
            {
                // Made again after Dispose, so a collector that is stopped and started again can still call.
                if (_client == null)
                    _client = new HttpClient { BaseAddress = _baseAddress };
                using (HttpResponseMessage response = _client.SendAsync(request).GetAwaiter().GetResult())
                {
                    status = (StatusCode)(int)response.StatusCode;
                    return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Request to " + request.RequestUri + " failed: " + ex.Message);
                status = StatusCode.GeneralError;
                return null;
            }
        }

        public void Dispose()
        {
            _client?.Dispose();
            _client = null;
        }
    }
}
