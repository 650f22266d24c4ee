/*
 * Treats two items as equal when the keys produced by the supplied selector are equal, and hashes
 * by that same key, so hash-based LINQ operations such as Except group items by key.
 */
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.CoreComponents.Auditing
{
    public class CustomEqualityComparer<TEntityType> : IEqualityComparer<TEntityType>
    {
        private readonly Func<TEntityType, object> _selector;
        public CustomEqualityComparer(Func<TEntityType, object> selector)
        {
            _selector = selector;
        }
        public bool Equals(TEntityType x, TEntityType y)
        {
            return _selector(x).Equals(_selector(y));
        }

        public int GetHashCode(TEntityType obj)
        {
            return _selector(obj).GetHashCode();
        }
    }
}
