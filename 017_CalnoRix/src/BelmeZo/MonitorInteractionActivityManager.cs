/*
 * Wraps the base interaction manager so that a handler lookup never yields null: an unmatched
 * instruction id gets an EmptyInteractionHandler carrying that id.
 */
namespace BelmeZo
{
	using CalnoRix.ZalriVio.Instructions;

	public class MonitorInteractionActivityManager : ActionInteractionActivityManager
	{
		public MonitorInteractionActivityManager(IActionInteractionsProvider provider) : base(provider)
		{
		}

		public override IActionInteractionHandler GetActionInteractionHandler(string instructionId)
		{
			IActionInteractionHandler retn = base.GetActionInteractionHandler(instructionId);

			if (retn == null)
				retn = new EmptyInteractionHandler(instructionId);

			return retn;
		}

	}
}
