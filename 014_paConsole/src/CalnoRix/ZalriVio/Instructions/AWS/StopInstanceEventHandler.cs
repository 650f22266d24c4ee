/*
 * On creation, sets Command to the stop command, calls AddMachinesForDisconnect, then the base
 * handler; on completion, calls DisconnectMachines before the base completion logic.
 */
namespace CalnoRix.ZalriVio.Instructions.AWS
{
	public class StopInstanceEventHandler : AWSActionEventHandler
	{
		public StopInstanceEventHandler(): base(){}

		public override void OnActionCreated(CalnoRix.ZalriVio.Client.ActionCreatedEventArgs e)
		{
			// A false result skips everything below, including the base handler.
			if (GetActionProperties(e) == false)
			{
				return;
			}

			e.Action.SetProperty("Command",AWSActionEventHandler.StopCommand);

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
