/*
 * Keeps the client's current branch-mapping model and switches between two sources: a legacy
 * configuration section and a config service. In legacy mode, the model is rebuilt from the
 * SessionBranchName settings held in the public configuration. Submitted changes are merged into
 * those settings and pushed through the legacy adapter. Otherwise, submissions become an updated
 * changeset against the current model and are sent to the config service, whose replies arrive
 * through ProcessUpdateFromConfigService. Updates from either source replace the model and raise
 * BranchMappingUpdated; the service path does so only when the model actually differs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Models.BranchMapping;
using ZalriVio.ConfigurationModels.Abstractions;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.SessionBranchName;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CCBMMHelper = CalnoRix.ZalriVio.CoreComponents.BranchMappingModelHelper;
using CCBMMExtensions = CalnoRix.ZalriVio.CoreComponents.BranchMappingModelExtensions;

namespace CalnoRix.ZalriVio.Client
{
    class BranchMappingComponent : CoreComponentsBaseWithLegacyModeSupport<BranchMappingModel>, IBranchMappingComponent
    {
        /// <summary>
        /// C'tor
        /// </summary>
        public BranchMappingComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> configurationAdapter,
            IWriteCoreConfigurationClient writeConfigurationClient, IJsonSerializer jsonSerializer) : base(publicConfiguration, configurationAdapter,
                writeConfigurationClient, jsonSerializer)
        {
            // The descriptor names the model "branch-mapping" and gives it the BranchMapping
            // change priority; it is set only here because the property is get-only.
            ModelDescriptor = new ModelDescriptor
            {
                ModelName = "branch-mapping",
                Priority = ChangesPriorities.BranchMapping
            };
        }
        #region IBranchMappingComponent Members

        public event EventHandler<BranchMappingUpdatedEventArgs> BranchMappingUpdated;

        public BranchMappingModel BranchMappingModel
        {
            get { return _branchMappingModel; }
            private set
            {
                _branchMappingModel = value;
            }
        }

        /// <summary>
        /// Read from the current model, so it follows whichever source last set BranchMappingModel.
        /// </summary>
        public override int ConfigurationVersion => BranchMappingModel.ConfigurationVersion;

        public override ModelDescriptor ModelDescriptor { get; }

        protected override void DeactivateComponent()
        {
            BranchMappingModel = null;
        }

        /// <summary>
        /// Submits user branch mapping changes
        /// </summary>
        public async Task SubmitChanges(BranchMappingUpdate update, AsyncCallback callback = null)
        {
            // One foreground descriptor carries the optional callback and is handed to whichever
            // submit path runs.
            var operation = OperationDescriptor.ForForegroundOperation(false, callback);
            if(IsLegacyMode)
            {
                await ApplyChanges(update, operation).ConfigureAwait(false);
            }
            else
            {
                // The changeset pairs the update, converted to a model, with the current model as
                // the previous state.
                var changeset = Changeset<BranchMappingModel>.CreateUpdated(
                    update.ToModel(), BranchMappingModel);

                await SubmitChangesViaConfigService(changeset, operation).ConfigureAwait(false);
            }
        }

        #endregion

        protected override void ProcessUpdateFromConfigService(IEnumerable<ModelWrapper<BranchMappingModel>> updatedObjects)
        {
            if (IsLegacyMode)
            {
                throw new InvalidOperationException("ProcessUpdateFromConfigService should not be called for BranchMappingComponent in legacy mode");
            }
            // Single() requires exactly one wrapped model; an empty or multi-item batch throws
            // InvalidOperationException.
            var branchMapping = updatedObjects.Single().Model;
            // The equality check stops a redundant event when the service resends an identical
            // mapping.
            if (!branchMapping.Equals(BranchMappingModel))
            {
                BranchMappingModel = branchMapping;
                BranchMappingUpdated?.Invoke(this, new BranchMappingUpdatedEventArgs());
            }
        }

        public override long MinSupportedRevision => 2L;

        /// <summary>
        /// Re-read on every access, so it reflects whatever BrancheNames the current
        /// PublicConfiguration holds.
        /// </summary>
        private SessionBranchNameConfig LegacyConfig => GetLegacyConfig(PublicConfiguration);

        protected override IEnumerable<BranchMappingModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            return new[] { CCBMMHelper.FromLegacyConfiguration(GetLegacyConfig(publicConfig)) };
        }

        protected override void InitializeLegacyConfiguration(ConfigurationEventArgs<PublicConfiguration> e)
        {
            // A missing section is replaced by SessionBranchNameConfig.Default and stored back, so
            // the model build and later ApplyChanges calls read this object.
            PublicConfiguration.BrancheNames = LegacyConfig ?? SessionBranchNameConfig.Default;
            BranchMappingModel = CCBMMHelper.FromLegacyConfiguration(LegacyConfig);
        }

        protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
        {
            // Only updates touching the "SessionBranchName" category rebuild the model and raise
            // the event; other categories are ignored.
            if (e.HasCategotyUpdates("SessionBranchName"))
            {
                BranchMappingModel = CCBMMHelper.FromLegacyConfiguration(LegacyConfig);
                BranchMappingUpdated?.Invoke(this, new BranchMappingUpdatedEventArgs());
            }
        }

        protected override IEnumerable<BranchMappingModel> GetCurrentStateModels()
        {
            // Yields no models, rather than a null entry, when nothing is loaded.
            return BranchMappingModel != null ? new BranchMappingModel[] { BranchMappingModel } : Enumerable.Empty<BranchMappingModel>();
        }

        public override Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            // Falls back to the helper's default model only when no source produced one, so a
            // model is present after validation.
            BranchMappingModel = BranchMappingModel ?? CCBMMHelper.DefaultModel;
            return Task.FromResult(0);
        }

        private async Task ApplyChanges(BranchMappingUpdate update, OperationDescriptor operation)
        {
            // Nothing is submitted when SynchronizeConfiguration returns false, and in that case
            // the operation and its callback are never handed to the adapter.
            if (LegacyConfig.SynchronizeConfiguration(update.BranchNameItems,
                update.DefaultValue))
            {
                // SettingsVersion is stamped with the current UTC tick count, so each later
                // submission carries a larger value than the one before.
                LegacyConfig.SettingsVersion = DateTime.UtcNow.Ticks;
                await SubmitChangesViaLegacyConfigurationAdapter(LegacyConfig, operation).ConfigureAwait(false);
            }
        }

        private static SessionBranchNameConfig GetLegacyConfig(PublicConfiguration publicConfiguration)
        {
            return publicConfiguration.BrancheNames;
        }
        #region Private Data Members
        /// <summary>
        /// Backing field for BranchMappingModel; it is null until initialization and again after
        /// deactivation.
        /// </summary>
        BranchMappingModel _branchMappingModel;
        #endregion
    }
}
