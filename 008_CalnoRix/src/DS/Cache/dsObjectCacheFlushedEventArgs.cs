/*
 * Event data for a cache flush. It names the dsObjectsCache and collects one entry per flushed
 * object. Only code in this assembly can create it or add entries, and callers see the list
 * through a read-only wrapper.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace CalnoRix.DS.Cache
{
    public class dsObjectCacheFlushedEventArgs : EventArgs
    {
        private dsObjectsCache oObjectsCache;
        private List<dsChachedObjectFlushedEventArgs> lstObjectsFlushed = new List<dsChachedObjectFlushedEventArgs>();

        internal dsObjectCacheFlushedEventArgs(dsObjectsCache oObjectCacheInstance, dsChachedObjectFlushedEventArgs oObjectFlushed)
        {
            this.oObjectsCache = oObjectCacheInstance;

            // A null flushed entry is skipped, so the list starts empty.
            if (oObjectFlushed != null)
                addObjectFlushed(oObjectFlushed);
        }

        internal dsObjectCacheFlushedEventArgs(dsObjectsCache oObjectCacheInstance)
        {
            this.oObjectsCache = oObjectCacheInstance;
        }

        public dsObjectsCache oObjectCacheInstance
        {
            get
            {
                return oObjectsCache;
            }
        }

        public ReadOnlyCollection<dsChachedObjectFlushedEventArgs> lstObjectFlushed
        {
            get
            {
                // AsReadOnly wraps the live list, so entries added later through addObjectFlushed
                // also show up in a collection obtained earlier.
                return lstObjectsFlushed.AsReadOnly();
            }
        }

        internal void addObjectFlushed(dsChachedObjectFlushedEventArgs oObjectFlushed)
        {
            lstObjectsFlushed.Add(oObjectFlushed);
        }

    }
}
