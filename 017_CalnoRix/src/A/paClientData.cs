/*
 * Holds record-database helpers. Two queries combine or match records, a throttled error reporter
 * sends index failures to the log and stats, and a change set records which tree container records
 * need a full or partial refresh.
 */
using log4net;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.DataProviders.FolderStress;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Stats;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// Combines the queries added through I: GetAllRecords merges their records, and IsMatch
    /// succeeds if any one of them matches.
    /// </summary>
    internal class FRP : IRecordQuery
    {
        List<IRecordQuery> queries = new List<IRecordQuery>();
        public FRP()
        {

        }
        public paRecordSet GetAllRecords()
        {
            paRecordSet set = new paRecordSet();
            foreach (var query in queries)
            {
                foreach (var rec in query.GetAllRecords().Values)
                {
                    set.Add(rec);
                }
            }
            return set;
        }
        /// <summary>
        /// Checks the queries in the order they were added and stops at the first match. With no
        /// queries it returns false.
        /// </summary>
        public bool IsMatch(paRecord record)
        {
            foreach (var query in queries)
            {
                if (query.IsMatch(record))
                {
                    return true;
                }
            }
            return false;
        }
        public void I(IRecordQuery query)
        {
            queries.Add(query);
        }
    }

    internal partial class ARP : IRecordQuery
    {
        public ARP(paRecord record)
        {
            Z = record;
        }
        public paRecordSet GetAllRecords()
        {
            paRecordSet set = new paRecordSet();
            set.Add(Z);
            return set;
        }
        /// <summary>
        /// Matches only by recordGuid, so other copies of the same record also match.
        /// </summary>
        public bool IsMatch(paRecord record)
        {
            return record.recordGuid == Z.recordGuid;
        }
    }

    /// <summary>
    /// Reports each exception message at most once every 30 minutes across all callers. The
    /// throttle key is the message, not the field name.
    /// </summary>
    internal class YLP
    {
        private static ConcurrentDictionary<string, DateTime> lastReportTimes = new ConcurrentDictionary<string, DateTime>();
        private static readonly ILog Log = LogManager.GetLogger("ExceptionReporter");

        internal static void W(string message, string fieldName, Exception exception)
        {
            // A message first reported 10 minutes ago is dropped. After 30 minutes the next report
            // is logged and resets the time.
            if (lastReportTimes.ContainsKey(exception.Message))
            {
                if ((DateTime.UtcNow - lastReportTimes[exception.Message]).TotalMinutes < 30d)
                {
                    return;
                }
            }
            Log.Error(message, exception);
            StatsController.GetController()?.ReportError("RecordIndexException", "RecordsDB", message, exception, new Tuple<string, object>[] { Tuple.Create<string, object>("Field", fieldName) });
            lastReportTimes[exception.Message] = DateTime.UtcNow;
        }
    }

    internal partial class DLP
    {
        public DLP()
        {
            J = new Dictionary<paTreeContainerEntityRecord, FolderStressCacheChanges>();
        }

        public Dictionary<paTreeContainerEntityRecord, FolderStressCacheChanges> AffectedRecords
        {
            get { return J; }
        }

        /// <summary>
        /// True when no container record has any change recorded.
        /// </summary>
        public bool P
        {
            get { return AffectedRecords.Count == 0; }
        }

        /// <summary>
        /// Marks every part of the record for refresh. Once set, later field-level calls to Z add
        /// nothing for that record.
        /// </summary>
        public void W(paTreeContainerEntityRecord record)
        {
            FolderStressCacheChanges changes;
            if (!AffectedRecords.TryGetValue(record, out changes))
            {
                changes = new FolderStressCacheChanges();
                AffectedRecords[record] = changes;
            }
            changes.RefreshAll = true;
        }

        /// <summary>
        /// Adds the field under its table name. If the table maps to an entity type, it also adds
        /// the field under that type. Repeated calls add the same field again.
        /// </summary>
        public void Z(paTreeContainerEntityRecord record, string tableName, string fieldName, string details)
        {
            FolderStressCacheChanges changes;
            if (!AffectedRecords.TryGetValue(record, out changes))
            {
                changes = new FolderStressCacheChanges();
                AffectedRecords[record] = changes;
            }
            // The record is still added to AffectedRecords before this return, so P becomes false
            // even when nothing new is stored.
            if (changes.RefreshAll)
            {
                return;
            }
            List<string> fields;
            if (!changes.SpecificFieldsByTables.TryGetValue(tableName, out fields))
            {
                fields = new List<string>();
                changes.SpecificFieldsByTables[tableName] = fields;
            }
            fields.Add(fieldName);
            eEntityType entityType = ZalriVioSchema.TableNameToEntityType(tableName);
            // Tables that map to the default entity type update only the per-table list.
            if (entityType == default(eEntityType))
            {
                return;
            }
            if (!changes.SpecificColumns.TryGetValue(entityType, out fields))
            {
                fields = new List<string>();
                changes.SpecificColumns[entityType] = fields;
            }
            fields.Add(fieldName);
        }
    }
}
