/*
 * Shows the per-item results stored in a batch after it ran. Failed items are always written, and
 * successful ones only with -ShowSuccess. Each item is wrapped so that its default view shows the
 * four listed columns.
 */
using System.Management.Automation;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets
{
    [Cmdlet(VerbsCommon.Show, "CUBatchResult")]
    public class ShowBatchDetails : PSCmdlet
    {
        #region Checkpoint

        #region Properties

        [Parameter(Mandatory = true, Position = 1,
            ValueFromPipelineByPropertyName = true)]
        public BatchUpdate Batch { get; set; }

        [Parameter(Mandatory = false, Position = 2)]
        public SwitchParameter ShowSuccess
        {
            get { return withSuccess; }
            set { withSuccess = value; }
        }

        #endregion
        #region Protected Methods

        protected override void ProcessRecord()
        {
            var result = Batch?.GetResult();
            // A null batch, or one with no result applied yet, writes nothing.
            if (result == null)
                return;
            string[] properties = new string[] { "ActionName", "IsSuccess", "Subject", "ErrorDescription" };
            result.Items.ForEach(i => {
                // With 5 items of which 2 failed, 2 are written, or all 5 with -ShowSuccess.
                if (i.IsSuccess && !withSuccess)
                    return;
                var p = ZalriVioPSCmdlet.SetDefaultProperties(i, properties);
                WriteObject(p);
            });
        }
        #endregion
        #endregion

        private bool withSuccess;
    }
}
