/*
 * Registers keychain preferences for connection configurations, decides whether a changed keychain
 * item concerns a configuration, and clears references to a removed keychain id. It also checks
 * and completes credentials on VM connection settings before connecting. GetKeyChainPreferences
 * picks the preference shape from the configuration's runtime type, and
 * AddOrEditKeyChainPreferences writes each result into the KeyChainFactory singleton. The
 * shared-credential checks match friendly names against keychain items and ask
 * CredentialsPermissionProvider whether each item is allowed. Failures are raised as
 * ExtensionConnectionException, with a reason that IsCredentialsError can classify.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.Folders.Gpu;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Config.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.PasswordChange;

namespace CalnoRix.ZalriVio.Client.PasswordAndCreds
{
    public static class CredentialsHelper
    {
        /// <summary>
        /// The source is a lazy iterator, so each preference is written before the next is built,
        /// and isSharedProvider runs during this loop. A plain configuration with a null KeyChainId
        /// yields nothing, so nothing is written.
        /// </summary>
        public static void AddOrEditKeyChainPreferences(IExtensionConfiguration extensionConfiguration, Func<string, bool> isSharedProvider)
        {
            foreach (var preference in GetKeyChainPreferences(extensionConfiguration, isSharedProvider))
            {
                KeyChainFactory.Instance.AddOrEditKeyChainPreference(preference.preferenceId, preference.preference);
            }
        }

        /// <summary>
        /// The order of the type checks decides the result. A UAG connection item yields two single
        /// preferences even if it also implements the multiple-credentials interface. A
        /// multiple-credentials configuration yields one MultipleKeyChainPreference. Any other
        /// configuration yields a preference only when KeyChainId is not null.
        /// </summary>
        private static IEnumerable<(string preferenceId, IKeyChainPreference preference)> GetKeyChainPreferences(IExtensionConfiguration extensionConfiguration, Func<string, bool> isSharedProvider)
        {
            if (extensionConfiguration is cuXDSiteConnectionItem connectionItem && connectionItem.HorizonUagSettings != null)
            {
                yield return (extensionConfiguration.CredsPreferenceId,
                    new SingleKeyChainPreference
                    {
                        KeyChainId = extensionConfiguration.KeyChainId,
                        IsShared = isSharedProvider(extensionConfiguration.KeyChainId)
                    });
                // The UAG preference gets its own id, so it does not overwrite the main preference
                // stored under CredsPreferenceId.
                yield return (connectionItem.GetUagKeyChainPreferenceId(),
                    new SingleKeyChainPreference
                    {
                        KeyChainId = connectionItem.HorizonUagSettings.KeyChainId,
                        IsShared = isSharedProvider(connectionItem.HorizonUagSettings.KeyChainId)
                    });
            }
            else if (extensionConfiguration is IExtensionConfigurationWithMultipleCredentials extensionConfigurationWithMultipleCredentials)
            {
                yield return (extensionConfiguration.CredsPreferenceId,
                    new MultipleKeyChainPreference
                    {
                        KeyChainIds = extensionConfigurationWithMultipleCredentials.KeyChainIdCollection.ToArray()
                    });
            }
            else if (extensionConfiguration.KeyChainId != null)
            {
                // A hypervisor with at least one GPU data collection host yields a single multiple
                // preference keyed by Url instead of CredsPreferenceId. It combines the main
                // keychain id with each host's SshCredentials.
                if (extensionConfiguration is cuHypervisorConnectionItem cuHypervisorConnectionItem
                    && cuHypervisorConnectionItem.GpuSettings?.GpuDataCollectionHosts?.Count > 0)
                {
                    // The set removes duplicates. For example, main id "A" with hosts using "A"
                    // and "B" produces KeyChainIds {A, B}.
                    var keyChainIds = new HashSet<string> { extensionConfiguration.KeyChainId };
                    var dataCollectionHosts = cuHypervisorConnectionItem.GpuSettings.GpuDataCollectionHosts;
                    if (dataCollectionHosts != null)
                    {
                        // Exceptions while collecting host ids are swallowed, so the preference is
                        // still yielded with at least the main keychain id.
                        try
                        {
                            var ids = dataCollectionHosts.Values.ToList()
                                .Where(l => l != null && !string.IsNullOrEmpty(l.SshCredentials))
                                .Select(l => l.SshCredentials);

                            keyChainIds.AddMany(ids);
                        }
                        catch (Exception)
                        {
                            // ignored
                        }
                    }
                    yield return (extensionConfiguration.Url,
                        new MultipleKeyChainPreference { KeyChainIds = keyChainIds.ToArray() });
                    // Stops the iterator so the single preference below is not also emitted for
                    // this hypervisor.
                    yield break;
                }

                yield return (extensionConfiguration.CredsPreferenceId,
                    new SingleKeyChainPreference
                    {
                        KeyChainId = extensionConfiguration.KeyChainId,
                        IsShared = isSharedProvider(extensionConfiguration.KeyChainId)
                    });
            }
        }

        /// <summary>
        /// Returns true when the changed item matters to this configuration in any of three ways.
        /// It may be listed in the multiple-credentials collection. For other configurations, it
        /// may match the main keychain id or, when none is set, the account name. For a UAG
        /// connection item, it may match the UAG keychain id or username.
        /// </summary>
        public static bool CredentialsWereUpdated(IExtensionConfiguration extensionConfiguration, KeyChainItem keyChainItem)
        {
            if (extensionConfiguration is IExtensionConfigurationWithMultipleCredentials extensionConfigurationWithMultipleCredentials)
            {
                if (extensionConfigurationWithMultipleCredentials.KeyChainIdCollection.Contains(keyChainItem.Key))
                    return true;
            }

            if (!(extensionConfiguration is IExtensionConfigurationWithMultipleCredentials))
            {
                if (IsKeyChainItemCredentialsForId(keyChainItem, extensionConfiguration.KeyChainId,
                    extensionConfiguration.AccountName))
                    return true;
            }

            if (extensionConfiguration is cuXDSiteConnectionItem connectionItem &&
                connectionItem.HorizonUagSettings != null
                && IsKeyChainItemCredentialsForId(keyChainItem, connectionItem.HorizonUagSettings.KeyChainId,
                    connectionItem.HorizonUagSettings.Username))
                return true;

            return false;
        }

        /// <summary>
        /// Matches by key first. Only when no keychain id is set does it fall back to the username.
        /// For example, keyChainId null and username "admin" match an item whose
        /// GetUserNameForNotOnlyWindows returns "admin".
        /// </summary>
        private static bool IsKeyChainItemCredentialsForId(KeyChainItem keyChainItemChanged, string keyChainId, string username)
            => keyChainId == keyChainItemChanged.Key
               || (keyChainId == null && username == keyChainItemChanged.GetUserNameForNotOnlyWindows());

        /// <summary>
        /// Only cuTreeItem configurations are touched, and the changes are queued on
        /// batchFolderUpdate instead of being applied directly. The three checks are independent,
        /// so one call can queue up to three updates for the same connector.
        /// </summary>
        public static void RemoveKeyChains(IExtensionConfiguration extensionConfiguration, string keyChainId, BatchFolderUpdate batchFolderUpdate)
        {
            if (!(extensionConfiguration is cuTreeItem connector))
                return;

            if (extensionConfiguration.KeyChainId == keyChainId)
                batchFolderUpdate.UpdateItem(connector, item => ((IExtensionConfiguration)item).KeyChainId = null);

            if (extensionConfiguration is cuXDSiteConnectionItem xdConnectionItem && xdConnectionItem.HorizonUagSettings != null)
                if (xdConnectionItem.HorizonUagSettings.KeyChainId == keyChainId)
                    batchFolderUpdate.UpdateItem(connector, item => ((cuXDSiteConnectionItem)item).HorizonUagSettings.KeyChainId = null);

            if (extensionConfiguration is IExtensionConfigurationWithMultipleCredentials extensionConfigurationWithMultipleCredentials)
            {
                if (extensionConfigurationWithMultipleCredentials.KeyChainIdCollection.Contains(keyChainId))
                    batchFolderUpdate.UpdateItem(connector, item => ((IExtensionConfigurationWithMultipleCredentials)item).RemoveKeyChainId(keyChainId));
            }
        }

        public static string GetUagKeyChainPreferenceId(this cuXDSiteConnectionItem connectionItem)
            => $"UAG:{connectionItem.CredsPreferenceId}";

        /// <summary>
        /// Fetches the keychain items once and reuses them for both checks. The main credentials
        /// pass if any entry's Item3 names a permitted shared item. The UAG check throws a
        /// different reason, so callers can tell which credentials were refused.
        /// </summary>
        public static void ValidateUsedCredentials(this VMConnectionSettings connectionSettings)
        {
            var sharedCredentialsCollection = KeyChainFactory.Instance.GetAllItems(false);
            if (connectionSettings.GetMainCredentialsAreShared())
            {
                var foundInKeyChain = connectionSettings.CredentialsCollection
                    .Any(item => CheckSharedCredentials(item.Item3, sharedCredentialsCollection));
                if (!foundInKeyChain)
                    throw new ExtensionConnectionException(
                       "Connection refused: You do not have permission to use the credentials for this connection. Please review the Security Policy and ensure the required 'Allow' permission is set.", ExtensionErrorReason.InvalidCredentials);
            }

            // Null UAG settings, or a null CredentialsAreShared, count as not shared and skip the
            // check.
            if (connectionSettings.HorizonUagSettings?.CredentialsAreShared ?? false)
            {
                var foundInKeyChain = CheckSharedCredentials(connectionSettings.HorizonUagSettings.CredentialsFriendlyName, sharedCredentialsCollection);

                if (!foundInKeyChain)
                    throw new ExtensionConnectionException(
                        "Connection refused: You do not have permission to use the credentials for this connection. Please review the Security Policy and ensure the required 'Allow' permission is set.", ExtensionErrorReason.InvalidUagCredentials);
            }
        }

        /// <summary>
        /// Several items can share one friendly name, and the check passes if any of them is shared
        /// and allowed by the permission provider. An empty collection or no name match gives
        /// false.
        /// </summary>
        private static bool CheckSharedCredentials(string sharedCredentialsName, IReadOnlyCollection<KeyChainItem> sharedCredentialsCollection)
        {
            return sharedCredentialsCollection.Where(item => item.FriendlyName == sharedCredentialsName)
                .Any(item => item.IsShared && CredentialsPermissionProvider.Instance.IsSharedCredentialsAllowed(item.Key, null));
        }

        /// <summary>
        /// Asks the user only when the main password is unset or UagPasswordIsSet is explicitly
        /// false. A null UagPasswordIsSet does not trigger the prompt. The exception carries the
        /// reason and error code returned by TryCompletePasswordFromUser.
        /// </summary>
        public static void CompletePasswordOrThrow(this VMConnectionSettings connectionSettings)
        {
            if (!connectionSettings.IsPasswordSet || connectionSettings.UagPasswordIsSet == false)
                if (!connectionSettings.TryCompletePasswordFromUser(out var reason, out var errorReason))
                    throw new ExtensionConnectionException(reason, errorReason);
        }

        /// <summary>
        /// An empty password is rejected only when it is flagged as set. A null UagPasswordIsSet
        /// skips the UAG check, so the UAG settings are read only when the flag is true.
        /// </summary>
        public static void EnsurePasswordNotEmptyOrThrow(this VMConnectionSettings connectionSettings, string errorMessage)
        {
            if (connectionSettings.IsPasswordSet && connectionSettings.Password == string.Empty)
                throw new ExtensionConnectionException(errorMessage, ExtensionErrorReason.InvalidCredentials);

            if (connectionSettings.UagPasswordIsSet == true && connectionSettings.HorizonUagSettings.Password == string.Empty)
                throw new ExtensionConnectionException(errorMessage, ExtensionErrorReason.InvalidUagCredentials);
        }

        /// <summary>
        /// Lets callers treat main and UAG credential failures alike.
        /// </summary>
        public static bool IsCredentialsError(this ExtensionErrorReason errorReason)
            => errorReason == ExtensionErrorReason.InvalidCredentials || errorReason == ExtensionErrorReason.InvalidUagCredentials;
    }
}
