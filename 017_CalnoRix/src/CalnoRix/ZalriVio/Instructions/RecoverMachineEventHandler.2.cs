/*
 * Sets Command to RecoverMachine on a created Horizon machine action, after GetActionProperties
 * has filled in MachineId and the target agent.
 */
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RecoverMachineEventHandler : HorizonActionEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RecoverMachineEventHandler"/> class.
        /// </summary>
        public RecoverMachineEventHandler()
        {

        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // When no connection is resolved, the action gets no Command and the base
            // OnActionCreated does not run.
            if (!GetActionProperties(e))
                return;
            e.Action.SetProperty("Command", "RecoverMachine");

            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Recover machine";
        }
    }
}
