using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.Core.CalnoRix.Crypto.KeyChain
{
    /// <summary>
    /// Holds the process's key chains - the primary (private) chain, the shared chain and the
    /// monitor shared chain - and the key chain preferences of the connections.
    /// </summary>
    public class KeyChainFactory : IKeyChainFactory
    {
        private const string PrimaryChainKey = "Primary";
        private const string SharedChainKey = "Shared";
        private const string MonitorSharedChainKey = "MonitorShared";

        private static readonly Lazy<KeyChainFactory> _instance = new Lazy<KeyChainFactory>(() => new KeyChainFactory());

        private readonly List<KeyChain> _keyChains;
        private readonly ConcurrentDictionary<string, IKeyChainPreference> _preferences = new ConcurrentDictionary<string, IKeyChainPreference>();

        private KeyChainFactory()
        {
            _keyChains = new List<KeyChain>
            {
                new KeyChain(PrimaryChainKey, KeyChainSource.Private),
                new KeyChain(SharedChainKey, KeyChainSource.Shared),
                new KeyChain(MonitorSharedChainKey, KeyChainSource.Monitor)
            };
        }

        public static KeyChainFactory Instance => _instance.Value;

        public static KeyChain PrimaryChain => Instance.GetKeyChain(PrimaryChainKey);

        public static KeyChain SharedChain => Instance.GetKeyChain(SharedChainKey);

        public static KeyChain MonitorSharedChain => Instance.GetKeyChain(MonitorSharedChainKey);

        /// <summary>
        /// "domain\user", or the user alone when there is no domain.
        /// </summary>
        public static string SuggestFirendlyName(string domain, string userName)
        {
            return string.IsNullOrEmpty(domain) ? userName : domain + "\\" + userName;
        }

        /// <summary>
        /// The preferences by connection (preference id).
        /// </summary>
        public IReadOnlyDictionary<string, IKeyChainPreference> KeyChainPreferences => new Dictionary<string, IKeyChainPreference>(_preferences);

        public KeyChain GetKeyChain(string key)
        {
            return _keyChains.FirstOrDefault(chain => chain.Key == key);
        }

        public IEnumerable<KeyChain> GetKeyChains(KeyChainSource keyChainSource)
        {
            return _keyChains.Where(chain => chain.KeyChainSource == keyChainSource).ToList();
        }

        /// <summary>
        /// The items of the primary and shared chains, and of the monitor shared chain when asked.
        /// </summary>
        public List<KeyChainItem> GetAllItems(bool includeMonitorShared)
        {
            var items = PrimaryChain.GetItems().Concat(SharedChain.GetItems());
            if (includeMonitorShared)
                items = items.Concat(MonitorSharedChain.GetItems());
            return items.ToList();
        }

        /// <summary>
        /// The shared chain is searched first.
        /// </summary>
        public KeyChainItem FindKeyChainItemInShareAndPrimaryByKey(string key)
        {
            return SharedChain.GetItem(key) ?? PrimaryChain.GetItem(key);
        }

        public KeyChainItem FindKeyChainItemInShareAndPrimary(string accountName)
        {
            return SharedChain.FindKeyChainItem(accountName) ?? PrimaryChain.FindKeyChainItem(accountName);
        }

        public KeyChainItem FindKeyChainItemByKey(string key)
        {
            return _keyChains.Select(chain => chain.GetItem(key)).FirstOrDefault(item => item != null);
        }

        /// <summary>
        /// The items that the connection's preference names, in its order; none without a
        /// preference.
        /// </summary>
        public IEnumerable<KeyChainItem> FindKeyChains(string preferenceId)
        {
            if (preferenceId == null || !_preferences.TryGetValue(preferenceId, out var preference))
                return Enumerable.Empty<KeyChainItem>();

            IEnumerable<string> keys = preference is MultipleKeyChainPreference multiple
                ? multiple.KeyChainIds ?? new string[0]
                : new[] { ((SingleKeyChainPreference)preference).KeyChainId };
            return keys.Select(FindKeyChainItemInShareAndPrimaryByKey).Where(item => item != null).ToList();
        }

        /// <summary>
        /// The item of the connection's preference for the account, else any item of the account.
        /// </summary>
        public KeyChainItem FindKeyChain(string accountName, string preferenceId)
        {
            return FindKeyChains(preferenceId).FirstOrDefault(item => string.Equals(item.GetAccount(), accountName, StringComparison.OrdinalIgnoreCase))
                   ?? FindKeyChainItemInShareAndPrimary(accountName);
        }

        public void AddOrEditKeyChainPreference(string preferenceId, IKeyChainPreference preference)
        {
            _preferences[preferenceId] = preference;
        }

        public void RemoveKeyChainPreference(string preferenceId)
        {
            _preferences.TryRemove(preferenceId, out _);
        }
    }
}
