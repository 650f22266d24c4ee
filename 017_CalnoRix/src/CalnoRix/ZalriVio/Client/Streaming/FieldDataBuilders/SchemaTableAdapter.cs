/*
 * Sorts the column adapters of one record table by source type and turns record events into field
 * data keyed by column name. Add puts each adapter into its dictionaries and indexes aggregated
 * adapters by parent property name, the index that TryCreateFields walks so that only the
 * properties an event touched produce fields. Default columns are appended only after some other
 * field was built. GetEventType reconciles an incoming event with the repository's stored state
 * for the record, while blacklist filters are checked separately through IsBlackListedRecord and
 * TryGetBlackListFilter.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Client.Streaming.Interfaces;
using CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.ValueExtractors;
using CalnoRix.ZalriVio.Schema.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders
{
    /// <summary>
    /// This class adapts the ZalriVio schema to the automation streaming schema.
    /// Each record type will have a dedicated instance of this class.
    /// </summary>
    public class SchemaTableAdapter
    {
        private readonly string _entityName;
        private readonly string _tableName;
        /// <summary>
        /// When this is null, GetEventType skips the include check and every event goes on to the
        /// state lookup.
        /// </summary>
        private IIncludeInActivityPolicy _policy;
        protected log4net.ILog _log = log4net.LogManager.GetLogger("CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders.SchemaTableAdapter");

        /// <summary>
        /// All schema fields dictionary.
        /// Maps the schema Field Name (the column name in the streaming system) to the schema adapter object.
        /// A schema adapter is a class that implements the actual semantic of adaptation from ZalriVio schema -> Streaming schema.
        /// It derives the property value from the ZalriVio schema field, transforms it and fills it in the right streaming schema field.
        /// </summary>
        private readonly Dictionary<string, SchemaFieldAdapter> _afterAggregateColumnsAdapters = new Dictionary<string, SchemaFieldAdapter>();
        /// <summary>
        /// Holds adapters whose source type is none of AfterAggregate, LazyAggregate or Default.
        /// </summary>
        private readonly Dictionary<string, SchemaFieldAdapter> _simpleAggregatedColumnsAdapters = new Dictionary<string, SchemaFieldAdapter>();
        /// <summary>
        /// Holds adapters of source type Default, which are also placed in the aggregation
        /// dictionary.
        /// </summary>
        private readonly Dictionary<string, SchemaFieldAdapter> _defaultColumnsAdapters = new Dictionary<string, SchemaFieldAdapter>();
        /// <summary>
        /// Union of the Default adapters and the simple aggregated adapters, keyed by column name.
        /// </summary>
        private readonly Dictionary<string, SchemaFieldAdapter> _aggregationColumnsAdapters = new Dictionary<string, SchemaFieldAdapter>();
        private readonly Dictionary<string, SchemaFieldAdapter> _lazyColumnsAdapters = new Dictionary<string, SchemaFieldAdapter>();
        private readonly List<BlacklistFilter> _filters = new List<BlacklistFilter>();
        /// <summary>
        /// Keyed by parent entity field name; one adapter can sit under two keys, its own parent
        /// name and its fallback's parent name.
        /// </summary>
        private readonly Dictionary<string, IList<SchemaFieldAdapter>> _aggregatedColumnsAdaptersByPropName = new Dictionary<string, IList<SchemaFieldAdapter>>();

        public SchemaTableAdapter(string entityName, string tableName, IIncludeInActivityPolicy includeInActivityPolicy)
        {
            _entityName = entityName;
            _tableName = tableName;
            IncludeInActivityPolicy = includeInActivityPolicy;
        }

        public string EntityName => _entityName;

        public string TableName => _tableName;

        public IIncludeInActivityPolicy IncludeInActivityPolicy { get => _policy; set => _policy = value; }

        public Dictionary<string, IList<SchemaFieldAdapter>> AggregatedColumnsAdaptersByPropName => _aggregatedColumnsAdaptersByPropName;

        public Dictionary<string, SchemaFieldAdapter> AfterAggregateColumnsAdapters => _afterAggregateColumnsAdapters;

        public Dictionary<string, SchemaFieldAdapter> SimpleAggregatedColumnsAdapters => _simpleAggregatedColumnsAdapters;

        public Dictionary<string, SchemaFieldAdapter> LazyColumnsAdapters => _lazyColumnsAdapters;

        /// <summary>
        /// Leaves out the aggregation dictionary, whose entries already sit in the default and
        /// simple dictionaries.
        /// </summary>
        public IEnumerable<SchemaFieldAdapter> AllColumnsAdapters => _simpleAggregatedColumnsAdapters.Values.Concat(_defaultColumnsAdapters.Values).Concat(_lazyColumnsAdapters.Values).Concat(_afterAggregateColumnsAdapters.Values);

        public IEnumerable<SchemaFieldAdapter> DefaultColumnsAdapters => _defaultColumnsAdapters.Values;

        public Dictionary<string, SchemaFieldAdapter> AggregationColumnsAdapters => _aggregationColumnsAdapters;

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a repeated name within one target dictionary,
        /// and since Default and other aggregated adapters both land in the aggregation dictionary,
        /// a Default adapter "c" followed by a simple adapter "c" fails there.
        /// </summary>
        public void Add(SchemaFieldAdapter schemaFieldAdapter)
        {
            switch (schemaFieldAdapter.SourceType)
            {
                case InputTablesSourceType.AfterAggregate:
                    _afterAggregateColumnsAdapters.Add(schemaFieldAdapter.Name, schemaFieldAdapter);
                    break;
                case InputTablesSourceType.LazyAggregate:
                    _lazyColumnsAdapters.Add(schemaFieldAdapter.Name, schemaFieldAdapter);
                    break;
                case InputTablesSourceType.Default:
                    _aggregationColumnsAdapters.Add(schemaFieldAdapter.Name, schemaFieldAdapter);
                    _defaultColumnsAdapters.Add(schemaFieldAdapter.Name, schemaFieldAdapter);
                    break;
                default:
                    _aggregationColumnsAdapters.Add(schemaFieldAdapter.Name, schemaFieldAdapter);
                    _simpleAggregatedColumnsAdapters.Add(schemaFieldAdapter.Name, schemaFieldAdapter);
                    // Lets TryCreateFields find this adapter when its parent property appears in
                    // an event.
                    if (schemaFieldAdapter.ParentEntityFieldName != null)
                    {
                        if (!AggregatedColumnsAdaptersByPropName.TryGetValue(schemaFieldAdapter.ParentEntityFieldName, out IList<SchemaFieldAdapter> lst))
                        {
                            lst = new List<SchemaFieldAdapter>();
                            AggregatedColumnsAdaptersByPropName.Add(schemaFieldAdapter.ParentEntityFieldName, lst);
                        }
                        lst.Add(schemaFieldAdapter);
                    }
                    // The primary adapter, not the fallback, is stored under the fallback's parent
                    // name; GetFiltredAdaptersByEventArgsState decides later which of the two is
                    // used. If both parent names are equal, the adapter is listed twice under that
                    // key.
                    if (schemaFieldAdapter.FallbackAdapter?.ParentEntityFieldName != null)
                    {
                        if (!AggregatedColumnsAdaptersByPropName.TryGetValue(schemaFieldAdapter.FallbackAdapter.ParentEntityFieldName, out IList<SchemaFieldAdapter> lst))
                        {
                            lst = new List<SchemaFieldAdapter>();
                            AggregatedColumnsAdaptersByPropName.Add(schemaFieldAdapter.FallbackAdapter.ParentEntityFieldName, lst);
                        }
                        lst.Add(schemaFieldAdapter);
                    }
                    break;
            }
        }

        /// <summary>
        /// Empties the five adapter dictionaries; the by-property index and the filter list keep
        /// their entries.
        /// </summary>
        public void Clear()
        {
            _simpleAggregatedColumnsAdapters.Clear();
            _defaultColumnsAdapters.Clear();
            _aggregationColumnsAdapters.Clear();
            _lazyColumnsAdapters.Clear();
            _afterAggregateColumnsAdapters.Clear();
        }

        /// <summary>
        /// check if record blacklisted by one of the blacklist filters
        /// </summary>
        public bool IsBlackListedRecord(Observables.DBEvents.IRecordEventArgs recordEventArgs)
        {
            // Filters run in the order they were added and the first one that matches decides; an
            // empty list lets every record through.
            foreach (var filter in _filters)
            {
                if (filter.Filter(recordEventArgs.Record)) //if one filter doesn't accept the record filter it out
                    return true;
            }
            return false; //no filter filtered the record (empty filter list also means no filter so the record passes this func)
        }

        /// <summary>
        /// find if exists a blacklist filter for this record
        /// if exists, output the suitable BlacklistFilter
        /// </summary>
        public bool TryGetBlackListFilter(Cache.SchemaRecordSummary recordDataSummary, out BlacklistFilter blacklistFilter)
        {
            blacklistFilter = null;
            foreach (var filter in _filters)
            {
                // A fresh list of the simple aggregated adapters is built for each filter checked.
                if (filter.IsBlackListed(recordDataSummary, _simpleAggregatedColumnsAdapters.Values.ToList())) // if one filter finds the record as black listed then it returns true and output the filter
                {
                    blacklistFilter = filter;
                    return true;
                }
            }
            return false;
        }

        public void AddFilter(BlacklistFilter filter)
        {
            _filters.Add(filter);
        }

        /// <summary>
        /// Strips the Event flag, picks the properties the event covers, then builds fields through
        /// the adapters indexed under those property names. Add and Connect walk the whole index
        /// and keep the entries whose property is present; Update walks only the changed
        /// properties. Returns true with the built fields plus default columns, or false with an
        /// empty sequence.
        /// </summary>
        public virtual bool TryCreateFields(EventTypeEnum allEventTypes, Observables.DBEvents.IRecordEventArgs recordEventArgs, DateTime updateTime, out IEnumerable<KeyValuePair<string, IUpdateableFieldData>> keyValuePairs)
        {
            List<KeyValuePair<string, IUpdateableFieldData>> keyValuePairs1 = new List<KeyValuePair<string, IUpdateableFieldData>>();

            // The out value is set up front so fields added later show through it, and it is
            // already assigned if the switch throws.
            keyValuePairs = keyValuePairs1;

            EventTypeEnum relevantEventType = GetEventTypeWithoutEvent(allEventTypes);

            var propertiesToInclude = GetAffectedPropertiesByEventType(relevantEventType, recordEventArgs);

            //  1. Create default columns if needed
            //  2. Create all recordArgs for relevant event columns if needed
            switch (relevantEventType)
            {
                case EventTypeEnum.Add:
                case EventTypeEnum.Connect:
                    // Add all adapters
                    foreach (KeyValuePair<string, IList<SchemaFieldAdapter>> adaptersByProperty in AggregatedColumnsAdaptersByPropName)
                    {
                        if (propertiesToInclude.TryGetValue(adaptersByProperty.Key, out RecordProperty recordProperty))
                        {
                            var combinedAdapters = GetFiltredAdaptersByEventArgsState(adaptersByProperty.Value, adaptersByProperty.Key, recordEventArgs);
                            keyValuePairs1.AddMany(CreateFields(recordProperty, combinedAdapters, updateTime, recordEventArgs));
                        }
                    }

                    break;
                case EventTypeEnum.Update:

                    foreach (KeyValuePair<string, RecordProperty> update in propertiesToInclude)
                    {
                        if (AggregatedColumnsAdaptersByPropName.TryGetValue(update.Key, out IList<SchemaFieldAdapter> adapters))
                        {
                            var combinedAdapters = GetFiltredAdaptersByEventArgsState(adapters, update.Key ,recordEventArgs);
                            keyValuePairs1.AddMany(CreateFields(update.Value, combinedAdapters, updateTime, recordEventArgs));
                        }
                    }

                    break;
                default:
                    // Close, Disconnect and any other value throw here; the exception reports the
                    // raw event type from the args, which can differ from the stripped value the
                    // switch tested.
                    throw new ArgumentOutOfRangeException(nameof(recordEventArgs.EventType), recordEventArgs.EventType, null);
            }

            // An event that changes no mapped column yields false and no default columns either.
            if (keyValuePairs1.Any()) // meaning we created some fields_data
            {
                keyValuePairs1.AddRange(GetDefaultColumns(recordEventArgs, updateTime));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same property selection as TryCreateFields, after removing the Event flag.
        /// </summary>
        protected CalnoRix.Collections.SynchronizedDictionary<string, RecordProperty> GetAffectedProps(EventTypeEnum allEventTypes, Observables.DBEvents.IRecordEventArgs recordEventArgs)
        {
            // Get the event type of the event.
            EventTypeEnum eventType = GetEventTypeWithoutEvent(allEventTypes);
            //  get relevant properties
            var propertiesToInclude = GetAffectedPropertiesByEventType(eventType, recordEventArgs);

            return propertiesToInclude;
        }

        public ICollection<KeyValuePair<string, IUpdateableFieldData>> GetDefaultColumns(Observables.DBEvents.IRecordEventArgs recordEventArgs, DateTime updateTime)
        {
            // Passes a null property, so default-column builders work from the event args and
            // default values alone.
            return CreateFields(null, DefaultColumnsAdapters, updateTime, recordEventArgs);
        }

        /// <summary>
        /// Add, Close, Connect and Disconnect return the record's Properties collection itself in
        /// place of the new dictionary; Update copies only the keys named in AffectedProperties;
        /// any other type returns the empty dictionary.
        /// </summary>
        protected virtual CalnoRix.Collections.SynchronizedDictionary<string, RecordProperty> GetAffectedPropertiesByEventType(EventTypeEnum relevantEventType, Observables.DBEvents.IRecordEventArgs recordEventArgs)
        {
            var properties = new CalnoRix.Collections.SynchronizedDictionary<string, RecordProperty>();

            switch (relevantEventType)
            {
                case EventTypeEnum.Add:
                case EventTypeEnum.Close:
                case EventTypeEnum.Connect:
                case EventTypeEnum.Disconnect:
                    properties = recordEventArgs.Record.Properties;
                    break;

                case EventTypeEnum.Update:

                    foreach (var key in recordEventArgs.AffectedProperties)
                    {
                        properties.Add(key, recordEventArgs.Record.Properties[key]);
                    }

                    break;
            }

            return properties;
        }

        /// <summary>
        /// When the key is some adapter's fallback parent name, each such adapter is kept only if
        /// its own parent value is blank, and is then replaced by its fallback. Example: adapter A
        /// with parent "Owner" and fallback parent "Team"; for key "Team", if Owner holds "x1", A
        /// is dropped here because it is already built under "Owner", and if Owner is empty A's
        /// fallback is used.
        /// </summary>
        private IList<SchemaFieldAdapter> GetFiltredAdaptersByEventArgsState(IList<SchemaFieldAdapter> adapters, string propertyKey, Observables.DBEvents.IRecordEventArgs recordEventArgs)
        {
            // Fast path: no adapter in the list uses this key as its fallback parent, so the input
            // list is returned unchanged.
            if (adapters.All(a => a.FallbackAdapter?.ParentEntityFieldName != propertyKey))
                return adapters;

            var filtredAdapters = new List<SchemaFieldAdapter>();

            foreach (var adapter in adapters)
            {
                if (adapter.FallbackAdapter?.ParentEntityFieldName == propertyKey)
                {
                    if (!TrySelectFallbackAdapter(adapter, recordEventArgs))
                    {
                        filtredAdapters.Add(adapter.FallbackAdapter);
                    }
                }
                else
                {
                    filtredAdapters.Add(adapter);
                }
            }
            return filtredAdapters;
        }

        /// <summary>
        /// Returns true only when the adapter's own parent property exists on the record and its
        /// value's string form is not null, empty or whitespace; true means the primary adapter
        /// covers the column, so the fallback is not added.
        /// </summary>
        private static bool TrySelectFallbackAdapter(SchemaFieldAdapter adapter, Observables.DBEvents.IRecordEventArgs recordEventArgs)
        {
            if (string.IsNullOrEmpty(adapter.ParentEntityFieldName))
                return false;

            if (!recordEventArgs.Record.Properties.TryGetValue(adapter.ParentEntityFieldName, out var recordProperty))
                return false;

            if (recordProperty?.Value == null)
                return false;

            return !string.IsNullOrWhiteSpace(recordProperty.Value.ToString());
        }

        /// <summary>
        /// Adapters whose TryBuild returns false are skipped silently; each built field is keyed by
        /// the adapter's column name, and nothing stops two adapters from producing the same key.
        /// </summary>
        protected ICollection<KeyValuePair<string, IUpdateableFieldData>> CreateFields(RecordProperty recordProperty, IEnumerable<SchemaFieldAdapter> columnAdapters, DateTime updateTime, Observables.DBEvents.IRecordEventArgs recordEventArgs)
        {
            var result = new System.Collections.ObjectModel.Collection<KeyValuePair<string, IUpdateableFieldData>>();

            foreach (var columnAdapter in columnAdapters)
            {
                // Build the field.
                if (columnAdapter.DataBuilder.TryBuild(recordProperty, columnAdapter.ParentEntityFieldName, columnAdapter.Name, columnAdapter.DefaultValue, columnAdapter.FieldUpdater, updateTime, columnAdapter.ValueExtractor, recordEventArgs, out IUpdateableFieldData updateableFieldData))
                {
                    // Add the built field to the collection of built fields.
                    result.Add(new KeyValuePair<string, IUpdateableFieldData>(columnAdapter.Name, updateableFieldData));
                }
            }

            return result;
        }

        /// <summary>
        /// The base version ignores the timestamp and asks the record for its identifier.
        /// </summary>
        public virtual RecordIdentifier GetRecordID(DateTime timeStamp, paRecord record)
        {
            return record.GetRecordIdentifier();
        }

        /// <summary>
        /// Maps the incoming event type against the repository's current state for the record: an
        /// Add for a known record becomes Update, a Connect becomes Update unless the state is None
        /// or Disconnect, an Update for an unknown or disconnected record becomes Connect, and
        /// Close and Disconnect pass through.
        /// </summary>
        public virtual EventTypeEnum GetEventType(Observables.DBEvents.IRecordEventArgs recordEventArgs, IRecordsDataRepository recordsDataRepository)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug($"GetEventType::start. eventType={recordEventArgs.EventType}, entity={recordEventArgs.Record.EntityName}, ID={recordEventArgs.Record.GetRecordIdentifier()}-{recordEventArgs.Record.IncidentSubject}");
            }
            
            EventTypeEnum eventTypeResult;
            EventTypeEnum eventType = recordEventArgs.EventType;
            
            if (this.IncludeInActivityPolicy != null)
            {
                if (!this.IncludeInActivityPolicy.ShouldIncludeEvent(recordEventArgs))
                {
                    _log.Debug($"Record with entity={recordEventArgs.Record.EntityName} and ID={recordEventArgs.Record.GetRecordIdentifier()}-{recordEventArgs.Record.IncidentSubject} will be ignored because ShouldInclude=false");
                    // Events the policy rejects come back as Disconnect before the repository is
                    // consulted.
                    return EventTypeEnum.Disconnect;
                }
            }
                      

            switch (recordEventArgs.EventType)
            {
                case EventTypeEnum.Add:
                    eventTypeResult = recordsDataRepository.GetCurrentState(GetRecordID(DateTime.UtcNow, recordEventArgs.Record));
                    // None means the repository has no state for this record, so the Add stands.
                    if (eventTypeResult == EventTypeEnum.None)
                    {
                        break;
                    }
                    eventType = EventTypeEnum.Update;
                    break;
                case EventTypeEnum.Connect:
                    eventTypeResult = recordsDataRepository.GetCurrentState(GetRecordID(DateTime.UtcNow, recordEventArgs.Record));
                    // A record that is unknown or was disconnected is connecting afresh, so
                    // Connect stays.
                    if (eventTypeResult == EventTypeEnum.None || eventTypeResult == EventTypeEnum.Disconnect)
                    {
                        break;
                    }
                    eventType = EventTypeEnum.Update;
                    break;
                case EventTypeEnum.Update:
                    eventTypeResult = recordsDataRepository.GetCurrentState(GetRecordID(DateTime.UtcNow, recordEventArgs.Record));
                    // Any other stored state means the record is already live, so the Update
                    // stands.
                    if (eventTypeResult != EventTypeEnum.None && eventTypeResult != EventTypeEnum.Disconnect)
                    {
                        break;
                    }
                    eventType = EventTypeEnum.Connect;
                    break;
                case EventTypeEnum.Close:
                case EventTypeEnum.Disconnect:
                    break;
                // Any other value, None included, throws.
                default:
                    throw new ArgumentOutOfRangeException(nameof(eventType), recordEventArgs.EventType, null);
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug($"GetEventType::finished. eventType={eventType}, entity={recordEventArgs.Record.EntityName}, ID={recordEventArgs.Record.GetRecordIdentifier()}-{recordEventArgs.Record.IncidentSubject}");
            }
            return eventType;
        }

        public virtual EventTypeEnum GetRelevantEventType(EventTypeEnum eventTypes)
        {
            return GetEventTypeWithoutEvent(eventTypes);
        }

        protected static EventTypeEnum GetEventTypeWithoutEvent(EventTypeEnum eventTypes)
        {
            // Clears only the Event bit and keeps the rest; for example, Update combined with
            // Event becomes Update.
            return eventTypes & ~EventTypeEnum.Event;  //  remove the "first" flag from the flags
        }
    }
}
