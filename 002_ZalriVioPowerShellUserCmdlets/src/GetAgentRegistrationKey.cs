/*
 * Takes no parameters. It asks the configuration service, through the inherited
 * InvokeServiceMethod, for the agent registration key and writes whatever comes back, adding no
 * success message.
 */
using System.Management.Automation;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets
{
    [Cmdlet(VerbsCommon.Get, "AgentRegistrationKey")]
    public class GetAgentRegistrationKey : ZalriVioPSCmdlet
    {
        #region Checkpoint

        #region Protected Methods

        protected override void ProcessRecord()
        {
            InvokeServiceMethod<IConfigurationService>(svc =>
            {
                var result = svc.GetAgentRegistrationKey();
                WriteObject(result);
            });
        }

        protected override void WriteSuccessMessage()
        {
        }
        #endregion
        #endregion
    }
}
