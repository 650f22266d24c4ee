/*
 * Removes an EUC connection by ID through the EUC connection service and writes nothing to the
 * pipeline.
 */
using ZalriVio.PowerShell.Configuration;
using ZalriVio.PowerShell.Common.Interfaces;
using System.Collections.Generic;
using System.Management.Automation;

namespace ZalriVio.PowerShell.User.Cmdlets.EucConnection
{
    [Cmdlet(VerbsCommon.Remove, "EUCConnection")]
    public class RemoveEUCConnection : ZalriVioPSCmdlet
    {
        [Parameter(
           Mandatory = true,
           Position = 1)]
        public string Id { get; set; }

        protected override void ProcessRecord()
        {
            InvokeServiceMethod((IConfigurationService svc) => {
                IEucConnectionService eucConnection = (IEucConnectionService)svc;
                // Unlike the Horizon pod and ObviNex removals, no confirmation message is written
                // after this call.
                eucConnection.RemoveEucConnections(Id);
            });
        }

        protected override void WriteSuccessMessage()
        {
        }
    }
}
