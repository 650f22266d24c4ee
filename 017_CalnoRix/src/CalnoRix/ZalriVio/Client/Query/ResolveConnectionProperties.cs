/*
 * Holds the connection settings for resolving: a keychain item and the ping and connection
 * timeouts.
 */
using System;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Security;

namespace CalnoRix.ZalriVio.Client.Query
{
    public class ResolveConnectionProperties
    {
        public KeyChainItem KeyChainItem { get; set; }
        public TimeSpan PingTimeout { get; set; }
        public TimeSpan ConnectionTimeout { get; set; }
        /// <summary>
        /// Looks the held item's key up again, first in the primary chain and then in the shared
        /// chain. It returns that stored item's credentials, or null when there is no item, the key
        /// is empty, or neither chain has the key.
        /// </summary>
        public IsxCredential GetCredentials()
        {
            var key = string.Empty;
            if (KeyChainItem != null)
            {
                key = KeyChainItem.Key;
            }
            if (string.IsNullOrEmpty(key))
                return null;

            var keyChainItem = KeyChainFactory.PrimaryChain.GetItem(key);
            if (keyChainItem == null)
            {
                keyChainItem = KeyChainFactory.SharedChain.GetItem(key);
                if (keyChainItem == null)
                    return null;
            }
            return keyChainItem.Creds;
        } 
    }
}
