/*
 * Turns record changes, entity events and counter samples into per-table rows for historical
 * reporting. The schema adapter supplies each entity's input tables, column maps and filters. Each
 * Append method picks the tables that apply and skips any whose filters reject the record. It then
 * fills one UpdateEntryBase per table through FillColumn and files it under its table name in
 * Updates via AddUpdate. RuntimeID must be set before any table with a runtime-id column is
 * filled, otherwise FillColumn throws.
 */
using CalnoRix.CommonLIB.GroupsLayout;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Performance;
using libProtoWrappers.UserStats;
using CalnoRix.ZalriVio.Uploader;
using CalnoRix.Net.Connection.Tcp;
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.Cache;
using CalnoRix.ZalriVio.Client.Base.SqlHandlers;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.Net.RemoteCalls;
using InputColumnMap = CalnoRix.ZalriVio.Client.Streaming.DataTypes.InputColumnMap;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    public class ActivityUpdateContext
    {
        /// <summary>
        /// Taken from the factory; when true, ShouldAppendEntityEvent blocks events for the
        /// "Computers" entity.
        /// </summary>
        private bool _isIopOnprem;
        private IActivitySchemaAdapter _currentScheme;
        /// <summary>
        /// Composite formats for counter aggregate column names; each has its {0} replaced by a
        /// counter's name format in AppendCountersUpdate.
        /// </summary>
        private CountersAggrigationFormats _countersAggFormats;

        /// <summary>
        /// Chains to the two-argument constructor for timestamp and organization id, then caches
        /// the adapter and its counter formats once, so counter updates do not ask the adapter
        /// again.
        /// </summary>
        public ActivityUpdateContext(DateTime sessionTimeStamp, IHistoricalReportingFactory factory, IActivitySchemaAdapter schemaAdapter) 
            : this(sessionTimeStamp, factory.OrganizationId)
        {
            _currentScheme = schemaAdapter;
            _countersAggFormats = schemaAdapter.GetCountersAggFormats();
            _isIopOnprem = factory.IsIOPOnprem;

        }
        #region Properties

        /// <summary>
        /// Keyed by table name; each list holds rows in the order they were appended. Updates
        /// exposes this same dictionary, so callers holding it see rows added later.
        /// </summary>
        private Dictionary<string, List<UpdateEntryBase>> _updates = new Dictionary<string, List<UpdateEntryBase>>();
        /// <summary>
        /// Sets only the timestamp and organization id; the schema adapter, counter formats and
        /// on-prem flag are set only by the three-argument constructor.
        /// </summary>
        public ActivityUpdateContext(DateTime sessionTimeStamp, string orgId)
        {
            TimestampUtc = sessionTimeStamp;
            OrganzationId = orgId;
        }
        public Dictionary<string, List<UpdateEntryBase>> Updates
        {
            get { return _updates; }
            private set { _updates = value; }
        }

        public string RuntimeID { get; set; }
        public string OrganzationId { get; set; }
        public DateTime TimestampUtc { get; set; }
        public bool AllowReplacePackage { get; set; }
        public double ElapsedTime { get; set; }
        public bool IsIntervalContext { get; set; }


        #endregion

        /// <summary>
        /// Drops everything below whole seconds and keeps the original Kind. For example,
        /// 12:30:45.678 becomes 12:30:45.000.
        /// </summary>
        public void RoundMilliseconds()
        {
            var d = TimestampUtc;
            TimestampUtc = new DateTime(d.Year, d.Month, d.Day, d.Hour, d.Minute, d.Second, TimestampUtc.Kind);
        }


        public RecordDirtyState CreateDirtyState(string entityName)
        {
            var state = new RecordDirtyState(entityName);
            return state;
        }

        /// <summary>
        /// Adds to the state the input tables that the dirty fields feed. When the state's table
        /// count already equals the entity's input table count, the lookup is skipped. For example,
        /// an entity with 3 input tables and a state already holding 3 returns at once.
        /// </summary>
        public void AppendTablesRefferences(RecordDirtyState state, IEnumerable<string> dirtyFields)
        {
            var tableName = state.EntityName;
            var entityInputTablesCount = _currentScheme.GetEntityInputTablesCount(tableName);

            if (state.DirtyTableCount == entityInputTablesCount)
            {
                return;
            }

            var inputTables = _currentScheme.GetFieldsInputTables(tableName, dirtyFields);
            state.AddDirtyTables(inputTables);
        }

        /// <summary>
        /// Builds one row for the entity's events table, but only if events are allowed for it, the
        /// entity is known, it has an events table and that table's filters pass. Every
        /// non-event-type column is filled from the record through FillColumn.
        /// </summary>
        public void AppendEntityEvent(string entity, RecordIdentifier identity, byte code, DateTime time)
        {
            if (!ShouldAppendEntityEvent(entity))
            {
                return;
            }

            var zalrivioEntity = _currentScheme.GetZalriVioEntity(entity);
            if (zalrivioEntity != null)
            {
                if (zalrivioEntity.EventsTable != null)
                {
                    if (!ShouldFilter(identity.Record, zalrivioEntity.EventsTable?.Filters))
                    {
                        var update = new UpdateEntryBase(zalrivioEntity.EventsTable);
                        foreach (var f in zalrivioEntity.EventsTable.ColumnsByName.Values)
                        {
                            if (f.ColumnType != InputTablesColumnsType.EntityEventType)
                            {
                                FillColumn(identity.Record, time, identity, zalrivioEntity, update, f);
                            }
                            else
                            {
                                // The event code is written under the entity's EventsCommandFields
                                // name rather than f.Name. The indexer ignores names that are not
                                // columns of the table.
                                update[zalrivioEntity.EventsCommandFields] = code;
                            }
                        }

                        AddUpdate(update);
                    }

                }
            }
        }

        /// <summary>
        /// Returns true unless the factory is on-prem IOP. In that case only "Computers" is
        /// refused, compared case-insensitively, so "computers" is refused too.
        /// </summary>
        public bool ShouldAppendEntityEvent(string tableName)
        {
            if (!_isIopOnprem)
            {
                return true;
            }

            return !tableName.Equals("Computers", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// True means skip the row. The row is kept when there are no filters, or when at least one
        /// filter's property exists on the record and its ToString equals the filter value exactly.
        /// For example, with filters Type=1 and Type=2, a record with Type 2 is kept, while Type 3
        /// or no Type property is skipped.
        /// </summary>
        private bool ShouldFilter(paRecord record, List<Filter> filters)
        {
            if (filters == null || filters.Count == 0)
            {
                return false;
            }


            foreach (var filter in filters)
            {
                RecordProperty prop;
                if (record.Properties.TryGetValue(filter.PropName, out prop))
                {
                    if (prop.Value.ToString() == filter.Value)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Writes one row to each header table of the entity whose filters pass, filling every
        /// column from the record. The entity must be known to the schema.
        /// </summary>
        public void AppendFullEntity(paRecord record, DateTime time)
        {
            var entity = record.EntityName;
            var identity = record.GetRecordIdentifier();

            var zalrivioEntity = _currentScheme.GetZalriVioEntity(entity);

            var headers = zalrivioEntity.GetHeaderTables();
            foreach (var inputTable in headers)
            {
                if (ShouldFilter(record, inputTable.Filters))
                {
                    continue;
                }
                var update = new UpdateEntryBase(inputTable);
                foreach (var map in inputTable.ColumnsByName.Values)
                {
                    FillColumn(record, time, identity, zalrivioEntity, update, map);
                }

                AddUpdate(update);
            }
        }
       
        /// <summary>
        /// Fills one cell according to the column's type. Identity, organization, channel and time
        /// are written under the entity's own key names. Runtime id and CRC use the column's name.
        /// All other types are read from the record through the entity's field map.
        /// </summary>
        private void FillColumn(paRecord record, DateTime date, RecordIdentifier recordIdentifier, ZalriVioEntity zalrivioEntity, UpdateEntryBase update, InputColumnMap columnMap, long counterDuration = 0)
        {
            switch (columnMap.ColumnType)
            {
                case InputTablesColumnsType.Id:
                    update[zalrivioEntity.IdentityKey] = recordIdentifier.ToString();
                    break;
                case InputTablesColumnsType.Organization:
                    update[zalrivioEntity.OrganizationKey] = OrganzationId;
                    break;
                case InputTablesColumnsType.Channel:
                    update[zalrivioEntity.ChannelKey] = recordIdentifier.GetChannelId().ToString();
                    break;
                case InputTablesColumnsType.Time:
                    update[zalrivioEntity.TimeKey] = date;
                    break;
                case InputTablesColumnsType.RuntimeID:
                    // Refuses to write an empty runtime id, so RuntimeID must be set before
                    // appending to any table with such a column.
                    if (string.IsNullOrEmpty(RuntimeID))
                    {
                        throw new RuntimeIdEmptyException("Runtime id is empty.");
                    }
                    update[columnMap.Name] = RuntimeID;
                    break;
                case InputTablesColumnsType.CRC:
                    // The cell is the CRC32 of the folder path's UTF-8 bytes; a null or empty path
                    // gives a null cell.
                    var path = record.sFolderPath;
                    if (!string.IsNullOrEmpty(path))
                    {
                        var bts = System.Text.Encoding.UTF8.GetBytes(path);
                        update[columnMap.Name] = Force.Crc32.Crc32Algorithm.Compute(bts);
                    }
                    else
                    {
                        update[columnMap.Name] = null;
                    }
                    break;
                // Left untouched here; AppendEntityEvent writes the event code itself.
                case InputTablesColumnsType.EntityEventType:
                    break;
                default:
                    object value = null;
                    EntityFieldMap map;
                    // A field absent from the entity's map leaves the cell null. An anonymous
                    // field gets "N/A" without reading the record.
                    if (zalrivioEntity.TryGetEntityField(columnMap.ZalriVioField, out map))
                    {
                        if (map.IsAnonymous)
                        {
                            value = "N/A";
                        }
                        else
                        {
                            value = GetValueFromRecord(record, columnMap.ZalriVioField);
                            var destType = columnMap.ManagedType;
                            // PerfData values are unwrapped. A disabled or faulted one becomes
                            // null; otherwise fCurrentValue is converted to the column's
                            // ManagedType, and Convert.ChangeType throws if it cannot convert.
                            // Values that are not PerfData are stored as returned.
                            PerfData data = value as PerfData;
                            if (data != null)
                            {
                                if (data.IsDisabled() || data.IsFaulted())
                                {
                                    value = null;
                                }
                                else
                                {
                                    value = data.fCurrentValue;
                                    value = Convert.ChangeType(value, destType);
                                }
                            }


                        }

                    }
                    update[columnMap.Name] = value;
                    break;
            }
        }

        /// <summary>
        /// Adds one row per call to the entity's counters table. Non-counter columns are filled
        /// first, then five cells for each sample whose counter name has a format in the entity;
        /// samples without one are skipped. Nothing is added for an unknown entity, a missing
        /// counters table or a record the filters reject.
        /// </summary>
        public void AppendCountersUpdate(paRecord record, IEnumerable<CounterSample> counters, DateTime time, long durationInSeconds)
        {
            var cuEntity = _currentScheme.GetZalriVioEntity(record.EntityName);
            if (cuEntity != null)
            {
                if (cuEntity.CountersTable != null)
                {
                    if (!ShouldFilter(record, cuEntity.CountersTable.Filters))
                    {
                        var inputTable = cuEntity.CountersTable;
                        var update = new UpdateEntryBase(inputTable);
                        AppendBasicValuesToUpdate(record, time, cuEntity, inputTable, update, durationInSeconds);

                        foreach (var sample in counters)
                        {
                            // The tag is emptied when it equals the NA tag and NA mode is off;
                            // otherwise it is kept as is.
                            string tag = String.Compare(sample.Tag, PerfData.NA.Tag) == 0 && !sample.NAEnableMode ? String.Empty : sample.Tag;

                            string format;
                            if (cuEntity.TryGetCounterNameFormat(sample.CounterName, out format))
                            {
                                // For example, if the AVG format were "{0}_avg" and the counter's
                                // name format "cpu", the cell "cpu_avg" receives sample.AVG.
                                update[string.Format(_countersAggFormats.AVG, format)] = sample.AVG;
                                update[string.Format(_countersAggFormats.Min, format)] = sample.Min;
                                update[string.Format(_countersAggFormats.Max, format)] = sample.Max;
                                update[string.Format(_countersAggFormats.Last, format)] = sample.Last;
                                update[string.Format(_countersAggFormats.Tag, format)] = tag;
                            }
                        }

                        AddUpdate(update);
                    }
                }
            }
        }

        /// <summary>
        /// Fills only non-counter columns, leaving counter columns for the samples, and passes the
        /// duration through to FillColumn.
        /// </summary>
        private void AppendBasicValuesToUpdate(paRecord record, DateTime time, ZalriVioEntity cuEntity, InputTable inputTable, UpdateEntryBase update, long durationInSeconds)
        {
            var recordIdentifier = record.GetRecordIdentifier();
            foreach (var columnMapping in inputTable.ColumnsByName.Values)
            {
                if (!columnMapping.IsCounter)
                {
                    FillColumn(record, time, recordIdentifier, cuEntity, update, columnMapping, durationInSeconds);
                }
            }
        }


        /// <summary>
        /// Writes one row for each dirty table name found among the entity's input tables. Unknown
        /// table names are ignored, filters still apply, and an unknown entity yields nothing.
        /// </summary>
        public void AppendRecordsDirtyFields(paRecord record, RecordDirtyState dirtyState, DateTime time)
        {
            var entity = dirtyState.EntityName;
            var controluupEntity = _currentScheme.GetZalriVioEntity(entity);
            if (controluupEntity == null)
            {
                return;
            }
            var recordIdentifier = record.GetRecordIdentifier();
            foreach (var inputTableName in dirtyState.DirtyTables)
            {
                InputTable inputTable;
                if (controluupEntity.InputTables.TryGetValue(inputTableName, out inputTable))
                {
                    if (ShouldFilter(record, inputTable.Filters))
                    {
                        continue;
                    }
                    var update = new UpdateEntryBase(inputTable);
                    foreach (var map in inputTable.ColumnsByName.Values)
                    {
                        FillColumn(record, time, recordIdentifier, controluupEntity, update, map);
                    }

                    AddUpdate(update);
                }
            }
        }

        /// <summary>
        /// Creates the list for a table on its first row, so Updates only ever holds tables that
        /// have rows.
        /// </summary>
        private void AddUpdate(UpdateEntryBase update)
        {
            List<UpdateEntryBase> updates;
            if (!Updates.TryGetValue(update.TableName, out updates))
            {
                updates = new List<UpdateEntryBase>();
                Updates[update.TableName] = updates;
            }
            updates.Add(update);
        }

        /// <summary>
        /// Returns null when the field name is empty or the record is null, which FillColumn stores
        /// as a null cell.
        /// </summary>
        private object GetValueFromRecord(paRecord record, string zalrivioField)
        {
            if (!string.IsNullOrEmpty(zalrivioField) && record != null)
            {
                return record.GetPropertyValue(zalrivioField);
            }
            return null;
        }
    }




}
