/*
 * Takes no parameters. It calls GetAgentPubKey on the configuration service through the inherited
 * InvokeServiceMethod and writes the returned value as is, with no further success message.
 */
using System.Management.Automation;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets
{
    [Cmdlet(VerbsCommon.Get, "AgentPublicKey")]
    public class GetAgentPubkey : ZalriVioPSCmdlet
    {
        #region Checkpoint

        #region Protected Methods

        protected override void ProcessRecord()
        {
            InvokeServiceMethod<IConfigurationService>(svc =>
            {
                var result = svc.GetAgentPubKey();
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
