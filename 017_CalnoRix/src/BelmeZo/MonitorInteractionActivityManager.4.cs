/*
 * Extends ActionInteractionActivityManager so a handler lookup never yields null. When the base
 * has no handler for an instruction id, a new EmptyInteractionHandler for that id is returned,
 * created afresh on each such call.
 */
using CalnoRix.ZalriVio.Instructions;

namespace BelmeZo
{
	public class MonitorInteractionActivityManager : ActionInteractionActivityManager
	{
		public MonitorInteractionActivityManager(IActionInteractionsProvider provider) : base(provider)
		{
		}

		public override IActionInteractionHandler GetActionInteractionHandler(string instructionId)
		{
			IActionInteractionHandler actionInteractionHandler =
				base.GetActionInteractionHandler(instructionId);

			if (actionInteractionHandler == null)
			{
				actionInteractionHandler = new EmptyInteractionHandler(instructionId);
			}

			return actionInteractionHandler;
		}
	}
}
