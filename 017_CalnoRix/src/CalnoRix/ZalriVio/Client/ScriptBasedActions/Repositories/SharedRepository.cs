/*
 * Keeps a collection of shared script actions in step with the store configuration carried by the
 * public configuration. When that configuration loads, each shared script item is resolved into a
 * store version and added; when it unloads, they are all unloaded and cleared. Live changes arrive
 * through the component's update event and are applied in a fixed order inside one batch that is
 * submitted at the end. Items that cannot be resolved wait in a failed set keyed by version id
 * until they are removed or reconciled. The finalize methods write Complete or Link items into a
 * caller's batch, and further events report successful finalizes and failed commits.
 */
#region Using

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

using log4net;

using ZalriVio.Common.Enums;
using CalnoRix.General;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Store.Domain;

#endregion

namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.Repositories
{
    /// <summary>
    /// Only one repository type is reported here, OrganizationStore. Loading and unloading are
    /// driven by the public configuration events wired in the constructor.
    /// </summary>
    public class SharedRepository : RepositoryBase
    {
        private readonly IPublicConfiguration publicConfiguration;
        private readonly SBACloudRepository cloudRepository;
        private readonly PersonalRepository personalRepository;
        /// <summary>
        /// Not readonly because it is replaced on every configuration load and set to null on
        /// unload; GetPublicSbaCollection reads it.
        /// </summary>
        private ZalriVioStoreConfiguration storeConfiguration;
        private readonly RepositoryNewsTracker tracker;
        /// <summary>
        /// Keyed by SBAVersionId, so a later failure for the same id replaces the earlier item. It
        /// is filled by ProcessSbaAdd, emptied by OnUnLoad, and items leave it through
        /// ProcessSbaRemove or ReconcileSharedScript.
        /// </summary>
        private readonly ConcurrentDictionary<string, SBAConfigurationItem> failedConfigurationItems =
            new ConcurrentDictionary<string, SBAConfigurationItem>();

        public SharedRepository(ZalriVioStore store)
            : base(store)
        {
            publicConfiguration = store.Engine.PublicConfiguration;
            this.cloudRepository = store.CloudRepository;
            this.personalRepository = store.PersonalRepository;

            // The configuration is captured before Load runs, because Load reads it through
            // GetPublicSbaCollection. Any exception is logged here and not rethrown to whoever
            // raises the event.
            publicConfiguration.PublicConfigurationLoaded += (sender, e) =>
            {
                try
                {
                    storeConfiguration = publicConfiguration.PublicConfig.ZalriVioStoreConfiguration;
                    Load();
                }
                catch (Exception ex)
                {
                    log.ErrorFormat("Error occurred while handle configuration load on '{0}'.\r\n{1}",
                        this.GetType().Name, sxEventLog.GetExceptionDescription(ex, true));
                }
            };

            publicConfiguration.PublicConfigurationUnloaded += (sender, e) => Unload();

            // The work runs in a fixed order: icon refreshes, edited versions, additions,
            // removals, version upgrades, and then a single batch submit. Each item is wrapped in
            // its own try block, so one bad item does not stop the others.
            sbaComponent.SbaUpdated += async (sender, e) =>
            {
                // DE21729: With lazy loading of icons we need to reload the instruction for the specific script
                foreach (var scriptActionDescriptor in e.IconUpdates)
                {
                    try
                    {
                        scriptActionDescriptor.ResetImage();

                        var instructionFactory = InstructionFactory.CreateFactory();
                        if (instructionFactory.TryGetInstruction(scriptActionDescriptor.RootSBAId, out var instruction))
                        {
                            instructionFactory.ImageProvider.SetImage(scriptActionDescriptor.RootSBAId,
                                scriptActionDescriptor.GetImage());
                            instructionFactory.UpdateSBAInstruction(instruction.InstructionInfo);
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Warn("Failed to set image for the script action " + scriptActionDescriptor?.Name, ex);
                    }
                }

                // The batch is opened before any additions, so Complete items handled by
                // ProcessSbaAdd are recorded in it, and it is submitted once at the end of the
                // handler.
                var update = sbaComponent.InitializeBatchUpdate();

                foreach (var item in e.UpdatedSba)
                {
                    // Updated items without a descriptor are skipped, and no change event is
                    // raised for them.
                    if (item.SBADescriptor != null)
                    {
                        var version = new Domain.SBAVersion(item.SBADescriptor, this.RepositoryType);
                        SBACollection.EditVersion(version);
                        ZalriVioStore.MarkVersionInUse(version);
                        FireRepositoryChanged(new List<SBADescriptor> { item.SBADescriptor }, ListChangedType.ItemChanged);
                    }
                }

                foreach (var item in e.AddedSba)
                {
                    try
                    {
                        // Download and finalize handling runs only when the add resolved a
                        // version. Items recorded as failed return false and get no download
                        // handling.
                        if (ProcessSbaAdd(item, update))
                        {
                            HandleDownloadIfNeeded(item);
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error("An error occurred while adding SBA", ex);
                    }
                }

                // Aggregate removed script actions.
                foreach (var item in e.RemovedSba)
                {
                    try
                    {
                        ProcessSbaRemove(item);
                    }
                    catch (Exception ex)
                    {
                        log.Error("An error occurred while adding SBA", ex);
                    }
                }

                foreach (var versionUpdate in e.VersionUpdates)
                {
                    var item = versionUpdate.Item;
                    try
                    {
                        // An upgrade needs an entry for the root that is already in the
                        // collection. Without one, the item is skipped and only a warning is
                        // logged.
                        if (!SBACollection.TryGetValue(item.SBARootId, out var sba))
                        {
                            log.Warn("Failed to find an SBA instance that corresponds to an SBA configuration update.");
                            continue;
                        }

                        var originVersionId = versionUpdate.OldValue;
                        if (string.IsNullOrEmpty(originVersionId))
                        {
                            log.Warn("Failed to determine origin version on SBA version upgrade.");
                            continue;
                        }

                        // The old version is removed first. ProcessSbaAdd then either adds the new
                        // version or records it in the failed set.
                        sba.Remove(originVersionId);
                        if (ProcessSbaAdd(item, update))
                        {
                            HandleDownloadIfNeeded(item);
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error("An error occurred while updating a SBA version upgrade.", ex);
                    }
                }

                await sbaComponent.SubmitChanges(update, true);
            };

            // Only failures whose version the store can find are reported. For example, an error
            // description "timeout" gives "Failed to commit SBA to public configuration." followed
            // by a new line and "timeout", and that text is set as the install error before
            // InstallToConfigurationFailed is raised.
            sbaComponent.SbaUpdateFailed += (sender, e) =>
            {
                foreach (var item in e.FailedUpdates)
                {
                    try
                    {
                        var configurationItem = item.Sba;
                        var result = ZalriVioStore.FindSbaVersion(configurationItem.SBARootId, configurationItem.SBAVersionId);
                        if (result == null)
                            continue;

                        var stringBuilder = new System.Text.StringBuilder();
                        stringBuilder.Append("Failed to commit SBA to public configuration.");
                        if (!string.IsNullOrEmpty(item.ErrorDescription))
                        {
                            stringBuilder.AppendLine();
                            stringBuilder.AppendLine(item.ErrorDescription);
                        }
                        result.SetInstallError(stringBuilder.ToString());

                        SBAVersionEditFailed(result);
                    }
                    catch (Exception ex)
                    {
                        log.Error("An error occurred while processing failed SBA update.", ex);
                    }
                }
            };

            // The tracker starts empty here. ProcessSbaAdd adds entries to it, and OnUnLoad resets
            // it.
            tracker = new RepositoryNewsTracker("NotificationLableOrganization", SBATrackerType.Organization);
        }

        #region Properties

        private ZalriVioStoreConfiguration StoreConfiguration
        {
            get { return storeConfiguration; }
            set { storeConfiguration = value; }
        }


        #endregion

        /// <summary>
        /// This is resolved from the store's engine on every access rather than cached.
        /// </summary>
        private ISbaComponent sbaComponent => ZalriVioStore.Engine.SbaComponent;
        private IOrganizationSettingsComponent OrganizationSettingsComponent => ZalriVioStore.Engine.OrganizationSettingsComponent;

        public RepositoryNewsTracker Tracker => tracker;

        /// <summary>
        /// This is true while any configuration item is still waiting in the failed set.
        /// </summary>
        public bool AnyFailedConfigurationItems => failedConfigurationItems.Any();

        /// <summary>
        /// The task is not awaited, so OnLoad returns at once and any exception stays inside the
        /// task.
        /// </summary>
        protected override void OnLoad()
        {
            // Do it in a separate thread in order not to lock the management system.
            var loader = Task.Run(() => StorageLoading());
        }

        // Do all the work here
        private void StorageLoading()
        {
            Load();
        }

        /// <summary>
        /// Holding syncRoot serialises this with OnUnLoad. No batch is passed, and the results are
        /// ignored, so failed items simply stay in the failed set and no download handling happens
        /// here.
        /// </summary>
        private void Load()
        {
            lock (syncRoot)
            {
                foreach (var item in GetPublicSbaCollection())
                {
                    ProcessSbaAdd(item);
                }
            }
        }

        /// <summary>
        /// Returns true only when a version was resolved and added, and only then raises ItemAdded.
        /// None content, Complete content without a descriptor and Link content not found in
        /// the store go to the failed set and return false.
        /// </summary>
        private bool ProcessSbaAdd(SBAConfigurationItem item, BatchSbaUpdate batchUpdate = null)
        {
            Domain.SBAVersion version = null;
            var sourceAdded = false;
            switch (item.eContentType)
            {
                case ConfigurationContentType.None:
                    // Items with no content type are never resolved. They stay failed until they
                    // are removed or reconciled.
                    failedConfigurationItems[item.SBAVersionId] = item;
                    break;
                case ConfigurationContentType.Complete:
                    if (item.SBADescriptor == null)
                    {
                        failedConfigurationItems[item.SBAVersionId] = item;
                        break;
                    }

                    // Complete content carries its own descriptor, so the store version is created
                    // or refreshed from it inside the batch when one is given.
                    version = ZalriVioStore.UpdateSbaVersion(item.SBADescriptor, this, batchUpdate);
                    // For Complete content the version is marked in use before it is added to the
                    // collection. For Link content the order is the other way round, and both
                    // paths then track the version.
                    ZalriVioStore.MarkVersionInUse(version);
                    SBACollection.AddVersion(version);
                    tracker.TrackItem(version.SBARootId, version.SBAId);
                    sourceAdded = true;
                    break;
                case ConfigurationContentType.Link:
                    // Link content only refers to a version by id, so it must already be known
                    // to the store.
                    version = ZalriVioStore.FindSbaVersion(item.SBARootId, item.SBAVersionId);
                    // The version is left null on this path, and sourceAdded stays false, so no
                    // change event is raised with a null descriptor.
                    if (version == null)
                    {
                        failedConfigurationItems[item.SBAVersionId] = item;
                        break;
                    }

                    SBACollection.AddVersion(version);
                    ZalriVioStore.MarkVersionInUse(version);
                    tracker.TrackItem(version.SBARootId, version.SBAId);

                    sourceAdded = true;
                    // Versions that are not yet downloaded start a cloud download and are
                    // registered as waiting for it. The add still counts as a success.
                    if (!version.IsDownloaded)
                    {
                        ZalriVioStore.CloudRepository.StartDownloadSBA(version.SBADescriptor, true);
                        ZalriVioStore.CloudRepository.AddToWaitToDownloadCollection(version.SBAId, version);
                    }

                    break;
            }

            // Content types not matched by any case also fall through with false, and they are not
            // added to the failed set.
            if (sourceAdded)
            {
                FireRepositoryChanged(new List<SBADescriptor> { version.SBADescriptor }, ListChangedType.ItemAdded);
            }

            return sourceAdded;
        }

        private void ProcessSbaRemove(SBAConfigurationItem item)
        {
            var toBeRemoved = ZalriVioStore.FindSbaVersion(item.SBARootId, item.SBAVersionId);
            // An item that was never resolved can only exist in the failed set, so removing it
            // from there is the whole job.
            if (toBeRemoved == null)
            {
                failedConfigurationItems.TryRemove(item.SBAVersionId, out SBAConfigurationItem failedItem);
                return;
            }
            // The descriptor is captured before the version is reset, so the deletion event still
            // carries it.
            var descriptor = toBeRemoved.SBADescriptor;

            ZalriVioStore.ResetVersion(toBeRemoved);
            ZalriVioStore.UnloadVersion(toBeRemoved.SBARootId, toBeRemoved.SBAId);
            // The collection entry is removed by root id, which drops the root entry itself and
            // not just this one version.
            SBACollection.Remove(toBeRemoved.SBARootId);

            FireRepositoryChanged(new List<SBADescriptor> { descriptor }, ListChangedType.ItemDeleted);
        }

        protected override void OnUnLoad()
        {
            lock (syncRoot)
            {
                // Each version is unloaded while StoreConfiguration is still set, because
                // GetPublicSbaCollection returns an empty list once it is cleared.
                foreach (var item in GetPublicSbaCollection())
                {
                    ZalriVioStore.UnloadVersion(item.SBARootId, item.SBAVersionId);
                }

                StoreConfiguration = null;
                failedConfigurationItems.Clear();
                SBACollection.Clear();
                Tracker.Reset();
            }
        }

        protected override RepositoryType GetRepositoryType()
        {
            return RepositoryType.OrganizationStore;
        }

        /// <summary>
        /// A null batch is a no-op. Complete items are written back unchanged, which keeps them in
        /// the batch. Other items are retried only when this version had failed earlier.
        /// </summary>
        internal void ReconcileSharedScript(Domain.SBAVersion version, BatchSbaUpdate batchUpdate)
        {
            if (batchUpdate == null)
                return;

            // Roots that are not in the batch are left alone. Note that the failed set is checked
            // with version.SBAId, while it is keyed by SBAVersionId.
            if (batchUpdate.TryGetSharedScript(version.SBARootId, out var sharedScript))
            {
                if (sharedScript.eContentType == ConfigurationContentType.Complete)
                    batchUpdate.UpdateSharedScript(sharedScript, (item) => { });
                else if (failedConfigurationItems.ContainsKey(version.SBAId))
                {
                    // The old failed entry is removed before the retry. If ProcessSbaAdd fails
                    // again, it records the item afresh.
                    this.failedConfigurationItems.TryRemove(version.SBAId, out SBAConfigurationItem removeCandidate);
                    ProcessSbaAdd(sharedScript, batchUpdate);
                }
            }
        }

        public bool AutomatedByDefault => OrganizationSettingsComponent.OrganizationSettings.NewScriptActionsAreAutomatedByDefault;


        /// <summary>
        /// This never returns null. It returns the live Values collection of the shared scripts
        /// when the configuration and its scripts exist, and otherwise a new empty list.
        /// </summary>
        private IEnumerable<SBAConfigurationItem> GetPublicSbaCollection()
        {
            ICollection<SBAConfigurationItem> result = this.StoreConfiguration?.SharedScripts?.Values;
            if (result == null)
            {
                result = new List<SBAConfigurationItem>();
            }
            return result;
        }

        /// <summary>
        /// Publishes a descriptor as Complete content. The new GUID becomes both the configuration
        /// version id and the descriptor's SBAId, so every finalize produces a new version even
        /// when the content is unchanged.
        /// </summary>
        public void FinalizeScript(SBADescriptor descriptor, BatchSbaUpdate sbaUpdate)
        {
            // This throws if the configuration is not loaded or the descriptor has no execution
            // descriptor, and in that case nothing is written to the batch.
            var sbaItem = GetSbaConfigurationItem(descriptor, sbaUpdate);

            sbaUpdate.UpdateSharedScript(sbaItem, (item) =>
            {
                item.SBAVersionId = Guid.NewGuid().ToString();
                item.eContentType = ConfigurationContentType.Complete;
                item.CheckSum = descriptor.CheckSum;

                // The first finalize stores a clone of the descriptor. Later ones update the
                // stored descriptor in place with the metadata and the execution descriptor.
                if (item.SBADescriptor == null)
                {
                    item.SBADescriptor = descriptor.Clone();
                }
                else
                {
                    item.SBADescriptor.UpdateMetaData(descriptor);
                    item.SBADescriptor.UpdateExecutionDescriptor(descriptor.ExecutionDescriptor);
                }
                item.SBADescriptor.eStatus = SBAStatus.Ready;

                // Every finalize raises the minor version, so two finalizes of unchanged content
                // give two new ids and a minor version that is two higher.
                item.SBADescriptor.IncreaseMinorVersion();
                item.SBADescriptor.SBAId = item.SBAVersionId;
                item.sName = descriptor.Name;
            });
        }

        public void RemoveVersion(string rootSBAId, BatchSbaUpdate sbaUpdate)
        {
            // This does nothing when the batch is null or the root is not in the batch.
            if (sbaUpdate == null)
                return;

            if (!sbaUpdate.TryGetSharedScript(rootSBAId, out var sharedScript))
                return;

            // A missing name is filled in before removal, from the item's descriptor or else from
            // the latest cloud version of the same root. If neither exists, the name stays null.
            if (sharedScript.sName == null)
            {
                if (sharedScript.SBADescriptor != null)
                {
                    sharedScript.sName = sharedScript.SBADescriptor.Name;
                }
                else if (cloudRepository?.SBACollection != null)
                {
                    if (cloudRepository.SBACollection.TryGetValue(rootSBAId, out var sba))
                    {
                        sharedScript.sName = sba.LatestVersion?.SBADescriptor?.Name;
                    }
                }
            }

            // The whole shared script for the root is removed from the batch, not one version.
            sbaUpdate.RemoveSharedScript(rootSBAId);
        }

        /// <summary>
        /// Publishes a version as Link content. Only ids, the checksum and the name are stored,
        /// and the descriptor is cleared, so clients resolve it from their own store. The version
        /// is marked as installing once the batch item has been prepared.
        /// </summary>
        internal void FinalizeVersionScript(Domain.SBAVersion version, BatchSbaUpdate batchUpdate)
        {
            var descriptor = version.SBADescriptor;

            // If this throws, BeginInstalling is never reached and the version's state stays
            // unchanged.
            var sbaItem = GetSbaConfigurationItem(descriptor, batchUpdate);

            batchUpdate.UpdateSharedScript(sbaItem, (item) =>
            {
                // Unlike FinalizeScript, the version id here is the descriptor's existing SBAId,
                // so no new id is generated.
                item.SBAVersionId = descriptor.SBAId;
                item.eContentType = ConfigurationContentType.Link;
                item.CheckSum = descriptor.CheckSum;
                item.SBADescriptor = null;
                item.sName = descriptor.Name;
            });

            version.BeginInstalling();
        }

        internal bool IsPendingDownload(SBADescriptor item)
        {
            // This returns false when the item is null, when the repository is not loaded, when
            // the version is not in the collection, or when it is already downloaded.
            if (item == null || !IsLoaded)
                return false;

            var version = SBACollection.TryGetVersion(item.RootSBAId, item.SBAId);
            if (version == null || version.IsDownloaded)
                return false;

            return true;
        }

        /// <summary>
        /// The item is found in the batch by root id, or else created with only the root id and
        /// name and added to the batch. The callers' update callbacks then fill in the version
        /// fields.
        /// </summary>
        private SBAConfigurationItem GetSbaConfigurationItem(SBADescriptor descriptor, BatchSbaUpdate batchUpdate)
        {
            if (!publicConfiguration.IsPublicConfigurationLoaded)
            {
                log.Error("An attempt to finalize a script action while organization storage is down.");
                throw new InvalidOperationException("An attempt to finalize a script action while organization storage is down.");
            }

            if (descriptor.ExecutionDescriptor == null)
            {
                throw new InvalidOperationException("Script execution descriptor is missing.");
            }

            if (!batchUpdate.TryGetSharedScript(descriptor.RootSBAId, out var result))
            {
                result = new SBAConfigurationItem() { SBARootId = descriptor.RootSBAId, sName = descriptor.Name };
                batchUpdate.AddSharedScript(result);
            }
            return result;
        }

        public event EventHandler<SBARepositoryEventsArgs> FinalizeCompletedSuccessfully;
        public event EventHandler<SBAVersionEventArgs> InstallToConfigurationFailed;

        /// <summary>
        /// This looks up the version that ProcessSbaAdd just added. Without a descriptor it returns
        /// without clearing the download request.
        /// </summary>
        private void HandleDownloadIfNeeded(SBAConfigurationItem item)
        {
            var version = SBACollection.TryGetVersion(item.SBARootId, item.SBAVersionId);

            if (version?.SBADescriptor == null)
                return;

            version.ClearDownloadRequest();
            // The finalize event is raised only when the personal repository holds the same root.
            // The download request has already been cleared by this point either way.
            if (!personalRepository.SBACollection.TryGetValue(item.SBARootId, out var sba))
                return;

            var args = new SBARepositoryEventsArgs()
            {
                Items = new List<SBADescriptor> { version.SBADescriptor },
                ChangeType = ListChangedType.ItemAdded
            };
            this.FinalizeCompletedSuccessfully?.Invoke(this, args);
        }

        /// <summary>
        /// Raised from the update-failed handler once the version's install error has been set.
        /// </summary>
        private void SBAVersionEditFailed(Domain.SBAVersion version)
        {
            this.InstallToConfigurationFailed?.Invoke(this, new SBAVersionEventArgs(version));
        }
    }
}
