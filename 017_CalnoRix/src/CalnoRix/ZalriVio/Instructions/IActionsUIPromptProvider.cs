using CalnoRix.Core.CalnoRix.Crypto.KeyChain;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Asks the console's user on behalf of an action handler: a question with buttons, or the
    /// credentials to run the action with (null when the user cancels).
    /// </summary>
    public interface IActionsUIPromptProvider
    {
        UserOptions Prompt(string message, string caption, PromptLevel level, UserOptions options, CachedPromptReply cachedReply = null);

        KeyChainItem PromptForCreds(string caption, string message, string hint = null, bool cloudCreds = false);
    }
}
