using ZalriVio.PowerShell.Common.Enums;
using CalnoRix.ZalriVio.Client.FolderTreeSync;
using static CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using ZalriVio.PowerShell.Configuration;

namespace FolderTreeSync
{
    /// <summary>
    /// Provides folder tree sync functionality.
    /// </summary>
    internal class SyncPlanner : IResultSource<SyncPlanner.SyncResult>
    {
        private readonly IComponentLogger _logger;

        public SyncPlanner(SyncInput request, IConfigurationService configurationService, IStringListProvider folderMappingsTracker)
        {
            // The fail-fast parameter is supplied as a delegate, so _request is read when it is
            // called rather than now.
            _logger = new CommandLogger(ExtensionInfo.Namespace, SyncOperations.GetZalriVioObjectsChangesetOperation, new Func<KeyValuePair<string, string>>[] { GetFailFastParameter });
            _request = request;
            _configurationService = configurationService;
            _folderMappingsTracker = folderMappingsTracker;
        }

        #region Private properties

        private SyncInput _request { get; set; }
        private IConfigurationService _configurationService { get; set; }
        private IStringListProvider _folderMappingsTracker { get; set; }

        #endregion

        /// <summary>
        /// Calculates the folders and machines to add, move, update and remove.
        /// </summary>
        public SyncResult GetResult()
        {
            var consoleComputers = GetConsoleComputers();
            // Keys are lower-cased FQDNs compared case-insensitively, so two console computers
            // whose FQDNs differ only by case make ToDictionary throw an ArgumentException and end
            // the whole calculation.
            var consoleComputersDictionary = consoleComputers.ToDictionary(c => c.FQDN.ToLower(), StringComparer.OrdinalIgnoreCase);
            var consoleFolders = GetConsoleFolders();

            var externalComputersTreeDictionary = CreateExternalMachinesDictionary(_request.ExternalComputersTree);

            var foldersToAdd = AddFolderRequest(consoleFolders, _request.ExternalFoldersTree);
            var (machinesToMove, machinesToAdd, machinesToUpdate) = HandleMachinesAddAndMove(consoleComputersDictionary, externalComputersTreeDictionary);
            // Only computers in registered folders that carry this extension's id and are absent
            // from the external tree are returned. Computers added by hand or by another extension
            // are never removed here.
            var missingMachines = HandleMissingMachines(consoleComputersDictionary, externalComputersTreeDictionary);
            // This must run after HandleMissingMachines. Parent-folder removal treats the machines
            // planned for removal as already gone when it decides whether a folder becomes empty.
            var foldersToRemove = GetFoldersToRemove(consoleFolders, consoleComputersDictionary, _request.ExternalFoldersTree, missingMachines);

            return new SyncResult
            {
                FoldersToAdd = foldersToAdd,
                FoldersToRemove = foldersToRemove,
                MachinesToAdd = machinesToAdd,
                MachinesToMove = machinesToMove,
                MachinesToUpdate = machinesToUpdate,
                MachinesToRemove = missingMachines,
                TotalMachinesSync = GetTotalMachinesSync(consoleComputersDictionary),
                TotalFoldersSync = GetTotalFoldersSync(consoleFolders)
            };
        }

        /// <summary>
        /// Creates a dictionary of external machines with their DNS name as key. 
        /// If duplicate DNS names are detected, logs a message and keeps the first occurrence.
        /// </summary>
        /// <param name="externalComputersTree">List of external computer candidates.</param>
        /// <returns>A dictionary mapping DNS name to candidate object.</returns>
        private Dictionary<string, ZalriVioSyncCandidateObject> CreateExternalMachinesDictionary(List<ZalriVioSyncCandidateObject> externalComputersTree)
        {
            var dictionary = new Dictionary<string, ZalriVioSyncCandidateObject>(StringComparer.OrdinalIgnoreCase);
            foreach (var machine in externalComputersTree)
            {
                // Keys are lower-cased and compared case-insensitively, so DNS names differing
                // only by case count as duplicates and the first one in input order wins.
                var key = machine.DNSName.ToLower();
                if (dictionary.ContainsKey(key))
                {
                    var existing = dictionary[key];
                    _logger.LogInfo($"Duplicate DNS name detected: '{machine.DNSName}'. Machine '{machine.Name}' (folder: '{machine.FolderPath}') will be skipped. Keeping machine '{existing.Name}' (folder: '{existing.FolderPath}').");
                    continue;
                }
                dictionary.Add(key, machine);
            }
            return dictionary;
        }

        /// <summary>
        /// Adds relevant folders to the folders to create list.
        /// </summary>
        /// <param name="consoleFolders">Folders that exist in the console.</param>
        /// <param name="externalFoldersTree">Folders of the external tree.</param>
        /// <returns>List of folders to create.</returns>
        private List<AddFolderRequest> AddFolderRequest(List<FolderDetails> consoleFolders, List<ZalriVioSyncCandidateObject> externalFoldersTree)
        {
            var addFolderRequests = new Dictionary<string, AddFolderRequest>(StringComparer.OrdinalIgnoreCase);
            var existingFoldersLower = consoleFolders.Select(c => c.Path.ToLower()).ToHashSet();

            foreach (var record in externalFoldersTree.Select(c => c.FolderPath))
            {
                // When the full path already exists, the whole record is skipped without checking
                // its segments. For example, OrgName "Org" and FolderPath "A\B" give "org\a\b".
                if (existingFoldersLower.Contains($"{_request.OrgName}\\{record}"
                    .ToLower(), StringComparer.OrdinalIgnoreCase))
                {
                    continue;
                }

                // A null OrgName becomes "", so Path.Combine returns the first segment alone and
                // the folder is created at the top.
                var parentPath = _request.OrgName ?? "";
                // Leading and trailing backslashes are trimmed so they do not produce empty
                // segments. For example, "\A\B\" splits into "A" and "B".
                foreach (var subPath in record.Trim('\\').Split('\\'))
                {
                    var fullPath = Path.Combine(parentPath, subPath);
                    var fullPathLower = fullPath.ToLower();

                    // Ancestors shared by several records, or already present in the console, are
                    // not requested twice. The walk still moves down into them so deeper segments
                    // get the right parent.
                    if (addFolderRequests.ContainsKey(fullPathLower) ||
                        existingFoldersLower.Contains(fullPathLower, StringComparer.OrdinalIgnoreCase))
                    {
                        parentPath = fullPath;
                        continue;
                    }

                    var addFolderRequest = new AddFolderRequest
                    {
                        Name = subPath,
                        ParentPath = parentPath,
                        Description = null,
                        ExcludeOptions = 0
                    };

                    // In case hardcoded GUID exists
                    var guid = HardcodedFoldersConfig.GetHardcodedFolderGuid(_request.OrgName, addFolderRequest.Name.ToLower(), fullPath);
                    if (guid != null)
                    {
                        addFolderRequest.ObjectGuid = guid.ToString();
                    }

                    // The key is case-insensitive, so "A" and "a" collapse into one request and
                    // the first spelling seen is kept.
                    addFolderRequests.Add(fullPathLower, addFolderRequest);
                    // Each request's ParentPath is either an existing folder or a folder requested
                    // earlier in this list, so the list is ordered parent before child.
                    parentPath = fullPath;
                }
            }

            LogFoldersToAdd(addFolderRequests.Values);
            return addFolderRequests.Values.ToList();
        }

        /// <summary>
        /// Gets three lists:
        /// 1: List of machines to move
        /// 2: List of machines that need to be added
        /// 3: List of machines that need to be marked as added by the extension sync
        /// </summary>
        /// <param name="consoleComputers">Dictionary of KeyValuePairs where the key is the DNSName of the object and the value is the object itself</param>
        /// <param name="cachedComputers">All computers that were found in the tree</param>
        /// <returns>List of machines to move, to add and to update</returns>
        private (List<MoveRequest>, List<AddComputerRequest>, List<UpdateAddedViaSyncByExtensionIdRequest>) HandleMachinesAddAndMove(
            Dictionary<string, ComputerDetails> consoleComputers,
            Dictionary<string, ZalriVioSyncCandidateObject> cachedComputers)
        {
            var machinesToMove = new List<MoveRequest>();
            var machinesToAdd = new List<AddComputerRequest>();
            var machinesToUpdate = new List<UpdateAddedViaSyncByExtensionIdRequest>();

            foreach (var record in cachedComputers.Values)
            {
                if (consoleComputers.TryGetValue(record.DNSName.ToLower(), out var computer))
                {
                    // There is no trailing backslash here because this value is compared with the
                    // console path. The move request appends the backslash itself.
                    var parentPath = $"{_request.OrgName}\\{record.FolderPath}";
                    if (ComputerNeedsToBeMoved(computer, parentPath, record.FolderPathOverriden))
                    {
                        var machineToMove = CreateMoveRequest(record, parentPath);
                        machinesToMove.Add(machineToMove);
                    }

                    // Only computers with no extension id are claimed. A computer marked by
                    // another extension keeps its marker and is never counted or removed by this
                    // one.
                    if (string.IsNullOrEmpty(computer.AddedViaSyncByExtensionId))
                    {
                        var machineToUpdate = new UpdateAddedViaSyncByExtensionIdRequest
                        {
                            Object = new ObjectDescriptor
                            {
                                Table = "Computers",
                                NameOrPath = record.Name
                            },
                            AddedViaSyncByExtensionId = _request.ExtensionConfig.ExtensionObjectId
                        };

                        machinesToUpdate.Add(machineToUpdate);
                    }
                }
                else
                {
                    var machineToAdd = new AddComputerRequest
                    {
                        Name = record.Name,
                        Domain = record.Domain,
                        FQDN = record.DNSName,
                        SiteId = record.Site,
                        ParentPath = $"{_request.OrgName}\\{record.FolderPath}\\",
                        Description = null,
                        AddedViaSyncByExtensionId = _request.ExtensionConfig.ExtensionObjectId
                    };

                    machinesToAdd.Add(machineToAdd);
                }
            }

            LogMachinesToMove(machinesToMove);
            LogMachinesToAdd(machinesToAdd);

            return (machinesToMove, machinesToAdd, machinesToUpdate);
        }

        /// <summary>
        /// Checks whether a console computer has to be moved to the given path
        /// </summary>
        private bool ComputerNeedsToBeMoved(ComputerDetails computer, string parentPath, bool folderPathOverridden)
        {
            // A computer already in the target folder is never moved, whatever its other flags
            // are.
            if (Utils.RecordPathEqualsToPath(parentPath, computer.Path))
            {
                return false;
            }

            var belongsToSyncFolder = Utils.RecordBelongsToPath(computer.Path, _request.ExtensionConfig.SyncFolderPath);
            // Without an override, a computer outside the sync folder moves only when
            // IncludeExistingComputers is set. An overridden folder path always forces the move.
            if (!folderPathOverridden)
            {
                return _request.ExtensionConfig.IncludeExistingComputers || belongsToSyncFolder;
            }

            return true;
        }

        /// <summary>
        /// Creates a request that moves a computer to the given path
        /// </summary>
        private MoveRequest CreateMoveRequest(ZalriVioSyncCandidateObject record, string parentPath)
        {
            return new MoveRequest
            {
                Object = new ObjectDescriptor
                {
                    Table = "Computers",
                    NameOrPath = record.Name,
                    Id = null
                },
                ParentPath = parentPath + "\\"
            };
        }

        /// <summary>
        /// Gets machines that need to be removed 
        /// (since they exist in a tracked folder in ZalriVio, were added by this extension's sync
        /// and don't exist in the extension tree)
        /// </summary>
        /// <param name="consoleComputersDictionary">Dictionary of KeyValuePairs where the key is the DNSName of the object and the value is the object itself</param>
        /// <param name="cachedComputers">All computers that were found in the tree</param>
        /// <returns>List of computers that need to be removed</returns>
        private List<ComputerDetails> HandleMissingMachines(Dictionary<string, ComputerDetails> consoleComputersDictionary, Dictionary<string, ZalriVioSyncCandidateObject> cachedComputers)
        {
            var machinesToRemove = consoleComputersDictionary
                .Where(c => _folderMappingsTracker.IsRegistered(c.Value.Path))
                .Where(GetMissingMachineFilter(cachedComputers))
                .Select(c => c.Value);

            // The filter logs as it runs, so the lazy query is materialised once here. Enumerating
            // it twice would log every candidate twice.
            var toRemove = machinesToRemove.ToList();
            LogMissingMachines(toRemove);

            return toRemove;
        }

        /// <summary>
        /// Counts the synced machines that are in tracked folders and were added by this extension
        /// </summary>
        private int GetTotalMachinesSync(Dictionary<string, ComputerDetails> consoleComputersDictionary)
        {
            // This counts only computers that are both in a registered folder and marked with this
            // extension's id.
            return consoleComputersDictionary.Values.Count(c => _folderMappingsTracker.IsRegistered(c.Path) && IsAddedByCurrentExtension(c));
        }

        /// <summary>
        /// Counts the folders that are tracked
        /// </summary>
        private int GetTotalFoldersSync(List<FolderDetails> consoleFolders)
        {
            return consoleFolders.Count(f => _folderMappingsTracker.IsRegistered(f.Path));
        }

        /// <summary>
        /// Gets a filter that selects console machines that are missing from the extension tree and were added by this extension
        /// </summary>
        private Func<KeyValuePair<string, ComputerDetails>, bool> GetMissingMachineFilter(Dictionary<string, ZalriVioSyncCandidateObject> cachedComputers)
        {
            return c =>
            {
                // c.Key is the lower-cased FQDN and the external dictionary ignores case, so
                // matching is case-insensitive.
                var existsInTree = cachedComputers.ContainsKey(c.Key);
                var addedByExtension = IsAddedByCurrentExtension(c.Value);
                var shouldRemove = !existsInTree && addedByExtension;
                LogMachineToRemove(c.Value, shouldRemove);
                return shouldRemove;
            };
        }

        /// <summary>
        /// Checks whether the computer was added by this extension's sync
        /// </summary>
        private bool IsAddedByCurrentExtension(ComputerDetails computer)
        {
            return string.Equals(computer.AddedViaSyncByExtensionId, _request.ExtensionConfig.ExtensionObjectId, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Gets the folders that need to be removed
        /// </summary>
        private List<ObjectDescriptor> GetFoldersToRemove(
            List<FolderDetails> consoleFolders,
            Dictionary<string, ComputerDetails> consoleComputers,
            List<ZalriVioSyncCandidateObject> externalFoldersTree,
            List<ComputerDetails> missingMachines)
        {
            _logger.LogTrace("Folder candidates to remove:");

            var trackedFolderPaths = consoleFolders
                .Where(f => _folderMappingsTracker.IsRegistered(f.Path))
                .Select(f => f.Path)
                .ToList();

            // These are tracked computers not owned by this extension. The folders holding them
            // must survive so those computers are not deleted along with their folder.
            var nonSyncComputerPaths = consoleComputers
                .Where(c => _folderMappingsTracker.IsRegistered(c.Value.Path))
                .Where(c => !IsAddedByCurrentExtension(c.Value))
                .Select(c => c.Value.Path)
                .Distinct()
                .ToList();

            var foldersToRemove = trackedFolderPaths
                .Where(path => ShouldRemoveFolder(path, externalFoldersTree, nonSyncComputerPaths))
                .ToList();

            var parentFoldersToRemove = GetParentFoldersToRemove(consoleFolders, foldersToRemove, missingMachines, consoleComputers.Values);
            foldersToRemove.AddRange(parentFoldersToRemove);

            var removeFolders = foldersToRemove
                .Select(path => new ObjectDescriptor { Table = "Folders", NameOrPath = path })
                .ToList();

            LogFoldersToRemove(removeFolders);
            return removeFolders;
        }

        /// <summary>
        /// Checks whether a tracked folder is not in the extension tree, belongs to the sync folder and holds no non-sync computers
        /// </summary>
        private bool ShouldRemoveFolder(string folderPath, List<ZalriVioSyncCandidateObject> externalFoldersTree, List<string> nonSyncComputerPaths)
        {
            // The folder path is escaped because backslashes and dots in it would otherwise act as
            // regex syntax.
            var escapedPath = Regex.Escape(folderPath);
            var exactPattern = "^" + escapedPath + "$";
            // The prefix must be followed by a backslash. So "Org\A" matches "Org\A" and "Org\A\B"
            // but not "Org\AB", which means a folder is kept while it or any descendant is still
            // in the external tree.
            var prefixPattern = "^" + escapedPath + "\\\\";

            var notInExtensionTree = !externalFoldersTree.Any(c =>
            {
                // Candidate paths are built the same way as in the add and move logic, as OrgName
                // plus a backslash plus FolderPath.
                var candidatePath = (_request.OrgName + "\\" + c.FolderPath).ToLower();
                return Regex.IsMatch(candidatePath, exactPattern, RegexOptions.IgnoreCase) ||
                       Regex.IsMatch(candidatePath, prefixPattern, RegexOptions.IgnoreCase);
            });
            var belongsToSyncFolder = Utils.RecordBelongsToPath(folderPath, _request.ExtensionConfig.SyncFolderPath);
            // A folder is kept if it or any of its subfolders holds a tracked computer this
            // extension did not add.
            var containsNonSyncComputers = nonSyncComputerPaths.Any(p => Utils.RecordBelongsToPath(p, folderPath));

            var shouldRemove = notInExtensionTree && belongsToSyncFolder && !containsNonSyncComputers;
            LogFolderToRemove(folderPath, shouldRemove);
            return shouldRemove;
        }

        /// <summary>
        /// Gets the parent folders of the sync folder that become empty and can be removed
        /// </summary>
        private IEnumerable<string> GetParentFoldersToRemove(
            List<FolderDetails> consoleFolders,
            List<string> foldersToRemove,
            List<ComputerDetails> missingMachines,
            IEnumerable<ComputerDetails> allComputers)
        {
            // These are the computers that stay after the planned removals. Any computer left in a
            // folder keeps that folder and its ancestors.
            var remainingComputerPaths = allComputers
                .Except(missingMachines)
                .Select(c => c.Path)
                .ToList();
            var remainingFolderPaths = consoleFolders
                .Select(f => f.Path)
                .Except(foldersToRemove, StringComparer.OrdinalIgnoreCase)
                .ToList();

            var parentFoldersToRemove = new List<string>();
            // The walk starts at the parent of the sync folder and climbs upward. For example, a
            // SyncFolderPath of "Org\A\B\Sync" checks "Org\A\B", then "Org\A", and stops at "Org"
            // because that path has no backslash, so the top-level folder is never removed.
            var currentPath = Path.GetDirectoryName(_request.ExtensionConfig.SyncFolderPath);
            while (!string.IsNullOrEmpty(currentPath) && currentPath.Contains("\\"))
            {
                var folderName = Path.GetFileName(currentPath);
                var guid = HardcodedFoldersConfig.GetHardcodedFolderGuid(_request.OrgName, folderName, currentPath);
                // A folder with a hardcoded GUID ends the walk, so it and every folder above it
                // are kept.
                if (guid.HasValue)
                {
                    break;
                }

                var containsComputers = remainingComputerPaths.Any(p => Utils.RecordBelongsToPath(p, currentPath));
                // The folder itself is excluded, so only descendants that remain count as content.
                var containsFolders = remainingFolderPaths.Any(p => !Utils.RecordPathEqualsToPath(p, currentPath) && Utils.RecordBelongsToPath(p, currentPath));
                // The first non-empty ancestor stops the climb. Its own ancestors then contain it,
                // so they cannot be empty either.
                if (containsComputers || containsFolders)
                {
                    break;
                }

                // Only folders that exist in the console are planned for removal. Dropping the
                // folder from the remaining list lets the next level up see it as gone.
                if (consoleFolders.Any(f => Utils.RecordPathEqualsToPath(f.Path, currentPath)))
                {
                    parentFoldersToRemove.Add(currentPath);
                    remainingFolderPaths.RemoveAll(p => Utils.RecordPathEqualsToPath(p, currentPath));
                }

                currentPath = Path.GetDirectoryName(currentPath);
            }

            return parentFoldersToRemove;
        }

        /// <summary>
        /// Gets a list of all computers from console
        /// </summary>
        private List<ComputerDetails> GetConsoleComputers()
        {
            try
            {
                return _configurationService.GetComputerDetails(new GetComputersRequest()).List;
            }
            catch (Exception ex)
            {
                string message = $"Unable to get computers from ZalriVio: {ex.Message}";
                _logger.LogError(message);
                // A bare throw rethrows with the original stack after logging, so the sync stops
                // and no partial plan is produced.
                throw;
            }
        }

        /// <summary>
        /// Gets a list of all folders from console
        /// </summary>
        private List<FolderDetails> GetConsoleFolders()
        {
            try
            {
                // The organisation's own top-level folder is left out so it is never treated as a
                // folder to add, count or remove.
                return _configurationService.GetFolderDetails().List.Where(c => !Utils.RecordPathEqualsToPath(c.Name, _request.OrgName)).ToList();
            }
            catch (Exception ex)
            {
                string message = $"Unable to get folders from ZalriVio: {ex.Message}";
                _logger.LogError(message);
                // A bare throw rethrows with the original stack after logging, so the sync stops
                // and no partial plan is produced.
                throw;
            }
        }

        /// <summary>
        /// Log a folder candidate that will not be removed
        /// </summary>
        /// <param name="folder">The folder candidate</param>
        /// <param name="shouldRemove">Whether the folder will be removed</param>
        private void LogFolderToRemove(string folder, bool shouldRemove)
        {
            if (!shouldRemove)
            {
                _logger.LogTrace($"Folder candidate to remove: '{folder}' will not be removed. Reason: folder path exists in the extension folder tree, contains non-sync computers or doesn't belong to the extension sync folder.");
            }
        }

        /// <summary>
        /// Logs a list of folders that need to be added
        /// </summary>
        /// <param name="folders">List of folders that need to be added</param>
        private void LogFoldersToAdd(IEnumerable<AddFolderRequest> folders)
        {
            _logger.LogTrace("Folders to add:");
            // Count() enumerates the sequence, which is acceptable here because the caller passes
            // dictionary values.
            if (folders.Count() == 0)
            {
                _logger.LogTrace("No folders to add.");
                return;
            }

            folders
                .Select(f => $"Name: {f.Name}, Parent path: {f.ParentPath}.")
                .ForEach(_logger.LogTrace);
        }

        /// <summary>
        /// Logs a list of folders that need to be removed
        /// </summary>
        /// <param name="removeFolder">List of folders that need to be removed</param>
        private void LogFoldersToRemove(List<ObjectDescriptor> removeFolder)
        {
            _logger.LogTrace("Folders to remove:");
            if (removeFolder.Count == 0)
            {
                _logger.LogTrace("No folders to remove.");
                return;
            }

            removeFolder
                .Select(f => $"Name (or path): {f.NameOrPath}")
                .ForEach(_logger.LogTrace);
        }

        /// <summary>
        /// Logs a machine candidate that will not be removed
        /// </summary>
        /// <param name="machine">The machine candidate</param>
        /// <param name="shouldRemove">Whether the machine will be removed</param>
        private void LogMachineToRemove(ComputerDetails machine, bool shouldRemove)
        {
            if (!shouldRemove)
            {
                _logger.LogTrace($"Machine '{machine.FQDN}' ('{machine.Path}') will not be removed. Reason: machine exists in EUC/Azure environment or wasn't created using built-in folder sync.");
            }
        }

        /// <summary>
        /// Logs a list of machines that need to be moved 
        /// </summary>
        /// <param name="moveMachine">The machines that need to be moved</param>
        private void LogMachinesToMove(List<MoveRequest> moveMachine)
        {
            _logger.LogTrace("Machines to move:");
            if (moveMachine.Count == 0)
            {
                _logger.LogTrace("No machines to move.");
                return;
            }

            moveMachine
                .Select(m => $"Machine: {m.Object.NameOrPath}, Path to move: {m.ParentPath}")
                .ForEach(_logger.LogTrace);
        }

        /// <summary>
        /// Logs a list of machines that need to be added
        /// </summary>
        /// <param name="addMachine">The machines that need to be added</param>
        private void LogMachinesToAdd(List<AddComputerRequest> addMachine)
        {
            _logger.LogTrace("Machines to add:");
            if (addMachine.Count == 0)
            {
                _logger.LogTrace("No machines to add.");
                return;
            }

            addMachine
                .Select(m => $"Machine: {m.FQDN}, Parent path: {m.ParentPath}, Description: {m.Description}, Domain: {m.Domain}, Name: {m.Name}, Site ID: {m.SiteId}")
                .ForEach(_logger.LogTrace);
        }

        /// <summary>
        /// Logs a list of computers that no longer exist
        /// </summary>
        /// <param name="missingMachines">The missing computers</param>
        private void LogMissingMachines(List<ComputerDetails> missingMachines)
        {
            _logger.LogTrace("Missing machines:");
            if (missingMachines.Count == 0)
            {
                _logger.LogTrace("No missing machines exist.");
                return;
            }

            missingMachines
                .Select(m => $"Machine: {m.FQDN}")
                .ForEach(_logger.LogTrace);
        }

        /// <summary>
        /// Gets parameters for fail fast request
        /// </summary>
        private KeyValuePair<string, string> GetFailFastParameter()
        {
            return new KeyValuePair<string, string>(ExtensionInfo.ExtensionMetadata.ExtensionNameKey, _request.ExtensionConfig.ExtensionName);
        }

        public class SyncInput
        {
            public List<ZalriVioSyncCandidateObject> ExternalComputersTree { get; set; }

            public List<ZalriVioSyncCandidateObject> ExternalFoldersTree { get; set; }

            public string OrgName { get; set; }

            public FolderTreeExtensionConfig ExtensionConfig { get; set; }
        }

        public class SyncResult
        {
            /// <summary>
            /// The folders to be added to the console
            /// </summary>
            public List<AddFolderRequest> FoldersToAdd { get; set; }

            /// <summary>
            /// The folders to be removed from the console
            /// </summary>
            public List<ObjectDescriptor> FoldersToRemove { get; set; }

            /// <summary>
            /// The machines to be added to console
            /// </summary>
            public List<AddComputerRequest> MachinesToAdd { get; set; }

            /// <summary>
            /// The machines to be moved inside the console
            /// </summary>
            public List<MoveRequest> MachinesToMove { get; set; }

            /// <summary>
            /// The machines to be updated in the console
            /// </summary>
            public List<UpdateAddedViaSyncByExtensionIdRequest> MachinesToUpdate { get; set; }

            /// <summary>
            /// The machines to be removed from the console
            /// </summary>
            public List<ComputerDetails> MachinesToRemove { get; set; }

            /// <summary>
            /// The total machines synced
            /// </summary>
            public int TotalMachinesSync { get; set; }

            /// <summary>
            /// The total folders synced
            /// </summary>
            public int TotalFoldersSync { get; set; }
        }
    }
}
