using log4net;
using CalnoRix.ZalriVio.Client.Records;
using System;
using System.Reflection;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Represents a handler for tracert diagnostics instructions.
    /// </summary>
    public class TraceDiagnosticsInstructionEventHandler : BaseDiagnosticsInstructionEventHandler
    {
        /// <summary>
        /// The instance of the logger.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Initializes a new instance of the <see cref="TraceDiagnosticsInstructionEventHandler"/> class.
        /// </summary>
        public TraceDiagnosticsInstructionEventHandler()
        {
        }

        /// <summary>
        /// Handles the ActionCreated event.
        /// </summary>
        /// <param name="e">The information associated with the event.</param>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // The record may not be a paRecord, in which case the cast yields null and the lookup
            // decides what comes back; an empty or null name stops the action below.
            var recordFqdn = RecordUtils.GetMachineOrVMFqdn(e.Record as paRecord);

            if (string.IsNullOrEmpty(recordFqdn))
            {
                // The log text speaks of ping, but this path is reached only when no machine or VM
                // name was resolved for the record.
                Logger.WarnFormat("Unexpected error occurred during ping remote computer.\r\nComputer was not found.\r\nTime: {0}", DateTime.UtcNow.ToLocalTime().ToString());
                // Throwing here keeps the base handler from running with no diagnostics arguments
                // set.
                throw new Exception("Target machine wasn't found");
            }

            // With a name of host1.example.local the argument becomes "/k tracert
            // host1.example.local"; /k keeps the command window open after tracert ends.
            var argument = string.Format("/k tracert {0}", recordFqdn);

            e.Action.SetProperty("diagnosticsArgs", argument);

            // tracert diagnostics type.
            e.Action.SetProperty("diagnosticsType", 6);

            // Called last so the base handler sees both diagnostics properties already set.
            base.OnActionCreated(e);
        }
    }
}
