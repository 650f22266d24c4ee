using ZalriVio.PowerShell.Common.Contract.EventLog;
using ZalriVio.PowerShell.Common.Contract.EventLog.Data;
using ZalriVio.PowerShell.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.ServiceModel;

namespace ZalriVio.PowerShell.User.Cmdlets.EventLogRule
{
    /// <summary>
    /// Updates an existing event log rule in ZalriVio.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The Set-CUEventLogRule cmdlet updates properties of an existing event log rule without
    /// modifying other fields. You can specify only the properties you want to change.
    /// </para>
    /// <para>
    /// Modifiable properties:
    /// - Name - The display name of the event log rule
    /// - LogName - The Windows Event Log to monitor (Application, System, Security, etc.)
    /// - ProviderName - Event provider name to filter by
    /// - EventIds / EventIdRanges - Specific event IDs or ranges to include
    /// - ExcludeEventIds / ExcludeEventIdRanges - Specific event IDs or ranges to exclude
    /// - Levels - Event levels to collect (Critical, Error, Warning, Information, Verbose)
    /// - Enabled - Whether the rule is active
    /// </para>
    /// </remarks>
    [Cmdlet(VerbsCommon.Set, "CUEventLogRule")]
    [OutputType(typeof(EventLogRuleOutput))]
    public class SetCuEventLogRule : SecuredZalriVioPSCmdlet
    {
        /// <summary>
        /// Gets or sets the Organization ID (GUID) for the event log rule to update.
        /// <para>
        /// This parameter uniquely identifies the ZalriVio account containing the event log rule.
        /// You can obtain this value from ZalriVio API responses or from account settings in the portal.
        /// </para>
        /// </summary>
        [Parameter(Mandatory = true, Position = 0, ValueFromPipelineByPropertyName = true,
            HelpMessage = "The Organization ID (GUID) for the event log rule to update.")]
        public Guid OrgId { get; set; }

        /// <summary>
        /// Gets or sets the unique identifier of the rule to update.
        /// </summary>
        [Parameter(Mandatory = true, Position = 1, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true,
            HelpMessage = "The unique identifier of the rule to update.")]
        [ValidateNotNullOrEmpty]
        public string RuleId { get; set; }

        /// <summary>
        /// Gets or sets the new name for the event log rule.
        /// </summary>
        [Parameter(Mandatory = false,
            HelpMessage = "The new name for the event log rule.")]
        [ValidateNotNullOrEmpty]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the new Windows Event Log name to monitor (e.g., 'Application', 'System', 'Security').
        /// </summary>
        [Parameter(Mandatory = false,
            HelpMessage = "The new Windows Event Log name to monitor (e.g., 'Application', 'System', 'Security').")]
        [ValidateNotNullOrEmpty]
        public string LogName { get; set; }

        /// <summary>
        /// Gets or sets the new event provider name to filter by.
        /// </summary>
        [Parameter(Mandatory = false,
            HelpMessage = "The new event provider name to filter by.")]
        public string ProviderName { get; set; }

        /// <summary>
        /// Gets or sets the new specific event IDs to include (0-65535).
        /// If specified, replaces the existing include list.
        /// </summary>
        [Parameter(Mandatory = false,
            HelpMessage = "New specific event IDs to include (0-65535). Replaces the existing include list.")]
        public int[] EventIds { get; set; }

        /// <summary>
        /// Gets or sets the new event ID ranges to include.
        /// If specified, replaces the existing include ranges.
        /// </summary>
        /// <example>
        /// <code>New-Object -TypeName ZalriVio.PowerShell.Common.Contract.EventLog.Data.EventIdRange -Property @{ Start = 1000; End = 2000 }</code>
        /// </example>
        [Parameter(Mandatory = false,
            HelpMessage = "New event ID ranges to include. Replaces the existing include ranges. " +
                          "Create with: New-Object -TypeName ZalriVio.PowerShell.Common.Contract.EventLog.Data.EventIdRange -Property @{ Start = 1000; End = 2000 }")]
        public EventIdRange[] EventIdRanges { get; set; }

        /// <summary>
        /// Gets or sets the new specific event IDs to exclude (0-65535).
        /// If specified, replaces the existing exclude list.
        /// </summary>
        [Parameter(Mandatory = false,
            HelpMessage = "New specific event IDs to exclude (0-65535). Replaces the existing exclude list.")]
        public int[] ExcludeEventIds { get; set; }

        /// <summary>
        /// Gets or sets the new event ID ranges to exclude.
        /// If specified, replaces the existing exclude ranges.
        /// </summary>
        [Parameter(Mandatory = false,
            HelpMessage = "New event ID ranges to exclude. Replaces the existing exclude ranges.")]
        public EventIdRange[] ExcludeEventIdRanges { get; set; }

        /// <summary>
        /// Gets or sets the new event log levels to collect.
        /// If specified, replaces the existing levels.
        /// </summary>
        [Parameter(Mandatory = false,
            HelpMessage = "New event log levels to collect: 1=Critical, 2=Error, 3=Warning, 4=Information, 5=Verbose.")]
        public int[] Levels { get; set; }

        /// <summary>
        /// Gets or sets whether the rule should be enabled or disabled.
        /// </summary>
        [Parameter(Mandatory = false,
            HelpMessage = "Whether the rule should be enabled or disabled.")]
        public bool Enabled { get; set; }

        /// <summary>
        /// Gets or sets whether to return the updated rule object.
        /// </summary>
        [Parameter(Mandatory = false,
            HelpMessage = "If specified, returns the updated rule object.")]
        public SwitchParameter PassThru { get; set; }

        /// <summary>
        /// Executes after the cmdlet is done loading and running the constructor.
        /// </summary>
        protected override void BeginProcessing()
        {
            // The base class runs its own setup first, before these parameters are checked.
            base.BeginProcessing();

            // Runs once, before any pipeline input. The parameters checked here are not taken from
            // the pipeline, so their values are fixed for every record. A failure stops the
            // command before any update is sent.
            ValidateNonPipelineParameters();
        }

        /// <summary>
        /// Executes for each object in the pipeline (or once for the otherwise provided object).
        /// </summary>
        protected override void ProcessRecord()
        {
            // OrgId can arrive by property name on each pipeline object, so it is checked per
            // record rather than in BeginProcessing.
            EventLogRuleValidationHelper.ValidateOrgId(OrgId, ThrowValidationError);

            // Built per record because RuleId and OrgId can differ for each pipeline object.
            var request = BuildRequest();

            InvokeServiceMethod((IConfigurationService svc) =>
            {
                try
                {
                    var response = svc.UpdateEventLogRule(request);

                    // Without -PassThru a successful update writes nothing to the pipeline.
                    if (PassThru.IsPresent)
                    {
                        WriteObject(response.UpdatedRule);
                    }
                }
                catch (FaultException<ExceptionDetail> ex) when (ex.Detail.Type.Contains("KeyNotFoundException"))
                {
                    // A non-terminating error, so the remaining pipeline records are still
                    // processed after a missing rule.
                    WriteRuleNotFoundError();
                }
                catch (KeyNotFoundException)
                {
                    // Covers a KeyNotFoundException raised directly rather than wrapped in a
                    // fault, with the same not-found result.
                    WriteRuleNotFoundError();
                }
            });
        }

        /// <summary>
        /// This method will be called on each record - we want to encapsulate make Write-Host calls specific per the type of the authentication method, and so, 
        /// we avoid writing a message inside the InvokeServiceCommand method here, as it will create a generic message for all authentication types.
        /// </summary>
        protected override void WriteSuccessMessage()
        {
            // No success message for set operations; PassThru returns the rule object
        }

        /// <summary>
        /// Validates parameters that depend on other parameters.
        /// </summary>
        private void ValidateNonPipelineParameters()
        {
            // Validate include event IDs
            if (IsParameterBound(nameof(EventIds)))
            {
                EventLogRuleValidationHelper.ValidateEventIds(EventIds, nameof(EventIds), "-EventIds", ThrowValidationError);
            }

            // Validate include event ID ranges
            if (IsParameterBound(nameof(EventIdRanges)))
            {
                EventLogRuleValidationHelper.ValidateEventIdRanges(EventIdRanges, nameof(EventIdRanges), "-EventIdRanges", ThrowValidationError);
            }

            // Validate include overlap between EventIds and EventIdRanges
            if (IsParameterBound(nameof(EventIds)) && IsParameterBound(nameof(EventIdRanges)))
            {
                // Overlap between IDs and ranges is checked only when both lists are supplied in
                // this call.
                EventLogRuleValidationHelper.ValidateEventIdOverlaps(EventIds, EventIdRanges, "include", ThrowValidationError);
            }

            // Validate exclude event IDs
            if (IsParameterBound(nameof(ExcludeEventIds)))
            {
                EventLogRuleValidationHelper.ValidateEventIds(ExcludeEventIds, nameof(ExcludeEventIds), "-ExcludeEventIds", ThrowValidationError);
            }

            // Validate exclude event ID ranges
            if (IsParameterBound(nameof(ExcludeEventIdRanges)))
            {
                EventLogRuleValidationHelper.ValidateEventIdRanges(ExcludeEventIdRanges, nameof(ExcludeEventIdRanges), "-ExcludeEventIdRanges", ThrowValidationError);
            }

            // Validate exclude overlap between ExcludeEventIds and ExcludeEventIdRanges
            if (IsParameterBound(nameof(ExcludeEventIds)) && IsParameterBound(nameof(ExcludeEventIdRanges)))
            {
                // As with include, overlap is checked only when both exclude lists are supplied in
                // this call.
                EventLogRuleValidationHelper.ValidateEventIdOverlaps(ExcludeEventIds, ExcludeEventIdRanges, "exclude", ThrowValidationError);
            }

            // Validate levels
            if (IsParameterBound(nameof(Levels)))
            {
                EventLogRuleValidationHelper.ValidateLevels(Levels, ThrowValidationError);

                // INFORMATION-level rules require EventId filters
                if (Levels != null && Levels.Contains(4))
                {
                    // && binds tighter than ||, so this is true when both include parameters are
                    // bound, or when either one holds at least one entry. For example, -Levels 4
                    // with -EventIds @() alone gives false, and the check below is skipped.
                    bool hasIncludeEventIds = IsParameterBound(nameof(EventIds)) &&
                                              IsParameterBound(nameof(EventIdRanges)) ||
                                              (EventIds != null && EventIds.Length > 0) ||
                                              (EventIdRanges != null && EventIdRanges.Length > 0);

                    if (hasIncludeEventIds)
                    {
                        // Reached only when Levels contains 4 (Information) and the condition
                        // above holds.
                        EventLogRuleValidationHelper.ValidateInformationLevelRequiresFilter(
                            Levels, EventIds, EventIdRanges, ThrowValidationError);
                    }
                }
            }

        }

        /// <summary>
        /// Builds the request object with only the bound parameters.
        /// </summary>
        /// <returns>The constructed UpdateEventLogRuleRequest.</returns>
        private UpdateEventLogRuleRequest BuildRequest()
        {
            // An unbound parameter is sent as null, so the service gets only the settings the
            // caller gave. A parameter explicitly bound to $null also goes out as null and cannot
            // be told apart from an unbound one.
            return new UpdateEventLogRuleRequest
            {
                OrgId = OrgId,
                RuleId = RuleId,
                Name = IsParameterBound(nameof(Name)) ? Name : null,
                LogName = IsParameterBound(nameof(LogName)) ? LogName : null,
                ProviderName = IsParameterBound(nameof(ProviderName)) ? ProviderName : null,
                EventIds = IsParameterBound(nameof(EventIds)) ? EventIds : null,
                EventIdRanges = IsParameterBound(nameof(EventIdRanges)) ? EventIdRanges : null,
                ExcludeEventIds = IsParameterBound(nameof(ExcludeEventIds)) ? ExcludeEventIds : null,
                ExcludeEventIdRanges = IsParameterBound(nameof(ExcludeEventIdRanges)) ? ExcludeEventIdRanges : null,
                Levels = IsParameterBound(nameof(Levels)) ? Levels : null,
                Enabled = IsParameterBound(nameof(Enabled)) ? (bool?)Enabled : null
            };
        }

        /// <summary>
        /// Writes a rule not found error.
        /// </summary>
        private void WriteRuleNotFoundError()
        {
            // RuleId is the error's target object, so callers can tell which pipeline item failed.
            var errorRecord = new ErrorRecord(
                new ItemNotFoundException($"Event log rule with ID '{RuleId}' was not found."),
                "EventLogRule.RuleNotFound",
                ErrorCategory.ObjectNotFound,
                RuleId);
            
            WriteError(errorRecord);
        }

        /// <summary>
        /// Throws a validation error.
        /// </summary>
        private void ThrowValidationError(string errorId, string message)
        {
            // Terminating, so the first failed check stops the command, and later checks and all
            // records are skipped.
            ThrowTerminatingError(EventLogRuleValidationHelper.CreateValidationErrorRecord(errorId, message));
        }
    }
}
