/*
 * Builds cost query request bodies for one subscription in two ways. The last-billing-month item
 * keeps its CostsQueryParams object and serializes it afresh on every read of RequestBody, so the
 * period can be refreshed first. The region item serializes its query once in the constructor and
 * never changes it. Both ask for a summed cost whose column name comes from TotalCostName. The
 * last-month item groups the cost by ResourceId, day by day. The region item groups the
 * month-to-date cost by ResourceLocation with no time split.
 */
using AzureCloud.API.Models;
using System;
using static AzureCloud.API.Models.Costs.CostSourceItems.CostsQueryParams;

namespace AzureCloud.API.Models.Costs.CostSourceItems
{
    public class LastBillingMonthCostSourceItem : BaseCostSourceItem
    {
        /// <summary>
        /// Enum.GetName turns costExportType and costName into their member names; an undefined
        /// enum value gives null, which is then written as null in the JSON.
        /// </summary>
        public LastBillingMonthCostSourceItem(string subscriptionId, ExportType costExportType, TotalCostName costName) : base(subscriptionId)
        {
            // A Custom timeframe carries its own timePeriod, so the period is set here and set
            // again on each read of RequestBody.
            var costsQueryParams = new CostsQueryParams()
            {
                type = Enum.GetName(typeof(ExportType), costExportType),
                timeframe = "Custom",
                timePeriod = QueryTimePeriod.LastMonth,
                dataset = new Dataset()
                {
                    granularity = "Daily",
                    aggregation = new Dataset.Aggregation()
                    {
                        totalCost = new Dataset.Aggregation.TotalCost()
                        {
                            name = Enum.GetName(typeof(TotalCostName), costName),
                            function = "Sum"
                        }
                    },
                    sorting = new Dataset.SortingEntry[]
                    {
                        new Dataset.SortingEntry()
                        {
                            // Asks for the rows ordered by UsageDate, oldest day first.
                            direction = "ascending", name = "UsageDate"
                        }
                    },
                    grouping = new Dataset.GroupingEntry[]
                    {
                        new Dataset.GroupingEntry()
                        {
                            // With Daily granularity, grouping by ResourceId splits each day's
                            // summed cost per resource.
                            type = "Dimension", name = "ResourceId"
                        }
                    }
                }
            };
            // Stored unserialized so RequestBody can patch timePeriod before serializing.
            _queryParams = costsQueryParams;
        }

        private readonly CostsQueryParams _queryParams;

        /// <summary>
        /// The period is taken again at each request, so an item kept past the month asks for the
        /// month before the current one.
        /// </summary>
        public override string RequestBody
        {
            get
            {
                _queryParams.timePeriod = QueryTimePeriod.LastMonth;
                // With default settings, Newtonsoft writes the public fields under their declared
                // lowercase names, and it also writes null and false values.
                return Newtonsoft.Json.JsonConvert.SerializeObject(_queryParams);
            }
        }

        public override AzureDataType DataType
        {
            get
            {
                return AzureDataType.LastBillingMonthCosts;
            }
        }
    }


    public class RegionCostSourceItem : BaseCostSourceItem
    {
        /// <summary>
        /// The body is fixed at construction; unlike the last-month item, nothing is recomputed
        /// when RequestBody is read.
        /// </summary>
        public RegionCostSourceItem(string subscriptionId, ExportType costExportType, TotalCostName costName) : base(subscriptionId)
        {
            // BillingMonthToDate leaves timePeriod and sorting unset, so both serialize as null.
            var costsQueryParams = new CostsQueryParams()
            {
                type = Enum.GetName(typeof(ExportType), costExportType),
                timeframe = "BillingMonthToDate",
                dataset = new Dataset()
                {
                    granularity = "None",
                    aggregation = new Dataset.Aggregation()
                    {
                        totalCost = new Dataset.Aggregation.TotalCost()
                        {
                            name = Enum.GetName(typeof(TotalCostName), costName),
                            function = "Sum"
                        }
                    },
                    grouping = new Dataset.GroupingEntry[]
                    { 
                        new Dataset.GroupingEntry()
                        {
                            // Granularity None combined with ResourceLocation grouping yields one
                            // summed total per region for the month so far.
                            type = "Dimension", name = "ResourceLocation" 
                        } 
                    }
                }
            };
            RequestBody = Newtonsoft.Json.JsonConvert.SerializeObject(costsQueryParams);
        }

        public override AzureDataType DataType
        {
            get
            {
                return AzureDataType.RegionCosts;
            }
        }
    }
}
