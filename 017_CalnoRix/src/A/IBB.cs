/*
 * Compares the computers and folders stored in ZalriVio with an external computer and folder tree
 * supplied in a BBB request, and builds a VBB plan. The plan lists folders to add and remove, and
 * computers to add, move, stamp with the extension id and remove, plus counts of synced items.
 * GetResult is the entry point: it reads ZalriVio once through the configuration service, keys
 * computers by FQDN and external computers by DNS name, and hands those dictionaries and the
 * folder list to each planning step. A computer is removed only when it passes
 * _folderMappingsTracker.Z, has no external match and carries this extension's ExtensionObjectId.
 * Machine removals are computed before folder removals, because the parent-folder walk treats
 * those machines as already gone.
 */
using ZalriVio.PowerShell.Configuration;
using log4net;
using CalnoRix.ZalriVio.Client.FolderTreeSync;
using static CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace A
{
    internal class IBB : IPB<IBB.VBB>
    {
        /// <summary>
        /// Input to the comparison: the external computers and folders to mirror, the organisation
        /// root name that prefixes every ZalriVio path, and the extension settings.
        /// </summary>
        public class BBB
        {
            /// <summary>
            /// Each entry supplies the DNSName used as the match key, plus Name, Domain, Site and a
            /// FolderPath relative to OrgName.
            /// </summary>
            public List<ZalriVioSyncCandidateObject> ExternalComputersTree { get; set; }
            /// <summary>
            /// Only FolderPath is read from these entries; the paths are relative to OrgName and
            /// separated by backslashes.
            /// </summary>
            public List<ZalriVioSyncCandidateObject> ExternalFoldersTree { get; set; }
            /// <summary>
            /// Joined to a relative FolderPath with a backslash to form a ZalriVio path, e.g. 'Org'
            /// and 'A\B' give 'Org\A\B'.
            /// </summary>
            public string OrgName { get; set; }
            public FolderTreeExtensionConfig ExtensionConfig { get; set; }
        }
        /// <summary>
        /// Output plan; GetResult fills every list, and none of them is null when it returns.
        /// </summary>
        public class VBB
        {
            public List<AddFolderRequest> FoldersToAdd { get; set; }
            public List<ObjectDescriptor> FoldersToRemove { get; set; }
            public List<AddComputerRequest> MachinesToAdd { get; set; }
            public List<MoveRequest> MachinesToMove { get; set; }
            /// <summary>
            /// Existing matched computers whose AddedViaSyncByExtensionId is null or empty; each
            /// one is stamped with this extension's id.
            /// </summary>
            public List<UpdateAddedViaSyncByExtensionIdRequest> MachinesToUpdate { get; set; }
            public List<ComputerDetails> MachinesToRemove { get; set; }
            /// <summary>
            /// Counted from the snapshot read at the start, so computers added or removed by this
            /// plan are not reflected.
            /// </summary>
            public int TotalMachinesSync { get; set; }
            public int TotalFoldersSync { get; set; }
        }
        private readonly PPB _logger;
        private BBB m_request;
        private ZalriVio.PowerShell.Configuration.IConfigurationService m_configurationService;
        private QPB m_folderMappingsTracker;
        public IBB(BBB request, ZalriVio.PowerShell.Configuration.IConfigurationService configurationService, QPB folderMappingsTracker)
        {
            // The delegate reads _request each time it is invoked, so the extension name comes
            // from the request field assigned below and is not captured at this point.
            _logger = new BPB(CalnoRix.ZalriVio.Client.FolderTreeSync.Constants.LJB.P,
                MJB.U,
                new Func<KeyValuePair<string, string>>[1] {
                    delegate {
                        return new KeyValuePair<string, string>(LJB.OJB.J, _request.ExtensionConfig.ExtensionName);
                    }
                });
            _request = request;
            _configurationService = configurationService;
            _folderMappingsTracker = folderMappingsTracker;
        }

        private BBB _request
        {
            get
            {
                return m_request;
            }
            set
            {
                m_request = value;
            }
        }

        private ZalriVio.PowerShell.Configuration.IConfigurationService _configurationService
        {
            get
            {
                return m_configurationService;
            }
            set
            {
                m_configurationService = value;
            }
        }

        private QPB _folderMappingsTracker
        {
            get
            {
                return m_folderMappingsTracker;
            }
            set
            {
                m_folderMappingsTracker = value;
            }
        }

        /// <summary>
        /// Reads computers and folders once and shares them across every step, so all decisions in
        /// one plan see the same snapshot.
        /// </summary>
        public VBB GetResult()
        {
            // Keys are lower-cased FQDNs. ToDictionary throws on two ZalriVio computers with the
            // same FQDN in any case, because the comparer ignores case; nothing here catches that.
            Dictionary<string, ComputerDetails> dictionary = GetZalriVioComputers().ToDictionary((ComputerDetails computer) => computer.FQDN.ToLower(), StringComparer.OrdinalIgnoreCase);
            // The organisation root folder is already excluded; this one list drives folder
            // additions, folder removals and the folder count.
            List<FolderDetails> list = GetZalriVioFolders();
            // Duplicates are collapsed here, so every later step sees at most one external
            // computer per DNS name.
            Dictionary<string, ZalriVioSyncCandidateObject> dictionary2 = MapExternalComputersByDnsName(_request.ExternalComputersTree);
            List<AddFolderRequest> foldersToAdd = GetFoldersToAdd(list, _request.ExternalFoldersTree);
            (List<MoveRequest>, List<AddComputerRequest>, List<UpdateAddedViaSyncByExtensionIdRequest>) tuple = GetMachineChanges(dictionary, dictionary2);
            List<MoveRequest> machinesToMove = tuple.Item1;
            List<AddComputerRequest> machinesToAdd = tuple.Item2;
            List<UpdateAddedViaSyncByExtensionIdRequest> machinesToUpdate = tuple.Item3;
            // Must run before GetFoldersToRemove, which treats these computers as gone when it
            // decides whether parent folders are empty.
            List<ComputerDetails> machinesToRemove = GetMachinesToRemove(dictionary, dictionary2);
            List<ObjectDescriptor> foldersToRemove = GetFoldersToRemove(list, dictionary, _request.ExternalFoldersTree, machinesToRemove);
            return new VBB
            {
                FoldersToAdd = foldersToAdd,
                FoldersToRemove = foldersToRemove,
                MachinesToAdd = machinesToAdd,
                MachinesToMove = machinesToMove,
                MachinesToUpdate = machinesToUpdate,
                MachinesToRemove = machinesToRemove,
                TotalMachinesSync = CountSyncedMachines(dictionary),
                TotalFoldersSync = CountSyncedFolders(list)
            };
        }

        /// <summary>
        /// The first entry wins on a duplicate DNS name, compared ignoring case; later ones are
        /// logged and dropped, so they neither add, move nor protect a computer. Each DNSName must
        /// be non-null, because ToLower is called on it.
        /// </summary>
        private Dictionary<string, ZalriVioSyncCandidateObject> MapExternalComputersByDnsName(List<ZalriVioSyncCandidateObject> externalComputers)
        {
            Dictionary<string, ZalriVioSyncCandidateObject> dictionary = new Dictionary<string, ZalriVioSyncCandidateObject>(StringComparer.OrdinalIgnoreCase);
            foreach (ZalriVioSyncCandidateObject objectCandidate in externalComputers)
            {
                string key = objectCandidate.DNSName.ToLower();
                if (dictionary.ContainsKey(key))
                {
                    ZalriVioSyncCandidateObject zalriVioSyncCandidateObject = dictionary[key];
                    _logger.N($"Duplicate DNS name detected: '{objectCandidate.DNSName}'. Machine '{objectCandidate.Name}' (folder: '{objectCandidate.FolderPath}') will be skipped. Keeping machine '{zalriVioSyncCandidateObject.Name}' (folder: '{zalriVioSyncCandidateObject.FolderPath}').");
                    continue;
                }
                dictionary.Add(key, objectCandidate);
            }
            return dictionary;
        }

        /// <summary>
        /// For each external FolderPath not already present, walks its segments down from OrgName
        /// and queues every missing ancestor and the leaf once, keyed by lower-cased full path.
        /// Example: with OrgName 'Org', an existing 'Org\A' and FolderPath 'A\B\C', it queues B
        /// under 'Org\A' and C under 'Org\A\B'.
        /// </summary>
        private List<AddFolderRequest> GetFoldersToAdd(List<FolderDetails> zalriVioFolders, List<ZalriVioSyncCandidateObject> externalFolders)
        {
            Dictionary<string, AddFolderRequest> dictionary = new Dictionary<string, AddFolderRequest>(StringComparer.OrdinalIgnoreCase);
            // The Contains calls below pass a case-insensitive comparer, so LINQ scans this set
            // instead of doing a hash lookup.
            HashSet<string> hashSet = zalriVioFolders.Select((FolderDetails folder) => folder.Path.ToLower()).ToHashSet();
            foreach (string folderPath in externalFolders.Select((ZalriVioSyncCandidateObject candidate) => candidate.FolderPath))
            {
                string directory = _request.OrgName + "\\" + folderPath;
                // When the whole target path exists, none of its ancestors needs checking.
                if (hashSet.Contains(directory.ToLower(), StringComparer.OrdinalIgnoreCase))
                {
                    continue;
                }
                // A null OrgName starts from an empty parent, and Path.Combine then returns the
                // bare first segment.
                string text = _request.OrgName ?? "";
                // Leading and trailing backslashes are trimmed. An empty segment from a doubled
                // backslash leaves the path unchanged under Path.Combine, so its key is already
                // queued or existing and nothing is added.
                string[] array = folderPath.Trim('\\').Split('\\');
                foreach (string text2 in array)
                {
                    string text3 = Path.Combine(text, text2);
                    string key = text3.ToLower();
                    if (!dictionary.ContainsKey(key) && !hashSet.Contains(key, StringComparer.OrdinalIgnoreCase))
                    {
                        AddFolderRequest addFolderRequest = new AddFolderRequest
                        {
                            Name = text2,
                            ParentPath = text,
                            Description = null,
                            ExcludeOptions = 0
                        };
                        // When HardcodedFoldersConfig has a GUID for this org, lower-cased name
                        // and full path, the new folder is created with that GUID.
                        Guid? hardcodedFolderGuid = HardcodedFoldersConfig.GetHardcodedFolderGuid(_request.OrgName, addFolderRequest.Name.ToLower(), text3);
                        if (hardcodedFolderGuid.HasValue)
                        {
                            addFolderRequest.ObjectGuid = hardcodedFolderGuid.ToString();
                        }
                        dictionary.Add(key, addFolderRequest);
                    }
                    // Advances even when the segment already exists, so the next segment's parent
                    // is the full path so far.
                    text = text3;
                }
            }
            LogFoldersToAdd(dictionary.Values);
            return dictionary.Values.ToList();
        }

        /// <summary>
        /// Keeps computers that pass _folderMappingsTracker.Z, then applies the filter. Computers
        /// created by hand or by another extension carry a different stamp, so they are never
        /// returned.
        /// </summary>
        private List<ComputerDetails> GetMachinesToRemove(Dictionary<string, ComputerDetails> zalriVioComputers, Dictionary<string, ZalriVioSyncCandidateObject> externalComputers)
        {
            List<ComputerDetails> list = zalriVioComputers
                .Where((KeyValuePair<string, ComputerDetails> pair) => _folderMappingsTracker.Z(pair.Value.Path))
                .Where(CreateMachineToRemoveFilter(externalComputers))
                .Select((KeyValuePair<string, ComputerDetails> pair) => pair.Value)
                .ToList();
            LogMissingMachines(list);
            return list;
        }

        private int CountSyncedMachines(Dictionary<string, ComputerDetails> computers)
        {
            // Only tracked computers stamped by this extension count; hand-made computers in the
            // same folders do not.
            return computers.Values.Count(computer => _folderMappingsTracker.Z(computer.Path) && IsAddedBySync(computer));
        }

        private int CountSyncedFolders(List<FolderDetails> folders)
        {
            return folders.Count(folder => _folderMappingsTracker.Z(folder.Path));
        }

        /// <summary>
        /// Keys on both sides are lower-cased names, so a computer survives when its FQDN equals
        /// some external DNS name. The non-short-circuit &amp; evaluates both tests for every pair,
        /// and each rejected computer is logged.
        /// </summary>
        private Func<KeyValuePair<string, ComputerDetails>, bool> CreateMachineToRemoveFilter(Dictionary<string, ZalriVioSyncCandidateObject> externalComputers)
        {
            return delegate (KeyValuePair<string, ComputerDetails> pair)
            {
                bool existsExternally = externalComputers.ContainsKey(pair.Key);
                bool addedBySync = IsAddedBySync(pair.Value);
                bool shouldBeRemoved = !existsExternally & addedBySync;
                LogMachineCandidateToRemove(pair.Value, shouldBeRemoved);
                return shouldBeRemoved;
            };
        }

        private bool IsAddedBySync(ComputerDetails computer)
        {
            // Comparison ignores case. string.Equals treats two nulls as equal, so a null
            // ExtensionObjectId matches computers that carry no stamp.
            return string.Equals(computer.AddedViaSyncByExtensionId, _request.ExtensionConfig.ExtensionObjectId, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Works in two passes. The first keeps tracked folders that no external path names or
        /// contains, that lie inside SyncFolderPath and that hold no tracked non-sync computer. The
        /// second uses GetParentFoldersToRemove to add ancestors of the sync folder left empty by
        /// those removals.
        /// </summary>
        private List<ObjectDescriptor> GetFoldersToRemove(List<FolderDetails> folders, Dictionary<string, ComputerDetails> computers, List<ZalriVioSyncCandidateObject> externalFolders, List<ComputerDetails> machinesToRemove)
        {
            _logger.Z("Folder candidates to remove:");
            List<string> source = (from folder in folders
                                   where _folderMappingsTracker.Z(folder.Path)
                                   select folder.Path).ToList();
            // Paths of tracked computers this extension does not own; any folder containing one of
            // them is kept.
            List<string> list = (from pair in computers
                                 where _folderMappingsTracker.Z(pair.Value.Path)
                                 where !IsAddedBySync(pair.Value)
                                 select pair into computer
                                 select computer.Value.Path).Distinct().ToList();
            List<string> hashSet = source.Where(delegate (string folderPath)
            {
                // Escaping makes the path a literal pattern. For folder 'Org\A', the external
                // 'Org\A\B' matches the prefix pattern and keeps it, while 'Org\AB' matches
                // neither pattern.
                string pattern = Regex.Escape(folderPath);
                string text = "^" + pattern + "$";
                string text2 = "^" + pattern + "\\\\";
                bool flag = !externalFolders.Any(delegate (ZalriVioSyncCandidateObject objects)
                {
                    string s = _request.OrgName + "\\" + objects.FolderPath;
                    return Regex.IsMatch(s.ToLower(), text, RegexOptions.IgnoreCase) || Regex.IsMatch(s.ToLower(), text2, RegexOptions.IgnoreCase);
                });
                // Folders outside the configured sync folder are never chosen in this pass.
                bool flag2 = Utils.RecordBelongsToPath(folderPath, _request.ExtensionConfig.SyncFolderPath);
                bool flag3 = list.Any((string computerPath) => CalnoRix.ZalriVio.Client.FolderTreeSync.Utils.RecordBelongsToPath(computerPath, folderPath));
                bool flag4 = flag && flag2 && !flag3;
                bool folderCandidateToRemove = flag4;
                LogFolderCandidateToRemove(folderPath, folderCandidateToRemove);
                return folderCandidateToRemove;
            }).ToList();
            // Parent folders are appended after the first pass, and both are sent as descriptors
            // on the Folders table.
            IEnumerable<string> source2 = GetParentFoldersToRemove(folders, hashSet, machinesToRemove, computers.Values);
            hashSet.AddRange(source2);
            List<ObjectDescriptor> list2 = (from path in hashSet
                                            select new ObjectDescriptor
                                            {
                                                Table = "Folders",
                                                NameOrPath = path
                                            }).ToList();
            LogFoldersToRemove(list2);
            return list2;
        }

        /// <summary>
        /// Walks upward from the sync folder's parent and collects existing folders that will be
        /// left with no remaining computers or subfolders. It stops at the first folder that still
        /// has content or that has a fixed GUID.
        /// </summary>
        private IEnumerable<string> GetParentFoldersToRemove(List<FolderDetails> folders, List<string> foldersToRemove, List<ComputerDetails> machinesToRemove, IEnumerable<ComputerDetails> allComputers)
        {
            // Paths of computers that will still exist after this plan is applied.
            List<string> source = allComputers.Except(machinesToRemove).Select(computer => computer.Path).ToList();
            // Folders that will remain, compared ignoring case; the loop shrinks this list as it
            // chooses parents.
            List<string> list = folders.Select(folder => folder.Path).Except(foldersToRemove, StringComparer.OrdinalIgnoreCase).ToList();
            List<string> list2 = new List<string>();
            // Example: SyncFolderPath 'Org\X\Y\Sync' starts at 'Org\X\Y', then tries 'Org\X'. The
            // loop ends at 'Org' because it has no backslash, so the top-level folder is never
            // chosen.
            string extensionSyncFolderPath = Path.GetDirectoryName(_request.ExtensionConfig.SyncFolderPath);
            while (!string.IsNullOrEmpty(extensionSyncFolderPath) && extensionSyncFolderPath.Contains("\\"))
            {
                string fileName = Path.GetFileName(extensionSyncFolderPath);
                // A folder with a fixed GUID ends the walk, so it and every folder above it are
                // kept.
                Guid? hardcodedFolderGuid = HardcodedFoldersConfig.GetHardcodedFolderGuid(_request.OrgName, fileName, extensionSyncFolderPath);
                if (hardcodedFolderGuid.HasValue)
                {
                    break;
                }
                // Remaining content under this path (computers, or folders other than the path
                // itself) stops the walk. If the sync folder was not removed, it counts as content
                // of its parent.
                bool flag = source.Any((string computerPath) => CalnoRix.ZalriVio.Client.FolderTreeSync.Utils.RecordBelongsToPath(computerPath, extensionSyncFolderPath));
                bool flag2 = list.Any((string folderPath) => !Utils.RecordPathEqualsToPath(folderPath, extensionSyncFolderPath) && CalnoRix.ZalriVio.Client.FolderTreeSync.Utils.RecordBelongsToPath(folderPath, extensionSyncFolderPath));
                if (flag || flag2)
                {
                    break;
                }
                // A path is added only if the folder exists in ZalriVio. It is then dropped from
                // the remaining list so the next ancestor up does not count it as content.
                if (folders.Any(folder => Utils.RecordPathEqualsToPath(folder.Path, extensionSyncFolderPath)))
                {
                    list2.Add(extensionSyncFolderPath);
                    list.RemoveAll((string folderPath) => Utils.RecordPathEqualsToPath(folderPath, extensionSyncFolderPath));
                }
                // Path.GetDirectoryName returns an empty string above a single segment, which also
                // ends the loop.
                extensionSyncFolderPath = Path.GetDirectoryName(extensionSyncFolderPath);
            }
            return list2;
        }

        /// <summary>
        /// For each deduplicated external computer, either plans changes to the matching ZalriVio
        /// computer or plans a new one. A matched computer can receive both a move and a stamp
        /// update.
        /// </summary>
        private (List<MoveRequest>, List<AddComputerRequest>, List<UpdateAddedViaSyncByExtensionIdRequest>) GetMachineChanges(Dictionary<string, ComputerDetails> zalriVioComputers, Dictionary<string, ZalriVioSyncCandidateObject> externalComputers)
        {
            List<MoveRequest> list = new List<MoveRequest>();
            List<AddComputerRequest> list2 = new List<AddComputerRequest>();
            List<UpdateAddedViaSyncByExtensionIdRequest> list3 = new List<UpdateAddedViaSyncByExtensionIdRequest>();
            foreach (ZalriVioSyncCandidateObject item in externalComputers.Values)
            {
                // The match is by DNS name against ZalriVio FQDN, ignoring case.
                if (zalriVioComputers.TryGetValue(item.DNSName.ToLower(), out var value))
                {
                    // Target folder in ZalriVio form, compared with the computer's current Path by
                    // ShouldMoveMachine.
                    string text = _request.OrgName + "\\" + item.FolderPath;
                    if (ShouldMoveMachine(value, text, item.FolderPathOverriden))
                    {
                        MoveRequest item2 = CreateMoveRequest(item, text);
                        list.Add(item2);
                    }
                    // The stamp is written only when it is missing, never overwritten. The request
                    // names the computer by the external Name, not by FQDN.
                    if (string.IsNullOrEmpty(value.AddedViaSyncByExtensionId))
                    {
                        UpdateAddedViaSyncByExtensionIdRequest item3 = new UpdateAddedViaSyncByExtensionIdRequest
                        {
                            Object = new ObjectDescriptor
                            {
                                Table = "Computers",
                                NameOrPath = item.Name
                            },
                            AddedViaSyncByExtensionId = _request.ExtensionConfig.ExtensionObjectId
                        };
                        list3.Add(item3);
                    }
                }
                else
                {
                    // A new computer is stamped with this extension's id, so a later run may
                    // remove it once it disappears externally. The trailing backslash marks
                    // ParentPath as a folder.
                    AddComputerRequest addComputerRequest = new AddComputerRequest
                    {
                        Name = item.Name,
                        Domain = item.Domain,
                        FQDN = item.DNSName,
                        SiteId = item.Site,
                        ParentPath = _request.OrgName + "\\" + item.FolderPath + "\\",
                        Description = null,
                        AddedViaSyncByExtensionId = _request.ExtensionConfig.ExtensionObjectId
                    };
                    list2.Add(addComputerRequest);
                }
            }
            LogMachinesToMove(list);
            LogMachinesToAdd(list2);
            return (list, list2, list3);
        }

        /// <summary>
        /// No move when the computer is already at the target. Otherwise it moves when the external
        /// folder path is overridden, when IncludeExistingComputers is set, or when it already sits
        /// inside SyncFolderPath. A computer elsewhere with none of these stays where it is.
        /// </summary>
        private bool ShouldMoveMachine(ComputerDetails computer, string targetPath, bool folderPathOverridden)
        {
            if (Utils.RecordPathEqualsToPath(targetPath, computer.Path))
            {
                return false;
            }
            bool num = Utils.RecordBelongsToPath(computer.Path, _request.ExtensionConfig.SyncFolderPath);
            return folderPathOverridden || (_request.ExtensionConfig.IncludeExistingComputers || num);
        }

        /// <summary>
        /// The computer is named by the candidate's Name with no Id; ParentPath ends with a
        /// backslash, as in AddComputerRequest.
        /// </summary>
        private MoveRequest CreateMoveRequest(ZalriVioSyncCandidateObject candidate, string targetPath)
        {
            return new MoveRequest
            {
                Object = new ObjectDescriptor
                {
                    Table = "Computers",
                    NameOrPath = candidate.Name,
                    Id = null
                },
                ParentPath = targetPath + "\\"
            };
        }

        /// <summary>
        /// Failures are logged and rethrown, so no partial result is built when ZalriVio cannot be
        /// read.
        /// </summary>
        private List<ComputerDetails> GetZalriVioComputers()
        {
            try
            {
                return _configurationService.GetComputerDetails(new GetComputersRequest()).List;
            }
            catch (Exception ex)
            {
                string text = "Unable to get computers from ZalriVio: " + ex.Message;
                _logger.Q(text);
                // A bare throw keeps the original exception and stack trace.
                throw;
            }
        }

        /// <summary>
        /// Drops the folder whose Name matches OrgName, the organisation root, so it is never
        /// counted or offered for removal. Failures are logged and rethrown, as for computers.
        /// </summary>
        private List<FolderDetails> GetZalriVioFolders()
        {
            try
            {
                return (from folder in _configurationService.GetFolderDetails().List
                        where !CalnoRix.ZalriVio.Client.FolderTreeSync.Utils.RecordPathEqualsToPath(folder.Name, _request.OrgName)
                        select folder).ToList();
            }
            catch (Exception ex)
            {
                string text = "Unable to get folders from ZalriVio: " + ex.Message;
                _logger.Q(text);
                throw;
            }
        }

        /// <summary>
        /// Only kept folders are logged here; the removed ones are listed later by
        /// LogFoldersToRemove. The reason text covers the three conditions tested in
        /// GetFoldersToRemove.
        /// </summary>
        private void LogFolderCandidateToRemove(string folderPath, bool willBeRemoved)
        {
            if (!willBeRemoved)
            {
                _logger.Z("Folder candidate to remove: '" + folderPath + "' will not be removed. Reason: folder path exists in the extension folder tree, contains non-sync computers or doesn't belong to the extension sync folder.");
            }
        }

        private void LogFoldersToAdd(IEnumerable<AddFolderRequest> folders)
        {
            _logger.Z("Folders to add:");
            if (folders.Count() == 0)
            {
                _logger.Z("No folders to add.");
            }
            else
            {
                // Each AddFolderRequest produces one log line with its name and parent path.
                folders.Select((AddFolderRequest folder) => "Name: " + folder.Name + ", Parent path: " + folder.ParentPath + ".").ToList().ForEach(_logger.Z);
            }
        }

        private void LogFoldersToRemove(List<ObjectDescriptor> folders)
        {
            _logger.Z("Folders to remove:");
            if (folders.Count == 0)
            {
                _logger.Z("No folders to remove.");
            }
            else
            {
                folders.Select((ObjectDescriptor folder) => "Name (or path): " + folder.NameOrPath).ToList().ForEach(_logger.Z);
            }
        }

        /// <summary>
        /// Only kept computers are logged; the removed ones appear later under "Missing machines".
        /// </summary>
        private void LogMachineCandidateToRemove(ComputerDetails computer, bool willBeRemoved)
        {
            if (!willBeRemoved)
            {
                _logger.Z("Machine '" + computer.FQDN + "' ('" + computer.Path + "') will not be removed. Reason: machine exists in EUC/Azure environment or wasn't created using built-in folder sync.");
            }
        }

        private void LogMachinesToMove(List<MoveRequest> machines)
        {
            _logger.Z("Machines to move:");
            if (machines.Count == 0)
            {
                _logger.Z("No machines to move.");
            }
            else
            {
                // One line per move, showing the computer's name and its destination path.
                machines.Select((MoveRequest machine) => "Machine: " + machine.Object.NameOrPath + ", Path to move: " + machine.ParentPath).ToList().ForEach(_logger.Z);
            }
        }

        private void LogMachinesToAdd(List<AddComputerRequest> machines)
        {
            _logger.Z("Machines to add:");
            if (machines.Count == 0)
            {
                _logger.Z("No machines to add.");
            }
            else
            {
                // Description is always null here, so that part of the line is empty.
                machines.Select((AddComputerRequest machine) => "Machine: " + machine.FQDN + ", Parent path: " + machine.ParentPath + ", Description: " + machine.Description + ", Domain: " + machine.Domain + ", Name: " + machine.Name + ", Site ID: " + machine.SiteId).ToList().ForEach(_logger.Z);
            }
        }

        /// <summary>
        /// Lists the machines chosen for removal, that is, stamped computers with no external DNS
        /// match.
        /// </summary>
        private void LogMissingMachines(List<ComputerDetails> machines)
        {
            _logger.Z("Missing machines:");
            if (machines.Count == 0)
            {
                _logger.Z("No missing machines exist.");
            }
            else
            {
                machines.Select((ComputerDetails machine) => "Machine: " + machine.FQDN).ToList().ForEach(_logger.Z);
            }
        }
    }
}
