using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Supplies the interaction handlers (the user-side parts of instructions) that an
    /// interaction manager serves by instruction id.
    /// </summary>
    public interface IActionInteractionsProvider
    {
        IEnumerable<IActionInteractionHandler> GetActionInteractionHandlers();
    }
}
