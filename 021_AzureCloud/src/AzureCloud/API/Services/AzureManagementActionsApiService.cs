/*
 * Sends virtual machine power actions and session host drain-mode changes to the Azure management
 * REST API and returns each outcome as an AzureQueryResultItem. Each public action logs the call,
 * builds an absolute URL from the resource id, an action path and an api-version query taken from
 * settings, and passes it with an HTTP verb to MakeQuery. MakeQuery creates a client with a
 * 30-second timeout, adds a bearer token from the token balancer, sends the request and records
 * the status, status code, body and elapsed time. The drain-mode calls send a PATCH whose JSON
 * body sets properties.allowNewSession.
 */
using AzureCloud.API.Http;
using System.Threading.Tasks;
using System;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using AzureCloud.API.Models;
using AzureCloud.API.Interfaces;
using System.Diagnostics;
using System.Threading;
using AzureCloud.API.Settings;

namespace AzureCloud.API.Services
{
    public class AzureManagementActionsApiService : IAzureManagementActionsApiService
    {
        private readonly SettingsAccessor _settingsAccessor;
        private readonly IAccessTokenBalancer _accessTokenBalancer;
        private readonly IHttpClientFactory _httpClientFactory;
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(AzureManagementActionsApiService));
        /// <summary>
        /// Passed with every relative path to AzureConstants.GetAbsoluteApiUrl to build the request
        /// URL.
        /// </summary>
        private readonly ConnectionType _apiConnectionType;
        /// <summary>
        /// Used both to build the HttpMethod for the PATCH request and as a switch label in
        /// MakeQuery, so callers must pass exactly this string.
        /// </summary>
        private const string PatchVerb = "PATCH";
        /// <summary>
        /// Shared by every call on this instance; its token goes to the token fetch and to the GET
        /// and POST sends.
        /// </summary>
        private readonly CancellationTokenSource _cts = new CancellationTokenSource();

        public AzureManagementActionsApiService(SettingsAccessor settingsAccessor, IAccessTokenBalancer accessTokenBalancer, IHttpClientFactory httpClientFactory, ConnectionType connectionType)
        {
            _settingsAccessor = settingsAccessor;
            _accessTokenBalancer = accessTokenBalancer;
            _httpClientFactory = httpClientFactory;
            _apiConnectionType = connectionType;
        }

        public async Task<AzureQueryResultItem> MachineRestart(string machineId)
        {
            Log.Debug("action='MachineRestart' machineId=" + machineId);
            // For a machineId ending in "/virtualMachines/vm1", the relative path becomes
            // ".../vm1/restart?" plus the configured api-version text; the POST is sent with no
            // body because no data is passed.
            return await MakeQuery(AzureConstants.GetAbsoluteApiUrl(_apiConnectionType, machineId + "/restart?" + _settingsAccessor.GetApiVersion(AzureConstants.ApiVersion)), "POST");
        }

        public async Task<AzureQueryResultItem> MachinePowerOn(string machineId)
        {
            Log.Debug("action='MachinePowerOn' machineId=" + machineId);
            return await MakeQuery(AzureConstants.GetAbsoluteApiUrl(_apiConnectionType, machineId + "/start?" + _settingsAccessor.GetApiVersion(AzureConstants.ApiVersion)), "POST");
        }

        public async Task<AzureQueryResultItem> MachinePowerOff(string machineId)
        {
            Log.Debug("action='MachinePowerOff' machineId=" + machineId);
            return await MakeQuery(AzureConstants.GetAbsoluteApiUrl(_apiConnectionType, machineId + "/powerOff?" + _settingsAccessor.GetApiVersion(AzureConstants.ApiVersion)), "POST");
        }

        public async Task<AzureQueryResultItem> MachineDeallocate(string machineId)
        {
            Log.Debug("action='MachineDeallocate' machineId=" + machineId);
            return await MakeQuery(AzureConstants.GetAbsoluteApiUrl(_apiConnectionType, machineId + "/deallocate?" + _settingsAccessor.GetApiVersion(AzureConstants.ApiVersion)), "POST");
        }

        public async Task<AzureQueryResultItem> MachineReapply(string machineId)
        {
            Log.Debug("action='MachineReapply' machineId=" + machineId);
            return await MakeQuery(AzureConstants.GetAbsoluteApiUrl(_apiConnectionType, machineId + "/reapply?" + _settingsAccessor.GetApiVersion(AzureConstants.ApiVersion)), "POST");
        }

        /// <summary>
        /// PATCH https://management.azure.com/subscriptions/{subscriptionId}/resourceGroups/{resourceGroupName}/providers/Microsoft.DesktopVirtualization/hostpools/{hostPoolName}/sessionhosts/{sessionHostName}?api-version={apiVersion}
        /// </summary>
        /// <param name="sessionHostId">'AzureSessionHost.id'</param>
        public async Task<AzureQueryResultItem> EnableDrainMode(string sessionHostId)
        {
            Log.Debug("action='EnableDrainMode' machineId=" + sessionHostId);
            // allowNewSession false stops new sessions on the host, which is what drain mode means
            // here.
            var obj = GetAllowNewSessionData(false);

            // Uses the session host api-version setting rather than the machine one, and sends the
            // resource id itself with no action suffix.
            return await MakeQuery(AzureConstants.GetAbsoluteApiUrl(_apiConnectionType, sessionHostId + "?" + _settingsAccessor.GetApiVersion(AzureConstants.PatchSessionHostApiVersion)), PatchVerb, obj);
        }

        /// <summary>
        /// PATCH https://management.azure.com/subscriptions/{subscriptionId}/resourceGroups/{resourceGroupName}/providers/Microsoft.DesktopVirtualization/hostpools/{hostPoolName}/sessionhosts/{sessionHostName}?api-version={apiVersion}
        /// </summary>
        /// <param name="sessionHostId">'AzureSessionHost.id'</param>
        public async Task<AzureQueryResultItem> DisableDrainMode(string sessionHostId)
        {
            Log.Debug("action='DisableDrainMode' machineId=" + sessionHostId);
            // allowNewSession true lets the host accept new sessions again.
            var obj = GetAllowNewSessionData(true);

            return await MakeQuery(AzureConstants.GetAbsoluteApiUrl(_apiConnectionType, sessionHostId + "?" + _settingsAccessor.GetApiVersion(AzureConstants.PatchSessionHostApiVersion)), PatchVerb, obj);
        }

        /// <summary>
        /// Newtonsoft keeps the anonymous member names, so this serializes to
        /// {"properties":{"allowNewSession":true}} or the false form.
        /// </summary>
        private object GetAllowNewSessionData(bool allowNewSession)
        {
            return new
            {
                properties = new
                {
                    allowNewSession = allowNewSession
                }
            };
        }

        private async Task<AzureQueryResultItem> MakeQuery(string queryUrl, string type, object data = null)
        {
            try
            {
                // The client is disposed in the finally below, so default headers set on it apply
                // only to this request.
                var client = _httpClientFactory.Create(AzureConstants.AzureApiClientName, TimeSpan.FromMilliseconds(30000));
                try
                {
                    var result = new AzureQueryResultItem();

                    var headers = client.DefaultRequestHeaders;

                    // Only the bearer header value is used; the token value from the tuple is
                    // discarded.
                    var (token, tempbearer) = await _accessTokenBalancer.GetAccessToken(_cts.Token);

                    headers.Authorization = tempbearer;

                    var queryTime = new Stopwatch();
                    queryTime.Start();

                    HttpResponseMessage response = null;
                    try
                    {
                        // A verb other than these three leaves response null, so reading
                        // response.Content throws and the outer catch logs and rethrows it.
                        switch (type)
                        {
                            case "GET":
                                response = await client.GetAsync(queryUrl, _cts.Token);
                                break;
                            case "POST":
                                response = await client.PostAsync(queryUrl, GetJSONStringContent(data), _cts.Token);
                                break;
                            case PatchVerb:
                                using (var message = new HttpRequestMessage(new HttpMethod(PatchVerb), queryUrl))
                                {
                                    message.Content = GetJSONStringContent(data);

                                    // This send does not receive the cancellation token used by
                                    // the GET and POST branches.
                                    response = await client.SendAsync(message);
                                }
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Send failures such as timeouts or network errors are not thrown to the
                        // caller; they come back as Faulty with TotalMilliseconds set to the 30000
                        // ms timeout rather than the measured time.
                        Log.Error("Failed on query url " + queryUrl, ex);
                        result.Status = ItemStatus.Faulty;
                        result.TotalMilliseconds = 30000;
                        return result;
                    }
                    // The body is read for error statuses too, so callers can inspect the error
                    // JSON in DataJSON.
                    var responseBody = await response.Content.ReadAsStringAsync();

                    // A non-2xx response is returned as Faulty rather than thrown, with its
                    // StatusCode kept.
                    result.Status = response.IsSuccessStatusCode ? ItemStatus.Valid : ItemStatus.Faulty;
                    result.StatusCode = response.StatusCode;
                    result.DataJSON = responseBody;

                    queryTime.Stop();
                    // Measured time covers the send and the body read.
                    result.TotalMilliseconds = queryTime.ElapsedMilliseconds;

                    return result;
                }
                finally
                {
                    client.Dispose();
                }
            }
            catch (Exception e)
            {
                // Errors outside the inner catch, such as client creation, token fetch or body
                // reading, are written to the console and rethrown with the original stack.
                Console.WriteLine(e);
                throw;
            }
        }

        private StringContent GetJSONStringContent(object data)
        {
            // Null data gives null content, so the machine actions POST with no body.
            if (data == null)
                return null;

            // The ISO date setting only affects DateTime members; the drain-mode bodies carry just
            // a boolean.
            string json = JsonConvert.SerializeObject(data, new JsonSerializerSettings
            {
                DateFormatHandling = DateFormatHandling.IsoDateFormat
            });
            return new StringContent(json, Encoding.UTF8, "application/json");
        }
    }
}
