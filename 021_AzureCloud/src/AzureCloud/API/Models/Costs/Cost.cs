/*
 * Turns a cost query response into a flat list of cost records for one Azure resource, keyed by a
 * normalized id and the subscription id taken from it. The constructor checks the column names
 * once, then walks each row and copies cells into a new record by column position. If any column
 * is named CostUSD in any casing, every record's currency becomes USD.
 */
using AzureCloud.API.Models.SubscriptionSourceItems;
using AzureCloud.API.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using AzureCloud.API.Models.Costs.CostSourceItems;

namespace AzureCloud.API.Models.Costs
{
    public class Cost : AzureBaseDataItem, IIdentifiable
    {
        public static new string TypeName = "AzureCost";

        private readonly string id;

        private readonly CostType costType;

        private readonly string subscriptionId;


        public string Id => id;

        public CostType CostType => costType;

        public string SubscriptionId => subscriptionId;




        private Guid _DataCollectorGeneratedGUID;
        public Guid DataCollectorGeneratedGUID
        {
            get
            {
                return _DataCollectorGeneratedGUID;
            }
            set
            {
                _DataCollectorGeneratedGUID = value;
            }
        }

        private readonly List<CostRecord> _CostRecords = new List<CostRecord>();
        public List<CostRecord> CostRecords => _CostRecords;

        public Cost(Costs costs)
        {
            if (costs == null)
                throw new ArgumentNullException(nameof(costs));

            id = costs.Id.NormalizeAzureString();

            costType = costs.CostType;

            subscriptionId = ("/" + Id).ExtractSubscriptionIdFromAzureId();

            // With no rows the object still keeps its id, cost type and subscription id, but its
            // record list stays empty.
            if (costs.properties?.rows== null)
                return;

            bool costUSDHeaderFound = false;
            // This case-insensitive check runs before the loop, so the Currency override works
            // whatever the column order.
            if (costs.properties.columns != null)
                costUSDHeaderFound = costs.properties.columns.Any(c => string.Equals(c?.name, "costusd", StringComparison.InvariantCultureIgnoreCase));

            foreach (JArray row in costs.properties.rows)
            {
                var record = new CostRecord();
                // The record is added before it is filled, so each row yields exactly one record,
                // even one with no matching columns.
                CostRecords.Add(record);
                if (costs.properties.columns != null)
                {
                    for (var col = 0; col < costs.properties.columns.Length; col++)
                    {
                        // Matching here is exact and case-sensitive, unlike the check above;
                        // unknown columns are skipped, and the cell is read from the same index in
                        // the row.
                        switch (costs.properties.columns[col].name)
                        {
                            case "Cost":
                            case "CostUSD":
                                // If both Cost and CostUSD columns exist, the later one overwrites
                                // the earlier one.
                                record.Cost = row.Value<decimal>(col);
                                record.HasCost = true;
                                break;
                            case "ResourceId":
                                record.ResouceId = row.Value<string>(col);
                                break;
                            case "ResourceLocation":
                                record.ResourceLocation = row.Value<string>(col);
                                break;
                            case "BillingMonth":
                                record.BillingMonth = row.Value<DateTime?>(col);
                                break;
                            case "Currency":
                                // With columns Cost, CostUSD, Currency and row [12.5, 13.1,
                                // "EUR"], the record gets Cost 13.1 and Currency "USD".
                                record.Currency = costUSDHeaderFound ? "USD" : row.Value<string>(col);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This returns the shared static TypeName, so reassigning that field changes the value for
        /// every instance.
        /// </summary>
        public string Type => TypeName;
    }
}
