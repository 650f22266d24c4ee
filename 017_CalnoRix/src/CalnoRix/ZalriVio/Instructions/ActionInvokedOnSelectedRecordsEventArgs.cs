using System.Collections;
using System.ComponentModel;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Raised when the user invokes an action on the records selected in the console. A handler
    /// may fill the action's properties, or set Cancel with the reason to stop the action.
    /// </summary>
    public class ActionInvokedOnSelectedRecordsEventArgs : CancelEventArgs
    {
        public ActionInvokedOnSelectedRecordsEventArgs(IEnumerable selectedRecords, ActionPropertyBag propertyBag, bool userInteractive)
        {
            SelectedRecords = selectedRecords;
            PropertyBag = propertyBag;
            UserInteractive = userInteractive;
        }

        /// <summary>
        /// The records the action was invoked on.
        /// </summary>
        public IEnumerable SelectedRecords { get; set; }

        /// <summary>
        /// The properties the action will run with.
        /// </summary>
        public ActionPropertyBag PropertyBag { get; private set; }

        /// <summary>
        /// False when no user is there to answer a prompt, such as when the action runs from a
        /// trigger or the API.
        /// </summary>
        public bool UserInteractive { get; private set; }

        /// <summary>
        /// Why the action was cancelled, shown to the user.
        /// </summary>
        public string CancleReason { get; set; }

        /// <summary>
        /// Set by a handler that changed the selection.
        /// </summary>
        public bool CollectionChanged { get; set; }

        /// <summary>
        /// The operation the action runs in, which a handler may hide from the progress bar.
        /// </summary>
        public Operation Operation { get; set; }
    }
}
