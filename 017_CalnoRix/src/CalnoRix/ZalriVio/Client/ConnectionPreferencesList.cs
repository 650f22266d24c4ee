/*
 * Holds per-connection keychain choices as a keyed collection of URL-to-keychain pairs. The list
 * is rebuilt wholesale from the keychain factory's current preferences, keeping only single,
 * non-shared entries. Lookups go by the connection URL, which each item returns as its key.
 */
using CalnoRix.Collections;
using CalnoRix.ZalriVio.ADConnections;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Configuration;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client
{
    public class ConnectionPreferences : IKeyedItem
    {
        public ConnectionPreferences()
        {
        }

        public string ConnectionUrl { get; set; }

        public string KeyChainId { get; set; }

        /// <summary>
        /// The connection URL is the item's key, so the keyed collection indexes entries by URL and
        /// TryGetPreferences expects a URL.
        /// </summary>
        public string GetKey()
        {
            return ConnectionUrl.ToString();
        }
    }

    public class ConnectionPreferencesList
    {
        public ConnectionPreferencesList()
        {
            List = new KeyedConfigurationCollection<ConnectionPreferences>();
        }

        public KeyedConfigurationCollection<ConnectionPreferences> List { get; set; }

        /// <summary>
        /// Returns null instead of throwing when no entry has this key.
        /// </summary>
        public ConnectionPreferences TryGetPreferences(string connectionId)
        {
            if (List.ContainsKey(connectionId))
                return List[connectionId];

            return null;
        }

        internal void RebuildFromKeyChainPreferences()
        {
            // Clearing first makes the list mirror the factory exactly, so entries no longer in
            // the factory disappear here too.
            List.Clear();
            foreach (var pref in KeyChainFactory.Instance.KeyChainPreferences)
            {
                // Preferences of any other type fail this cast and are skipped, as are shared
                // single preferences below.
                var singlePref = pref.Value as SingleKeyChainPreference;
                if (singlePref != null)
                {
                    if (singlePref.IsShared)
                        continue;

                    List.Add(new ConnectionPreferences()
                    {
                        ConnectionUrl = pref.Key,
                        KeyChainId = singlePref.KeyChainId
                    });
                }
            }
        }
    }
}
