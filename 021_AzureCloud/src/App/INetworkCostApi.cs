/*
 * Requests network cost data asynchronously, taking an authentication header, a ReportRequest body
 * and a cancellation token, and returning a NetworkCostDataAzureResponse.
 */
using AzureCloud.API.Models;
using AzureCloud.API.Models.CostDetailsReportRecords;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace App
{
    internal interface INetworkCostApi
    {
        Task<NetworkCostDataAzureResponse>
            GetNetworkCostData(
                AuthenticationHeaderValue authenticationHeaderValue,
                ReportRequest azureBody,
                CancellationToken cancellationToken);
    }
}
