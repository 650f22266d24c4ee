/*
 * Resolves action interaction handlers, and falls back to a console handler when the base manager
 * has none for an instruction id.
 */
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl
{
	public class ConsoleActionInteractionActivityManager : ActionInteractionActivityManager
	{
		private ConsoleUIHandler _handler;
		public ConsoleActionInteractionActivityManager(IActionInteractionsProvider provider)
            : base(provider)
		{
			_handler = new ConsoleUIHandler(string.Empty);
		}

		public override IActionInteractionHandler GetActionInteractionHandler(string instructionId)
		{
			// A null from the base lookup means no handler is registered for the id, so the
			// fallback returns a DefaultUIHandler that is cached per id.
			return base.GetActionInteractionHandler(instructionId) ?? _handler.GetConsoleUIHandler(instructionId);
		}
	}
}
