/*
 * A do-nothing interaction handler that only stores and reports its instruction id.
 * MonitorInteractionActivityManager returns it when no registered handler matches, and its action
 * and message callbacks have empty bodies.
 */
namespace BelmeZo
{
	using CalnoRix.ZalriVio.Instructions;

	public class EmptyInteractionHandler : IActionInteractionHandler
	{
		private readonly string instructionId;

		public EmptyInteractionHandler(string instructionId)
		{
			this.instructionId = instructionId;
		}

		public void OnActionDone(paAction oAction)
		{
		}

		public void OnActionCreated(ActionCreatedEventArgs e)
		{
		}

		public void OnMessageReceived(paAction oMessage)
		{
		}

		public string InstructionId => this.instructionId;

		public void Abort(paAction oAction)
		{
		}

        public void OnActionStarted(paAction action)
        {
            
        }
    }
}
