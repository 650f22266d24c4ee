/*
 * Fetches the actions of one trigger, identified by the Guid TriggerId, and writes each action to
 * the pipeline separately. A null or empty result produces a warning instead of output. Unlike the
 * site cmdlets, it derives from ZalriVioPSCmdlet rather than SecuredZalriVioPSCmdlet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets.Triggers
{
    [Cmdlet(VerbsCommon.Get, "CUTriggerActions")]
    public class GetCuTriggerActions : ZalriVioPSCmdlet
    {
        // Required
        [Parameter(Mandatory = true, Position = 1, ValueFromPipelineByPropertyName = true)]
        public Guid TriggerId { get; set; }

        protected override void ProcessRecord()
        {
            InvokeServiceMethod(svc =>
            {
                List<Common.Contract.Triggers.Data.TriggerAction> response = svc.GetIncidentTriggerActions(TriggerId);

                // Null is treated like an empty list, and the short-circuit keeps Any() from being
                // called on a null reference.
                if (response == null || !response.Any())
                {
                    WriteWarning("Trigger actions weren't found by passed search parameters.");

                    return;
                }

                foreach (Common.Contract.Triggers.Data.TriggerAction item in response)
                {
                    WriteObject(item);
                }
            });
        }

        protected override void WriteSuccessMessage() {}    }
}
