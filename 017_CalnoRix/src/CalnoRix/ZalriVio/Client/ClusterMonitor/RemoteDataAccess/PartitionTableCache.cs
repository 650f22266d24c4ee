/*
 * Keeps a time-limited copy of the records returned by querying one resource in an IRecordsDB, so
 * reads within the timeframe reuse the list. Get checks expiry without locking. When a refresh is
 * due or forced, it runs Refresh on a separate thread and waits for it. Refresh checks again under
 * the lock, so threads that saw expiry at the same time query only once.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class PartitionTableCache
    {
        private IRecordsDB _db;
        private ResourceDescriptor _resource;
        /// <summary>
        /// Starts at DateTime's default value, which is earlier than any current time, so the first
        /// Get always queries.
        /// </summary>
        private DateTime _invalidationTime;
        private List<object> _list = new List<object>();
        private object _lock = new object();
        private TimeSpan _timeframe;
        public PartitionTableCache(IRecordsDB db, ResourceDescriptor resource, TimeSpan timeframe)
        {
            _db = db;
            _resource = resource;
            _timeframe = timeframe;
        }
        public bool IsInvalid()
        {
            return _invalidationTime < DateTime.UtcNow;
        }
        public int Size { get { return _list.Count; } }
        private bool Refresh(bool forceRefresh)
        {
            try
            {
                lock (_lock)
                {
                    if (forceRefresh || IsInvalid())
                    {
                        _list = _db.Query(_resource);
                        // With a 30-second timeframe, a refresh at time T keeps the list valid
                        // until T plus 30 seconds.
                        _invalidationTime = DateTime.UtcNow.Add(_timeframe);
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
            }
            return false;
        }
        static private bool EvaluateWithSTA(Func<bool> refreshFunction)
        {
            bool result = false;
            // The caller blocks on Join, so the refresh is synchronous; the worker writes the
            // result, and it is read after Join returns.
            Thread t = new Thread(() => { result = refreshFunction(); });
            t.Priority = ThreadPriority.AboveNormal;
            t.Start();
            t.Join();
            return result;
        }
        public IEnumerable<paRecord> Get(out bool refreshInvoked, bool forceRefresh = false)
        {
            bool checkCache = !forceRefresh && !IsInvalid();
            refreshInvoked = false;
            if (checkCache == false)
            {
                refreshInvoked = EvaluateWithSTA(() => Refresh(forceRefresh));
            }
            // The cast is lazy: items are converted as the result is enumerated, over whichever
            // list was current at this call.
            return _list.Cast<paRecord>();
        }
    }
}
