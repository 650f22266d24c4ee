/*
 * Builds an export rule from the bound parameters, sends it to the export rule service and emits
 * the service's reply. ProcessRecord packs all seven parameters into a PsExportRule inside an
 * AddExportRuleRequest and reaches the service through InvokeServiceMethod. It then prints the
 * returned RuleId to the console and writes the response object to the pipeline.
 */
using ZalriVio.PowerShell.Common.Contract.ExportRule;
using ZalriVio.PowerShell.Common.Contract.ExportRule.Data;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Configuration;
using System;
using System.Management.Automation;

namespace ZalriVio.PowerShell.User.Cmdlets.ExportRule
{
    [OutputType(typeof(PsExportRule))]
    [Cmdlet(VerbsCommon.Add, "CUScheduledExportRule")]
    public class AddExportRule : ZalriVioPSCmdlet
    {
        /// <summary>
        /// Positions 1 to 5 are mandatory, so a call giving View, Days, StartTime, EndTime and
        /// Interval in that order is complete; DeleteOlderThan and IncludeAssociations may be left
        /// out.
        /// </summary>
        [Parameter(
                    Mandatory = true,
                    Position = 1
                    )]
        public PsExportRuleView View { get; set; }

        [Parameter(
                    Mandatory = true,
                    Position = 2
                    )]
        public DayOfWeek[] Days { get; set; }

        [Parameter(
                    Mandatory = true,
                    Position = 3
                    )]
        public TimeSpan StartTime { get; set; }

        [Parameter(
                    Mandatory = true,
                    Position = 4
                    )]
        public TimeSpan EndTime { get; set; }

        [Parameter(
                    Mandatory = true,
                    Position = 5
                    )]
        public TimeSpan Interval { get; set; }

        /// <summary>
        /// Stays null when omitted and is copied into the rule as is.
        /// </summary>
        [Parameter(
                    Mandatory = false,
                    Position = 6
                    )]
        public TimeSpan? DeleteOlderThan { get; set; }

        /// <summary>
        /// An absent switch reaches the rule as false.
        /// </summary>
        [Parameter(
                    Mandatory = false,
                    Position = 7
        )]
        public SwitchParameter IncludeAssociations { get; set; }

        protected override void ProcessRecord()
            => InvokeServiceMethod((IConfigurationService svc) =>
               {
                   var request = new AddExportRuleRequest
                   {
                       Rule = new PsExportRule
                       {
                           View = View,
                           Days = Days,
                           StartTime = StartTime,
                           EndTime = EndTime,
                           Interval = Interval,
                           DeleteOlderThan = DeleteOlderThan,
                           IncludeAssociations = IncludeAssociations
                       }
                   };
                   // The delegate receives an IConfigurationService; the cast throws
                   // InvalidCastException if that object does not also implement
                   // IExportRuleService.
                   var response = ((IExportRuleService)svc).AddExportRule(request);
                   // Console.WriteLine writes to the process console, not to the cmdlet's output
                   // stream, so only the response object reaches the pipeline.
                   Console.WriteLine("The Export Rule (\"" + response.RuleId + "\") has been saved successfully.");
                   WriteObject(response);
               });

        /// <summary>
        /// Does nothing, because the saved message is printed inside ProcessRecord together with
        /// the returned RuleId.
        /// </summary>
        protected override void WriteSuccessMessage()
        {
        }
    }
}
