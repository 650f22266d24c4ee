using ZalriVio.PowerShell.Common.Contract.EventLog;
using ZalriVio.PowerShell.Common.Interfaces;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Management.Automation;
using System.ServiceModel;

namespace ZalriVio.PowerShell.User.Cmdlets.EventLogRule
{
    /// <summary>
    /// Removes an event log rule from an organization.
    /// </summary>
    [Cmdlet(VerbsCommon.Remove, "CUEventLogRule", SupportsShouldProcess = true, ConfirmImpact = ConfirmImpact.Medium)]
    [OutputType(typeof(RemoveEventLogRuleResponse))]
    public class RemoveCuEventLogRule : SecuredZalriVioPSCmdlet
    {
        #region Parameters

        /// <summary>
        /// The Organization ID (GUID) for which to remove the event log rule.
        /// </summary>
        [Parameter(
            Mandatory = true,
            Position = 0,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "The Organization ID (GUID) for which to remove the event log rule.")]
        public Guid OrgId { get; set; }

        /// <summary>
        /// The unique identifier of the rule to remove.
        /// </summary>
        [Parameter(
            Mandatory = true,
            Position = 1,
            ValueFromPipelineByPropertyName = true,
            HelpMessage = "The unique identifier of the rule to remove.")]
        [ValidateNotNullOrEmpty]
        public string RuleId { get; set; }

        /// <summary>
        /// Suppresses the confirmation prompt before removing the rule.
        /// </summary>
        [Parameter(
            Mandatory = false,
            HelpMessage = "Suppresses the confirmation prompt before removing the rule.")]
        public SwitchParameter Force { get; set; }

        #endregion

        #region Cmdlet lifecycle

        /// <summary>
        /// Runs for each pipeline record, so each piped rule goes through its own confirmation.
        /// </summary>
        protected override void ProcessRecord()
        {
            ValidateParameters();

            // Handle ShouldProcess for WhatIf and Confirm
            var target = $"Event log rule '{RuleId}'";
            var action = "Remove";

            // Covers -WhatIf and -Confirm. With -WhatIf it reports the action and returns false,
            // so nothing is removed.
            if (!ShouldProcess(target, action))
            {
                return;
            }

            // Additional confirmation if not forced
            if (!Force.IsPresent && !ShouldContinue(
                $"Are you sure you want to remove the event log rule '{RuleId}'?", 
                "Confirm Removal"))
            {
                // Without -Force, ShouldContinue prompts regardless of $ConfirmPreference, so
                // -Confirm leads to a second prompt. -Force skips only this second prompt.
                return;
            }

            var request = new RemoveEventLogRuleRequest
            {
                OrgId = OrgId,
                RuleId = RuleId
            };

            InvokeServiceMethod(s =>
            {
                try
                {
                    // A missing rule can surface either as a WCF fault whose ExceptionDetail type
                    // name contains KeyNotFoundException or as a KeyNotFoundException directly.
                    // Both become a not-found error. Any other exception propagates.
                    var response = s.RemoveEventLogRule(request);
                    
                    // Write the response directly
                    WriteObject(response);
                }
                catch (FaultException<ExceptionDetail> ex) when (ex.Detail.Type.Contains("KeyNotFoundException"))
                {
                    WriteRuleNotFoundError();
                }
                catch (KeyNotFoundException)
                {
                    WriteRuleNotFoundError();
                }
            });
        }

        protected override void WriteSuccessMessage()
        {
            // Output is the response written in ProcessRecord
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

        #region Error handling

        /// <summary>
        /// Writes a rule-not-found error.
        /// </summary>
        private void WriteRuleNotFoundError()
        {
            // Non-terminating, so remaining pipeline records are still removed.
            var errorRecord = new ErrorRecord(
                new ItemNotFoundException($"Event log rule with ID '{RuleId}' was not found."),
                "EventLogRule.RuleNotFound",
                ErrorCategory.ObjectNotFound,
                RuleId);
            
            WriteError(errorRecord);
        }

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

            // Terminating: stops the whole command, including records not yet processed.
            ThrowTerminatingError(errorRecord);
        }

        #endregion
    }
}
