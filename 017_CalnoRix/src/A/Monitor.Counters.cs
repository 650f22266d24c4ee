/*
 * Groups nullable counters for action execution: dropped, enqueued, added, failed and timed-out
 * counts. Each stays null until a caller assigns it.
 */
namespace A
{
    /// <summary>
    /// Counters of actions executioner 
    /// </summary>
    class DWW
    {
        public int? ActionsExecutingDroppedCount { get; set; } = null;
        public int? ActionsOperationsDroppedCount { get; set; } = null;
        public int? ActionsOperationEnqueue { get; set; } = null;
        public int? ActionsExecutingAdded { get; set; } = null;
        public int? ActionsExecutingFailed { get; set; } = null;
        public int? ActionsMonitorTimeoutCount { get; set; } = null;
    }
}
