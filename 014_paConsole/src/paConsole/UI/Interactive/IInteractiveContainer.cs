/*
 * Lists interactive operations with a title and description, and runs a chosen operation with a
 * cache flag.
 */
using CalnoRix.ZalriVio.Client.Interactive;

namespace paConsole.UI.Interactive
{
    public interface IInteractiveContainer
    {
        InteractiveOperationCollection GetInteractiveOperations();
        string sTitle { get; }
        string sDescription { get; }

        void InvokeInteractiveOperation(InteractiveOperation oOperation, bool isEnableCache);
    }
}
