/*
 * Adapts an event-type table, where each qualifying record change becomes its own row keyed by
 * record and time. GetEventType filters out snapshot records and records the include policy
 * rejects, and tags the rest with the Event flag. GetRelevantEventType keeps only that flag.
 * TryCreateFields emits fields only when a configured trigger column is among the changed
 * properties. Each row's identifier includes the update timestamp through RecordEventIdentifier.
 */
namespace CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders
{
    using CalnoRix.ZalriVio.Client.DBEvent;
    using CalnoRix.ZalriVio.Client.Observables.DBEvents;
    using CalnoRix.ZalriVio.Client.Records;
    using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
    using CalnoRix.ZalriVio.Client.Streaming.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class SchemaEventTableAdapter : SchemaTableAdapter
    {
        /// <summary>
        /// Column names whose change causes a row to be written; being a set, each name is checked
        /// once.
        /// </summary>
        private readonly HashSet<string> _triggeredColumnsNames = new HashSet<string>();

        public SchemaEventTableAdapter(string entityName, string tableName, IEnumerable<string> triggeredColumnsNames, IIncludeInActivityPolicy includeInActivityPolicy) : base(entityName, tableName, includeInActivityPolicy)
        {
            // Sets the inherited logger to one named for this class, so its messages are
            // attributed here.
            this._log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
            
            this._triggeredColumnsNames.AddMany(triggeredColumnsNames);
        }
        
        public override bool TryCreateFields(EventTypeEnum allEventTypes, IRecordEventArgs recordEventArgs, DateTime updateTime, out IEnumerable<KeyValuePair<string, IUpdateableFieldData>> keyValuePairs)
        {
            var fields = new List<KeyValuePair<string, IUpdateableFieldData>>();
            // The out value is the same list the method fills, so the caller sees an empty list
            // when it returns false.
            keyValuePairs = fields;

            var affectedProps = this.GetAffectedProps(allEventTypes, recordEventArgs);

            foreach (string affectedPropName in this._triggeredColumnsNames)
            {
                if (!affectedProps.ContainsKey(affectedPropName))
                {
                    continue;
                }

                // Every aggregated column present on the record is emitted, not only the triggered
                // one. Columns absent from the record are skipped.
                foreach (var kvp in this.AggregatedColumnsAdaptersByPropName)
                {
                    if (!recordEventArgs.Record.Properties.TryGetValue(kvp.Key, out var recordProperty))
                    {
                        continue;
                    }
                    fields.AddMany(CreateFields(recordProperty, kvp.Value, updateTime, recordEventArgs));
                }

                // After the first triggered column that changed, stop, so that two changed trigger
                // columns do not emit the same fields twice.
                break;
            }

            // Default columns are added only when at least one field was produced, so a record
            // with no relevant change yields no row.
            if (fields.Any())
            {
                fields.AddRange(GetDefaultColumns(recordEventArgs, updateTime));
                return true;
            }

            return false;
        }
        
        public override RecordIdentifier GetRecordID(DateTime timeStamp, paRecord record)
        {
            // Using the timestamp in the identifier keeps repeated events on one record from
            // overwriting each other.
            return new RecordEventIdentifier(timeStamp, record);
        }

        public override EventTypeEnum GetEventType(IRecordEventArgs recordEventArgs, IRecordsDataRepository recordsDataRepository)
        {
            if (recordEventArgs.IsFromSnapshot)
            {
                if (this._log.IsDebugEnabled)
                {
                    this._log.Debug($"Skipping snapshot record for event-type table. entity={recordEventArgs.Record.EntityName} " +
                                    $"ID={recordEventArgs.Record.GetRecordIdentifier()}-{recordEventArgs.Record.IncidentSubject}");
                }
                // Snapshot records describe existing state rather than a change, so they produce
                // no event row.
                return EventTypeEnum.None;
            }

            if (IncludeInActivityPolicy != null)
            {
                var shouldInclude = IncludeInActivityPolicy.ShouldIncludeEvent(recordEventArgs);
                //log the reason
                if (!shouldInclude )
                {
                    this._log.Debug($"Record with entity={recordEventArgs.Record.EntityName} and ID={recordEventArgs.Record.GetRecordIdentifier()}-{recordEventArgs.Record.IncidentSubject} will be ignored because ShouldInclude=false");
                    return EventTypeEnum.None;
                }
            }

            // Event is combined with the record's own event type so both flags travel together.
            return EventTypeEnum.Event | recordEventArgs.EventType;
        }

        public override EventTypeEnum GetRelevantEventType(EventTypeEnum eventTypes)
        {
            // Keeps only the Event bit. For example, Event|Update gives Event, and Update alone
            // gives no Event flag.
            return eventTypes & EventTypeEnum.Event;
        }
    }
}
