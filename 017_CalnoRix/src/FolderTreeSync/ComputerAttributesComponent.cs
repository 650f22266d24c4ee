/*
 * Keeps per-computer attribute records in step between the local computer items and the
 * configuration store, working either through a legacy controller or through the config service,
 * depending on IsLegacyMode from the base class. Local writes go through QueueUpdate into a
 * pending dictionary, which a one-shot timer drains every fifteen minutes and submits as one
 * batch. Incoming changes arrive from the config service or from the legacy controller's
 * ModelChanged event. They are sorted into additions, updates and deletions and raised together as
 * one ComputerAttributesUpdated event. ActivateComponent must run first, because it starts the
 * timer and builds the controller; DeactivateComponent stops both and clears the queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.Configuration.Common.Client;
using ZalriVio.ConfigurationModels;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.Common;
using ZalriVio.ConfigurationModels.Models.ComputerAttributes;
using log4net;
using CalnoRix.Collections;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ConfigurationModels;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.ConfigService.Async;
using CalnoRix.ZalriVio.Config.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.IO;

namespace FolderTreeSync
{
    internal class ComputerAttributesComponent : CoreComponentsBaseWithLegacyModeSupport<ComputerAttributesModel>, IComputerAttributesComponent
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ComputerAttributesComponent));

        /// <summary>
        /// The timer is one-shot and is re-armed only after each run finishes, so two drains of the
        /// queue never run at the same time.
        /// </summary>
        private readonly TimeSpan QueuedProcessingInterval = TimeSpan.FromMinutes(15);
        private readonly Timer _queuedProcessingTimer;
        /// <summary>
        /// Keyed by CompuersFK, ignoring case, so a later QueueUpdate for the same computer
        /// replaces the pending one; queuing "PC1" and then "pc1" leaves one entry holding the
        /// second value.
        /// </summary>
        private readonly Dictionary<string, cuComputerAttributes> _updatesQueue =
            new Dictionary<string, cuComputerAttributes>(StringComparer.OrdinalIgnoreCase);

        private readonly ModelDescriptor _modelDescriptor = new ModelDescriptor
        {
            ModelName = "computer-attributes",
            Priority = IndexSequence.CapacityPlusTwo
        };
        /// <summary>
        /// Guards both the queue and the timer's Change calls, so activation, deactivation,
        /// QueueUpdate and the drain never see the queue half-changed.
        /// </summary>
        private readonly object _updateTimerLock = new object();

        public event EventHandler<ComputerAttributesUpdatedEventArgs> ComputerAttributesUpdated;

        /// <summary>
        /// Set during activation and cleared on deactivation, so it is null outside that window.
        /// </summary>
        private static IComputerAttributesComponent _instance;
        private readonly IFolderPathCache _associationIndex;

        public ComputerAttributesComponent(
            IPublicConfiguration publicConfiguration,
            IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter,
            IWriteCoreConfigurationClient writeCoreConfigurationClient,
            IJsonSerializer jsonSerializer,
            IFolderPathCache associationIndex)
            : base(publicConfiguration, legacyConfigurationAdapter, writeCoreConfigurationClient, jsonSerializer)
        {
            _associationIndex = associationIndex ?? throw new ArgumentNullException(nameof(associationIndex));
            // Both due time and period are infinite, so the timer does not fire until
            // ActivateComponent arms it.
            _queuedProcessingTimer = new Timer(OnQueuedProcessingTimer, null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
        }

        public static IComputerAttributesComponent Instance
        {
            get { return _instance; }
            private set
            {
                _instance = value;
            }
        }

        private ComputerAttributesConfigurationController ComputerAttributesController { get; set; }


        public override ConfigurationItemIconType ModuleIconType => ConfigurationItemIconType.ComputerAttributes;



        public override ModelDescriptor ModelDescriptor => _modelDescriptor;

        public override int ConfigurationVersion => ComputerAttributesModel.ConfigurationVersion;
        /// <summary>
        /// Clears any stale queue and arms the first drain before publishing the instance. The cast
        /// requires ComputersComponent2.Instance to be set and to be that concrete type by the time
        /// this runs.
        /// </summary>
        protected override void ActivateComponent(ConfigurationInstanceDescriptor configurationInstanceDescriptor)
        {
            lock (_updateTimerLock)
            {
                _updatesQueue.Clear();
                _queuedProcessingTimer.Change(QueuedProcessingInterval, Timeout.InfiniteTimeSpan);
            }
            Instance = this;
            ComputerAttributesController = new ComputerAttributesConfigurationController(
                ((ComputersComponent2)ComputersComponent2.Instance).ComputerController,
                PublicConfigurationInterface,
                LegacyConfigurationAdapter);
            ComputerAttributesController.Register();
            // The handler is attached after Register, and it throws if invoked outside legacy
            // mode.
            ComputerAttributesController.ModelChanged += ComputerAttributesController_ModelChanged;
        }

        /// <summary>
        /// Pending queued updates are discarded rather than flushed, and the controller is
        /// unregistered and unsubscribed before being dropped.
        /// </summary>
        protected override void DeactivateComponent()
        {
            lock (_updateTimerLock)
            {
                _updatesQueue.Clear();
                _queuedProcessingTimer.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
            }
            Instance = null;
            if (ComputerAttributesController != null)
            {
                ComputerAttributesController.Unregister();
                ComputerAttributesController.ModelChanged -= ComputerAttributesController_ModelChanged;
                ComputerAttributesController = null;
            }

        }

        /// <summary>
        /// Nothing is written here; the entry waits for the next timer drain, and only the last
        /// value queued per computer is kept.
        /// </summary>
        public void QueueUpdate(cuComputerAttributes computerAttributes)
        {
            lock (_updateTimerLock)
            {
                _updatesQueue[computerAttributes.CompuersFK] = computerAttributes;
            }
        }

        /// <summary>
        /// In legacy mode each record is removed and then committed once with the caller's async
        /// options; otherwise the records are converted to models and submitted as a single removal
        /// changeset.
        /// </summary>
        public async Task RemoveComputerAttributes(IEnumerable<cuComputerAttributes> computerAttributes, OperationDescriptor operationDescriptor)
        {
            if (IsLegacyMode)
            {
                foreach (var attrib in computerAttributes)
                {
                    ComputerAttributesController.Remove(attrib);
                }

                ComputerAttributesController.CommitChanges(options: operationDescriptor.AsyncOptions);
            }
            else
            {
                var computerAttributesModels = computerAttributes.Select(x => x.ToModel()).ToList();

                await SubmitChangesViaConfigService(
                    Changeset<ComputerAttributesModel>.CreateRemoved(computerAttributesModels),
                    operationDescriptor).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Runs only outside legacy mode. Each incoming model is matched to a local computer by
        /// ComputerName, and the local attributes are changed in place.
        /// </summary>
        protected override void ProcessUpdateFromConfigService(IEnumerable<ModelWrapper<ComputerAttributesModel>> updatedObjects)
        {
            if (IsLegacyMode)
            {
                throw new InvalidOperationException("ProcessUpdateFromConfigService should not be called for ComputerAttributesComponent in legacy mode");
            }

            var legacyAdditions = new List<cuComputerAttributes>();
            var legacyUpdates = new List<ComputerAttributesUpdate>();
            var legacyDeletions = new List<cuComputerAttributes>();
            foreach (var wrapper in updatedObjects)
            {
                var newStateModel = wrapper.Model;
                var computerItem = ComputersComponent2.Instance.TryGetComputerByName(newStateModel.ComputerName);
                // A deletion is reported only when the computer exists and has attributes;
                // otherwise the wrapper is skipped silently.
                if (wrapper.IsDeleted)
                {
                    if (computerItem?.ComputerAttributes != null)
                    {
                        legacyDeletions.Add(computerItem.ComputerAttributes);
                        computerItem.ComputerAttributes = null;
                        _associationIndex.RemoveItem(computerItem);
                    }

                    continue;
                }

                var legacyModel = newStateModel.ToLegacyModel();
                // With no matching computer the record is still reported as an addition, but no
                // local state changes.
                if (computerItem == null)
                {
                    legacyAdditions.Add(legacyModel);
                    continue;
                }

                // A fresh object is created here and filled by CopyFromModel below, so additions
                // and updates share the same copy step.
                if (computerItem.ComputerAttributes == null)
                {
                    computerItem.ComputerAttributes = new cuComputerAttributes();
                    legacyAdditions.Add(legacyModel);
                }
                else
                {
                    // The clone captures the old state before CopyFromModel overwrites it, so the
                    // update carries both old and new values.
                    legacyUpdates.Add(new ComputerAttributesUpdate(computerItem.ComputerAttributes.Clone(), legacyModel));
                }

                computerItem.ComputerAttributes.CopyFromModel(newStateModel);
                // The computer's cached folder path entry is removed after every change or
                // addition to it.
                _associationIndex.RemoveItem(computerItem);
            }

            // One event covers the whole batch, and it is raised even when all three lists are
            // empty.
            ProduceUpdateEvent(legacyAdditions, legacyUpdates, legacyDeletions);
        }

        /// <summary>
        /// Returns an empty sequence until the computers are loaded. Otherwise it returns a lazy
        /// projection of every computer with non-null attributes.
        /// </summary>
        protected override IEnumerable<ComputerAttributesModel> GetCurrentStateModels()
        {
            if (!ComputersComponent2.Instance.IsLoaded)
            {
                return Enumerable.Empty<ComputerAttributesModel>();
            }

            return ComputersComponent2.Instance.ComputerItems.Select(c => c.ComputerAttributes)
                .Where(c => c != null).Select(k => k.ToModel());
        }

        /// <summary>
        /// Copying the sequences into lists makes handlers see fixed snapshots, and it evaluates
        /// lazy inputs such as the one built in InitializeLegacyConfiguration at this point.
        /// </summary>
        private void ProduceUpdateEvent(
            IEnumerable<cuComputerAttributes> additions,
            IEnumerable<ComputerAttributesUpdate> updates,
            IEnumerable<cuComputerAttributes> deletions)
        {
            ComputerAttributesUpdated?.Invoke(this, new ComputerAttributesUpdatedEventArgs(
                additions.ToList(),
                updates.ToList(),
                deletions.ToList()
                ));
        }

        /// <summary>
        /// Runs on a timer thread and blocks on the async drain. Exceptions are logged and
        /// swallowed so that the timer is still re-armed below; items already taken from the queue
        /// are not put back.
        /// </summary>
        private void OnQueuedProcessingTimer(object state)
        {
            try
            {
                ProcessQueuedUpdate().GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                Log.Error("Failed to apply queued update for computer attributes", e);
            }

            _queuedProcessingTimer.Change(QueuedProcessingInterval, Timeout.InfiniteTimeSpan);
        }

        /// <summary>
        /// Copies and clears the queue under the lock, so updates queued while the submission is
        /// running wait for the next batch.
        /// </summary>
        private async Task ProcessQueuedUpdate()
        {
            List<cuComputerAttributes> queued;
            lock (_updateTimerLock)
            {
                queued = _updatesQueue.Values.ToList();
                _updatesQueue.Clear();
            }

            if (!queued.Any())
            {
                return;
            }
            if (IsLegacyMode)
            {
                foreach (var attributes in queued)
                {
                    ComputerAttributesController.AddOrUpdate(attributes);
                }

                // The legacy commit does not wait for the server, matching the background nature
                // of this drain.
                ComputerAttributesController.CommitChanges(AsyncOptions.DoNotWaitForServer);
            }
            else
            {
                var models = queued.Select(x => x.ToModel()).ToList();
                // The current state is read from the computer items and passed to CreateUpdated
                // together with the queued models.
                var currentModels = GetCurrentStateModels().ToList();
                await SubmitChangesViaConfigService(
                    Changeset<ComputerAttributesModel>.CreateUpdated(models, currentModels),
                    OperationDescriptor.ForBackgroundOperation()).ConfigureAwait(false);
            }
        }
        public override long MinSupportedRevision => 2;

        /// <summary>
        /// No models are derived from the legacy configuration.
        /// </summary>
        protected override IEnumerable<ComputerAttributesModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            yield break;
        }
        /// <summary>
        /// Does nothing until the public configuration has loaded. After that, every existing
        /// attribute record is reported as an addition; a null Computers collection yields an empty
        /// addition list.
        /// </summary>
        protected override void InitializeLegacyConfiguration(ConfigurationEventArgs<PublicConfiguration> e)
        {
            if (!PublicConfigurationIsLoaded)
            {
                return;
            }

            var newValues = e
                .ConfigurationObject
                .FolderTree.Computers
                ?.Values
                .Select(c => c.ComputerAttributes)
                .Where(c => c != null) ?? Enumerable.Empty<cuComputerAttributes>();
            ProduceUpdateEvent(newValues, Enumerable.Empty<ComputerAttributesUpdate>(), Enumerable.Empty<cuComputerAttributes>());
        }
        /// <summary>
        /// The legacy controller's ModelChanged event already reports these changes, so nothing is
        /// applied here.
        /// </summary>
        protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
        {
            // No processing necessary, we just pass through the events
        }

        /// <summary>
        /// Forwards legacy controller changes as one event, turning each pair from Updated into a
        /// ComputerAttributesUpdate in the same order. It is ignored until the public configuration
        /// is loaded.
        /// </summary>
        private void ComputerAttributesController_ModelChanged(object sender, ModelChangedEventArgs<cuComputerAttributes> e)
        {
            if (!IsLegacyMode)
            {
                throw new InvalidOperationException($"{nameof(ComputerAttributesController)}.{nameof(ConfigurationControllerBase<cuComputerAttributes>.ModelChanged)} event was called for non-legacy mode");
            }
            if (!PublicConfigurationIsLoaded)
            {
                return;
            }
            ProduceUpdateEvent(e.Additions.Values, e.Updated.Values.Select(u => new ComputerAttributesUpdate(u.Item1, u.Item2)), e.Removed.Values);
        }
    }
}
