/*
 * Reads monitoring and configuration data from a gateway's REST interface, with one typed client
 * per endpoint. The constructor gets each client from the client provider. Stats use the UagStats
 * frequency, and the four configuration endpoints use Low. Each public query hands Fetch a fixed
 * path and a call on its own client. Fetch builds the server address from the settings and sends
 * the request. A failed response becomes a logged warning and a null result.
 */
namespace HorizonDataServices {
    using System;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using ZalriVio.Horizon.API.Interfaces;
    using ZalriVio.Horizon.API.Models;
    using ZalriVio.Horizon.API.Uag;
    using ZalriVio.Horizon.API.Uag.Contracts;
    using log4net;

    internal class UagDataService : IGatewayQueries {
        private static readonly ILog Log = LogManager.GetLogger("UagDataService");

        private readonly IHorizonClient<UagStatsResponse> statsClient;
        private readonly IHorizonClient<SystemConfigResponse> systemConfigClient;
        private readonly IHorizonClient<AdminUsersResponse> adminUsersClient;
        private readonly IHorizonClient<UagNicResponse> nicClient;
        private readonly IHorizonClient<EdgeServiceResponse> edgeServiceClient;

        public UagDataService(IClientProvider clientProvider) {
            statsClient = clientProvider.GetUagClient<UagStatsResponse>(Frequency.UagStats);
            systemConfigClient = clientProvider.GetUagClient<SystemConfigResponse>(Frequency.Low);
            adminUsersClient = clientProvider.GetUagClient<AdminUsersResponse>(Frequency.Low);
            nicClient = clientProvider.GetUagClient<UagNicResponse>(Frequency.Low);
            edgeServiceClient = clientProvider.GetUagClient<EdgeServiceResponse>(Frequency.Low);
        }

        public Task<UagStatsResponse> GetUagStats(GatewaySettings settings, CancellationToken cancellationToken) =>
            Fetch<UagStatsResponse>(settings, "/rest/v1/monitor/stats", request => statsClient.GetAsync(request));

        public Task<SystemConfigResponse> GetSystemConfig(GatewaySettings settings, CancellationToken cancellationToken) =>
            Fetch<SystemConfigResponse>(settings, "/rest/v1/config/system", request => systemConfigClient.GetAsync(request));

        public Task<AdminUsersResponse> GetAdminUsers(GatewaySettings settings, CancellationToken cancellationToken) =>
            Fetch<AdminUsersResponse>(settings, "/rest/v1/config/adminusers", request => adminUsersClient.GetAsync(request));

        public Task<UagNicResponse> GetUagNics(GatewaySettings settings, CancellationToken cancellationToken) =>
            Fetch<UagNicResponse>(settings, "/rest/v1/config/nic", request => nicClient.GetAsync(request));

        public Task<EdgeServiceResponse> GetEdgeServices(GatewaySettings settings, CancellationToken cancellationToken) =>
            Fetch<EdgeServiceResponse>(settings, "/rest/v1/config/edgeservice", request => edgeServiceClient.GetAsync(request));

        /// <summary>
        /// The class constraint lets Fetch return null for any T when the call fails.
        /// </summary>
        private async static Task<T> Fetch<T>(GatewaySettings settings, string path, Func<DataRequest, Task<DataResponse<T>>> fetch) where T:class {
            // Port falls back to 9443 when unset, so Address gw1 with no Port gives gw1:9443,
            // while Port 8443 gives gw1:8443.
            string server = $"{settings.Address}:{settings.Port ?? 9443}";
            var request = new DataRequest(path) {
                Server = server
            };

            // The delegate chooses the typed client, so Fetch holds no client of its own and
            // serves all five queries.
            var response = await fetch(request);
            // A failure does not throw here: callers get null and must check for it, and the
            // warning records the path, server, error code and error text.
            if (response.Failed) {
                Log.Warn($"Failed to get data from {path} for server {server}: {response.ErrorCode} {response.Error}");
                return null;
            }
            return response.Data;
        }
    }
}
