/*
 * Extends IActionInteractionHandler with a membership check for a session record.
 */
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Instructions
{
    public interface IChatActionInteractionHandler : IActionInteractionHandler
    {
        bool ContainsRecord(paSessionRecord item);
    }
}
