/*
 * Filters incoming event log records, throttles records that repeat too often, tags records with a
 * matching collection rule ID, and keeps accepted records in an in-memory queue backed by a record
 * database. AllowtNewEventEntry runs each record through three stages in order: the per-type send
 * flags and filter settings, the per-key frequency counter in eventLogGroups, and then rule
 * stamping. Only after all three does it queue the record. Removals, whether called directly or
 * run by the background expiry loop that Start launches, delete the records from the database in
 * one transaction. They also decrement the matching frequency groups and raise events when a group
 * crosses its quota in either direction. eventLogGroups is shared between callers and the expiry
 * task, so every access to it goes through its lock.
 */
using CalnoRix.Collections;
using ZalriVio.ConfigurationModels.Models.AgentEventLogSettings;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Schema.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.EventLog {

    public class EventLogController
        : IEventLogController, IRepetitiveJob, IDisposable {


        public static readonly log4net.ILog log = log4net.LogManager.GetLogger("CalnoRix.ZalriVio.Client.AgentsManagement.EventLogController");
        private EventLogEntriesQueue eventLogEntriesQueue;
        private IRecordsDB recordDB;
        public EventLogFilter Settings { get; private set; }
        /// <summary>
        /// Retention in minutes that the expiry loop in Start uses; the constructor sets it to 60,
        /// and values below 1 are treated as 1.
        /// </summary>
        private int _eventRetentionPeriod;
        public int EventRetentionPeriod {
            get => _eventRetentionPeriod;
            set => _eventRetentionPeriod = value;
        }

        public EventLogController(IRecordsDB recordDB) {
            Settings = EventLogFilter.Default;
            eventLogEntriesQueue = new EventLogEntriesQueue();
            this.recordDB = recordDB;
            EventRetentionPeriod = 60;
        }
        /// <summary>
        /// Copies the incoming values into the existing Settings object instead of replacing it, so
        /// anyone holding that object sees the change. Only FilterIn,
        /// DisableShowNotificationFilter, SmartEventFiltering and the quota are copied. FilterIn is
        /// cleared first, so an empty incoming list leaves no filter-in entries.
        /// </summary>
        public void ApplySettings(EventLogFilter settings) {
            Settings.ClearFilterIn();
            foreach (var item in settings.FilterIn) {
                Settings.AddFilterIn(item);
            }

            Settings.DisableShowNotificationFilter = settings.DisableShowNotificationFilter;
            Settings.SmartEventFiltering = settings.SmartEventFiltering;
            Settings.SmartEventFilteringQueta = settings.SmartEventFilteringQueta;
        }
        /// <summary>
        /// Returns false and queues nothing when the general filters or the noisy-event throttle
        /// reject the record. A record that passes is stamped with a rule ID only when collection
        /// settings exist and are enabled, and it is then queued and true is returned.
        /// </summary>
        public virtual bool AllowtNewEventEntry(paEventRecord eventLogRecord, AgentEventLogSettingsModel agentEventLogSettings) {
            if (IsFilteredByGeneralFilters(eventLogRecord, agentEventLogSettings)) {
                return false;
            }

            if (IsFilteredByNoisyEvent(eventLogRecord)) {
                return false;
            }

            if (agentEventLogSettings.CollectionSettings?.IsEnabled ?? false) {
                StampMatchingRuleId(eventLogRecord, agentEventLogSettings.CollectionSettings.Rules);
            }

            eventLogEntriesQueue.Add(eventLogRecord);

            return true;
        }

        /// <summary>
        /// Stamps the <c>RuleId</c> Int64 property on the record from the first enabled collection rule
        /// that matches the record (same log, source, event ID, severity, and not excluded).
        /// </summary>
        private void StampMatchingRuleId(paEventRecord record, IReadOnlyCollection<EventLogCollectionRuleModel> rules) {
            // A null or empty rule set leaves the RuleId property untouched rather than writing a
            // value.
            if (rules == null || rules.Count == 0) {
                log.Debug("StampMatchingRuleId: no collection rules configured, ruleId will be null.");
                return;
            }
            // Any exception here, including a FormatException from Guid.Parse on a malformed rule
            // Id, is logged as a warning and the record is still accepted.
            try {
                var ruleId = FindMatchingRuleId(record, rules);
                if (ruleId.HasValue) {
                    record.Properties["RuleId"].Value = ruleId.Value;
                }
                else {
                    log.DebugFormat("StampMatchingRuleId: no rule matched for log='{0}' source='{1}' eventId={2} level={3}.",
                        record.sLogName, record.Source, record.EventID, record.EntryType);
                }
            }
            catch (Exception ex) {
                log.Warn("Failed to stamp rule ID on event log record.", ex);
            }
        }

        /// <summary>
        /// Deterministic Int64 hash from a GUID string by XOR-folding the two 64-bit halves.
        /// Stable across sessions and unlikely to collide between rule IDs.
        /// </summary>
        private static long StableHashFromGuid(string id) {
            // Guid.Parse throws on a string that is not a GUID; StampMatchingRuleId catches that.
            var bytes = Guid.Parse(id).ToByteArray();
            long high = BitConverter.ToInt64(bytes, 0);
            long low = BitConverter.ToInt64(bytes, 8);
            // The result depends only on the 16 bytes of the GUID, so the same rule Id yields the
            // same value in every run. A GUID whose two 8-byte halves are equal XORs to 0 and is
            // mapped to 1 below.
            long hash = high ^ low;
            return hash == 0 ? 1L : hash; // 0 means NULL-like — avoid it
        }

        /// <summary>
        /// Walks the rules in enumeration order and returns the hash of the first rule that passes
        /// every check, so rule order decides which ID wins when several match. Returns null if
        /// none matches.
        /// </summary>
        private static long? FindMatchingRuleId(paEventRecord record, IReadOnlyCollection<EventLogCollectionRuleModel> rules) {
            foreach (var rule in rules) {
                if (!rule.IsEnabled) {
                    continue;
                }

                // The log name must match case-insensitively; unlike the provider check, an empty
                // rule log name is not treated as a wildcard.
                if (!string.Equals(rule.LogName, record.sLogName, StringComparison.OrdinalIgnoreCase)) {
                    continue;
                }

                // A null or empty ProviderName matches any source.
                if (!string.IsNullOrEmpty(rule.ProviderName)
                    && !string.Equals(rule.ProviderName, record.Source, StringComparison.OrdinalIgnoreCase)) {
                    continue;
                }

                // A null or empty LogLevels list matches every level. An entry type that maps to
                // EventLogLevel.None only matches if None is listed.
                if (rule.LogLevels != null && rule.LogLevels.Count > 0
                    && !rule.LogLevels.Contains(ToEventLogLevel(record.EntryType.GetEntryType()))) {
                    continue;
                }

                // Exclusions are checked before inclusions, so an ID that is in both lists is
                // rejected.
                if (rule.ExcludeEvents != null && MatchesEventIdFilter(record.EventID, rule.ExcludeEvents)) {
                    continue;
                }

                // A null Events filter accepts every ID. A non-null filter with no SpecificIds and
                // no Ranges accepts none.
                if (rule.Events != null && !MatchesEventIdFilter(record.EventID, rule.Events)) {
                    continue;
                }

                return StableHashFromGuid(rule.Id);
            }

            return null;
        }

        /// <summary>
        /// Ranges are inclusive at both ends. For example, From=100 and To=200 matches 100 and 200
        /// but not 201, and a range with From greater than To matches nothing.
        /// </summary>
        private static bool MatchesEventIdFilter(int eventId, EventFilterModel filter) {
            if (filter.SpecificIds != null && filter.SpecificIds.Contains(eventId)) {
                return true;
            }
            if (filter.Ranges != null) {
                foreach (var range in filter.Ranges) {
                    if (eventId >= range.From && eventId <= range.To) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Maps the record entry type one-to-one onto the shared EventLogLevel enum; any value not
        /// listed becomes EventLogLevel.None.
        /// </summary>
        internal static global::ZalriVio.Common.Enums.EventLogLevel ToEventLogLevel(paEventLogEntryType entryType) {
            switch (entryType) {
                case paEventLogEntryType.Information:
                    return global::ZalriVio.Common.Enums.EventLogLevel.Information;
                case paEventLogEntryType.Warning:
                    return global::ZalriVio.Common.Enums.EventLogLevel.Warning;
                case paEventLogEntryType.Error:
                    return global::ZalriVio.Common.Enums.EventLogLevel.Error;
                case paEventLogEntryType.SuccessAudit:
                    return global::ZalriVio.Common.Enums.EventLogLevel.SuccessAudit;
                case paEventLogEntryType.FailureAudit:
                    return global::ZalriVio.Common.Enums.EventLogLevel.FailureAudit;
                case paEventLogEntryType.Critical:
                    return global::ZalriVio.Common.Enums.EventLogLevel.Critical;
                case paEventLogEntryType.Verbose:
                    return global::ZalriVio.Common.Enums.EventLogLevel.Verbose;
                default:
                    return global::ZalriVio.Common.Enums.EventLogLevel.None;
            }
        }

        /// <summary>
        /// Public removal runs in local mode, so only records that were still in the queue are
        /// deleted from the database and counted down.
        /// </summary>
        public void RemoveEventEntries(List<paEventRecord> list) {
            RemoveEventEntries(list, true);
        }
        /// <summary>
        /// With local=false every record in the list is deleted, because callers in that mode pass
        /// records they have already taken out of the queue. All deletions share one transaction,
        /// and it is committed only after the loop.
        /// </summary>
        private void RemoveEventEntries(List<paEventRecord> list, bool local = false) {
            if (list == null) {
                return;
            }

            DBTransaction dBTransaction = this.recordDB.CreateTransaction(DBTransactionType.None);
            foreach (var record in list) {
                if (this.eventLogEntriesQueue.Remove(record) || !local) {
                    dBTransaction.RemoveRecord(record.EntityName, record.ID, true);
                    // Decrements the record's frequency group so a throttled key can fall back
                    // under its quota.
                    EventLogEntryGroupRemoved(record);
                }
            }
            dBTransaction.Commit();
        }

        /// <summary>
        /// Empties the whole queue, then deletes every cleared record from the database and from
        /// the frequency groups.
        /// </summary>
        public void RemoveEventEntries() {
            List<paEventRecord> clearedEvents = this.eventLogEntriesQueue.Clear();
            RemoveEventEntries(clearedEvents, false);
        }


        /// <summary>
        /// Both events are raised synchronously on the thread that changed the group, after
        /// eventLogGroups has been unlocked.
        /// </summary>
        public event EventHandler<EventLogEntryGroupEventArgs> EventLogGroupReachedLimit;
        public event EventHandler<EventLogEntryGroupEventArgs> EventLogGroupFilterRemoved;
        public Dictionary<int, int> GetEventTypeCounts() {
            return this.eventLogEntriesQueue.GetEventTypeCounts();
        }

        public int Count => this.eventLogEntriesQueue.Count;
        public int VisibleCount => this.eventLogEntriesQueue.GetVisibleCount();

        public Dictionary<int, int> GetVisibleEventTypeCounts() {
            return this.eventLogEntriesQueue.GetVisibleEventTypeCounts();
        }

        /// <summary>
        /// Copies the groups into an array under the lock and checks IsOverTheLimit outside it, so
        /// the lock is held only for the copy. On failure it logs and returns whatever was
        /// collected, possibly an empty list.
        /// </summary>
        public List<EventLogEntryGroup> GetExceededFrequentEvents() {
            List<EventLogEntryGroup> events = new List<EventLogEntryGroup>();
            EventLogEntryGroup[] eventLogEntryList = null;
            try {
                lock(eventLogGroups) {
                    eventLogEntryList = new EventLogEntryGroup[eventLogGroups.Count];
                    eventLogGroups.Values.CopyTo(eventLogEntryList, 0);
                }

                foreach (var item in eventLogEntryList) {
                    if (item.IsOverTheLimit) {
                        events.Add(item);
                    }
                }


            }
            catch (Exception ex) {

                log.Error("An error occurred while querying exceeded frequent events.\r\n", ex);


            }

            return events;
        }

        /// <summary>
        /// Takes the expired records out of the queue, then removes them from the database and the
        /// groups in non-local mode.
        /// </summary>
        private void RemoveEventsEarlierThan(DateTime expireTime) {
            var clearedEvents = this.eventLogEntriesQueue.ClearEventsEarlierThan(expireTime);
            RemoveEventEntries(clearedEvents, false);
        }

        /// <summary>
        /// Replaced by Start only after it has been cancelled, so Stop followed by Start gives a
        /// fresh token.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        private object stopLock = new object();
        /// <summary>
        /// Keyed by EventLogEntryGroup.GetEventLogInfoStringKey, so records that produce the same
        /// key share one counter.
        /// </summary>
        private Dictionary<string /* EventLogEntryGroup.GetEventLogInfoStringKey */,
            EventLogEntryGroup> eventLogGroups = new Dictionary<string, EventLogEntryGroup>();

        private void NotifyFilterLimitReached(EventLogEntryGroup eventLogEntryGroup) {
            if (EventLogGroupReachedLimit != null) {
                EventLogGroupReachedLimit(this, new EventLogEntryGroupEventArgs { EventLogEntryGroup = eventLogEntryGroup });
            }
        }

        private void NotifyFilterLimitRemoved(EventLogEntryGroup eventLogEntryGroup) {
            if (EventLogGroupFilterRemoved != null) {
                EventLogGroupFilterRemoved(this, new EventLogEntryGroupEventArgs { EventLogEntryGroup = eventLogEntryGroup });
            }
        }

        /// <summary>
        /// Returns true when the record must be dropped. The record is dropped if its entry type's
        /// send flag is off, or, for other types, if Settings.Match returns true. A missing or
        /// non-enum EntryType, or any exception, returns false, so the record goes on to the later
        /// stages.
        /// </summary>
        private bool IsFilteredByGeneralFilters(paEventRecord item, AgentEventLogSettingsModel agentEventLogSettings) {
            try {
                if (item.Properties["EntryType"].Value is paEventLogEntryType entryType) {
                    switch (entryType) {
                        case paEventLogEntryType.Error:
                            if (!agentEventLogSettings.SendErrorEvents) {
                                return true;
                            }
                            break;
                        case paEventLogEntryType.Warning:
                            if (!agentEventLogSettings.SendWarningEvents) {
                                return true;
                            }
                            break;
                        case paEventLogEntryType.FailureAudit:
                            // Failure audits bypass SendAuditFailureEvents while collection
                            // settings are enabled, so rule-based collection can receive them.
                            if (!(agentEventLogSettings.CollectionSettings?.IsEnabled ?? false) && !agentEventLogSettings.SendAuditFailureEvents) {
                                return true;
                            }
                            break;
                        case paEventLogEntryType.Critical:
                            if (!agentEventLogSettings.SendCriticalEvents) {
                                return true;
                            }
                            break;
                        case paEventLogEntryType.Verbose:
                            if (!agentEventLogSettings.SendVerboseEvents) {
                                return true;
                            }
                            break;
                    }



                    // Information and SuccessAudit have no send flag here, so only the filter
                    // settings decide for them.
                    return Settings.Match(item.Properties);
                } else {
                    log.Error($"Event log record contains an invalid data in 'EntryType' property.");
                    return false;
                }
            } catch (Exception ex) {
                log.Error("An error occurred while evaluating event log entry filter.", ex);
            }


            return false;
        }

        /// <summary>
        /// Counts the record in its key's group and rejects it while the group is over the quota.
        /// The count is updated before the decision, so a rejected record still adds an instance.
        /// </summary>
        private bool IsFilteredByNoisyEvent(paEventRecord record) {
            if (!Settings.SmartEventFiltering) {
                return false;
            }

            EventLogEntryGroup fre = null;
            string logFilterKey = EventLogEntryGroup.GetEventLogInfoStringKey(record);
            int maxCounter = Settings.SmartEventFilteringQueta;
            bool isOvertheLimit = false;
            bool wasOvertheLimit = false;
            lock (eventLogGroups) {
                if (!eventLogGroups.TryGetValue(logFilterKey, out fre)) {
                    fre = new EventLogEntryGroup(record);
                    eventLogGroups[logFilterKey] = fre;
                }

                // The over-limit state before adding is taken from Instances compared with the
                // quota, not from IsOverTheLimit.
                wasOvertheLimit = fre.Instances > maxCounter;
                var wasRemoved = fre.AddInstance(maxCounter);
                isOvertheLimit = fre.IsOverTheLimit;
            }

            // The notification fires only on the transition into the over-limit state. With a
            // quota of 5, it fires once, on the call where the group first becomes over the limit,
            // and not on later calls.
            if (isOvertheLimit) {
                if (!wasOvertheLimit) {
                    NotifyFilterLimitReached(fre);
                }
            }

            return isOvertheLimit;
        }

        /// <summary>
        /// Mirrors IsFilteredByNoisyEvent: it decrements the group, drops the group once Instances
        /// reaches 0 so the dictionary does not keep empty keys, and notifies only when the group
        /// goes from over to under the limit.
        /// </summary>
        private void EventLogEntryGroupRemoved(paEventRecord record) {
            if (record == null) {
                return;
            }

            string logFilterKey = EventLogEntryGroup.GetEventLogInfoStringKey(record);
            EventLogEntryGroup eventLogEntryGroup = null;
            int maxCounter = Settings.SmartEventFilteringQueta;
            bool isOvertheLimitAfterRemove = false;
            bool isOvertheLimit = false;
            try {
                lock (eventLogGroups) {
                    if (!eventLogGroups.TryGetValue(logFilterKey, out eventLogEntryGroup)) {
                        // Returning from inside the lock releases it; a record whose key has no
                        // group is ignored.
                        return; // nothing to remove
                    }

                    isOvertheLimit = eventLogEntryGroup.IsOverTheLimit;
                    bool removed = eventLogEntryGroup.RemoveInstance(maxCounter);
                    isOvertheLimitAfterRemove = eventLogEntryGroup.IsOverTheLimit;
                    if (eventLogEntryGroup.Instances == 0) {
                        eventLogGroups.Remove(logFilterKey);
                    }

                }

                // The notification is raised after the lock is released, using the group reference
                // captured inside it.
                if (isOvertheLimit && !isOvertheLimitAfterRemove) {
                    NotifyFilterLimitRemoved(eventLogEntryGroup);
                }
            }
            catch (Exception ex) {
                log.Warn("An error occurred while updating frequent events filter cache.\r\n{0}", ex);
            }
        }

        public void Dispose() {
            Stop();
        }


        /// <summary>
        /// Launches a background loop that is not awaited. About once a minute it removes events
        /// older than now minus EventRetentionPeriod minutes. With the default 60, a run at 10:00
        /// removes events from before 09:00.
        /// </summary>
        public virtual void Start() {
            CancellationToken token = CancellationToken.None;
            lock (stopLock) {
                if (cancellationTokenSource.IsCancellationRequested) {
                    cancellationTokenSource = new CancellationTokenSource();
                }

                token = cancellationTokenSource.Token;
            }

            Task task = Task.Run(async () => {
                // start cleaning the oldest events.

                while (!token.IsCancellationRequested) {
                    try {
                        // Math.Max keeps the window at least one minute, so a retention of 0 or
                        // below does not expire everything on every pass.
                        TimeSpan timespan = TimeSpan.FromMinutes(Math.Max(1, EventRetentionPeriod));
                        DateTime expireTime = DateTime.Now.Subtract(timespan);
                        RemoveEventsEarlierThan(expireTime);
                        // Cancelling the token during this delay throws
                        // OperationCanceledException, which ends the loop.
                        await Task.Delay(TimeSpan.FromMinutes(1), token);
                    } catch (OperationCanceledException) {
                        break;
                    } catch (Exception ex) {
                        // don't break the job!
                        log.Error("An error occurred while removing old events from events repository.", ex);
                    }
                }

            }, token);
        }

        /// <summary>
        /// Calling Stop more than once has no further effect, because the source is cancelled only
        /// once. The source is not disposed, so Start can tell it was cancelled and replace it.
        /// </summary>
        public virtual void Stop() {
            lock (stopLock) {
                if (cancellationTokenSource.IsCancellationRequested) {
                    return;
                }
                cancellationTokenSource.Cancel();
            }
        }
    }
}
