/*
 * Holds six independent nullable integer counts, each exposed through a property that only reads
 * or writes its own backing field, with no validation, locking or arithmetic.
 */
namespace FolderTreeSync
{
    internal class ActionCounters
    {
        /// <summary>
        /// All six fields start as null, not zero, so an untouched counter can be told apart from
        /// one explicitly set to 0.
        /// </summary>
        private int? actionsExecutingDroppedCount;
        private int? actionsOperationsDroppedCount;
        private int? actionsOperationEnqueue;
        private int? actionsExecutingAdded;
        private int? actionsExecutingFailed;
        private int? actionsMonitorTimeoutCount;

        public int? ActionsExecutingDroppedCount
        {
            get { return this.actionsExecutingDroppedCount; }
            set { this.actionsExecutingDroppedCount = value; }
        }

        public int? ActionsOperationsDroppedCount
        {
            get { return this.actionsOperationsDroppedCount; }
            set { this.actionsOperationsDroppedCount = value; }
        }

        public int? ActionsOperationEnqueue
        {
            get { return this.actionsOperationEnqueue; }
            set { this.actionsOperationEnqueue = value; }
        }

        public int? ActionsExecutingAdded
        {
            get { return this.actionsExecutingAdded; }
            set { this.actionsExecutingAdded = value; }
        }

        public int? ActionsExecutingFailed
        {
            get { return this.actionsExecutingFailed; }
            set { this.actionsExecutingFailed = value; }
        }

        /// <summary>
        /// With C# lifted arithmetic, adding 1 to a null count yields null, so a caller must seed
        /// any counter here with 0 before incrementing it.
        /// </summary>
        public int? ActionsMonitorTimeoutCount
        {
            get { return this.actionsMonitorTimeoutCount; }
            set { this.actionsMonitorTimeoutCount = value; }
        }
    }
}
