/*
 * Writes a fresh, empty BatchUpdate to the pipeline so later cmdlets can gather changes into it
 * through their Batch parameter.
 */
using System.Management.Automation;

namespace ZalriVio.PowerShell.User.Cmdlets
{
    [Cmdlet(VerbsCommon.New, "CUBatchUpdate")]
    public class CreateBatch : PSCmdlet
    {
        #region Checkpoint
        #region Protected Methods
        protected override void ProcessRecord()
        {
            WriteObject(new BatchUpdate());
        }

        #endregion
        #endregion
    }
}
