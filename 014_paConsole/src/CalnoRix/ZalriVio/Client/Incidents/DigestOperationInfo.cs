/*
 * Bundles the options for a digest operation: a tab flag, status and cache callbacks, and an abort
 * event that starts unsignaled.
 */
using System;
using System.Threading;

namespace CalnoRix.ZalriVio.Client.Incidents
{
    public class DigestOperationInfo
    {
        public bool SwitchTabs;
        public Action<bool> OnDigestStatusChanged;
        public ManualResetEvent Abort = new ManualResetEvent(false);
        public Action<CacheView> OnCacheInitialized;
    }
}
