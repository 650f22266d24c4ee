/*
 * Lists all cloud connections from the service, logs their count to the debug stream and writes
 * the result as returned.
 */
using ZalriVio.PowerShell.Common.Contract.EucConnection.Data;
using ZalriVio.PowerShell.Configuration;
using System;
using System.Linq;
using System.Management.Automation;

namespace ZalriVio.PowerShell.User.Cmdlets.EucConnection
{
    [Cmdlet(VerbsCommon.Get, "CUCloudConnections")]
    public class GetCUCloudConnections : SecuredZalriVioPSCmdlet
    {
        protected override void ProcessRecord()
        {
            InvokeServiceMethod(svc =>
            {
                var ret = svc.GetCloudConnections();

                // With three connections this logs count=3, and a null result leaves the count
                // blank instead of throwing.
                WriteDebug(string.Format("GetCloudConnections count={0}", ret?.Count()));

                WriteObject(ret);
            });
        }

        protected override void WriteSuccessMessage()
        {
        }
    }
}
