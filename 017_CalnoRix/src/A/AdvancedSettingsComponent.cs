/*
 * Maps one AdvancedSettingsModel between the core configuration and the first entry of
 * MonitorSharedConfig.AdvancedSettings, and uses AdvancedSettingsModelHelper.Default when there is
 * no legacy entry. Validation supplies a missing independent-site-mode sequence number as 0 and
 * submits only when that produced a new model. When an update from the config service changes
 * IsIndependentSiteMode, the component raises an event carrying the new value.
 */
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace A
{
    internal class AdvancedSettingsComponent : SingleObjectComponent<AdvancedSettingsModel>
    {
        private readonly ModelDescriptor _modelDescriptor;

        public AdvancedSettingsComponent(IPublicConfiguration refreshableConfiguration, IConfigurationAdapter<PublicConfiguration> configurationAdapter, IWriteCoreConfigurationClient writableConfiguration, IJsonSerializer jsonSerializer)
          : base(refreshableConfiguration, configurationAdapter, writableConfiguration, jsonSerializer)
        {
            this._modelDescriptor = new ModelDescriptor()
            {
                ModelName = "monitor-config-advanced-settings",
                Priority = FJS.J
            };
        }

        public override long MinSupportedRevision
        {
            get
            {
                return 3L;
            }
        }

        public override ModelDescriptor ModelDescriptor
        {
            get
            {
                return this._modelDescriptor;
            }
        }

        public override int ConfigurationVersion
        {
            get
            {
                return AdvancedSettingsModel.ConfigurationVersion;
            }
        }

        /// <summary>
        /// In this class it is raised only when an update from the config service changes
        /// IsIndependentSiteMode.
        /// </summary>
        public event EventHandler<IsIndependentSiteModeChangedEventArgs> IsIndependentSiteModeChanged;

        protected override AdvancedSettingsModel GetDefaultCoreObject()
        {
            return AdvancedSettingsModelHelper.Default;
        }

        public override async Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            AdvancedSettingsModel advancedSettingsModel = this.Object;
            long? independentSiteModeSqn = advancedSettingsModel.IsIndependentSiteModeSqn;
            // The reference comparison below triggers a submit only when this replacement model
            // was produced. A model that already has a sequence number causes no write.
            if (!independentSiteModeSqn.HasValue)
                advancedSettingsModel = advancedSettingsModel.WithIsIndependentSiteModeSqn(0L);
            if (!ReferenceEquals(advancedSettingsModel, this.Object))
                await this.SubmitChanges(advancedSettingsModel, this.OperationDescriptorForValidateConfiguration);
        }

        protected override void ProcessUpdateFromConfigService(IEnumerable<ModelWrapper<AdvancedSettingsModel>> updatedObjects)
        {
            // The model is captured before base processing replaces this.Object, so the old and
            // new flags can be compared.
            AdvancedSettingsModel oldIndependentSiteModeMode = this.Object;
            base.ProcessUpdateFromConfigService(updatedObjects);
            AdvancedSettingsModel advancedSettingsModel = this.Object;
            // An update that leaves the flag unchanged raises nothing, even if other settings
            // changed.
            if (oldIndependentSiteModeMode.IsIndependentSiteMode == advancedSettingsModel.IsIndependentSiteMode)
                return;
            // The delegate is copied to a local before the null check, so a handler removed
            // between the check and the call cannot cause a null invocation.
            EventHandler<IsIndependentSiteModeChangedEventArgs> eventHandler = this.IsIndependentSiteModeChanged;
            if (eventHandler == null)
                return;
            eventHandler((object) this, new IsIndependentSiteModeChangedEventArgs(advancedSettingsModel.IsIndependentSiteMode));
        }

        private Func<PublicConfiguration, MonitorSharedConfig> MonitorSharedConfigSelector
        {
            get
            {
                return config => config.MonitorSharedConfig;
            }
        }

        protected override void FillLegacyConfigurationFromCoreObject(AdvancedSettingsModel model)
        {
            MonitorSharedConfig monitorSharedConfig = this.MonitorSharedConfigSelector.Invoke(this.PublicConfiguration);
            // A null or empty legacy collection is replaced by one entry keyed by the model's
            // ResourceId. An existing collection keeps its first key, even if that key differs
            // from ResourceId.
            if (monitorSharedConfig.AdvancedSettings == null || !monitorSharedConfig.AdvancedSettings.Any<KeyValuePair<string, AdvancedSettingsConfigElement>>())
                monitorSharedConfig.AdvancedSettings = new AdvancedSettingsConfig()
                {
                    new KeyValuePair<string, AdvancedSettingsConfigElement>(model.ResourceId, new AdvancedSettingsConfigElement())
                };
            // Only the first entry is written; any further entries are left as they are.
            monitorSharedConfig.AdvancedSettings.FirstOrDefault<KeyValuePair<string, AdvancedSettingsConfigElement>>().Value.FillFromModel(model);
        }

        protected override AdvancedSettingsModel GetCoreObjectFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            // Only the first entry is read; an empty collection yields the default model.
            if (this.MonitorSharedConfigSelector.Invoke(publicConfig).AdvancedSettings.Any<KeyValuePair<string, AdvancedSettingsConfigElement>>())
                return this.MonitorSharedConfigSelector.Invoke(publicConfig).AdvancedSettings.First<KeyValuePair<string, AdvancedSettingsConfigElement>>().Value.ToModel();
            return AdvancedSettingsModelHelper.Default;
        }

        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            return (IEnumerable<string>) new List<string>()
            {
                "AdvancedSettings"
            };
        }

        /// <summary>
        /// The whole MonitorSharedConfig serves as the legacy object for this component.
        /// </summary>
        protected override object GetLegacyConfigurationObject(PublicConfiguration publicConfig)
        {
            return (object) this.MonitorSharedConfigSelector.Invoke(publicConfig);
        }
    }
}
