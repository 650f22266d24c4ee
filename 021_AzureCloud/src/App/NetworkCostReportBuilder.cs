/*
 * Builds network cost figures from the usage CSV reports in one folder, both per resource and per
 * resource group. GetNetworkCost reads every record once and then makes two passes over the same
 * list. In each pass the resource lookup maps meter ids to one of four cost names and summarizes
 * costs per resource under a filter rule. The machine pass keeps only records whose consumed
 * service is the compute provider. The group pass keeps all records and then folds resource
 * summaries into their resource group. Each cost field is a sum, or null when no meter of that
 * name was found.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using AzureCloud.API.Services.CostDetailsReport.Models;
using log4net;

namespace App
{
    class NetworkCostReportBuilder : INetworkCostClient
    {

        private readonly IResourceLookup _ResourceLookup;
        private readonly ICsvRecordsReader<UsageRecord, OfferCostMap> _Reader;

        public NetworkCostReportBuilder(IResourceLookup resourceLookup)
        {
            _ResourceLookup = resourceLookup;
            // The reader is created here rather than passed in, so only the lookup comes from the
            // caller.
            _Reader = new DictionaryCache<UsageRecord, OfferCostMap>();
        }

        private static readonly ILog Logger = LogManager.GetLogger(typeof(NetworkCostReportBuilder));

        public NetworkCostData GetNetworkCost(string commonReportsDirectory)
        {

            // The records are read once and shared by both passes below, so each file is parsed
            // only once per call.
            var allReports = GetReports(commonReportsDirectory);
            var machinesCostData = GetMachinesCostData(allReports);
            var resourceGroupsCostData = GetResourceGroupsCostData(allReports);

            return new NetworkCostData { ResourceGroups = resourceGroupsCostData, Machines = machinesCostData };
        }

        private List<UsageRecord> GetReports(string commonReportsDirectory)
        {

            // A missing folder is not an error: both passes then get an empty list and return
            // empty results.
            if (!Directory.Exists(commonReportsDirectory))
            {
                Logger.Info($"Common reports folder '{commonReportsDirectory}' doesn't exist. Skip the reports processing.");
                return new List<UsageRecord>();
            }

            // Directory.GetFiles lists only the top folder, not subfolders. Every file there goes
            // to the reader whatever its extension, and the records of all files are flattened
            // into one list.
            var allReports = Directory.GetFiles(commonReportsDirectory).SelectMany(_Reader.ReadRecords).ToList();
            if (!allReports.Any())
            {
                Logger.Info($"CSV reports from '{commonReportsDirectory}' have no records to process. Skip the reports processing.");
                return new List<UsageRecord>();
            }

            return allReports;
        }

        private List<ResourceNetworkCostData> GetMachinesCostData(List<UsageRecord> allReports)
        {

            var meterDefinitions = GetMeterDefinitions();
            var matchRules = GetNetworkServiceRules();

            // Maps each meter id in the records to the name of the definition it matched. Its keys
            // are then passed on as the meter ids to summarize.
            var meterNamesById = _ResourceLookup.GetNamesById(allReports, meterDefinitions);

            // Each summary is one resource. A cost field stays null when none of that resource's
            // meters maps to its name.
            var machineCosts = _ResourceLookup.GetItemsByIds(allReports, meterNamesById.Keys, matchRules)
                .Select(summary =>
                        new ResourceNetworkCostData
                        {
                            ResourceId = summary.ResourceId,
                            InterContinentalBandwidthCost = GetMachineCost(summary, meterNamesById, "InterContinentalBandwidthCost"),
                            InterRegionBandwidthCost = GetMachineCost(summary, meterNamesById, "InterRegionBandwidthCost"),
                            GlobalNetworkRoutingBandwidthIngressCost = GetMachineCost(summary, meterNamesById, "GlobalNetworkRoutingBandwidthIngressCost"),
                            GlobalNetworkRoutingBandwidthEgressCost = GetMachineCost(summary, meterNamesById, "GlobalNetworkRoutingBandwidthEgressCost"),
                            Currency = summary.BillingCurrencyCode,
                        }).ToList();

            return machineCosts;
        }

        private List<ResourceNetworkCostData> GetResourceGroupsCostData(List<UsageRecord> allReports)
        {

            var meterDefinitions = GetMeterDefinitions();
            var matchRules = GetAllRecordsRules();

            var meterNamesById = _ResourceLookup.GetNamesById(allReports, meterDefinitions);
            var summaries = _ResourceLookup.GetItemsByIds(allReports, meterNamesById.Keys, matchRules);

            // For
            // "/subscriptions/abc/resourceGroups/RG1/providers/Microsoft.Compute/virtualMachines/vm1"
            // the match is "/subscriptions/abc/resourceGroups/RG1", which becomes the group key
            // "/subscriptions/abc/resourcegroups/rg1".
            var regularExpressionForGroups = new Regex("/subscriptions/(?<subscriptionId>[^/]+)/resourceGroups/(?<resourceGroupId>[^/]+)", RegexOptions.IgnoreCase);

            // Lowercasing the key merges ids that differ only in case into one group. Ids without
            // the subscription and resource group prefix all land in one shared group. The group's
            // currency is taken from its first summary.
            var costsForGroups =
                summaries
                .GroupBy(summary => regularExpressionForGroups.Match(summary.ResourceId).Value.ToLowerInvariant())
                .Select(resourceGroup =>
                    new ResourceNetworkCostData
                    {
                        ResourceId = resourceGroup.Key,
                        InterContinentalBandwidthCost = GetMachineCost(resourceGroup, meterNamesById, "InterContinentalBandwidthCost"),
                        InterRegionBandwidthCost = GetMachineCost(resourceGroup, meterNamesById, "InterRegionBandwidthCost"),
                        GlobalNetworkRoutingBandwidthIngressCost = GetMachineCost(resourceGroup, meterNamesById, "GlobalNetworkRoutingBandwidthIngressCost"),
                        GlobalNetworkRoutingBandwidthEgressCost = GetMachineCost(resourceGroup, meterNamesById, "GlobalNetworkRoutingBandwidthEgressCost"),
                        Currency = resourceGroup.First().BillingCurrencyCode,
                    }).ToList();

            return costsForGroups;
        }

        private decimal? GetMachineCost(IGrouping<string, ResourceSummaries.Summary> machineCosts, Dictionary<Guid, string> meterIds, string meterName)
        {
            // Sums the per-resource values that are present. Values of 1.5, null and 2.0 give 3.5,
            // while all null gives null rather than 0.
            var values = machineCosts.Select(report => GetMachineCost(report, meterIds, meterName)).Where(value => value.HasValue).ToList();

            if (!values.Any())
            {
                return null;
            }

            return values.Sum(value => value.Value);
        }

        private decimal? GetMachineCost(ResourceSummaries.Summary machineCost, Dictionary<Guid, string> meterIds, string meterName)
        {
            // The indexer throws for a meter id missing from the map, so every cost in a summary
            // must carry one of the ids passed to GetItemsByIds. The costs of every meter that
            // maps to meterName add up.
            var meterCosts = machineCost.Costs.Where(costsForMeter => meterIds[costsForMeter.MeterId] == meterName).ToList();
            // Null here, unlike a zero sum, means the resource had no meter of this name at all.
            if (!meterCosts.Any())
            {
                return null;
            }

            return meterCosts.Sum(costsForMeter => costsForMeter.Cost);
        }

        private NamedRule[] GetMeterDefinitions()
        {
            // The two bandwidth rules are split by region: an intercontinental region gives
            // InterContinentalBandwidthCost. Any other region gives InterRegionBandwidthCost, but
            // only if the subcategory contains the inter-region text. The routing rules need the
            // routing preference text in the product name and tell egress from ingress by the data
            // transfer meter name. All comparisons ignore case.
            return new[]
            {
                new NamedRule { Name = "InterContinentalBandwidthCost", Match = report => string.Equals(report.MeterCategory, CostConstants.NetworkMeterNames.Bandwidth, StringComparison.OrdinalIgnoreCase) && string.Equals(report.MeterRegion, CostConstants.IntercontinentalTransferNames.Intercontinental, StringComparison.OrdinalIgnoreCase), },
                new NamedRule { Name = "InterRegionBandwidthCost", Match = report => string.Equals(report.MeterCategory, CostConstants.NetworkMeterNames.Bandwidth, StringComparison.OrdinalIgnoreCase) && !string.Equals(report.MeterRegion, CostConstants.IntercontinentalTransferNames.Intercontinental, StringComparison.OrdinalIgnoreCase) && report.MeterSubCategory.IndexOf(CostConstants.InterRegionNames.InterRegion, StringComparison.OrdinalIgnoreCase) >= 0, },
                new NamedRule { Name = "GlobalNetworkRoutingBandwidthEgressCost", Match = report => report.ProductName.IndexOf(CostConstants.RoutingPreferenceNames.RtnPreferenceMgn, StringComparison.OrdinalIgnoreCase) >= 0 && string.Equals(report.MeterName, CostConstants.DataTransferMeterNames.StandardDataTransferOut, StringComparison.OrdinalIgnoreCase), },
                new NamedRule { Name = "GlobalNetworkRoutingBandwidthIngressCost", Match = report => report.ProductName.IndexOf(CostConstants.RoutingPreferenceNames.RtnPreferenceMgn, StringComparison.OrdinalIgnoreCase) >= 0 && string.Equals(report.MeterName, CostConstants.DataTransferMeterNames.StandardDataTransferIn, StringComparison.OrdinalIgnoreCase), },
            };
        }

        private MatchRule[] GetNetworkServiceRules()
        {
            // Limits the machine pass to records whose consumed service equals the compute
            // provider name, ignoring case.
            return new[]
            {
                new MatchRule { Match = report => string.Equals(report.ConsumedService, CostConstants.ComputeProviderNames.MicrosoftCompute, StringComparison.OrdinalIgnoreCase) },
            };
        }

        private MatchRule[] GetAllRecordsRules()
        {
            // Accepts every record, so group totals include matching meters of any consumed
            // service, not only compute.
            return new[]
            {
                new MatchRule { Match = report => true },
            };
        }
    }
}
