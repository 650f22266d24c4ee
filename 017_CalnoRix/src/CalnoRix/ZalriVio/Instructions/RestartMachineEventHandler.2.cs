/*
 * Sets Command to RestartMachine on a created Horizon machine action, after GetActionProperties
 * has filled in MachineId and the target agent.
 */
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RestartMachineEventHandler : HorizonActionEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RestartMachineEventHandler"/> class.
        /// </summary>
        public RestartMachineEventHandler()
        {

        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // When no connection is resolved, the action gets no Command and the base
            // OnActionCreated does not run.
            if (!GetActionProperties(e))
                return;
            e.Action.SetProperty("Command", "RestartMachine");

            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Restart machine";
        }
    }
}
