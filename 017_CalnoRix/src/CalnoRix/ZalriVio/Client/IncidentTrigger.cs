/*
 * Wraps one incident trigger configuration and decides, record by record, whether that trigger
 * should fire. Assigning ConfigElement parses the filter XML into an LDAP filter and an optional
 * from-filter, rebuilds the per-column threshold map, picks up the typed settings and copies the
 * action list. Scope is built separately from the same config through the console engine.
 * ShouldBeInvoked checks the enabled state, the filter, the scope, the schedule and a minimum
 * record age in that order, and keeps two counters of inspections and hits. Static helpers build
 * display names and descriptions from a config without needing an instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

using log4net;

using Microsoft.Win32;

using CalnoRix.Collections;
using CalnoRix.General;
using CalnoRix.ZalriVio.Client.Incidents.ScheduledTriggers;
using CalnoRix.ZalriVio.Client.IcidentsTriggers;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Incidents.Contracts.Schema;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Expressions;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Holds its state in mutable fields. ConfigElement and SyncCustomizations replace the config,
    /// filters, settings and actions as a unit, while Scope only changes through
    /// FillScopeFromConfig.
    /// </summary>
    public class IncidentTrigger
    {
        private readonly static ILog sf_Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Needed by TriggerScope.CreateForTriggerApplying, so it must be assigned before
        /// FillScopeFromConfig runs.
        /// </summary>
        private readonly paConsoleEngine m_Engine;

        private StressRecordTriggerSettings m_StressRecordProperties;
        private IScheduleTriggerProperties m_ScheduleProperties;

        private SessionStateChangedSettings m_SessionStateChangedProperties;

        private ComputerDownSettings m_ComputerDownProperties;

        private IncidentTriggerConfig m_ConfigElement;

        /// <summary>
        /// Counts calls to ShouldBeInvoked(record) that end with the trigger firing.
        /// </summary>
        private readonly IncidentsCounter m_IncidentsInvoked;

        /// <summary>
        /// Counts every call to ShouldBeInvoked(record), including those that return false because
        /// the trigger is disabled.
        /// </summary>
        private readonly IncidentsCounter m_Inspections;

        private TriggerScope m_scope;

        private RecordLDAPFilter m_LDAPFilter;

        /// <summary>
        /// Built from AdvancedTriggerSettings.FromFilter. A config with no advanced settings leaves
        /// the previous value in place.
        /// </summary>
        private RecordLDAPFromFilter m_LDAPFromFilter;

        /// <summary>
        /// Maps a filter column name to the threshold text found after its operator. A column that
        /// appears more than once holds a fixed message instead of a threshold.
        /// </summary>
        private Dictionary<string, string> m_filterAttributesThresholds;

        private Dictionary<string, List<Regex>> m_AttributesRegex;
        /// <summary>
        /// Backs IgnoredForVirtualServers. When true, the trigger reports Enabled as false whatever
        /// the config says.
        /// </summary>
        private bool ignoredForVirtualServers;
        private List<TriggerAction> m_actions;

        public IncidentTrigger(IncidentTriggerConfig config, paConsoleEngine engine)
        {
            if (config == null)
            {
                throw new ArgumentNullException("config");
            }

            // The engine is assigned before the config because the scope built below depends on
            // it.
            m_Engine = engine ?? throw new ArgumentNullException("engine");

            // The setter also runs FillExtraInfoFromConfig, which builds the filters, settings and
            // actions. If that parsing fails there, the config's Enabled is set to 0.
            ConfigElement = config;
            FillScopeFromConfig(config);

            // Builds the filters a second time. An exception here is only logged, so the
            // constructor still completes with whatever filters the setter left.
            try
            {
                LDAPFilter = CreateRecordLDAPFilter(config.Filter);
                if (config.AdvancedTriggerSettings != null)
                {
                    LDAPFromFilter = CreateRecordLDAPFromFilter(config.AdvancedTriggerSettings.FromFilter);
                }
            }
            catch (Exception ex)
            {
                sf_Logger.ErrorFormat("Unexpected error occurred during creation of trigger: {0}", ex);
            }

            // The counters are created fresh per instance and never replaced, so
            // SyncCustomizations keeps the running counts.
            m_IncidentsInvoked = new IncidentsCounter();
            m_Inspections = new IncidentsCounter();
        }

        /// <summary>
        /// A trigger scoped to a folder: the folder record is kept so the trigger can be indexed
        /// by the folder's Guid. A null record leaves the trigger out of the folder index.
        /// </summary>
        public IncidentTrigger(IncidentTriggerConfig config, paTreeContainerEntityRecord record, paConsoleEngine engine)
            : this(config, engine)
        {
            Record = record;
        }

        /// <summary>
        /// The folder record given to the constructor; null when none was found.
        /// </summary>
        public paTreeContainerEntityRecord Record { get; private set; }

        /// <summary>
        /// Incremented by ShouldBeInvoked(record) only when the filter, scope, schedule and
        /// minimum-age checks all pass.
        /// </summary>
        public IncidentsCounter IncidentsInvoked
        {
            get { return m_IncidentsInvoked; }
        }

        public IncidentsCounter Inspections
        {
            get { return m_Inspections; }
        }

        /// <summary>
        /// True for every trigger that is not a scheduled one, read straight from the current
        /// config.
        /// </summary>
        public bool IsCloudDispatchSupported
        {
            get { return !m_ConfigElement.IsScheduledTrigger; }
        }

        /// <summary>
        /// An empty or null filter string gives a non-null filter built from an empty string. If
        /// FromXml yields null, the result is null, and ShouldBeInvoked then treats the filter as
        /// empty. Only a parsed descriptor rebuilds the threshold map, so an empty filter leaves
        /// the old thresholds untouched.
        /// </summary>
        private RecordLDAPFilter CreateRecordLDAPFilter(string filter)
        {
            RecordLDAPFilter result = null;
            if (!string.IsNullOrEmpty(filter))
            {
                var filterNodeDescriptor = FilterNodeDescriptor.FromXml(filter);
                if (filterNodeDescriptor != null)
                {
                    result = filterNodeDescriptor.CreateFilter();

                    // Thresholds are rebuilt from scratch so that columns from a previous filter
                    // do not survive a config change.
                    ResetAttributesThresholds();

                    SetAttributesThresholdsFromFilterNodes(filterNodeDescriptor.Childrens);
                }
            }
            else
                result = new RecordLDAPFilter(string.Empty);
            return result;
        }

        /// <summary>
        /// Clears a non-empty map in place, so holders of the same dictionary see it emptied. A
        /// null or already empty map is replaced by a new instance.
        /// </summary>
        private void ResetAttributesThresholds()
        {
            if (FilterAttributesThresholds != null && FilterAttributesThresholds.Count > 0)
            {
                FilterAttributesThresholds.Clear();
                return;
            }

            FilterAttributesThresholds = new Dictionary<string, string>();
        }

        /// <summary>
        /// Create from trigger filter.
        /// </summary>
        /// <param name="filter">The filter string.</param>
        private RecordLDAPFromFilter CreateRecordLDAPFromFilter(string filter)
        {
            RecordLDAPFromFilter result = null;
            if (!string.IsNullOrEmpty(filter))
            {
                var filterNodeDescriptor = FilterNodeDescriptor.FromXml(filter);
                if (filterNodeDescriptor != null)
                {
                    result = filterNodeDescriptor.CreateFromFilter();
                }
            }
            else
                result = new RecordLDAPFromFilter(string.Empty);
            return result;
        }

        /// <summary>
        /// Walks the descriptor tree depth first, recording each child's expressions before the
        /// node's own. A null or empty collection ends that branch.
        /// </summary>
        private void SetAttributesThresholdsFromFilterNodes(Collection<FilterNodeDescriptor> filterNodes)
        {
            if (filterNodes == null || filterNodes.Count == 0)
                return;

            foreach (var filterNode in filterNodes)
            {
                if (filterNode.Childrens != null && filterNode.Childrens.Count > 0)
                {
                    this.SetAttributesThresholdsFromFilterNodes(filterNode.Childrens);
                }

                if (!string.IsNullOrEmpty(filterNode.Expression))
                {

                    // GetLocation returns the operator's start index and, through operation, the
                    // operator text. If it reports index 3 and ">" for "cpu>80", the property is
                    // "cpu" and the threshold is "80".
                    var index = filterNode.GetLocation(filterNode.Expression, out var operation);

                    var property = filterNode.Expression.Substring(0, index);
                    var threshold = filterNode.Expression.Substring(index + operation.Length);

                    // Keys are compared with the dictionary's default ordinal comparer, so "CPU"
                    // and "cpu" are kept as two columns.
                    if (this.FilterAttributesThresholds.ContainsKey(property))
                    {
                        this.FilterAttributesThresholds[property] = "The column has more than one threshold.";
                    }
                    else
                    {
                        this.FilterAttributesThresholds[property] = threshold;

                    }
                }
            }
        }

        /// <summary>
        /// Returns null rather than throwing when the config cannot supply its filter properties.
        /// The error is logged with the trigger ID.
        /// </summary>
        public List<string> GetFilterProperties()
        {
            List<string> properties = null;
            try
            {
                properties = ConfigElement.GetFilterProperties();
            }
            catch (Exception ex)
            {
                sf_Logger.Error($"GetFilterProperties error for trigger {ConfigElement.TriggerID} -  {ex.ToString()}");
            }

            return properties;
        }

        /// <summary>
        /// Replaces the whole scope. Callers that change the config must call this as well, because
        /// the ConfigElement setter does not rebuild the scope.
        /// </summary>
        public void FillScopeFromConfig(IncidentTriggerConfig triggerConfig)
        {
            Scope = TriggerScope.CreateForTriggerApplying(triggerConfig, m_Engine);
        }

        public TriggerScope Scope
        {
            get { return m_scope; }
            private set { m_scope = value; }
        }

        public RecordLDAPFilter LDAPFilter
        {
            get { return m_LDAPFilter; }
            set { m_LDAPFilter = value; }
        }

        public RecordLDAPFromFilter LDAPFromFilter
        {
            get { return m_LDAPFromFilter; }
            set { m_LDAPFromFilter = value; }
        }

        public Dictionary<string, string> FilterAttributesThresholds
        {
            get { return m_filterAttributesThresholds; }
            set { m_filterAttributesThresholds = value; }
        }

        public Dictionary<string, List<Regex>> AttributesRegex
        {
            get { return m_AttributesRegex; }
            set { m_AttributesRegex = value; }
        }

        /// <summary>
        /// Counts as complex when the config carries either advanced settings or schedule settings.
        /// </summary>
        public bool IsComplexTrigger
        {
            get { return m_ConfigElement.AdvancedTriggerSettings != null || m_ConfigElement.TriggerScheduleSettings != null; }
        }

        public IncidentTriggerConfig ConfigElement
        {
            get { return m_ConfigElement; }

            set
            {
                m_ConfigElement = value;

                FillExtraInfoFromConfig(value);
            }
        }

        /// <summary>
        /// Each of these settings properties returns the value taken from the config, or creates
        /// and caches a default when the config supplied null. The first read after that allocation
        /// therefore never returns null.
        /// </summary>
        public StressRecordTriggerSettings StressRecordSettings =>
            m_StressRecordProperties ?? (m_StressRecordProperties = new StressRecordTriggerSettings());

        /// <summary>
        /// Built lazily through the factory only if FillExtraInfoFromConfig left it null.
        /// </summary>
        public IScheduleTriggerProperties TriggerScheduleSettings =>
            m_ScheduleProperties ?? (m_ScheduleProperties =
                ScheduleTriggerSettingsFactory.CreateScheduleProperties(m_ConfigElement));

        public SessionStateChangedSettings SessionStateChangedProperties =>
            m_SessionStateChangedProperties ?? (m_SessionStateChangedProperties =
                new SessionStateChangedSettings());

        public ComputerDownSettings ComputerDownProperties => m_ComputerDownProperties ?? (m_ComputerDownProperties = new ComputerDownSettings());

        public string TriggerName
        {
            get { return ConfigElement.TriggerName; }
        }

        public string TriggerID
        {
            get { return ConfigElement.TriggerID; }
        }

        public eIncidentType TriggerType
        {
            // A direct cast of the stored integer, so a value outside the enum passes through
            // unchecked.
            get { return (eIncidentType)ConfigElement.TriggerType; }
        }

        public string TableName
        {
            get { return ConfigElement.TableName; }
        }

        /// <summary>
        /// All three conditions must hold. An empty scope or the virtual-server flag disables the
        /// trigger even when the config's Enabled is positive.
        /// </summary>
        public bool Enabled
        {
            get { return ConfigElement.Enabled > 0 && !Scope.IsEmpty && !this.IgnoredForVirtualServers; }
        }

        public bool IgnoredForVirtualServers
        {
            get { return this.ignoredForVirtualServers; }
            set { this.ignoredForVirtualServers = value; }
        }

        public List<TriggerAction> TriggerActions
        {
            get { return this.m_actions; }
            private set { m_actions = value; }
        }

        public string Description
        {
            get { return ConfigElement.Description; }
        }

        public DateTime CreationTime
        {
            get
            {
                return ConfigElement.CreationTime;
            }
        }

        public DateTime LastModifiedTime
        {
            get
            {
                return ConfigElement.LastModifiedTime;
            }
        }

        /// <summary>
        /// A null config leaves every derived field unchanged. Settings and actions are copied even
        /// when filter parsing fails, and that failure disables the trigger by writing 0 to Enabled
        /// on the config object itself.
        /// </summary>
        private void FillExtraInfoFromConfig(IncidentTriggerConfig value)
        {
            if (value == null)
                return;
            try
            {
                LDAPFilter = this.CreateRecordLDAPFilter(value.Filter);
                if (value.AdvancedTriggerSettings != null)
                {
                    LDAPFromFilter = this.CreateRecordLDAPFromFilter(value.AdvancedTriggerSettings.FromFilter);
                }
            }
            catch
            {
                m_ConfigElement.Enabled = 0;
            }

            m_StressRecordProperties = value.TriggerStressRecordSettings;
            m_ScheduleProperties = ScheduleTriggerSettingsFactory.CreateScheduleProperties(value);
            m_SessionStateChangedProperties = value.SessionStateChangedProperties;
            m_ComputerDownProperties = value.ComputerDownProperties;
           // The action list is a new list of the dictionary's values. A null Actions dictionary
           // gives an empty list, so GetActionsInfo can iterate without a null check.
           this.m_actions = (m_ConfigElement.Actions == null) ? new List<TriggerAction>() : m_ConfigElement.Actions.Values.ToList();
        }

        /// <summary>
        /// Builds the name of the trigger from properties.
        /// </summary>
        /// <param name="configElement">The configuration element to build name from.</param>
        /// <param name="isAdvanced">if set to <c>true</c> [is advanced].</param>
        /// <returns>Ready-to-show trigger name.</returns>
        public static string BuildTriggerNameFromProperties(IncidentTriggerConfig configElement, bool isService, bool isAdvanced = false)
        {
            var sb = new StringBuilder();

            var typeString = GetIncidentTypeString(configElement, isAdvanced, out var isScheduledTrigger, isService);

            // Advanced and scheduled names get " Trigger" appended. Plain names instead carry the
            // filter phrase added below.
            sb.Append(isAdvanced || isScheduledTrigger ? typeString + " Trigger" : typeString);

            if (!isAdvanced && !isScheduledTrigger)
            {
                sb.Append(ConvertFilterToString(configElement.Filter));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Scheduled triggers take their type from the schedule's record type rather than from
        /// TriggerType. The out flag tells callers which path was used.
        /// </summary>
        public static string GetIncidentTypeString(IncidentTriggerConfig configElement, bool isAdvanced, out bool isScheduledTrigger, bool isService)
        {
            isScheduledTrigger = TryConvertScheduledTriggerRecordType(configElement, out eIncidentType triggerType);
            return ConvertTypeToString(isScheduledTrigger ? triggerType : (eIncidentType)configElement.TriggerType, isAdvanced, isScheduledTrigger, isService);
        }

        /// <summary>
        /// Returns IsScheduledTrigger unchanged. When that is false, triggerType stays at the
        /// enum's default value and should not be used.
        /// </summary>
        public static bool TryConvertScheduledTriggerRecordType(IncidentTriggerConfig configElement, out eIncidentType triggerType)
        {
            triggerType = default(eIncidentType);
            if (configElement.IsScheduledTrigger)
            {
                var recordType = (eEntityType)configElement.TriggerScheduleSettings.TriggerRecordType;
                triggerType = AlertsFactory.RecordToIncidentStressType(recordType);
            }

            return configElement.IsScheduledTrigger;
        }

        /// <summary>
        /// Builds the description from properties.
        /// </summary>
        /// <param name="configElement">The configuration element to build description from.</param>
        /// <param name="isAdvanced">if set to <c>true</c> [is advanced].</param>
        /// <returns>Ready-to-show trigger description.</returns>
        public static string BuildDescriptionFromProperties(IncidentTriggerConfig configElement, paConsoleEngine engine, bool isService, bool isAdvanced = false)
        {
            var description = GetIncidentTypeString(configElement, isAdvanced, out var isScheduledTrigger, isService);
            var filter = configElement.Filter;
            var actions = configElement.Actions?.Values.Select(c => c.FriendlyName);
            return BuildDescription(description, filter, actions);
        }

        /// <summary>
        /// Lets callers that already know the type and mode build the same sentence without a
        /// config object.
        /// </summary>
        public static string BuildDescription(eIncidentType triggerType, string filter, IEnumerable<string> actionFriendlyNames, bool isAdvanced, bool isScheduledTrigger
            , bool isService)
        {
            return BuildDescription(ConvertTypeToString(triggerType, isAdvanced, isScheduledTrigger, isService), filter, actionFriendlyNames);
        }

        /// <summary>
        /// Produces text such as "When a Process Stress trigger occurs on a specific scope matching
        /// a custom filter" followed by each action name after a space. Trailing commas and spaces
        /// are trimmed from the end.
        /// </summary>
        private static string BuildDescription(string recordTypeStr, string filter, IEnumerable<string> actionFriendlyNames)
        {
            var sb = new StringBuilder("When a ");
            _ = sb.Append(recordTypeStr);
            _ = sb.Append(" trigger occurs on a specific scope");
            _ = sb.Append(ConvertFilterToString(filter));

            if (actionFriendlyNames == null)
                return sb.ToString().TrimEnd(',', ' ');

            foreach (var friendlyName in actionFriendlyNames)
                _ = sb.AppendFormat(" {0}", friendlyName);

            return sb.ToString().TrimEnd(',', ' ');
        }

        /// <summary>
        /// Unlisted enum values return an empty string immediately, without a mode suffix.
        /// </summary>
        public static string ConvertTypeToString(eIncidentType value, bool isAdvanced, bool isScheduledTrigger, bool isService)
        {
            string result;
            switch (value)
            {
                case eIncidentType.FolderStress:
                    result = "Folder";
                    break;
                case eIncidentType.ComputerStress:
                    result = isService ? "Service" : "Machine";
                    break;
                case eIncidentType.SessionStress:
                    result = "Session";
                    break;
                case eIncidentType.ProcessStress:
                    result = "Process";
                    break;
                case eIncidentType.AccountStress:
                    result = "Account";
                    break;
                case eIncidentType.ExecutableStress:
                    result = "Application";
                    break;
                case eIncidentType.EventEntryRecieved:
                    result = "Windows Event";
                    break;
                case eIncidentType.ProcessStarted:
                    result = "Process Started";
                    break;
                case eIncidentType.ProcessExited:
                    result = "Process Ended";
                    break;
                case eIncidentType.UserLoggedOn:
                    result = "User Logged On";
                    break;
                case eIncidentType.UserLoggedOff:
                    result = "User Logged Off";
                    break;
                case eIncidentType.SessionStateChanged:
                    result = "Session State Changed";
                    break;
                case eIncidentType.ComputerDown:
                    result = "Machine Down";
                    break;
                case eIncidentType.ScheduledSnapshot:
                    result = "Scheduled Snapshot";
                    break;
                case eIncidentType.HostStress:
                    result = "Host";
                    break;
                case eIncidentType.DatastoreStress:
                    result = "Datastore";
                    break;
                case eIncidentType.DSHAStress:
                    result = "Datastores on Host";
                    break;
                case eIncidentType.VDiskStress:
                    result = "Virtual Disks";
                    break;
                case eIncidentType.LogicalDiskStress:
                    result = "Logical Disk";
                    break;
                case eIncidentType.FsLogixDiskStress:
                    result = "FSLogix Disk";
                    break;
                case eIncidentType.NetScalerStress:
                    result = "NetScaler";
                    break;
                case eIncidentType.LoadBalancerStress:
                    result = "Load Balancer";
                    break;
                case eIncidentType.LBServiceGroupStress:
                    result = "LB Service Group";
                    break;
                case eIncidentType.LBServiceStress:
                    result = "LB Service";
                    break;
                case eIncidentType.GatewayStress:
                    result = "Gateway";
                    break;
                case eIncidentType.NICStress:
                    result = "NICs";
                    break;
                case eIncidentType.NetScalerSTAStress:
                    result = "STAs";
                    break;
                case eIncidentType.CitrixLicensingStress:
                    result = "Citrix Licensing";
                    break;
                case eIncidentType.CitrixConnectionFailureLogStress:
                    result = "Citrix Connection Failures";
                    break;
                case eIncidentType.AvdHostPoolStress:
                    result = "AVD Host Pools";
                    break;
                case eIncidentType.AvdWorkspaceStress:
                    result = "AVD Workspaces";
                    break;
                case eIncidentType.AvdApplicationGroupStress:
                    result = "AVD Application Groups";
                    break;
                case eIncidentType.RegistrationFailureEvent:
                    result = "CVAD Registration Failure Events";
                    break;
                case eIncidentType.RegistrationFailureIncident:
                    result = "CVAD Registration Failure Incidents";
                    break;
                case eIncidentType.Uag:
                    result = "UAG";
                    break;
                case eIncidentType.GpuStress:
                    result = "GPU";
                    break;
                case eIncidentType.VGpuStress:
                    result = "vGPU";
                    break;
                default:
                    return string.Empty;
            }

            // Any type whose enum name contains "Stress", plus the three listed types, gets a mode
            // suffix. Advanced takes precedence over scheduled, and the default is " Stress". For
            // example, AvdHostPoolStress in scheduled mode gives "AVD Host Pools Scheduled".
            if (value.ToString().Contains("Stress") || value == eIncidentType.RegistrationFailureEvent ||
                value == eIncidentType.RegistrationFailureIncident || value == eIncidentType.Uag)
            {
                if (isAdvanced)
                {
                    result += " Advanced";
                }
                else if (isScheduledTrigger)
                {
                    result += " Scheduled";
                }
                else
                {
                    result += " Stress";
                }
            }

            return result;
        }

        /// <summary>
        /// The leading space lets the phrase be appended directly after the type text.
        /// </summary>
        private static string ConvertFilterToString(string filter)
        {
            if (!string.IsNullOrEmpty(filter))
            {
                return " matching a custom filter";
            }
            return string.Empty;
        }

        /// <summary>
        /// Overlays the valid changed fields of customItem onto a clone of commonTrigger. Assigning
        /// the result rebuilds filters, settings and actions through the setter, and the scope is
        /// then rebuilt from the same object.
        /// </summary>
        public void SyncCustomizations(IncidentTriggerConfig commonTrigger, IncidentTriggerConfig customItem)
        {
            IncidentTriggerConfig newItem = commonTrigger.Clone();

            newItem.FillValidChangedField(customItem);

            ConfigElement = newItem;
            FillScopeFromConfig(ConfigElement);
        }

        /// <summary>
        /// The key combines this trigger's ID and type with the record's global ID, so the same
        /// record under two triggers yields different keys.
        /// </summary>
        public string GetIncidentKeyByRecordGlobalId(string recordGlobalId)
        {
            var key = new ContinuedIncidentsObservationKeyDescriptor(TriggerID, recordGlobalId, TriggerType);
            return key.Key;
        }

        public bool ShouldBeInvoked(paRecord record)
        {
            // Counted before the enabled check, so inspections include calls on disabled triggers.
            m_Inspections.Increment(1);


            // At first, checking if the Trigger is enabled
            if (!Enabled)
            {
                return false;
            }

            var filterApplies = false;
            var applicabilityInfo = "";
            // Only a null filter counts as empty. A filter built from an empty string is non-null
            // and still goes through Satisfies.
            var filterIsEmpty = LDAPFilter == null;
            // The filter result is assigned inside the condition so it can be logged. When the
            // filter is null, filterApplies stays false even though the record passes.
            if (filterIsEmpty || (filterApplies = LDAPFilter.Satisfies(record)))
            {
                var inScope = IsInScope(record);
                var inSchedule = IsInSchedule(DateTime.Now);
                // All three checks run without short-circuiting, so each result is available for
                // the log line even when an earlier one fails.
                var isMinLifetimeForTrigger = ValidateMinLifetimeForTriggersIfNeeded(record);

                var shouldBeInvoked = inScope && inSchedule && isMinLifetimeForTrigger;

                if (shouldBeInvoked)
                    IncidentsInvoked.Increment(1); // Record passes the filter, incident should be invoked.
                else
                {
                    // Only filled when the filter passed but another check failed. A record
                    // rejected by the filter is logged without details.
                    applicabilityInfo =
                        $"Filter is empty = {filterIsEmpty}, Filter applies = {filterApplies}, Is in scope = {inScope}, Is in schedule = {inSchedule}, LDAPFilter = {LDAPFilter?.LDAPString} isMinLifetimeForTrigger = {isMinLifetimeForTrigger}";
                }

                sf_Logger.Debug($"[{TriggerID}][{TriggerName}][{record.ID}] ShouldBeInvoked - success = {shouldBeInvoked} {applicabilityInfo}");

                return shouldBeInvoked;
            }

            sf_Logger.Debug($"[{TriggerID}][{TriggerName}][{record.ID}] ShouldBeInvoked - success = false {applicabilityInfo}");

            return false;
        }

        /// <summary>
        /// Reads the registry on every call. A missing key or value, a value of 0, or any exception
        /// such as non-numeric data counts as satisfied. With 300 configured, a record created 240
        /// seconds before UtcNow fails, because 240 is not more than 300.
        /// </summary>
        private bool ValidateMinLifetimeForTriggersIfNeeded(paRecord p_Record)
        {
            try
            {
                const string AccessKey = @"SOFTWARE\CalnoRix\ZalriVio", ValueName = "MinLifetimeForTriggersInSeconds";
                using (var key = Registry.LocalMachine.OpenSubKey(AccessKey))
                {
                    if (key != null)
                    {
                        var value = key.GetValue(ValueName, 0);
                        if (value != null)
                        {
                            var minLifetimeForTriggersInSeconds = Convert.ToInt32(value.ToString());
                            if (minLifetimeForTriggersInSeconds == 0)
                            {
                                // There is no predefined threshold -> consider as satisfied
                                return true;
                            }
                            else
                            {
                                var minLifetimeForTriggers = TimeSpan.FromSeconds(minLifetimeForTriggersInSeconds);
                                // The age is measured against DateTime.UtcNow, so
                                // dWhenRecordCreated must be in UTC for the comparison to hold.
                                return (DateTime.UtcNow - p_Record.dWhenRecordCreated) > minLifetimeForTriggers;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                sf_Logger.Error("Failed to ValidateMinLifetimeForTriggersIfNeeded.", ex);
                return true;
            }

            return true;
        }

        /// <summary>
        /// When isSatisfies is false, this returns false without calling the single-argument
        /// overload, so neither counter changes.
        /// </summary>
        public bool ShouldBeInvoked(paRecord record, bool isSatisfies)
        {
            return isSatisfies ? ShouldBeInvoked(record) : false;
        }

        /// <summary>
        /// Builds a property collection that prefers the supplied old values and falls back to the
        /// record's current values. It then evaluates the from-filter against that collection, and
        /// a null from-filter counts as passing.
        /// </summary>
        public bool CheckFromFilter(Dictionary<string, object> oldPropertiesValues, paRecord record)
        {
            RecordPropertyCollection recordPropertyCollection = null;
            if (oldPropertiesValues == null)
                recordPropertyCollection = createRecordPropertyCollection(null, record);
            else
                recordPropertyCollection = createRecordPropertyCollection(oldPropertiesValues, record);

            if (LDAPFromFilter == null || LDAPFromFilter.Satisfies(recordPropertyCollection))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Iterates the from-filter's atomic nodes, so LDAPFromFilter must be set before calling.
        /// Nodes whose value is missing or null in both sources are skipped rather than added as
        /// null.
        /// </summary>
        private RecordPropertyCollection createRecordPropertyCollection(Dictionary<string, object> oldPropertiesValues, paRecord record)
        {
            var result = new RecordPropertyCollection();

            foreach (var atomicNode in LDAPFromFilter.oAtomicNodes)
            {
                object value = null;
                string keyNameFromOldPropertiesValues;

                if (oldPropertiesValues != null)
                    keyNameFromOldPropertiesValues = oldPropertiesValues.Keys.FirstOrDefault(c => c.ToLower().Equals(atomicNode.Key));
                else
                    keyNameFromOldPropertiesValues = string.Empty;

                if (string.IsNullOrEmpty(keyNameFromOldPropertiesValues))
                {
                    keyNameFromOldPropertiesValues = record.Properties.Keys.FirstOrDefault(c => c.ToLower().Equals(atomicNode.Key));
                    if (string.IsNullOrEmpty(keyNameFromOldPropertiesValues) || !record.Properties.TryGetValue(keyNameFromOldPropertiesValues, out var property) || property == null)
                    {
                        sf_Logger.Debug($"createRecordPropertyCollection - record does not contain property {atomicNode.Key} or value is null");
                        continue;
                    }

                    value = property.Value;
                }
                else
                {
                    if (!oldPropertiesValues.TryGetValue(keyNameFromOldPropertiesValues, out var value1) || value1 == null)
                    {
                        sf_Logger.Debug($"createRecordPropertyCollection - oldPropertiesValues collection couldn't get property {atomicNode.Key} or value is null");
                        continue;
                    }

                    value = value1;
                }

                // Metadata always comes from the record under the matched key. A key found only in
                // oldPropertiesValues must therefore also exist in record.Properties with
                // identical casing.
                var newProperty = new RecordProperty(record.Properties[keyNameFromOldPropertiesValues].MetaData)
                {
                    Value = value
                };
                result.Add(keyNameFromOldPropertiesValues, newProperty);
            }

            return result;
        }

        /// <summary>
        /// Determines whether the specified record is in trigger's scope.
        /// </summary>
        public bool IsInScope(paRecord record)
        {
            var isInScope = Scope.IsInScope(record);
            sf_Logger.Debug($"[{TriggerID}][{TriggerName}][{record.ID}] IsInScope - in scope = {isInScope}");
            return isInScope;
        }

        /// <summary>
        /// Falls back to true when no schedule with the config's IncidentScheduleID is registered,
        /// so an unknown or unset schedule never blocks a trigger.
        /// </summary>
        public bool IsInSchedule(DateTime time)
        {
            if (AlertsFactory.Current.TryGetSchedule(ConfigElement.IncidentScheduleID, out var currSchedule))
            {
                var inSchedule = currSchedule.InSchedule(time);
                sf_Logger.DebugFormat("Check Incident IsInSchedule for {0} IncidentScheduleID {1} time {2} - in schedule {3}", ConfigElement.sName
                    , ConfigElement.IncidentScheduleID, time, inSchedule);
                return inSchedule;
            }
            else
            {
                sf_Logger.DebugFormat("Check Incident IsInSchedule for {0} IncidentScheduleID {1} time {2} - in schedule Default true", ConfigElement.sName
                                    , ConfigElement.IncidentScheduleID, time);
                return true;
            }

        }

        /// <summary>
        /// Converts each action into its task type and serialized properties. Any exception is
        /// swallowed, and the actions converted before the failure are returned.
        /// </summary>
        public List<IncidentTaskActionInfo> GetActionsInfo()
        {
            var taskActions = new List<IncidentTaskActionInfo>();
            try
            {
                foreach (var item in TriggerActions)
                {
                    var taskActionInfo = new IncidentTaskActionInfo((eIncidentTaskType)item.TriggerActionType, item.ConvertPropertiesToSerializedDictionary());
                    taskActions.Add(taskActionInfo);
                }
            }
            catch (Exception)
            {
            }

            return taskActions;
        }
    }
}
