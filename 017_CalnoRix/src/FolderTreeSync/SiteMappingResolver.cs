/*
 * Resolves a machine to a site id using site mapping rules. At construction, records are parsed
 * with MappingRules and kept only if the site map knows their target site name. ResolveDisplayName
 * takes the first rule whose pattern matches the machine's name or original folder path. It then
 * looks the site up again and returns its SiteId, or the given default id.
 */
using System.Collections.Generic;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.FolderTreeSync;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using CalnoRix.ZalriVio.Client.Interfaces;

namespace FolderTreeSync
{
    class SiteMappingResolver : IMachineNameResolver
    {

        /// <summary>
        /// Valid rules in record order, each holding a mode, a pattern and a site name.
        /// </summary>
        private readonly IEnumerable<(BuiltInSyncMappingMode, string, string)> siteMappings;
        private readonly ISiteMap siteMap;
        private readonly IComponentLogger logger;

        public SiteMappingResolver(ISiteMap siteMap, string mappingText, IComponentLogger logger)
        {
            this.siteMap = siteMap;
            this.logger = logger;
            siteMappings = ParseSiteMappings(mappingText);
        }

        private IEnumerable<(BuiltInSyncMappingMode, string, string)> ParseSiteMappings(string mappingText)
        {
            var parsedMappings = new List<(BuiltInSyncMappingMode, string, string)>();

            // Each record is checked twice: it must parse, and its site name must be found in the
            // site map. Failing either check logs the record and drops it, so it can never match
            // later.
            foreach (var record in MappingRules.SplitRecords(mappingText))
                if (!MappingRules.TryParseMappingRecord(record, out var mode, out var pattern, out var siteName))
                    logger.LogInfo($"Site mapping record {record} is not valid and will not be applied.");
                else if (siteMap.GetSiteBySiteName(siteName) == null)
                    logger.LogInfo($"Site Name: {siteName} does not exists and mapping {pattern} will not be applied.");
                else
                {
                    parsedMappings.Add((mode, pattern, siteName));
                    logger.LogTrace($"Site mapping with mode = {mode}, pattern = {pattern}, SiteName = {siteName} is correct and will be processed.");
                }

            return parsedMappings;
        }

        private bool TryFindSiteName(MachineDetails machine, out string siteName)
        {
            siteName = null;

            // The first matching rule in record order wins, and later rules are not checked.
            foreach ((BuiltInSyncMappingMode, string, string) mapping in siteMappings)
            {
                var machineName = Utils.GetMachineName(machine);
                var folderPath = machine.FolderPathMapping.OriginalFolderPath;
                
                // allowShortName is true, so unlike the DNS mappings a dotless machine name can
                // match by name in every mode.
                if (MappingRules.MatchesPattern(mapping.Item1, mapping.Item2, machineName, folderPath, true))
                {
                    siteName = mapping.Item3;
                    return true;
                }
            }

            return false;
        }

        public string ResolveDisplayName(MachineDetails machine, string defaultSiteId)
        {
            if (TryFindSiteName(machine, out var siteName))
            {
                // The site is looked up again at resolve time. If the site map no longer returns
                // one for the name, the default id is used.
                var site = siteMap.GetSiteBySiteName(siteName);   
                
                if (site != null)
                    return site.SiteId;
            }
            return defaultSiteId;
        }
    }
}
