/*
 * Creates the Azure stop action. GetActionProperties fills the machine, session host, connection
 * and target agent, then Command becomes StopMachine before the base runs. A false result ends
 * creation without a Command.
 */
using System;
using CalnoRix.ZalriVio.Client.Records.Azure;

namespace CalnoRix.ZalriVio.Instructions.Azure
{
    public class StopMachineEventHandler : AzureActionEventHandler
    {
        /// <summary>
        /// Default constructor 
        /// </summary>
        public StopMachineEventHandler()
        {

        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e)) return;
            e.Action.SetProperty("Command", "StopMachine");
            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Stop Machine";
        }
    }
}
