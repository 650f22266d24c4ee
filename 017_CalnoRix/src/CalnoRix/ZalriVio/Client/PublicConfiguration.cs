/*
 * Holds the public configuration as one root object that groups many separately tagged sections.
 * Every property except SecurityPolicyRoles is a plain pass-through to its private field, with no
 * validation, and accepts null. Each section property carries a ConfigElement attribute with a
 * Category and, on some, an ExtractedRevision, HoldsUpgradedConfiguration or IsShouldAudit value.
 * ConfigurationVersion is the one member tagged ConfigAttribute instead. The SecurityPolicyRoles
 * setter is the only place where logic runs: assigning a roles collection flags the built-in roles
 * listed as deleted. No call order is needed beyond constructing the object and assigning
 * sections.
 */
namespace CalnoRix.ZalriVio.Client
{
    using Auditing;
    using BestPractices;
    using global::CalnoRix.Configuration;
    using HistoricalReporting.Uploader.Settings;
    using IdentityManagement.Config;
    using ScheduleElements;
    using ScriptBasedActions;
    using SecurityPolicy;
    using SessionBranchName;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using XenApp.Registration;
    using AuditingSettings = global::Auditing.AuditingSettings;

    /// <summary>
    /// Contains the publicly available configuration of the CalnoRix. This object will
    /// be auto-magically persisted using the CalnoRix Configuration platform.
    /// </summary>
    [ConfigurationRoot("ZalriVio", StructureVersion = 1, Name = "PublicConfiguration")]
    public class PublicConfiguration
    {
        #region Data Members

        /// <summary>
        /// The only section field created by a field initializer, so ClusterSites is non-null on a
        /// fresh instance until a caller assigns null. Every other section field starts null and
        /// reads as null until it is assigned.
        /// </summary>
        private ClusterSitesConfig m_ClusterSites = new ClusterSitesConfig();

        /// <summary>
        /// Null until assigned, so callers reading FolderTree on a fresh instance must handle null.
        /// </summary>
        private cuFolderTreeConfiguration m_oFolderTree;

        private ZalriVio.cuAgentConfig m_oAgentConfig;

        private AppLoadTimeConfigElement m_AppLoadTimeMonitoringConfig;

        private ZalriVio.AgentConfiguration.Models.cuDynamicAgentConfiguration m_oDynamicAgentConfigurations;

        /// <summary>
        /// The one backing field whose setter does more than store: assignment also walks its roles
        /// and flags deleted built-in ones.
        /// </summary>
        private SecurityPolicyRolesCollectionConfig m_SecurityPolicyRoles;

        private ZalriVio.cuAgentSettings m_AgentSettings;

        private dorveTiaClients m_MonitorClients;

        /// <summary>
        /// Holds the standard incident set; the custom set in m_customIncidentConfiguration has the
        /// same type but is a separate field, so changes to one never appear in the other.
        /// </summary>
        private IncidentsConfiguration m_incidentConfiguration;

        private ZalriVio.Client.Config.ColumnsLimitConfiguration m_ColumnsLimitConfiguration;

        private ScheduleElementsManager m_ScheduleManager;

        private IncidentsConfiguration m_customIncidentConfiguration;

        /// <summary>
        /// One of five fields of type DrillDownConfiguration, together with the custom, expand and
        /// the two virtual expert action fields. They share a type but are stored under different
        /// categories and are independent instances.
        /// </summary>
        private DrillDownConfiguration m_DrillDownConfiguration;

        private DrillDownConfiguration m_DrillDownCustomConfiguration;

        private DrillDownConfiguration m_DrillDownExpandConfiguration;

        private VirtualExpertConfiguration m_VirtualExpertConfiguration;
        
        private DrillDownConfiguration m_VirtualExpertActionsConfiguration;

        private DrillDownConfiguration m_VirtualExpertActionsCustomConfiguration;

        private ZalriVioStoreConfiguration m_ZalriVioStoreConfiguration;

        /// <summary>
        /// First of the TablePresetsConfiguration fields, one per table view, down to m_vGPUs. All
        /// start null.
        /// </summary>
        private TablePresetsConfiguration m_ComputersViewPresets;

        private TablePresetsConfiguration m_HostsViewPresets;

        private TablePresetsConfiguration m_SessionsViewPresets;

        private TablePresetsConfiguration m_ProcessesViewPresets;

        private TablePresetsConfiguration m_FoldersViewPresets;

        private TablePresetsConfiguration m_DatastoresViewPresets;

        private TablePresetsConfiguration m_DSHAsViewPresets;

        private TablePresetsConfiguration m_VDisksViewPresets;

        private TablePresetsConfiguration m_LogicalDisksViewPresets;

        private TablePresetsConfiguration m_FsLogixDisksViewPresets;

        private TablePresetsConfiguration m_ApplicationsViewPresets;

        private TablePresetsConfiguration m_AccountsViewPresets;

        private TablePresetsConfiguration m_NetScalersViewPresets;

        private TablePresetsConfiguration m_LoadBalancersViewPresets;

        private TablePresetsConfiguration m_LBServiceGroupsViewPresets;

        private TablePresetsConfiguration m_LBServicesViewPresets;

        private TablePresetsConfiguration m_HDXSessionsViewPresets;

        private TablePresetsConfiguration m_GatewaysViewPresets;

        private TablePresetsConfiguration m_STAsViewPresets;

        private TablePresetsConfiguration m_NICsViewPresets;

        private TablePresetsConfiguration m_CitrixLicensePresets;
        
        private TablePresetsConfiguration m_AvdApplicationGroups;
        
        private TablePresetsConfiguration m_AvdHostPools;
        
        private TablePresetsConfiguration m_AvdWorkspaces;
        
        private TablePresetsConfiguration m_AvdMachines;
        
        private TablePresetsConfiguration m_AvdSessions;

        private TablePresetsConfiguration m_GPUs;

        private TablePresetsConfiguration m_vGPUs;

        private BPSettings m_BPSettings;

        private UploaderSettings m_uploaderSettings;

        private SessionBranchNameConfig m_BrancheNames;
        
        private SharedCredentialsConfig m_SharedCredentials;

        private MonitorSharedConfig m_MonitorSharedConfig;

        /// <summary>
        /// The type resolves through the alias declared among the usings, which points at the
        /// AuditingSettings in the global Auditing namespace rather than any same-named type
        /// reached through the other imports.
        /// </summary>
        private AuditingSettings m_AuditLogConfiguration;

        private EmailTemplateConfiguration m_EmailTemplates;

        private SolVEConfiguration m_SolVEConfiguration;

        private COPBackupAndZipConfiguration m_COPBackupAndZipConfiguration;

        /// <summary>
        /// A value type, so it reads 0 on a fresh instance instead of null. It is exposed by
        /// ConfigurationVersion, the one member tagged ConfigAttribute.
        /// </summary>
        private int m_ConfigurationVersion = 0;

        #endregion

        #region Constructor

        /// <summary>
        /// Object is the base, so base() adds nothing. The field initializers run before this body,
        /// which is why ClusterSites already holds a new ClusterSitesConfig and
        /// ConfigurationVersion is 0 once construction finishes.
        /// </summary>
        public PublicConfiguration() : base() { }

        #endregion
        #region Properties

        /// <summary>
        /// Carries ExtractedRevision 3 and HoldsUpgradedConfiguration. The Obsolete attribute makes
        /// compiled uses of this property raise a warning naming the replacement, as it does on
        /// every other property marked Obsolete here; reading and writing still work as normal.
        /// </summary>
        [ConfigElement(ExtractedRevision = 3, Category = "MonitorCluster", HoldsUpgradedConfiguration = true)]
        [Obsolete("Use ClusterSitesComponent instead")]
        public ClusterSitesConfig ClusterSites
        {
            // Returns the instance made by the field initializer unless a setter has replaced it,
            // null included.
            get { return this.m_ClusterSites; }
            set { this.m_ClusterSites = value; }
        }

        /// <summary>
        /// Rows Root folder tree configuration 
        /// </summary>
        [ConfigElement(ExtractedRevision = 2, Category = "FolderTree", HoldsUpgradedConfiguration = true)]
        public cuFolderTreeConfiguration FolderTree
        {
            // Null on a fresh instance, because m_oFolderTree has no initializer.
            get { return this.m_oFolderTree; }
            set { this.m_oFolderTree = value; }
        }

        /// <summary>
        /// No ExtractedRevision is given, so the attribute keeps whatever default it defines.
        /// DynamicAgentConfigurations, MonitorClients and several later sections are tagged the
        /// same way.
        /// </summary>
        [ConfigElement(Category = "AgentConfig")]
        [Obsolete("Use AgentEventLogSettingsComponent instead")]
        public ZalriVio.cuAgentConfig oAgentConfig
        {
            get { return this.m_oAgentConfig; }
            set { this.m_oAgentConfig = value; }
        }

        /// <summary>
        /// ExtractedRevision 5 is the highest revision set on any property in this class.
        /// </summary>
        [ConfigElement(ExtractedRevision = 5, Category = "AppLoadTimeMonitoringConfig")]
        [Obsolete("Use AgentActiveAppSettingsComponent/AgentAppLoadTimeSettingsComponent/AgentBrowserUrlsSettingsComponent instead")]
        public AppLoadTimeConfigElement AppLoadTimeMonitoringConfig
        {
            get { return this.m_AppLoadTimeMonitoringConfig; }
            set { this.m_AppLoadTimeMonitoringConfig = value; }
        }

        [ConfigElement(Category = "DynamicAgentConfiguration")]
        [Obsolete("Use ProcessReductionConfigurationComponent & ServicesMonitoringConfigurationComponent instead")]
        public ZalriVio.AgentConfiguration.Models.cuDynamicAgentConfiguration DynamicAgentConfigurations
        {
            get { return this.m_oDynamicAgentConfigurations; }
            set { this.m_oDynamicAgentConfigurations = value; }
        }

        /// <summary>
        /// The attribute gives this section ExtractedRevision 2. Unlike the other properties, its
        /// setter changes the object it receives.
        /// </summary>
        [ConfigElement(ExtractedRevision = 2, Category = "SecurityPolicyRoles")]
        [Obsolete("Use SecurityRolesComponent instead")]
        public SecurityPolicyRolesCollectionConfig SecurityPolicyRoles
        {
            // The incoming collection is stored first and then changed in place. Because Roles is
            // walked as key/value pairs and Value.Deleted is assigned, each Value is a reference
            // type, so the caller's own role objects are the ones flagged.
            set
            {
                this.m_SecurityPolicyRoles = value;
                // Assigning null stores null and skips the loop, leaving the section unset.
                if (this.m_SecurityPolicyRoles != null)
                {
                    // Each entry of Roles is checked against the keys of DeletedBuiltInRoles,
                    // using the RoleId held on the entry's value.
                    foreach (var oRoles in this.m_SecurityPolicyRoles.Roles)
                    {
                        // Example: Roles holds roles with RoleId 1 and 2, and DeletedBuiltInRoles
                        // has only the key 2. Role 2 gets Deleted = true and role 1 keeps whatever
                        // Deleted value it already had.
                        if (this.m_SecurityPolicyRoles.DeletedBuiltInRoles.ContainsKey(oRoles.Value.RoleId))
                        {
                            // Only sets the flag to true. A role whose id is missing from
                            // DeletedBuiltInRoles is never reset to false here, and later edits to
                            // DeletedBuiltInRoles through the getter take effect only when the
                            // collection is assigned again.
                            oRoles.Value.Deleted = true;
                        }
                    }
                }
            }
            // Returns the stored collection with any flags applied during the last assignment.
            get { return this.m_SecurityPolicyRoles; }
        }

        [ConfigElement(ExtractedRevision = 2, Category = "AgentSettings")]
        [Obsolete("Use AgentSettingsComponent instead")]
        public ZalriVio.cuAgentSettings AgentSettings
        {
            set { this.m_AgentSettings = value; }
            get { return this.m_AgentSettings; }
        }

        /// <summary>
        /// The Category string here differs from both the property and type names, so the category
        /// cannot be derived from either name.
        /// </summary>
        [ConfigElement(Category = "BelmeZoConfig")]
        [Obsolete("Use MonitorClientsComponent instead")]
        public dorveTiaClients MonitorClients
        {
            get { return this.m_MonitorClients; }
            set { this.m_MonitorClients = value; }
        }

        /// <summary>
        /// One of four properties marked IsShouldAudit, along with IncidentsCustomConfiguration,
        /// SolVEConfiguration and CopBackupAndZipConfiguration. It also carries ExtractedRevision 4
        /// and HoldsUpgradedConfiguration.
        /// </summary>
        [ConfigElement(ExtractedRevision = 4, Category = "IncidentsConfiguration", HoldsUpgradedConfiguration = true, IsShouldAudit = true)]
        public IncidentsConfiguration IncidentsConfiguration
        {
            get { return this.m_incidentConfiguration; }
            set { this.m_incidentConfiguration = value; }
        }

        [ConfigElement(Category = "ColumnsLimitConfiguration")]
        public ZalriVio.Client.Config.ColumnsLimitConfiguration ColumnsLimitConfiguration
        {
            get { return this.m_ColumnsLimitConfiguration; }
            set { this.m_ColumnsLimitConfiguration = value; }
        }

        /// <summary>
        /// A plain pass-through; the schedule manager is stored and returned as given.
        /// </summary>
        [ConfigElement(Category = "ScheduleElements")]
        public ScheduleElementsManager ScheduleManager
        {
            get { return this.m_ScheduleManager; }
            set { this.m_ScheduleManager = value; }
        }

        /// <summary>
        /// The same type and the same attribute values as IncidentsConfiguration, but a separate
        /// category and field, so the two sets are stored and read independently.
        /// </summary>
        [ConfigElement(ExtractedRevision = 4, Category = "IncidentsCustomConfiguration", HoldsUpgradedConfiguration = true, IsShouldAudit = true)]
        public IncidentsConfiguration IncidentsCustomConfiguration
        {
            get { return this.m_customIncidentConfiguration; }
            set { this.m_customIncidentConfiguration = value; }
        }

        /// <summary>
        /// The first of the DrillDownConfiguration sections. Each uses its own category and holds
        /// no ExtractedRevision.
        /// </summary>
        [ConfigElement(Category = "DrillDownConfiguration")]
        public DrillDownConfiguration DrillDownConfiguration
        {
            get { return this.m_DrillDownConfiguration; }
            set { this.m_DrillDownConfiguration = value; }
        }

        [ConfigElement(Category = "DrillDownCustomConfiguration")]
        public DrillDownConfiguration DrillDownCustomConfiguration
        {
            get { return this.m_DrillDownCustomConfiguration; }
            set { this.m_DrillDownCustomConfiguration = value; }
        }

        /// <summary>
        /// A third, independent DrillDownConfiguration section with its own category.
        /// </summary>
        [ConfigElement(Category = "DrillDownExpandConfiguration")]
        public DrillDownConfiguration DrillDownExpandConfiguration
        {
            get { return this.m_DrillDownExpandConfiguration; }
            set { this.m_DrillDownExpandConfiguration = value; }
        }

        [ConfigElement(Category = "VirtualExpertConfiguration")]
        public VirtualExpertConfiguration VirtualExpertConfiguration
        {
            get { return this.m_VirtualExpertConfiguration; }
            set { this.m_VirtualExpertConfiguration = value; }
        }

        /// <summary>
        /// Typed as DrillDownConfiguration, not VirtualExpertConfiguration, so it takes the
        /// drill-down shape even though it sits beside VirtualExpertConfiguration.
        /// </summary>
        [ConfigElement(Category = "VirtualExpertActionsConfiguration")]
        public DrillDownConfiguration VirtualExpertActionsConfiguration
        {
            get { return this.m_VirtualExpertActionsConfiguration; }
            set { this.m_VirtualExpertActionsConfiguration = value; }
        }

        [ConfigElement(Category = "VirtualExpertActionsCustomConfiguration")]
        public DrillDownConfiguration VirtualExpertActionsCustomConfiguration
        {
            get { return this.m_VirtualExpertActionsCustomConfiguration; }
            set { this.m_VirtualExpertActionsCustomConfiguration = value; }
        }

        /// <summary>
        /// Carries ExtractedRevision 2 and HoldsUpgradedConfiguration, one of five properties here
        /// with that flag.
        /// </summary>
        [ConfigElement(ExtractedRevision = 2, Category = "ZalriVioStoreConfiguration", HoldsUpgradedConfiguration = true)]
        public ZalriVioStoreConfiguration ZalriVioStoreConfiguration
        {
            get { return this.m_ZalriVioStoreConfiguration; }
            set { this.m_ZalriVioStoreConfiguration = value; }
        }

        /// <summary>
        /// First of the preset properties that runs through vGPUs. Every one shares Category
        /// "TablePresetCollection" and ExtractedRevision 4 and is marked Obsolete with the same
        /// replacement. They differ only in property name and backing field, so the category alone
        /// does not tell them apart.
        /// </summary>
        [ConfigElement(ExtractedRevision = 4, Category = "TablePresetCollection")]
        [Obsolete("Use PresetsComponent instead")]
        public TablePresetsConfiguration ComputersViewPresets
        {
            get { return this.m_ComputersViewPresets; }
            set { this.m_ComputersViewPresets = value; }
        }

        [ConfigElement(ExtractedRevision = 4, Category = "TablePresetCollection")]
        [Obsolete("Use PresetsComponent instead")]
        public TablePresetsConfiguration HostsViewPresets
        {
            get { return this.m_HostsViewPresets; }
            set { this.m_HostsViewPresets = value; }
        }

        [ConfigElement(ExtractedRevision = 4, Category = "TablePresetCollection")]
        [Obsolete("Use PresetsComponent instead")]
        public TablePresetsConfiguration SessionsViewPresets
        {
            get { return this.m_SessionsViewPresets; }
            set { this.m_SessionsViewPresets = value; }
        }

        [ConfigElement(ExtractedRevision = 4, Category = "TablePresetCollection")]
        [Obsolete("Use PresetsComponent instead")]
        public TablePresetsConfiguration ProcessesViewPresets
        {
            get { return this.m_ProcessesViewPresets; }
            set { this.m_ProcessesViewPresets = value; }
        }

        [ConfigElement(ExtractedRevision = 4, Category = "TablePresetCollection")]
        [Obsolete("Use PresetsComponent instead")]
        public TablePresetsConfiguration FoldersViewPresets
        {
            get { return this.m_FoldersViewPresets; }
            set { this.m_FoldersViewPresets = value; }
        }

        [ConfigElement(ExtractedRevision = 4, Category = "TablePresetCollection")]
        [Obsolete("Use PresetsComponent instead")]
        public TablePresetsConfiguration DatastoresViewPresets
        {
            get { return this.m_DatastoresViewPresets; }
            set { this.m_DatastoresViewPresets = value; }
        }

        [ConfigElement(ExtractedRevision = 4, Category = "TablePresetCollection")]
        [Obsolete("Use PresetsComponent instead")]
        public TablePresetsConfiguration DSHAsViewPresets
        {
            get { return this.m_DSHAsViewPresets; }
            set { this.m_DSHAsViewPresets = value; }
        }

        [ConfigElement(ExtractedRevision = 4, Category = "TablePresetCollection")]
        [Obsolete("Use PresetsComponent instead")]
        public TablePresetsConfiguration VDisksViewPresets
        {
            get { return this.m_VDisksViewPresets; }
            set { this.m_VDisksViewPresets = value; }
        }

        [ConfigElement(ExtractedRevision = 4, Category = "TablePresetCollection")]
        [Obsolete("Use PresetsComponent instead")]
        public TablePresetsConfiguration LogicalDisksViewPresets
        {
            get { return this.m_LogicalDisksViewPresets; }
            set { this.m_LogicalDisksViewPresets = value; }
        }

        [ConfigElement(ExtractedRevision = 4, Category = "TablePresetCollection")]
        [Obsolete("Use PresetsComponent instead")]
        public TablePresetsConfiguration FsLogixDisksViewPresets
        {
            get { return this.m_FsLogixDisksViewPresets; }
            set { this.m_FsLogixDisksViewPresets = value; }
        }

        [ConfigElement(ExtractedRevision = 4, Category = "TablePresetCollection")]
        [Obsolete("Use PresetsComponent instead")]
        public TablePresetsConfiguration ApplicationsViewPresets
        {
            get { return this.m_ApplicationsViewPresets; }
            set { this.m_ApplicationsViewPresets = value; }
        }

        [ConfigElement(ExtractedRevision = 4, Category = "TablePresetCollection")]
        [Obsolete("Use PresetsComponent instead")]
        public TablePresetsConfiguration AccountsViewPresets
        {
            get { return this.m_AccountsViewPresets; }
            set { this.m_AccountsViewPresets = value; }
        }

        [ConfigElement(ExtractedRevision = 4, Category = "TablePresetCollection")]
        [Obsolete("Use PresetsComponent instead")]
        public TablePresetsConfiguration NetScalersViewPresets
        {
            get { return this.m_NetScalersViewPresets; }
            set { this.m_NetScalersViewPresets = value; }
        }

        [ConfigElement(ExtractedRevision = 4, Category = "TablePresetCollection")]
        [Obsolete("Use PresetsComponent instead")]
        public TablePresetsConfiguration LoadBalancersViewPresets
        {
            get { return this.m_LoadBalancersViewPresets; }
            set { this.m_LoadBalancersViewPresets = value; }
        }

        [ConfigElement(ExtractedRevision = 4, Category = "TablePresetCollection")]
        [Obsolete("Use PresetsComponent instead")]
        public TablePresetsConfiguration LBServiceGroupsViewPresets
        {
            get { return this.m_LBServiceGroupsViewPresets; }
            set { this.m_LBServiceGroupsViewPresets = value; }
        }

        [ConfigElement(ExtractedRevision = 4, Category = "TablePresetCollection")]
        [Obsolete("Use PresetsComponent instead")]
        public TablePresetsConfiguration LBServicesViewPresets
        {
            get { return this.m_LBServicesViewPresets; }
            set { this.m_LBServicesViewPresets = value; }
        }

        [ConfigElement(ExtractedRevision = 4, Category = "TablePresetCollection")]
        [Obsolete("Use PresetsComponent instead")]
        public TablePresetsConfiguration HDXSessionsViewPresets
        {
            get { return this.m_HDXSessionsViewPresets; }
            set { this.m_HDXSessionsViewPresets = value; }
        }

        [ConfigElement(ExtractedRevision = 4, Category = "TablePresetCollection")]
        [Obsolete("Use PresetsComponent instead")]
        public TablePresetsConfiguration GatewaysViewPresets
        {
            get { return this.m_GatewaysViewPresets; }
            set { this.m_GatewaysViewPresets = value; }
        }
        
        [ConfigElement(ExtractedRevision = 4, Category = "TablePresetCollection")]
        [Obsolete("Use PresetsComponent instead")]
        public TablePresetsConfiguration STAsViewPresets
        {
            get { return this.m_STAsViewPresets; }
            set { this.m_STAsViewPresets = value; }
        }
        
        [ConfigElement(ExtractedRevision = 4, Category = "TablePresetCollection")]
        [Obsolete("Use PresetsComponent instead")]
        public TablePresetsConfiguration NICsViewPresets
        {
            get { return this.m_NICsViewPresets; }
            set { this.m_NICsViewPresets = value; }
        }

        [ConfigElement(ExtractedRevision = 4, Category = "TablePresetCollection")]
        [Obsolete("Use PresetsComponent instead")]
        public TablePresetsConfiguration CitrixLicensePresets
        {
            get { return this.m_CitrixLicensePresets; }
            set { this.m_CitrixLicensePresets = value; }
        }

        [ConfigElement(ExtractedRevision = 4, Category = "TablePresetCollection")]
        [Obsolete("Use PresetsComponent instead")]
        public TablePresetsConfiguration AvdApplicationGroups
        {
            get { return this.m_AvdApplicationGroups; }
            set { this.m_AvdApplicationGroups = value; }
        }

        [ConfigElement(ExtractedRevision = 4, Category = "TablePresetCollection")]
        [Obsolete("Use PresetsComponent instead")]
        public TablePresetsConfiguration AvdHostPools
        {
            get { return this.m_AvdHostPools; }
            set { this.m_AvdHostPools = value; }
        }

        [ConfigElement(ExtractedRevision = 4, Category = "TablePresetCollection")]
        [Obsolete("Use PresetsComponent instead")]
        public TablePresetsConfiguration AvdWorkspaces
        {
            get { return this.m_AvdWorkspaces; }
            set { this.m_AvdWorkspaces = value; }
        }

        [ConfigElement(ExtractedRevision = 4, Category = "TablePresetCollection")]
        [Obsolete("Use PresetsComponent instead")]
        public TablePresetsConfiguration AvdMachines
        {
            get { return this.m_AvdMachines; }
            set { this.m_AvdMachines = value; }
        }

        [ConfigElement(ExtractedRevision = 4, Category = "TablePresetCollection")]
        [Obsolete("Use PresetsComponent instead")]
        public TablePresetsConfiguration AvdSessions
        {
            get { return this.m_AvdSessions; }
            set { this.m_AvdSessions = value; }
        }

        [ConfigElement(ExtractedRevision = 4, Category = "TablePresetCollection")]
        [Obsolete("Use PresetsComponent instead")]
        public TablePresetsConfiguration GPUs
        {
            get { return this.m_GPUs; }
            set { this.m_GPUs = value; }
        }

        /// <summary>
        /// Last of the TablePresetCollection properties; like the others, it returns null until
        /// assigned.
        /// </summary>
        [ConfigElement(ExtractedRevision = 4, Category = "TablePresetCollection")]
        [Obsolete("Use PresetsComponent instead")]
        public TablePresetsConfiguration vGPUs
        {
            get { return this.m_vGPUs; }
            set { this.m_vGPUs = value; }
        }

        /// <summary>
        /// Not marked Obsolete, unlike most of the sections that follow.
        /// </summary>
        [ConfigElement(Category = "BestPracticesSettings")]
        public BPSettings BestPracticesSettings
        {
            get { return this.m_BPSettings; }
            set { this.m_BPSettings = value; }
        }

        /// <summary>
        /// The category "HRUploader" is shorter than the type name, so the two cannot be matched by
        /// name.
        /// </summary>
        [ConfigElement(Category = "HRUploader")]
        [Obsolete("Use UploaderSettingsComponent instead")]
        public UploaderSettings UploaderSettings
        {
            get { return this.m_uploaderSettings; }
            set { this.m_uploaderSettings = value; }
        }

        /// <summary>
        /// The property name and its field keep the spelling BrancheNames, while the category uses
        /// SessionBranchName.
        /// </summary>
        [ConfigElement(ExtractedRevision = 2, Category = "SessionBranchName")]
        [Obsolete("Use BranchMappingComponent instead")]
        public SessionBranchNameConfig BrancheNames
        {
            get { return this.m_BrancheNames; }
            set { this.m_BrancheNames = value; }
        }

        /// <summary>
        /// Stores and returns the credentials object as given, with no copying or checks.
        /// </summary>
        [ConfigElement(Category = "SharedCredentials")]
        [Obsolete("Use `SharedCredentialsComponent` instead")]
        public SharedCredentialsConfig SharedCredentials
        {
            get { return this.m_SharedCredentials; }
            set { this.m_SharedCredentials = value; }
        }
        
        [ConfigElement(Category = "MonitorSharedConfig")]
        [Obsolete("Use `MonitorSharedConfigComponent` instead")]
        public MonitorSharedConfig MonitorSharedConfig
        {
            // Written in block form but behaves like the other pass-through getters.
            get
            {
                return this.m_MonitorSharedConfig;
            }
            set
            {
                this.m_MonitorSharedConfig = value;
            }
        }

        /// <summary>
        /// The AuditingSettings here is the aliased global type, and the section carries
        /// ExtractedRevision 2.
        /// </summary>
        [ConfigElement(ExtractedRevision = 2, Category = "CentralizedAuditingConfiguration")]
        [Obsolete("Use `AuditSettingsComponent` instead")]
        public AuditingSettings AuditLogConfiguration
        {
            get { return this.m_AuditLogConfiguration; }
            set { this.m_AuditLogConfiguration = value; }
        }

        [ConfigElement(Category = "EmailTemplateConfiguration")]
        [Obsolete("Use `TemplatesComponent` instead")]
        public EmailTemplateConfiguration EmailTemplates
        {
            get { return this.m_EmailTemplates; }
            set { this.m_EmailTemplates = value; }
        }

        /// <summary>
        /// Marked IsShouldAudit with no ExtractedRevision, and also Obsolete.
        /// </summary>
        [ConfigElement(IsShouldAudit = true, Category = "SolVEConfiguration")]
        [Obsolete("Use `SolveConfigurationComponent` instead")]
        public SolVEConfiguration SolVEConfiguration
        {
            get { return this.m_SolVEConfiguration; }
            set { this.m_SolVEConfiguration = value; }
        }

        /// <summary>
        /// Marked IsShouldAudit and not Obsolete, so compiled uses raise no warning.
        /// </summary>
        [ConfigElement(IsShouldAudit = true, Category = "COPBackupAndZipConfiguration")]
        public COPBackupAndZipConfiguration CopBackupAndZipConfiguration
        {
            // Reads the field without the this prefix used elsewhere; the behavior is the same.
            get { return m_COPBackupAndZipConfiguration; }
            set { this.m_COPBackupAndZipConfiguration = value; }
        }

        /// <summary>
        /// The only member tagged ConfigAttribute instead of ConfigElement, and the only
        /// non-section value. Being an int, it reads 0 until set.
        /// </summary>
        [ConfigAttribute]
        public int ConfigurationVersion
        {
            // Pass-through to m_ConfigurationVersion, which starts at 0 from its initializer.
            get { return this.m_ConfigurationVersion; }
            set { this.m_ConfigurationVersion = value; }
        }

        #endregion
    }
}
