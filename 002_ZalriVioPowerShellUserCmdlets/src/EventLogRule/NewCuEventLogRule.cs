using ZalriVio.PowerShell.Common.Contract.EventLog;
using ZalriVio.PowerShell.Common.Contract.EventLog.Data;
using ZalriVio.PowerShell.Common.Interfaces;
using System;
using System.Management.Automation;
using System.ServiceModel;

namespace ZalriVio.PowerShell.User.Cmdlets.EventLogRule
{
    /// <summary>
    /// Creates a new event log collection rule for an organization.
    /// </summary>
    [Cmdlet(VerbsCommon.New, "CUEventLogRule")]
    public class NewCuEventLogRule : SecuredZalriVioPSCmdlet
    {
        #region Parameters

        /// <summary>
        /// The organization ID (GUID) for which to create the event log rule.
        /// </summary>
        [Parameter(
            Mandatory = true,
            Position = 0,
            HelpMessage = "The organization ID (GUID) for which to create the event log rule.")]
        public Guid OrgId { get; set; }

        /// <summary>
        /// The name of the event log rule.
        /// </summary>
        [Parameter(
            Mandatory = true,
            Position = 1,
            HelpMessage = "The name of the event log rule.")]
        [ValidateNotNullOrEmpty]
        public string Name { get; set; }

        /// <summary>
        /// The Windows Event Log name to monitor (e.g., "Application", "System", "Security").
        /// </summary>
        [Parameter(
            Mandatory = true,
            Position = 2,
            HelpMessage = "The Windows Event Log name to monitor (e.g., 'Application', 'System', 'Security').")]
        [ValidateNotNullOrEmpty]
        public string LogName { get; set; }

        /// <summary>
        /// The event provider name to filter by.
        /// </summary>
        [Parameter(
            Mandatory = false,
            HelpMessage = "The event provider name to filter by.")]
        public string ProviderName { get; set; }

        /// <summary>
        /// Specific event IDs to include (0-65535).
        /// </summary>
        [Parameter(
            Mandatory = false,
            HelpMessage = "Specific event IDs to include (0-65535).")]
        public int[] EventIds { get; set; }

        /// <summary>
        /// Event ID ranges to include. Create with: New-Object -TypeName ZalriVio.PowerShell.Common.Contract.EventLog.Data.EventIdRange -Property @{ Start = 1000; End = 2000 }
        /// </summary>
        [Parameter(
            Mandatory = false,
            HelpMessage = "Event ID ranges to include. Create with: New-Object -TypeName ZalriVio.PowerShell.Common.Contract.EventLog.Data.EventIdRange -Property @{ Start = 1000; End = 2000 }")]
        public EventIdRange[] EventIdRanges { get; set; }

        /// <summary>
        /// Specific event IDs to exclude (0-65535).
        /// </summary>
        [Parameter(
            Mandatory = false,
            HelpMessage = "Specific event IDs to exclude (0-65535).")]
        public int[] ExcludeEventIds { get; set; }

        /// <summary>
        /// Event ID ranges to exclude.
        /// </summary>
        [Parameter(
            Mandatory = false,
            HelpMessage = "Event ID ranges to exclude.")]
        public EventIdRange[] ExcludeEventIdRanges { get; set; }

        /// <summary>
        /// Event log levels to collect: 1=Critical, 2=Error, 3=Warning, 4=Information, 5=Verbose.
        /// </summary>
        [Parameter(
            Mandatory = false,
            HelpMessage = "Event log levels to collect: 1=Critical, 2=Error, 3=Warning, 4=Information, 5=Verbose.")]
        public int[] Levels { get; set; }

        /// <summary>
        /// Whether the rule is enabled. Defaults to true.
        /// </summary>
        [Parameter(
            Mandatory = false,
            HelpMessage = "Whether the rule is enabled. Defaults to true.")]
        public bool Enabled { get; set; } = true;

        /// <summary>
        /// If specified, returns the created rule object.
        /// </summary>
        [Parameter(
            Mandatory = false,
            HelpMessage = "If specified, returns the created rule object.")]
        public SwitchParameter PassThru { get; set; }

        #endregion

        #region Cmdlet lifecycle

        /// <summary>
        /// No parameter here is pipeline-bound, so every value is fixed before any record.
        /// Validating once here stops the command before any service call.
        /// </summary>
        protected override void BeginProcessing()
        {
            base.BeginProcessing();
            ValidateParameters();
        }

        protected override void ProcessRecord()
        {
            var request = BuildRequest();

            InvokeServiceMethod(s =>
            {
                var response = s.AddEventLogRule(request);
                
                // Without -PassThru the service response is discarded and nothing is written.
                if (PassThru.IsPresent)
                {
                    WriteObject(response);
                }
            });
        }

        protected override void WriteSuccessMessage()
        {
            // No success message needed - PassThru parameter controls output
        }

        #endregion

        #region Validation

        /// <summary>
        /// Validates all parameters before processing.
        /// </summary>
        private void ValidateParameters()
        {
            // The order matters: each ID list and its ranges are checked on their own before the
            // overlap check between them. Include and exclude sets are validated independently.
            EventLogRuleValidationHelper.ValidateOrgId(OrgId, ThrowValidationError);

            EventLogRuleValidationHelper.ValidateEventIds(EventIds, nameof(EventIds), "-EventIds", ThrowValidationError);
            EventLogRuleValidationHelper.ValidateEventIdRanges(EventIdRanges, nameof(EventIdRanges), "-EventIdRanges", ThrowValidationError);
            EventLogRuleValidationHelper.ValidateEventIdOverlaps(EventIds, EventIdRanges, "include", ThrowValidationError);

            EventLogRuleValidationHelper.ValidateEventIds(ExcludeEventIds, nameof(ExcludeEventIds), "-ExcludeEventIds", ThrowValidationError);
            EventLogRuleValidationHelper.ValidateEventIdRanges(ExcludeEventIdRanges, nameof(ExcludeEventIdRanges), "-ExcludeEventIdRanges", ThrowValidationError);
            EventLogRuleValidationHelper.ValidateEventIdOverlaps(ExcludeEventIds, ExcludeEventIdRanges, "exclude", ThrowValidationError);

            // Levels are checked on their own before the check that combines them with the include
            // IDs and ranges. Exclude filters take no part in that combined check.
            EventLogRuleValidationHelper.ValidateLevels(Levels, ThrowValidationError);
            EventLogRuleValidationHelper.ValidateInformationLevelRequiresFilter(Levels, EventIds, EventIdRanges, ThrowValidationError);
        }

        /// <summary>
        /// Throws a terminating validation error.
        /// </summary>
        private void ThrowValidationError(string errorId, string message)
        {
            // Terminating: an invalid parameter ends the command.
            ThrowTerminatingError(EventLogRuleValidationHelper.CreateValidationErrorRecord(errorId, message));
        }

        /// <summary>
        /// Builds the service request from cmdlet parameters.
        /// </summary>
        private AddEventLogRuleRequest BuildRequest()
        {
            // Values are copied as given, so omitted filter arrays are sent as null, not empty.
            // Enabled is a bool with an initializer, so it is sent as true unless -Enabled $false
            // is passed.
            return new AddEventLogRuleRequest
            {
                OrgId = OrgId,
                Name = Name,
                LogName = LogName,
                ProviderName = ProviderName,
                EventIds = EventIds,
                EventIdRanges = EventIdRanges,
                ExcludeEventIds = ExcludeEventIds,
                ExcludeEventIdRanges = ExcludeEventIdRanges,
                Levels = Levels,
                Enabled = Enabled
            };
        }

        #endregion
    }
}
