/*
 * Reads the agent deployment settings from the service and writes the whole response object to the
 * pipeline unchanged. ProcessRecord does not call WriteSuccessMessage here.
 */
using System.Management.Automation;

using ZalriVio.Common.Enums;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets
{
    [Cmdlet(VerbsCommon.Get, "ExtractLocal")]
    public class GetAgentDeploymentExtractSettings : ZalriVioPSCmdlet
    {
        protected override void ProcessRecord()
        {
            InvokeServiceMethod(
                svc =>
                {
                    var response = svc.GetAgentDeploymentSettings();

                    WriteObject(response);
                });
        }

        protected override void WriteSuccessMessage()
        {
            WriteObject("Got extractLocal value successfully");
        }
    }
}
