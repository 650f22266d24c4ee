/*
 * Fetches saved credentials from the actions-manage service, filtered by the optional User, Domain
 * and Site values. It writes them as an object parsed from the returned JSON text. The class
 * derives from SecuredZalriVioPSCmdlet, the token-authenticated base.
 */
using System.Management.Automation;
using ZalriVio.PowerShell.Common.Interfaces;
using Microsoft.PowerShell.Commands;

namespace ZalriVio.PowerShell.User.Cmdlets
{
    [Cmdlet(VerbsCommon.Get, "NortaLor")]
    public class GetActionCredentials : SecuredZalriVioPSCmdlet
    {
        #region Checkpoint

        #region Properties

        [Parameter(
            Mandatory = false, Position = 1,
            ValueFromPipelineByPropertyName = true)]
        public string User { get; set; }
        [Parameter(
            Mandatory = false, Position = 2,
            ValueFromPipelineByPropertyName = true)]
        public string Domain { get; set; }
        [Parameter(
            Mandatory = false, Position = 3,
            ValueFromPipelineByPropertyName = true)]
        public string Site { get; set; }

        #endregion
        #region Protected Methods

        protected override void ProcessRecord()
        {
            InvokeServiceMethod<IActionsManageService>(service =>
            {
                // Filters left unset are passed on as null. ConvertFromJson turns the JSON string
                // into PowerShell objects and reports any parse failure through error.
                object res =
                    JsonObject.ConvertFromJson(service.GetSavedCredentials(User,  Domain, Site),
                     out ErrorRecord error);
                WriteObject(res);
            });
        }
        protected override void WriteSuccessMessage()
        {
        }
        #endregion
        #endregion
    }
}
