/*
 * Event data for a change to a cached object, extended with the dsObjectsCache that raised it. The
 * object-level details go to the base class constructor, and the cache is exposed read-only
 * through oObjectCache.
 */
namespace CalnoRix.DS.Cache
{
    public class dsObjectCacheChangedEventArgs : dsCachedObjectChangedEventArgs
    {
        private dsObjectsCache oObjectsCache;

        public dsObjectCacheChangedEventArgs(dsObjectsCache oObjectCache, dsCachedObjectChangedEventArgs oCachedObjectEA)
            : base(oCachedObjectEA)
        {
            this.oObjectsCache = oObjectCache;
        }

        public dsObjectsCache oObjectCache
        {
            get
            {
                return oObjectsCache;
            }
        }

    }
}
