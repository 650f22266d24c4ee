/*
 * Decides whether changing the account on a connection needs a warning, and prepares the account
 * combo box list for the connection. HasWarning compares the stored key chain id and account name
 * with the newly chosen KeyChainItem. It sets the ref warning text and returns true, or clears it
 * and returns false. InitComboBoxWithNull looks up the connection's current run-as account. If the
 * lookup finds nothing, it puts a placeholder item at the top of the list, reusing the caller's
 * placeholder across calls. In both cases it then resets ObtainingCount on the list's KeyChainItem
 * entries.
 */
namespace paConsole.UI
{
    using CalnoRix.ZalriVio.Config.Interfaces;
    using CalnoRix.Controls.Credentials;
    using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
    using System.Linq;

    public class ConnectionSettingsUIHelper
    {
        public static bool HasWarning(IExtensionConfiguration item, KeyChainItem newKeyChainItem, ref string warning)
        {
            // A null item passes null for both the id and the name, so a shared new item with a
            // non-null Key gets the shared warning.
            return HasWarning(item?.KeyChainId, item?.AccountName, newKeyChainItem, ref warning);
        }
        public static bool HasWarning(string oldKeyChainId, string oldUserName, KeyChainItem newKeyChainItem, ref string warning)
        {
            const string sharedWarning = "Changing the account for this connection will affect everyone in the organization";
            const string localWarning = "Changing the account for this connection will affect everyone in the organization and will require a local credentials mapping.";

            if (newKeyChainItem != null)
            {
                // The user name matters only in the non-shared branch below.
                var newUserName = newKeyChainItem.GetUserNameForNotOnlyWindows();

                // Choosing the same shared item again (same Key as the stored id) gives no
                // warning.
                if (newKeyChainItem.IsShared && newKeyChainItem.Key != oldKeyChainId)
                {
                    warning = sharedWarning;
                    return true;
                }

                // Example: old name "svc" with a null old id, and a local item named "SVC", gives
                // no warning. The same names with an old id "k1" give the local warning.
                if (!newKeyChainItem.IsShared && !(string.Equals(oldUserName, newUserName, System.StringComparison.OrdinalIgnoreCase) && oldKeyChainId == null))
                {
                    warning = localWarning;
                    return true;
                }
            }
            // A null new item always ends here, so the ref warning is cleared and not left stale.
            warning = null;
            return false;
        }

        public static void InitComboBoxWithNull(
            bool editMode,
            IExtensionConfiguration original,
            ComboBoxItemsEventArg e,
            ref NullKeyChainItem nullKeyChainItem)
        {
            if (!editMode)
                return;
            // The caller must pass a non-null original here, because its fields are read directly.
            InitComboBoxWithNull(original.KeyChainId, original.CredsPreferenceId, original.AccountName, e, ref nullKeyChainItem);
        }

        /// <summary>
        /// In edit mode - add the missing account. unless we have already its place 
        /// </summary>
        public static void InitComboBoxWithNull(
            bool editMode,
            string keyChainId,
            string credsPreferenceId,
            string accountName,
            ComboBoxItemsEventArg e,
            ref NullKeyChainItem nullKeyChainItem)
        {
            if (!editMode)
                return;

            InitComboBoxWithNull(keyChainId, credsPreferenceId, accountName, e, ref nullKeyChainItem);
        }

        public static void InitComboBoxWithNull(
            string keyChainId,
            string credsPreferenceId,
            string accountName,
            ComboBoxItemsEventArg e,
            ref NullKeyChainItem nullKeyChainItem)
        {
            // Tries three lookups in order: the first item of the chain with the stored id, then
            // the first chain matching the preference id, then a match on account name plus
            // preference id. The first non-null result wins.
            var currentRunAs = KeyChainFactory.Instance.GetKeyChain(keyChainId)?.GetItems().FirstOrDefault() ??
                                KeyChainFactory.Instance.FindKeyChains(credsPreferenceId).FirstOrDefault() ??
                                KeyChainFactory.Instance.FindKeyChain(accountName, credsPreferenceId);

            if (currentRunAs == null) //* Add a dummy item to mean currently missing account..
            {
                // The placeholder is created once and kept by the caller through ref, so repeated
                // calls insert the same instance.
                if (nullKeyChainItem == null)
                    nullKeyChainItem = new NullKeyChainItem(accountName, false, credsPreferenceId);
                e.Items.Insert(0, nullKeyChainItem);
            }

            // This runs whether or not a placeholder was inserted, so every KeyChainItem in the
            // list starts with ObtainingCount 0.
            e.Items.ForEach(i => { if (i is KeyChainItem kci) kci.ObtainingCount = 0; });
        }
    }
}
