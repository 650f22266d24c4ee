namespace CalnoRix.ZalriVio.Instructions.Azure
{
    /// <summary>
    /// Enable Drain Mode for an Azure Virtual Desktop session host control action
    /// </summary>
    public class AvdEnableDrainModeForSessionHostEventHandler : AzureActionEventHandler
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AvdEnableDrainModeForSessionHostEventHandler()
        {
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // When the properties cannot be read, the command is not set and the base handler is
            // skipped.
            if (!GetActionProperties(e))
                return;

            // The command name is the only difference from the disable handler and must match what
            // the receiver expects.
            e.Action.SetProperty("Command", "AvdEnableDrainModeForSessionHost");

            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId)
        {
            return "AVD - Enable Drain Mode";
        }
    }
}
