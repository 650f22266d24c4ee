/*
 * Sets Command to LogOffSession on a created Horizon action, after the base GetActionProperties
 * has filled in the ids and target agent.
 */
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Instructions
{
    public class HorizonLogOffSessionEventHandler : HorizonActionEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HorizonLogOffSessionEventHandler"/> class.
        /// </summary>
        public HorizonLogOffSessionEventHandler()
        {

        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // If no connection is resolved, the method returns before setting Command or calling
            // the base handler.
            if (!GetActionProperties(e))
                return;
            e.Action.SetProperty("Command", "LogOffSession");

            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Log off session";
        }
    }
}
