/*
 * Contract for filtering and counting event log records on the client. AllowtNewEventEntry decides
 * whether a record may be added under a given agent configuration. Entries can be removed from a
 * list or all at once. Counts are available in total, for visible records, and per event type as
 * int-keyed dictionaries. Groups of frequent events that exceed a limit can be listed and are
 * announced through two events.
 */
using ZalriVio.ConfigurationModels.Models.AgentEventLogSettings;
using CalnoRix.ZalriVio.Client.Records;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.AgentsManagement
{
    public interface IEventLogController : IRepetitiveJob, System.IDisposable
    {
        void ApplySettings(CalnoRix.ZalriVio.Common.EventLogFilter settings);
        bool AllowtNewEventEntry(paEventRecord eventLogRecord, AgentEventLogSettingsModel agentConfiguration);
        void RemoveEventEntries(List<paEventRecord> list);
        void RemoveEventEntries();
        CalnoRix.ZalriVio.Common.EventLogFilter Settings { get; }
        int EventRetentionPeriod { get; set; }

        int Count { get; }
        int VisibleCount { get; }
        Dictionary<int, int> GetEventTypeCounts();
        Dictionary<int, int> GetVisibleEventTypeCounts();

        List<EventLogEntryGroup> GetExceededFrequentEvents();
        event System.EventHandler<EventLogEntryGroupEventArgs> EventLogGroupReachedLimit;
        event System.EventHandler<EventLogEntryGroupEventArgs> EventLogGroupFilterRemoved;
    }
}
