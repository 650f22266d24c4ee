/*
 * Resolves a handler by instruction id through the base manager. When the base returns null, it
 * substitutes an EmptyInteractionHandler built from that id, so callers get an object back.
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
			IActionInteractionHandler actionInteractionHandler = base.GetActionInteractionHandler(instructionId);
			if (actionInteractionHandler == null)
			{
				actionInteractionHandler = new EmptyInteractionHandler(instructionId);
			}

			return actionInteractionHandler;
		}
	}
}
