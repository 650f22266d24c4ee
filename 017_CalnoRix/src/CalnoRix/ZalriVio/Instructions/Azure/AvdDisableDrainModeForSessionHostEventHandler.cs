namespace CalnoRix.ZalriVio.Instructions.Azure
{
    /// <summary>
    /// Disable Drain Mode for an Azure Virtual Desktop session host control action
    /// </summary>
    public class AvdDisableDrainModeForSessionHostEventHandler : AzureActionEventHandler
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AvdDisableDrainModeForSessionHostEventHandler()
        {
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // When the properties cannot be read, the command is not set and the base handler is
            // skipped.
            if (!GetActionProperties(e))
                return;

            // The command name is the only difference from the enable handler and must match what
            // the receiver expects.
            e.Action.SetProperty("Command", "AvdDisableDrainModeForSessionHost");

            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId)
        {
            return "AVD - Disable Drain Mode";
        }
    }
}
