/*
 * String names of the actions API operations, kept together in one static class so handlers and
 * callers match requests against the same values, with separate names for the synchronous and the
 * asynchronous run.
 */
namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    public static class ActionsApiNames
    {
        
        /// <summary>
        /// Being const, these strings are copied into every assembly that references them, so a
        /// changed value only takes effect there after that assembly is rebuilt.
        /// </summary>
        public const string ListAllActions = "list-all";
        public const string ListActions = "list-actions";
        public const string ListCredentials = "list-action-creds";        
        public const string ComposeAction = "create-action";
        public const string RunActions = "run-action";
        public const string RunActionsAsync = "run-action-async";
        public const string SendMessage = "send-message";
        public const string GetSignature = "get-signature";
        public const string ListRunningActions = "list-running-actions";

    }

}
