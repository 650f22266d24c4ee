/*
 * Posts a report request for a resource id asynchronously, getting back a string, and deletes a
 * resource by id synchronously.
 */
using AzureCloud.API.Models;
using System.Threading.Tasks;
using static AzureCloud.API.Models.AzureWarningsProvider;

namespace App
{
    internal interface IRequestSender
    {
        Task<string> PostRequest(string resourceId, System.Net.Http.Headers.AuthenticationHeaderValue authenticationHeaderValue, ReportRequest request, System.Threading.CancellationToken cancellationToken);
        void DeleteResource(string resourceId);
    }
}
