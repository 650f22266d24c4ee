/*
 * Registers audit-detail builders in a shared registry at startup, one per configuration model
 * type. Configure takes the builder registry and a translator resolver from the service director,
 * and every helper below writes into that same registry. Most helpers create a small configuration
 * class, ask it for a builder, and register the builder under the model type with the generic
 * Register call. StressTest runs before all the others: it adds StressAuditBuilder to the director
 * and then registers every builder the director returns. ComputerAttributesModel is passed to
 * RegisterAsExcludedFromAudit and is also registered with a builder later.
 */
using ZalriVio.Auditing.Interfaces;
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Models.ComputerAttributes;
using ZalriVio.ConfigurationModels.Models.Presets;
using ZalriVio.ConfigurationModels.Models.SecurityPolicies;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using CalnoRix.Services;
using FolderTreeSync;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.ConfigurationModels.Models.OrganizationSettings;
using ZalriVio.ConfigurationModels.Models.SystemInfo;
using ZalriVio.ConfigurationModels.Models.AgentEventLogSettings;
using ZalriVio.ConfigurationModels.Models.Templates;
using ZalriVio.ConfigurationModels.Models.AgentSettings;
using ZalriVio.ConfigurationModels.Models.AuditSettings;
using ZalriVio.ConfigurationModels.Models.SolveConfiguration;
using ZalriVio.ConfigurationModels.Models.Triggers;
using ZalriVio.ConfigurationModels.Models.IncidentScheduleConfigs;
using ZalriVio.ConfigurationModels.Models.VirtualExpertConfiguration;
using ZalriVio.ConfigurationModels.Models.DrilldownConfigurationRules;
using ZalriVio.ConfigurationModels.Models.CopBackupAndZipConfiguration;
using ZalriVio.ConfigurationModels.Models.ColumnsLimitConfiguration;
using ZalriVio.ConfigurationModels.Models.SecurityRoles;
using ZalriVio.ConfigurationModels.Models.Computers;
using ZalriVio.ConfigurationModels.Models.SharedCredentials;
using ZalriVio.ConfigurationModels.Models.BranchMapping;
using ZalriVio.ConfigurationModels.Models.UploaderSettings;
using ZalriVio.ConfigurationModels.Models.AgentActiveAppSettings;
using ZalriVio.ConfigurationModels.Models.AgentAppLoadTimeSettings;
using ZalriVio.ConfigurationModels.Models.AgentBrowserUrlsSettings;
using ZalriVio.ConfigurationModels.Models.Sba;
using ZalriVio.ConfigurationModels.Models.ServicesMonitoring;
using ZalriVio.ConfigurationModels.Models.ProcessReduction;

namespace CalnoRix.ZalriVio.CoreComponents.Auditing
{
    /// <summary>
    /// Stateless holder for the registration steps; it keeps no fields, so the registry held by the
    /// service director is the only state its methods share.
    /// </summary>
    public static class AuditBuildersBootstrapper
    {
        /// <summary>
        /// Precondition: the director must already provide IAuditDetailsBuilderRegistry and
        /// ITranslatorResolver. The explicit casts throw InvalidCastException if a service has a
        /// different type. A null service passes through the cast as null and only fails later, at
        /// the first member call on it. The registrations run in the order listed, so the director
        /// builders from StressTest and the exclusion of ComputerAttributesModel both reach the
        /// registry before any per-model builder.
        /// </summary>
        public static void Configure(IServiceDirector serviceDirector)
        {
            // Every helper receives this one registry instance, so all registrations made here end
            // up in the registry the director hands out.
            var registry = (IAuditDetailsBuilderRegistry)serviceDirector.GetService(typeof(IAuditDetailsBuilderRegistry));
            // Resolved once and passed to the trigger, schedule and folder builders; the drilldown
            // helper resolves its own copy from the director instead of taking this one.
            var translatorResolver = (ITranslatorResolver) serviceDirector.GetService(typeof(ITranslatorResolver));

            // Runs before the per-model builders, so whatever the director holds under
            // IAuditDetailsBuilder at this point is registered first.
            StressTest(serviceDirector, registry);
            
            // Marks ComputerAttributesModel as excluded before ComputerAttributesBuilder registers
            // a builder for the same type; how the two calls combine is decided inside the
            // registry.
            ExcludedFromAuditBuilder(registry);
            // The only helper besides DrilldownConfigurationRuleBuilder that needs the director
            // itself, because it resolves a state provider for its configurator.
            SecurityRoleBuilder(serviceDirector, registry);
            ClusterSiteBuilder(registry);
            MonitorClientBuilder(registry);
            LogSettingsBuilder(registry);
            AdvancedSettingsBuilder(registry);
            ProxySettingsBuilder(registry);
            ADConnectionBuilder(registry);
            ExportScheduleBuilder(registry);
            ExportScheduleCredentialsBuilder(registry);
            OrganizationSettingsBuilder(registry);
            SystemInfoBuilder(registry);
            ColumnsLimitConfigurationItemModelBuilder(registry);
            AgentEventLogSettingsBuilder(registry);
            TemplateBuilder(registry);
            AgentSettingsBuilder(registry);
            AuditSettingsBuilder(registry);
            SolveConfigurationBuilder(registry);
            // This helper, the next one and FolderItemModelBuilder take the shared translator
            // resolver; their configuration classes receive it in their constructors.
            IncidentTriggerModelBuilder(translatorResolver, registry);
            IncidentScheduleConfigBuilder(translatorResolver, registry);
            VirtualExpertConfigurationBuilder(registry);
            CopBackupAndZipConfigurationBuilder(registry);
            // Gets the director, not the resolver, and looks the translator resolver up again
            // inside the helper.
            DrilldownConfigurationRuleBuilder(serviceDirector, registry);
            PresetModelBuilder(registry);
            RoleBuilder(registry);
            ComputerBuilder(registry);
            ComputerAttributesBuilder(registry);
            SharedCredentialsBuilder(registry);
            BranchMappingBuilder(registry);
            FolderItemModelBuilder(translatorResolver, registry);
            UploaderSettingsBuilder(registry);
            AgentActiveAppSettingsBuilder(registry);
            AgentAppLoadTimeSettingsBuilder(registry);
            AgentBrowserUrlsSettingsBuilder(registry);
            SbaBuilder(registry);
            ServicesConfigurationBuilder(registry);
            ProcessReductionModelBuilder(registry);
        }
        
        /// <summary>
        /// Uses the registry's exclusion call instead of Register, so no builder object is created
        /// for this model here.
        /// </summary>
        private static void ExcludedFromAuditBuilder(IAuditDetailsBuilderRegistry registry)
        {
            registry.RegisterAsExcludedFromAudit<ComputerAttributesModel>();
        }
        
        /// <summary>
        /// Creates the builder from the roles state provider and registers it under
        /// PermissionEntryModel, not under a role model type.
        /// </summary>
        private static void SecurityRoleBuilder(IServiceDirector serviceDirector, IAuditDetailsBuilderRegistry registry)
        {
            // The as-cast yields null when the director has no matching
            // IStateProvider<SecurityRolesState> or it has another type, and that null goes to the
            // configurator's constructor unchecked; the builder comes from the configurator's
            // Configure call.
            var builder = new SecurityPolicyAuditConfigurator(
                serviceDirector.GetService(typeof(IStateProvider<CalnoRix.ZalriVio.CoreComponents.SecurityRolesState>)) as IStateProvider<CalnoRix.ZalriVio.CoreComponents.SecurityRolesState>)
                .Configure();
            
            // The generic type argument is the key the builder is filed under; the same pattern
            // repeats in each helper below with a different model type.
            registry.Register<PermissionEntryModel>(builder);
        }
        
        private static void ClusterSiteBuilder(IAuditDetailsBuilderRegistry registry)
        {
            var builder = new ClusterSiteAuditProfile().BuildAuditConfig();
            registry.Register<ClusterSiteModel>(builder);
        }
        
        private static void MonitorClientBuilder(IAuditDetailsBuilderRegistry registry)
        {
            var builder = new MonitorClientAuditProfile().BuildAuditConfig();
            registry.Register<MonitorClientModel>(builder);
        }
        
        /// <summary>
        /// Despite the helper's name, the builder it produces is filed under SMTPSettingsModel.
        /// </summary>
        private static void LogSettingsBuilder(IAuditDetailsBuilderRegistry registry)
        {
            var builder = new MonitorSmtpSettingsAuditProfile().BuildAuditConfig();
            registry.Register<SMTPSettingsModel>(builder);
        }

        private static void AdvancedSettingsBuilder(IAuditDetailsBuilderRegistry registry)
        {
            var builder = new MonitorAdvancedSettingsAuditConfig().BuildAuditConfig();
            registry.Register<AdvancedSettingsModel>(builder);
        }

        private static void ProxySettingsBuilder(IAuditDetailsBuilderRegistry registry)
        {
            // The factory method names differ between configuration classes (BuildAuditConfig,
            // BuildProxySettingsAudit, CreateAuditConfig and others), but each call returns the
            // builder that the next line registers.
            var builder = new MonitorProxySettingsAuditConfig().BuildProxySettingsAudit();
            registry.Register<ProxySettingsModel>(builder);
        }

        private static void ADConnectionBuilder(IAuditDetailsBuilderRegistry registry)
        {
            var builder = new MonitorDomainIdentityAuditConfig().BuildAuditConfig();
            registry.Register<ADConnectionModel>(builder);
        }

        private static void ExportScheduleBuilder(IAuditDetailsBuilderRegistry registry)
        {
            var builder = new MonitorExportScheduleAuditConfig().BuildExportScheduleAudit();
            registry.Register<ExportScheduleModel>(builder);
        }
        
        private static void ExportScheduleCredentialsBuilder(IAuditDetailsBuilderRegistry registry)
        {
            // Credentials of export schedules get their own builder and model type, separate from
            // ExportScheduleModel two helpers above.
            var builder = new MonitorExportScheduleCredentialsAuditConfig().BuildExportScheduleCredentialsAudit();
            registry.Register<ExportScheduleCredentialsModel>(builder);
        }

        private static void OrganizationSettingsBuilder(IAuditDetailsBuilderRegistry registry)
        {
            var builder = new OrganizationSettingsAuditProfile().BuildAuditConfig();
            registry.Register<OrganizationSettingsModel>(builder);
        }
        
        private static void SystemInfoBuilder(IAuditDetailsBuilderRegistry registry)
        {
            var builder = new SystemInfoAuditProfile().BuildAuditConfig();
            registry.Register<SystemInfoModel>(builder);
        }
        
        private static void AgentEventLogSettingsBuilder(IAuditDetailsBuilderRegistry registry)
        {
            var builder = new AgentEventLogAuditConfig().BuildAuditConfig();
            registry.Register<AgentEventLogSettingsModel>(builder);
        }
        
        private static void TemplateBuilder(IAuditDetailsBuilderRegistry registry)
        {
            var builder = new TemplateAuditConfigurator().CreateTemplateAuditConfig();
            registry.Register<TemplateModel>(builder);
        }
        
        private static void AgentSettingsBuilder(IAuditDetailsBuilderRegistry registry)
        {
            var builder = new AgentSettingsAuditBuilder().BuildAuditConfig();
            registry.Register<AgentSettingsModel>(builder);
        }
        
        private static void AuditSettingsBuilder(IAuditDetailsBuilderRegistry registry)
        {
            var builder = new AuditSettingsAuditConfig().BuildAuditConfig();
            registry.Register<AuditSettingsModel>(builder);
        }

        private static void SolveConfigurationBuilder(IAuditDetailsBuilderRegistry registry)
        {
            var builder = new SolveConfigAuditConfig().BuildAuditConfig();
            registry.Register<SolveConfigurationModel>(builder);
        }
        
        /// <summary>
        /// Passes the resolver into the trigger configuration so its builder can use it, then files
        /// the result under IncidentTriggerModel.
        /// </summary>
        private static void IncidentTriggerModelBuilder(ITranslatorResolver translatorResolver, IAuditDetailsBuilderRegistry registry)
        {
            var builder = new IncidentTriggerAuditConfig(translatorResolver).BuildIncidentTriggerAudit();
            registry.Register<IncidentTriggerModel>(builder);
        }
        
        private static void IncidentScheduleConfigBuilder(ITranslatorResolver translatorResolver, IAuditDetailsBuilderRegistry registry)
        {
            // Same pattern as the trigger helper, filed under IncidentScheduleConfigModel.
            var builder = new IncidentScheduleAuditDetails(translatorResolver).BuildScheduleAuditConfig();
            registry.Register<IncidentScheduleConfigModel>(builder);
        }

        private static void VirtualExpertConfigurationBuilder(IAuditDetailsBuilderRegistry registry)
        {
            var builder = new VirtualExpertAuditConfiguration().BuildVirtualExpertAuditConfig();
            registry.Register<VirtualExpertConfigurationModel>(builder);
        }
        
        private static void DrilldownConfigurationRuleBuilder(IServiceDirector serviceDirector, IAuditDetailsBuilderRegistry registry)
        {
            // The explicit cast throws if the director returns another type; a null resolver is
            // passed to DrilldownAuditConfiguration unchecked.
            var builder = new DrilldownAuditConfiguration((ITranslatorResolver) serviceDirector.GetService(typeof(ITranslatorResolver))).BuildDrilldownAuditConfig();
            registry.Register<DrilldownConfigurationRuleModel>(builder);
        }
        
        private static void CopBackupAndZipConfigurationBuilder(IAuditDetailsBuilderRegistry registry)
        {
            var builder = new CopBackupAuditConfig().CreateAuditConfig();
            registry.Register<CopBackupAndZipConfigurationModel>(builder);
        }
        
        private static void ColumnsLimitConfigurationItemModelBuilder(IAuditDetailsBuilderRegistry registry)
        {
            var builder = new ColumnsLimitAuditConfigurator().CreateColumnsLimitAuditConfig();
            registry.Register<ColumnsLimitConfigurationItemModel>(builder);
        }
        
        private static void PresetModelBuilder(IAuditDetailsBuilderRegistry registry)
        {
            // The builder comes from PresetAuditDetails and is filed under PresetChangesModel, not
            // under a model named after presets alone.
            var builder = new PresetAuditDetails().BuildPresetAuditConfig();
            registry.Register<PresetChangesModel>(builder);
        }

        private static void RoleBuilder(IAuditDetailsBuilderRegistry registry)
        {
            var builder = new RoleAuditConfigurator().BuildRoleAuditConfig();
            registry.Register<RoleModel>(builder);
        }

        private static void ComputerBuilder(IAuditDetailsBuilderRegistry registry)
        {
            var builder = new ComputerAuditConfigBuilder().BuildAuditConfig();
            registry.Register<ComputerModel>(builder);
        }

        private static void ComputerAttributesBuilder(IAuditDetailsBuilderRegistry registry)
        {
            // A builder is built and registered for ComputerAttributesModel even though
            // ExcludedFromAuditBuilder already passed this type to RegisterAsExcludedFromAudit.
            var builder = new ComputerAttributesAuditConfigFactory().BuildComputerAttributesAuditConfig();
            registry.Register<ComputerAttributesModel>(builder);
        }

        private static void SharedCredentialsBuilder(IAuditDetailsBuilderRegistry registry)
        {
            var builder = new SharedCredentialsAuditConfig().BuildAuditDetailsConfig();
            registry.Register<SharedCredentialsItemModel>(builder);
        }

        private static void BranchMappingBuilder(IAuditDetailsBuilderRegistry registry)
        {
            var builder = new BranchMappingAuditConfigProvider().CreateAuditConfig();
            registry.Register<BranchMappingModel>(builder);
        }
        
        private static void FolderItemModelBuilder(ITranslatorResolver translatorResolver, IAuditDetailsBuilderRegistry registry)
        {
            // Third user of the shared translator resolver; FolderItemModel comes from the
            // FolderTreeSync namespace, not from the configuration model namespaces.
            var builder = new FolderAuditDetailsBuilder(translatorResolver).CreateFolderAuditConfig();
            registry.Register<FolderItemModel>(builder);
        }

        private static void UploaderSettingsBuilder(IAuditDetailsBuilderRegistry registry)
        {
            var builder = new UploaderAuditConfigProvider().CreateAuditConfig();
            registry.Register<UploaderSettingsModel>(builder);
        }

        private static void AgentActiveAppSettingsBuilder(IAuditDetailsBuilderRegistry registry)
        {
            var builder = new AgentActiveAppAuditConfig().BuildAuditDetailsConfig();
            registry.Register<AgentActiveAppSettingsModel>(builder);
        }

        private static void AgentAppLoadTimeSettingsBuilder(IAuditDetailsBuilderRegistry registry)
        {
            var builder = new AgentAppLoadTimeAuditConfig().BuildAuditDetailsConfig();
            registry.Register<AgentAppLoadTimeSettingsModel>(builder);
        }

        private static void AgentBrowserUrlsSettingsBuilder(IAuditDetailsBuilderRegistry registry)
        {
            var builder = new AgentBrowserUrlsAuditConfig().CreateAuditConfig();
            registry.Register<AgentBrowserUrlsSettingsModel>(builder);
        }

        private static void SbaBuilder(IAuditDetailsBuilderRegistry registry)
        {
            // The builder comes from ScriptActionAuditBuilder and is filed under SbaModel.
            var builder = new ScriptActionAuditBuilder().BuildAuditConfig();
            registry.Register<SbaModel>(builder);
        }

        private static void ServicesConfigurationBuilder(IAuditDetailsBuilderRegistry registry)
        {
            var builder = new ServicesConfigAuditConfig().BuildAuditConfig();
            registry.Register<ServicesConfigurationModel>(builder);
        }

        private static void ProcessReductionModelBuilder(IAuditDetailsBuilderRegistry registry)
        {
            var builder = new ProcessReductionAuditConfig().BuildAuditConfig();
            registry.Register<ProcessReductionModel>(builder);
        }

        /// <summary>
        /// Adds StressAuditBuilder to the director's services and then copies every
        /// IAuditDetailsBuilder the director holds into the registry. The director is changed here,
        /// so later lookups of IAuditDetailsBuilder through it also see the stress builder.
        /// </summary>
        private static void StressTest(IServiceDirector serviceDirector, IAuditDetailsBuilderRegistry registry)
        {
            // Registers StressAuditBuilder as an implementation of IAuditDetailsBuilder; the
            // meaning of the boolean argument is decided by SetService.
            serviceDirector.SetService<IAuditDetailsBuilder, StressAuditBuilder>(true);

            // Enumerates every IAuditDetailsBuilder service, so builders added to the director
            // before Configure ran are registered as well, not only StressAuditBuilder.
            foreach (var builder in serviceDirector.GetAllServices<IAuditDetailsBuilder>())
            {
                // Uses the non-generic Register overload that takes only the builder instance,
                // with no model type argument, unlike the per-model helpers above.
                registry.Register(builder);
            }
        }
    }
}
