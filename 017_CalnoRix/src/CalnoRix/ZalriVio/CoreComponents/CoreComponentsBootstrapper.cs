/*
 * Registers the configuration layer's services with an IServiceDirector. The caller's own
 * instances go in first. Infrastructure types such as the JSON serializer, the write client and
 * the changeset provider come next, then the audit infrastructure. After that comes one
 * configuration component per settings area, alongside the helper providers registered next to
 * them. RegisterFolderTreeComponent, called near the end of Configure, adds the folder tree
 * handlers, the folder tree component and its update dispatcher, and the two settings providers
 * follow it.
 */
using CalnoRix.ZalriVio.CoreAdapter;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.DrilldownConfiguration.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using ZalriVio.Auditing;
using ZalriVio.Common.Enums;
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.CoreComponents
{
    using System;
    using Client;
    using Client.ActivityMonitor;
    using Client.AgentsManagement.InformationSources;
    using Client.Interfaces;
    using Client.Interfaces.Impl.Director;
    using Configuration;
    using FolderTreeSync;
    using Services;

    public static class CoreComponentsBootstrapper
    {
        /// <summary>
        /// Registers the already-built adapters, dependency provider and public configuration as
        /// instances; every later registration except the event log and the cloud director factory
        /// is given by type.
        /// </summary>
        public static void Configure(IServiceDirector serviceDirector,
            IConfigurationAdapter<PublicConfiguration> configurationAdapter,
            IConfigurationAdapter<CommonConfiguration> commonConfigurationAdapter,
            IComponentDependenciesProvider componentDependenciesProvider,
            IEventLog eventLog,
            IPublicConfiguration publicConfiguration)
        {
            serviceDirector.SetService(typeof(IComponentDependenciesProvider), componentDependenciesProvider);
            serviceDirector.SetService(typeof(IConfigurationAdapter<PublicConfiguration>), configurationAdapter);
            // The same configurationAdapter object is registered a second time under
            // IPublicConfigurationPublisher, so reading configuration and publishing it share one
            // instance.
            serviceDirector.SetService(typeof(IPublicConfigurationPublisher<PublicConfiguration>), configurationAdapter);
            serviceDirector.SetService(typeof(IConfigurationAdapter<CommonConfiguration>), commonConfigurationAdapter);
            serviceDirector.SetService(typeof(IPublicConfiguration), publicConfiguration);

            serviceDirector.SetService<IJsonSerializer, ConfigurationServiceJsonSerializer>();
            serviceDirector.SetService<IWriteCoreConfigurationClient, WriteCoreConfigurationClient>();
            serviceDirector.SetService<IChangesetChangesProvider, ChangesetChangesProvider>();

            // Registered as its own concrete type with no interface, so consumers depend on the
            // JsonChangeComparer class directly.
            serviceDirector.SetService<JsonChangeComparer, JsonChangeComparer>();

            serviceDirector.SetService<IDrilldownConfigurationRulesManager, DrilldownRulesManager>();

            // Delegates the audit infrastructure registrations to AuditInfraBootstrapper against
            // this same director, before any configuration component is registered.
            AuditInfraBootstrapper.Configure(serviceDirector);

            // OrganizationSettingsComponent2 is the first component registered through the
            // three-type overload, with IConfigurationComponent as the shared second interface;
            // the components from here to the end of Configure and in RegisterFolderTreeComponent
            // use the same form.
            serviceDirector.SetService<IOrganizationSettingsComponent, IConfigurationComponent, OrganizationSettingsComponent2>();

            // The agent settings component is grouped with the authentication and registration key
            // providers and the agent settings changes handler registered right after it.
            serviceDirector.SetService<IAgentSettingsComponent, IConfigurationComponent, AgentSettingsComponent>();
            serviceDirector.SetService<IAuthenticationKeyProvider, AuthenticationKeyProvider>();
            serviceDirector.SetService<IRegistrationKeyProvider, RegistrationKeyProvider>();
            serviceDirector.SetService<IAgentSettingsChangesHandler, AgentSettingsChangesHandler>();
            // The caller's event log instance is registered here, among the agent settings
            // services, rather than with the other supplied instances at the top.
            serviceDirector.SetService(typeof(IEventLog), eventLog);

            serviceDirector.SetService<IVirtualExpertConfigurationComponent, IConfigurationComponent, VirtualExpertConfigurationComponent>();

            serviceDirector.SetService<IContextualNavigationRulesComponent, IConfigurationComponent, ContextualNavigationRulesComponent>();

            serviceDirector.SetService<IScriptActionRulesComponent, IConfigurationComponent, ScriptActionRulesComponent>();

            serviceDirector.SetService<IAuditSettingsComponent, IConfigurationComponent, AuditSettingsComponent>();

            serviceDirector.SetService<ISecurityPoliciesComponent, IConfigurationComponent, SecurityPoliciesComponent>();

            serviceDirector.SetService<IStateProvider<SecurityRolesState>, RolesStateProvider>();
            // Registers a factory rather than a director: the inner lambda reads
            // CloudDirector.Director each time it is invoked, not when this line runs. A director
            // that is assigned or replaced after Configure is therefore still the one returned to
            // consumers of the Func.
            serviceDirector.SetService<Func<IZalriVioCloudServicesDirector>>(() => () => CloudDirector.Director);
            serviceDirector.SetService<ISecurityRolesComponent, IConfigurationComponent, SecurityRolesComponent>();

            // The computers component is followed by ComputerTreeCache and ComputerIdentityIndex,
            // registered under the folder tree sync and folder path cache interfaces from
            // FolderTreeSync.
            serviceDirector.SetService<IComputersComponent, IConfigurationComponent, ComputersComponent2>();
            serviceDirector.SetService<IFolderTreeSyncHandler, ComputerTreeCache>();
            serviceDirector.SetService<IFolderPathCache, ComputerIdentityIndex>();
            serviceDirector.SetService<IComputerAttributesComponent, IConfigurationComponent, ComputerAttributesComponent>();

            serviceDirector.SetService<ISbaComponent, IConfigurationComponent, SbaComponent2>();
            serviceDirector.SetService<IStressComponent, IConfigurationComponent, StressComponent2>();
            serviceDirector.SetService<IBranchMappingComponent, IConfigurationComponent, BranchMappingComponent>();

            serviceDirector.SetService<IMonitorClientsComponent, IConfigurationComponent, MonitorClientsComponent2>();

            serviceDirector.SetService<ISolveConfigurationComponent, IConfigurationComponent, SolveConfigurationComponent>();

            serviceDirector.SetService<ISharedCredentialsComponent, IConfigurationComponent, SharedCredentialsComponent>();

            serviceDirector.SetService<IColumnsLimitConfigurationComponent, IConfigurationComponent, ColumnsLimitConfigurationComponent>();

            serviceDirector.SetService<IIncidentScheduleConfigsComponent, IConfigurationComponent, IncidentScheduleConfigComponent>();

            serviceDirector.SetService<IAdConnectionsComponent, IConfigurationComponent, MonitorAdConnectionsComponent>();

            serviceDirector.SetService<IAdvancedSettingsComponent, IConfigurationComponent, AdvancedSettingsComponent>();

            serviceDirector.SetService<IExportScheduleConfigComponent, IConfigurationComponent, ExportScheduleComponent>();

            serviceDirector.SetService<IExportScheduleCredentialsComponent, IConfigurationComponent, ExportScheduleCredentialsComponent>();

            serviceDirector.SetService<IProxySettingsComponent, IConfigurationComponent, ProxySettingsComponent>();

            serviceDirector.SetService<ISmtpSettingsComponent, IConfigurationComponent, SmtpSettingsComponent>();

            serviceDirector.SetService<ISystemInfoComponent, IConfigurationComponent, SystemInfoComponent>();

            serviceDirector.SetService<IProcessReductionConfigurationComponent, IConfigurationComponent, ProcessReductionConfigurationComponent>();

            serviceDirector.SetService<IServicesMonitoringConfigurationComponent, IConfigurationComponent, ServicesMonitoringConfigurationComponent>();

            serviceDirector.SetService<IClusterSitesComponent, IConfigurationComponent, ClusterSitesComponent>();

            serviceDirector.SetService<IIncidentTriggersComponent, IConfigurationComponent, IncidentTriggersComponent>();

            serviceDirector.SetService<IAgentEventLogSettingsComponent, IConfigurationComponent, AgentEventLogSettingsComponent>();

            serviceDirector.SetService<ICopBackupAndZipConfigurationComponent, IConfigurationComponent, CopBackupAndZipConfigurationComponent>();

            serviceDirector.SetService<ITemplatesComponent, IConfigurationComponent, TemplatesComponent>();

            serviceDirector.SetService<IPresetsComponent, IConfigurationComponent, PresetsComponent>();

            serviceDirector.SetService<IUploaderSettingsComponent, IConfigurationComponent, UploaderSettingsComponent>();

            serviceDirector.SetService<IAgentActiveAppSettingsComponent, IConfigurationComponent, AgentActiveAppSettingsComponent>();

            serviceDirector.SetService<IAgentAppLoadTimeSettingsComponent, IConfigurationComponent, AgentAppLoadTimeSettingsComponent>();

            serviceDirector.SetService<IAgentBrowserUrlsSettingsComponent, IConfigurationComponent, AgentBrowserUrlsSettingsComponent>();

            // Configure calls RegisterFolderTreeComponent itself, so after Configure the folder
            // tree registrations are already in place; being public, the method can also be run on
            // its own against any director.
            RegisterFolderTreeComponent(serviceDirector);

            // The connection and stats reporting settings providers are the last registrations,
            // made after the folder tree services.
            serviceDirector.SetService<IConnectionSettingsProvider, ConnectionSettingsProvider>();
            serviceDirector.SetService<IStatsReportingSettingsProvider, OrganizationStatsSettingsProvider>();
        }

        /// <summary>
        /// Adds thirteen implementations under the single IFolderTreeConfigurationHandler
        /// interface, in this order; whether all of them are kept, rather than each replacing the
        /// last, depends on how the director handles repeated registrations for one interface.
        /// </summary>
        public static void RegisterFolderTreeComponent(IServiceDirector serviceDirector)
        {
            serviceDirector.SetService<IFolderTreeConfigurationHandler, AwsConnectionFolderHandler>();
            serviceDirector.SetService<IFolderTreeConfigurationHandler, AwsFolderTreeSync>();
            serviceDirector.SetService<IFolderTreeConfigurationHandler, AzureConnectionFolderHandler>();
            serviceDirector.SetService<IFolderTreeConfigurationHandler, HypervisorConnectionSync>();
            serviceDirector.SetService<IFolderTreeConfigurationHandler, HypervisorFolderSync>();
            serviceDirector.SetService<IFolderTreeConfigurationHandler, LinuxDCConnectionSynchronizer>();
            serviceDirector.SetService<IFolderTreeConfigurationHandler, LinuxDCFolderSynchronizer>();
            serviceDirector.SetService<IFolderTreeConfigurationHandler, NetScalerConnectionSync>();
            serviceDirector.SetService<IFolderTreeConfigurationHandler, FolderSync>();
            serviceDirector.SetService<IFolderTreeConfigurationHandler, RdpConnectionFolderSync>();
            serviceDirector.SetService<IFolderTreeConfigurationHandler, XenDesktopSiteConnectionSync>();
            serviceDirector.SetService<IFolderTreeConfigurationHandler, XDFolderHandler>();
            serviceDirector.SetService<IFolderTreeConfigurationHandler, FolderTreeSynchronizer>();

            // The folder tree component is registered after its handlers, with both
            // IFolderTreeComponent and IConfigurationComponent.
            serviceDirector.SetService<IFolderTreeComponent, IConfigurationComponent, FolderTreeComponent>();

            serviceDirector.SetService<ITreeItemUpdateDispatcher, TreeItemUpdateDispatcher>();
        }
    }
}
