/*
 * Updates an existing export rule using only the fields the caller supplies. Every parameter
 * property reads and writes straight through to one SetExportRuleRequest held by the cmdlet.
 * Binding a parameter therefore fills the request, and fields that are not bound keep the
 * request's defaults. ProcessRecord sends that request to the export rule service, prints the
 * returned RuleId and writes the response to the pipeline. Parameters can also bind by name from
 * piped objects that carry matching properties.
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
    [Cmdlet(VerbsCommon.Set, nounName: "CUScheduledExportRule")]
    public class SetExportRule : ZalriVioPSCmdlet
    {
        /// <summary>
        /// Created with the cmdlet and filled by the parameter setters before ProcessRecord runs;
        /// it is the exact object passed to SetExportRule.
        /// </summary>
        private readonly SetExportRuleRequest _request = new SetExportRuleRequest();

        [Parameter(
            Mandatory = true,
            Position = 1,
            ValueFromPipelineByPropertyName = true
        )]

        public string RuleId
        {
            get => _request.RuleId;
            set => _request.RuleId = value;
        }

        [Parameter(
            Mandatory = false,
            Position = 2,
            ValueFromPipelineByPropertyName = true
        )]
        [ValidateNotNullOrEmpty]

        public PsExportRuleView? View
        {
            get => _request.View;
            set => _request.View = value;
        }


        /// <summary>
        /// ValidateNotNullOrEmpty rejects both a null and an empty Days array, so this parameter
        /// cannot set a rule to no days.
        /// </summary>
        [Parameter(
            Mandatory = false,
            Position = 3,
            ValueFromPipelineByPropertyName = true
        )]
        [ValidateNotNullOrEmpty]

        public DayOfWeek[] Days
        {
            get => _request.Days;
            set => _request.Days = value;
        }

        [Parameter(
            Mandatory = false,
            Position = 4,
            ValueFromPipelineByPropertyName = true
        )]
        [ValidateNotNullOrEmpty]

        public TimeSpan? StartTime
        {
            get => _request.StartTime;
            set => _request.StartTime = value;
        }


        [Parameter(
            Mandatory = false,
            Position = 5,
            ValueFromPipelineByPropertyName = true
        )]
        [ValidateNotNullOrEmpty]
        
        public TimeSpan? EndTime
        {
            get => _request.EndTime;
            set => _request.EndTime = value;
        }

        [Parameter(
            Mandatory = false,
            Position = 6,
            ValueFromPipelineByPropertyName = true
        )]
        [ValidateNotNullOrEmpty]
        public TimeSpan? Interval
        {
            get => _request.Interval;
            set => _request.Interval = value;
        }

        /// <summary>
        /// Unlike the other optional parameters this one has no ValidateNotNullOrEmpty, so an
        /// explicit null can be bound.
        /// </summary>
        [Parameter(
            Mandatory = false,
            Position = 7,
            ValueFromPipelineByPropertyName = true
        )]

        public TimeSpan? DeleteOlderThan
        {
            get => _request.DeleteOlderThan;
            set
            {
                _request.DeleteOlderThan = value;
                // A null DeleteOlderThan alone cannot show whether the parameter was bound with
                // null or left out. This flag is set only when the setter runs, which records that
                // it was bound.
                _request.HasDeleteOlderThan = true;
            }
        }

        [Parameter(
            Mandatory = false,
            Position = 8,
            ValueFromPipelineByPropertyName = true
        )]
        [ValidateNotNullOrEmpty]
        public bool? IncludeAssociations
        {
            get => _request.IncludeAssociations;
            set => _request.IncludeAssociations = value;
        }

        protected override void ProcessRecord()
            => InvokeServiceMethod((IConfigurationService svc) =>
               {
                   // The cast throws InvalidCastException if the service object does not implement
                   // IExportRuleService.
                   var response = ((IExportRuleService)svc).SetExportRule(_request);

                   Console.WriteLine("The Export Rule (\"" + response.RuleId + "\") has been saved successfully.");
                   WriteObject(response);
               });

        protected override void WriteSuccessMessage()
        {
        }
    }
}
