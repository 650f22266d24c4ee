/*
 * Holds one snapshot of collection diagnostics as plain get/set properties, each backed by its own
 * private field. UpdateRecord lets an existing instance be overwritten in place from another
 * snapshot.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace ZalriVio.Horizon.API
{
    /// <summary>
    /// Nothing here validates values, so any string, negative int or null timestamp is stored as
    /// given.
    /// </summary>
    public class Diagnostics
    {
        private string mymachineCollector;
        public string MachineCollector
        {
            get { return mymachineCollector; }
            set { mymachineCollector = value; }
        }

        private string myconnectionServerCollector;
        public string ConnectionServerCollector
        {
            get { return myconnectionServerCollector; }
            set { myconnectionServerCollector = value; }
        }

        /// <summary>
        /// Null means no value was set; a non-nullable DateTime would default to DateTime.MinValue
        /// instead.
        /// </summary>
        private DateTime? mylastNonStaleCollection;
        public DateTime? LastNonStaleCollection
        {
            get { return mylastNonStaleCollection; }
            set { mylastNonStaleCollection = value; }
        }

        private int mytimeSinceLastNonStale;
        public int TimeSinceLastNonStale
        {
            get { return mytimeSinceLastNonStale; }
            set { mytimeSinceLastNonStale = value; }
        }

        private int mycollectionCycleTime;
        public int CollectionCycleTime
        {
            get { return mycollectionCycleTime; }
            set { mycollectionCycleTime = value; }
        }

        private bool myhasLastCollectionUsedStale;
        public bool HasLastCollectionUsedStale
        {
            get { return myhasLastCollectionUsedStale; }
            set { myhasLastCollectionUsedStale = value; }
        }

        private DateTime? mylastConnectionServerFailover;
        public DateTime? LastConnectionServerFailover
        {
            get { return mylastConnectionServerFailover; }
            set { mylastConnectionServerFailover = value; }
        }

        private DateTime? mylastDataCollectorFailover;
        public DateTime? LastDataCollectorFailover
        {
            get { return mylastDataCollectorFailover; }
            set { mylastDataCollectorFailover = value; }
        }

        private string mylastCollectionErrors;
        public string LastCollectionErrors
        {
            get { return mylastCollectionErrors; }
            set { mylastCollectionErrors = value; }
        }

        /// <summary>
        /// Leaves strings and timestamps null, the ints at 0 and the flag false until they are set
        /// or copied in.
        /// </summary>
        public Diagnostics()
        {
        }

        /// <summary>
        /// Copies all nine properties from the source, replacing each current value. A source
        /// holding null or 0 therefore overwrites a value set earlier.
        /// </summary>
        public void UpdateRecord(Diagnostics hzCollectDiagnostics)
        {
            // A null source is ignored, so the earlier values survive rather than being cleared.
            if (hzCollectDiagnostics == null)
            {
                return;
            }

            // Both instances then refer to the same string, which is harmless because strings are
            // immutable.
            MachineCollector = hzCollectDiagnostics.MachineCollector;
            ConnectionServerCollector = hzCollectDiagnostics.ConnectionServerCollector;
            LastNonStaleCollection = hzCollectDiagnostics.LastNonStaleCollection;
            TimeSinceLastNonStale = hzCollectDiagnostics.TimeSinceLastNonStale;
            CollectionCycleTime = hzCollectDiagnostics.CollectionCycleTime;
            HasLastCollectionUsedStale = hzCollectDiagnostics.HasLastCollectionUsedStale;
            LastConnectionServerFailover = hzCollectDiagnostics.LastConnectionServerFailover;
            LastDataCollectorFailover = hzCollectDiagnostics.LastDataCollectorFailover;
            LastCollectionErrors = hzCollectDiagnostics.LastCollectionErrors;
        }
    }

}
