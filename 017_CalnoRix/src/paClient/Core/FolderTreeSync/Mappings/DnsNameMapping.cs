using System.Linq;
using System.Collections.Generic;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;

namespace paClient.Core.FolderTreeSync.Mappings
{
    /// <summary>
    /// Common code for applying the mappings as defined in <paramref name="mappingRecords"/>
    /// </summary>
    internal abstract partial class DnsNameMapping
    {
        /// <summary>
        /// Used during construction, so it is assigned before the mapping records are parsed.
        /// </summary>
        protected readonly IDnsNameMappingLogger _logger;

        private readonly List<(BuiltInSyncMappingMode mode, string from, string to)> _mappings;
        
        /// <summary>
        /// An empty return means the machine is left out of the folder.
        /// </summary>
        public abstract string GetDnsNameForMachine(MachineDetails machine);
        
        public DnsNameMapping(IDnsNameMappingLogger logger, string mappingRecords)
        {
            _logger = logger;
            // Parsing happens once here; later changes to the mapping text need a new instance.
            this._mappings = InitDnsNameMapping(mappingRecords);
        }

        /// <summary>
        /// Parses a string containing multiple DNS name mapping records into a list of structured mapping tuples.
        /// Each valid record (in the format "value1,value2" or "mode,value1,value2") is converted into a tuple containing the mapping mode, from, and to values.
        /// Only records matching the allowed patterns and formats are included; others are ignored and logged as incorrect.
        /// </summary>
        /// <param name="mappingRecords">A concatenated string of DNS name mapping records, separated by CRLF characters. Each record can be in "value1,value2" or "mode,value1,value2" format.</param>
        /// <returns>
        /// A list of tuples, where each tuple represents a valid DNS name mapping:<br/>
        /// <c>Item1</c> - The mapping mode (see <see cref="BuiltInSyncMappingMode"/>)<br/>
        /// <c>Item2</c> - The original DNS name substring to be replaced (from)<br/>
        /// <c>Item3</c> - The replacement DNS name (to)
        /// </returns>
        private List<(BuiltInSyncMappingMode mode, string from, string to)> InitDnsNameMapping(string mappingRecords)
        {
            // List order is record order, and GetDnsFirstPart takes the first rule that matches,
            // so earlier records win.
            var mappings = new List<(BuiltInSyncMappingMode mode, string from, string to)>();
            
            foreach (var record in DNSNameMappingParser.SplitMappingRecords(mappingRecords))
            {
                if (DNSNameMappingParser.TryParseMappingRecord(record, out var mapping,
                        out var from, out var to))
                {
                    _logger.Debug($"DNS mapping with mode = {mapping}, pattern = {from}, DNS = {to} is correct and will be processed.");
                    mappings.Add((mapping, from, to));
                }
                else
                {
                    // Invalid records are skipped one by one and never fail construction.
                    _logger.Warn($"DNS mapping record {record} is not valid and will not be applied.");
                }
            }
            return mappings;
        }

        /// <summary>
        /// Returns null when no rule matches, because FirstOrDefault on a value tuple yields
        /// default fields; callers test with IsNullOrEmpty.
        /// </summary>
        protected string GetDnsFirstPart(string dnsName, string originalFolderPath)
        {
            return _mappings.FirstOrDefault(rule => DNSNameMappingParser.IsMatchMappingRecord(rule.mode, rule.from, 
                dnsName, originalFolderPath)).to;
        }
    }
}
