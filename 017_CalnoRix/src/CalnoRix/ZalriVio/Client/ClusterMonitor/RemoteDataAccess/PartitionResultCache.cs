/*
 * Keeps partition tables in memory, one per schema and resource description, and drops invalid
 * ones on a timer. Get builds a key and looks it up under a shared lock, creating a
 * PartitionTableCache on a miss, so callers with matching keys share one table. The timer starts
 * disabled. After StartRetentionTimer it fires every retention period and removes each table whose
 * IsInvalid returns true, under the same lock. Get never checks validity itself, so an invalid
 * table can still be returned until a timer pass removes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    /// <summary>
    /// A semi-volatile media used to hold partitions in memory
    /// </summary>
    public class PartitionResultCache
    {
        private Dictionary<CacheKey, PartitionTableCache> cache;
        private TimeSpan expiration;
        private TimeSpan retentionPeriod;
        private System.Threading.Timer retentionTimer;
        private readonly object syncLock = new object();

        public PartitionResultCache(TimeSpan validityTimeframe, TimeSpan retentionTime)
        {
            // The custom comparer decides which lookups share a table, and the db field plays no
            // part in that comparison.
            cache = new Dictionary<CacheKey, PartitionTableCache>(new CacheKeyComparer());
            // Every table that Get creates receives this value and uses it to judge its own
            // validity.
            this.expiration = validityTimeframe;
            this.retentionPeriod = retentionTime;
            // A due time and period of -1 leave the timer disabled until StartRetentionTimer is
            // called.
            retentionTimer = new System.Threading.Timer(RetentionCallback, null, -1, -1);
        }

        /// <summary>
        /// Starts the retentionPeriod process. Use this to make sure cache elements are valid
        /// </summary>
        public void StartRetentionTimer()
        {
            // The retention period is both the first delay and the interval, so a five-minute
            // period gives a first purge five minutes after this call. Calling this method again
            // restarts that schedule.
            var result = retentionTimer.Change(retentionPeriod, retentionPeriod);
        }

        public void StopRetentionTimer()
        {
            var result = retentionTimer.Change(-1, -1);
        }
        
        private void ExpungeExpivedCachedItems()
        {
            lock (syncLock)
            {
                // The keys are copied into a list before any Remove, so the dictionary is not
                // changed while the query over it is still being enumerated.
                var expiredItems = cache.Where(kvp => kvp.Value.IsInvalid()).Select(kvp => kvp.Key).ToList();
                expiredItems.ForEach(r => cache.Remove(r));
            }
        }

        /// <summary>
        /// Loads the data partition a database/resource pair
        /// </summary>
        public PartitionTableCache Get(string schema, IRecordsDB db, ResourceDescriptor resource)
        {
            var key = new CacheKey()
            {
                schema = schema ?? String.Empty,
                db = db,
                resource = resource
            };
            PartitionTableCache table;
            lock (syncLock)
            {
                // Lookup and insert happen in one pass under the lock, so two concurrent callers
                // with a matching key cannot create two tables.
                if (!cache.TryGetValue(key, out table))
                {
                    table = new PartitionTableCache(db, resource, expiration);
                    cache[key] = table;
                }
            }

            return table;
        }

        /// <summary>
        /// This is used to establish a retentionPeriod policy
        /// </summary>
        /// <param name="_">optional - ignored</param>
        private void RetentionCallback(object _)
        {
            ExpungeExpivedCachedItems();
        }
        

        class CacheKeyComparer : IEqualityComparer<CacheKey>
        {
            public bool Equals(CacheKey x, CacheKey y)
            {
                bool equals = false;
                if (string.Compare(x.resource.ResourceName, y.resource.ResourceName) == 0)
                {
                    if (string.Compare(x.schema, y.schema) == 0 )
                    {
                        if (x.resource.QueryType == y.resource.QueryType)
                        {
                            // Only Records and PropertyIndex query types can ever match; any other
                            // type compares unequal, even to itself, so each lookup with such a
                            // type adds a new entry.
                            switch (x.resource.QueryType)
                            {
                                case RecordsDBQueryType.Records:
                                    break;
                                case RecordsDBQueryType.PropertyIndex:
                                    if(string.Compare(x.resource.IndexProperty, y.resource.IndexProperty) != 0) return false;
                                    break;
                                default : return false;
                                    
                            }
                            // Resource keys are compared with Equals, and two null keys count as
                            // equal.
                            return x.resource.Key == null ? y.resource.Key == null : x.resource.Key.Equals(y.resource.Key);
                        }
                    }
                       
                }
                
                return equals;
            }

            public int GetHashCode(CacheKey obj)
            {
                // Combines schema, resource name, query type, index property and key; db is not
                // included in the hash.
                return HashBuilder.Start
                    .AddItem(obj.schema)
                    .AddItem(obj.resource.ResourceName)
                    .AddItem(obj.resource.QueryType)
                    .AddItem(obj.resource.IndexProperty)
                    .AddItem(obj.resource.Key)
                    .Hash;
            }
        }
        
        /// <summary>
        /// A cache key
        /// </summary>
        class CacheKey
        {
            public string schema;
            public IRecordsDB db;
            public ResourceDescriptor resource;
        }
    }
}
