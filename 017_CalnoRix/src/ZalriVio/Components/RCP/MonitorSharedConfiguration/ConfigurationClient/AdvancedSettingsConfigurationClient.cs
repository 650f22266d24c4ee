namespace ZalriVio.Components.RCP.MonitorSharedConfiguration.ConfigurationClient
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
    using ZalriVio.CoreConfiguration.Client.Contracts.Events.Models;

    using CalnoRix.ZalriVio.Client;
    using CalnoRix.ZalriVio.Client.Interfaces;
    using CalnoRix.ZalriVio.CoreComponents;
    using CalnoRix.Configuration;
    using CalnoRix.Configuration.Communicaton.Models;
    using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
    using FolderTreeSync;

    /// <summary>
    ///     Client for the advanced settings of the monitor shared configuration.
    /// </summary>
    #if DEBUG

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    #endif

    class AdvancedSettingsConfigurationClient : SingleObjectComponent<AdvancedSettingsModel>
    {
        private readonly ModelDescriptor modelDescriptor;

        public AdvancedSettingsConfigurationClient(
            IPublicConfiguration publicConfigurationModel,
            IConfigurationAdapter<PublicConfiguration> configurationAdapter,
            IWriteCoreConfigurationClient configurationService,
            IJsonSerializer jsonSerializer
            ) : base(publicConfigurationModel, configurationAdapter, configurationService, jsonSerializer)
        {
            this.modelDescriptor = new ModelDescriptor
                                   {
                                       ModelName = "monitor-config-advanced-settings", Priority = IndexSequence.MinIndex
                                   };
        }

        public override long MinSupportedRevision => 3;

        public override ModelDescriptor ModelDescriptor => this.modelDescriptor;

        public override int ConfigurationVersion => AdvancedSettingsModel.ConfigurationVersion;

        public event EventHandler<IsIndependentSiteModeChangedEventArgs> IsIndependentSiteModeChanged;

        protected override AdvancedSettingsModel GetDefaultCoreObject()
        {
            return AdvancedSettingsModelHelper.Default;
        }

        public override async Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            AdvancedSettingsModel model = this.Object;

            if (model.IsIndependentSiteModeSqn == null)
            {
                model = model.WithIsIndependentSiteModeSqn(0L);
            }
            
            if(!ReferenceEquals(model, this.Object))
            {
                await this.SubmitChanges(model, this.OperationDescriptorForValidateConfiguration);
            }
        }

        protected override void ProcessUpdateFromConfigService(
            IEnumerable<ModelWrapper<AdvancedSettingsModel>> updatedObjects)
        {
            AdvancedSettingsModel old = this.Object;

            base.ProcessUpdateFromConfigService(updatedObjects);

            AdvancedSettingsModel current = this.Object;

            if (old.IsIndependentSiteMode != current.IsIndependentSiteMode)
            {
                this.IsIndependentSiteModeChanged?.Invoke(
                    this,
                    new IsIndependentSiteModeChangedEventArgs(current.IsIndependentSiteMode));
            }
        }

        private Func<PublicConfiguration, MonitorSharedConfig> GetMonitorSharedConfig => x => x.MonitorSharedConfig;

        protected override void FillLegacyConfigurationFromCoreObject(
            AdvancedSettingsModel model)
        {
            MonitorSharedConfig monitorSharedConfig = this.GetMonitorSharedConfig(this.PublicConfiguration);

            if (!(monitorSharedConfig.AdvancedSettings?.Any() ?? false))
            {
                monitorSharedConfig.AdvancedSettings = new AdvancedSettingsConfig { new KeyValuePair<string, AdvancedSettingsConfigElement>(model.ResourceId, new AdvancedSettingsConfigElement()) };
            }

            monitorSharedConfig.AdvancedSettings.FirstOrDefault().Value.FillFromModel(model);
        }

        protected override AdvancedSettingsModel GetCoreObjectFromLegacyConfiguration(
            PublicConfiguration publicConfig)
        {
            return this.GetMonitorSharedConfig(publicConfig).AdvancedSettings.Any() ? 
                   this.GetMonitorSharedConfig(publicConfig).AdvancedSettings.First().Value.ToModel() : 
                   AdvancedSettingsModelHelper.Default;
        }

        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            return new List<string> { nameof(MonitorSharedConfig.AdvancedSettings) };
        }

        protected override object GetLegacyConfigurationObject(PublicConfiguration publicConfig)
        {
            return this.GetMonitorSharedConfig(publicConfig);
        }
    }
}
