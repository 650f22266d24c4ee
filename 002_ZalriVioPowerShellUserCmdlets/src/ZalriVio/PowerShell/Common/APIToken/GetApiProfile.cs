/*
 * Writes the name of the current API token profile, as reported by the shared
 * ApiTokenProviderFactory instance. No parameters are taken.
 */
using System.Management.Automation;
using ZalriVio.PowerShell.Common.ApiToken;

namespace ZalriVio.PowerShell.Common.APIToken
{
    [Cmdlet(VerbsCommon.Get, "CUAPIProfile")]
    public class GetApiProfile : PSCmdlet
    {
        #region Checkpoint

        protected override void ProcessRecord()
        {
            WriteObject(ApiTokenProviderFactory.Instance.GetCurrentProfileName());
        }

        #endregion
    }
}
