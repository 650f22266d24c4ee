namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// What the console runs when the user starts an instruction or a procedure on records: a
    /// root procedure whose actions (one procedure a record) run side by side.
    /// </summary>
    public class Operation : ASyncProcedure
    {
        public Operation(ISendActions consoleActionManager)
            : base(consoleActionManager, null)
        {
        }

        /// <summary>
        /// The node that shows the operation in the console's actions tree.
        /// </summary>
        public object Node { get; set; }

        /// <summary>
        /// Set by a handler whose actions need no progress button; with ShowInProgressOnlyOnError
        /// the button shows only when the operation fails.
        /// </summary>
        public bool DismissFromActionProgressBar { get; set; }

        public bool ShowInProgressOnlyOnError { get; set; }
    }
}
