/*
 * Decides whether records and folder paths fall inside an incident trigger's scope, built from the
 * trigger's included and excluded folder definitions. On construction, and after each folder tree
 * change that adds, removes, moves or renames items, the folder GUIDs are resolved through a
 * lookup function into full paths. These paths end in a backslash and are sorted longest first. A
 * path is in scope when its longest matching inclusion prefix is longer than its longest matching
 * exclusion prefix. The two factory methods differ only in where GUIDs are looked up: the live
 * console tree, or a dictionary snapshot of the public configuration.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Client.SecurityPolicy;

namespace CalnoRix.ZalriVio.Client
{
    public class TriggerScope
    {
        #region Properties

        /// <summary>
        /// Entity types whose repository records count as folders for FolderRecordsInScope. Records
        /// of any other type are never returned there, whatever their path.
        /// </summary>
        public static CalnoRix.ZalriVio.EntityTypeSet TriggerScopeFolderEntities { get; } = CalnoRix.ZalriVio.EntityTypeSet.Root | CalnoRix.ZalriVio.EntityTypeSet.Xen | CalnoRix.ZalriVio.EntityTypeSet.Esx | CalnoRix.ZalriVio.EntityTypeSet.HyperV | CalnoRix.ZalriVio.EntityTypeSet.OtherHypervisor | CalnoRix.ZalriVio.EntityTypeSet.DotNetFolder | CalnoRix.ZalriVio.EntityTypeSet.Custom | CalnoRix.ZalriVio.EntityTypeSet.PowerShellV3 | CalnoRix.ZalriVio.EntityTypeSet.Webtests | CalnoRix.ZalriVio.EntityTypeSet.ConsoleQuickActions | CalnoRix.ZalriVio.EntityTypeSet.VcenterFolder | CalnoRix.ZalriVio.EntityTypeSet.XenFolder | CalnoRix.ZalriVio.EntityTypeSet.PVS | CalnoRix.ZalriVio.EntityTypeSet.HyperVRolesFolder | CalnoRix.ZalriVio.EntityTypeSet.VMware | CalnoRix.ZalriVio.EntityTypeSet.VSI | CalnoRix.ZalriVio.EntityTypeSet.Aws | CalnoRix.ZalriVio.EntityTypeSet.Azure | CalnoRix.ZalriVio.EntityTypeSet.Resources | CalnoRix.ZalriVio.EntityTypeSet.ArmAction | CalnoRix.ZalriVio.EntityTypeSet.ArmTemplate | CalnoRix.ZalriVio.EntityTypeSet.Ssh | CalnoRix.ZalriVio.EntityTypeSet.LinuxDC | CalnoRix.ZalriVio.EntityTypeSet.NetScalerConnection | CalnoRix.ZalriVio.EntityTypeSet.InactiveDirectory | CalnoRix.ZalriVio.EntityTypeSet.Katana;

        private readonly paConsoleEngine _consoleEngine;
        private readonly IncidentTriggerConfig _triggerConfig;
        private readonly Func<string, cuTreeItem> _folderItemsProvider;
        /// <summary>
        /// Both lists hold backslash-terminated paths sorted by descending length.
        /// IsFolderPathInScope relies on this order to find the longest matching prefix with
        /// FirstOrDefault.
        /// </summary>
        private List<string> _orderedInclusions;
        private List<string> _orderedExclusions;

        public List<string> OrderedInclusions
        {
            get => _orderedInclusions;
            private set => _orderedInclusions = value;
        }

        public List<string> OrderedExclusions
        {
            get => _orderedExclusions;
            private set => _orderedExclusions = value;
        }

        /// <summary>
        /// With no inclusions no path can be in scope, since the inclusion match length stays -1
        /// and never exceeds the exclusion length.
        /// </summary>
        public bool IsEmpty => !OrderedInclusions.Any();

        public IReadOnlyCollection<paRepositoryRecord> FolderRecordsInScope
        {
            // Recomputed on every read: lists the whole repository and keeps folder-type records
            // whose path is in scope.
            get => _consoleEngine.FolderTree.ListRepository(null).Where(PredicateIsCorrectFolderInScope).ToList();
        }

        #endregion Properties

        #region Construction

        private TriggerScope(IncidentTriggerConfig triggerConfig, paConsoleEngine consoleEngine, Func<string, cuTreeItem> folderItemsProvider)
        {
            _consoleEngine = consoleEngine ?? throw new ArgumentNullException(nameof(consoleEngine));
            _triggerConfig = triggerConfig ?? throw new ArgumentNullException(nameof(triggerConfig));
            _folderItemsProvider = folderItemsProvider ?? throw new ArgumentNullException(nameof(folderItemsProvider));
            consoleEngine.TreeItemUpdateDispatcher.FolderTreeUpdated += _consoleEngine_FolderTreeUpdated;
            this.UpdateFullPathsInScopeFromIds();
        }

        public static TriggerScope CreateForTriggerEdit(IncidentTriggerConfig triggerConfig, paConsoleEngine consoleEngine)
        {
            return new TriggerScope(triggerConfig, consoleEngine, folderGuid => consoleEngine.FolderTree.FindRecordByGuid(folderGuid)?.TreeItemConfiguration);
        }

        public static TriggerScope CreateForTriggerApplying(IncidentTriggerConfig triggerConfig, paConsoleEngine consoleEngine)
        {
            // Snapshot taken once, so folders added to the configuration later are not found by
            // this scope. ToDictionary throws if two items share a GUID when case is ignored.
            var treeFolders = consoleEngine.PublicConfiguration.PublicConfig.FolderTree.GetAllFolderItems().ToDictionary(items => items.ObjectGuid, StringComparer.InvariantCultureIgnoreCase);
            return new TriggerScope(triggerConfig, consoleEngine, folderGuid => treeFolders.TryGetValue(folderGuid, out var cuFolderTreeItem) ? cuFolderTreeItem : null);
        }

        #endregion Construction

        #region Interface

        private void UpdateFullPathsInScopeFromIds()
        {
            // New lists are assigned instead of clearing the old ones, so a caller holding a
            // previous list keeps its old contents.
            OrderedInclusions = new List<string>();
            DecodeFoldersFromTrigger(_triggerConfig.TriggerScopeIncludedFolders, OrderedInclusions);
            OrderedExclusions = new List<string>();
            DecodeFoldersFromTrigger(_triggerConfig.TriggerScopeExcludedFolders, OrderedExclusions);
        }

        private void _consoleEngine_FolderTreeUpdated(object sender, FolderTreeUpdatedEventArgs e)
        {
            if (e.AddedItems.Any() || e.RemovedItems.Any() || e.MovedItems.Any() || e.RenameEvents.Any())
            {
                this.UpdateFullPathsInScopeFromIds();
            }
        }

        private void DecodeFoldersFromTrigger(KeyedConfigurationCollection<TriggerScopeFolder> folders, List<string> foldersFullPath)
        {
            if (folders != null)
            {
                foreach (var folderDefinition in folders.Values)
                {
                    // A volatile folder is stored as its parent's GUID plus a relative path. For
                    // example, parent path Root\Hosts and relative path Web give Root\Hosts\Web\.
                    var isVolatileFolder = !string.IsNullOrEmpty(folderDefinition.ParentGuidForVolatileFolder);
                    if (!isVolatileFolder)
                    {
                        if (this.TryGetCreatedFolderPath(folderDefinition.FolderGuid, out var path))
                        {
                            foldersFullPath.Add(path + "\\");      // mark as folder to make decoding easier by just adding slashes
                        }
                        // Folders whose GUID no longer resolves are dropped without notice, so a
                        // deleted folder simply leaves the scope.
                        continue;
                    }

                    if (this.TryGetCreatedFolderPath(folderDefinition.ParentGuidForVolatileFolder, out var parentFolderPath))
                    {
                        foldersFullPath.Add(parentFolderPath + "\\" + folderDefinition.RelativePathForVolatileFolder + "\\");
                    }
                }
            }

            // Sorts by descending length, so of Root\ and Root\Web\, Root\Web\ comes first. Paths
            // of equal length keep an arbitrary order, which does not change the result because
            // two equal-length paths cannot both be prefixes of the same path.
            foldersFullPath.Sort((sValue, masterValue) => masterValue.Length.CompareTo(sValue.Length));
        }

        private bool TryGetCreatedFolderPath(string folderGuid, out string folderPath)
        {
            if (!this.TryGetCUTreeItemByFolderGuid(folderGuid, out cuTreeItem treeItem))
            {
                folderPath = null;
                return false;
            }

            folderPath = treeItem.Path;
            // A NetScaler connection item can have an empty Path. Its path is then built from its
            // parent's path and its folder key, and stays empty if the parent is not found, which
            // makes the method return false.
            if (string.IsNullOrEmpty(folderPath) && (treeItem.eType == eItemType.NetScalerConnection) && !string.IsNullOrEmpty(treeItem.ParentGuid))
            {
                if (TryGetCUTreeItemByFolderGuid(treeItem.ParentGuid, out cuTreeItem parentEntry))
                {
                    folderPath = parentEntry.Path + "\\" + treeItem.GetFolderKey();
                }
            }

            return !string.IsNullOrEmpty(folderPath);
        }

        private bool TryGetCUTreeItemByFolderGuid(string folderGuid, out cuTreeItem treeItem)
        {
            treeItem = _folderItemsProvider(folderGuid);
            return treeItem != null;
        }

        public bool CanBeExecutedByMonitor(string entryId)
        {
            return true;
        }

        /// <summary>
        /// True when FolderRecordsInScope is empty, since All is true on an empty sequence.
        /// </summary>
        public bool IsAllowedToChangePermission()
        {
            return FolderRecordsInScope.All(SecurityPolicyFactory.Instance.IsAllowChangePermission);
        }

        public bool IsInScope(paRecord record)
        {
            var paths = new List<string>();

            // Container records are matched on their own path. Other records are matched on every
            // folder path they report, with null treated as no paths.
            if (record is paTreeContainerEntityRecord containerRecord)
            {
                paths.Add(containerRecord.Path);
            }
            else
            {
                paths.AddRange(record.GetFolderPaths()?.ToList() ?? new List<string>());
            }

            // Linux records with an LDC path are also matched on that path and on the shared Linux
            // container path, so either one can bring them into scope.
            if (TryGetLdcPath(record, out string ldcPath))
            {
                paths.Add(ldcPath);
                paths.Add(AlertsFactory.LINUX_CONTAINER);
            }

            return paths.Any(this.IsFolderPathInScope);
        }

        public bool IsFolderPathInScope(string path)
        {
            // The trailing backslash matches the stored folder form. A folder therefore matches
            // its own entry, while a sibling such as Root\WebApp does not match Root\Web\.
            path = path + '\\';

            int lengthPathInMatch = OrderedInclusions.FirstOrDefault(p => path.StartsWith(p, StringComparison.InvariantCultureIgnoreCase))?.Length ?? -1;
            int lengthPathOutMatch = OrderedExclusions.FirstOrDefault(p => path.StartsWith(p, StringComparison.InvariantCultureIgnoreCase))?.Length ?? -1;
            // Example: inclusion Root\ (length 5) and exclusion Root\Web\ (length 9). Root\Web\A\
            // gives 5 against 9, so it is out of scope. Root\Db\ gives 5 against -1, so it is in
            // scope. A folder that is both included and excluded ties and is out of scope.
            return lengthPathInMatch > lengthPathOutMatch;
        }

        #endregion Interface

        #region Helpers

        private static bool TryGetLdcPath(paRecord record, out string ldcPath)
        {
            // Only the presence of the IsLinux property is checked, not its value.
            var isLinux = record.GetProperty("IsLinux");
            if (isLinux == null)
            {
                ldcPath = null;
                return false;
            }

            // Machines carry LDCPath themselves. Linux processes and disks read it from their
            // machine, and associations read it from their owner.
            if (record is paMachineRecord machineRecord)
            {
                ldcPath = machineRecord.GetProperty("LDCPath")?.ToString();
            }
            else if (record is paLinuxProcessRecord linuxProcessRecord)
            {
                ldcPath = linuxProcessRecord.oMachine?.GetProperty("LDCPath")?.ToString();
            }
            else if (record is paLinuxLogicalDiskRecord linuxDiskRecord)
            {
                ldcPath = linuxDiskRecord.oMachine?.GetProperty("LDCPath")?.ToString();
            }
            else if (record is AssociationRecord associationRecord)
            {
                ldcPath = associationRecord.Owner?.GetProperty("LDCPath")?.ToString();
            }
            else
            {
                ldcPath = null;
            }

            return !string.IsNullOrEmpty(ldcPath);
        }

        private bool PredicateIsCorrectFolderInScope(paRepositoryRecord record)
        {
            if (!TriggerScopeFolderEntities.Contains(record.EntityType))
            {
                return false;
            }
            return IsFolderPathInScope(record.Path);
        }

        #endregion Helpers
    }
}
