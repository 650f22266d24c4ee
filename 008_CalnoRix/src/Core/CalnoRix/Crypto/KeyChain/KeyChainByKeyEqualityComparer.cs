using System.Collections.Generic;

namespace CalnoRix.Core.CalnoRix.Crypto.KeyChain
{
    /// <summary>
    /// Treats two key chain items as the same item when their keys are equal, so a union of two
    /// chains keeps one item per key.
    /// </summary>
    public class KeyChainByKeyEqualityComparer : IEqualityComparer<KeyChainItem>
    {
        public bool Equals(KeyChainItem x, KeyChainItem y)
        {
            if (ReferenceEquals(x, y))
                return true;
            if (x == null || y == null)
                return false;
            return string.Equals(x.Key, y.Key);
        }

        public int GetHashCode(KeyChainItem obj)
        {
            return obj?.Key?.GetHashCode() ?? 0;
        }
    }
}
