/*
 * Validates text entered as line-separated records for folder/agent pairs and for built-in sync
 * folder mappings, where each record is comma-separated. The two IsListOfAgents overloads split
 * the text on Environment.NewLine and hand the lines to IsFolderAgentMappingValid with a per-agent
 * check: either no spaces in the name or membership in a known list. IsListOfMappedFolders passes
 * every line to ValidateListOfMappedFolders, which stops at the first bad record and returns its
 * zero-based index and reason. Empty or null input counts as valid everywhere.
 */
using ZalriVio.Common.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriVio.Core.Helpers
{
    internal static class AgentFolderMappingsHelper
    {
        /// <summary>
        /// Agent names are checked against these characters after trimming, so only inner spaces
        /// are rejected, as in "a,my agent".
        /// </summary>
        private static readonly List<char> IllegalCharacters = new List<char>() { ' ' };

        internal static bool IsListOfAgents(string agentsList)
        {
            if (string.IsNullOrEmpty(agentsList))
            {
                return true;
            }

            var folderAgentMappings = agentsList.Split(new [] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            return IsFolderAgentMappingValid(folderAgentMappings, (_, agentName) => !agentName.Any(x => IllegalCharacters.Contains(x)));
        }

        /// <summary>
        /// The check stops at the first failing line, so invalidAgentNames holds at most one name.
        /// A line without exactly one comma fails with an empty list.
        /// </summary>
        internal static bool IsListOfAgents(string agentsList, IEnumerable<string> validAgentsNames, out IEnumerable<string> invalidAgentNames)
        {
            var invalidAgents = new List<string>();
            if (string.IsNullOrEmpty(agentsList))
            {
                invalidAgentNames = Enumerable.Empty<string>();
                return true;
            }

            var folderAgentMappings = agentsList.Split(new [] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            bool result = IsFolderAgentMappingValid(folderAgentMappings, (_, agentName) =>
            {
                // The match ignores case, so "AGENT1" passes when "agent1" is listed.
                if (!validAgentsNames.Contains(agentName, StringComparer.OrdinalIgnoreCase))
                {
                    invalidAgents.Add(agentName);
                    return false;
                }
                return true;
            });

            invalidAgentNames = invalidAgents;
            return result;
        }

        //Validate collection of built-in sync model folder mappings
        internal static bool IsListOfMappedFolders(string foldersMappings, string brokerName, out string invalidValidationMessage)
        {
            invalidValidationMessage = string.Empty;
            if (string.IsNullOrEmpty(foldersMappings))
            {
                return true;
            }

            // Empty lines are kept here, unlike the agent checks. For "a\r\n\r\nb" the middle
            // empty line splits into one field and fails as index 1.
            var lines = foldersMappings.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            var (failedItemIndex, isValid, validationMessage) = ValidateListOfMappedFolders(lines, brokerName);
            if (!isValid)
            {
                invalidValidationMessage = $"Folder mapping record at index {failedItemIndex} is not valid. {validationMessage}";
                return false;
            }
            return true;
        }

        /// <summary>
        /// The result is the failing index, a validity flag and a reason. On success it is (0,
        /// true, "").
        /// </summary>
        private static (int, bool, string) ValidateListOfMappedFolders(string[] mappings, string brokerName)
        {
            for (int i = 0; i < mappings.Count(); ++i)
            {
                // Fields are not trimmed and there is no escaping, so a comma inside a path gives
                // more than 3 fields and the record fails.
                var mapping = mappings[i].Split(',');
                if (mapping.Length != 3)
                {
                    return (i, false, $"Folder mapping record must contain 3 parameters.");
                }

                var syncMode = mapping[0];
                var wildcard = mapping[1];
                var path = mapping[2];
                // TryParse also accepts numeric text, so IsDefined is what rejects a number that
                // matches no member. Names must match case exactly.
                if (!Enum.TryParse(syncMode, out BuiltInSyncMappingMode result) || !Enum.IsDefined(typeof(BuiltInSyncMappingMode), result))
                {
                    return (i, false, "Sync mode parameter is incorrect.");
                }

                if (string.IsNullOrEmpty(wildcard))
                {
                    return (i, false, "Wildcard parameter is empty.");
                }
                if (string.IsNullOrEmpty(path))
                {
                    return (i, false, "Path parameter is empty.");
                }
                if(path.EndsWith(@"\", StringComparison.CurrentCultureIgnoreCase))
                {
                    return (i, false, "Path parameter should not end with \"\\\"");
                }
                // For "mode,*.txt,C:\data" this rejects the path because of ':', so paths must be
                // relative or bare names.
                if (path.IndexOfAny(new[] { '/', ':', '*', '?', '"', '<', '>', '|', '{', '}' }) >= 0)
                {
                    return (i, false, "Path parameter should not contain following characters: '/', ':', '*','?','\"','<','>','|','{','}'");
                }
            }
            return (0, true, string.Empty);
        }

        private static bool IsFolderAgentMappingValid(string[] folderAgentMappings, Func<string,string, bool> onFolderValidation)
        {
            foreach (var folderAgentMapping in folderAgentMappings)
            {
                // Whitespace-only lines are skipped. Folder and agent are trimmed before the
                // callback sees them.
                if (string.IsNullOrEmpty(folderAgentMapping.Trim()))
                {
                    continue;
                }

                var folderAgent = folderAgentMapping.Split(',');
                if (folderAgent.Length != 2)
                {
                    return false;
                }

                if (onFolderValidation != null && !onFolderValidation(folderAgent[0].Trim(), folderAgent[1].Trim()))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
