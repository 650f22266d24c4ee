/*
 * Stores the given token under the optional profile through IApiTokenManager and writes nothing to
 * the pipeline.
 */
using System.Management.Automation;
using ZalriVio.PowerShell.Common.ApiToken;


namespace ZalriVio.PowerShell.Common.APIToken
{
    [Cmdlet(VerbsCommon.Set, "CUAPIToken")]
    public class SetApiToken : PSCmdlet
    {
        #region Properties

        [Parameter(
            Mandatory = true, Position = 1,
            ValueFromPipelineByPropertyName = true)]
        public string Token { get; set; }
        [Parameter(
            Mandatory = false, Position = 2,
            ValueFromPipelineByPropertyName = true)]
        public string Profile { get; set; }

        #endregion

        /// <summary>
        /// When the factory instance is not an IApiTokenManager, the conditional call is skipped
        /// and the token is not stored, with no error raised.
        /// </summary>
        protected override void ProcessRecord()
        {
            (ApiTokenProviderFactory.Instance as IApiTokenManager)?.SaveToken(Token,Profile);
        }
    }
}
