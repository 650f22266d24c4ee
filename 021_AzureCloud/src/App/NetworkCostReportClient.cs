/*
 * Fetches network cost data for one subscription. The request sender writes a cost details report
 * into a temporary folder named after the subscription id and returns the report path. The parser
 * reads that file, and the parsed resource groups and machines are wrapped with the subscription
 * id. The folder is created before the request and removed through the sender after parsing, so
 * calls for different subscriptions write to separate folders.
 */
using AzureCloud.API.Models.CostDetailsReportRecords;
using log4net;
using System;
using System.IO;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using AzureCloud.API.Services.CostDetailsReport.Models;

namespace App
{
    internal class NetworkCostReportClient : INetworkCostApi
    {
        private readonly IRequestSender _costDetailsReportGenerationService;
        private readonly INetworkCostClient _networkCostDataParser;

        public NetworkCostReportClient(IRequestSender costDetailsReportGenerationService, INetworkCostClient networkCostDataParser)
        {
            _costDetailsReportGenerationService = costDetailsReportGenerationService;
            _networkCostDataParser = networkCostDataParser;
        }

        private static readonly ILog _log = LogManager.GetLogger(typeof(NetworkCostReportClient));
        /// <summary>
        /// Shared root for every subscription folder, built once per process by expanding the TEMP
        /// environment variable.
        /// </summary>
        private static readonly string _costDetailsReportsFolderPath = Path.Combine(Environment.ExpandEnvironmentVariables("%TEMP%"), "ZalriVio", "CostDetailsReports");
        public static string CostDetailsReportsFolderPath => _costDetailsReportsFolderPath;

        /// <summary>
        /// Creates a separate folder for the subscription in %TEMP%\ZalriVio\CostDetailsReports\,
        /// generates the cost details report there, parses its network cost data
        /// and afterwards removes the subscription folder.
        /// </summary>
        /// <param name="authHeader"></param>
        /// <param name="subscription"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<NetworkCostDataAzureResponse> GetNetworkCostData(AuthenticationHeaderValue authHeader, ReportRequest subscription, CancellationToken cancellationToken)
        {
            var subsriptionId = subscription.SubscriptionId;
            string subscriptionFolder = Path.Combine(CostDetailsReportsFolderPath, subsriptionId);
            // CreateDirectory also creates missing parent folders and does nothing if the folder
            // already exists, so no existence check is needed before the report is written.
            var di = Directory.CreateDirectory(subscriptionFolder);

            var reportFilePath = await _costDetailsReportGenerationService.PostRequest(subscriptionFolder, authHeader, subscription, cancellationToken);

            NetworkCostData networkCostDataResult = _networkCostDataParser.GetNetworkCost(reportFilePath);

            NetworkCostDataAzureResponse azureResponse = new NetworkCostDataAzureResponse(subscription.SubscriptionId, networkCostDataResult.ResourceGroups, networkCostDataResult.Machines);

            // Runs only after the parser has finished with the report file, since that file lives
            // inside this folder.
            _costDetailsReportGenerationService.DeleteResource(subscriptionFolder);

            return azureResponse;
        }
    }
}
