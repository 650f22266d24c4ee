using System.Collections;
using System.ComponentModel;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Raised when the user invokes an action on the records selected in the console. A handler
    /// may fill the action's properties, or set Cancel with the reason to stop the action.
    /// </summary>
    public class ActionInvokedOnSelectedRecordsEventArgs : CancelEventArgs
    {
        public ActionInvokedOnSelectedRecordsEventArgs(IEnumerable selectedRecords, ActionPropertyBag propertyBag, bool userInteractive, IActionsUIPromptProvider promptProvider = null)
        {
            SelectedRecords = selectedRecords;
            PropertyBag = propertyBag;
            UserInteractive = userInteractive;
            PromptProvider = promptProvider;
        }

        /// <summary>
        /// Asks the console's user through its prompt provider. With no user there (not
        /// interactive, or no provider), nobody answers and None comes back.
        /// </summary>
        public UserOptions Prompt(string message, string caption = "ZalriVio", PromptLevel level = PromptLevel.Info, UserOptions options = UserOptions.OK, CachedPromptReply cachedReply = null)
        {
            if (!UserInteractive || PromptProvider == null)
                return UserOptions.None;
            return PromptProvider.Prompt(message, caption, level, options, cachedReply);
        }

        /// <summary>
        /// Asks the user for the credentials to run the action with; null when cancelled or when
        /// no user is there.
        /// </summary>
        public KeyChainItem PromptForCreds(string caption, string message, string hint = null, bool cloudCreds = false)
        {
            if (!UserInteractive || PromptProvider == null)
                return null;
            return PromptProvider.PromptForCreds(caption, message, hint, cloudCreds);
        }

        /// <summary>
        /// Asks the console's user on the action's behalf; null where no console is.
        /// </summary>
        public IActionsUIPromptProvider PromptProvider { get; private set; }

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
