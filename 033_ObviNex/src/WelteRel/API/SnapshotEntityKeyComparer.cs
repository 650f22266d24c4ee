/*
 * Treats snapshot entities as equal when the keys returned by GetKey are equal, letting sets and
 * dictionaries collapse entities with matching keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace WelteRel.API
{
    public class SnapshotEntityKeyComparer<T, TKey> : IEqualityComparer<T>
      where T : ISnapshotEntity<TKey>
    {

        public SnapshotEntityKeyComparer()
        {
        }

        public bool Equals(T x, T y)
        {
            var xKey = x.GetKey();
            var yKey = y.GetKey();

            return xKey.Equals(yKey);
        }

        public int GetHashCode(T obj)
        {
            // Hashes the same key that Equals compares, so equal entities always land in the same
            // bucket.
            return obj.GetKey().GetHashCode();
        }

    }

}
