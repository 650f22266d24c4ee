/*
 * Keeps computer attribute records in step between the computers' local cache and configuration,
 * either through a legacy configuration controller or through the config service, depending on
 * legacy mode. Activation clears the update queue, arms a one-shot timer and creates the
 * controller, then subscribes to its model changes; deactivation undoes these steps. Callers queue
 * attribute updates, which are merged per computer key under a shared lock and flushed by the
 * timer about once an hour. Changes from the config service, the legacy controller and the initial
 * legacy load are all turned into added, updated and removed lists and raised through one event.
 */
using log4net;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ConfigurationModels;
using CalnoRix.ZalriVio.Config.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Client.Interfaces;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.ComputerAttributes;
using FolderTreeSync;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace A
{
    internal class ComputerAttributesComponent : CoreComponentsBaseWithLegacyModeSupport<ComputerAttributesModel>, IComputerAttributesComponent
    {
        public event EventHandler<ComputerAttributesUpdatedEventArgs> ComputerAttributesUpdated;

        private static readonly ILog Log = LogManager.GetLogger(typeof(ComputerAttributesComponent).FullName);

        /// <summary>
        /// Used as the first due time on activation and again after each timer run, so the next
        /// flush starts one hour after the previous one ends.
        /// </summary>
        private readonly TimeSpan _delayBetweenUpdates = TimeSpan.FromHours(1d);

        /// <summary>
        /// Keyed case-insensitively by the computer key, so queuing updates for "PC1" and then
        /// "pc1" within one interval leaves only the second to be submitted.
        /// </summary>
        private readonly Dictionary<string, cuComputerAttributes> _queuedUpdates = new Dictionary<string, cuComputerAttributes>(StringComparer.OrdinalIgnoreCase);

        private readonly ModelDescriptor _modelDescriptor = new ModelDescriptor
        {
            ModelName = "computer-attributes",
            Priority = IndexSequence.CapacityPlusTwo
        };

        /// <summary>
        /// Guards the queue and timer changes shared by QueueUpdate, the timer callback and
        /// activation or deactivation.
        /// </summary>
        private readonly object _syncRoot = new object();

        private readonly Timer _updateTimer;

        public ComputerAttributesComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> configurationAdapter, IWriteCoreConfigurationClient configurationClient, IJsonSerializer jsonSerializer)
            : base(publicConfiguration, configurationAdapter, configurationClient, jsonSerializer)
        {
            // Created disarmed with an infinite period, so it fires only after ActivateComponent
            // or a previous run sets a due time.
            _updateTimer = new Timer(ProcessQueuedUpdates, null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
        }

        /// <summary>
        /// Set when the component is activated and reset to null when it is deactivated.
        /// </summary>
        public static IComputerAttributesComponent Instance { get; private set; }

        public override ConfigurationItemIconType ModuleIconType => ConfigurationItemIconType.Alerts;

        public override ModelDescriptor ModelDescriptor => _modelDescriptor;

        public override int ConfigurationVersion => ComputerAttributesModel.ConfigurationVersion;

        public override long MinSupportedRevision => 2L;

        private ComputerAttributesConfigurationController ComputerAttributesController { get; set; }

        protected override void ActivateComponent(ConfigurationInstanceDescriptor configurationInstanceDescriptor)
        {
            lock (_syncRoot)
            {
                // Drops updates left from an earlier activation before the first flush is
                // scheduled.
                _queuedUpdates.Clear();
                _updateTimer.Change(_delayBetweenUpdates, Timeout.InfiniteTimeSpan);
            }

            Instance = this;
            // Needs the computers component's instance to be set and of the concrete
            // ComputersComponent2 type, or this cast or member access throws.
            ComputerAttributesController = new ComputerAttributesConfigurationController(
                ((ComputersComponent2)ComputersComponent2.Instance).ComputerController, 
                PublicConfigurationInterface, 
                LegacyConfigurationAdapter);
            // The handler is attached after Register, so changes raised while registering are not
            // forwarded.
            ComputerAttributesController.Register();
            ComputerAttributesController.ModelChanged += OnComputerAttributesModelChanged;
        }

        protected override void DeactivateComponent()
        {
            lock (_syncRoot)
            {
                _queuedUpdates.Clear();
                _updateTimer.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
            }

            Instance = null;
            // The null check lets deactivation run even when activation never created the
            // controller.
            if(ComputerAttributesController != null)
            {
                ComputerAttributesController.Unregister();
                ComputerAttributesController.ModelChanged -= OnComputerAttributesModelChanged;
                ComputerAttributesController = null;
            }
        }

        /// <summary>
        /// Queues the provided computer attributes to be applied in a later interval, to avoid spamming of performance updates.
        /// The queued updates are applied periodically by a timer, at the interval defined by the delay between updates.
        /// </summary>
        public void QueueUpdate(cuComputerAttributes computerAttributes)
        {
            lock(_syncRoot)
            {
                // A later update for the same computer replaces the queued one rather than adding
                // a second entry.
                _queuedUpdates[computerAttributes.CompuersFK] = computerAttributes;
            }
        }
        
        /// <summary>
        /// Removes computer attributes.
        /// </summary>
        public async Task RemoveComputerAttributes(IEnumerable<cuComputerAttributes> computerAttributes, OperationDescriptor operationDescriptor)
        {
            // Legacy mode removes each record through the controller and commits once with the
            // caller's async options; otherwise the records become models and are sent as one
            // removal changeset.
            if(IsLegacyMode)
            {
                foreach(var attribs in computerAttributes)
                {
                    ComputerAttributesController.Remove(attribs);
                }

                ComputerAttributesController.CommitChanges(operationDescriptor.AsyncOptions);
                return;
            }

            var removed = computerAttributes.Select(a => a.ToModel()).ToList();
            await SubmitChangesViaConfigService(Changeset<ComputerAttributesModel>.CreateRemoved(removed), operationDescriptor).ConfigureAwait(false);
        }

        protected override void ProcessUpdateFromConfigService(IEnumerable<ModelWrapper<ComputerAttributesModel>> updatedObjects)
        {
            if (IsLegacyMode)
            {
                // Config service updates only arrive outside legacy mode, where the controller
                // path is not used.
                throw new InvalidOperationException($"ProcessUpdateFromConfigService should not be called for {nameof(ComputerAttributesComponent)} in legacy mode");
            }

            var added = new List<cuComputerAttributes>();
            var updated = new List<ComputerAttributesUpdate>();
            var removed = new List<cuComputerAttributes>();
            foreach(var modelWrapper in updatedObjects)
            {
                var model = modelWrapper.Model;
                // The local computer is found by the name carried in the model; it may be missing.
                var computer = ComputersComponent2.Instance.TryGetComputerByName(model.ComputerName);
                if(modelWrapper.IsDeleted)
                {
                    // A deletion is reported only when the cached computer still holds attributes,
                    // and the cache entry is cleared.
                    if(computer?.ComputerAttributes != null)
                    {
                        removed.Add(computer.ComputerAttributes);
                        computer.ComputerAttributes = null;
                    }

                    continue;
                }

                var newModel = model.ToLegacyModel();

                // An unknown computer is still reported as an addition, but nothing is cached for
                // it.
                if (computer == null)
                {
                    added.Add(newModel);
                    continue;
                }

                if (computer.ComputerAttributes == null)
                {
                    // An empty record is created so CopyFromModel below has a target to fill.
                    computer.ComputerAttributes = new cuComputerAttributes();
                    added.Add(newModel);
                }
                else
                {
                    // The clone is taken before CopyFromModel overwrites the cached record, so the
                    // update carries both old and new values.
                    updated.Add(new ComputerAttributesUpdate(computer.ComputerAttributes.Clone(), newModel));
                }

                // Apply the update to the local cache
                ComputerAttributesExtensions.CopyFromModel(computer.ComputerAttributes, model);
            }

            // Raised once per batch, even when all three lists are empty.
            FireComputerAttributesUpdated(added, updated, removed);
        }

        protected override IEnumerable<ComputerAttributesModel> GetCurrentStateModels()
        {
            // Returns nothing until the computers are loaded; afterwards the result is built
            // lazily from each computer's non-null attributes.
            if (!ComputersComponent2.Instance.IsLoaded)
            {
                return Enumerable.Empty<ComputerAttributesModel>();
            }

            return ComputersComponent2.Instance.ComputerItems
                .Select(c => c.ComputerAttributes)
                .Where(a => a != null)
                .Select(a => a.ToModel());
        }

        protected override IEnumerable<ComputerAttributesModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            // Legacy configuration yields no models here; the legacy state is reported through
            // InitializeLegacyConfiguration instead.
            yield break;
        }

        protected override void InitializeLegacyConfiguration(ConfigurationEventArgs<PublicConfiguration> e)
        {
            // Nothing is reported until the public configuration has loaded.
            if (!PublicConfigurationIsLoaded)
            {
                return;
            }

            // A null computer map yields an empty list; every present attribute record is reported
            // as an addition.
            var added = e.ConfigurationObject.FolderTree.Computers?.Values
                .Select(c => c.ComputerAttributes)
                .Where(a => a != null) ?? Enumerable.Empty<cuComputerAttributes>();

            FireComputerAttributesUpdated(added, Enumerable.Empty<ComputerAttributesUpdate>(), Enumerable.Empty<cuComputerAttributes>());
        }

        /// <summary>
        /// Left empty because legacy changes reach this component through the controller's
        /// ModelChanged event.
        /// </summary>
        protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
        {
        }

        private void OnComputerAttributesModelChanged(object sender, ModelChangedEventArgs<cuComputerAttributes> e)
        {
            if (!IsLegacyMode)
            {
                // The controller is only created for legacy handling, so this event outside legacy
                // mode is treated as an error.
                throw new InvalidOperationException("ComputerAttributesController.ModelChanged event was called for non-legacy mode");
            }

            // Suppresses events until the public configuration has loaded.
            if (!PublicConfigurationIsLoaded)
            {
                return;
            }

            FireComputerAttributesUpdated(
                e.Additions.Values,
                e.Updated.Values.Select(u => new ComputerAttributesUpdate(u.Item1, u.Item2)),
                e.Removed.Values);
        }

        private void FireComputerAttributesUpdated(IEnumerable<cuComputerAttributes> added, IEnumerable<ComputerAttributesUpdate> updated, IEnumerable<cuComputerAttributes> removed)
        {
            // The lists are materialised so handlers receive fixed collections; with no
            // subscribers nothing is built or raised.
            ComputerAttributesUpdated?.Invoke(this, new ComputerAttributesUpdatedEventArgs(added.ToList(), updated.ToList(), removed.ToList()));
        }

        private void ProcessQueuedUpdates(object state)
        {
            try
            {
                // Blocks the timer thread until the async flush completes, so its exceptions reach
                // the catch below.
                ProcessQueuedUpdatesAsync().GetAwaiter().GetResult();
            }
            catch(Exception ex)
            {
                Log.Error("Failed to apply queued update for computer attributes", ex);
            }

            // Re-armed even after a failure; updates taken by a failed run were already removed
            // from the queue and are not retried.
            _updateTimer.Change(_delayBetweenUpdates, Timeout.InfiniteTimeSpan);
        }

        private async Task ProcessQueuedUpdatesAsync()
        {
            List<cuComputerAttributes> queuedUpdates;
            // Snapshot and clear happen under the lock, so updates queued during submission wait
            // for the next run.
            lock (_syncRoot)
            {
                queuedUpdates = _queuedUpdates.Values.ToList();
                _queuedUpdates.Clear();
            }

            // An empty queue skips both the controller commit and the config service call.
            if(!queuedUpdates.Any())
            {
                return;
            }

            if (IsLegacyMode)
            {
                // Apply all the updates locally, queue all changes
                foreach (var queuedUpdate in queuedUpdates)
                {
                    // Each record is applied locally first so one commit below covers the whole
                    // batch.
                    ComputerAttributesController.AddOrUpdate(queuedUpdate);
                }

                // Commit the changes to configuration
                ComputerAttributesController.CommitChanges(AsyncOptions.UpdateInBackgroundWithoutSynchronization);
            }
            else
            {
                // NOTE: We should be updating the models that we provide here; this is because the models we provide here could end up being used directly in the update to the config service, which might cause some conflicts.
                // One example would be tagging; if a component deals with models that contain tags, and the user attempts to update computer attributes during the period of automatic updates from the config service, the tags in the local cache might end up being rolled back to the previous state if ALL models are updated.
                var newModels = queuedUpdates.Select(u => u.ToModel()).ToList();
                // The current cache is read after the snapshot and passed with the new models so
                // the changeset can be built against the local state.
                var localModels = GetCurrentStateModels().ToList();
                // Runs under a background operation descriptor, as no user operation started this
                // submission.
                await SubmitChangesViaConfigService(Changeset<ComputerAttributesModel>.CreateUpdated(newModels, localModels), OperationDescriptor.ForBackgroundOperation()).ConfigureAwait(false);
            }
        }
    }
}
