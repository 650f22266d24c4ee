namespace paConsole.UI
{
    using CalnoRix.Core.CalnoRix.Crypto.KeyChain;

    /// <summary>
    /// The entry a credentials picker shows for an account that no key chain holds any more: it
    /// is listed under the account name, so a setting being edited still shows the account it was
    /// saved with.
    /// </summary>
    public class NullKeyChainItem : KeyChainItem
    {
        public NullKeyChainItem(string accountName, bool isShared, string credsPreferenceId)
        {
            FriendlyName = accountName;
            IsShared = isShared;
            CredsPreferenceId = credsPreferenceId;
        }

        public string CredsPreferenceId { get; }
    }
}
