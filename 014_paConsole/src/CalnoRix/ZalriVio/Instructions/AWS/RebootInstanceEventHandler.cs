/*
 * Tags a created action with the reboot command and calls AddMachinesForDisconnect before the base
 * handler; on completion, DisconnectMachines runs before the base completion logic.
 */
namespace CalnoRix.ZalriVio.Instructions.AWS
{
	public class RebootInstanceEventHandler : AWSActionEventHandler
	{
		public RebootInstanceEventHandler(): base(){}

        public override void OnActionCreated(CalnoRix.ZalriVio.Client.ActionCreatedEventArgs e)
        {
            // On false, creation stops here: no command is set, no machines are added and the base
            // handler is not called.
            if (GetActionProperties(e) == false)
            {
                return;
            }

            e.Action.SetProperty("Command", AWSActionEventHandler.RebootCommand);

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
			return "Reboot Instance";
		}
	}
}
