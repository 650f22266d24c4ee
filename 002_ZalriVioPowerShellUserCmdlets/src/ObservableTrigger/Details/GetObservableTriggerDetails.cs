/*
 * Fetches one observable trigger by name from the observable-trigger service and writes the
 * response to the pipeline as received.
 */
using System.Management.Automation;
using ZalriVio.PowerShell.Common.Contract.ObservableTriggerService;
using ZalriVio.PowerShell.Common.Interfaces;

namespace ZalriVio.PowerShell.User.Cmdlets.ObservableTrigger.Details
{
    [Cmdlet(VerbsCommon.Get, "CUObservableTriggerDetails")]
    public class GetObservableTriggerDetails : ZalriVioPSCmdlet
    {
        #region [ Parameters ]

        [Parameter(Mandatory = true, Position = 1)]
        public string Trigger { get; set; }

        #endregion

        protected override void ProcessRecord()
        {
            InvokeServiceMethod((IObservableTriggerService svc) =>
            {
                // Unlike the dump cmdlets, this makes no check for empty filters or folders, so
                // triggers with an empty scope are still returned.
                GetObservableTriggerResponse result = svc.GetObservableTrigger(trigger: Trigger);
                WriteObject(result);
            });
        }

        protected override void WriteSuccessMessage()
        {
        }
    }
}
