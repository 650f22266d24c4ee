/*
 * Produces cache keys. The default ignores the object and returns a new GUID string on each call,
 * and subclasses can override GenerateKey.
 */
using System;

namespace CalnoRix.DS.Cache
{
    public class dsCacheKeyGenerator
    {
        public dsCacheKeyGenerator()
        {

        }

        public virtual string GenerateKey(dsCachedObject oCachedObject)
        {
            return Guid.NewGuid().ToString();
        }

    }
}
