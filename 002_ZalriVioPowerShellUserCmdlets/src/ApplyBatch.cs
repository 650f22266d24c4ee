/*
 * Runs a batch that other cmdlets filled, through the inherited ExecuteBatch, and passes whether
 * the WaitForComputerUpdate switch was given. A failed batch result becomes a terminating error.
 * Otherwise the per-item results are counted into a one-line summary.
 */
using System;
using System.Linq;
using System.Management.Automation;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets
{
    [Cmdlet(VerbsData.Publish, "CUUpdates")]
    public class ApplyBatch : ZalriVioPSCmdlet
    {
        #region Checkpoint

        #region Properties

        [Parameter(Mandatory = true, Position = 1,
            ValueFromPipelineByPropertyName = true)]
        public BatchUpdate Batch { get; set; }

        [Parameter(Mandatory = false, Position = 2,
            ValueFromPipelineByPropertyName = true)]
        public SwitchParameter WaitForComputerUpdate { get; set; }

        #endregion
        #region Protected Methods

        protected override void ProcessRecord()
        {
            var result = ExecuteBatch(Batch, WaitForComputerUpdate.IsPresent);

            if (!result.IsSuccess)
            {
                var exception = new Exception(result.ErrorDescription);
                // The error id is the name of the ConfigurationErrorCodes member that matches
                // ErrorCode. A code with no matching member shows as its number.
                var error = new ErrorRecord(exception, ((ConfigurationErrorCodes)result.ErrorCode).ToString(), ErrorCategory.NotSpecified, null);
                ThrowTerminatingError(error);
                return;
            }

            var count = result.Items.Count();
            var errorCount = result.Items.Where(i => !i.IsSuccess).Count();
            // An empty Items list writes nothing. With, say, 3 items of which 1 failed, the errors
            // message is written. Show-CUBatchResult lists the individual items.
            if (count > 0)
            {
                if (errorCount == 0)
                {
                    WriteObject("Command completed successfully.");
                }
                else
                {
                    WriteObject("Command completed with errors.");
                }
            }
        }

        protected override void WriteSuccessMessage()
        {
        }
        #endregion
        #endregion
    }
}
