/*
 * Removes one Horizon pod by ID through the EUC connection service, blocking until the removal
 * task finishes and then writing a confirmation string.
 */
using System.Management.Automation;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets.EucConnection.HorizonPod
{
    [Cmdlet(VerbsCommon.Remove, "CUHorizonPod")]
    public class RemoveCuHorizonPod : ZalriVioPSCmdlet
    {
        [Parameter(
            Mandatory = true,
            Position = 1)]
        public string Id { get; set; }
      
        protected override void ProcessRecord()
        {
            // The confirmation is written only after GetResult returns, so a failed removal raises
            // its exception and no message appears.
            InvokeServiceMethod((IConfigurationService svc) =>
            {
                ((IEucConnectionService)svc).RemoveHorizonPod(Id).GetAwaiter().GetResult();

                WriteObject($"Horizon POD with {Id} ID was successfully removed");
            });
        }

        protected override void WriteSuccessMessage()
        {
        }
    }
}
