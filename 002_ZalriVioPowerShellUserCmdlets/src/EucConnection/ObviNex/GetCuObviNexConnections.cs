/*
 * Lists ObviNex connections, writing each one to the pipeline separately, or a single notice
 * string when the service returns none.
 */
using System.Linq;
using System.Management.Automation;
using ZalriVio.PowerShell.Common.Contract.EucConnection.ObviNex;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets.EucConnection.ObviNex
{
    [Cmdlet(VerbsCommon.Get, "CUObviNexs")]
    public class GetCuObviNexConnections : ZalriVioPSCmdlet
    {

        protected override void ProcessRecord()
        {
            InvokeServiceMethod((IConfigurationService svc) =>
            {
                var response = ((IEucConnectionService)svc).GetObviNexConnections();

                // On an empty collection a string is emitted instead of connections, so callers
                // piping this output can receive a string rather than connection objects.
                if (response.Connections.Any() == false)
                {
                    WriteObject("There are no Obvinex connections found");
                    return;
                }

                foreach (var connection in response.Connections)
                {
                    WriteObject(connection);
                }
            });
        }

        protected override void WriteSuccessMessage()
        {
        }
    }
}
