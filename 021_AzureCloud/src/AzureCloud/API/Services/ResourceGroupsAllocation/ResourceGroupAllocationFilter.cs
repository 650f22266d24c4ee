/*
 * Decides whether a resource group belongs to a connection's collecting rules and logs the reasons
 * either way. Run checks the exclusion list first and stops there on a match. Otherwise a group is
 * kept if the inclusion list names it, or if its location passes the region check and its name
 * passes the wildcard check. Reasons gathered along the way are joined into one Info log line by
 * the two print helpers.
 */
using AzureCloud.API.Models.ResourceGroups;
using AzureCloud.API.Settings;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace AzureCloud.API.Services.ResourceGroupsAllocation
{
    public class ResourceGroupAllocationFilter
    {
        private readonly ILog _log;

        public ResourceGroupAllocationFilter(ILog log)
        {
            _log = log;
        }

        public bool Run(ResourceGroup resourceGroup, AzureCollectingRulesSettingsItem collectingRulesSettings)
        {
            var inclusionList = new List<string>();
            var exclusionList = new List<string>();

            var excluded = IsExcluded(collectingRulesSettings.ExcludedResourceGroups, resourceGroup.Name);
            if (excluded)
            {
                exclusionList.Add("Resource group is in excluded list");
                PrintToLog(resourceGroup.Name, collectingRulesSettings.ConnectionName, exclusionList);
                return false;
            }

            var included = IsIncluded(collectingRulesSettings.IncludedResourceGroups, resourceGroup.Name);
            if (included)
            {
                inclusionList.Add("Resource group is in included list");
            }

            var regionMatched = IsRegionMatched(
                collectingRulesSettings.SelectedAllRegions,
                collectingRulesSettings.Regions,
                resourceGroup.Location
            );

            if (regionMatched.matched)
            {
                inclusionList.Add($"Resource group is matched by region \"{regionMatched.matchedRegion}\"");
            }

            var wildcardMatched = IsMatchedByWildecard(
                regionMatched.matched,
                collectingRulesSettings.WildcardFilter,
                resourceGroup.Name
            );

            if (wildcardMatched.matched)
            {
                inclusionList.Add($"Resource group is matched by wildcard \"{wildcardMatched.usedWildcard}\"");
            }

            // Example: regions {"westeurope"} and wildcard "prod-*" keep group "prod-api" in
            // "WestEurope". The same group in "eastus" is dropped unless the inclusion list names
            // it. A name on both lists is rejected, because the exclusion check has already
            // returned.
            var filterResult = included || (regionMatched.matched && wildcardMatched.matched);

            if (filterResult)
            {
                PrintIncludedToLog(resourceGroup.Name, collectingRulesSettings.ConnectionName, inclusionList);
            }

            if (!filterResult)
            {
                exclusionList.Add("Resource group is not matched by any criteria");
                PrintToLog(resourceGroup.Name, collectingRulesSettings.ConnectionName, exclusionList);
            }

            return filterResult;
        }

        /// <summary>
        /// Unlike IsExcluded, which needs the whole name to equal the entry's last part, entry
        /// "a\api" here also includes a group named "prod-api".
        /// </summary>
        private bool IsIncluded(ICollection<string> included, string resourceGroupName)
        {
            // An entry is the group's folder path; the name ends with its last part (a suffix match).
            return included.Any(x => resourceGroupName.EndsWith(x.Split('\\').Last(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Returns the first configured region equal to the location, ignoring case. With no match
        /// the region is null and matched is false. "&lt;All regions&gt;" is only used in the log
        /// text.
        /// </summary>
        private static (string matchedRegion, bool matched) IsRegionMatched(bool selectedAllRegions, ICollection<string> regions, string resourceRegion)
        {
            if (selectedAllRegions)
            {
                return ("<All regions>", true);
            }

            var matchedRegion = regions.FirstOrDefault(x => string.Equals(x, resourceRegion, StringComparison.OrdinalIgnoreCase));

            var isMatched = matchedRegion != null;
            return (matchedRegion, isMatched);
        }

        /// <summary>
        /// A null or empty wildcard matches every name and is logged as "*".
        /// </summary>
        private static (string usedWildcard, bool matched) IsMatchedByWildecard(bool byRegion, string wildcard, string resourceName)
        {
            if (string.IsNullOrEmpty(wildcard))
            {
                return ("*", true);
            }

            // Escape turns * into \*, which Replace turns back into .*, so * is the only wildcard
            // and other regex characters match literally. The anchors force a whole-name match,
            // e.g. "prod-*" matches "PROD-api" but not "my-prod-api".
            var pattern = "^" + Regex.Escape(wildcard).Replace("\\*", ".*") + "$";

            var isMatched = Regex.IsMatch(resourceName, pattern, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            return (wildcard, isMatched);
        }

        /// <summary>
        /// Compares the last backslash-separated part of each entry with the whole name, ignoring
        /// case, e.g. "folder\rg1" excludes "RG1" but not "rg10".
        /// </summary>
        private static bool IsExcluded(ICollection<string> excluded, string resourceGroupName)
        {
            return excluded.Any(x =>
                string.Equals(x.Split('\\').Last(), resourceGroupName, StringComparison.OrdinalIgnoreCase)
            );
        }

        private void PrintIncludedToLog(string resourceGroupName, string connectionName, ICollection<string> reasons)
        {
            var reasonsStringRepresentation = string.Join(", ", reasons);
            _log.Info($"Resource group \"{resourceGroupName}\" is included to connection \"{connectionName}\" by next reasons: {reasonsStringRepresentation}");
        }

        /// <summary>
        /// Run passes exactly one reason on each rejection path, either the exclusion-list hit or
        /// the no-criteria case.
        /// </summary>
        private void PrintToLog(string resourceGroupName, string connectionName, ICollection<string> reasons)
        {
            var reasonsStringRepresentation = string.Join(", ", reasons);
            _log.Info($"Resource group \"{resourceGroupName}\" is not included to connection \"{connectionName}\" by next reasons: {reasonsStringRepresentation}");
        }
    }
}
