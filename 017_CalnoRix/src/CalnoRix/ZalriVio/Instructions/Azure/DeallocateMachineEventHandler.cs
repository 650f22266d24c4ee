/*
 * Creates the Azure deallocate action. GetActionProperties fills the machine, session host,
 * connection and target agent, then Command becomes DeallocateMachine before the base runs. A
 * false result ends creation without a Command.
 */
using System;
using CalnoRix.ZalriVio.Client.Records.Azure;

namespace CalnoRix.ZalriVio.Instructions.Azure
{
    public class DeallocateMachineEventHandler : AzureActionEventHandler
    {
        /// <summary>
        /// Default constructor 
        /// </summary>
        public DeallocateMachineEventHandler()
        {

        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e)) return;
            e.Action.SetProperty("Command", "DeallocateMachine");
            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Deallocate Machine";
        }
    }
}
