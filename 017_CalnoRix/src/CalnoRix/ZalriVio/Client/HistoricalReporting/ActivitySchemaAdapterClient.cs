/*
 * Builds and caches a lookup of entities for historical reporting from a schema descriptor. For
 * each entity it creates input tables from plain, conditional and version-gated table definitions,
 * binds each entity field to the table columns that carry it, and attaches formatters, value
 * mappings and blacklists. BuildMapping drives the build through the private helpers.
 * GetEntityMapping runs that build lazily under a lock the first time a public query needs it, and
 * every public lookup then reads the cached mapping. Reset resets the schema provider and clears
 * the cache, so the next query rebuilds from the schema again.
 */
using CalnoRix.ZalriVio.Client.HistoricalReporting.Formatters;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Schema;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Services;
using CalnoRix.ZalriVio.Uploader;
using CalnoRix.ZalriVio.Uploader.DataContracts;
using System.Collections.Generic;
using System.Linq;
using System;
using log4net;
using System.Reflection;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Factories;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Models;
using InputColumnMap = CalnoRix.ZalriVio.Client.Streaming.DataTypes.InputColumnMap;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    /// <summary>
    /// Every public query below calls GetEntityMapping first, so the first query pays for the whole
    /// build and later ones only read the cached result.
    /// </summary>
    public class ActivitySchemaAdapterClient : IActivitySchemaAdapter
    {
        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly ActivityFormatterValuesMapping _activityFormatterValuesMapping;
        private readonly IZalriVioSchemaProvider _schemaProvider;

        /// <summary>
        /// Receives OnSchemaLoad after each successful build and OnSchemaRefreshed after Reset.
        /// </summary>
        private ISchemaRefresheManager _switchVersionManager;
        private readonly IActivityFormatProvider _activityFormatProvider;
        private ZalriVioEntityMapping _entityMapping;
        /// <summary>
        /// Running version, captured once at construction; versioned input tables whose version is
        /// higher than this are left out of the mapping.
        /// </summary>
        private Version _calnoRixVersion;

        /// <summary>
        /// Written by BuildMapping, so it stays at its default until the first build and afterwards
        /// holds the version of the schema last built.
        /// </summary>
        private SchemaVersion _schemaVersion;

        /// <summary>
        /// Guards _entityMapping so that concurrent first calls run the build only once.
        /// </summary>
        private Object _mappingSync = new Object();
        /// <summary>
        /// Reset walks this list and calls ResetSchema once for each of its entries.
        /// </summary>
        private IEnumerable<ActivityTypes> _switchedVersions = new List<ActivityTypes>() {ActivityTypes.Packets, ActivityTypes.Streaming};

        public ActivitySchemaAdapterClient(IZalriVioSchemaProvider schemaProvider, ISchemaRefresheManager schemaRefreshManager, IActivityFormatProvider activityFormatProvider)
        {
            _schemaProvider = schemaProvider;
            _switchVersionManager = schemaRefreshManager;
            _activityFormatProvider = activityFormatProvider;
            // One values-mapping formatter is created here, and the same instance is registered
            // for every column that has a value mapping in the schema.
            _activityFormatterValuesMapping = new ActivityFormatterValuesMapping(_activityFormatProvider);
            _calnoRixVersion = CalnoRix.ZalriVio.Utils.Version;
        }

        public SchemaVersion SchemaVersion
        {
            get { return _schemaVersion; }
        }

        public ZalriVioEntityMapping GetEntityMapping()
        {
            // If BuildMapping throws, _entityMapping stays null and the next call tries the build
            // again.
            lock (_mappingSync)
            {
                if (_entityMapping == null)
                {
                    _entityMapping = BuildMapping();
                    // Called inside the lock right after a successful build, so the manager hears
                    // once per build, not once per query.
                    _switchVersionManager.OnSchemaLoad();
                }

                return _entityMapping;
            }
        }

        protected virtual ZalriVioEntityMapping BuildMapping()
        {
            var zalriVioSchema = _schemaProvider.GetSchema();
            _schemaVersion = zalriVioSchema.SchemaVersion;
            // Entity names in the finished mapping match case-insensitively.
            var entitiesMaps = new Dictionary<string, ZalriVioEntity>(StringComparer.InvariantCultureIgnoreCase);
            var countersAggFormats = zalriVioSchema.CountersFormats;

            // Missing tags are replaced with the defaults first, so the call below always has an
            // object to work on.
            if (zalriVioSchema.Tags == null)
                zalriVioSchema.Tags = SpeicialTags.Default;
            zalriVioSchema.Tags.ApplySemiNATag();


            // Both lookups are keyed by entity name ignoring case; an entity is built only when it
            // appears in both of them.
            var inputTableMappingByEntities = BuildInputTableMappingByEntities(zalriVioSchema);
            var inputTableInfoMapingsByEntitiesByVersion = GetInputTableInfoMapingsByEntities(zalriVioSchema);

            var blackListInfoByEntitiesdb = GetBlackListsByEntity(zalriVioSchema);
            // Conditional entities are appended after the regular ones, and because entitiesMaps
            // is filled by indexer, a conditional entity with the same name replaces the regular
            // one.
            var entitiesList = zalriVioSchema.EntityMapping.ToList();
            entitiesList.AddRange(zalriVioSchema.ConditionalEntityMapping);
            // ToDictionary throws if two value mappings share a name, ignoring case.
            var tablesValuMappingbyName = zalriVioSchema.TablesValuMapping.ToDictionary(m => m.Name, StringComparer.InvariantCultureIgnoreCase);
            foreach (var entityProps in entitiesList)
            {

                TableValuMappingInfo tablesValuMapping;
                string entityName = entityProps.Entity;
                // When an entity has no value mapping, tablesValuMapping stays null and is passed
                // on that way; SetUploadTableField checks for null.
                if (tablesValuMappingbyName.TryGetValue(entityName, out tablesValuMapping))
                {
                    foreach (var columnMappingInfo in tablesValuMapping.ColumnsMap)
                    {
                        _activityFormatProvider.AddCustomFormatter(entityName, columnMappingInfo.Name, _activityFormatterValuesMapping);
                    }
                }

                InputTableMappingForEntity inputTablesMapping;
                List<InputTableInfo> inputTablesInfo;

                if (inputTableMappingByEntities.TryGetValue(entityName, out inputTablesMapping) &&
                    inputTableInfoMapingsByEntitiesByVersion.TryGetValue(entityName, out inputTablesInfo))
                {
                    if (inputTablesInfo.Count == 0) continue; //veriy that entity contains avalibale input tables

                    var entity = new ZalriVioEntity();
                    entity.EntityName = entityName;

                    #region create input tables by version
                    // Maps a column name to every table of this entity that has a column with that
                    // name; it uses the default case-sensitive comparer, so a field's DBField must
                    // match the column name exactly.
                    var inputTablesMap  = new Dictionary<string, HashSet<InputTable>>();
                    foreach (var tableInfo in inputTablesInfo)
                    {
                        CreateInputTableByVersion(entity, inputTablesMap, tableInfo);
                    }
                    #endregion

                    foreach (var field in entityProps.Fields)
                    {
                        var entityFieldInfo = new EntityFieldMap();
                        entityFieldInfo.ZalriVioField = field.Name;
                        entityFieldInfo.DBField=field.DBField;
                        entityFieldInfo.IsCounter =field.IsCounter;
                        entityFieldInfo.IsAnonymous = field.IsAnonymous;
                        entityFieldInfo.NAEnableMode = field.NAEnableMode;
                        entityFieldInfo.Encrypted = field.IsEncrypted;
                        // Runs after the registrations above, so any custom formatter registered
                        // for this entity's columns is already in the provider when it is asked.
                        entityFieldInfo.Formatter = _activityFormatProvider.GetFormatter(entityName, field.Name);

                        HashSet<InputTable> inputTablesList;
                        // A field whose DBField matches no column, or a counter field on an entity
                        // with no counters table, gets no input tables but is still appended
                        // below.
                        if (GetInputTablesForField(entityFieldInfo, inputTablesMap, entity, out inputTablesList))
                        {
                            foreach (var table in inputTablesList)
                            {
                                entityFieldInfo.InputTables.Add(table);
                                // Example: a non-counter field whose DBField names a column
                                // present in two tables is added to both tables, and each table's
                                // column is bound to it.
                                SetUploadTableField(table, entityFieldInfo, countersAggFormats, tablesValuMapping);
                            }
                        }

                        entity.AppendField(entityFieldInfo);
                    }

                    // This lookup compares entity names case-sensitively, unlike the other lookups
                    // in this method.
                    BlackListInfo blackListInfo;
                    if (blackListInfoByEntitiesdb.TryGetValue(entityName, out blackListInfo))
                    {
                        entity.BlackListInfo = blackListInfo;
                    }

                    entity.EntityName = entityName;
                    // The keys and event command fields come straight from the input-table mapping
                    // entry matched above.
                    entity.ChannelKey = inputTablesMapping.ChannelKey;
                    entity.IdentityKey = inputTablesMapping.IdentityKey;
                    entity.OrganizationKey = inputTablesMapping.OrganizationKey;
                    entity.EventsCommandFields = inputTablesMapping.EventsCommandFields;
                                        
                    entitiesMaps[entity.EntityName] = entity;
                }
            }

            _logger.Debug("BuildMapping() SUCCESSFUL");
            return new ZalriVioEntityMapping(entitiesMaps, countersAggFormats);
        }

        private void SetUploadTableField(InputTable inputTable, EntityFieldMap cuField, CountersAggrigationFormats countersAggFormats, TableValuMappingInfo tablesValuMapping)
        {
            ColumnMappingInfo columnMapping = null;
            if (tablesValuMapping != null)
            {
                // Rebuilt on every call, once per field per table, and it throws on duplicate
                // column-map names ignoring case. The lookup uses the field's DBField even for
                // counters, whose columns are named by the aggregate formats.
                var columnsmapByname = tablesValuMapping.ColumnsMap.ToDictionary(m => m.Name,StringComparer.InvariantCultureIgnoreCase);
                columnsmapByname.TryGetValue(cuField.DBField, out columnMapping);
            }
            // Non-counter fields bind only to the single column named by DBField.
            if (cuField.IsCounter == false)
            {
                 SetFieldToUploadTable(inputTable, cuField, columnMapping, cuField.DBField);
                return;
            }


            // Counters bind to one column per aggregate format. Example: if GetAllFormats returns
            // two column names, both columns in the counters table are marked as counters and tied
            // to this field, and a name absent from the table is skipped in SetFieldToUploadTable.
            var aggFormats = countersAggFormats.GetAllFormats(cuField.DBField);
            foreach (var aggFormat in aggFormats)
            {
                SetFieldToUploadTable(inputTable, cuField, columnMapping, aggFormat, true);
            }
        }

        private void SetFieldToUploadTable(InputTable inputTable, EntityFieldMap cuField, ColumnMappingInfo columnMappingInfo, string columnName, bool isCounter = false)
        {
            InputColumnMap inputColumnMap;
            // A column name not present in this table is ignored without error.
            if (inputTable.ColumnsByName.TryGetValue(columnName, out inputColumnMap))
            {
                // Non-counter calls pass the default false, so this flag is overwritten on every
                // bound column, not only set.
                inputColumnMap.IsCounter = isCounter;
                inputColumnMap.ZalriVioField = cuField.ZalriVioField;
                if (columnMappingInfo != null)
                {
                    // Value keys compare ignoring case, and ToDictionary throws if two keys repeat
                    // or differ only by case.
                    inputColumnMap.ValuesMapping = columnMappingInfo.ValuesMap.ToDictionary(m => m.Key, StringComparer.InvariantCultureIgnoreCase);
                    inputColumnMap.DefaultVal = columnMappingInfo.DefaultVal;
                    // Mapped columns take the formatter the provider holds for this table's entity
                    // and column, while unmapped ones reuse the field formatter resolved in
                    // BuildMapping.
                    inputColumnMap.Formatter = _activityFormatProvider.GetFormatter(inputTable.EntityName, columnName);
                }
                else
                {
                    inputColumnMap.Formatter = cuField.Formatter;
                }
            }
        }

        private bool GetInputTablesForField(EntityFieldMap cuField, Dictionary<string, HashSet<InputTable>> inputTablesMap, ZalriVioEntity entity, out HashSet<InputTable> inputTablesForCUfield)
        {
            // Non-counter fields go to every table that carries a column with the field's DB name.
            if (cuField.IsCounter == false)
                return inputTablesMap.TryGetValue(cuField.DBField, out inputTablesForCUfield);

            // Counter fields go only to the entity's counters table, which
            // CreateInputTableByVersion sets to the last counter table it processed.
            if (entity.CountersTable != null)
            {
                inputTablesForCUfield = new HashSet<InputTable>();
                inputTablesForCUfield.Add(entity.CountersTable);
                return true;
            }

            inputTablesForCUfield = null;
            return false;
        }

        private void CreateInputTableByVersion(ZalriVioEntity entity, Dictionary<string, HashSet<InputTable>> inputTablesMap, InputTableInfo tableInfo)
        {
            var inputTable = new InputTable(tableInfo);

            // If several definitions are counter or events tables, the last one processed is kept
            // in CountersTable and EventsTable.
            if (tableInfo.IsCounter)
                entity.CountersTable = inputTable;

            if (tableInfo.IsEventsTable)
                entity.EventsTable = inputTable;

            // Stored by indexer, so a later definition with the same table name replaces the
            // earlier one in the entity.
            entity.InputTables[tableInfo.TableName] = inputTable;

            // Orders are 1-based and must lie between 1 and the column count. With 3 columns,
            // orders 1, 2 and 3 fill slots 0, 1 and 2, an order of 0 or 4 throws, and a repeated
            // order overwrites one slot and leaves another empty.
            inputTable.ColumnsArray = new InputColumnMap[tableInfo.Columns.Count];

            foreach (var col in tableInfo.Columns)
            {
                var inputColumnMap = new InputColumnMap();
                try
                {
                    inputColumnMap.Name = col.ColumnName;
                    inputColumnMap.ColumnType = (InputTablesColumnsType)col.ColumnType;
                    inputColumnMap.Order = col.Order;
                    inputColumnMap.Formatter = _activityFormatProvider.DefaultFormatter;
                    inputColumnMap.ManagedType = col.Type;

                    inputTable.ColumnsByName[inputColumnMap.Name] = inputColumnMap;
                    inputTable.ColumnsArray[inputColumnMap.Order - 1] = inputColumnMap;

                    if (inputColumnMap.ColumnType == InputTablesColumnsType.MaxTime)
                        inputTable.TimeColumnOrder = inputColumnMap.Order;


                    HashSet<InputTable> inputTables;
                    // A table is added to a column's set at most once, and the set gathers all
                    // tables of this entity that share the column name.
                    if (inputTablesMap.TryGetValue(inputColumnMap.Name, out inputTables) == false)
                    {
                        inputTables = new HashSet<InputTable>();
                        inputTablesMap[inputColumnMap.Name] = inputTables;
                        inputTables.Add(inputTable);
                    }
                    else if (inputTables.Contains(inputTable) == false)
                    {
                        inputTables.Add(inputTable);
                    }

                    // When several tables hold a MaxTime column, the entity's TimeKey ends up as
                    // the name from the last one processed.
                    if (inputColumnMap.ColumnType == InputTablesColumnsType.MaxTime)
                    {
                        entity.TimeKey = inputColumnMap.Name;
                    }

                }
                catch (Exception ex)
                {
                    // Any failure while building a column, including an out-of-range order, is
                    // rethrown with the table name, column name and order. Values not yet assigned
                    // when the failure happened appear as their defaults.
                    throw new Exception(String.Format("BuildInputTable()  ERROR on  table =  {0}  col.EntityName = {1}  col.Order = {2}",
                        tableInfo.TableName, inputColumnMap.Name, inputColumnMap.Order), ex);
                }
            }
        }

        private Dictionary<string, InputTableMappingForEntity> BuildInputTableMappingByEntities(
            ZalriVioActivitySchemaDescriptor layout)
        {
            var entityMapByName =
                new Dictionary<string, InputTableMappingForEntity>(StringComparer.InvariantCultureIgnoreCase);
            foreach (var inputTablesMap in layout.InputTablesMap)
            {
                // A later mapping for the same entity, ignoring case, replaces the earlier one.
                entityMapByName[inputTablesMap.Entity] = inputTablesMap;
            }

            return entityMapByName;
        }

        private Dictionary<string, BlackListInfo> GetBlackListsByEntity(ZalriVioActivitySchemaDescriptor layout)
        {
            // Keyed with the default comparer, so entity names here are case-sensitive, and Add
            // below throws if two blacklist entries name the same entity.
            var blackListMap = new Dictionary<string, BlackListInfo>();
            foreach (var blackListEntity in layout.BlackListEntities)
            {
                _logger.Debug($"GetBlackListsByEntity: {blackListEntity.Values?.Count}");
                // Entries whose Values is null or empty are skipped and give the entity no
                // blacklist.
                if (blackListEntity.Values?.Count > 0)
                {
                    var wildCardsBlackList = new HashSet<BlackListItem>();
                    var entityBlackList = new HashSet<BlackListItem>();

                    blackListEntity.Values.ToList().ForEach(v =>
                    {
                        // Null or empty values are dropped. Values containing an asterisk become
                        // regex items, and all others are matched by name.
                        if (string.IsNullOrEmpty(v))
                            return;

                        if (v.Contains("*"))
                            wildCardsBlackList.Add(BlackListItem.CreateRegexItem(v));
                        else
                            entityBlackList.Add(new BlackListItem(v));
                    });


                    var blackListInfo = new BlackListInfo()
                    {
                        FieldName = blackListEntity.FieldName,
                        WildCardsBlackList = wildCardsBlackList,
                        NamesBlackList = entityBlackList
                    };

                    blackListMap.Add(blackListEntity.Entity, blackListInfo);
                }
                // Logged once per blacklist entry, with the count of entities loaded so far.
                _logger.Debug( $"GetBlackListsByEntity: Finished to load blacklist entities {blackListMap.Count}");
            }

            return blackListMap;
        }

        private Dictionary<string, List<InputTableInfo>> GetInputTableInfoMapingsByEntities(ZalriVioActivitySchemaDescriptor layout)
        {
            var inputTableMapByEntityName = new Dictionary<string, List<InputTableInfo>>(StringComparer.InvariantCultureIgnoreCase);

            // Plain tables are added first, then conditional tables, then versioned tables.
            // CreateInputTableByVersion later sees them in that order, so later definitions win on
            // shared table names and on the counters and events tables.
            foreach (var table in layout.InputTables)
            {
                List<InputTableInfo> entityTablesList;
                if (inputTableMapByEntityName.TryGetValue(table.Entity, out entityTablesList) == false)
                {
                    entityTablesList = new List<InputTableInfo>();
                    inputTableMapByEntityName[table.Entity] = entityTablesList;
                }
                entityTablesList.Add(table);
            }

            // add condition(non version) input tables
            foreach (var table in layout.ConditionalInputTables)
            {
                List<InputTableInfo> entityTablesList;
                if (inputTableMapByEntityName.TryGetValue(table.Entity, out entityTablesList) == false)
                {
                    entityTablesList = new List<InputTableInfo>();
                    inputTableMapByEntityName[table.Entity] = entityTablesList;
                }
                entityTablesList.Add(table);
            }

            // add for version sensitive tables   
            foreach (var table in layout.VersionedInputTables)
            {
                // The Version constructor throws on a malformed string. Example: with a running
                // version of 5.2, a table marked 5.1 is included, but one marked 5.10 is not,
                // because 10 is compared as a number and exceeds 2.
                var tableVersion = new Version(table.Version);
                if (_calnoRixVersion >= tableVersion)
                {
                    List<InputTableInfo> entityTablesList;
                    if (inputTableMapByEntityName.TryGetValue(table.Entity, out entityTablesList) == false)
                    {
                        entityTablesList = new List<InputTableInfo>();
                        inputTableMapByEntityName[table.Entity] = entityTablesList;
                    }
                    entityTablesList.Add(table);
                }
            }
            return inputTableMapByEntityName;
        }

        public ZalriVioEntity GetZalriVioEntity(string entity)
        {
            ZalriVioEntity zalriVioEntity;
            // The lookups below treat a null result as an unknown entity.
            GetEntityMapping().TryGetZalriVioEntity(entity, out zalriVioEntity);
            return zalriVioEntity;
        }

        public BlackListInfo GetBlackListInfoByEntity(string entity)
        {
            BlackListInfo blackListInfo = null;
            ZalriVioEntity zalriVioEntity;
            if (GetEntityMapping().TryGetZalriVioEntity(entity, out zalriVioEntity))
            {
                blackListInfo = zalriVioEntity.BlackListInfo;
            }

            return blackListInfo;
        }

        public int GetEntityInputTablesCount(string entityName)
        {
            ZalriVioEntity entity = GetZalriVioEntity(entityName);
            if (entity == null)
                return 0;


            // Unknown entities report zero tables.
            return entity.InputTables.Count;

        }

        public IEnumerable<string> GetFieldsInputTables(string entityName, IEnumerable<string> dirtyFields)
        {
            ZalriVioEntity entity = GetZalriVioEntity(entityName);
            if (entity == null)
                return new string[] { };


            // Table names are collected ignoring case, so a table reached through several dirty
            // fields is returned once.
            var tablesSet = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);

            foreach (var dirtyField in dirtyFields)
            {
                EntityFieldMap entityField;
                // Dirty fields the entity does not know are ignored.
                if (entity.FieldMap.TryGetValue(dirtyField, out entityField))
                {
                    foreach (var inputTable in entityField.InputTables)
                    {
                        // Only header tables are reported; other tables a field belongs to are
                        // left out.
                        if (inputTable.IsHeader)
                        {
                            if (tablesSet.Contains(inputTable.TableName) == false)
                                tablesSet.Add(inputTable.TableName);
                        }
                    }
                }
            }

            return tablesSet;

        }

        public CountersAggrigationFormats GetCountersAggFormats()
        {
            return GetEntityMapping().CountersAggFormats;
        }

        public string GetEntityNameByAlias(string alias)
        {
            string entityName;
            if (GetEntityMapping().TryGetEntityNameByAlias(alias, out entityName))
            {
                return entityName;
            }
            // Unknown aliases give an empty string rather than null.
            return String.Empty;
        }

        public string GetTableAlias(string tableName)
        {
            InputTable inputTable;
            if (GetEntityMapping().TryGetInputTable(tableName, out inputTable))
            {
                return inputTable.Alias;
            }
            // Unknown table names come back unchanged, so callers still get a name they can use.
            return tableName;
        }

        public string GetTableNameByAlias(string alias)
        {
            string tableName;
            if (GetEntityMapping().TryGetInputTableNameFromAlias(alias, out tableName))
            {
                return tableName;
            }
            return String.Empty;
        }

        public void Reset()
        {
            // The schema provider is reset before the cache is cleared, and the refresh manager is
            // notified afterwards, outside the lock.
            foreach (var activityType in _switchedVersions)
            {
                _schemaProvider.ResetSchema();
            }

            // Clearing under the lock lets a build already in progress finish first, and the next
            // GetEntityMapping call rebuilds.
            lock (_mappingSync)
                _entityMapping = null;
            _switchVersionManager.OnSchemaRefreshed();
        }

        public bool EntityExist(string tableName)
        {
            InputTable inputTable;
            // Answers by looking up an input table with this name in the mapping, building the
            // mapping first if needed.
            if (GetEntityMapping().TryGetInputTable(tableName, out inputTable))
            {
                return true;
            }

            return false;
        }

        public List<InputColumnMap> GetTableColumns(string tableName)
        {
            InputTable inputTable;
            if (GetEntityMapping().TryGetInputTable(tableName, out inputTable))
            {
                // The list follows the dictionary's enumeration order, not the columns' Order
                // values.
                var columns = inputTable.ColumnsByName.Values.ToList();
                return columns;
            }

            // Unknown table names give null, not an empty list.
            return null;
        }
    }
}
