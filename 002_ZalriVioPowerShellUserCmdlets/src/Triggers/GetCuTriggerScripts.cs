/*
 * Queries trigger scripts, optionally filtered by Name and RecordType, and writes each returned
 * script as its own pipeline object, or a warning when none come back. Omitted filters are passed
 * in the request as null.
 */
using System.Linq;
using System.Management.Automation;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets.Triggers
{
    [Cmdlet(VerbsCommon.Get, "CUTriggerScripts")]
    public class GetCuTriggerScripts : ZalriVioPSCmdlet
    {
        [Parameter(Mandatory = false, Position = 1, ValueFromPipelineByPropertyName = true)]
        public string Name { get; set; }

        [Parameter(Mandatory = false, Position = 2, ValueFromPipelineByPropertyName = true)]
        public CalnoRix.ZalriVio.eEntityType? RecordType { get; set; }

        protected override void ProcessRecord()
        {
            InvokeServiceMethod(svc =>
            {
                // Both filters are optional. When neither is bound, the request carries two nulls
                // and no filtering happens on this side.
                GetTriggerScriptsRequest request = new GetTriggerScriptsRequest
                {
                    Name = Name,
                    RecordType = RecordType
                };

                // GetTriggerScripts returns its response directly, so no awaiting is needed here.
                GetTriggerScriptsResponse response = svc.GetTriggerScripts(request);

                if (!response.Scripts.Any())
                {
                    WriteWarning("No trigger scripts found");
                    return;
                }

                foreach (var item in response.Scripts)
                {
                    WriteObject(item);
                }
            });
        }

        protected override void WriteSuccessMessage() {}
    }
}
