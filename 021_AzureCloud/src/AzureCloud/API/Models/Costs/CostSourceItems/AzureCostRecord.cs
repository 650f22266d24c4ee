/*
 * Cost kinds, export types and total-cost names; the first member of each enum is zero and so its
 * default.
 */
namespace AzureCloud.API.Models.Costs.CostSourceItems
{
    public enum CostType
    {
        Default,
        LastMonth,
        Forecast,
        Regions,
        Annual
    }

    public enum ExportType
    {
        NotSet,
        ActualCost,
        AmortizedCost,
        Usage
    }

    public enum TotalCostName
    {
        NotSet,
        Cost,
        CostUSD
    }
}
