/*
 * Keeps an in-memory repository tree in step with the folder-tree configuration and reacts to its
 * changes. The constructor subscribes to engine events: when the public configuration is unloaded,
 * Linux data-collector records are cleared and the tree is unloaded, and when a failed update is
 * auto-rolled back, the tree drops the items it had added. Load must run first, so the tree gets
 * the public folder tree, the private RDP tree and the orphan computers. Both public
 * OnConfigurationUpdate overloads turn an event into a RepositoryTreeConfigurationChanges and pass
 * it to one private pipeline. That pipeline applies extension settings, updates the tree, connects
 * or disconnects records, publishes new computers and saves the private configuration. The
 * remaining public methods change auto-connect or synchronization settings on records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using log4net;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Folders.Interfaces;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using CalnoRix.ZalriVio.Config.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.Configuration;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;

namespace CalnoRix.ZalriVio.Client.Records
{
    public partial class RepositoryTreeConfigurationAdapter : IRepositoryTreeConfigurationAdapter
    {
        /// <summary>
        /// The update pipeline logs its progress through this instance logger; failures and move
        /// warnings go to the static _logger further down.
        /// </summary>
        private readonly ILog Logger = LogManager.GetLogger("ClusterMonitor");

        protected paConsoleEngine Engine;
        protected IRepositoryTree tree;
        protected IInformationSourceManager informationSourceManager;
        /// <summary>
        /// Both tree fields are set only by Load, so they are null until Load has run.
        /// </summary>
        protected cuFolderTreeConfiguration publicTree;
        protected cuFolderTreeConfiguration privateTree;
        protected ILinuxRecordsHandler linuxRecordsHandler;
        /// <summary>
        /// Every use goes through the null-conditional operator, so the adapter works with no
        /// org-tree handler set.
        /// </summary>
        protected IOrgTreeHandler orgTreeHandler;
        /// <summary>
        /// Taken from the engine in the constructor and used by UpdateEnableSynchronization to
        /// batch and submit tree item edits.
        /// </summary>
        private readonly ITreeItemUpdateDispatcher _treeItemUpdateDispatcher;
        private static readonly ILog                                                    _logger = LogManager                                                     .GetLogger("CalnoRix.ZalriVio.Client.Records.RepositoryTreeAdapter");

        public RepositoryTreeConfigurationAdapter(paConsoleEngine engine, IRepositoryTree tree,
                                                  IInformationSourceManager           informationSourceManager,
                                                  ILinuxRecordsHandler                linuxRecordsHandler)
        {
            Engine                   = engine;
            this.tree                = tree;
            this.informationSourceManager = informationSourceManager;
            this.linuxRecordsHandler = linuxRecordsHandler;
            // ClearLinuxRecords reads the Linux DC root folder from the tree, so it runs before
            // tree.Unload; the lambda captures the constructor parameter, which is the same object
            // as this.tree.
            Engine.PublicConfiguration.PublicConfigurationUnloaded +=
                (sender, args) =>
                {
                    ClearLinuxRecords(tree);
                    tree.Unload();
                    orgTreeHandler?.ConfigurationUnloaded();
                };

            Engine.ConfigurationAdapterInterface.ConfigurationFailureAutoRollBacks += Engine_ConfigurationFailureAutoRollBacks;

            _treeItemUpdateDispatcher = engine.TreeItemUpdateDispatcher;
        }

        /// <summary>
        /// Passes the FQDN of each computer to the metrics logger. Any exception is swallowed so
        /// that a failed stats cleanup cannot abort the update pipeline that calls this.
        /// </summary>
        protected void ClearAgentsStats(IEnumerable<cuComputerTreeItem> computers)
        {
            try
            {
                informationSourceManager.Engine.AgentManager.ConnectionsProvider.MetricsLogger.CleanAgentsStats(computers.Select(computer => computer.sFQDN));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Empty by default; an override can inspect or alter the change set once per update,
        /// before the org-tree handler and the tree see it.
        /// </summary>
        protected virtual void FilterConfigurationEvents(RepositoryTreeConfigurationChanges configChanges)
        {
        }

        /// <summary>
        /// Only FolderTree updates of type Add whose element is a cuTreeItem are gathered; removals
        /// and edits are ignored. For example, two Adds and one Remove roll back two items, and
        /// RollbackAddedItems is skipped when none qualify.
        /// </summary>
        private void Engine_ConfigurationFailureAutoRollBacks(object sender, ConfigurationUpdateEventsArgs e)
        {
            if (e.HasCategotyUpdates("FolderTree"))
            {
                List<cuTreeItem>                      treeRollback = new List<cuTreeItem>();
                List<ConfigurationElementUpdateEventArgs> folderTree   = e.GetCategoryUpdates("FolderTree");
                foreach (var folderTreeUpdate in folderTree)
                {
                    var cuTreeItem = folderTreeUpdate.ElementObject as cuTreeItem;
                    if (cuTreeItem != null)
                    {
                        if (folderTreeUpdate.UpdateType == UpdateRequestType.Add)
                        {
                            treeRollback.Add(cuTreeItem);
                        }
                    }
                }

                if (treeRollback.Count > 0)
                {
                    tree.RollbackAddedItems(treeRollback);
                }
            }
        }

        /// <summary>
        /// Removes each child of the Linux DC root folder from the information-source manager by
        /// its oGuid. Returns quietly when that folder is missing or empty, and logs failures at
        /// Info instead of rethrowing so that unloading continues.
        /// </summary>
        private void ClearLinuxRecords(IRepositoryTree repositoryTree)
        {
            try
            {
                paFolderRecord parent = repositoryTree.GetLinuxDCRootFolder();
                if (parent == null || !parent.Children.Any())
                {
                    return;
                }

                parent.Children.ForEach(c => RemoveLinuxDataCollector(c));
            }
            catch (Exception ex)
            {
                _logger.Info("Failed to remove linux LCD", ex);
            }
        }

        private void RemoveLinuxDataCollector(KeyValuePair<string, paRepositoryRecord> pair)
        {
            informationSourceManager.RemoveLDC(pair.Value.oGuid);
        }

        /// <summary>
        /// The orphan computers are handed to tree.Load and only then cleared, so a later Load does
        /// not receive them again.
        /// </summary>
        public virtual void Load()
        {
            publicTree  = Engine.PublicConfiguration.PublicConfig.FolderTree;
            privateTree = Engine.ConfigurationManager.PrivateConfig.RdpTree;
            IComputersComponent componentsComp = Engine.ComputersComponent;
            tree.Load(publicTree, privateTree, componentsComp.GetOrphanComputers());
            componentsComp.ClearOrphanComputers();
        }

        /// <summary>
        /// Builds the change set from RDPProperties updates only, then runs the shared pipeline.
        /// </summary>
        public virtual void OnConfigurationUpdate(ConfigurationUpdateEventsArgs e)
        {
            RepositoryTreeConfigurationChanges changes = new RepositoryTreeConfigurationChanges();

            ProcessConfigurationUpdateEventsArgs(e, changes);
            Logger.Debug("event_name=ProcessingConfigurationUpdateEventsArgs");
            OnConfigurationUpdate(changes);
        }

        /// <summary>
        /// The change set is seeded from the event itself; moved items are then translated into
        /// move requests and new items.
        /// </summary>
        public void OnConfigurationUpdate(FolderTreeUpdatedEventArgs e)
        {
            Logger.Debug("event_name=ProcessingFolderTreeUpdatedEventArgs");
            var changes = new RepositoryTreeConfigurationChanges(e);
            ProcessFolderTreeUpdatedEventArgs(e, changes);
            OnConfigurationUpdate(changes);
        }

        /// <summary>
        /// The GPU subset is applied only when there are extension connection changes, but
        /// ApplyExtensionConnectionChanges runs every time, even with an empty set. The filter hook
        /// and the org-tree handler see the changes before tree.UpdateOrganizationTree computes
        /// created and removed records, and those records drive every later step. Any exception is
        /// logged and swallowed, so the private configuration is not saved on that path.
        /// </summary>
        private void OnConfigurationUpdate(RepositoryTreeConfigurationChanges configChanges)
        {
            try
            {
                if (configChanges.ExtensionConnectionChanges.Any())
                {
                    var gpuConnectionChanges = configChanges.ExtensionConnectionChanges
                        .Where(c => c.IsGpuConnectionChanged);
                    informationSourceManager.ApplyGPUExtensionSettings(gpuConnectionChanges);
                }
                informationSourceManager.ApplyExtensionConnectionChanges(configChanges.ExtensionConnectionChanges);

                FilterConfigurationEvents(configChanges);
                orgTreeHandler?.ConfigurationUpdate(configChanges);

                ReposirotyTreeChanges treeChanges = tree.UpdateOrganizationTree(configChanges);

                ProcessLinuxOrgnaizationTreePathChangedEvents(treeChanges, configChanges);
                // Stats are cleared for computers removed in the configuration change set, not for
                // the records removed from the tree.
                ClearAgentsStats(configChanges.RemovedItems.OfType<cuComputerTreeItem>());

                // Every created record is logged, but only those implementing
                // IExtensionConnectionRecord are connected.
                foreach (paRepositoryRecord addedRecord in treeChanges.CreatedRecords)
                {
                    Logger.Info("Record added to Tree:" + addedRecord.Path);
                    if (addedRecord is IExtensionConnectionRecord)
                    {
                        informationSourceManager.Connect(addedRecord);
                    }
                }

                // Every removed record is disconnected and has its key-chain preference cleaned.
                // Linux DC folders are also removed from the Linux handler by ID and from the
                // manager by oGuid.
                foreach (paRepositoryRecord addedRecord in treeChanges.RemovedRecords)
                {
                    Logger.Info("Record removed from Tree:" + addedRecord.Path);
                    informationSourceManager.Disconnect(addedRecord);
                    CleanRecordOnRemove(addedRecord);

                    if (addedRecord.EntityType == eEntityType.LinuxDCFolder)
                    {
                        linuxRecordsHandler.RemoveLDC(addedRecord.ID);
                        informationSourceManager.RemoveLDC(addedRecord.oGuid);
                    }
                }

                PublishTreeChanges(treeChanges, configChanges);

                // Saves only when the configuration change set or the tree reports a change.
                if (configChanges.HasChanges || treeChanges.HasChanges)
                {
                    SavePrivateConfiguration();
                }
            }
            catch (Exception e)
            {
                _logger.Error("Unexpected error occurred during update configurations.\r\n", e);
            }
        }

        /// <summary>
        /// Moved items are grouped by ParentGuid, so each target parent is looked up once. Every
        /// found record is collected as a child, and each group yields one MoveRecordsRequest when
        /// its parent folder exists; otherwise the whole group is dropped with a warning. For
        /// example, three computers moved under folder P, one of them without a record, give one
        /// move of two children plus one added item.
        /// </summary>
        private void ProcessFolderTreeUpdatedEventArgs(FolderTreeUpdatedEventArgs e, RepositoryTreeConfigurationChanges repositoryTreeConfigurationChanges)
        {
            var groups = e.MovedItems
                                     .GroupBy(i => i.ParentGuid);

            foreach (var group in groups)
            {
                // isHidden from this lookup applies to the whole group; the cast yields null when
                // the guid names a record that is not a folder.
                var parentFound = tree.FindRecordByGuid(group.Key, out var isHidden) as paFolderRecord;

                var children = new List<paRepositoryRecord>();

                foreach (cuTreeItem item in group)
                {
                    // The record is looked up before the type check, so non-computer items are
                    // moved too.
                    paRepositoryRecord record = tree.FindRecordByGuid(item.ObjectGuid);
                    if (item.eType == eItemType.Computer)
                    {
                        if (parentFound == null && !isHidden)
                        {
                            _logger.Warn($"event_name=MissingComputerParent objectGuid={item.ObjectGuid} name={item.sName} parentGuid={group.Key}");
                            continue;
                        }

                        if (isHidden)
                        {
                            //if the source guid is another hidden machine, mark it as removed
                            _logger.Info($"event_name=AddHiddenMachine objectGuid={item.ObjectGuid} name={item.sName} parentGuid={group.Key}");
                            tree.AddHiddenMachine(item.sName);
                            repositoryTreeConfigurationChanges.AddRemovedItem(item);
                            continue;
                        }
                        else
                        {
                            //If the source was hidden, remove it from the hidden machine collection
                            tree.RemoveHiddenMachine(item.sName);

                            //if the computer doesnt exist, add it as a new item
                            if (record == null)
                            {
                                // Keeps the same item from being added twice when the change set
                                // already holds it.
                                if (!repositoryTreeConfigurationChanges.ContainsAddedItem(item.ObjectGuid))
                                {
                                    _logger.Info($"event_name=AddingMissingComputer objectGuid={item.ObjectGuid} name={item.sName}");
                                    //if the folder tree doesn't contains it as a child, add the object to AddedItems
                                    repositoryTreeConfigurationChanges.AddNewItem(item);
                                }
                            }
                        }
                    }

                    if (record != null)
                    {
                        children.Add(record);
                    }
                }

                // Computers queued through AddNewItem are not among the children, because they
                // have no record yet.
                if (parentFound != null)
                {
                    repositoryTreeConfigurationChanges.AddMoveRecord(new MoveRecordsRequest(parentFound, children));
                }
                else
                {
                    _logger.Warn($"event_name=TargetParentIsMissing objectGuid={group.Key}");
                }
            }
        }

        /// <summary>
        /// UpdateLinuxComputers returns object guids. For each one whose record has a
        /// TreeItemConfiguration, the LinuxComputers list of that configuration is rebuilt from the
        /// computers the Linux handler currently holds for it.
        /// </summary>
        private void ProcessLinuxOrgnaizationTreePathChangedEvents(ReposirotyTreeChanges treeChanges, RepositoryTreeConfigurationChanges repositoryTreeConfigurationChanges)
        {
            linuxRecordsHandler.UpdateLinuxComputers(treeChanges, repositoryTreeConfigurationChanges.ComputersWithExtensionGuidChanges)
                .ForEach(objGuid =>
                {
                    paRepositoryRecord record = tree.FindRecordByGuid(objGuid);
                    if (record?.TreeItemConfiguration != null)
                    {
                        var linuxConfig = record.TreeItemConfiguration as cuLinuxDCConnectionTreeItem;
                        var linuxComputers = linuxRecordsHandler.GetLDCLinuxComputers(objGuid);

                        linuxConfig.LinuxComputers = linuxComputers.Select(x => new LinuxComputerGuid(x.ObjectGuid))
                            .ToList();
                    }
                });
        }

        /// <summary>
        /// Acts only when the current user added computers and the deployment provider reports
        /// auto-deploy as enabled.
        /// </summary>
        private void PublishTreeChanges(ReposirotyTreeChanges                  treeChanges,
                                        RepositoryTreeConfigurationChanges     configChanges)
        {
            IAgentDeploymentProvider deploymentProvider = Engine.GetProvider<IAgentDeploymentProvider>();
            if (configChanges.ComputersAddedByCurrentUser.Any())
            {
                if (deploymentProvider.IsAutoDeployEnabled)
                {
                    // FQDNs go into a case-insensitive set, so created records match by sName
                    // whatever their casing.
                    var agentsToDeploy = configChanges.ComputersAddedByCurrentUser
                        .Select(x => x.sFQDN)
                        .ToHashSet(StringComparer.OrdinalIgnoreCase);

                    // Linux computer records are excluded. For example, if the user added
                    // "Host1.corp" and the tree created a Windows record "host1.corp" and a Linux
                    // record with the same name, only the first is kept.
                    var paRecords = treeChanges
                        .CreatedRecords
                        .Where(x => agentsToDeploy.Contains(x.sName) &&
                                    !(x is paLinuxComputerRecord)).ToList<paRecord>();
                    // The operation is started with its fixed id and the Forced instruction type,
                    // and only when at least one record matched.
                    if (paRecords.Any())
                    {
                        Operation op = Engine.StartOperation("89db61ca-b533-4ffe-af41-42f79dd452fe", InstructionType.Forced, paRecords);
                    }

                }
            }
        }

        /// <summary>
        /// Removes the key-chain preference named by the extension configuration's
        /// CredsPreferenceId; other records, or configurations that are not
        /// IExtensionConfiguration, are left alone.
        /// </summary>
        private static void CleanRecordOnRemove(paRepositoryRecord record)
        {
            if (record is IExtensionConnectionRecord)
            {
                IExtensionConfiguration extensionConfiguration =
                    record.TreeItemConfiguration as IExtensionConfiguration;
                if (extensionConfiguration != null)
                {
                    KeyChainFactory.Instance.RemoveKeyChainPreference(extensionConfiguration.CredsPreferenceId);
                }
            }
        }

        public void SavePrivateConfiguration()
        {
            Engine.ConfigurationManager.SavePrivateConfiguration();
        }

        /// <summary>
        /// Records already in the requested state are filtered out, and the rest are arranged into
        /// a hierarchy by ObjectGuid and ParentGuid, ignoring case. For each node, the record
        /// itself gets value and every other record the tree visits below it in pre-order gets
        /// Inherit. For example, setting folder F with children A and B to Yes stores F=Yes,
        /// A=Inherit, B=Inherit and returns [F, A, B]. The configuration is saved once, even when
        /// nothing changed.
        /// </summary>
        public List<paRepositoryRecord> UpdateAutoConnect(IEnumerable<paRepositoryRecord> records, AutoConnectState value)
        {
            var toChangeAutoconnect = records.Where(c => c.eAutoConnect != value);
            var autoConnectTree     = Tree<paRepositoryRecord>.BuildHierarchy(toChangeAutoconnect, c => c.TreeItemConfiguration.ObjectGuid, c => c.TreeItemConfiguration.ParentGuid, StringComparer.InvariantCultureIgnoreCase);
            var result              = new List<paRepositoryRecord>();
            foreach (TreeNode<paRepositoryRecord> treeNode in autoConnectTree.Nodes)
            {
                paRepositoryRecord selectedRecord = treeNode.Data;
                tree.PreOrder(selectedRecord, c =>
                {
                    if (c == selectedRecord)
                    {
                        Engine.ConfigurationManager.SetAutoConnectState(c.ID, value);
                    }
                    else
                    {
                        Engine.ConfigurationManager.SetAutoConnectState(c.ID, AutoConnectState.Inherit);
                    }
                    result.Add(c);
                });
            }
            SavePrivateConfiguration();
            return result;
        }

        /// <summary>
        /// Looks the item up in the public folder tree and does nothing if it is not there. The
        /// edit is batched and submitted without a tree reload; a failed submit is logged and not
        /// rethrown, so the caller's await completes normally.
        /// </summary>
        public async Task UpdateEnableSynchronization(paRepositoryRecord record, bool enableSynchronizationValue)
        {
            cuTreeItem treeItem = FindTreeItem(Engine.PublicConfiguration.PublicConfig.FolderTree, record);

            if (treeItem != null)
            {
                BatchFolderUpdate update;
                update = _treeItemUpdateDispatcher.InitializeUpdate();
                update.UpdateItem(treeItem, item => (item as IExtensionSyncSettingsConfiguration).FolderSyncSettings.Enabled = enableSynchronizationValue);

                try
                {
                    await _treeItemUpdateDispatcher.SubmitChanges(update, isNeedReloadTreePia: false).ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    _logger.Error("Failed during submitting the changes for \"Update Enable Synchronization\" action", e);
                }
            }
        }

        /// <summary>
        /// Matches record.ID against XDSites keys first, then against AzureConnections keys,
        /// ignoring case. With no match, FirstOrDefault returns a default pair whose Value is null,
        /// which is what the null checks rely on.
        /// </summary>
        private cuTreeItem FindTreeItem(cuFolderTreeConfiguration folderTree, paRepositoryRecord record)
        {
            var xdPair = folderTree.XDSites.FirstOrDefault(c => record.ID
                                                                 .Equals(c.Key, StringComparison
                                                                             .OrdinalIgnoreCase));

            if (xdPair.Value != null)
            {
                return xdPair.Value;
            }

            var azurePair = folderTree.AzureConnections.FirstOrDefault(c => record.ID
                                                                          .Equals(c.Key, StringComparison
                                                                              .OrdinalIgnoreCase));

            if (azurePair.Value != null)
            {
                return azurePair.Value;
            }

            return null;
        }

        /// <summary>
        /// The root folder gets Propogate and every other record reached in pre-order gets No. If
        /// there is no root folder, an empty list is returned and nothing is saved.
        /// </summary>
        public List<paRepositoryRecord> ResetAutoConnect()
        {
            List<paRepositoryRecord> result   = new List<paRepositoryRecord>();
            paFolderRecord           rootFolder = tree.GetRootFolder();
            if (rootFolder == null)
            {
                return result;
            }
            tree.PreOrder(rootFolder, c =>
            {
                AutoConnectState state = c == rootFolder ? AutoConnectState.Propogate : AutoConnectState.No;
                Engine.ConfigurationManager.SetAutoConnectState(c.ID, state);
                result.Add(c);
            });

            SavePrivateConfiguration();
            return result;
        }

        /// <summary>
        /// RDPProperties updates are collected into a dictionary keyed by RecordGuid, so a record
        /// updated several times is reported once. Elements that are not RDPProperties, or whose
        /// record is not in the tree, are skipped; the values are passed on even when the
        /// dictionary is empty.
        /// </summary>
        private void ProcessConfigurationUpdateEventsArgs(ConfigurationUpdateEventsArgs e, RepositoryTreeConfigurationChanges changes)
        {
            Dictionary<string, paRepositoryRecord>    resyncedConnections = new Dictionary<string, paRepositoryRecord>();
            List<ConfigurationElementUpdateEventArgs> args                = e.GetCategoryUpdates("RDPProperties");
            foreach (ConfigurationElementUpdateEventArgs resyncArgs in args)
            {
                RDPProperties rdpProperties = resyncArgs.ElementObject as RDPProperties;

                if (rdpProperties == null) continue;

                paRepositoryRecord record = tree.FindRecordByGuid(rdpProperties.RecordGuid);
                if (record == null) continue;

                resyncedConnections[rdpProperties.RecordGuid] = record;
            }
            changes.AddRdpPropertiesChanged(resyncedConnections.Values);
        }
    }
}
