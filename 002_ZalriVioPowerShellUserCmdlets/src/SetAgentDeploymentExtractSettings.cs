/*
 * Sends the ExtractLocal flag to the service as a change to the agent deployment settings. The
 * call goes directly through InvokeServiceMethod rather than through a batch, and ProcessRecord
 * does not call WriteSuccessMessage.
 */
using System.Management.Automation;

using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets
{
    [Cmdlet(VerbsCommon.Set, "ExtractLocal")]
    public class SetAgentDeploymentExtractSettings : ZalriVioPSCmdlet
    {
        /// <summary>
        /// This is a mandatory bool, so it must be given as -EnableExtractLocal $true or $false
        /// rather than as a bare switch.
        /// </summary>
        [Parameter(
            Mandatory = true,
            Position = 1,
            ValueFromPipelineByPropertyName = true)]
        public bool EnableExtractLocal { get; set; }

        protected override void ProcessRecord()
        {
            InvokeServiceMethod(
                svc =>
                {
                    svc.ChangeAgentDeploymentSettings(new ChangeAgentDeploymentExtractSettingsRequest()
                    {
                        ExtractLocal = EnableExtractLocal
                    });
                });
        }

        protected override void WriteSuccessMessage()
        {
            WriteObject($"ExtractLocal value was changed to: {EnableExtractLocal} successfully");
        }
    }
}
