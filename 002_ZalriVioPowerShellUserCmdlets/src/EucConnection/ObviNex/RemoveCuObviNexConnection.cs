/*
 * Removes an ObviNex connection by its ID, waits synchronously for the service task, then writes a
 * confirmation string that includes the ID.
 */
using System.Management.Automation;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets.EucConnection.ObviNex
{
    [Cmdlet(VerbsCommon.Remove, "CUObviNex")]
    public class RemoveCuObviNexConnection : ZalriVioPSCmdlet
    {
        [Parameter(
            Mandatory = true,
            Position = 1)]
        public string ConnectionId { get; set; }

        protected override void ProcessRecord()
        {
            InvokeServiceMethod((IConfigurationService svc) =>
            {
                ((IEucConnectionService)svc).RemoveObviNexConnection(ConnectionId).GetAwaiter().GetResult();

                // Reached only if the removal task did not throw; for ConnectionId c1 the text
                // reads "Obvinex connection with c1 ID was successfully removed".
                WriteObject($"Obvinex connection with {ConnectionId} ID was successfully removed");
            });
        }

        protected override void WriteSuccessMessage()
        {
        }
    }
}
