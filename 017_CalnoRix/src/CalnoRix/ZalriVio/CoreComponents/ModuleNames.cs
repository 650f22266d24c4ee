/*
 * Holds the string identifiers of configuration modules, ranging from organization and agent
 * settings to monitor, drilldown and virtual expert rule sets. Most are constants; the last three
 * are static properties that return fixed strings.
 */
namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// Static, so the names are reached only through the class and never through an instance.
    /// </summary>
    public static class ModuleNames
    {
        /// <summary>
        /// Const values are copied into each referencing assembly at compile time, so a changed
        /// string here takes effect elsewhere only after those assemblies are rebuilt.
        /// </summary>
        public const string OrganizationSettings = "organization-settings";
        public const string AgentSettings = "agent-settings";
        public const string AuditSettings = "audit-settings";
        public const string SecurityPolicies = "security-policies";
        public const string SecurityRoles = "security-roles";
        public const string Computers = "computers";
        public const string ComputerAttributes = "computer-attributes";
        public const string Sba = "sba";
        public const string Stress = "stress";
        public const string TreeItems = "tree-items";
        public const string BranchMapping = "branch-mapping";
        public const string MonitorClients = "monitor-clients";
        public const string SolveConfiguration = "solve-configuration";
        public const string SharedCredentials = "shared-credentials";
        public const string MonitorConfigAdConnections = "monitor-config-ad-connections";
        public const string MonitorConfigAdvancedSettings = "monitor-config-advanced-settings";
        public const string MonitorConfigExportScheduleConfig = "monitor-config-export-schedule-config";
        public const string MonitorConfigExportScheduleCredentials = "monitor-config-export-schedule-credentials";
        public const string MonitorConfigProxySettings = "monitor-config-proxy-settings";
        public const string MonitorConfigSmtpSettings = "monitor-config-smtp-settings";
        public const string SystemInfo = "system-info";
        public const string ClusterSites = "cluster-sites";
        public const string VirtualExpertConfiguration = "virtual-expert-configuration";
        /// <summary>
        /// The identifier ends in Component but the string does not. Code that matches on module
        /// names sees only the string.
        /// </summary>
        public const string ContextualNavigationRulesComponent = "contextual-navigation-rules";
        public const string ScriptActionRulesComponent = "script-action-rules";
        public const string DrilldownConfigurationRules = "drilldown-configuration-rules";
        public const string DrilldownCustomConfigurationRules = "drilldown-custom-configuration-rules";
        public const string DrilldownExpandConfigurationRules = "drilldown-expand-configuration-rules";
        /// <summary>
        /// Unlike the other rule entries, these two strings end with -component.
        /// </summary>
        public const string VirtualExpertActionsConfigurationRules = "virtual-expert-actions-configuration-rules-component";
        public const string VirtualExpertActionsCustomConfigurationRules = "virtual-expert-actions-custom-configuration-rules-component";
        public const string AgentEventLogSettings = "agent-event-log-settings";
        public const string IncidentTriggers = "incident-triggers";
        public const string IncidentScheduleConfigs = "incident-schedule-configs";
        public const string CopBackupAndZipConfiguration = "cop-backup-and-zip-configuration";
        public const string Presets = "presets";
        public const string ColumnsLimitConfiguration = "columns-limit-configuration";
        public const string UploaderSettings = "uploader-settings";
        public const string AgentAppLoadTimeSettings = "agent-app-load-time-settings";
        public const string AgentBrowserUrlsSettings = "agent-browser-urls-settings";
        public const string AgentActiveAppSettings = "agent-active-app-settings";

        /// <summary>
        /// These are properties, not constants. Each access returns the same literal, and callers
        /// read it at run time. They cannot appear where a compile-time constant is required, such
        /// as case labels, attribute arguments or optional parameter defaults.
        /// </summary>
        public static string Templates => "templates";
        public static string ProcessReduction => "process-reduction-configuration";
        public static string ServicesMonitoring => "services-monitoring-configuration";
    }
}
