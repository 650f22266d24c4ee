using ZalriVio.PowerShell.Common.Contract.EventLog;
using ZalriVio.PowerShell.Common.Interfaces;
using System;
using System.Management.Automation;
using System.Linq;
using ZalriVio.PowerShell.Common.Contract.EventLog.Data;

namespace ZalriVio.PowerShell.User.Cmdlets.EventLogRule
{
    /// <summary>
    /// Gets event log collection rules from an organization.
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "CUEventLogRule")]
    [OutputType(typeof(EventLogRuleOutput))]
    public class GetCuEventLogRule : SecuredZalriVioPSCmdlet
    {
        #region Parameters

        /// <summary>
        /// The Organization ID (GUID) to retrieve event log rules for.
        /// </summary>
        [Parameter(
            Mandatory = true,
            Position = 0,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "The Organization ID (GUID) to retrieve event log rules for.")]
        public Guid OrgId { get; set; }

        /// <summary>
        /// Optional. Filter by specific rule ID (exact match).
        /// </summary>
        [Parameter(
            Mandatory = false,
            Position = 1,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Optional. Filter by specific rule ID (exact match).")]
        public string RuleId { get; set; }

        /// <summary>
        /// Optional. Filter by rule name. Supports wildcards (* and ?).
        /// </summary>
        [Parameter(
            Mandatory = false,
            Position = 2,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Optional. Filter by rule name. Supports wildcards (* and ?).")]
        [SupportsWildcards]
        public string Name { get; set; }

        /// <summary>
        /// Optional. Filter by Windows Event Log name (e.g., "Application", "System", "Security").
        /// </summary>
        [Parameter(
            Mandatory = false,
            Position = 3,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "Optional. Filter by Windows Event Log name (e.g., 'Application', 'System', 'Security').")]
        public string LogName { get; set; }

        #endregion

        #region Cmdlet lifecycle

        /// <summary>
        /// Runs for each pipeline record because OrgId can be bound by property name. An empty GUID
        /// terminates the whole command.
        /// </summary>
        protected override void ProcessRecord()
        {
            ValidateParameters();

            var request = new GetEventLogRulesRequest
            {
                OrgId = OrgId
            };

            InvokeServiceMethod(s =>
            {
                // The service returns every rule for the organisation and the filters run locally.
                // Null Rules is treated as an empty set.
                var response = s.GetEventLogRules(request);
                
                // Apply client-side filtering
                var filteredRules = ApplyFilters(response.Rules ?? new EventLogRuleOutput[0]);
                
                // Output filtered rules
                WriteFilteredRules(filteredRules);
            });
        }

        protected override void WriteSuccessMessage()
        {
            // No success message - output is the rules themselves
        }

        #endregion

        #region Validation methods

        /// <summary>
        /// Validates cmdlet parameters.
        /// </summary>
        private void ValidateParameters()
        {
            // Validate OrgId is not empty
            if (OrgId == Guid.Empty)
            {
                ThrowValidationError(
                    "EventLogRule.InvalidOrgId",
                    "OrgId is required and cannot be an empty GUID.");
            }
        }

        #endregion

        #region Filtering methods

        /// <summary>
        /// Applies client-side filters to the rules array based on cmdlet parameters.
        /// </summary>
        /// <param name="rules">Array of rules to filter</param>
        /// <returns>Filtered enumerable of rules</returns>
        private System.Collections.Generic.IEnumerable<EventLogRuleOutput> ApplyFilters(EventLogRuleOutput[] rules)
        {
            // Where is lazy, so no filter runs until ToList in WriteFilteredRules. Active filters
            // combine as AND. A null or empty parameter skips its filter.
            var filteredRules = rules.AsEnumerable();

            // Apply RuleId filter (exact match, case-insensitive)
            if (!string.IsNullOrEmpty(RuleId))
            {
                // A rule whose RuleId is null never matches, because the parameter is non-empty
                // here.
                filteredRules = filteredRules.Where(r => 
                    string.Equals(r.RuleId, RuleId, StringComparison.OrdinalIgnoreCase));
            }

            // Apply Name filter with wildcard support
            if (!string.IsNullOrEmpty(Name))
            {
                // The pattern is built once, outside the lambda, so it is not reparsed for each
                // rule. With IgnoreCase, "app*" matches "Application Errors" and "APP".
                var pattern = new WildcardPattern(Name, WildcardOptions.IgnoreCase);
                // Rules with a null Name are dropped whenever a Name filter is active.
                filteredRules = filteredRules.Where(r => r.Name != null && pattern.IsMatch(r.Name));
            }

            // Apply LogName filter (exact match, case-insensitive)
            if (!string.IsNullOrEmpty(LogName))
            {
                // Whole-value match, so "App" does not match "Application".
                filteredRules = filteredRules.Where(r => 
                    string.Equals(r.LogName, LogName, StringComparison.OrdinalIgnoreCase));
            }

            return filteredRules;
        }

        /// <summary>
        /// Writes the filtered rules to output and handles empty results for RuleId filtering.
        /// </summary>
        /// <param name="filteredRules">The filtered rules to output</param>
        private void WriteFilteredRules(System.Collections.Generic.IEnumerable<EventLogRuleOutput> filteredRules)
        {
            // Materialised so the count can be checked before anything is written.
            var rulesList = filteredRules.ToList();
            
            // Special handling for RuleId - if specific rule not found, write error
            if (!string.IsNullOrEmpty(RuleId) && rulesList.Count == 0)
            {
                // Only an empty result with RuleId set is reported. This also happens when the
                // rule exists but Name or LogName excluded it. Empty results from Name or LogName
                // alone write nothing and no error.
                var errorRecord = new ErrorRecord(
                    new ItemNotFoundException($"Event log rule with ID '{RuleId}' was not found."),
                    "RuleNotFound",
                    ErrorCategory.ObjectNotFound,
                    RuleId);
                
                // Non-terminating, so later pipeline records are still processed.
                WriteError(errorRecord);
                return;
            }
            
            // Output filtered rules
            foreach (var rule in rulesList)
            {
                WriteObject(rule);
            }
        }

        #endregion

        #region Error handling

        /// <summary>
        /// Throws a PowerShell validation error.
        /// </summary>
        /// <param name="errorId">The error identifier</param>
        /// <param name="message">The error message</param>
        private void ThrowValidationError(string errorId, string message)
        {
            var errorRecord = new ErrorRecord(
                new ArgumentException(message),
                errorId,
                ErrorCategory.InvalidArgument,
                null);

            // Terminating: stops the whole command, not just the current record.
            ThrowTerminatingError(errorRecord);
        }

        #endregion
    }
}
