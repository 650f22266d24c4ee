using System;
using System.Collections.Generic;

namespace ZalriVio.Horizon.API.Rest
{
    /// <summary>
    /// Treats two REST objects as the same record when their ids match, so an object that comes
    /// back on two pages is counted once.
    /// </summary>
    public class RestObjectComparer<T> : IEqualityComparer<T> where T : RestObject
    {
        public bool Equals(T x, T y)
        {
            if (ReferenceEquals(x, y))
                return true;
            if (x == null || y == null)
                return false;
            return string.Equals(x.Id, y.Id, StringComparison.Ordinal);
        }

        public int GetHashCode(T obj)
        {
            return obj?.Id == null ? 0 : obj.Id.GetHashCode();
        }
    }
}
