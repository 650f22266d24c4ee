/*
 * Looks up the signature of a single action through the actions-manage service, inside the
 * inherited InvokeServiceMethod, and writes the result unchanged. WriteSuccessMessage adds
 * nothing.
 */
using System.Management.Automation;
using ZalriVio.PowerShell.Common.Interfaces;

namespace ZalriVio.PowerShell.User.Cmdlets
{
    [Cmdlet(VerbsCommon.Get, "CUActionSignature")]
    public class GetActionSignature : ZalriVioPSCmdlet
    {
        #region Checkpoint

        #region Properties

        /// <summary>
        /// Mandatory. It also binds from a piped object's ActionId property, so a stream of ids
        /// gets one lookup per record.
        /// </summary>
        [Parameter(
            Mandatory = true, Position = 1,
            ValueFromPipelineByPropertyName = true)]
        public string ActionId { get; set; }

        #endregion
        #region Protected Methods

        protected override void ProcessRecord()
        {
            InvokeServiceMethod<IActionsManageService>(service =>
            {
                var actionSignature = service.GetActionSignature(ActionId);
                WriteObject(actionSignature);
            });
        }

        protected override void WriteSuccessMessage()
        {
        }
        #endregion
        #endregion
    }
}
