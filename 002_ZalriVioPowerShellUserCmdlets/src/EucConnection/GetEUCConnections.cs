/*
 * Retrieves EUC connections from the configuration service, logs at debug level how many came
 * back, then writes the result to the pipeline.
 */
using ZalriVio.PowerShell.Configuration;
using ZalriVio.PowerShell.Common.Interfaces;
using System;
using System.Linq;
using System.Management.Automation;

namespace ZalriVio.PowerShell.User.Cmdlets.EucConnection
{
    [Cmdlet(VerbsCommon.Get, "EUCConnections")]
    public class GetEUCConnections : ZalriVioPSCmdlet
    {
        protected override void ProcessRecord()
        {
            InvokeServiceMethod((IConfigurationService svc) => { IEucConnectionService eucConnection = (IEucConnectionService)svc;
                var outdata = eucConnection.GetEucConnections();
                WriteDebug($"GetEUCConnections count={outdata?.Count()}");
                // WriteObject without the enumerate flag passes the whole collection as one
                // pipeline object rather than item by item.
                WriteObject(outdata);
            });
        }

        protected override void WriteSuccessMessage()
        {
        }
    }
}
