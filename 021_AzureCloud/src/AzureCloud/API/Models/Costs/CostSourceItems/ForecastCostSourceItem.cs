/*
 * Builds a Cost Management forecast request for one subscription that sums the chosen cost measure
 * per resource group over the current calendar month. Because the month is written as explicit
 * dates, the query parameters are kept. On a read, the serialized body is rebuilt whenever the
 * month has moved on. Requests go to the forecast endpoint instead of the query endpoint inherited
 * from the base.
 */
using Newtonsoft.Json;
using System;
using App;

namespace AzureCloud.API.Models.Costs.CostSourceItems
{
    public class ForecastCostSourceItem : BaseCostSourceItem
    {
        private CostsQueryParams _queryParams;
        private const string NecessaryTimePeriod = "Custom";
        private readonly AzureDataType _dataType = AzureDataType.ForecastCosts;
        private string _defaultRequestBody = string.Empty;

        public ForecastCostSourceItem(string subscriptionId, ExportType costExportType, TotalCostName costName) : base(subscriptionId)
        {
            _queryParams = new CostsQueryParams()
            {
                type = Enum.GetName(typeof(ExportType), costExportType),
                timeframe = NecessaryTimePeriod,
                timePeriod = QueryTimePeriod.CurrentMonth,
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
                        new CostsQueryParams.Dataset.GroupingEntry(){ type = "Dimension", name = "ResourceGroupName"}
                    }
                },
                includeActualCost = true,
                includeFreshPartialCost = false
            };

            // Serializing the first body here lets a read in the same month return it without
            // rebuilding.
            _defaultRequestBody = JsonConvert.SerializeObject(_queryParams);
        }

        public override string Id => PathHelpers.JoinPaths(new string[] { ParentId, "providers/Microsoft.CostManagement/forecast" });

        public override AzureDataType DataType => _dataType;

        /// <summary>
        /// Each read recomputes the current month. If its dates differ from the stored ones, the
        /// stored parameters are updated and reserialized through the setter, which replaces the
        /// cached body. The cached body is returned in either case.
        /// </summary>
        public override string RequestBody
        {
            get
            {
                var timePeriodForCurrentCycle = QueryTimePeriod.CurrentMonth;
                if (!AreQueryTimePeriodsEqual(timePeriodForCurrentCycle))
                {
                    _queryParams.timePeriod = timePeriodForCurrentCycle;
                    RequestBody = JsonConvert.SerializeObject(_queryParams);
                }

                return _defaultRequestBody;
            }
            protected set => _defaultRequestBody = value;
        }

        /// <summary>
        /// Returns true when the stored period already matches, or when the timeframe is not
        /// Custom, since only a Custom timeframe carries explicit dates. A missing stored period
        /// counts as different, so it gets filled in.
        /// </summary>
        private bool AreQueryTimePeriodsEqual(QueryTimePeriod timePeriod)
        {
            if (!_queryParams.timeframe.Equals(NecessaryTimePeriod))
                return true;

            if (_queryParams.timePeriod == null)
                return false;

            // The from and to values are compared as formatted strings that include year and
            // month, so any change of month makes them differ and triggers a rebuild.
            if (!_queryParams.timePeriod.from.Equals(timePeriod.from))
                return false;

            return _queryParams.timePeriod.to.Equals(timePeriod.to);
        }
    }
}
