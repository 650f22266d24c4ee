/*
 * Parses newline-separated mapping records once, at construction, into tuples of mode, pattern and
 * DNS suffix, logging which records are used and which are skipped. Subclasses supply GetDnsName
 * and call FindMappedDomain to get the suffix of the first rule matching a machine name or folder
 * path.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.FolderTreeSync;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;

namespace FolderTreeSync
{
    abstract class DnsMappingBase
    {

        protected readonly IComponentLogger logger;
        protected readonly List<(BuiltInSyncMappingMode, string, string)> mappings;

        public abstract string GetDnsName(MachineDetails machine);

        public DnsMappingBase(IComponentLogger logger, string mappingText)
        {
            this.logger = logger;
            // ParseMappings writes to the logger field, so the logger must be assigned before this
            // call.
            mappings = ParseMappings(mappingText);
        }

        private List<(BuiltInSyncMappingMode, string, string)> ParseMappings(string mappingText)
        {

            var parsedMappings = new List<(BuiltInSyncMappingMode, string, string)>();

            foreach (var line in MappingRules.SplitRecords(mappingText))
            {
                if (MappingRules.TryParseMappingRecord(line, out var mode, out var pattern, out var dnsSuffix))
                {
                    logger.LogTrace(string.Format("DNS mapping with mode = {0}, pattern = {1}, DNS = {2} is correct and will be processed.", mode, pattern, dnsSuffix));
                    parsedMappings.Add((mode, pattern, dnsSuffix));
                }
                else
                    logger.LogInfo("DNS mapping record " + line + " is not valid and will not be applied.");
            }

            return parsedMappings;
        }

        protected string FindMappedDomain(string machineName, string folderPath)
        {
            // Rules are tried in record order and the first match wins. With no match,
            // FirstOrDefault returns a default tuple whose Item3 is null. Because allowShortName
            // is false, a dotless machine name cannot match by name in modes other than
            // ComputersOnly and FoldersOnly.
            return mappings.FirstOrDefault(mapping => MappingRules.MatchesPattern(mapping.Item1, mapping.Item2, machineName, folderPath, false)).Item3;
        }
    }
}
