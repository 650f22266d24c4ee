/*
 * Stores network costs keyed by string and returns the cached item for one service name.
 */
using AzureCloud.API.Models.Costs;
using log4net;
using System.Collections.Generic;

namespace App
{   
    internal interface INetworkCostCache
    {
        ResourceNetworkCostDataItem GetResourceNetworkCost(string serviceName);
        void CacheNetworkCosts(Dictionary<string, ResourceNetworkCostDataItem> costReportData);
    }
}
