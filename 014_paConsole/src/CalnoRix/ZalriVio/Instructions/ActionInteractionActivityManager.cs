using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Finds the interaction handler of an instruction among the handlers its provider supplies,
    /// taken once when the manager is made. Ids are matched exactly as written; the first handler
    /// of an id wins. An unknown id gives null, which the console and monitor managers replace.
    /// </summary>
    public class ActionInteractionActivityManager : IActionInteractionActivityManager
    {
        private readonly Dictionary<string, IActionInteractionHandler> _handlers =
            new Dictionary<string, IActionInteractionHandler>(StringComparer.Ordinal);

        public ActionInteractionActivityManager(IActionInteractionsProvider provider)
        {
            foreach (IActionInteractionHandler handler in provider.GetActionInteractionHandlers())
            {
                if (!_handlers.ContainsKey(handler.InstructionId))
                {
                    _handlers.Add(handler.InstructionId, handler);
                }
            }
        }

        public virtual IActionInteractionHandler GetActionInteractionHandler(string instructionId)
        {
            IActionInteractionHandler handler;
            return instructionId != null && _handlers.TryGetValue(instructionId, out handler) ? handler : null;
        }
    }
}
