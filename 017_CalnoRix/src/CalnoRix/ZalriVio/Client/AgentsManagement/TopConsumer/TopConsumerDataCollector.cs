/*
 * Recomputes top-consumer tables. For each top descriptor in the schema, it reads the source
 * table, groups rows by folder path and keeps the n highest-ranked records per metric in each
 * folder. These are merged into one set, which is then synchronised with the descriptor's target
 * table in one transaction: newly ranked records are added and those that dropped out are removed.
 * Errors are caught and logged per descriptor, per metric ranking and per sync, so one failure
 * does not stop the others.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using System;
using log4net;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.TopConsumer
{
    public class TopConsumerDataCollector
    {
        protected IRecordsDB _recordsDB;

        public TopConsumerDataCollector(IRecordsDB rec)
        {
            _recordsDB = rec;
        }

        private static readonly ILog log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.AgentsManagement.TopConsumer");

        /// <summary>
        /// Descriptors are processed one at a time, and each call catches its own errors, so a
        /// failing descriptor is logged and the loop moves on to the next.
        /// </summary>
        public void CalculateTopConsumers()
        {
            foreach (KeyValuePair<string, TopDescriptor> keyValuePair in ZalriVioSchemaFactory.Schema.GetTopDescriptors())
            {
                CalcByTopDescriptor(keyValuePair.Value);
            }
        }

        private void CalcByTopDescriptor(TopDescriptor descriptor)
        {
            try
            {
                HashSet<paRecord> topConsumerRecords = new HashSet<paRecord>();
                // Each folder path forms its own ranking, so a record is kept if it is top within
                // its folder, even when larger values exist in other folders.
                foreach (var g in _recordsDB.QueryTable<paRecord>(descriptor.SourceTable).GroupBy(r => r.sFolderPath))
                {
                    foreach (var m in descriptor.Metrics)
                    {
                        // Results for all metrics and folders are unioned, so a record ranked by
                        // several metrics appears once, as far as paRecord equality decides.
                        topConsumerRecords.UnionWith(CalcByTopMetricAndFolderPath(g, m));
                    }
                }
                // If the source query or grouping throws, control jumps to the catch and the
                // target table is left untouched.
                SyncTopConsumerData(topConsumerRecords, descriptor.TargetTable);
            }
            catch (Exception e)
            {
                log.Error("failed to CalcByTopDescriptor for " + descriptor.SourceTable, e);
            }
        }

        private HashSet<paRecord> CalcByTopMetricAndFolderPath(IGrouping<string, paRecord> remainerPacrs, KeyValuePair<string, int> m)
        {
            HashSet<paRecord> topConsumerRecords = new HashSet<paRecord>();
            try
            {
                string key = m.Key; //metric name
                int value = m.Value; //top n
                QuerySortParams sortParams = new QuerySortParams() { FieldName = key, SortDirection = QuerySortDirection.Desc };
                // The ordering is lazy, so a failure in GetSortKey surfaces at ToHashSet inside
                // the try and the empty set is returned. Example: with n = 3 on a folder of 5
                // records, the 3 with the largest sort keys are kept; if n exceeds the folder
                // size, all records are kept.
                var records = remainerPacrs.Select(p => new CachedRecordItem(p.GetSortKey(sortParams), p))
                           .OrderByDescending(r => r.SortKey);
                topConsumerRecords = records.Take(value).Select(r => r.Record).ToHashSet();
            }
            catch (Exception e)
            {
                log.Error("failed to  CalcByTopDescriptor", e);
            }
            return topConsumerRecords;
        }

        private void SyncTopConsumerData(HashSet<paRecord> newTopConsumers, string targetTable)
        {
            try
            {
                IEnumerable<paRecord> oldTops = _recordsDB.QueryTable<paRecord>(targetTable);
                // Rows that share an ID collapse to the first one.
                var oldTopDic = oldTops.GroupBy(c => c.ID).ToDictionary(c => c.Key, c => c.FirstOrDefault());
                DBTransaction table = _recordsDB.CreateTransaction(DBTransactionType.SourceUpdates);
                // Only IDs missing from the target table get a new record; existing IDs are left
                // as they are.
                foreach (paRecord newTops in newTopConsumers)
                {
                    paRecord oldTop;
                    if(!oldTopDic.TryGetValue(newTops.ID, out oldTop))
                    {
                        TopConsumerCreationParams creationParams = _recordsDB.CreateCreationParams(targetTable, newTops.ID) as TopConsumerCreationParams;
                        creationParams.SubjectRecord = newTops;
                        paRecord newTopConsumer = _recordsDB.CreateRecord(creationParams);
                        table.AddRecord(newTopConsumer);
                    }
                }
                var newTopsIds = newTopConsumers.Select(c => c.ID).ToList();
                
                // Example: old IDs {A, B} and new IDs {B, C} add C, remove A and leave B
                // unchanged.
                foreach (string str3 in oldTopDic.Keys.Except(newTopsIds).ToList())
                {
                    table.RemoveRecord(targetTable, str3);
                }
                // Nothing is written unless the steps above finish; an exception before this point
                // skips the commit and is logged.
                table.Commit();
            }
            catch (Exception e)
            {
                log.Error("failed to SyncTopConsumerData for " + targetTable, e);
            }
        }
    }
}
