/*
 * Declares the shapes that are serialized into cost request bodies. CostsQueryParams nests a
 * Dataset holding an aggregation and optional sorting and grouping arrays.
 * GenerateCostDetailsReportParams carries a metric and a period whose start and end are plain
 * strings.
 */
using AzureCloud.API.Models;
using AzureCloud.API.Models.Costs;
using Newtonsoft.Json;

namespace AzureCloud.API.Models.Costs.CostSourceItems
{
    public class GenerateCostDetailsReportParams
    {
        public string Metric { get; set; }
        public TimePeriodData TimePeriod { get; set; }

        public class TimePeriodData
        {
            /// <summary>
            /// Start and End are strings, unlike the DateTime dates in Budget, so whoever fills
            /// them chooses the date format.
            /// </summary>
            public string Start { get; set; }
            public string End { get; set; }
        }
    }

    public class CostsQueryParams
    {
        public string type;
        public string timeframe;
        public Dataset dataset;
        /// <summary>
        /// These bools default to false and are still written into the JSON when no caller sets
        /// them.
        /// </summary>
        public bool includeActualCost;
        public bool includeFreshPartialCost;
        public QueryTimePeriod timePeriod;

        public class Dataset
        {
            public string granularity;
            public Aggregation aggregation;
            /// <summary>
            /// May be left null, as the region query leaves it, and default serialization then
            /// writes it as null rather than dropping it.
            /// </summary>
            public SortingEntry[] sorting;
            public GroupingEntry[] grouping;

            public class Aggregation
            {
                public TotalCost totalCost;

                public class TotalCost
                {
                    public string name;
                    public string function;
                }
            }

            public class SortingEntry
            {
                public string direction;
                public string name;
            }

            public class GroupingEntry
            {
                public string type;
                public string name;
            }
        }
    }
}
