/*
 * Turns a created Horizon action into the DisconnectSession command, using the base
 * GetActionProperties to set the target ids and agent.
 */
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Instructions
{
    public class HorizonDisconnectSessionEventHandler : HorizonActionEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HorizonDisconnectSessionEventHandler"/> class.
        /// </summary>
        public HorizonDisconnectSessionEventHandler()
        {

        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // Without a resolved connection, Command stays unset and the base OnActionCreated is
            // skipped.
            if (!GetActionProperties(e))
                return;

            e.Action.SetProperty("Command", "DisconnectSession");

            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Disconnect session";
        }
    }
}
