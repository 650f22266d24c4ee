/*
 * Base for resolvers that build a machine's DNS name. It parses "pattern,dns" records once at
 * construction, logging valid ones at debug level and dropping malformed ones with a warning.
 * Subclasses implement S and call P with a machine name and the original folder path; the first
 * mapping whose wildcard pattern matches either value supplies the DNS suffix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;

namespace A
{
    internal abstract class EGY
    {
        public abstract string S(MachineDetails machineDetails);

        public EGY(OFY logService, string dnsMappings)
        {
            _mainExtensionLogService = logService;
            _dnsMappingCollection = BuildDnsMappingCollection(dnsMappings);
        }
        
        private List<(string Pattern, string Dns)> BuildDnsMappingCollection(string mappingString)
        {
            if (mappingString == null)
            {
                return new List<(string Pattern, string Dns)>();
            }

            // Records are split on CRLF only, and empty lines are dropped. Each record needs
            // exactly one comma: "*prod*, corp.local" gives pattern "*prod*" and DNS "corp.local",
            // while "a,b,c" is rejected.
            string[] records = mappingString.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            List<(string, string)> mappingCollection = new List<(string, string)>();

            foreach (string record in records)
            {
                string[] parsedMapping = record.Split(',');

                if (parsedMapping.Length == 2)
                {
                    (string Pattern, string Dns) mapping = (Pattern: parsedMapping[0].Trim(), Dns: parsedMapping[1].Trim());
                    _mainExtensionLogService.Z("DNS mapping with pattern = " + mapping.Pattern + ", DNS = " + mapping.Dns + " is correct and will be processed.");
                    mappingCollection.Add(mapping);
                }
                else
                {
                    _mainExtensionLogService.L("DNS mapping record " + record + " is not valid and will not be applied.");
                }
            }

            return mappingCollection;
        }

        protected string P(string machineName, string folderPath)
        {
            // List.Find returns the first match in record order. With no match it returns the
            // default tuple, whose Dns is null.
            return _dnsMappingCollection.Find(mapping =>
            {
                // Pattern "web*" escapes to "web\*", becomes "web.*" and is wrapped as
                // ".*web.*.*". It therefore matches anywhere in the text, ignoring case.
                string pattern = $".*{Regex.Escape(mapping.Pattern).Replace("\\*", ".*")}.*";

                if (Regex.IsMatch(folderPath, pattern, RegexOptions.IgnoreCase))
                {
                    return true;
                }

                // A machine name without a dot is never tested, so for such machines only the
                // folder path can select a mapping.
                if (!machineName.Contains('.'))
                {
                    return false;
                }

                if (Regex.IsMatch(machineName, pattern, RegexOptions.IgnoreCase))
                {
                    return true;
                }

                return false;
            }).Dns;
        }

        protected readonly OFY _mainExtensionLogService;

        protected readonly List<(string Pattern, string Dns)> _dnsMappingCollection;
    }
}
