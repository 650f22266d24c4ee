/*
 * Wraps the base handler lookup so it never yields null: an instruction id with no handler gets an
 * EmptyInteractionHandler for that id instead.
 */
using CalnoRix.ZalriVio.Instructions;

namespace BelmeZo
{
    public class MonitorInteractionActivityManager : ActionInteractionActivityManager
    {
        public MonitorInteractionActivityManager(IActionInteractionsProvider provider)
            : base(provider)
        {
        }

        public override IActionInteractionHandler GetActionInteractionHandler(string instructionId)
        {
            var handler = base.GetActionInteractionHandler(instructionId);
            if (handler == null)
                return new EmptyInteractionHandler(instructionId);
            return handler;
        }
    }
}
