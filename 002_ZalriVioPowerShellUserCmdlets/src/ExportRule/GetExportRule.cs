/*
 * Asks the export rule service for the rules that match an optional RuleId and View, then writes
 * the result. Each parameter that is left out is sent as null in the GetExportRuleRequest. The
 * count is printed to the console and the array goes to the pipeline.
 */
using ZalriVio.PowerShell.Common.Contract.ExportRule;
using ZalriVio.PowerShell.Common.Contract.ExportRule.Data;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Configuration;
using System;
using System.Management.Automation;

namespace ZalriVio.PowerShell.User.Cmdlets.ExportRule
{
    [OutputType(typeof(PsExportRule[]))]
    [Cmdlet(VerbsCommon.Get, "CUScheduledExportRules")]
    public class GetExportRule : ZalriVioPSCmdlet
    {
        [Parameter(
                    Mandatory = false,
                    Position = 1
                    )]
        [ValidateNotNullOrEmpty]
        public string RuleId { get; set; }

        [Parameter(
                    Mandatory = false,
                    Position = 2
                    )]
        public PsExportRuleView? View { get; set; }

        protected override void ProcessRecord()
            => InvokeServiceMethod((IConfigurationService svc) =>
               {
                   var request = new GetExportRuleRequest
                   {
                       RuleId = RuleId,
                       View = View
                   };
                   var result = ((IExportRuleService)svc).GetFilteredExportRules(request);
                   // A null result is reported as 0 rules.
                   Console.WriteLine( "{0} Export Rules meet the filtering criteria.", result?.Length ?? 0);
                   // WriteObject without enumeration emits the whole array as one pipeline object,
                   // which matches the PsExportRule[] output type.
                   WriteObject(result);
               });

        protected override void WriteSuccessMessage()
        {
        }
    }
}
