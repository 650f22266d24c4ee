/*
 * Looks up cost records by resource, container or subscription, and turns a Cost into string
 * collections in four variants: general, forecast, regions and annual. Collections come back
 * read-only, so callers cannot add or remove entries through them.
 */
using AzureCloud.API.Models;
using System.Collections.Generic;
using static AzureCloud.API.Models.AzureWarningsProvider;
using AzureCloud.API.Models.Costs;

namespace App
{
    internal interface ICostRecordProvider
    {
        CostRecord GetItemCostRecord(string resourceId);
        ItemsContainerCost GetContainerCostRecord(string containerId);
        IReadOnlyCollection<CostRecord> GetRegionCosts(string subscriptionId);
        IReadOnlyCollection<CostRecord> GetAnnualCosts(string subscriptionId);
        IReadOnlyCollection<string> PrepareCostData(Cost cost);
        IReadOnlyCollection<string> PrepareForecastCostData(Cost cost);
        IReadOnlyCollection<string> PrepareRegionsCostData(Cost cost);
        IReadOnlyCollection<string> PrepareAnnualCostData(Cost cost);
    }
}
