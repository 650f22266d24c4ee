/*
 * Wraps a dictionary and passes lookups, counts and key and value views through to it; a null
 * argument is replaced with an empty dictionary.
 */
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.SchemaFields {

    public class ReadOnlyDictionary<K, V> {

        private Dictionary<K, V> inner = new Dictionary<K, V>();

        public ReadOnlyDictionary(Dictionary<K, V> dictionary) {
            // Keeps the caller's instance rather than a copy, so later changes made on either side
            // are seen by both.
            inner = dictionary;

            if (inner == null) {
                inner = new Dictionary<K, V>();
            }
        }

        public V this[K key] {
            get {
                return this.inner[key];
            }
            set {
                // Writes through to the wrapped dictionary, adding the key when it is absent.
                this.inner[key] = value;
            }
        }

        public bool TryGetValue(K key, out V value) {
            return this.inner.TryGetValue(key, out value);
        }

        public int Count {
            get {
                return this.inner.Count;
            }
        }

        public Dictionary<K, V>.KeyCollection Keys {
            get {
                return this.inner.Keys;
            }
        }

        public Dictionary<K, V>.ValueCollection Values {
            get {
                return this.inner.Values;
            }
        }
    }
}
