/*
 * Rewrites where each machine record will be placed in the folder tree by trying the extension's
 * folder mappings in their configured order. For each record, the mapping's sync mode picks a
 * handler that checks the wildcard against the machine name, the folder path, or both. The first
 * mapping that matches overrides the record's projected folder path and sets its override flag,
 * and no later mapping is tried for that record. A folder-path match keeps the matching tail of
 * the volatile path under the mapping path, while a machine-name match replaces the path outright.
 * Records are changed in place and the same list is returned.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Commands;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using static CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;

namespace CalnoRix.ZalriVio.Client.FolderTreeSync.Commands
{
    public class ApplyFolderMappingRules : CommandBase<ApplyFolderMappingRules.Result>
    {
        public class Request
        {
            public List<MachineDetails> MachineDetailsRecords { get; set; }
            public FolderTreeExtensionConfig ExtensionConfig { get; set; }
        }

        public class Result
        {
            public List<MachineDetails> UpdatedMachineDetailsRecords { get; set; }
        }

        private readonly ILogWriter _Logger;
        private Request _request
        {
            get;
            set;
        }
        public ApplyFolderMappingRules(Request request)
        {
            // The logger is tagged with the extension namespace and this operation's name, and
            // gets a callback that adds the extension name as a property.
            _Logger = new LogWriter(Constants.ExtensionInfo.Namespace, Constants.SyncOperations.ApplyFolderMappingRulesOperation, new Func<KeyValuePair<string, string>>[] { GetExtensionNameProperty });

            _request = request;
        }
        public Result GetResult()
        {
            var folderMappings = _request.ExtensionConfig.FolderMappings;
            // Writes one trace line per configured mapping before any matching starts.
            folderMappings.Select(mapping => $"Applying next folder mappings: Mode: {mapping.SyncMode}, Wildcard: \"{mapping.Wildcard}\", Path: \"{mapping.Path}\"").ForEach(_Logger.LogTrace);

            var machineDetailsRecords = _request.MachineDetailsRecords;
            foreach (var machineDetails in machineDetailsRecords)
            {
                foreach (var folderMapping in folderMappings)
                {
                    // A sync mode with no entry in the handler dictionary makes this lookup throw
                    // KeyNotFoundException.
                    var folderMappingResult = _builtInSyncMappingModeTypeHandlers[folderMapping.SyncMode](machineDetails, folderMapping.Wildcard);
                    (bool matchByMachineName, bool matchByFolderPath) = folderMappingResult;

                    // The folder-path result is checked first, so in the mode that tests both, a
                    // mapping that matches by path and by name is applied as a path match.
                    if (matchByFolderPath)
                    {
                        #region Map to the relative folderPath
                        // Example: wildcard "B*" against volatile path "A\Bx\C" yields the tail
                        // "Bx\C".
                        var projectedFolderPath = GetRelativeFolderPathFromWildCardChar(folderMapping.Wildcard, machineDetails.FolderPathMapping.ParentVolatileFolderPath);
                        #endregion

                        #region cache old path for logging
                        // The old value is kept only so the log line can show both the old and the
                        // new path.
                        var oldProjectedFolderPath = machineDetails.FolderPathMapping.ProjectedFolderPath;
                        #endregion

                        // Example: mapping path "Mapped" and tail "Bx\C" give "Mapped\Bx\C".
                        machineDetails.FolderPathMapping.ProjectedFolderPath = Path.Combine(folderMapping.Path, projectedFolderPath);
                        machineDetails.FolderPathMapping.ProjectedFolderPathOverriden = true;
                        LogMatchedByFolderPathAndMachineName(machineDetails, folderMapping, oldProjectedFolderPath);

                        // The first matching mapping wins, so the order of FolderMappings decides
                        // priority.
                        break; //break out of the folderMappings loop
                    }
                    else if (matchByMachineName)
                    {
                        // A name-only match drops the record's volatile folder structure and
                        // places it directly at the mapping path.
                        machineDetails.FolderPathMapping.ProjectedFolderPath = folderMapping.Path;
                        machineDetails.FolderPathMapping.ProjectedFolderPathOverriden = true;
                        LogMatchedByMachineName(machineDetails, folderMapping);

                        break; //break out of the folderMappings loop
                    }
                    else
                    {
                        // A trace line is written for every mapping tried before the first match,
                        // or for all of them if none matches.
                        LogNotMatched(machineDetails, folderMapping);
                    }
                }
            }

            return new Result()
            {
                UpdatedMachineDetailsRecords = machineDetailsRecords
            };
        }
        /// <summary>
        /// Splits the path on backslashes and rebuilds it from the last segment backwards,
        /// prepending one segment per pass. It stops at the shortest tail that matches the wildcard
        /// pattern, so the result begins at the segment where the wildcard matches. The loop relies
        /// on the caller having already matched the whole path against the same wildcard. Example:
        /// "A\Bx\C" with "B*": "C" fails, then "Bx\C" matches and is returned.
        /// </summary>
        private string GetRelativeFolderPathFromWildCardChar(string wildcard, string parentVolatileFolderPath)
        {
            string regexPattern = GetRubustPattern(wildcard);
            string[] projectedFolderPathItems = parentVolatileFolderPath.Split('\\');
            var foundPathToReplaceWithWildCardPathPart = false;
            var projectedFolderPathOutput = string.Empty;
            var pointer = projectedFolderPathItems.Count() - 1;

            while (!foundPathToReplaceWithWildCardPathPart)
            {
                projectedFolderPathOutput = Path.Combine(projectedFolderPathItems[pointer], projectedFolderPathOutput);
                foundPathToReplaceWithWildCardPathPart = Regex.IsMatch(projectedFolderPathOutput, regexPattern, RegexOptions.IgnoreCase);
                pointer--;
            }

            return projectedFolderPathOutput;
        }
        /// <summary>
        /// Regex.Escape leaves every character literal and turns "*" into "\*", which the
        /// replacement turns into ".*", so "*" is the only wildcard. The pattern is anchored at the
        /// end, and at the start or just after a backslash, so it matches a trailing run of whole
        /// segments. Example: "Srv*" becomes (^|\\)Srv.*$, which matches "Srv01" and "Sites\Srv01"
        /// but not "MySrv01".
        /// </summary>
        private static string GetRubustPattern(string wildcard)
        {
            string regexPattern = $@"(^|\\)" + Regex.Escape(wildcard).Replace(@"\*", ".*") + "$";

            return regexPattern;
        }
        private static bool MatchMachineName(MachineDetails machineDetails, string pattern)
        {
            // Machine names are compared without regard to case, using the same pattern rules as
            // folder paths.
            return Regex.IsMatch(machineDetails.sName, GetRubustPattern(pattern), RegexOptions.IgnoreCase);
        }
        private static bool MatchMachineFolderPath(MachineDetails machineDetails, string pattern)
        {
            return Regex.IsMatch(machineDetails.FolderPathMapping.ParentVolatileFolderPath, GetRubustPattern(pattern), RegexOptions.IgnoreCase);
        }
        private void LogNotMatched(MachineDetails machineDetails, FolderMappingItem folderMapping)
        {
            _Logger.LogTrace($@"Folder mapping ""{(int)folderMapping.SyncMode},{folderMapping.Wildcard},{folderMapping.Path}"" is not matched with Machine ""{machineDetails.sName}"" " +
                        $@"(Projected path: ""{machineDetails.FolderPathMapping.ProjectedFolderPath}"").");
        }

        private void LogMatchedByMachineName(MachineDetails machineDetails, FolderMappingItem folderMapping)
        {
            _Logger.LogTrace($@"Folder mapping ""{(int)folderMapping.SyncMode},{folderMapping.Wildcard},{folderMapping.Path}"" is matched with Machine ""{machineDetails.sName}"" by machine name. " +
                        $@"(New projected path: ""{machineDetails.FolderPathMapping.ProjectedFolderPath}"").");
        }

        private void LogMatchedByFolderPathAndMachineName(MachineDetails machineDetails, FolderMappingItem folderMapping, string oldProjectedFolderPath)
        {
            _Logger.LogTrace($@"Folder mapping ""{(int)folderMapping.SyncMode},{folderMapping.Wildcard},{folderMapping.Path}"" is matched with Machine ""{machineDetails.sName}"" by folder path. " +
                        $@"(Old projected path: ""{oldProjectedFolderPath}"", New projected path: ""{machineDetails.FolderPathMapping.ProjectedFolderPath}"").");
        }

        /// <summary>
        /// Called by the logger to add the extension name, which it reads from the current request.
        /// </summary>
        private KeyValuePair<string, string> GetExtensionNameProperty()
        {
            return new KeyValuePair<string, string>(Constants.ExtensionInfo.ExtensionMetadata.ExtensionNameKey, _request.ExtensionConfig.ExtensionName);
        }

        /// <summary>
        /// Maps each built-in sync mode to a matcher that returns name and path results. A side the
        /// mode does not test is always reported as false.
        /// </summary>
        private Dictionary<BuiltInSyncMappingMode, Func<MachineDetails, string, (bool MatchByMachineName, bool MatchByFolderPath)>> _builtInSyncMappingModeTypeHandlers =
                new Dictionary<BuiltInSyncMappingMode, Func<MachineDetails, string, (bool MatchByMachineName, bool MatchByFolderPath)>>
                {
                    {
                        BuiltInSyncMappingMode.Immediatelly_Overwrite_Any,
                        (machineDetails, wildcardFolderPath) => {
                                return (MatchByMachineName: MatchMachineName(machineDetails, wildcardFolderPath),
                                        MatchByFolderPath: MatchMachineFolderPath(machineDetails, wildcardFolderPath));
                            }

                    },
                    {
                        BuiltInSyncMappingMode.Immediatelly_Overwrite_MachineName,
                        (machineDetails, wildcardFolderPath) => {
                                return (MatchByMachineName: MatchMachineName(machineDetails, wildcardFolderPath),
                                        MatchByFolderPath: false);
                            }

                    },
                    {
                        BuiltInSyncMappingMode.Immediatelly_Overwrite_FolderPath,
                        (machineDetails, wildcardFolderPath) => {
                                return (MatchByMachineName: false,
                                        MatchByFolderPath: MatchMachineFolderPath(machineDetails, wildcardFolderPath));
                            }

                    }
                };
    }
}
