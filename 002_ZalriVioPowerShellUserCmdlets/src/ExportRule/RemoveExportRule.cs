/*
 * Deletes one export rule by RuleId after the user confirms. ProcessRecord asks through
 * ShouldContinue unless Force is set, then sends a RemoveExportRuleRequest and prints the deletion
 * message.
 */
using ZalriVio.PowerShell.Common.Contract.ExportRule;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Configuration;
using System;
using System.Management.Automation;

namespace ZalriVio.PowerShell.User.Cmdlets.ExportRule
{
    [Cmdlet(VerbsCommon.Remove, nounName: "CUScheduledExportRule")]
    public class RemoveExportRule : ZalriVioPSCmdlet
    {
        [Parameter(
            Mandatory = true,
            Position = 1
        )]

        public string RuleId { get; set; }

        [Parameter(
            Mandatory = false,
            Position = 2
        )]

        public SwitchParameter Force { get; set; }

        protected override void ProcessRecord()
        {
            // Force short-circuits the ||, so ShouldContinue is not called and no prompt appears.
            // If the user declines, the service is never called and nothing is printed.
            if (Force || ShouldContinue("Are you sure you want to remove this export rule?", "Warning!"))
            {
                InvokeServiceMethod((IConfigurationService svc) =>
                                {
                                    var request = new RemoveExportRuleRequest
                                    {
                                        RuleId = RuleId
                                    };

                                    ((IExportRuleService)svc).RemoveExportRule(request);
                                    // Called here, after RemoveExportRule returns, so the message
                                    // appears only when that call finished without throwing.
                                    WriteSuccessMessage();
                                });
            }
        }

        protected override void WriteSuccessMessage()
            => Console.WriteLine("The Export RuleId: " + RuleId + " has been deleted");
    }
}
