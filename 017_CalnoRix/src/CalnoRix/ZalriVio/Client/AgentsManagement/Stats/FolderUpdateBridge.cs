/*
 * Watches the "Folders" record observable and collects, for each record ID, the latest values of
 * changed non-identity properties, so a consumer can pull them in batches. Add and update events
 * build a ZalriVioRecordData snapshot, which is merged into a pending dictionary under a lock.
 * Remove events drop the pending entry, and GetPipelineUpdates hands out and clears everything at
 * once. Events from folder aggregation transactions are ignored. In stats mode, counter fields
 * become stat values and snapshots are labelled "FolderStats".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public class FolderUpdateBridge : IDisposable
    {
        AggMap _AggMap;
        IRecordsDB _db;
        bool _IsObservingForStats;
        DisposableContainer _TaskDisposables = new DisposableContainer();

        object _syncLock = new object();
        /// <summary>
        /// Pending snapshots are keyed by record ID, ignoring case, so IDs that differ only in case
        /// share one entry; all access goes through _syncLock.
        /// </summary>
        Dictionary<string, ZalriVioRecordData> _updates = new Dictionary<string, ZalriVioRecordData>(StringComparer.OrdinalIgnoreCase);

        public FolderUpdateBridge(AggMap map, IRecordsDB db, bool observeForStats)
        {
            this._db = db;
            this._AggMap = map;
            this._IsObservingForStats = observeForStats;

            // The observable is created and activated here, so events can arrive before the
            // constructor returns.
            StartObserver(observeForStats);
        }

        void StartObserver(bool _IsObservingForStats)
        {
            this._updates.Clear();
            var resource = _db.CreateRecordObservable(new ResourceDescriptor("Folders", RecordsDBQueryType.Records));

            resource.OnUpdate(sa =>
            {
                TryAddUpdate(sa, _IsObservingForStats);
            });

            resource.OnAdd(ea =>
            {
                OnRecordAdded(ea, _IsObservingForStats);
            });

            resource.OnRemove(aea =>
            {
                OnRecordDeleted(aea, _IsObservingForStats);

            });

            // Registering the resource's Dispose means disposing this bridge stops the
            // observation.
            var observer = this._TaskDisposables.Add(resource.Dispose);

            // Activated only after all three handlers are attached.
            resource.Activate();
        }

        void OnRecordDeleted(RemoveRecordEventArgs e, bool _IsObservingForStats)
        {
            if (e.TransactionType == DBTransactionType.FolderAggergation) return;

            lock (this._syncLock)
            {
                // A deleted record loses any pending update that has not yet been pulled; removing
                // an unknown ID does nothing.
                var removed = this._updates.Remove(e.Record.ID);
            }

        }

        void OnRecordAdded(AddRecordEventArgs e, bool _IsObservingForStats)
        {
            ComputePropertyNames(e, _IsObservingForStats, () =>
            {
                // Added records supply all their properties, skipping null values and virtual
                // ones; updates instead pass every affected name that is not an identity field.
                return (from r in e.Record.Properties
                        where this._AggMap.IsIdentityField(r.Key) == false
                              && r.Value != null
                              && r.Value.MetaData.IsVirtual == false
                        select r.Key).ToArray();
            });
        }

        private void TryAddUpdate(UpdateRecordEventArgs e, bool _IsObservingForStats)
        {
            ComputePropertyNames(e, _IsObservingForStats, () =>
            {
                return from r in e.Results.AffectedProperties
                       where this._AggMap.IsIdentityField(r) == false
                       select r;
            });
        }

        void ComputePropertyNames(DBResourceChangeEventArgs e, bool _IsObservingForStats, Func<IEnumerable<string>> propertyNameProvider)
        {
            if (e.TransactionType == DBTransactionType.FolderAggergation) return;

            var f = e.Record as paRepositoryRecord;

            // if not a repo record, return
            if (f == null)
            {
                return;
            }

            var id = f.ID;

            var resourceName = _IsObservingForStats ? "FolderStats" : "Folders";

            var update = new ZalriVioRecordData(resourceName, id);
            // Values are read from the record outside the lock; only the merge into _updates is
            // serialized.
            var affectedProperties = propertyNameProvider()
                .ForEach(en =>
                {
                    update.AddOrUpdateProperty(en, GetPropValue(en, e.Record, _IsObservingForStats));
                });


            lock (this._syncLock)
            {
                ZalriVioRecordData existing;

                // Example: two updates to record A before a pull, the first setting X=1 and the
                // second X=2 and Y=3, leave one entry with X=2 and Y=3; the second snapshot object
                // is then discarded.
                if (this._updates.TryGetValue(f.ID, out existing))
                {
                    //add any other aggregation properties to the feed
                    update.Properties.ForEach(prop =>
                    {
                        existing.AddOrUpdateProperty(prop.PropertyName, prop.Value);
                    });
                    return;
                }
                this._updates[f.ID] = update;
            }
        }




        object GetPropValue(string colName, paRecord match, bool isStatsJob)
        {
            object result = match.GetPropertyData(colName);

            // Outside stats mode, or for fields that are not counters, the raw property value is
            // returned unchanged.
            if (!isStatsJob || (!_AggMap.IsCounter(colName)))
            {
                return result;
            }

            if (result is PerfData)
            {
                return ((PerfData)result).Stat();
            }

            //coercive stats on a prop
            object coercedResult;
            try
            {
                coercedResult = Convert.ToDouble(result).Stat();
            }
            catch 
            { 
                return null; 
            }

            return coercedResult;
        }

        public IEnumerable<ZalriVioRecordData> GetPipelineUpdates()
        {
            lock (this._syncLock)
            {
                // Copying and clearing inside one lock means each snapshot is handed out exactly
                // once, even while events keep arriving.
                var updates = this._updates.Values.ToArray();
                this._updates.Clear();
                return updates;
            }
        }

        public void Dispose()
        {
            this._TaskDisposables.Dispose();
        }
    }
}
