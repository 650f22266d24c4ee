/*
 * Declares only compile-time string constants, grouped by nested static classes into one group per
 * configuration area; most groups pair an entity name with activity names and display labels for
 * that entity's fields. Nothing here holds state or runs code, so the only contract is the exact
 * text of each value. Because these are public const fields, C# copies each value into every
 * assembly that reads it at compile time, so changing a string takes effect elsewhere only after
 * those assemblies are rebuilt. Many values repeat across groups as separate literals, so editing
 * one never updates its twins.
 */
using System;
using System.Runtime.InteropServices;

namespace CalnoRix.ZalriVio.CoreComponents.Auditing
{
    /// <summary>
    /// Static holder that cannot be instantiated; members are reached by qualified names such as
    /// CoreAuditingConstants.Computer.AddMachine, and nesting can go two levels deep, as in
    /// CoreAuditingConstants.AgentSettings.ChromiumDataCollectionSettings.EntityName.
    /// </summary>
    public static class CoreAuditingConstants
    {
        /// <summary>
        /// Holds the same text as Computer.EntityName and Computer.ObjectType, but as a separate
        /// literal; all three must be changed together to stay equal.
        /// </summary>
        public const string MachineObjectType = "Machine";
        /// <summary>
        /// BeforePrefix and AfterPrefix carry no trailing space or separator, so any text joined to
        /// them must supply its own.
        /// </summary>
        public const string BeforePrefix = "Before";
        public const string AfterPrefix = "After";

        /// <summary>
        /// Exposes a bare verb prefix instead of a full activity string; joining "Edit", a space
        /// and EntityName would give "Edit Active Application Title Settings", but no such constant
        /// is built here.
        /// </summary>
        public static class AgentActiveAppSettings
        {
            public const string EntityName = "Active Application Title Settings";
            public const string UpdateActivityPrefix = "Edit";
            /// <summary>
            /// The label text differs from the member name; only the value is visible to readers of
            /// the constant, so renaming the member alone changes no displayed text.
            /// </summary>
            public const string EnableMonitoring = "Show Active Application Title";
            public const string TitleRules = "Rules";
        }

        /// <summary>
        /// Same shape as AgentActiveAppSettings: entity name, bare "Edit" prefix, one on/off label
        /// and a rules label. Rules here and TitleRules there both hold "Rules", so that value
        /// alone cannot tell which group it came from.
        /// </summary>
        public static class AgentAppLoadTimeSettings
        {
            public const string EntityName = "App Load Time Settings";
            public const string UpdateActivityPrefix = "Edit";
            public const string EnableMeasurement = "Enable application load time measurement by ZalriVio Agent";
            public const string Rules = "Rules";
        }

        /// <summary>
        /// Groups the entity name, the "Edit" prefix and three labels for browser URL monitoring.
        /// </summary>
        public static class AgentBrowserUrlsSettings
        {
            public const string EntityName = "Browser URLs Settings";
            public const string UpdateActivityPrefix = "Edit";
            public const string EnableMonitoring = "Monitor Urls for browser processes";
            /// <summary>
            /// The "X" is plain text, not a composite-format placeholder such as {0}, so
            /// string.Format would leave it unchanged; no number is substituted into this label by
            /// the constant itself.
            /// </summary>
            public const string Threshold = "Url needs to remain unchanged for a minimum of X seconds";
            public const string UrlRules = "Url Rules";
        }

        /// <summary>
        /// Unlike groups that expose a bare prefix, this one gives full add and edit activity
        /// names, and its edit activity starts with "Update" rather than "Edit".
        /// </summary>
        public static class AgentEventLog
        {
            public const string EntityName = "Agent Event Log Settings";
            public const string AddActivity = "Add Event Log Settings";
            public const string EditActivity = "Update Event Log Settings";
            public const string SendWarningEvents = "Send Warning Events";
            public const string SendErrorEvents = "Send Error Events";
            public const string SendAuditFailureEvents = "Send Audit Failure Events";
            public const string CustomEventLogs = "Custom Event Logs";
        }

        /// <summary>
        /// Holds a fixed ObjectGuid, one full edit activity and labels for agent deployment and
        /// communication options, plus a nested group for browser-tab data collection.
        /// </summary>
        public static class AgentSettings
        {
            public const string EntityName = "Agent Settings";
            public const string EditAgentSettingsActivity = "Edit Agent Settings";
            /// <summary>
            /// Kept as a string in upper-case hex; Guid.Parse accepts it, but Guid.ToString()
            /// renders lower-case, so an ordinal string comparison against that output fails while
            /// comparing parsed Guid values succeeds.
            /// </summary>
            public const string ObjectGuid = "1C5E8A30-6443-474D-B7CA-5DEE23ED20DB";
            public const string DefaultPort = "Agents will listen on this TCP port";
            public const string CheckPing = "Check if machine answers a ping before deploying agent";
            public const string CheckPreRequisites = "Check if machine has all necessary components installed before deploying agent";
            public const string IsTemporaryMode = "Agents will be uninstalled automatically when not used";
            /// <summary>
            /// IsAutoDeploy and IsAutoDeployFromMonitor differ only in the parenthesised scope
            /// text, so code matching on these labels must compare the full string, not a prefix.
            /// </summary>
            public const string IsAutoDeploy = "Deploy agents automatically (from console only)";
            public const string IsAutoDeployFromMonitor = "Deploy agents automatically (from monitor only)";
            public const string ForceEncryption = "Use only encrypted communication";
            public const string ExtractLocal = "Extract Local";
            public const string EnableAgentManager = "Enable ZalriVio Real Time Agent Manager";
            public const string EnableOutboundCommunication = "Enable agent outbound communication";
            public const string EnableOutboundLastChangeSqn = "Enable outbound last change SQN";

            /// <summary>
            /// Nested inside AgentSettings, so references need the full path
            /// AgentSettings.ChromiumDataCollectionSettings; its EntityName is independent of the
            /// parent's "Agent Settings".
            /// </summary>
            public static class ChromiumDataCollectionSettings
            {
                public const string EntityName = "Chromium Data Collection Settings";
                public const string EnableBrowserTabsCollection = "Enable Browser Tabs Collection";
                public const string ListenerPortNumber = "Listener Port Number";
                public const string ListenerUrl = "Listener Url";
                /// <summary>
                /// The label names its unit, seconds; no numeric value is held here.
                /// </summary>
                public const string TabDataCollectionPeriodInSeconds = "Tab Data Collection Period In Seconds";
                public const string ChromeExtensionId = "Chrome Extension Id";
                public const string EdgeExtensionId = "Edge Extension Id";
            }

        }

        /// <summary>
        /// Member names carry prefixes that the label values omit, so GrayLogIsAuditEnabled and
        /// SysLogIsAuditEnabled are told apart only by their different label texts, "Is Auditing
        /// Enabled" and "Is Send To Syslog Server".
        /// </summary>
        public static class AuditSettings
        {
            public const string EntityName = "Auditing Settings";
            public const string EditAuditSettingsActivity = "Edit Auditing Settings";
            /// <summary>
            /// Upper-case hex string like the AgentSettings ObjectGuid; parse before comparing with
            /// a Guid.
            /// </summary>
            public const string ObjectGuid = "3F284C0B-3ACC-4629-A413-B32BDE07385C";
            public const string GrayLogIsAuditEnabled = "Is Auditing Enabled";
            public const string GrayLogIsEnforcedMode = "Is Enforced Mode";
            public const string SysLogIsAuditEnabled = "Is Send To Syslog Server";
            public const string SysLogHost = "Syslog Hostname";
            public const string SysLogPort = "Syslog Host Port";
            public const string SysLogProtocol = "Syslog Selected Protocol";
            public const string MaxAsyncCollectionSize = "Maximum async-collection size";
        }

        /// <summary>
        /// Offers both the bare "Edit" prefix and full add, edit and remove activity names, plus
        /// labels for a branch's fields.
        /// </summary>
        public static class BranchMapping
        {
            public const string EntityName = "Branch Mapping";
            /// <summary>
            /// Lower-case hex, unlike the upper-case ObjectGuid values in AgentSettings,
            /// AuditSettings and SolveConfiguration; Guid parsing ignores case but string equality
            /// does not, so compare parsed values.
            /// </summary>
            public const string ObjectGuid = "b5e44a11-05ed-4d7f-8365-320b5b0a17fd";
            public const string EditActivityPrefix = "Edit";
            /// <summary>
            /// Equals EditActivityPrefix, a space and EntityName ("Edit" + " " + "Branch Mapping"
            /// gives "Edit Branch Mapping"), yet it is typed out, so changing EntityName leaves
            /// this value unchanged.
            /// </summary>
            public const string EditActivity = "Edit Branch Mapping";
            public const string AddActivity = "Add Branch Mapping";
            public const string RemoveActivity = "Remove Branch Mapping";
            /// <summary>
            /// Same text as Sba.ArgumentDefaultValue; the two are separate literals.
            /// </summary>
            public const string DefaultValue = "Default Value";
            public const string BranchName = "Branch Name";
            public const string IpRange = "IP Range/s";
            public const string Index = "Index";
        }

        /// <summary>
        /// EntityName "Site" matches the Site field labels in Computer, Folder and MonitorClient,
        /// so that text alone does not show whether an entity or a field is meant.
        /// </summary>
        public static class ClusterSite
        {
            public const string EntityName = "Site";
            public const string IsGlobal = "Is Global";
        }

        /// <summary>
        /// Three field labels under one entity name, with no activity names or prefix.
        /// </summary>
        public static class ColumnsLimitConfiguration
        {
            public const string EntityName = "Columns Upper Limit";
            public const string TableName = "Table Name";
            public const string ColumnName = "Column Name";
            public const string Limit = "Limit";
        }

        /// <summary>
        /// Provides both full activity names and the bare "Edit" prefix; EntityName and ObjectType
        /// hold the same text "Machine" as the top-level MachineObjectType.
        /// </summary>
        public static class Computer
        {
            public const string EntityName = "Machine";
            public const string AddMachine = "Add Machine";
            public const string EditMachine = "Edit Machine";
            public const string RemoveMachine = "Remove Machine";
            public const string EditActivityPrefix = "Edit";
            public const string ObjectType = "Machine";
            public const string Id = "Id";
            public const string Name = "Name";
            /// <summary>
            /// The label is shorter than the member name; only "DNS" appears in the value.
            /// </summary>
            public const string DomainDnsName = "DNS";
            public const string ExcludedFromMonitor = "Excluded From Monitor";
            public const string Port = "Port";
            public const string FolderPath = "Folder Path";
            public const string Site = "Site";
            public const string OutboundReadySqn = "Outbound Ready SQN";
        }

        /// <summary>
        /// Its EntityName differs from Computer's "Machine", and it declares no activity names,
        /// only hardware and operating system field labels.
        /// </summary>
        public static class ComputerAttributes
        {
            public const string EntityName = "Computer Attributes";
            public const string OSCaption = "OS";
            public const string SystemType = "System Type";
            public const string CpuCount = "CPU Count";
            public const string TotalRAM = "Total RAM";
            public const string DomainRole = "Domain Role";
            public const string OSServicePack = "OS Service Pack";
            public const string Manufacturer = "Manufacturer";
            public const string Model = "Model";
            public const string PhysicalAddresses = "Physical Addresses";
            public const string HighestSessionCount = "Highest Session Count";
            public const string IsHyperVHost = "IsHyperV Host";
            public const string HyperVClusterName = "HyperV Cluster Name";
            public const string HyperVConnectionId = "HyperV Connection Id";
            public const string CpuModel = "CPU Model";
            public const string CpuSpeed = "CPU Speed";
            public const string CpuCores = "CPU Cores";
            public const string CpuSockets = "CPU Sockets";
        }

        /// <summary>
        /// Labels name the unit of each setting (files, days, minutes, percent, seconds); no
        /// numeric value is held here.
        /// </summary>
        public static class CopBackupAndZipConfiguration
        {
            public const string EntityName = "COP Backup And Zip Configuration";
            public const string MinFilesBeforeClean = "Min Files Before Clean";
            public const string MinDaysBeforeClean = "Min Days Before Clean";
            public const string MinMinutesBeforeClean = "Min Minutes Before Clean";
            public const string MinDaysBeforeOldZipFilesDelete = "Min Days Before Old Zip Files Delete";
            public const string DiskSpacePercentLowThreshold = "Disk Space Percent Low Threshold";
            public const string BackupAndZipJobIntervalSeconds = "Backup And Zip Job Interval Seconds";
        }

        /// <summary>
        /// Has no EntityName of its own; each of its two nested groups supplies one. Several
        /// values, such as "ConfigurationType", "DrillDownRuleID" and "VirtualExpertRuleSource",
        /// have no spaces, unlike the spaced labels beside them, so matching must use the exact
        /// text.
        /// </summary>
        public static class DrilldownConfigurationRuleSettings
        {
            public const string TableDisplayName = "Table";
            public const string ConfigurationType = "ConfigurationType";
            public const string Rules = "Rules";
            public const string Rule = "Rule";
            public const string RuleSource = "Rule Source";
            public const string Order = "Order";
            public const string IgnoreByVirtualExpert = "Ignore by Virtual Expert";
            public const string DrillDownRuleID = "DrillDownRuleID";
            public const string Enabled = "Enabled";
            public const string VirtualExpertRuleSource = "VirtualExpertRuleSource";
            public const string ColumnOrPreset = "ColumnOrPreset";
            /// <summary>
            /// Same text as MonitorConfigExportSchedule.EntityType; the two are separate literals.
            /// </summary>
            public const string View = "View";
            public const string VirtualExpertRuleTarget = "VirtualExpertRuleTarget";
            public const string SortType = "Sort type";
            public const string SortBy = "Sort By";
            public const string Filter = "Filter";
            public const string ScriptAction = "Script Action";

            /// <summary>
            /// Nested group holding only an entity name; reached as
            /// DrilldownConfigurationRuleSettings.ContextualNavigationRules.EntityName.
            /// </summary>
            public static class ContextualNavigationRules
            {
                public const string EntityName = "Contextual Navigation Rules";
            }

            /// <summary>
            /// Second nested group with only an entity name; its "Script Action Rules" differs from
            /// Sba.EntityName "Script Action".
            /// </summary>
            public static class ScriptActionRules
            {
                public const string EntityName = "Script Action Rules";
            }
        }

        /// <summary>
        /// Mixes full activity names with the "Edit" prefix and labels for hypervisor, cloud, sync
        /// and mapping options; the four Azure collecting-rule labels share the leading text "Azure
        /// Collecting Rules - " before their specific part.
        /// </summary>
        public static class Folder
        {
            public const string EntityName = "Folder";
            public const string AddFolder = "Add Folder";
            public const string RemoveFolder = "Remove Folder";
            public const string EditFolder = "Edit Folder";
            public const string EditActivityPrefix = "Edit";
            public const string FolderSyncSettings = "Folder Sync Settings";
            public const string InheritDefaultPresets = "Inherit Default Presets";
            public const string FolderPath = "Folder Path";
            public const string Name = "Name";
            public const string ExcludeFromMonitor = "Exclude From Monitor";
            /// <summary>
            /// Same text as ClusterSite.EntityName and Computer.Site.
            /// </summary>
            public const string Site = "Site";
            public const string HypervisorUrl = "Hypervisor URL";
            public const string HypervisorType = "Hypervisor Type";
            public const string ExcludedVDisks = "Excluded vDisks";
            public const string DataCollector = "Data Collector";
            public const string Type = "Type";
            public const string Priority = "Priority";
            public const string AzureConnectionType = "Azure Connection Type";
            public const string AwsConnectionType = "AWS Connection Type";
            /// <summary>
            /// FolderSyncExclusions, FolderSyncEnabled, FolderSyncInterval and
            /// FolderSyncIncludeExistingComputers all begin with "Folder Sync ", matching
            /// FolderSync.EntityName only by identical literal text.
            /// </summary>
            public const string FolderSyncExclusions = "Folder Sync Exclusions";
            public const string FolderSyncEnabled = "Folder Sync Enabled";
            public const string FolderSyncInterval = "Folder Sync Interval";
            public const string FolderSyncIncludeExistingComputers = "Folder Sync Include Existing Computers";
            public const string DnsMappings = "DNS Mappings";
            public const string SiteMappings = "Site Mappings";
            public const string FolderMappings = "Folder Mappings";
            public const string AzureCollectingRulesRegions = "Azure Collecting Rules - Regions";
            public const string AzureCollectingRulesExcludedResourceGroups = "Azure Collecting Rules - Excluded Resource Groups";
            public const string AzureCollectingRulesIncludedResourceGroups = "Azure Collecting Rules - Included Resource Groups";
            public const string AzureCollectingRulesWildcardFilter = "Azure Collecting Rules - Wildcard Filter";
        }

        /// <summary>
        /// Before and after counts are separate labels here rather than being built from
        /// BeforePrefix and AfterPrefix; joining "Before" with "Machines" would give
        /// "BeforeMachines", not "Machines Before", since the word order and spacing differ.
        /// </summary>
        public static class FolderSync
        {
            public const string EntityName = "Folder Sync";
            /// <summary>
            /// The one activity in this group; it names a run, not an add, edit or remove.
            /// </summary>
            public const string RunActivity = "Run Folder Sync";
            public const string ExtensionName = "Extension Name";
            public const string MachinesBefore = "Machines Before";
            public const string MachinesAfter = "Machines After";
            public const string FoldersBefore = "Folders Before";
            public const string FoldersAfter = "Folders After";
            public const string FoldersAdded = "Folders Added";
            public const string FoldersRemoved = "Folders Removed";
            public const string MachinesAdded = "Machines Added";
            public const string MachinesMoved = "Machines Moved";
            public const string MachinesUpdated = "Machines Updated";
            public const string MachinesRemoved = "Machines Removed";
        }

        /// <summary>
        /// EntityName "Schedule" is generic; Day here and IncidentTriggers.Day hold the same text
        /// "Day".
        /// </summary>
        public static class IncidentScheduleConfig
        {
            public const string EntityName = "Schedule";
            public const string Id = "Id";
            public const string Name = "Name";
            public const string DaySchedule = "Day Schedule";
            public const string Hour = "Hour";
            public const string Day = "Day";
        }

        /// <summary>
        /// Largest set of field labels, covering trigger identity, conditions, schedule, folder
        /// scope and actions, with a bare "Edit" prefix and no full activity names.
        /// </summary>
        public static class IncidentTriggers
        {
            public const string EntityName = "Trigger";
            public const string EditActivityPrefix = "Edit";
            public const string TriggerId = "Trigger Id";
            public const string TriggerName = "Trigger Name";
            public const string TableName = "Table Name";
            public const string TriggerType = "Trigger Type";
            public const string Duration = "Duration";
            public const string OperatingTimesName = "OperatingTimes Name";
            public const string Source = "Source";
            public const string FilterTo = "Filter To";
            public const string Enabled = "Enabled";
            public const string ComputerDownProperties = "Computer Down Properties";
            public const string Reason = "Reason";
            /// <summary>
            /// Written with a lower-case "d", unlike Duration and most labels; exact matching must
            /// respect that.
            /// </summary>
            public const string MinimumDuration = "Minimum duration";
            public const string SessionStateChangedProperties = "Session State Changed Properties";
            public const string FromState = "From State";
            public const string ToState = "To State";
            public const string TriggerStressRecordSettings = "Trigger Stress Record Settings";
            public const string TriggerStressLevel = "Trigger Stress Level";
            public const string TriggerRecordType = "Trigger Record Type";
            public const string AdvancedTriggerSettings = "Advanced Trigger Settings";
            public const string FilterFrom = "Filter From";
            /// <summary>
            /// The label text does not follow the member name; only "Include Items w/o Initial
            /// State" is the value.
            /// </summary>
            public const string IncludeComputers = "Include Items w/o Initial State";
            public const string TimeUnits = "Time Units";
            public const string TriggerScheduleSettings = "Trigger Schedule Settings";
            public const string ScheduleType = "Schedule Type";
            public const string StartTime = "Start Time";
            public const string EndTime = "End Time";
            /// <summary>
            /// Interval and ActionInterval both hold "Interval", so they cannot both be case labels
            /// in one switch on a string (the compiler rejects duplicate case values), and the text
            /// alone cannot show whether a schedule or an action interval is meant.
            /// </summary>
            public const string Interval = "Interval";
            public const string WeeklyDays = "Weekly Days";
            public const string MonthlyBy = "Monthly By";
            public const string MonthlyDays = "Monthly Days";
            public const string Weeks = "Weeks";
            public const string Months = "Months";
            public const string Day = "Day";
            public const string TriggerScopeIncludedFolders = "Trigger Scope - Included Folders";
            public const string TriggerScopeExcludedFolders = "Trigger Scope - Excluded Folders";
            public const string Folder = "Folder";
            public const string ParentForVolatileFolder = "Parent for Volatile Folder";
            public const string RelativePathForVolatileFolder = "Relative Path for Volatile Folder";
            public const string Actions = "Actions";
            public const string ActionType = "Action Type";
            public const string ResendBehavior = "Resend Behavior";
            public const string TemplateName = "Template Name";
            public const string ActionInterval = "Interval";
            public const string MaxRepetitions = "Max Repetitions";
            public const string ActionProperties = "Action Properties";
            /// <summary>
            /// ActionValue and ActionName hold the generic "Value" and "Name", the latter shared
            /// with many groups' Name labels.
            /// </summary>
            public const string ActionValue = "Value";
            public const string ActionName = "Name";
        }

        /// <summary>
        /// Has add and remove activity names but none for editing.
        /// </summary>
        public static class MonitorClient
        {
            public const string EntityName = "Monitor Client";
            public const string AddActivity = "Add Monitor";
            public const string RemoveActivity = "Remove Monitor";
            public const string Name = "Name";
            public const string PublicDNSName = "Public DNS Name";
            public const string ListenOnPort = "Listen on port";
            public const string IsMspMode = "Is Msp Mode";
            public const string ClusterTemplate = "Cluster Template";
            public const string Site = "Site";
            public const string ManuallyConfiguredCapacity = "Manually Configured Capacity";
            public const string ClusterNodeCapacity = "Cluster Node Capacity";
            /// <summary>
            /// Written without a space, unlike the other labels in this group.
            /// </summary>
            public const string LogLevel = "LogLevel";
        }

        /// <summary>
        /// EntityName "Monitor Domain Identity" does not follow the class name; add and remove
        /// activities are built from the same words, and IsPrimary has no space.
        /// </summary>
        public static class MonitorConfigAdConnection
        {
            public const string EntityName = "Monitor Domain Identity";
            public const string AddActivity = "Add Monitor Domain Identity";
            public const string RemoveActivity = "Remove Monitor Domain Identity";
            public const string Domain = "Domain";
            public const string Credentials = "Credentials";
            public const string IsPrimary = "IsPrimary";
        }

        /// <summary>
        /// IsMspMode repeats MonitorClient.IsMspMode with the same text, as a separate literal.
        /// </summary>
        public static class MonitorConfigAdvancedSettings
        {
            public const string EntityName = "Monitor Advanced Settings";
            public const string AddActivity = "Add Monitor Advanced Settings";
            public const string EditActivity = "Update Monitor Advanced Settings";
            /// <summary>
            /// The label text does not follow the member name.
            /// </summary>
            public const string IsActiveMode = "Regulate Information Updates";
            public const string IsMspMode = "Is Msp Mode";
            public const string IsMsaMode = "Is Msa Mode";
            public const string IsIndependentSiteMode = "Is Independent Site Mode";
            /// <summary>
            /// Ends with a colon that UpdatesLinuxIntervalInSec lacks; code matching these labels
            /// must use the exact text, colon included.
            /// </summary>
            public const string UpdatesIntervalInSec = "Initiate Agent Based Data Collection Cycle Every, sec:";
            public const string UpdatesConcurrency = "Maximum Concurrent Transactions";
            public const string ProcessDisabled = "Disable views that depend on process-level information";
            public const string SuggestPOD = "Suggest to disable processes view";
            public const string SuggestPODLimit = "Maximum monitored processes view";
            public const string UpdatesLinuxIntervalInSec = "Initiate Agentless Data Collection Cycle via SSH Every, sec";
            public const string IsMonitorMgmtAllowed = "Is Monitor Management Allowed Mode";
        }

        /// <summary>
        /// Full add and remove activity names but no edit activity; EntityType holds "View", not a
        /// label.
        /// </summary>
        public static class MonitorConfigExportSchedule
        {
            public const string EntityName = "Monitor Export Schedule";
            public const string AddActivity = "Add Monitor Export Schedule";
            public const string RemoveActivity = "Remove Monitor Export Schedule";
            public const string EntityType = "View";
            public const string Days = "Days";
            public const string StartTime = "Start Time";
            public const string EndTime = "End Time";
            public const string Interval = "Interval";
            public const string IntervalType = "Interval type";
            public const string IsDeleteOlderThan = "Is Delete Older Than";
            /// <summary>
            /// Pairs with IsDeleteOlderThan; the label describes the age setting while
            /// IsDeleteOlderThan labels its on/off flag.
            /// </summary>
            public const string OldExportsPeriod = "Delete files older than";
            public const string IncludeAssociations = "Include the association columns";
            public const string PeriodType = "Period Type";
        }

        /// <summary>
        /// Exposes add, remove and update activities, the last starting with "Update" rather than
        /// "Edit".
        /// </summary>
        public static class MonitorConfigProxySettings
        {
            public const string EntityName = "Monitor Proxy Settings";
            public const string AddActivity = "Add Monitor Proxy Settings";
            public const string RemoveActivity = "Remove Monitor Proxy Settings";
            public const string EditActivity = "Update Monitor Proxy Settings";
            public const string Name = "Monitor Proxy Settings Name";
            public const string Type = "Proxy type";
            public const string Port = "Port";
            public const string AuthenticationMethod = "Authentication Method";
            public const string Credentials = "Credentials";
        }

        /// <summary>
        /// Same three-activity layout as MonitorConfigProxySettings; Port and Credentials repeat
        /// the same texts used there.
        /// </summary>
        public static class MonitorConfigSmtpSettings
        {
            public const string EntityName = "Monitor SMTP Settings";
            public const string AddActivity = "Add Monitor SMTP Settings";
            public const string RemoveActivity = "Remove Monitor SMTP Settings";
            public const string EditActivity = "Update Monitor SMTP Settings";
            /// <summary>
            /// The "/IP" is part of the label text.
            /// </summary>
            public const string ServerName = "Server Name/IP";
            public const string SenderAddress = "Sender Address";
            public const string Port = "Port";
            public const string UseSsl = "Use Ssl/Tls";
            public const string Credentials = "Credentials";
            public const string SendAnonymous = "Send Anonymous";
        }

        /// <summary>
        /// Activity names omit the word "Monitor" that EntityName contains, so they are not derived
        /// from it.
        /// </summary>
        public static class MonitorExportScheduleCredentials
        {
            public const string EntityName = "Monitor Export Schedule Credentials";
            public const string AddActivity = "Add Export Schedule Credentials";
            public const string RemoveActivity = "Remove Export Schedule Credentials";
            public const string EditActivity = "Update Export Schedule Credentials";
            public const string Credentials = "Credentials";
            public const string ReportsDirectory = "Reports Directory";
        }

        /// <summary>
        /// Entity name, the "Edit" prefix and three labels; AzureCollectingRulesMode shares its
        /// opening words with the Folder group's Azure collecting-rule labels.
        /// </summary>
        public static class OrganizationSettings
        {
            public const string EntityName = "Organization Settings";
            public const string EditActivityPrefix = "Edit";
            public const string Owner = "Organization Owner";
            public const string RolesManager = "Roles Manager";
            public const string AzureCollectingRulesMode = "Azure Collecting Rules Mode";
        }

        /// <summary>
        /// EntityName reads "Preset Settings" although the class is named Preset; PresetName and
        /// PresetSettingsName are separate labels with different text.
        /// </summary>
        public static class Preset
        {
            public const string EntityName = "Preset Settings";
            public const string UpdateActivityPrefix = "Edit";
            public const string PresetName = "Preset Name";
            public const string PresetSettingsName = "Preset Settings Name";
            public const string ViewName = "View Name";
            public const string IsCustomPreset = "Is Custom Preset";
            public const string Columns = "Columns";
        }

        /// <summary>
        /// Most labels are single unspaced words such as "DiskIOPS" and
        /// "ConsistencyDurationInSeconds", unlike the spaced labels of other groups, so matching
        /// must use the exact form.
        /// </summary>
        public static class ProcessReductionSettings
        {
            public const string EntityName = "Process Reduction";
            public const string UpdateActivityPrefix = "Edit";
            public const string TitleEnable = "Enable";
            public const string TitleRam = "Ram";
            public const string TitleCpu = "Cpu";
            public const string TitleDiskIOPS = "DiskIOPS";
            public const string TitleConsistencyDurationInSeconds = "ConsistencyDurationInSeconds";
            public const string TitleInclusions = "Inclusion";
            public const string TitleExclusions = "Exclusions";
        }

        /// <summary>
        /// Holds both full add, edit and remove names and bare "Edit" and "Add" prefixes; the
        /// prefixes carry no trailing space.
        /// </summary>
        public static class Sba
        {
            public const string EntityName = "Script Action";
            public const string AddSba = "Add Script Action";
            public const string EditSba = "Edit Script Action";
            public const string RemoveSba = "Remove Script Action";
            public const string EditPrefix = "Edit";
            public const string AddPrefix = "Add";
            public const string SbaName = "Script Action Name";
            /// <summary>
            /// The label text does not follow the member name; the value is "Link Version".
            /// </summary>
            public const string SbaVersion = "Link Version";
            public const string ContentType = "Content Type";
            public const string SBADescriptor = "SBA Descriptor";
            /// <summary>
            /// Name and ArgumentName both hold "Name", so they cannot both be case labels in one
            /// switch on a string, and the value alone cannot show whether the action or an
            /// argument is named.
            /// </summary>
            public const string Name = "Name";
            public const string Description = "Description";
            public const string ContentVersion = "ContentVersion";
            public const string DateCreated = "Date Created";
            public const string UpdateDate = "Script Update Date";
            public const string ExecutionDescriptor = "Execution Descriptor";
            public const string AllowedEntitiesEx = "Allowed Entities Ex";
            public const string AssignTo = "Assign To";
            public const string EntityType = "Entity Type";
            public const string ScriptData = "Script Data";
            public const string IsCompressed = "Is Compressed";
            public const string SecurityContext = "Security Context";
            public const string Timeout = "Timeout";
            public const string ScriptType = "Script Type";
            public const string TimeoutPolicy = "Timeout Policy";
            public const string ConcurrencyMode = "Concurrency Mode";
            public const string ExecutionContext = "Execution Context";
            public const string InstructionsExecution = "Instructions Execution On Computer";
            public const string SupressOutputDialog = "Suppress Output Dialog";
            public const string UseSdk = "Use Sdk";
            public const string DefaultSharedCredentials = "Default Shared Credentials";
            /// <summary>
            /// Arguments labels the collection; the Argument-prefixed members after it label each
            /// argument's fields.
            /// </summary>
            public const string Arguments = "Arguments";
            public const string ArgumentType = "Argument Type";
            public const string ArgumentName = "Name";
            /// <summary>
            /// Same text as BranchMapping.DefaultValue, as a separate literal.
            /// </summary>
            public const string ArgumentDefaultValue = "Default Value";
            public const string ArgumentNumber = "Argument Number";
            public const string ArgumentEmptyBehavior = "Empty Behavior";
            public const string ArgumentValidationString = "Validation String";
            public const string ArgumentValidationError = "Validation Error";
            public const string ArgumentMaskTypedCharacters = "Mask Typed Characters";
            public const string ArgumentRecordType = "Record Type";
        }

        /// <summary>
        /// Gives full activity names, the "Edit" prefix, a restore-default suffix and labels whose
        /// member names end in Key.
        /// </summary>
        public static class SecurityPolicy
        {
            public const string EntityName = "Security Policy";
            /// <summary>
            /// Starts with a hyphen and no leading space; RestoreDefaultActivity supplies that
            /// space itself.
            /// </summary>
            public const string RemoveRestoreDefaultsSuffix = "- Restore Default";
            public const string EditActivityPrefix = "Edit";
            public const string RemoveActivity = "Remove Security Policy";
            public const string EditActivity = "Edit Security Policy";
            public const string AddActivity = "Add Security Policy";
            /// <summary>
            /// Constant expression folded at compile time: "Remove Security Policy " + "- Restore
            /// Default" yields "Remove Security Policy - Restore Default", and editing
            /// RemoveRestoreDefaultsSuffix changes it automatically, unlike the typed-out activity
            /// names elsewhere.
            /// </summary>
            public const string RestoreDefaultActivity = "Remove Security Policy " + RemoveRestoreDefaultsSuffix;
            public const string PermissionNameKey = "Permission Name";
            public const string FolderPathKey = "Folder Path";
            public const string SecurityPolicyRolesKey = "Security Policy Roles";
            public const string PermissionNameScriptActions = "Script Actions";
            public const string ScriptActionName = "Script Action Name";
            public const string StateKey = "State";
            public const string RoleKey = "Role";
        }

        /// <summary>
        /// Same activity layout as SecurityPolicy without a restore-default variant; role members
        /// are labelled by RoleMembersKey and MemberNameKey.
        /// </summary>
        public static class SecurityRole
        {
            public const string EntityName = "Security Policy Role";
            public const string EditActivityPrefix = "Edit";
            public const string RemoveActivity = "Remove Security Policy Role";
            public const string EditActivity = "Edit Security Policy Role";
            public const string AddActivity = "Add Security Policy Role";
            public const string RoleId = "Role Id";
            public const string NameKey = "Name";
            public const string RoleMembersKey = "Role Members";
            public const string MemberNameKey = "Member Name";
        }

        /// <summary>
        /// Only an entity name, the "Edit" prefix and one rules label, which repeats "Rules" from
        /// other groups.
        /// </summary>
        public static class ServicesConfigurationSettings
        {
            public const string EntityName = "Services Configuration";
            public const string UpdateActivityPrefix = "Edit";
            public const string TitleRules = "Rules";
        }

        /// <summary>
        /// Several labels are yes/no flags ("Is Cloud", "Is SSH", "Is Shared"); IsPasswordChanged
        /// is worded as a sentence and reports only that a change happened, while no label here
        /// names the password itself.
        /// </summary>
        public static class SharedCredentials
        {
            public const string EntityName = "Shared Credentials";
            public const string EditActivityPrefix = "Edit";
            public const string AddActivity = "Add Shared Credentials";
            public const string EditActivity = "Edit Shared Credentials";
            public const string RemoveActivity = "Remove Shared Credentials";
            public const string UserName = "User Name";
            public const string Domain = "Domain";
            public const string FriendlyName = "Friendly Name";
            public const string IsAssociatedWithDeletedSite = "Is Associated With Deleted Site";
            public const string IsCloud = "Is Cloud";
            public const string IsSsh = "Is SSH";
            public const string IsShared = "Is Shared";
            public const string CopiedFrom = "Copied From";
            public const string IsPasswordChanged = "The Password Was Changed";
            public const string CloudCredentialsType = "Cloud Credentials Type";
        }

        /// <summary>
        /// Holds an upper-case ObjectGuid string, one full edit activity and two option labels.
        /// </summary>
        public static class SolveConfiguration
        {
            public const string EntityName = "Solve Configuration";
            public const string ObjectGuid = "444E9DF0-6ADF-43B0-9AD6-1662BD8C59D5";
            public const string EditSolveConfigurationActivity = "Edit Solve Configuration";
            public const string DisableSolve = "Disable Solve";
            public const string IgnoreSslCertificateErrors = "Ignore SSL Certificate Errors";
        }

        /// <summary>
        /// Declares no EntityName, unlike most groups; its activity names carry the text "Stress
        /// Settings" directly.
        /// </summary>
        public static class Stress
        {
            public const string AddStressSettings = "Add Stress Settings";
            public const string EditStressSettings = "Edit Stress Settings";
            public const string RemoveStressSettings = "Remove Stress Settings";
            public const string FolderName = "Folder Name";
            public const string FolderPath = "Folder Path";
            public const string TableName = "Table Name";
            public const string StressSettings = "Stress Settings";
            public const string CountersStressSettings = "Counters Stress Settings";
            public const string CounterName = "Counter Name";
            public const string FilterName = "Filter Name";
            public const string SeverityBy = "Severity By";
            public const string MidValue = "Mid Value";
            public const string Threshold = "Threshold";
            public const string DurationInSeconds = "Duration In Seconds";
            /// <summary>
            /// Same text as IncidentTriggers.TimeUnits, as a separate literal.
            /// </summary>
            public const string TimeUnits = "Time Units";
            public const string LoadValue = "Load Value";
            public const string Enabled = "Enabled";
            public const string HighValue = "High Value";
            public const string ErrStressLevel = "Err Stress Level";
            public const string NAStressLevel = "NA Stress Level";
        }

        /// <summary>
        /// Holds only an entity name.
        /// </summary>
        public static class SystemInfo
        {
            public const string EntityName = "System Info";
        }

        /// <summary>
        /// Add, update and remove activities, the edit one starting with "Update"; the field labels
        /// cover identity, format and content.
        /// </summary>
        public static class Template
        {
            public const string EntityName = "Template";
            public const string AddActivity = "Add Template";
            public const string EditActivity = "Update Template";
            public const string RemoveActivity = "Remove Template";
            public const string Id = "Id";
            public const string Type = "Type";
            public const string FormatType = "Format Type";
            public const string Name = "Name";
            public const string Subject = "Subject";
            public const string Body = "Body";
            public const string IsDefault = "Is Default";
            public const string MinSupportedVersion = "Min Supported Version";
        }

        /// <summary>
        /// Names its prefix EditPrefix rather than EditActivityPrefix, though the value is the same
        /// "Edit".
        /// </summary>
        public static class UploaderSettings
        {
            public const string EntityName = "Uploader Settings";
            public const string EditPrefix = "Edit";
            /// <summary>
            /// The "&amp;" is literal text; output as XML or HTML must escape it like any other
            /// ampersand.
            /// </summary>
            public const string Enable = "Upload data for historical VDI & DaaS reports (old pipe)";
            public const string StreamingEnable = "Enable data upload for Streaming reports";
            public const string BandwithSettingsLimit = "Upload Bandwidth Limit";
            public const string BandwithSettingsIsLimited = "Is Upload Bandwidth Limited";
            /// <summary>
            /// The label text does not follow the member name; the value is "Upload Schedule".
            /// </summary>
            public const string ScheduleSettingsId = "Upload Schedule";
        }

        /// <summary>
        /// Declares no activity names or prefix, only the entity name and one label per option.
        /// </summary>
        public static class VirtualExpertConfiguration
        {
            public const string EntityName = "Virtual Expert Settings";
            public const string EnableVirtualExpert = "Enable Virtual Expert";
            public const string EnableContextualNavigation = "Enable contextual navigation";
            public const string EnableRecommendationsToRunActions = "Enable recommendations to run actions";
            public const string EnableRecommendationsForContextualNavigation = "Enable recommendations for contextual navigation";
            public const string DisplayProblemDescription = "Display problem description";
            public const string EnableTagBasedRecommendations = "Enable tag based recommendations";
            public const string EnablePostNavigationHighlights = "Enable Post Navigation Highlights";
            public const string DontDisplayHighlightsForUnstressedMetrics = "Dont display highlights for unstressed metrics";
            public const string DefaultBehaviorRunAction = "Default behavior for double-clicking a cell that has a recommendation to run an action";
        }
    }
}
