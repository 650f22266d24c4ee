/*
 * Returns NetworkCostData for a given file path.
 */
using AzureCloud.API.Services.CostDetailsReport.Models;

namespace App
{
    internal interface INetworkCostClient
    {
        NetworkCostData GetNetworkCost(string filePath);
    }
}
