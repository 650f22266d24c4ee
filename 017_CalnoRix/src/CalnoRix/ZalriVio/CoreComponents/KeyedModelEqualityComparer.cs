/*
 * Treats two models as equal when they are the same reference, or when both are non-null, of the
 * same runtime type, and have keys equal under ==. GetHashCode hashes the key, using 0 for a null
 * key.
 */
using System.Collections.Generic;
using ZalriVio.ConfigurationModels.Abstractions;

namespace CalnoRix.ZalriVio.CoreComponents
{
    internal class KeyedModelEqualityComparer<TModel> : IEqualityComparer<TModel> where TModel : ICoreKeyedModel
    {
        public bool Equals(TModel x, TModel y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (ReferenceEquals(x, null) || ReferenceEquals(y, null)) return false;
            if (x.GetType() != y.GetType()) return false;

            return x.GetKey() == y.GetKey();
        }

        public int GetHashCode(TModel obj)
        {
            return obj.GetKey()?.GetHashCode() ?? 0;
        }
    }
}
