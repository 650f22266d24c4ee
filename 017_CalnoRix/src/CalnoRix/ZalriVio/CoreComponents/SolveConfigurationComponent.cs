/*
 * Holds one solve configuration model in memory and feeds it from either the configuration service
 * or the legacy public configuration, depending on the base class's legacy mode. Activation and
 * deactivation clear the model, and validation then fills in a default if nothing arrived. Updates
 * from either source replace the model and raise SolveConfigurationUpdated, while SubmitChanges
 * sends edits back through whichever channel is active. The base class reads the descriptor,
 * versions and current-state models declared here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.SolveConfiguration;
using FolderTreeSync;
using CalnoRix.ConfigurationModels.Models.SolveConfiguration;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Data;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.Store;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class SolveConfigurationComponent : CoreComponentsBaseWithLegacyModeSupport<SolveConfigurationModel>, ISolveConfigurationComponent
    {
        public event EventHandler<SolveConfigurationUpdatedEventArgs>? SolveConfigurationUpdated;

        private SolveConfigurationModel? _solveConfiguration;
        /// <summary>
        /// The descriptor names this component's model "solve-configuration" and is the same
        /// instance on every read of ModelDescriptor.
        /// </summary>
        private readonly ModelDescriptor _solveConfigurationModelDescriptor = new() { ModelName = "solve-configuration", Priority = IndexSequence.MinIndex };

        public SolveConfigurationModel? SolveConfiguration
        {
            get => _solveConfiguration;
            private set => _solveConfiguration = value;
        }

        public override ModelDescriptor ModelDescriptor => _solveConfigurationModelDescriptor;
        public override int ConfigurationVersion => SolveConfigurationModel.ConfigurationVersion;
        public override long MinSupportedRevision => 3;

        public SolveConfigurationComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration?> legacyConfigurationAdapter, IWriteCoreConfigurationClient coreConfigurationClient, IJsonSerializer jsonSerializer) 
            : base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer)
        {
        }
        
        /// <summary>
        /// Read from PublicConfiguration on each access, so it always reflects the current legacy
        /// section, which may be null.
        /// </summary>
        private SolVEConfiguration? SolVeConfiguration => PublicConfiguration.SolVEConfiguration;

        protected override void ActivateComponent(ConfigurationInstanceDescriptor configurationInstanceDescriptor)
        {
            // Clearing here means ValidateConfiguration falls back to the default model unless an
            // update assigns one first.
            SolveConfiguration = null;
        }

        public override Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            // An existing model from the service or legacy source is kept as is; only a missing
            // one is replaced.
            if (SolveConfiguration == null)
            {
                SolveConfiguration = SolveConfigurationModelHelper.DefaultModel;
                if (CloudMetadataProvider.Provider.GetCloudMetadata().IsUsingPrivateCloud)
                {
                    // The returned copy replaces the default, so private-cloud setups start with
                    // certificate errors ignored.
                    SolveConfiguration = SolveConfiguration.WithIgnoreSslCertificateErrors(true);
                }
            }

            // Returns an already completed task because validation does no asynchronous work.
            return Task.FromResult(0);
        }

        public async Task SubmitChanges(SolveConfigurationModel configuration)
        {
            var operation = OperationDescriptor.ForForegroundOperation();

            if (IsLegacyMode)
            {
                await SubmitLegacyChanges(configuration, operation).ConfigureAwait(false);
            }
            else
            {
                // The changeset pairs the new configuration with the model currently held;
                // SolveConfiguration itself is not assigned here and changes only when an update
                // comes back.
                await SubmitChangesViaConfigService(Changeset<SolveConfigurationModel>.CreateUpdated(configuration, SolveConfiguration), operation).ConfigureAwait(false);
            }
        }

        private async Task SubmitLegacyChanges(SolveConfigurationModel configuration, OperationDescriptor operation)
        {
            // Copies the model into the legacy section in place, then submits that whole section
            // through the legacy adapter.
            SolVeConfiguration.ApplySolveConfigurationModel(configuration);
            await SubmitChangesViaLegacyConfigurationAdapter(SolVeConfiguration, operation).ConfigureAwait(false);
        }
        
        protected override void DeactivateComponent()
        {
            SolveConfiguration = null;
        }

        protected override void ProcessUpdateFromConfigService(IEnumerable<ModelWrapper<SolveConfigurationModel>>? updatedObjects)
        {
            // When several wrappers arrive, only the last one is applied; a null or empty sequence
            // keeps the current model and raises no event.
            var grpcProfile = updatedObjects?.LastOrDefault()?.Model;
            if (grpcProfile != null)
            {
                SetSolveConfigurationAndRaiseEvent(grpcProfile);
            }
        }

        protected override IEnumerable<SolveConfigurationModel> GetCurrentStateModels()
        {
            if (SolveConfiguration != null)
            {
                // The current state is at most one model, or none before validation or after
                // deactivation.
                return new[] { SolveConfiguration };
            }
            return Enumerable.Empty<SolveConfigurationModel>();
        }
        
        private void SetSolveConfigurationAndRaiseEvent(SolveConfigurationModel profile)
        {
            SolveConfiguration = profile;
            SolveConfigurationUpdated?.Invoke(this, new SolveConfigurationUpdatedEventArgs());
        }

        protected override IEnumerable<SolveConfigurationModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            // The legacy configuration holds a single solve section, so exactly one model is
            // yielded.
            yield return publicConfig.SolVEConfiguration.ToSolveConfigurationModel();
        }

        protected override void InitializeLegacyConfiguration(ConfigurationEventArgs<PublicConfiguration> e)
        {
            // A null legacy section gives a null model, but the event is still raised.
            SolveConfiguration = SolVeConfiguration?.ToSolveConfigurationModel();
            SolveConfigurationUpdated?.Invoke(this, new SolveConfigurationUpdatedEventArgs());
        }

        protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
        {
            // Only updates in this category that carry a SolVEConfiguration element rebuild the
            // model and raise the event; other changes are ignored.
            if (e.HasCategotyUpdates("SolVEConfiguration"))
            {
                if (e.GetCategoryUpdates("SolVEConfiguration").Any(r => r.ElementObject is SolVEConfiguration))
                {
                    SolveConfiguration = SolVeConfiguration.ToSolveConfigurationModel();
                    SolveConfigurationUpdated?.Invoke(this, new SolveConfigurationUpdatedEventArgs());
                }
            }
        }
    }
}
