/*
 * Resolves a machine's site ID from configured "pattern,siteName" mappings and falls back to a
 * default. The mapping text is parsed once at construction. Records without exactly one comma, or
 * whose site name the ISiteMap cannot find, are logged as warnings and skipped. Z tries each kept
 * mapping in order against the machine's original folder path and then its machine name. It then
 * looks the winning site up again to get the site ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CalnoRix.ZalriVio.Client.FolderTreeSync;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using CalnoRix.ZalriVio.Client.Interfaces;

namespace A
{
    internal class NGY : GGY
    {
        public NGY(ISiteMap siteMap, string siteMappings, OFY logService)
        {
            _siteMap = siteMap;
            _mainExtensionLogService = logService;
            _siteNameByPattern = BuildSiteMappingCollection(siteMappings);
        }

        private readonly IEnumerable<(string pattern, string siteName)> _siteNameByPattern;
        private readonly ISiteMap _siteMap;
        private readonly OFY _mainExtensionLogService;

        private IEnumerable<(string pattern, string siteName)> BuildSiteMappingCollection(string mappingString)
        {
            if (mappingString == null)
            {
                return Enumerable.Empty<(string, string)>();
            }

            // Records are split on Environment.NewLine, so the line ending the text must use
            // depends on the platform the code runs on.
            string[] records = mappingString.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            List<(string, string)> mappingCollection = new List<(string, string)>();

            foreach (string record in records)
            {
                string[] parsedMapping = record.Split(',');

                if (parsedMapping.Length == 2)
                {
                    // Unknown site names never enter the collection. Z still looks each site up
                    // again and returns the default when that lookup gives null.
                    if (_siteMap.GetSiteBySiteName(parsedMapping[1].Trim()) == null)
                    {
                        _mainExtensionLogService.L($"Site Name: {parsedMapping[1].Trim()} does not exists and mapping {parsedMapping[0].Trim()} will not be applied.");
                        continue;
                    }

                    (string pattern, string siteName) tuple = (parsedMapping[0].Trim(), parsedMapping[1].Trim());
                    mappingCollection.Add(tuple);
                    _mainExtensionLogService.Z($"Site mapping with pattern = {tuple.pattern}, SiteName = {tuple.siteName} is correct and will be processed.");
                    continue;
                }

                _mainExtensionLogService.L($"Site mapping record {record} is not valid and will not be applied.");
            }

            return mappingCollection;
        }

        private bool TryToMatchMachineDetailsRecordToSitePattern(MachineDetails machineDetails, out string siteName)
        {
            siteName = null;

            foreach (var mapping in _siteNameByPattern)
            {
                // Uses the same wildcard rule as the DNS mappings: "*" matches any run of
                // characters, and the pattern may match anywhere, ignoring case. Unlike the DNS
                // lookup, the machine name is tested even when it has no dot.
                string checkPattern = $".*{Regex.Escape(mapping.pattern).Replace("\\*", ".*")}.*";

                // Within one mapping, the folder path is tested before the machine name. The first
                // mapping that matches on either value wins.
                if (Regex.IsMatch(machineDetails.FolderPathMapping.OriginalFolderPath, checkPattern, RegexOptions.IgnoreCase))
                {
                    siteName = mapping.siteName;
                    return true;
                }

                if (Regex.IsMatch
                (
                    Utils.GetMachineName(machineDetails),
                    checkPattern,
                    RegexOptions.IgnoreCase
                ))
                {
                    siteName = mapping.siteName;
                    return true;
                }
            }

            return false;
        }

        public string Z(MachineDetails machineDetails, string defaultSiteId)
        {
            if (TryToMatchMachineDetailsRecordToSitePattern(machineDetails, out var siteName))
            {
                var siteModel = _siteMap.GetSiteBySiteName(siteName);
                if (siteModel != null)
                {
                    return siteModel.SiteId;
                }
            }

            return defaultSiteId;
        }
    }
}
