/*
 * Builds per-folder aggregation records for a local records database, on top of
 * AggregationMetricsManager. The constructor fills a table that maps metric names to functions
 * turning a FolderStat into a SumAndCount pair. CreateFolderUpdate takes the base class's folder
 * update and keeps only properties whose name plus "_agg" exists in the local "_Folders" schema.
 * It fills each one from that table, or with a NaN pair when no entry matches or the entry yields
 * null. Update transactions come from the local database, AppendUpdate inserts records it does not
 * yet hold, and OnBeforeCommit sends Hosts updates through a separate base-class transaction that
 * it commits at once. The table is filled once in the constructor, and afterwards this class only
 * reads it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Extensions;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    /// <summary>
    /// Overrides the base manager's transaction, append and folder-update hooks so that aggregation
    /// records land in localAggRecordsDB. The recordsDB, tree and treeAdapter passed to the
    /// constructor go to the base class.
    /// </summary>
    public class LocalAggregationMetricsManager : AggregationMetricsManager
    {
        /// <summary>
        /// Database that receives the folder aggregation records. It supplies the update
        /// transactions, the existing-record lookup in AppendUpdate, and the "_Folders" schema read
        /// through its ISchemaProvider service in CreateFolderUpdate.
        /// </summary>
        protected IRecordsDB localAggRecordsDB;
        /// <summary>
        /// One registered metric: the unsuffixed field name, the function that reads a SumAndCount
        /// from a folder's stats, and the function stored for combining many values. Instances are
        /// created only by AddNewComputeMap in this class.
        /// </summary>
        public class AggregationDataMap
        {
            public AggregationDataMap(string fieldName, Func<FolderStat, SumAndCount> localExpression, Func<IEnumerable<object>, object> aggRule)
            {
                this.FieldName = fieldName;
                this.LocalExpression = localExpression;
                this.AggRule = aggRule;
            }

            /// <summary>
            /// Holds the name passed to AddNewComputeMap before any type suffix is added. Two
            /// entries under different keys can therefore share one FieldName, for example
            /// AvgSessionPerComputer registered for FolderStat and again for XenDesktopFolderStat.
            /// </summary>
            public string FieldName { get; set; }

            /// <summary>
            /// Called by CreateLocalAggregationsUpdate with the folder's stat. It may return null,
            /// which leads to the NaN pair, and any exception it throws is wrapped there.
            /// </summary>
            public Func<FolderStat, SumAndCount> LocalExpression { get; set; } 

            /// <summary>
            /// Every entry registered in this class stores CentralAggCalc.AggregateAverage here.
            /// </summary>
            public Func<IEnumerable<object>, object> AggRule { get; set; }

        }
        /// <summary>
        /// Registered metrics keyed by field name. For stat types derived from FolderStat, "_" and
        /// the type's name are appended, for example "LowStressedVMs_ConnectionStats". Keys must be
        /// unique, because AddNewComputeMap throws on a repeat instead of overwriting.
        /// </summary>
        protected Dictionary<string, AggregationDataMap> map = new Dictionary<string, AggregationDataMap>();

        /// <summary>
        /// InitializeExpressions runs after localAggRecordsDB is stored. A duplicate key among the
        /// registrations therefore makes construction itself throw, and no manager is returned.
        /// </summary>
        public LocalAggregationMetricsManager(IRecordsDB localAggRecordsDB, IRecordsDB recordsDB, IRepositoryTree tree, IRepositoryTreeAdapter treeAdapter) : base(recordsDB, tree, treeAdapter)
        {
            this.localAggRecordsDB = localAggRecordsDB;
            InitializeExpressions();
        }

        /// <summary>
        /// Returns an already completed task. Process aggregation does nothing in this subclass,
        /// and callers awaiting it continue immediately without touching either database.
        /// </summary>
        public override Task UpdateProcessAggregation(CancellationToken token)
        {
            return Task.FromResult(0);
        }
        /// <summary>
        /// Update transactions are taken from localAggRecordsDB with type SourceUpdates.
        /// OnBeforeCommit calls the base version explicitly when it needs a transaction that does
        /// not come from this override.
        /// </summary>
        protected override DBTransaction CreateUpdateTransaction()
        {
            var transaction = localAggRecordsDB.CreateTransaction(DBTransactionType.SourceUpdates);
            return transaction;
        }

        /// <summary>
        /// Moves host updates out of the transaction built for the local database. Filter("Hosts")
        /// selects the updates for that table, and each one is added to a new transaction from the
        /// base class's CreateUpdateTransaction. That transaction is then committed within this
        /// hook, using the token of the inherited cancel source.
        /// </summary>
        protected override void OnBeforeCommit(List<ZalriVioRecordData> allUpdates, DBTransaction transaction, params string[] tables)
        {
            var hostTransaction = transaction.Filter("Hosts");
            // The base. prefix is required. Without it the call would dispatch to the override
            // above and return another localAggRecordsDB transaction, so host updates would never
            // leave the local database.
            DBTransaction localTransaction = base.CreateUpdateTransaction();
            hostTransaction.ForEach(x => localTransaction.AddDBUpdate(x));
            // The commit happens here, inside the hook, rather than being left to whoever later
            // commits the transaction passed in.
            CommitTransaction(cancel.Token, localTransaction);
        }

        /// <summary>
        /// Chooses between insert and update by whether localAggRecordsDB already holds a record
        /// with the data's table name and record id. A missing record is created from the data and
        /// added to the transaction as a record. An existing one is handed to the base class's
        /// append logic.
        /// </summary>
        protected override void AppendUpdate(DBTransaction transaction, ZalriVioRecordData data)
        {
            // The lookup uses only TableName and RecordId. Repeated updates for the same folder id
            // therefore reach the same stored record, and only the first finds nothing.
            var update = this.localAggRecordsDB.GetRecord(data.TableName, data.RecordId);
            
            if (update == null)
            {
                // The new record is built from data by the local database, and AddRecord places it
                // in the transaction. The base append path is skipped in this case.
                update = this.localAggRecordsDB.CreateRecord(data);
                transaction.AddRecord(update, false);
            }
            else
                base.AppendUpdate(transaction, data);
        }

        /// <summary>
        /// Translates the base class's folder update into one for the local "_Folders" table. For
        /// each property name the base update carries, a column named with "_agg" appended is
        /// filled, but only if the local schema defines it. Its value is the AggPairUpdate that
        /// CreateLocalAggregationsUpdate builds from the same stat. Properties without such a
        /// column are dropped, so the result can carry no properties at all. The returned record
        /// uses the folder record's ID.
        /// </summary>
        protected override ZalriVioRecordData CreateFolderUpdate(paTreeContainerEntityRecord record, FolderStat stat)
        {
            // Table name shared by the global schema lookup, the local schema lookup and the
            // returned record.
            const string FODLER_TABLE = "_Folders";
            var globalTableSchema = ZalriVioSchemaFactory.Schema[FODLER_TABLE];
            // The local schema comes from the database's own ISchemaProvider service, not from
            // ZalriVioSchemaFactory. Which "_agg" columns get written therefore depends on the
            // local database's schema alone.
            var rDBTransaction = this.localAggRecordsDB.GetService(typeof(ISchemaProvider)) as ISchemaProvider;
            var localTableSchema = rDBTransaction.GetSchema()[FODLER_TABLE];
            // The base update is used only for its property names. The values it computed are not
            // copied, and each one is recomputed from stat below.
            var aggUpdate = base.CreateFolderUpdate(record, stat);
            var update = new ZalriVioRecordData(FODLER_TABLE, record.ID);
            foreach (var itemUpdate in aggUpdate.Properties)
            {
                var fieldDescriptor = globalTableSchema[itemUpdate.PropertyName];
                // Example: a base property "CPU" looks for a local column "CPU_agg". If that
                // column exists, the value stored is the pair the "CPU" entry builds from stat.
                var localFieldName = itemUpdate.PropertyName + "_agg";
                ZalriVioFieldDescriptor localFieldDescriptor;
                if (localTableSchema.TryGetValue(localFieldName, out localFieldDescriptor))
                {
                    // The value stored is the whole AggPairUpdate object, not just its
                    // SumAndCount. Its own PropertyName equals localFieldName.
                    update.AddOrUpdateProperty(localFieldName, (object)CreateLocalAggregationsUpdate(itemUpdate.PropertyName, stat));
                }
            }
            return update;
        }
        /// <summary>
        /// Registers one metric under a key derived from the name and the stat type T. IsSubclassOf
        /// is false for FolderStat itself, so T = FolderStat keeps the bare name ("CPU"). A derived
        /// type appends "_" and its name: "AvgSessionPerComputer" with XenDesktopFolderStat becomes
        /// "AvgSessionPerComputer_XenDesktopFolderStat". This lets the same metric name be
        /// registered once per stat type without a collision.
        /// </summary>
        private void AddNewComputeMap<T>(string mainFildName, Func<FolderStat, SumAndCount> localExpression, Func<IEnumerable<object>, object> aggRule) where T: FolderStat
        {
            string fieldName = mainFildName;
            if (typeof(T).IsSubclassOf(typeof(FolderStat)))
            {
                fieldName = mainFildName + "_" + typeof(T).Name;
    
            }
            // A second registration under the same derived key throws instead of replacing the
            // first. Since this runs from the constructor, a manager can never be created with
            // duplicate keys.
            if (map.ContainsKey(fieldName))
            {
                throw new Exception("Coincidence in mapping of LocalExpression in LocalAggregationMetricsManager.");
            }
            // The entry stores the bare name, not the derived key, as its FieldName.
            map.Add(fieldName, new AggregationDataMap(mainFildName, localExpression, aggRule));
        }

        /// <summary>
        /// Builds the value for one "_agg" column by looking fieldName up in map exactly as given,
        /// so only an entry whose key equals the name is found. FolderStat registrations such as
        /// "CPU" match a bare property name. Type-suffixed keys match only a name that already
        /// carries the same suffix. When no entry is found, or its expression returns null, the
        /// value is a SumAndCount with Sum and Count both NaN.
        /// </summary>
        private AggPairUpdate CreateLocalAggregationsUpdate(string fieldName, FolderStat stat)
        {
            
            SumAndCount localValue = null;
            AggregationDataMap expression = null;
            if (map.TryGetValue(fieldName, out expression))
            {
                try
                {
                    // Expressions registered for derived stat types return null when ParseStat
                    // finds no stat of their type. That null falls through to the NaN pair below.
                    localValue = expression.LocalExpression(stat);
                }
                catch (Exception exc)
                {
                    // Any failure inside an expression, such as a NullReferenceException from a
                    // null stat or a null nested stress object, is rethrown as a general Exception
                    // with the original as inner exception. Nothing in CreateFolderUpdate catches
                    // it, so the update for the whole folder fails.
                    throw new Exception("Incorrect mapping of LocalExpression in LocalAggregationMetricsManager.", exc);
                }
            }
            // PropertyName is the field name plus "_agg", matching the column name
            // CreateFolderUpdate checks. Example: a name with no registered entry yields
            // PropertyName "<name>_agg" with Value { Sum NaN, Count NaN }.
            var aggItem = new AggPairUpdate()
            {
                PropertyName = fieldName + "_agg",
                Value = localValue ?? new SumAndCount()
                {
                    Sum = Single.NaN,
                    Count = Single.NaN
                }
            };

            return aggItem;
        }
        /// <summary>
        /// Returns stat cast to T, or, when stat is a CompositeFolderStat, whatever its
        /// GetCacheItem&lt;T&gt; returns. The composite result replaces the cast result even when
        /// stat is itself a T. The method returns null when stat is neither a T nor a composite,
        /// and the expressions below treat that null as no value.
        /// </summary>
        private static T ParseStat<T>(FolderStat stat) where T : FolderStat
        {
            var result = stat as T;
            if (stat is CompositeFolderStat tempDesiredStat)
            {
                result = tempDesiredStat.GetCacheItem<T>();
            }
            return result;
        }

        /// <summary>
        /// Registers every metric into map in a fixed order, with each block building a SumAndCount
        /// from one stat type. FolderStat entries read the stat directly. The host, XenDesktop, AWS
        /// and NetScaler groups first narrow it with ParseStat and return null when the folder
        /// carries no stat of that type. Every entry uses CentralAggCalc.AggregateAverage as its
        /// rule.
        /// </summary>
        private void InitializeExpressions()
        {
            // Basic
            {
                // Key stays "CPU" because T is FolderStat, so a base property named "CPU" finds
                // this entry directly.
                string key = "CPU";
                // Sum is the folder's CPU figure and Count the result of GetOnlineComputers(),
                // both cast to float. A folder reporting CPU 240 with 4 online computers yields
                // the pair {240, 4}.
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                   
                    return new SumAndCount()
                    {
                        Sum = (float)stat.CPU,
                        Count = (float)stat.GetOnlineComputers()
                    };
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<FolderStat>(key, expression, aggregateFunction);
            }
            {
                // Sessions over online computers: 30 sessions on 6 online computers gives {30, 6}.
                // The XenDesktop group registers this name again, but its type suffix keeps that
                // key distinct from this one.
                string key = "AvgSessionPerComputer";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    return new SumAndCount()
                    {
                        Sum = (float)stat.GetSessions(),
                        Count = (float)stat.GetOnlineComputers()
                    };
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<FolderStat>(key, expression, aggregateFunction);
            }
            // Computer Advanced
            {
                // The Computer Advanced entries mostly return a SumAndCount the stat already holds
                // rather than building one.
                string key = "LogonDurationAvg";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    // Returns the stat's own SumAndCount object as it is. If the property is null,
                    // CreateLocalAggregationsUpdate substitutes the NaN pair.
                    return stat.LogonDurationAvg;
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<FolderStat>(key, expression, aggregateFunction);
            }
            {
                string key = "UserInputDelayAvg";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    // Same pass-through as LogonDurationAvg, taken from UserInputDelayAvg.
                    return stat.UserInputDelayAvg;
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<FolderStat>(key, expression, aggregateFunction);
            }
            {
                // Builds a pair instead of passing one through: total app load time over online
                // computers, so 18 across 6 computers gives {18, 6}.
                string key = "AppLoadTime";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    // TotalAppLoadTime is assigned without a float cast, unlike the counts around
                    // it, so the property's type must already convert implicitly to Sum's type.
                    return new SumAndCount()
                    {
                        Sum = stat.TotalAppLoadTime,
                        Count = (float)stat.GetOnlineComputers()
                    };
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<FolderStat>(key, expression, aggregateFunction);
            }
            {
                // Same shape as the blocks above, written as a single call. The key is
                // "AverageGPUFrameBufferUsage" because T is FolderStat.
                AddNewComputeMap<FolderStat>("AverageGPUFrameBufferUsage", 
                    (stat) =>
                    {
                        return stat.GPUFrameBufferUsageAvg;
                    }, CentralAggCalc.AggregateAverage);
            }
            {
                // Passes GPUUsageAvg through unchanged, under the bare key "AverageGPUUsage".
                string key = "AverageGPUUsage";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                
                    return stat.GPUUsageAvg;
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<FolderStat>(key, expression, aggregateFunction);
            }
            {
                // Passes AverageComputerMemoryUtilization through. The key and the stat property
                // happen to share the name "AverageComputerMemoryUtilization".
                AddNewComputeMap<FolderStat>("AverageComputerMemoryUtilization",
                    (stat) =>
                    {
                        return stat.AverageComputerMemoryUtilization;
                    }, CentralAggCalc.AggregateAverage);
            }
            {
                // The disk and protocol entries that follow, through SessionsAvgProtocolBandwidth,
                // all pass an existing SumAndCount property of the stat through under their bare
                // key.
                string key = "ComputerDiskTransfersSec";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                
                    return stat.ComputerDiskTransfersSec;
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<FolderStat>(key, expression, aggregateFunction);
            }
            {
                string key = "ComputerDiskIOAvgLatency";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                
                    return stat.ComputerDiskIOAvgLatency;
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<FolderStat>(key, expression, aggregateFunction);
            }
            {
                // Bare key "SessionsAvgProtocolLatency", read from the stat property of the same
                // name.
                string key = "SessionsAvgProtocolLatency";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                
                    return stat.SessionsAvgProtocolLatency;
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<FolderStat>(key, expression, aggregateFunction);
            }
            {
                string key = "SessionsAvgProtocolBandwidth";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                
                    return stat.SessionsAvgProtocolBandwidth;
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<FolderStat>(key, expression, aggregateFunction);
            }
            

            #region ComputesStressDistribution
            {
                // Each stress entry pairs the number of machines at one stress level with the
                // online total. Count comes from the OnlineComputers property here, not from the
                // GetOnlineComputers() call used by the CPU entry. Example: 3 low-stress machines
                // of 12 online gives {3, 12}.
                string key = "LowStressedComputers";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    return new SumAndCount()
                    {
                        Sum = (float)stat.MachineStress.Low,
                        Count = (float)stat.OnlineComputers
                    };
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<FolderStat>(key, expression, aggregateFunction);
            }
            {
                // Medium machine stress against the same OnlineComputers count.
                string key = "MidStressedComputers";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    return new SumAndCount()
                    {
                        Sum = (float)stat.MachineStress.Medium,
                        Count = (float)stat.OnlineComputers
                    };
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<FolderStat>(key, expression, aggregateFunction);
            }
            {
                string key = "HighStressedComputers";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    return new SumAndCount()
                    {
                        Sum = (float)stat.MachineStress.High,
                        Count = (float)stat.OnlineComputers
                    };
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<FolderStat>(key, expression, aggregateFunction);
            }
            {
                // Critical machine stress, completing the four machine stress keys.
                string key = "CriticalStressedComputers";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    return new SumAndCount()
                    {
                        Sum = (float)stat.MachineStress.Critical,
                        Count = (float)stat.OnlineComputers
                    };
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<FolderStat>(key, expression, aggregateFunction);
            }
            {
                // Session stress levels count against GetSessions(): 5 low-stress sessions of 40
                // gives {5, 40}.
                string key = "LowStressedSessions";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    return new SumAndCount()
                    {
                        Sum = (float)stat.SessionsStress.Low,
                        Count = (float)stat.GetSessions()
                    };
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<FolderStat>(key, expression, aggregateFunction);
            }
            {
                string key = "MidStressedSessions";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    return new SumAndCount()
                    {
                        Sum = (float)stat.SessionsStress.Medium,
                        Count = (float)stat.GetSessions()
                    };
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<FolderStat>(key, expression, aggregateFunction);
            }
            {
                string key = "HighStressedSessions";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    return new SumAndCount()
                    {
                        Sum = (float)stat.SessionsStress.High,
                        Count = (float)stat.GetSessions()
                    };
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<FolderStat>(key, expression, aggregateFunction);
            }
            {
                // Critical session stress, completing the four session stress keys.
                string key = "CriticalStressedSessions";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    return new SumAndCount()
                    {
                        Sum = (float)stat.SessionsStress.Critical,
                        Count = (float)stat.GetSessions()
                    };
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<FolderStat>(key, expression, aggregateFunction);
            }
            {
                // The key says "NoStressed", but the value read is ClientSessionsStress.Low,
                // counted against GetClientMetricsSessionsCount().
                string key = "NoStressedClientSessions";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    return new SumAndCount()
                    {
                        Sum = (float)stat.ClientSessionsStress.Low,
                        Count = (float)stat.GetClientMetricsSessionsCount()
                    };
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<FolderStat>(key, expression, aggregateFunction);
            }
            {
                // Medium client-session stress over the same client-metrics session count.
                string key = "MidStressedClientSessions";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    return new SumAndCount()
                    {
                        Sum = (float)stat.ClientSessionsStress.Medium,
                        Count = (float)stat.GetClientMetricsSessionsCount()
                    };
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<FolderStat>(key, expression, aggregateFunction);
            }
            {
                // High client-session stress over the same client-metrics session count.
                string key = "HighStressedClientSessions";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    return new SumAndCount()
                    {
                        Sum = (float)stat.ClientSessionsStress.High,
                        Count = (float)stat.GetClientMetricsSessionsCount()
                    };
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<FolderStat>(key, expression, aggregateFunction);
            }
            {
                // Process stress levels count against Processes: 7 low-stress processes of 70
                // gives {7, 70}.
                string key = "LowStressedProcesses";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    return new SumAndCount()
                    {
                        Sum = (float)stat.ProcessesStress.Low,
                        Count = (float)stat.Processes
                    };
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<FolderStat>(key, expression, aggregateFunction);
            }
            {
                string key = "MidStressedProcesses";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    return new SumAndCount()
                    {
                        Sum = (float)stat.ProcessesStress.Medium,
                        Count = (float)stat.Processes
                    };
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<FolderStat>(key, expression, aggregateFunction);
            }
            {
                string key = "HighStressedProcesses";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    return new SumAndCount()
                    {
                        Sum = (float)stat.ProcessesStress.High,
                        Count = (float)stat.Processes
                    };
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<FolderStat>(key, expression, aggregateFunction);
            }
            {
                // Critical process stress, completing the four process stress keys.
                string key = "CriticalStressedProcesses";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    return new SumAndCount()
                    {
                        Sum = (float)stat.ProcessesStress.Critical,
                        Count = (float)stat.Processes
                    };
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<FolderStat>(key, expression, aggregateFunction);
            }
            #endregion

            // HOST
            {
                // From here on, keys get "_ConnectionStats" appended, for example
                // "LowStressedHosts_ConnectionStats". ParseStat supplies the ConnectionStats
                // directly or from a composite's cache, and without one the entry returns null.
                // Hosts at each stress level are counted against OnlineHosts: 2 low-stress hosts
                // of 5 online give {2, 5}.
                string key = "LowStressedHosts";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    // A null result here is expected when the folder has no connection stats. It
                    // is returned as null rather than throwing, which avoids the wrapped exception
                    // in CreateLocalAggregationsUpdate.
                    ConnectionStats hostStat = ParseStat<ConnectionStats>(stat);
                    if (hostStat == null)
                    {
                        return null;
                    }   
                    return new SumAndCount()
                    {
                        Sum = (float)hostStat.OnlineHostsByStress.Low,
                        Count = (float)hostStat.OnlineHosts
                    };
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<ConnectionStats>(key, expression, aggregateFunction);
            }
            {
                string key = "MidStressedHosts";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    ConnectionStats hostStat = ParseStat<ConnectionStats>(stat);
                    if (hostStat == null)
                    {
                        return null;
                    }

                    return new SumAndCount()
                    {
                        Sum = (float)hostStat.OnlineHostsByStress.Medium,
                        Count = (float)hostStat.OnlineHosts
                    };
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<ConnectionStats>(key, expression, aggregateFunction);
            }
            {
                string key = "HighStressedHosts";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    ConnectionStats hostStat = ParseStat<ConnectionStats>(stat);
                    if (hostStat == null)
                    {
                        return null;
                    }
                    return new SumAndCount()
                    {
                        Sum = (float)hostStat.OnlineHostsByStress.High,
                        Count = (float)hostStat.OnlineHosts
                    };
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<ConnectionStats>(key, expression, aggregateFunction);
            }
            {
                // Critical host stress over OnlineHosts, the last of the four host levels.
                string key = "CriticalStressedHosts";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    ConnectionStats hostStat = ParseStat<ConnectionStats>(stat);
                    if (hostStat == null)
                    {
                        return null;
                    }
                    return new SumAndCount()
                    {
                        Sum = (float)hostStat.OnlineHostsByStress.Critical,
                        Count = (float)hostStat.OnlineHosts
                    };
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<ConnectionStats>(key, expression, aggregateFunction);
            }
            {
                // VM stress levels are counted against ManagedVMS. This key becomes
                // "LowStressedVMs_ConnectionStats", which is distinct from the AWS entry of the
                // same name, keyed "LowStressedVMs_AwsEmptyContainerStat".
                string key = "LowStressedVMs";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    ConnectionStats hostStat = ParseStat<ConnectionStats>(stat);
                    if (hostStat == null)
                    {
                        return null;
                    }
                    
                    return new SumAndCount()
                    {
                        Sum = (float)hostStat.ManagedVMStress.Low,
                        Count = (float)hostStat.ManagedVMS
                    };
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<ConnectionStats>(key, expression, aggregateFunction);
            }
            {
                string key = "MidStressedVMs";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    ConnectionStats hostStat = ParseStat<ConnectionStats>(stat);
                    if (hostStat == null)
                    {
                        return null;
                    }
                    return new SumAndCount()
                    {
                        Sum = (float)hostStat.ManagedVMStress.Medium,
                        Count = (float)hostStat.ManagedVMS
                    };
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<ConnectionStats>(key, expression, aggregateFunction);
            }
            {
                string key = "HighStressedVMs";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    ConnectionStats hostStat = ParseStat<ConnectionStats>(stat);
                    if (hostStat == null)
                    {
                        return null;
                    }
                    return new SumAndCount()
                    {
                        Sum = (float)hostStat.ManagedVMStress.High,
                        Count = (float)hostStat.ManagedVMS
                    };
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<ConnectionStats>(key, expression, aggregateFunction);
            }

            {
                // Critical VM stress for connection stats, completing the four ConnectionStats VM
                // keys.
                string key = "CriticalStressedVMs";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    ConnectionStats hostStat = ParseStat<ConnectionStats>(stat);
                    if (hostStat == null)
                    {
                        return null;
                    }
                    return new SumAndCount()
                    {
                        Sum = (float)hostStat.ManagedVMStress.Critical,
                        Count = (float)hostStat.ManagedVMS
                    };
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<ConnectionStats>(key, expression, aggregateFunction);
            }
            {
                // Total host CPU over online hosts: a total of 150 across 3 hosts gives {150, 3}.
                string key = "AvgHostCPU";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    ConnectionStats hostStat = ParseStat<ConnectionStats>(stat);
                    if (hostStat == null)
                    {
                        return null;
                    }
                    return new SumAndCount()
                    {
                        Sum = (float)hostStat.TotalHostCPU,
                        Count = (float)hostStat.OnlineHosts
                    };
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<ConnectionStats>(key, expression, aggregateFunction);
            }
            {
                // Total host memory over online hosts, built the same way as AvgHostCPU.
                string key = "AvgHostMem";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    ConnectionStats hostStat = ParseStat<ConnectionStats>(stat);
                    if (hostStat == null)
                    {
                        return null;
                    }
                    return new SumAndCount()
                    {
                        Sum = (float)hostStat.TotalHostMemory,
                        Count = (float)hostStat.OnlineHosts
                    };
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<ConnectionStats>(key, expression, aggregateFunction);
            }
            {
                // Hypervisor figures are already SumAndCount objects on ConnectionStats and are
                // returned as they are. If one is null, it becomes the NaN pair.
                string key = "HostAverageDiskIOPS";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    ConnectionStats hostStat = ParseStat<ConnectionStats>(stat);
                    if (hostStat == null)
                    {
                        return null;
                    }
                    return hostStat.StatHypervisor_AverageDiskTransferRate;
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<ConnectionStats>(key, expression, aggregateFunction);
            }
            {
                // Single-call form of the same pass-through, for
                // StatHypervisor_AverageDiskLatency.
                AddNewComputeMap<ConnectionStats>("ReadWriteAverageDiskLatency", 
                    (stat) =>
                    {
                        ConnectionStats hostStat = ParseStat<ConnectionStats>(stat);
                        if (hostStat == null)
                        {
                            return null;
                        }
                        return hostStat.StatHypervisor_AverageDiskLatency;
                    }, CentralAggCalc.AggregateAverage
                );
            }
            {
                string key = "HostNICaverageusage";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    ConnectionStats hostStat = ParseStat<ConnectionStats>(stat);
                    if (hostStat == null)
                    {
                        return null;
                    }
                    return hostStat.StatHypervisor_NetworkUtilization;
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<ConnectionStats>(key, expression, aggregateFunction);
            }
            {
                // Datastore read latency pass-through, keyed
                // "DatastoreReadLatency_ConnectionStats".
                AddNewComputeMap<ConnectionStats>("DatastoreReadLatency",
                    (stat) =>
                    {
                        ConnectionStats hostStat = ParseStat<ConnectionStats>(stat);
                        if (hostStat == null)
                        {
                            return null;
                        }
                        return hostStat.StatHypervisor_AverageDatastoreReadLatency;
                    }, CentralAggCalc.AggregateAverage
                );
            }
            {
                string key = "DatastoreWriteLatency";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    ConnectionStats hostStat = ParseStat<ConnectionStats>(stat);
                    if (hostStat == null)
                    {
                        return null;
                    }
                    return hostStat.StatHypervisor_AverageDatastoreWriteLatency;
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<ConnectionStats>(key, expression, aggregateFunction);
            }
            {
                string key = "DatastoreReadRate";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    ConnectionStats hostStat = ParseStat<ConnectionStats>(stat);
                    if (hostStat == null)
                    {
                        return null;
                    }
                    return hostStat.StatHypervisor_AverageDatastoreReadRate;
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<ConnectionStats>(key, expression, aggregateFunction);
            }
            {
                string key = "DatastoreWriteRate";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    ConnectionStats hostStat = ParseStat<ConnectionStats>(stat);
                    if (hostStat == null)
                    {
                        return null;
                    }
                    return hostStat.StatHypervisor_AverageDatastoreWriteRate;
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<ConnectionStats>(key, expression, aggregateFunction);
            }
            {
                // VM CPU usage pass-through from StatHypervisor_AverageVMCPUUsage.
                string key = "VMHostCPUUsage";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    ConnectionStats hostStat = ParseStat<ConnectionStats>(stat);
                    if (hostStat == null)
                    {
                        return null;
                    }
                    return hostStat.StatHypervisor_AverageVMCPUUsage;
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<ConnectionStats>(key, expression, aggregateFunction);
            }
            {
                string key = "VMCPUReady";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    ConnectionStats hostStat = ParseStat<ConnectionStats>(stat);
                    if (hostStat == null)
                    {
                        return null;
                    }
                    return hostStat.StatHypervisor_AverageVMCPUReady;
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<ConnectionStats>(key, expression, aggregateFunction);
            }
            {
                string key = "VMVirtualDiskReadLatency";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    ConnectionStats hostStat = ParseStat<ConnectionStats>(stat);
                    if (hostStat == null)
                    {
                        return null;
                    }
                    return hostStat.StatHypervisor_AverageVMVirtualDiskReadLatency;
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<ConnectionStats>(key, expression, aggregateFunction);
            }
           
            {
                // The key "VMVirtualDiskWritLatency" is spelled as registered, and only a field
                // name with that exact spelling and suffix finds it.
                AddNewComputeMap<ConnectionStats>("VMVirtualDiskWritLatency",
                    (stat) =>
                    {
                        ConnectionStats hostStat = ParseStat<ConnectionStats>(stat);
                        if (hostStat == null)
                        {
                            return null;
                        }
                        return hostStat.StatHypervisor_AverageVMVirtualDiskWriteLatency;
                    }, CentralAggCalc.AggregateAverage
                );
            }
            #region ---------- XDHypervisor --------
            {
                // Registered with XenDesktopFolderStat, so its key is
                // "AvgSessionPerComputer_XenDesktopFolderStat" and it does not clash with the
                // FolderStat entry of the same name. Unlike that entry, Count is
                // GetTotalComputes() rather than the online computer count.
                AddNewComputeMap<XenDesktopFolderStat>("AvgSessionPerComputer",
                    (stat) =>
                    {
                        XenDesktopFolderStat hostStat = ParseStat<XenDesktopFolderStat>(stat);
                        if (hostStat == null)
                        {
                            return null;
                        }
                        return new SumAndCount()
                        {
                            Sum = (float)hostStat.GetSessions(),
                            Count = (float)hostStat.GetTotalComputes()
                        };
                    }, CentralAggCalc.AggregateAverage
                );
            }
            {
                // Returns a ready SumAndCount held by the XenDesktop stat,
                // launchAttemptsAverageBuilder, for this key.
                string key = "xdAverageLogonDuration";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    XenDesktopFolderStat hostStat = ParseStat<XenDesktopFolderStat>(stat);
                    if (hostStat == null)
                    {
                        return null;
                    }
                    return hostStat.launchAttemptsAverageBuilder;
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<XenDesktopFolderStat>(key, expression, aggregateFunction);
            }
            {
                // Available desktops over total desktops: 45 of 50 gives {45, 50}.
                AddNewComputeMap<XenDesktopFolderStat>("xdPercentageofDesktopsAvailable",
                    (stat) =>
                    {
                        XenDesktopFolderStat hostStat = ParseStat<XenDesktopFolderStat>(stat);
                        if (hostStat == null)
                        {
                            return null;
                        }
                        return new SumAndCount()
                        {
                            Sum = (float)hostStat.DesktopsAvailable,
                            Count = (float)hostStat.TotalDesktops
                        };
                    }, CentralAggCalc.AggregateAverage
                );
            }
            {
                // Published applications in use over all published applications: 12 of 20 gives
                // {12, 20}.
                string key = "XDFolderInUsePublishedRatio";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    XenDesktopFolderStat hostStat = ParseStat<XenDesktopFolderStat>(stat);
                    if (hostStat == null)
                    {
                        return null;
                    }
                    return new SumAndCount()
                    {
                        Sum = (float)hostStat.PublishedApplicationInUse,
                        Count = (float)hostStat.PublishedApplications
                    };
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<XenDesktopFolderStat>(key, expression, aggregateFunction);
            }
            {
                // Returns the stat's unavailablePercentageBuilder pair under the key
                // "xdMachinesAvailable".
                string key = "xdMachinesAvailable";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    XenDesktopFolderStat hostStat = ParseStat<XenDesktopFolderStat>(stat);
                    if (hostStat == null)
                    {
                        return null;
                    }
                    return hostStat.unavailablePercentageBuilder;
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<XenDesktopFolderStat>(key, expression, aggregateFunction);
            }
            {
                // Failed launch attempts over all launch attempts from the 5-minute counters: 2
                // failures of 40 attempts give {2, 40}. The next entry does the same with the
                // 15-minute counters.
                AddNewComputeMap<XenDesktopFolderStat>("CVADLaunchAttemptsFailureRate5min",
                    (stat) =>
                    {
                        XenDesktopFolderStat hostStat = ParseStat<XenDesktopFolderStat>(stat);
                        if (hostStat == null)
                        {
                            return null;
                        }
                        return new SumAndCount()
                        {
                            Sum = (float)hostStat.FailedLaunchAttempts5Min,
                            Count = (float)hostStat.LaunchAttempts5Min
                        };
                    },CentralAggCalc.AggregateAverage
                );
            }
            {
                AddNewComputeMap<XenDesktopFolderStat>("CVADLaunchAttemptsFailureRate15min",
                    (stat) =>
                    {
                        XenDesktopFolderStat hostStat = ParseStat<XenDesktopFolderStat>(stat);
                        if (hostStat == null)
                        {
                            return null;
                        }
                        return new SumAndCount()
                        {
                            Sum = (float)hostStat.FailedLaunchAttempts15Min,
                            Count = (float)hostStat.LaunchAttempts15Min
                        };
                    }, CentralAggCalc.AggregateAverage
                );
            }
            {
                // Returns the stat's deliveryGroupAvailabilityBuilder pair. Like the other
                // XenDesktop entries, it yields null when no XenDesktopFolderStat is found.
                string key = "xdDeliveryGroupsAvailable";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    XenDesktopFolderStat hostStat = ParseStat<XenDesktopFolderStat>(stat);
                    if (hostStat == null)
                    {
                        return null;
                    }
                    return hostStat.deliveryGroupAvailabilityBuilder;
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<XenDesktopFolderStat>(key, expression, aggregateFunction);
            }
            {
                // Returns the stat's machineUsageRateBuilder pair under the key
                // "xdHealthyBrokers".
                string key = "xdHealthyBrokers";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    XenDesktopFolderStat hostStat = ParseStat<XenDesktopFolderStat>(stat);
                    if (hostStat == null)
                    {
                        return null;
                    }
                    return hostStat.machineUsageRateBuilder;
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<XenDesktopFolderStat>(key, expression, aggregateFunction);
            }
            #endregion
            #region ------------AWS--------------
            {
                // Keys in this group end in "_AwsEmptyContainerStat". CPU utilisation over running
                // instances: 120 across 4 instances gives {120, 4}.
                AddNewComputeMap<AwsEmptyContainerStat>("AwsAvgCpuUtilzation",
                    (stat) =>
                    {
                        AwsEmptyContainerStat hostStat = ParseStat<AwsEmptyContainerStat>(stat);
                        if (hostStat == null)
                        {
                            return null;
                        }
                        return new SumAndCount()
                        {
                            Sum = (float)hostStat.CPUUtilization,
                            Count = (float)hostStat.RunningInstances
                        };
                    }, CentralAggCalc.AggregateAverage
                );
            }
            {
                // The four AWS VM entries reuse the VM key names from the ConnectionStats group.
                // The type suffix keeps them apart, so AddNewComputeMap does not throw.
                string key = "LowStressedVMs";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    AwsEmptyContainerStat hostStat = ParseStat<AwsEmptyContainerStat>(stat);
                    if (hostStat == null)
                    {
                        return null;
                    }
                    return new SumAndCount()
                    {
                        Sum = (float)hostStat.ManagedVMStress.Low,
                        Count = (float)hostStat.UnmanagedVMS
                    };
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<AwsEmptyContainerStat>(key, expression, aggregateFunction);
            }
            {
                string key = "MidStressedVMs";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    AwsEmptyContainerStat hostStat = ParseStat<AwsEmptyContainerStat>(stat);
                    if (hostStat == null)
                    {
                        return null;
                    }
                    return new SumAndCount()
                    {
                        Sum = (float)hostStat.ManagedVMStress.Medium,
                        Count = (float)hostStat.UnmanagedVMS
                    };
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<AwsEmptyContainerStat>(key, expression, aggregateFunction);
            }
            {
                string key = "HighStressedVMs";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    AwsEmptyContainerStat hostStat = ParseStat<AwsEmptyContainerStat>(stat);
                    if (hostStat == null)
                    {
                        return null;
                    }
                    return new SumAndCount()
                    {
                        Sum = (float)hostStat.ManagedVMStress.High,
                        Count = (float)hostStat.UnmanagedVMS
                    };
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<AwsEmptyContainerStat>(key, expression, aggregateFunction);
            }
            {
                // Critical VM stress for the AWS stat, the last AWS entry.
                string key = "CriticalStressedVMs";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    AwsEmptyContainerStat hostStat = ParseStat<AwsEmptyContainerStat>(stat);
                    if (hostStat == null)
                    {
                        return null;
                    }
                    return new SumAndCount()
                    {
                        Sum = (float)hostStat.ManagedVMStress.Critical,
                        Count = (float)hostStat.UnmanagedVMS
                    };
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<AwsEmptyContainerStat>(key, expression, aggregateFunction);
            }
            #endregion
            #region ------------NetScaler--------------
            {
                // Keys in this group end in "_EmptyFolderStat", and the stat is narrowed with
                // ParseStat<EmptyFolderStat>. TotalLB is assigned without a float cast.
                string key = "NetScalerPercentageofLBsUp";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    EmptyFolderStat hostStat = ParseStat<EmptyFolderStat>(stat);
                    if (hostStat == null)
                    {
                        return null;
                    }
                    return new SumAndCount()
                    {
                        Sum = hostStat.TotalLB,
                        Count = hostStat.TotalLB
                    };
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<EmptyFolderStat>(key, expression, aggregateFunction);
            }
            {
                // Single-call registration for the gateway key, reading TotalGW from the same
                // EmptyFolderStat.
                AddNewComputeMap<EmptyFolderStat>("NetScalerPercentageofGWsUp",
                    (stat) =>
                    {
                        EmptyFolderStat hostStat = ParseStat<EmptyFolderStat>(stat);
                        if (hostStat == null)
                        {
                            return null;
                        }
                        return new SumAndCount()
                        {
                            Sum = hostStat.TotalGW,
                            Count = hostStat.TotalGW
                        };
                    }, CentralAggCalc.AggregateAverage
                );
            }
            {
                // Appliances with unsaved configuration over all appliances: 1 of 8 gives {1, 8}.
                // This is the last registration, so map is complete once the constructor returns.
                string key = "NetScalerApplianceswithUnsavedConfig";
                Func<FolderStat, SumAndCount> expression = (stat) =>
                {
                    EmptyFolderStat hostStat = ParseStat<EmptyFolderStat>(stat);
                    if (hostStat == null)
                    {
                        return null;
                    }
                    return new SumAndCount()
                    {
                        Sum = (float)hostStat.UnsavedConfigCount,
                        Count = (float)hostStat.NetScalerAppliances
                    };
                };
                Func<IEnumerable<object>, object> aggregateFunction = CentralAggCalc.AggregateAverage;
                AddNewComputeMap<EmptyFolderStat>(key, expression, aggregateFunction);
            }
            #endregion
        }
    }
}
