/*
 * Holds the current branch mapping model and keeps it in step with either the legacy public
 * configuration or the configuration service, depending on IsLegacyMode. In legacy mode the model
 * is rebuilt from PublicConfiguration.BrancheNames at initialization and whenever a
 * "SessionBranchName" category update arrives. Otherwise ProcessUpdateFromConfigService replaces
 * it with the single model it receives. SubmitChanges sends a BranchMappingUpdate down the
 * matching path, and BranchMappingUpdated is raised after the model changes. The extension methods
 * convert between the legacy SessionBranchNameConfig shape, BranchMappingUpdate and
 * BranchMappingModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.BranchMapping;
using ZalriVio.Configuration.Contracts.Common;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.SessionBranchName;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Communication.DataContracts;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.Configuration.Models.Common;
using CalnoRix.ZalriVio.CoreComponents;

namespace FolderTreeSync
{
    internal class BranchMappingComponent : CoreComponentsBaseWithLegacyModeSupport<BranchMappingModel>, IBranchMappingComponent
    {
        private readonly ModelDescriptor _modelDescriptor = new ModelDescriptor
        {
            ModelName = "branch-mapping",
            Priority = IndexSequence.MinIndex
        };

        public BranchMappingComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> publicConfigurationAdapter,
            IWriteCoreConfigurationClient writeCoreConfigurationClient, IJsonSerializer jsonSerializer) :
            base(publicConfiguration, publicConfigurationAdapter, writeCoreConfigurationClient, jsonSerializer)
        {
        }

        /// <summary>
        /// Reads PublicConfiguration.BrancheNames on every access instead of caching it, so it
        /// always reflects the latest assignment.
        /// </summary>
        private SessionBranchNameConfig LegacySessionBranchNameConfig => GetBranchMapping(PublicConfiguration);

        public override long MinSupportedRevision => 2;

        /// <summary>
        /// The legacy configuration always yields exactly one model, built from the BrancheNames of
        /// the given configuration.
        /// </summary>
        protected override IEnumerable<BranchMappingModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            var legacyModel = GetBranchMapping(publicConfig).ToBranchMapping();
            return new[] { legacyModel };
        }

        protected override void InitializeLegacyConfiguration(ConfigurationEventArgs<PublicConfiguration> e)
        {
            PublicConfiguration.BrancheNames = LegacySessionBranchNameConfig ?? SessionBranchNameConfig.Default; //make sure we're not left with PublicConfiguration.BrancheNames == null
            // This must follow the assignment above, because the getter re-reads BrancheNames.
            // When BrancheNames was null, the model is therefore built from
            // SessionBranchNameConfig.Default.
            BranchMappingModel = LegacySessionBranchNameConfig.ToBranchMapping();
        }

        protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
        {
            // Updates to other categories leave the model unchanged and raise no event. A matching
            // update always raises the event, even when the mapping is unchanged.
            if (e.HasCategotyUpdates("SessionBranchName"))
            {
                BranchMappingModel = LegacySessionBranchNameConfig.ToBranchMapping();
                BranchMappingUpdated?.Invoke(this, new BranchMappingUpdatedEventArgs());
            }
        }

        private static SessionBranchNameConfig GetBranchMapping(PublicConfiguration config) => config.BrancheNames;

        public event EventHandler<BranchMappingUpdatedEventArgs> BranchMappingUpdated;

        public BranchMappingModel BranchMappingModel { get; private set; }

        /// <summary>
        /// Reads through BranchMappingModel, so a model must be set. After DeactivateComponent it
        /// is null until ValidateConfiguration or an update sets it again.
        /// </summary>
        public override int ConfigurationVersion => BranchMappingModel.ConfigurationVersion;

        public override ModelDescriptor ModelDescriptor => _modelDescriptor;

        protected override void DeactivateComponent()
        {
            // With the model cleared, GetCurrentStateModels returns an empty sequence.
            BranchMappingModel = null;
        }

        public async Task SubmitChanges(BranchMappingUpdate update, AsyncCallback callback = null)
        {
            var operationDescriptor = OperationDescriptor.ForForegroundOperation(false, callback);
            if (IsLegacyMode)
            {
                await SubmitChangesLegacy(update, operationDescriptor).ConfigureAwait(false);
                return;
            }

            // The current BranchMappingModel is not replaced here. It changes only when
            // ProcessUpdateFromConfigService receives the new model back.
            await SubmitChangesViaConfigService(Changeset<BranchMappingModel>.CreateUpdated(update.ToModel(), BranchMappingModel), operationDescriptor).ConfigureAwait(false);
        }

        private async Task SubmitChangesLegacy(BranchMappingUpdate update, OperationDescriptor operationDescriptor)
        {
            // Nothing is submitted, and SettingsVersion is left as it was, when
            // SynchronizeConfiguration returns false.
            if (LegacySessionBranchNameConfig.SynchronizeConfiguration(update.BranchNameItems, update.DefaultValue))
            {
                // Stamps the current UTC time in ticks (100-nanosecond units), so a later
                // submission gets a larger SettingsVersion.
                LegacySessionBranchNameConfig.SettingsVersion = DateTime.UtcNow.Ticks;
                await SubmitChangesViaLegacyConfigurationAdapter(LegacySessionBranchNameConfig, operationDescriptor).ConfigureAwait(false);
            }
        }

        protected override void ProcessUpdateFromConfigService(IEnumerable<ModelWrapper<BranchMappingModel>> updatedObjects)
        {
            if (IsLegacyMode)
                throw new InvalidOperationException("ProcessUpdateFromConfigService should not be called for BranchMappingComponent in legacy mode");
            
            // Single throws unless exactly one model is delivered.
            var updatedModel = updatedObjects.Single().Model;
            // An update equal to the current model is ignored, so subscribers are only notified of
            // real changes.
            if (!updatedModel.Equals(BranchMappingModel))
            {
                BranchMappingModel = updatedModel;
                BranchMappingUpdated?.Invoke(this, new BranchMappingUpdatedEventArgs());
            }
        }

        protected override IEnumerable<BranchMappingModel> GetCurrentStateModels()
        {
            // The current state is either the one model or nothing, matching the single-model
            // shape used elsewhere.
            if (BranchMappingModel != null)
                return new[] { BranchMappingModel };
            return Enumerable.Empty<BranchMappingModel>();
        }

        public override Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            // Keeps a loaded model and otherwise falls back to the default, so
            // ConfigurationVersion has a model to read. It returns an already completed task.
            BranchMappingModel = BranchMappingModel ?? BranchMappingModelHelper.DefaultModel;
            return Task.FromResult(0);
        }
    }
}

namespace CalnoRix.ZalriVio.CoreComponents
{
    public static class BranchMappingModelExtensions
    {
        /// <summary>
        /// SettingsVersion is copied before synchronizing and is kept even if the sync reports
        /// false. Items are mapped field by field: IpAddresses to Adresses, Index to Index, and
        /// BranchName to Name.
        /// </summary>
        public static bool FillFromModel(this SessionBranchNameConfig sessionBranchNameConfig, BranchMappingModel branchMappingModel)
        {
            sessionBranchNameConfig.SettingsVersion = branchMappingModel.SettingsVersion;
            return sessionBranchNameConfig.SynchronizeConfiguration(branchMappingModel.BranchNameItems.Select(c => new BranchNameItem()
                { Adresses = c.IpAddresses, Index = c.Index, Name = c.BranchName }), branchMappingModel.DefaultValue);
        }

        /// <summary>
        /// Each call stamps a fresh SettingsVersion from DateTime.UtcNow.Ticks, so two models built
        /// from identical updates still differ in version.
        /// </summary>
        public static BranchMappingModel ToModel(this BranchMappingUpdate update)
        {
            var branchNameItems = update.BranchNameItems.Select(c => new BranchMappingItemModel(c.Name, c.Adresses, c.Index));
            return new BranchMappingModel(update.DefaultValue, DateTime.UtcNow.Ticks, branchNameItems);
        }
    }

    /// <summary>
    /// Immutable carrier of the branch items and default value that SubmitChanges sends on both the
    /// legacy and the service path.
    /// </summary>
    public class BranchMappingUpdate
    {
        private readonly IReadOnlyCollection<BranchNameItem> _branchNameItems;
        private readonly string _defaultValue;

        public BranchMappingUpdate(IReadOnlyCollection<BranchNameItem> branchNameItems, string defaultValue)
        {
            _branchNameItems = branchNameItems;
            _defaultValue = defaultValue;
        }

        public IReadOnlyCollection<BranchNameItem> BranchNameItems => _branchNameItems;

        public string DefaultValue => _defaultValue;
    }
}
