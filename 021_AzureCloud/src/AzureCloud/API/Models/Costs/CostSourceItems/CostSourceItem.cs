/*
 * Builds a fixed Cost Management query for one subscription that sums the chosen cost measure over
 * the billing month to date, with one total per resource id. The body is serialized once in the
 * constructor and returned unchanged on every read.
 */
using Newtonsoft.Json;
using System;

namespace AzureCloud.API.Models.Costs.CostSourceItems
{
    /// <summary> 
    /// A SourceItem for retrieving data about microsoft.costmanagement/query 
    /// </summary> 
    public class CostSourceItem : BaseCostSourceItem
    {
        private readonly AzureDataType _dataType = AzureDataType.Costs;

        public CostSourceItem(string subscriptionId, ExportType costExportType, TotalCostName costName) : base(subscriptionId)
        {
            // Enum.GetName turns the export type and cost name into their member names as strings;
            // granularity None asks for one total per group rather than rows per period.
            var query = new CostsQueryParams()
            {
                type = Enum.GetName(typeof(ExportType), costExportType),
                timeframe = "BillingMonthToDate",
                dataset = new CostsQueryParams.Dataset()
                {
                    granularity = "None",
                    aggregation = new CostsQueryParams.Dataset.Aggregation()
                    {
                        totalCost = new CostsQueryParams.Dataset.Aggregation.TotalCost()
                        {
                            name = Enum.GetName(typeof(TotalCostName), costName),
                            function = "Sum"
                        }
                    },
                    grouping = new CostsQueryParams.Dataset.GroupingEntry[]
                    {
                        new CostsQueryParams.Dataset.GroupingEntry(){ type = "Dimension", name = "ResourceId"}
                    }
                }
            };
            // Storing the serialized body once is enough here because the timeframe is a named
            // relative period, so the body holds no explicit dates that could go stale.
            RequestBody = JsonConvert.SerializeObject(query);
        }

        public override AzureDataType DataType => _dataType;
    }
}
