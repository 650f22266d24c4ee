/*
 * Holds the current solve configuration model for the rest of the program and writes changes back,
 * either through the legacy configuration object or through the configuration service, depending
 * on the base class's IsLegacyMode. Models arrive through ProcessUpdateFromConfigService,
 * InitializeLegacyConfiguration or ApplyLegacyConfiguration. Each stores the model in
 * SolveConfiguration and raises SolveConfigurationUpdated, though the service and update paths do
 * so only when a matching model is present. Activation and deactivation clear the stored model,
 * and ValidateConfiguration supplies a default if nothing has arrived. SubmitChanges only sends
 * edits out; the stored model changes when an update comes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Data;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.SolveConfiguration;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class SolveConfigurationComponent : CoreComponentsBaseWithLegacyModeSupport<SolveConfigurationModel>, ISolveConfigurationComponent
    {
        /// <summary>
        /// Built once in the constructor, with the model name "solve-configuration" and the default
        /// priority, and returned unchanged by ModelDescriptor.
        /// </summary>
        private readonly ModelDescriptor _modelDescriptor;

        #region Construction

        public SolveConfigurationComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter,
            IWriteCoreConfigurationClient coreConfigurationClient, IJsonSerializer jsonSerializer) :
            base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer)
        {
            _modelDescriptor = new ModelDescriptor()
            {
                ModelName = "solve-configuration",
                Priority = Constants.DefaultModelPriority
            };
        }

        #endregion

        #region ISolveConfigurationComponent

        public event EventHandler<SolveConfigurationUpdatedEventArgs> SolveConfigurationUpdated;

        public SolveConfigurationModel SolveConfiguration { get; private set; }

        #endregion

        #region CoreComponentsBaseWithLegacyModeSupport

        public override long MinSupportedRevision
        {
            get { return 3L; }
        }

        public override ModelDescriptor ModelDescriptor
        {
            get { return _modelDescriptor; }
        }

        public override int ConfigurationVersion
        {
            get { return SolveConfigurationModel.ConfigurationVersion; }
        }

        protected override void ActivateComponent(ConfigurationInstanceDescriptor configurationInstanceDescriptor)
        {
            // Clearing the model here lets ValidateConfiguration tell that no update has arrived
            // since activation.
            SolveConfiguration = null;
        }

        public override Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            // A model that was already set by an update is kept as is; only a missing one is
            // replaced by the default.
            if (SolveConfiguration == null)
            {
                SolveConfiguration = SolveConfigurationModelHelper.DefaultModel;

                if (CloudMetadataProvider.Provider.GetCloudMetadata().IsUsingPrivateCloud)
                {
                    // On a private cloud the default is replaced by the result of
                    // WithIgnoreSslCertificateErrors(true).
                    SolveConfiguration = SolveConfiguration.WithIgnoreSslCertificateErrors(true);
                }
            }

            // Nothing here awaits, so an already completed task is returned.
            return Task.FromResult(0);
        }

        #endregion

        #region Private methods

        private SolVEConfiguration LegacySolveConfiguration
        {
            get { return PublicConfiguration.SolVEConfiguration; }
        }

        private async Task SubmitChangesViaLegacyConfigurationAdapter(SolveConfigurationModel configuration, OperationDescriptor operationDescriptor)
        {
            // The new model's values are passed to Copy on the legacy object held by
            // PublicConfiguration. That object is then submitted. Because oldObj is a
            // SolVEConfiguration, the call below resolves to the base-class overload, not back to
            // this method.
            var oldObj = LegacySolveConfiguration;
            oldObj.Copy(configuration);
            await SubmitChangesViaLegacyConfigurationAdapter(oldObj, operationDescriptor).ConfigureAwait(false);
        }

        #endregion

        #region CalnoRix.Configuration.ConfigurationListener

        private void OnSolveConfigurationUpdated(SolveConfigurationModel solveConfiguration)
        {
            this.SolveConfiguration = solveConfiguration;
            SolveConfigurationUpdated?.Invoke(this, new SolveConfigurationUpdatedEventArgs());
        }

        #endregion

        #region CoreComponentsBaseWithLegacyModeSupport

        public async Task SubmitChanges(SolveConfigurationModel configuration)
        {
            var operationDescriptor = OperationDescriptor.ForForegroundOperation(false);

            if (IsLegacyMode)
            {
                await SubmitChangesViaLegacyConfigurationAdapter(configuration, operationDescriptor).ConfigureAwait(false);
            }
            else
            {
                // The changeset pairs the new configuration with the stored one, which is null if
                // no model has arrived yet.
                var changeSet = Changeset<SolveConfigurationModel>.CreateUpdated(configuration, this.SolveConfiguration);
                await SubmitChangesViaConfigService(changeSet, operationDescriptor).ConfigureAwait(false);
            }
        }

        protected override void DeactivateComponent()
        {
            SolveConfiguration = null;
        }

        protected override void ProcessUpdateFromConfigService(IEnumerable<ModelWrapper<SolveConfigurationModel>> updatedObjects)
        {
            // Only the last wrapper counts. A null list, an empty list or a null model leaves the
            // state unchanged and raises no event.
            var solveConfiguration = updatedObjects?.LastOrDefault()?.Model;
            if (solveConfiguration != null)
            {
                OnSolveConfigurationUpdated(solveConfiguration);
            }
        }

        protected override IEnumerable<SolveConfigurationModel> GetCurrentStateModels()
        {
            if (this.SolveConfiguration != null)
            {
                // At most one model is ever reported, because the component holds a single
                // configuration.
                return new[] {this.SolveConfiguration};
            }
            return Enumerable.Empty<SolveConfigurationModel>();
        }

        protected override IEnumerable<SolveConfigurationModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            // The legacy configuration always yields exactly one model.
            yield return publicConfig.SolVEConfiguration.ToModel();
        }

        protected override void InitializeLegacyConfiguration(ConfigurationEventArgs<PublicConfiguration> e)
        {
            // A missing legacy object leaves a null model, but the event is still raised.
            SolveConfiguration = LegacySolveConfiguration?.ToModel();
            SolveConfigurationUpdated?.Invoke(this, new SolveConfigurationUpdatedEventArgs());
        }

        protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
        {
            // Other updates in this category leave the model untouched. At least one update must
            // carry a SolVEConfiguration element before the model is rebuilt and the event raised.
            if (e.HasCategotyUpdates("SolVEConfiguration"))
            {
                var hasSolveConfigurationUpdate = e.GetCategoryUpdates("SolVEConfiguration")
                    .Any(args => args.ElementObject is SolVEConfiguration);
                if (hasSolveConfigurationUpdate)
                {
                    SolveConfiguration = LegacySolveConfiguration.ToModel();
                    SolveConfigurationUpdated?.Invoke(this, new SolveConfigurationUpdatedEventArgs());
                }
            }
        }
        #endregion
    }
}
