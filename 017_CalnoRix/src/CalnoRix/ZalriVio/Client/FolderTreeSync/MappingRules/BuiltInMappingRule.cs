/*
 * Picks a destination site for a machine from built-in site mapping rules. The constructor splits
 * the configured mapping string into records and parses each into a mode, a folder path pattern
 * and a site name. It keeps only records that parse and whose site exists in the site map, and
 * warns about the rest. ApplyMappingRule walks the kept rules in order and, on the first match
 * against the machine name and original folder path, returns that site's id. If nothing matches,
 * it returns the destination passed in.
 */
using System.Collections.Generic;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;

namespace CalnoRix.ZalriVio.Client.FolderTreeSync.MappingRules
{
    internal class BuiltInMappingRule : MappingRuleBase<IEnumerable<(BuiltInSyncMappingMode MappingMode, string FolderPathPattern, string SiteName)>>
    {
        private readonly ISiteMap _siteMap;
        private readonly Interfaces.ILogger _log;

        public BuiltInMappingRule(ISiteMap siteMap, string mappingRecord, Interfaces.ILogger log)
        {
            _siteMap = siteMap;
            _log = log;
            // Rules are validated once here, and ActiveMappingRule holds only the valid ones for
            // all later lookups.
            ActiveMappingRule = ValidateMappingRuleRecords(mappingRecord);
        }

        private IEnumerable<(BuiltInSyncMappingMode MappingMode, string FolderPathPattern, string SiteName)> ValidateMappingRuleRecords(string mappingRuleRecords)
        {
            IEnumerable<string> builtInMappingRules = SiteMappingManager.SplitSiteMappingString(mappingRuleRecords);
            List<(BuiltInSyncMappingMode, string, string)> validMappings = new List<(BuiltInSyncMappingMode MappingMode, string FolderPathPattern, string SiteName)>();

            foreach (string record in builtInMappingRules)
            {
                bool isRegexValid = SiteMappingManager.TryGetMappingParts(record, out BuiltInSyncMappingMode mode, out string pattern, out string siteName);
                if (!isRegexValid)
                {
                    _log.Warn($"Site mapping record {record} is not valid and will not be applied.");
                    continue;
                }
                // A record naming a site missing from the site map is dropped with a warning; the
                // rest of the rule set still loads.
                ClusterSiteModel siteReference = _siteMap.GetSiteBySiteName(siteName);
                if (siteReference == null)
                {
                    _log.Warn($"Site Name: {siteName} does not exists and mapping {pattern} will not be applied.");
                }
                else
                {
                    validMappings.Add((mode, pattern, siteName));
                    _log.Debug($"Site mapping with mode = {mode}, pattern = {pattern}, SiteName = {siteName} is correct and will be processed.");
                }
            }

            return validMappings;
        }

        private bool TryGetDestinationSiteName(MachineDetails sourceMachineDetails, out string destinationSiteName)
        {
            destinationSiteName = null;

            // The first match wins. With rules [pattern A to Site1, pattern B to Site2] and a
            // machine matching both, Site1 is chosen, so record order in the mapping string sets
            // priority.
            foreach ((BuiltInSyncMappingMode MappingMode, string FolderPathPattern, string SiteName) currentMappingRecord in ActiveMappingRule)
            {
                string machineName = Utils.GetMachineName(sourceMachineDetails);
                string sourceMachineFolderPath = sourceMachineDetails.FolderPathMapping.OriginalFolderPath;
                // The guest host name flag is passed as true for every rule.
                bool checkGuestHostname = true;

                if (SiteMappingManager.MatchAPath(currentMappingRecord.MappingMode, currentMappingRecord.FolderPathPattern, machineName, sourceMachineFolderPath, checkGuestHostname))
                {
                    destinationSiteName = currentMappingRecord.SiteName;
                    return true;
                }
            }

            return false;
        }

        public string ApplyMappingRule(MachineDetails sourceMachineDetails, string destinationSiteName)
        {
            string dynamicDestinationSiteName;

            if (TryGetDestinationSiteName(sourceMachineDetails, out dynamicDestinationSiteName))
            {
                // The site is looked up again at apply time; if the map no longer has it, the
                // fallback is returned. A match returns a SiteId, while the fallback is the
                // parameter value unchanged.
                ClusterSiteModel dynamicSiteReference = _siteMap.GetSiteBySiteName(dynamicDestinationSiteName);
                if (dynamicSiteReference != null)
                {
                    return dynamicSiteReference.SiteId;
                }
            }

            return destinationSiteName;
        }
    }
}
