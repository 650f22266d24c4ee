/*
 * Exception that carries the cached object whose key was already present, exposed through the
 * public oCachedObject field.
 */
using System;

namespace CalnoRix.DS.Cache
{
    public class DuplicateKeyException : Exception
    {
        public dsCachedObject oCachedObject;

        public DuplicateKeyException(dsCachedObject CachedObject)
        {
            oCachedObject = CachedObject;
        }
    }
}
