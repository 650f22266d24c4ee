using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.Core.CalnoRix.Crypto.KeyChain
{
    /// <summary>
    /// A named list of credential sets, each found by its key; every change is announced through
    /// ListChanged.
    /// </summary>
    public class KeyChain
    {
        private readonly object _sync = new object();
        private readonly List<KeyChainItem> _items = new List<KeyChainItem>();

        public KeyChain(string key, KeyChainSource keyChainSource)
        {
            Key = key;
            KeyChainSource = keyChainSource;
        }

        public string Key { get; }

        public KeyChainSource KeyChainSource { get; set; }

        /// <summary>
        /// True for the shared chains (shared and monitor shared).
        /// </summary>
        public bool isShared => KeyChainSource == KeyChainSource.Shared || KeyChainSource == KeyChainSource.Monitor;

        public event EventHandler<KeyChainListChangedEventArgs> ListChanged;

        public KeyChainItem GetItem(string key)
        {
            lock (_sync)
            {
                return _items.FirstOrDefault(item => item.Key == key);
            }
        }

        public KeyChainItem FindKeyChainItemByKey(string key)
        {
            return GetItem(key);
        }

        /// <summary>
        /// Finds an item by its account ("domain\user") or by its bare user name, ignoring case.
        /// </summary>
        public KeyChainItem FindKeyChainItem(string accountName)
        {
            lock (_sync)
            {
                return _items.FirstOrDefault(item => string.Equals(item.GetAccount(), accountName, StringComparison.OrdinalIgnoreCase))
                       ?? _items.FirstOrDefault(item => string.Equals(item.UserName, accountName, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// A copy of the items, so callers may change the chain while going through it.
        /// </summary>
        public List<KeyChainItem> GetItems()
        {
            lock (_sync)
            {
                return _items.ToList();
            }
        }

        public bool ContainsKey(string key)
        {
            return GetItem(key) != null;
        }

        /// <summary>
        /// True when no item of this chain already carries the friendly name.
        /// </summary>
        public bool IsFriendlyNameAvailable(string friendlyName)
        {
            return IsFriendlyNameAvailable(friendlyName, null);
        }

        /// <summary>
        /// Adds the item; an item already held under its key is replaced only when overwrite is
        /// set, otherwise the held one is kept. A null item is ignored.
        /// </summary>
        public void AddItem(KeyChainItem item, bool overwrite)
        {
            if (item == null)
                return;

            KeyChainListChangeType changeType;
            lock (_sync)
            {
                int index = _items.FindIndex(held => held.Key == item.Key);
                if (index >= 0 && !overwrite)
                    return;

                ThrowIfFriendlyNameTaken(item);
                if (index >= 0)
                {
                    _items[index] = item;
                    changeType = KeyChainListChangeType.Changed;
                }
                else
                {
                    _items.Add(item);
                    changeType = KeyChainListChangeType.Added;
                }
            }
            OnListChanged(new KeyChainListChangedEventArgs(item, changeType));
        }

        public void AddOrEditItem(KeyChainItem item)
        {
            AddItem(item, true);
        }

        public void RemoveItem(KeyChainItem item)
        {
            if (item != null)
                RemoveItem(item.Key);
        }

        public void RemoveItem(string key)
        {
            KeyChainItem removed;
            lock (_sync)
            {
                removed = _items.FirstOrDefault(item => item.Key == key);
                if (removed == null)
                    return;
                _items.Remove(removed);
            }
            OnListChanged(new KeyChainListChangedEventArgs(removed, KeyChainListChangeType.Removed));
        }

        /// <summary>
        /// Removes every item, announcing each removal.
        /// </summary>
        public void ClearKeyChain()
        {
            foreach (var item in GetItems())
                RemoveItem(item.Key);
        }

        private bool IsFriendlyNameAvailable(string friendlyName, string exceptKey)
        {
            if (string.IsNullOrEmpty(friendlyName))
                return true;
            lock (_sync)
            {
                return !_items.Any(item => item.Key != exceptKey && string.Equals(item.FriendlyName, friendlyName, StringComparison.OrdinalIgnoreCase));
            }
        }

        private void ThrowIfFriendlyNameTaken(KeyChainItem item)
        {
            if (!IsFriendlyNameAvailable(item.FriendlyName, item.Key))
                throw new CredentialsFriendlyNameException { DuplicatedName = item.FriendlyName };
        }

        private void OnListChanged(KeyChainListChangedEventArgs e)
        {
            ListChanged?.Invoke(this, e);
        }
    }
}
