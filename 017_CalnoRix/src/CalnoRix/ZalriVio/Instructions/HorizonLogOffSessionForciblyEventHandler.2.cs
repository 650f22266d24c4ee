/*
 * Sets Command to LogOffSessionForcibly on a created Horizon action, once GetActionProperties has
 * resolved its connection and target agent.
 */
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Instructions
{
    public class HorizonLogOffSessionForciblyEventHandler : HorizonActionEventHandler
    {
       
        public HorizonLogOffSessionForciblyEventHandler()
        {

        }
       
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // Returns early, with no Command and no base call, when no connection is found.
            if (!GetActionProperties(e))
                return;
            e.Action.SetProperty("Command", "LogOffSessionForcibly");

            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Log off session forcibly";
        }
    }
}
