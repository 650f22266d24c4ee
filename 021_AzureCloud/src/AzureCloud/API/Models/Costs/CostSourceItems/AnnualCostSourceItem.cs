using Newtonsoft.Json;
using System;

namespace AzureCloud.API.Models.Costs.CostSourceItems
{
    /// <summary> 
    /// A SourceItem for retrieving data about microsoft.costmanagement/query 
    /// </summary> 
    public class AnnualCostSourceItem : BaseCostSourceItem
    {
        /// <summary>
        /// Requests monthly totals over the twelve-month Annual window.
        /// </summary>
        public AnnualCostSourceItem(string subscriptionId, ExportType costExportType, TotalCostName costName) : base(subscriptionId)
        {
            var dataQuery = new CostsQueryParams()
            {
                type = Enum.GetName(typeof(ExportType), costExportType),
                timeframe = "Custom",
                timePeriod = QueryTimePeriod.Annual,
                dataset = new CostsQueryParams.Dataset()
                {
                    granularity = "Monthly",
                    aggregation = new CostsQueryParams.Dataset.Aggregation()
                    {
                        totalCost = new CostsQueryParams.Dataset.Aggregation.TotalCost()
                        {
                            name = Enum.GetName(typeof(TotalCostName), costName),
                            function = "Sum"
                        }
                    }
                }
            };
            _dataQuery = dataQuery;
        }

        private readonly CostsQueryParams _dataQuery;

        /// <summary>
        /// The window is taken again at each request, so an item kept past the month moves with
        /// it: from is the first of the month eleven months back and to is the first of the
        /// current month.
        /// </summary>
        public override string RequestBody
        {
            get
            {
                _dataQuery.timePeriod = QueryTimePeriod.Annual;
                return JsonConvert.SerializeObject(_dataQuery);
            }
        }

        public override AzureDataType DataType => AzureDataType.AnnualCosts;
    }
}
