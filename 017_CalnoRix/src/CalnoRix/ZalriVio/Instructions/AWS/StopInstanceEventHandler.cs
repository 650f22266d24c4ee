/*
 * Creates the AWS stop action and registers the machine for disconnection before the base adds
 * credentials. On completion, DisconnectMachines disconnects the machine on success or drops the
 * registration, then the base completion logic runs.
 */
using System;
using CalnoRix.ZalriVio.Client.Records.AWS;

namespace CalnoRix.ZalriVio.Instructions.AWS
{
    public class StopInstanceEventHandler : AWSActionEventHandler
    {
        /// <summary>
        /// Default constructor 
        /// </summary>
        public StopInstanceEventHandler()
        {

        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e)) return;
            e.Action.SetProperty("Command", StopCommand);
            AddMachinesForDisconnect(e);
            base.OnActionCreated(e);
        }

        public override void OnActionDone(paAction oAction)
        {
            DisconnectMachines(oAction);
            base.OnActionDone(oAction);
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Stop Instance";
        }
    }
}
