/*
 * Switches the current API token profile to the given name, which may be null, through
 * IApiTokenManager, and writes what that call returns.
 */
using System.Management.Automation;
using ZalriVio.PowerShell.Common.ApiToken;

namespace ZalriVio.PowerShell.Common.APIToken
{
    [Cmdlet(VerbsCommon.Set, "CUAPIProfile")]
    public class SetApiProfile : PSCmdlet
    {
        #region Checkpoint

        #region Properties

        [Parameter(
            Mandatory = false, Position = 2,
            ValueFromPipelineByPropertyName = true)]
        public string Profile { get; set; }
        #endregion

        protected override void ProcessRecord()
        {
            // If the factory instance is not an IApiTokenManager, the written value is null.
            WriteObject((ApiTokenProviderFactory.Instance as IApiTokenManager)?.SetCurrentProfile(Profile));
        }

        #endregion
    }
}
