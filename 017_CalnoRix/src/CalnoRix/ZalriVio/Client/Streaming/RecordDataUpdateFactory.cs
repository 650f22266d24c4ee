/*
 * Builds record updates from record events. The event's UpdateTime is first passed through the
 * generator's RoundDown, and that one timestamp goes to field creation, to the record key and to
 * the TimeStampedRecordData. Field creation belongs to the SchemaTableAdapter: TryCreateFields for
 * typed events and GetDefaultColumns for default updates. Both Try methods then share
 * createUpdateFromFields to wrap the fields with a key. Two other public methods build field lists
 * directly from SchemaFieldAdapter sequences. They keep only fields whose DataBuilder.TryBuild
 * succeeds. The generator instance is the only state kept between calls.
 */
using log4net;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Client.Streaming.DataUpdaters;
using CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Streaming
{
    public class RecordDataUpdateFactory
    {
        private readonly static ILog s_log = log4net.LogManager.GetLogger("CalnoRix.ZalriVio.Client.Streaming.RecordDataUpdateFactory");
        /// <summary>
        /// Shared by both Try methods, so an update and its default counterpart for the same
        /// UpdateTime get the same rounded timestamp.
        /// </summary>
        private RoundedNewTimeStampGenerator m_roundedTimeStampGenerator = new RoundedNewTimeStampGenerator();

        public RecordDataUpdateFactory()
        {
        }

        /// <summary>
        /// The adapter decides success. When TryCreateFields declines, the out value is null and
        /// false is returned, and no key is computed.
        /// </summary>
        public bool TryCreateRecordUpdate(EventTypeEnum adjustEventType, IRecordEventArgs recordEventArgs, SchemaTableAdapter schemaTableAdapter, out RecordDataUpdateArgs recordDataUpdateArgs)
        {
            var intervalSummaryTimeStamp = m_roundedTimeStampGenerator.RoundDown(recordEventArgs.UpdateTime);
            if (schemaTableAdapter.TryCreateFields(adjustEventType, recordEventArgs, intervalSummaryTimeStamp, out var fields))
            {
                recordDataUpdateArgs = createUpdateFromFields(recordEventArgs, schemaTableAdapter, fields, intervalSummaryTimeStamp);
                return true;
            }



            recordDataUpdateArgs = null;
            return false;
        }

        /// <summary>
        /// Each field is seeded with its adapter's own DefaultValue at updateTime. Adapters whose
        /// builder fails are skipped, so three adapters with one failing yield two entries. The
        /// result can also be empty. Entries are keyed by adapter Name, and Collection keeps
        /// duplicate names.
        /// </summary>
        public ICollection<KeyValuePair<string, IUpdateableFieldData>> CreateLazyFields(IEnumerable<SchemaFieldAdapter> columnAdapters, DateTime updateTime)
        {
            Collection<KeyValuePair<string, IUpdateableFieldData>> fields = new Collection<KeyValuePair<string, IUpdateableFieldData>>();
            foreach (SchemaFieldAdapter fieldAdapter in columnAdapters)
            {
                if (fieldAdapter.DataBuilder.TryBuild(null, fieldAdapter.ParentEntityFieldName, fieldAdapter.Name, fieldAdapter.DefaultValue, fieldAdapter.FieldUpdater, updateTime, fieldAdapter.ValueExtractor, null, out IUpdateableFieldData fieldData))
                {
                    fields.Add(new KeyValuePair<string, IUpdateableFieldData>(fieldAdapter.Name, fieldData));
                }
            }
            return fields;
        }

        /// <summary>
        /// Like CreateLazyFields, but the one value is handed to every adapter's builder instead of
        /// each adapter's default. Failed builds are dropped rather than reported, so callers learn
        /// of failures only through a shorter result.
        /// </summary>
        public ICollection<KeyValuePair<string, IUpdateableFieldData>> TryAddFieldsByColumnsAdapters(IEnumerable<SchemaFieldAdapter> fieldAdapters, object value, DateTime intervalSummaryTimeStamp)
        {
            Collection<KeyValuePair<string, IUpdateableFieldData>> fields = new Collection<KeyValuePair<string, IUpdateableFieldData>>();
            foreach (SchemaFieldAdapter fieldAdapter in fieldAdapters)
            {
                if (fieldAdapter.DataBuilder.TryBuild(null, fieldAdapter.ParentEntityFieldName, fieldAdapter.Name, value, fieldAdapter.FieldUpdater, intervalSummaryTimeStamp, fieldAdapter.ValueExtractor, null, out IUpdateableFieldData fieldData))
                {
                    fields.Add(new KeyValuePair<string, IUpdateableFieldData>(fieldAdapter.Name, fieldData));
                }
            }
            return fields;
        }

        /// <summary>
        /// The key comes from the rounded timestamp plus the record, so the same record within one
        /// rounded interval maps to the same key. The same key object goes into both the record
        /// data and the returned args.
        /// </summary>
        private RecordDataUpdateArgs createUpdateFromFields(IRecordEventArgs recordEventArgs, SchemaTableAdapter schemaTableAdapter, IEnumerable<KeyValuePair<string, IUpdateableFieldData>> fields, DateTime intervalSummaryTimeStamp)
        {
            var recordKey = schemaTableAdapter.GetRecordID(intervalSummaryTimeStamp, recordEventArgs.Record);
            var record = new TimeStampedRecordData(recordEventArgs.Record.EntityName, schemaTableAdapter.TableName, recordEventArgs.EventType, intervalSummaryTimeStamp, recordKey, fields);
            RecordDataUpdateArgs retVal = new RecordDataUpdateArgs(recordKey, record);

            return retVal;
        }

        /// <summary>
        /// Unlike TryCreateRecordUpdate, no adjusted event type is passed to the adapter. Success
        /// here means only that at least one default column came back.
        /// </summary>
        public bool TryCreateDefaultRecordUpdate(IRecordEventArgs recordEventArgs, SchemaTableAdapter schemaTableAdapter, out RecordDataUpdateArgs recordUpdateArgs)
        {
            var intervalSummaryTimeStamp = m_roundedTimeStampGenerator.RoundDown(recordEventArgs.UpdateTime);
            var fields = schemaTableAdapter.GetDefaultColumns(recordEventArgs, intervalSummaryTimeStamp);
            if (fields.Any())
            {
                recordUpdateArgs = createUpdateFromFields(recordEventArgs, schemaTableAdapter, fields, intervalSummaryTimeStamp);
                return true;
            }
            else
            {
                recordUpdateArgs = null;
                return false;
            }
        }
    }
}
