/*
 * Looks up incident triggers matching optional filters for enabled state, trigger type, source and
 * path, and writes each match to the pipeline as a separate object. Each filter is nullable or a
 * string, so an omitted one is sent as null. A null or empty result list leads to a warning and no
 * output.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets.Triggers
{
    [Cmdlet(VerbsCommon.Get, "CUTriggers")]
    public class GetCuTriggers : ZalriVioPSCmdlet
    {
        // Optional
        [Parameter(Mandatory = false, Position = 1, ValueFromPipelineByPropertyName = true)]
        public bool? IsEnabled { get; set; }

        // Optional
        [Parameter(Mandatory = false, Position = 2, ValueFromPipelineByPropertyName = true)]
        public IncidentTriggerType? Type { get; set; }

        // Optional
        [Parameter(Mandatory = false, Position = 3, ValueFromPipelineByPropertyName = true)]
        public IncidentTriggerSourceType? Source { get; set; }

        // Optional
        [Parameter(Mandatory = false, Position = 4, ValueFromPipelineByPropertyName = true)]
        public string Path { get; set; }

        protected override void ProcessRecord()
        {
            InvokeServiceMethod(svc =>
            {
                // IsEnabled is a nullable bool rather than a switch, so callers pass $true or
                // $false explicitly, and leaving it out sends null to mean no filter on this side.
                GetIncidentTriggersRequest request = new GetIncidentTriggersRequest
                {
                    IsEnabled = IsEnabled,
                    Type = Type,
                    Source = Source,
                    Path = Path
                };

                List<Common.Contract.Triggers.Data.IncidentTrigger> response = svc.GetIncidentTriggers(request);

                // A null result and an empty result are handled alike.
                if (response == null || !response.Any())
                {
                    WriteWarning("Triggers weren't found by passed search parameters.");

                    return;
                }

                foreach (Common.Contract.Triggers.Data.IncidentTrigger item in response)
                {
                    WriteObject(item);
                }
            });
        }

        protected override void WriteSuccessMessage() {}    }
}
