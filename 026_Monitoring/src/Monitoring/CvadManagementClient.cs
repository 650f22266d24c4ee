using System;
using System.Diagnostics;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using ObviNex.API;
using ObviNex.API.Clients;
using log4net;
using Newtonsoft.Json;

namespace Monitoring
{
    /// <summary>
    /// Implements the CVAD Management Service API client for application, machine and delivery group management operations.
    /// Management API endpoint: https://api.cloud.com/cvad/manage
    /// </summary>
    internal class CvadManagementClient : ObviNexRestClient
    {
        private static string baseUrl => global::ObviNex.API.RegistryHelper.GetRegistryValueData<string>(global::ObviNex.API.RegistryHelper.ObviNexApi, "https://api.cloud.com") + "/cvad/manage";
        private static readonly ILog log = LogManager.GetLogger("CvadManagementClient");

        /// <summary>
        /// Initializes a new instance of the <see cref="CvadManagementClient"/> class.
        /// </summary>
        /// <param name="monitorReporter">The monitor reporter.</param>
        /// <param name="httpCallLogger">The logger for tracking HTTP calls.</param>
        /// <param name="tokenProvider">The token provider for authentication.</param>
        /// <param name="customerId">The ObviNex customer ID.</param>
        public CvadManagementClient(IMonitorReporter monitorReporter, IHttpCallLogger httpCallLogger, ITokenProvider tokenProvider, string customerId) 
            : base(monitorReporter, httpCallLogger, tokenProvider, null, customerId)
        {
            // Set after the base constructor runs, so every request this client makes uses the CWS
            // authorization scheme.
            CwsAuthSchemaEnabled = true;
        }

        /// <summary>
        /// Enables or disables a published application using the PATCH API endpoint.
        /// </summary>
        /// <param name="applicationName">The name of the application to enable or disable.</param>
        /// <param name="enable">True to enable the application, false to disable it.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        /// <example>
        /// <code>
        /// // Disable an application
        /// await client.SetApplicationEnabledAsync("TestApp", false);
        /// 
        /// // Enable an application
        /// await client.SetApplicationEnabledAsync("TestApp", true);
        /// </code>
        /// </example>
        public async Task SetApplicationEnabledAsync(string applicationName, bool enable)
        {
            try
            {
                // The name goes into the path unescaped, so a name containing '/' or '?' changes
                // which resource the request targets.
                var uri = $"{baseUrl}/Applications/{applicationName}";
                var bodyPayload = new EnabledFlag<bool>(enable);
                
                await SendPatchRequestWithTimingAsync(uri, bodyPayload, $"EnableDisableApplication: {applicationName}");
                
                log.Info($"Successfully {(enable ? "enabled" : "disabled")} application '{applicationName}'");
            }
            catch (Exception ex)
            {
                log.Error($"Failed to {(enable ? "enable" : "disable")} application '{applicationName}'", ex);
                // Rethrown after logging so the caller still sees the failure; a single failure is
                // logged at several levels.
                throw;
            }
        }

        /// <summary>
        /// Enables or disables maintenance mode for a machine using the PATCH API endpoint.
        /// </summary>
        /// <param name="machineId">The machine identifier.</param>
        /// <param name="enable">True to put the machine in maintenance mode, false to take it out of maintenance mode.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        /// <example>
        /// <code>
        /// // Put a machine in maintenance mode
        /// await client.SetMachineMaintenanceModeAsync("MACHINE-01", true);
        /// 
        /// // Take a machine out of maintenance mode
        /// await client.SetMachineMaintenanceModeAsync("MACHINE-01", false);
        /// </code>
        /// </example>
        public async Task SetMachineMaintenanceModeAsync(string machineId, bool enable)
        {
            try
            {
                // The machine id is URL-escaped so characters such as '/', '?' or spaces stay
                // inside one path segment; the application name and delivery group id are inserted
                // as given.
                var uri = $"{baseUrl}/Machines/{Uri.EscapeDataString(machineId)}";
                var bodyPayload = new MaintenanceFlag<bool>(enable);
                
                await SendPatchRequestWithTimingAsync(uri, bodyPayload, $"EnableMachineMaintenanceMode: {machineId}");
                
                log.Info($"Successfully {(enable ? "enabled" : "disabled")} maintenance mode for machine '{machineId}'");
            }
            catch (Exception ex)
            {
                log.Error($"Failed to {(enable ? "enable" : "disable")} maintenance mode for machine '{machineId}'", ex);
                throw;
            }
        }

        /// <summary>
        /// Changes the status of a delivery group using the PATCH API endpoint.
        /// </summary>
        /// <param name="deliveryGroupId">The delivery group identifier.</param>
        /// <param name="option">The option to change (Enable or MaintenanceMode).</param>
        /// <param name="enable">True to enable the option, false to disable it.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        /// <example>
        /// <code>
        /// // Enable a delivery group
        /// await client.UpdateDeliveryGroupAsync("Group1", ChangeDGOption.Enable, true);
        /// 
        /// // Set maintenance mode
        /// await client.UpdateDeliveryGroupAsync("Group1", ChangeDGOption.MaintenanceMode, true);
        /// </code>
        /// </example>
        public async Task UpdateDeliveryGroupAsync(string deliveryGroupId, ChangeDGOption option, bool enable)
        {
            try
            {
                // The id is not escaped here, unlike the machine id, so it must already be a valid
                // single path segment.
                var uri = $"{baseUrl}/DeliveryGroups/{deliveryGroupId}";
                
                // Only one flag is sent per request, so enabling a group and setting its
                // maintenance mode takes two calls; an undefined enum value throws before any
                // request is made and is logged below like a failed call.
                object bodyPayload = option switch
                {
                    ChangeDGOption.Enable => new EnabledFlag<bool>(enable),
                    ChangeDGOption.MaintenanceMode => new MaintenanceFlag<bool>(enable),
                    _ => throw new ArgumentException($"Invalid ChangeDGOption: {option}", nameof(option))
                };

                await SendPatchRequestWithTimingAsync(uri, bodyPayload, $"ChangeDeliveryGroup: {deliveryGroupId}");
                
                log.Info($"Successfully updated delivery group '{deliveryGroupId}' - {option}: {enable}");
            }
            catch (Exception ex)
            {
                log.Error($"Failed to update delivery group '{deliveryGroupId}' - {option}: {enable}", ex);
                throw;
            }
        }

        /// <summary>
        /// Sends a PATCH request with performance timing and error logging.
        /// </summary>
        /// <param name="url">The request URL.</param>
        /// <param name="body">The request payload.</param>
        /// <param name="operation">Description of the operation for logging.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        private async Task SendPatchRequestWithTimingAsync(string url, object body, string operation)
        {
            var stopwatch = Stopwatch.StartNew();
            try
            {
                var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                // PATCH has no HttpMethod constant in .NET Framework 4.8, so the method is built
                // from its name.
                var request = new HttpRequestMessage(new HttpMethod("PATCH"), url) { Content = content };
                
                log.Debug("Starting PATCH request: " + operation + " to " + url);
                
                // A transport failure or timeout throws here and goes to the catch block, so no
                // status line is logged for it.
                var response = await httpClient.SendAsync(request);
                // Stopped as soon as the response arrives, so the duration covers the round trip
                // and not the reading of an error body.
                stopwatch.Stop();
                
                log.Info($"Management API Call: {operation}, Status: {(int)response.StatusCode}, Duration: {stopwatch.ElapsedMilliseconds}ms");
                
                if (!response.IsSuccessStatusCode)
                {
                    // The error body is read before throwing so the server's reason appears in the
                    // log next to the status code.
                    var responseBody = await response.Content.ReadAsStringAsync();
                    log.Error($"PATCH request failed. Operation: {operation}, Status: {response.StatusCode}, Response: {responseBody}");
                    // Non-success statuses surface as RESTException; the catch below logs it again
                    // and rethrows it, so callers see this exception and not a generic one.
                    throw new RESTException(response);
                }
                log.Debug("PATCH request successful: " + operation);
            }
            catch (Exception ex)
            {
                // Stopping an already stopped stopwatch has no effect, so this is harmless when
                // the exception came from the status check.
                stopwatch.Stop();
                log.Error($"PATCH request exception. Operation: {operation}, Duration: {stopwatch.ElapsedMilliseconds}ms", ex);
                throw;
            }
        }
    }
}
