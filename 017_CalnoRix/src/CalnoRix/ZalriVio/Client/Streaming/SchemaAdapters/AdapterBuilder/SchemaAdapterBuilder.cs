/*
 * Turns a schema descriptor into ready-to-use table adapters, one per input table. Each column
 * gets a field adapter assembled from shared lookup tables: data builders, update policies,
 * converters, record and property value extractors, and activity-inclusion policies.
 * BuildTablesAdapters matches each table with its entity's value mapping and blacklist, then calls
 * BuildTableAdapter. BuildTableAdapter creates the table adapter, adds blacklist filters, and
 * builds the columns in order. A column that fails to build is logged and reported, then skipped,
 * and the rest of the table is still built.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Streaming.Components;
using CalnoRix.ZalriVio.Client.Streaming.Converters;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders;
using CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.DataUpdaters;
using CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor;
using CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.ValueExtractors;
using CalnoRix.ZalriVio.Client.Streaming.Schemas;
using log4net;
using CalnoRix.ZalriVio.Client.Streaming.UpdatePolicies;

namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.AdapterBuilder
{
    public class SchemaAdapterBuilder
    {
        private static readonly ILog s_logger = LogManager.GetLogger(typeof(SchemaAdapterBuilder));
        /// <summary>
        /// Holds one builder instance per column type, created per SchemaAdapterBuilder, so every
        /// Simple column gets the same SimpleFieldDataBuilder object. Only Simple and Aggregated
        /// have entries.
        /// </summary>
        private readonly Dictionary<InputTablesColumnsType, IFieldDataBuilder> fieldDataBuilderByColumnType;
        /// <summary>
        /// Stores factories rather than instances, so each column gets its own updater object. The
        /// update policy assigned to an updater is a shared static instance.
        /// </summary>
        private readonly Dictionary<DataUpdaterEnum, Func<IFieldDataUpdater>> fieldDataUpdaterByColumnType;
        /// <summary>
        /// The five policy objects are static, so all builders and all columns using a given policy
        /// share one instance.
        /// </summary>
        private static readonly INeedUpdatePolicy alwaysUpdatePolicy = new AlwaysUpdatePolicy();
        private static readonly INeedUpdatePolicy maxFieldUpdatePolicy = new MaxFieldUpdatePolicy();
        private static readonly INeedUpdatePolicy minFieldUpdatePolicy = new MinFieldUpdatePolicy();
        private static readonly INeedUpdatePolicy initialFieldUpdatePolicy = new InitialFieldUpdatePolicy();
        private static readonly INeedUpdatePolicy neverFieldUpdatePolicy = new NeverUpdatePolicy();
        private readonly Dictionary<UpdatePolicyEnum, INeedUpdatePolicy> updatePolicyByEnum;
        private readonly IStreamingSplunkLogger splunkLogger;

        private static readonly IList<ISchemaFieldConverter> _converters = new List<ISchemaFieldConverter>
        {
            new EmptySchemaFieldConverter(),
            new DefaultSchemaFieldConverter(),
            new MillisecondsEpochFormatter(),
            new ObjectEncrypterConverter(),
            new ElapsedTime2MillisecondsEpochFormatter(),
            new ElapsedTimeStartTime2MillisecondsEpochFormatter(),
            new NumberFromStringFormatter(),
            new ObjectToStringConverter(),
            new JsonFieldConverter(),
            new ProtobufJsonConverter()
        };
        /// <summary>
        /// ToDictionary throws if two converters report the same ConverterType. Here that would
        /// happen during static initialisation and make the whole class unusable. One converter
        /// instance is shared by every column that names its type.
        /// </summary>
        private static readonly Dictionary<ConverterType, ISchemaFieldConverter> fieldDataConverterByType = _converters.ToDictionary(x => x.ConverterType);

        /// <summary>
        /// These are factories because each column needs its own record extractor. ValueExtractor
        /// is assigned per column in AssignValueExtractors and CreateComplexRecordValueExtractor.
        /// </summary>
        private static readonly IEnumerable<Func<IRecordValueExtractor>> _recordValueExtractors = new Func<IRecordValueExtractor>[]
        {
            () => new PrimitiveRecordValueExtractor(),
            () => new DefaultValueExtractor(),
            () => new MemorySizeRecordValueExtractor(),
            () => new ElapsedTimeStartTimeRecordValueExtractor(),
            () => new ElapsedTimeElapsedRecordValueExtractor(),
            () => new PerfDataRecordValueExtractor(),
            () => new UpdateTimeValueExtractor(),
            () => new EventTypeValueExtractor(),
            () => new ValidatedRecordValueExtractor(new CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.DataValidators.FullStringValidator()),
            () => new ValidatedRecordValueExtractor(new CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.DataValidators.UnsignedValidator()),
            () => new ValidatedRecordValueExtractor(new CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.DataValidators.NotNullValidator()),
            () => new ValidatedRecordValueExtractor(new CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.DataValidators.EmptyIPValidator()),
            () => new PerfDataValidatdRecordValueExtractor(new CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.DataValidators.PerfDataUnsignedValidator()),
            () => new WeightedSummaryRecordValueExtractor()
        };
        /// <summary>
        /// Each factory is invoked once here only to read ExtractorType, and that instance is
        /// discarded. The four ValidatedRecordValueExtractor entries must therefore report distinct
        /// ExtractorType values, or ToDictionary throws during static initialisation.
        /// </summary>
        public static readonly IDictionary<RecordValueExtractorType, Func<IRecordValueExtractor>> RecordValueExtractorByExtractorType = _recordValueExtractors.ToDictionary(x => x().ExtractorType);

        private static readonly IEnumerable<IValueExtractor> _valueExtractors = new IValueExtractor[]
        {
            new PrimitiveTypeValueExtractor(),
            new ElapsedTimeValueExtractor(),
            new ElapsedTimeStartTimeValueExtractor(),
            new Value2FloatValueExtractor(),
            new PerfDataLastValueValueExtractor(),
            new PerfDataValueExtractor()
        };
        /// <summary>
        /// Property value extractor instances are shared across all columns. The one exception is
        /// RoundedFloat, which AssignValueExtractors builds per column with its own precision.
        /// </summary>
        public static readonly IDictionary<ValueExtractorType, IValueExtractor> ValueExtractorsByExtractorType = _valueExtractors.ToDictionary(x => x.ExtractorType);

        private static readonly IBlackListFilterBuilder _blackListFilterBuilder = new BlackListFilterBuilder();

        /// <summary>
        /// Maps each flag of IncludeInActivityPolicy to a builder that receives the table.
        /// GetIncludeInActivityPolicy calls these once per table, and skips any builder result that
        /// is null.
        /// </summary>
        private static readonly Dictionary<IncludeInActivityPolicyEnum, Func<InputTableInfo, IIncludeInActivityPolicy>> _includeInActivityPolicyBuilders =
            new Dictionary<IncludeInActivityPolicyEnum, Func<InputTableInfo, IIncludeInActivityPolicy>>()
            {
                { IncludeInActivityPolicyEnum.Always, inputTabled => new AlwaysIncludeInActivityPolicy() },
                { IncludeInActivityPolicyEnum.SessionPolicy, inputTabled => new IncludeInActivityPolicySession() },
                { IncludeInActivityPolicyEnum.SkipCloseDisconnectPolicy, inputTabled => new SkipCloseDisconnectIncludeInActivityPolicy() },
                { IncludeInActivityPolicyEnum.Costume, inputTabled =>
                    {
                        // Builds the threshold filter from the table's
                        // IncludeInActivityPolicyCriteria, using the shared property extractors.
                        IThresholdFilter thresholdFilter = _blackListFilterBuilder.BuildThresholdFilter(
                            inputTabled,
                            inputTabled.IncludeInActivityPolicyCriteria,
                            ValueExtractorsByExtractorType
                        );
                        // A null filter yields a null policy, which GetIncludeInActivityPolicy
                        // drops instead of adding it.
                        return thresholdFilter == null ? null : new ThresholdIncludeInActivityPolicy(thresholdFilter);
                    }
                }
            };

        /// <summary>
        /// cacheActivitySettings is read only inside the DurationInSec factory, each time such an
        /// updater is created. splunkLogger is required and is used for schema warnings in
        /// BuildTableAdapter.
        /// </summary>
        public SchemaAdapterBuilder(ICacheActivitySettings cacheActivitySettings, IStreamingSplunkLogger splunkLogger)
        {
            fieldDataBuilderByColumnType = new Dictionary<InputTablesColumnsType, IFieldDataBuilder>
            {
                { InputTablesColumnsType.Simple, new SimpleFieldDataBuilder() },
                { InputTablesColumnsType.Aggregated, new AggregatedFieldDataBuilder() }
            };
            updatePolicyByEnum = new Dictionary<UpdatePolicyEnum, INeedUpdatePolicy>
            {
                { UpdatePolicyEnum.Always, alwaysUpdatePolicy },
                { UpdatePolicyEnum.Never, neverFieldUpdatePolicy },
                { UpdatePolicyEnum.Max, maxFieldUpdatePolicy },
                { UpdatePolicyEnum.Min, minFieldUpdatePolicy },
                { UpdatePolicyEnum.Initial, initialFieldUpdatePolicy },
            };

            // The null check comes after the first two lookups are built. A null logger throws
            // ArgumentNullException before the updater factories are set up.
            this.splunkLogger = splunkLogger ?? throw new ArgumentNullException(nameof(splunkLogger));
            fieldDataUpdaterByColumnType = new Dictionary<DataUpdaterEnum, Func<IFieldDataUpdater>>
            {
                { DataUpdaterEnum.Simple, () => new SimpleFieldDataUpdater() },
                { DataUpdaterEnum.AverageAggregated, () => new AverageFieldDataUpdater() },
                { DataUpdaterEnum.SimpleAggregated, () => new SimpleAggregatedFieldDataUpdater() },
                { DataUpdaterEnum.DurationInSec, () => new DurationDataUpdater((float)TimeSpan.FromMinutes(cacheActivitySettings.StreamingInterval).TotalSeconds) },
                { DataUpdaterEnum.WeightedSummary, () => new WeightedSummaryFieldDataUpdater() },
            };
        }

        /// <summary>
        /// Builds a fresh dictionary on every call. Table value mappings and blacklist entries are
        /// optional, and a table without a match gets null for each.
        /// </summary>
        public ConcurrentDictionary<string, SchemaTableAdapter> BuildTablesAdapters(ZalriVioSchemaDescriptor schemaDescriptor)
        {
            var schemaTableAdapterByName = new ConcurrentDictionary<string, SchemaTableAdapter>();
            // Entity names are matched ignoring case. Two mapping entries such as "Session" and
            // "session" therefore collide, and ToDictionary throws before any table is built.
            Dictionary<string, TableValueMappingInfo> tableMappingByEntity = schemaDescriptor.TablesValueMapping?.ToDictionary(x => x.EntityName, StringComparer.InvariantCultureIgnoreCase);
            Dictionary<string, BlackListEntityInfo> blackListEntityByName = schemaDescriptor.BlackListEntities?.ToDictionary(x => x.EntityName, StringComparer.InvariantCultureIgnoreCase);

            // Unlike column failures, an exception thrown while building a table is not caught in
            // this loop, so it escapes BuildTablesAdapters.
            foreach (InputTableInfo inputTable in schemaDescriptor.InputTables)
            {
                TableValueMappingInfo tableValueMappingInfo = null;
                tableMappingByEntity?.TryGetValue(inputTable.Entity, out tableValueMappingInfo);
                BlackListEntityInfo blackListEntityInfo = null;
                blackListEntityByName?.TryGetValue(inputTable.Entity, out blackListEntityInfo);

                SchemaTableAdapter schemaTableAdapter = BuildTableAdapter(inputTable, tableValueMappingInfo, blackListEntityInfo);
                // The result uses the default case-sensitive key comparison. Assignment through
                // the indexer means a later table with the same TableName replaces the earlier
                // adapter without error.
                schemaTableAdapterByName[inputTable.TableName] = schemaTableAdapter;
            }

            return schemaTableAdapterByName;
        }

        /// <summary>
        /// Works in a fixed order: the table adapter and its activity policy first, then blacklist
        /// filters, then columns in the order they are declared. Filter-building exceptions are not
        /// caught here.
        /// </summary>
        public SchemaTableAdapter BuildTableAdapter(InputTableInfo inputTable, TableValueMappingInfo tableValueMappingInfo, BlackListEntityInfo blackListEntityInfo)
        {
            SchemaTableAdapter schemaTableAdapter = BuildSchemaAdapter(inputTable, splunkLogger);

            if (blackListEntityInfo != null)
                foreach (BlackListInfoMap blackListMap in blackListEntityInfo.BlackListMaps)
                {
                    // When TryBuildFilters returns false, that blacklist map is skipped silently
                    // and no filter is added.
                    if (_blackListFilterBuilder.TryBuildFilters(inputTable, blackListMap, ValueExtractorsByExtractorType, out BlacklistFilter blacklistFilter))
                        schemaTableAdapter.AddFilter(blacklistFilter);
                }

            foreach (InputTableColumnInfo inputTableColumn in inputTable.Columns)
            {
                // Each column is built inside its own try, so a bad column leaves the
                // already-built columns and the later ones intact.
                try
                {
                    IFieldDataBuilder fieldDataBuilder = GetFieldDataBuilder(inputTableColumn);
                    // A column without a formatter uses ConverterType.None. ParseFormatterType
                    // then needs a converter registered under None, or the column fails.
                    ConverterType converterType = inputTableColumn.Formatter?.ConverterType ?? ConverterType.None;
                    IFieldDataUpdater fieldDataUpdater = CreateFieldDataUpdater(inputTableColumn);
                    IRecordValueExtractor recordValueExtractor = CreateRecordValueExtractor(inputTable, inputTableColumn);
                    // Target type is resolved before the default value. A column whose Type is
                    // null is therefore rejected here, before Convert.ChangeType could see a null
                    // type.
                    Type targetType = ParseTargetType(inputTableColumn);
                    object defaultValue = ParseDefaultValue(inputTableColumn, targetType);
                    ISchemaFieldConverter fieldConverter = ParseFormatterType(inputTableColumn, converterType);
                    Dictionary<string, string> valuesMap = ParseValuesMap(tableValueMappingInfo, inputTableColumn);

                    // The fallback adapter is built inside this try, so an error in the fallback
                    // column also skips the primary column.
                    var fieldAdapter = new SchemaFieldAdapter()
                    {
                        ColumnType = inputTableColumn.ColumnType,
                        SourceType = inputTableColumn.SourceType,
                        Name = inputTableColumn.ColumnName,
                        TargetType = targetType,
                        ParentEntityFieldName = inputTableColumn.ParentEntityFieldName,
                        FallbackAdapter = CreateFallbackAdapter(
                            inputTableColumn.FallbackColumn,
                            inputTableColumn.ColumnName, 
                            inputTable,
                            tableValueMappingInfo
                        ),
                        DataBuilder = fieldDataBuilder,
                        DefaultValue = defaultValue,
                        FieldUpdater = fieldDataUpdater,
                        ValueExtractor = recordValueExtractor,
                        Formatter = fieldConverter,
                        ValuesMap = valuesMap
                    };
                    schemaTableAdapter.Add(fieldAdapter);
                }
                catch (Exception e)
                {
                    // Names the column, table and entity, because this message is the only record
                    // that the column was dropped from the adapter.
                    string error = $"SchemaAdapterBuilder: Failed to build column adapter for column '{inputTableColumn.ColumnName}' in table '{inputTable.TableName}' (Entity: '{inputTable.Entity}'). Failure reason: {e.Message}. Column will be skipped.";
                    s_logger.Error(error, e);
                    // The same error text goes to the local log and to the schema status report,
                    // tagged with column, table and entity fields.
                    splunkLogger.ReportSchemaStatusWarn(e, Tuple.Create("column_name", (object)inputTableColumn.ColumnName), Tuple.Create("table_name", (object)inputTable.TableName), Tuple.Create("entity", (object)inputTable.Entity), Tuple.Create("error_info", (object)error));
                }
            }

            return schemaTableAdapter;
        }

        /// <summary>
        /// Builds a one-level fallback: the returned adapter has no FallbackAdapter, so a
        /// fallback's own FallbackColumn is not used. Exceptions are not wrapped here and surface
        /// in BuildTableAdapter's column catch.
        /// </summary>
        private SchemaFieldAdapter CreateFallbackAdapter(InputTableColumnInfo fallbackColumn, string columnName, InputTableInfo inputTable, TableValueMappingInfo tableValueMappingInfo)
        {
            if (fallbackColumn == null) return null;
            
            var fieldDataBuilder = GetFieldDataBuilder(fallbackColumn);
            var fieldDataUpdater = CreateFieldDataUpdater(fallbackColumn);
            var recordValueExtractor = CreateRecordValueExtractor(inputTable, fallbackColumn);
            Type targetType = ParseTargetType(fallbackColumn);
            object defaultValue = ParseDefaultValue(fallbackColumn, targetType);
            var converterType = fallbackColumn.Formatter?.ConverterType ?? ConverterType.None;
            var fieldConverter = ParseFormatterType(fallbackColumn, converterType);
            // The table-level mapping is looked up by the fallback column's own ColumnName, not by
            // the primary column's name.
            var valuesMap = ParseValuesMap(tableValueMappingInfo, fallbackColumn);

            return new SchemaFieldAdapter()
            {
                ColumnType = fallbackColumn.ColumnType,
                SourceType = fallbackColumn.SourceType,
                Name = columnName,
                TargetType = targetType,
                ParentEntityFieldName = fallbackColumn.ParentEntityFieldName,
                DataBuilder = fieldDataBuilder,
                DefaultValue = defaultValue,
                FieldUpdater = fieldDataUpdater,
                ValueExtractor = recordValueExtractor,
                Formatter = fieldConverter,
                ValuesMap = valuesMap // Add ValuesMap for fallback columns
            };
        }

        /// <summary>
        /// A non-empty PropertyValueExtractors list takes precedence over the single
        /// PropertyValueExtractor. When neither is set, the record extractor keeps whatever
        /// ValueExtractor it was constructed with.
        /// </summary>
        private void AssignValueExtractors(InputTableColumnInfo inputTableColumn, IRecordValueExtractor recordValueExtractor)
        {
            if (inputTableColumn.PropertyValueExtractors?.Any() == true)
            {
                var valueExtractors = new List<IValueExtractor>();
                foreach (ValueExtractorType extractorType in inputTableColumn.PropertyValueExtractors)
                {
                    if (extractorType == ValueExtractorType.RoundedFloat)
                    {
                        // A missing RoundingPrecision defaults to 1.0f. Each RoundedFloat entry
                        // gets its own instance, because precision is per column.
                        var precision = inputTableColumn.RoundingPrecision ?? 1.0f;
                        valueExtractors.Add(new RoundedFloatValueExtractor(precision));
                    }
                    else if (ValueExtractorsByExtractorType.TryGetValue(extractorType, out IValueExtractor valueExtractor))
                    {
                        valueExtractors.Add(valueExtractor);
                    }
                    else
                    {
                        // An unknown extractor type is only logged and left out of the chain. If
                        // every entry is unknown, the sequential extractor receives an empty list.
                        s_logger.Warn($"PropertyValueExtractor {extractorType} not found in ValueExtractorsByExtractorType.");
                    }
                }
                // The extractors keep the order they are listed in the column definition.
                recordValueExtractor.ValueExtractor = new SequentialValueExtractor(valueExtractors);
            }
            else if (inputTableColumn.PropertyValueExtractor != ValueExtractorType.None)
            {
                // In this single-extractor path an unknown type throws KeyNotFoundException.
                // CreateRecordValueExtractor turns that into a column failure.
                recordValueExtractor.ValueExtractor = ValueExtractorsByExtractorType[inputTableColumn.PropertyValueExtractor];
            }
        }

        /// <summary>
        /// Requires ValueExtractorParams to be set. PropertyValueExtractors on the column itself
        /// are ignored in this path, because AssignValueExtractors is not called.
        /// </summary>
        private IRecordValueExtractor CreateComplexRecordValueExtractor(InputTableInfo inputTable, InputTableColumnInfo inputTableColumn)
        {
            // The inner extractor comes from the same factory table, and its type is taken from
            // ValueExtractorParams rather than from the column.
            IRecordValueExtractor recordValueExtractor = RecordValueExtractorByExtractorType[inputTableColumn.ValueExtractorParams.ValueExtractor]();

            if (inputTableColumn.ValueExtractorParams.PropertyValueExtractor != ValueExtractorType.None)
                recordValueExtractor.ValueExtractor = ValueExtractorsByExtractorType[inputTableColumn.ValueExtractorParams.PropertyValueExtractor];

            var thresholdFilters = new List<IThresholdFilter>();
            // Builds one threshold filter per condition, in the order the conditions are listed,
            // and hands them all to ComplexRecordValueExtractor together with the inner extractor.
            foreach (var condition in inputTableColumn.ValueExtractorParams.Conditions)
            {
                var thresholdFilter = _blackListFilterBuilder.BuildThresholdFilter(inputTable, condition, ValueExtractorsByExtractorType);
                thresholdFilters.Add(thresholdFilter);
            }

            return new ComplexRecordValueExtractor(recordValueExtractor, thresholdFilters);
        }

        /// <summary>
        /// Converts a missing column type into an exception whose message names the type. The
        /// caller's catch then skips the column.
        /// </summary>
        private IFieldDataBuilder GetFieldDataBuilder(InputTableColumnInfo inputTableColumn)
        {
            try
            {
                return fieldDataBuilderByColumnType[inputTableColumn.ColumnType];
            }
            catch (KeyNotFoundException ex)
            {
                throw new Exception($"ColumnType '{inputTableColumn.ColumnType}' not found in fieldDataBuilderByColumnType dictionary");
            }
        }

        /// <summary>
        /// Returns a new updater for each column, then attaches a shared update policy. The two
        /// steps report failures separately so the message shows which setting was invalid.
        /// </summary>
        private IFieldDataUpdater CreateFieldDataUpdater(InputTableColumnInfo inputTableColumn)
        {
            IFieldDataUpdater fieldDataUpdater;

            try
            {
                fieldDataUpdater = fieldDataUpdaterByColumnType[inputTableColumn.UpdaterType]();
            }
            catch (KeyNotFoundException ex)
            {
                throw new Exception($"UpdaterType '{inputTableColumn.UpdaterType}' not found in fieldDataUpdaterByColumnType dictionary");
            }
            catch (Exception ex)
            {
                // Catches other factory failures as well, such as an exception thrown while
                // building a DurationDataUpdater, and keeps the original exception as the inner
                // exception.
                throw new Exception($"Failed to create DataUpdater for UpdaterType '{inputTableColumn.UpdaterType}': {ex.Message}", ex);
            }

            // Set update policy
            try
            {
                // The policy must be assigned after the updater exists. Any UpdatePolicy value
                // outside the five registered ones fails here.
                fieldDataUpdater.UpdatePolicy = updatePolicyByEnum[inputTableColumn.UpdatePolicy];
            }
            catch (KeyNotFoundException ex)
            {
                throw new Exception($"UpdatePolicy '{inputTableColumn.UpdatePolicy}' not found in updatePolicyByEnum dictionary");
            }
            catch (Exception ex)
            {
                throw new Exception($"Failed to set UpdatePolicy '{inputTableColumn.UpdatePolicy}': {ex.Message}", ex);
            }

            return fieldDataUpdater;
        }

        /// <summary>
        /// Complex is checked before the lookup table, so it needs no factory entry of its own.
        /// </summary>
        private IRecordValueExtractor CreateRecordValueExtractor(InputTableInfo inputTable, InputTableColumnInfo inputTableColumn)
        {
            try
            {
                if (inputTableColumn.ValueExtractor == RecordValueExtractorType.Complex)
                {
                    return CreateComplexRecordValueExtractor(inputTable, inputTableColumn);
                }

                // Try to get the record value extractor
                if (!RecordValueExtractorByExtractorType.TryGetValue(inputTableColumn.ValueExtractor, out Func<IRecordValueExtractor> recordValueExtractorFunc))
                {
                    throw new KeyNotFoundException($"ValueExtractor '{inputTableColumn.ValueExtractor}' not found in RecordValueExtractorByExtractorType dictionary");
                }

                IRecordValueExtractor result = recordValueExtractorFunc();
                AssignValueExtractors(inputTableColumn, result);
                return result;
            }
            catch (KeyNotFoundException ex)
            {
                // KeyNotFoundException from the lookup or from AssignValueExtractors is rewrapped
                // with its message only; the inner exception is kept only in the general branch
                // below.
                throw new Exception($"Failed to build RecordValueExtractor: {ex.Message}");
            }
            catch (Exception ex)
            {
                throw new Exception($"Failed to build RecordValueExtractor: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// The outer catch rewraps its own error. A missing type therefore yields "TargetType
        /// resolution failed: Type resolution failed: TypeString '...' could not be resolved to a
        /// Type".
        /// </summary>
        private static Type ParseTargetType(InputTableColumnInfo inputTableColumn)
        {
            try
            {
                // First try to use the resolved Type
                Type resultType = inputTableColumn.Type;
                if (resultType == null)
                {
                    throw new Exception($"Type resolution failed: TypeString '{inputTableColumn.TypeString}' could not be resolved to a Type");
                }

                return resultType;
            }
            catch (Exception ex)
            {
                throw new Exception($"TargetType resolution failed: {ex.Message}");
            }
        }

        /// <summary>
        /// Only adds a message prefix. The conversion itself uses the column's Type and does not
        /// use targetType.
        /// </summary>
        private object ParseDefaultValue(InputTableColumnInfo inputTableColumn, Type targetType)
        {
            try
            {
                return GetDefaultValue(inputTableColumn);
            }
            catch (Exception ex)
            {
                throw new Exception($"DefaultValue conversion failed: {ex.Message}");
            }
        }

        /// <summary>
        /// Shared converter instances are returned, so one converter object serves every column
        /// with the same ConverterType.
        /// </summary>
        private ISchemaFieldConverter ParseFormatterType(InputTableColumnInfo inputTableColumn, ConverterType converterType)
        {
            try
            {
                if (!fieldDataConverterByType.TryGetValue(converterType, out var converter))
                {
                    throw new KeyNotFoundException($"ConverterType '{converterType}' not found in fieldDataConverterByType dictionary");
                }
                
                return converter;
            }
            catch (KeyNotFoundException ex)
            {
                throw new Exception($"Formatter lookup failed: {ex.Message}");
            }
        }

        /// <summary>
        /// Wraps errors such as duplicate map keys so that the column is skipped with a labelled
        /// reason.
        /// </summary>
        private Dictionary<string, string> ParseValuesMap(TableValueMappingInfo tableValueMappingInfo, InputTableColumnInfo inputTableColumn)
        {
            try
            {
                return GetColumnValuesMap(tableValueMappingInfo, inputTableColumn);
            }
            catch (Exception ex)
            {
                throw new Exception($"ValuesMap building failed: {ex.Message}");
            }
        }

        /// <summary>
        /// Event tables get a SchemaEventTableAdapter that also receives EventTriggeringColumns.
        /// Every other table type gets a plain SchemaTableAdapter.
        /// </summary>
        private static SchemaTableAdapter BuildSchemaAdapter(InputTableInfo inputTable, IStreamingSplunkLogger splunkLogger)
        {
            IIncludeInActivityPolicy includeInActivityPolicy = GetIncludeInActivityPolicy(inputTable, splunkLogger);

            if (inputTable.TableType == TableTypeEnum.Event)
            {
                return new SchemaEventTableAdapter(inputTable.Entity, inputTable.TableName, inputTable.EventTriggeringColumns, includeInActivityPolicy);
            }
            else
            {
                return new SchemaTableAdapter(inputTable.Entity, inputTable.TableName, includeInActivityPolicy);
            }
        }

        /// <summary>
        /// Collects one policy per set flag that has a builder. One policy is returned as is, and
        /// several are wrapped in a composite. When nothing qualifies, or an exception occurs, the
        /// method falls through to the Always policy. For example, SessionPolicy|Costume with no
        /// threshold filter returns only the session policy, because the null Costume result is
        /// dropped.
        /// </summary>
        private static IIncludeInActivityPolicy GetIncludeInActivityPolicy(InputTableInfo inputTable, IStreamingSplunkLogger splunkLogger)
        {
            try
            {
                List<IIncludeInActivityPolicy> includeInActivityPolicies = new List<IIncludeInActivityPolicy>();
                // Always is skipped because HasFlag(0) is always true.
                foreach (IncludeInActivityPolicyEnum policyType in Enum.GetValues(typeof(IncludeInActivityPolicyEnum)))
                {
                    if (policyType == IncludeInActivityPolicyEnum.Always)
                        continue;

                    if (inputTable.IncludeInActivityPolicy.HasFlag(policyType))
                    {
                        if (_includeInActivityPolicyBuilders.TryGetValue(
                                policyType,
                                out Func<InputTableInfo, IIncludeInActivityPolicy> includeInActivityPolicyBuilder))
                        {
                            // For Costume this runs the threshold-filter builder once per table.
                            IIncludeInActivityPolicy policy = includeInActivityPolicyBuilder(inputTable);
                            if (policy != null)
                            {
                                includeInActivityPolicies.Add(policy);
                            }
                        }
                    }
                }

                if (includeInActivityPolicies.Count == 1)
                    return includeInActivityPolicies[0];
                if (includeInActivityPolicies.Count > 1)
                    return new CompositeIncludeInActivityPolicy(includeInActivityPolicies);
            }
            catch (Exception e)
            {
                // A failure here does not stop the table from being built; it is only logged and
                // reported, and the table then uses the Always policy.
                s_logger.Error($"GetIncludeInActivityPolicy couldn't find {inputTable.IncludeInActivityPolicy} match policy", e);
                splunkLogger.ReportSchemaStatusWarn(e, Tuple.Create("table_name", (object)inputTable.TableName), Tuple.Create("entity", (object)inputTable.Entity), Tuple.Create("include_in_activity_policy", (object)inputTable.IncludeInActivityPolicy.ToString()), Tuple.Create("error_info", (object)$"GetIncludeInActivityPolicy couldn't find {inputTable.IncludeInActivityPolicy} match policy"));
            }

            // By default all the records are included in the activity.
            return new AlwaysIncludeInActivityPolicy();
        }

        /// <summary>
        /// A non-null formatter map wins even when it is empty, and in that case the table-level
        /// mapping is not consulted.
        /// </summary>
        private static Dictionary<string, string> GetColumnValuesMap(TableValueMappingInfo tableValueMappingInfo, InputTableColumnInfo inputTableColumn)
        {
            // First, try to use ValuesMap from Formatter
            if (inputTableColumn.Formatter?.ValuesMap != null)
            {
                // Keys compare ignoring case, so inputs "Yes" and "yes" collide. ToDictionary then
                // throws ArgumentException, and the column is skipped.
                return inputTableColumn.Formatter.ValuesMap.ToDictionary(
                    x => Convert.ToString(x.InputValue) ?? "NULL", // default value for null
                    x => x.OutputValue,
                    StringComparer.InvariantCultureIgnoreCase
                );
            }

            // Fall back to existing tableValueMappingInfo logic
            return GetColumnValuesMapFromTable(tableValueMappingInfo, inputTableColumn);
        }

        /// <summary>
        /// The entity's mapping has already been chosen by case-insensitive entity name. Here,
        /// though, the column name is matched with ==, which is case-sensitive, and the first
        /// matching entry wins.
        /// </summary>
        private static Dictionary<string, string> GetColumnValuesMapFromTable(TableValueMappingInfo tableValueMappingInfo, InputTableColumnInfo inputTableColumn)
        {
            if (tableValueMappingInfo == null)
                return null;
            
            // Returns null when no entry matches the column name, so a missing column mapping
            // leaves the adapter without a values map.
            ColumnMappingInfo columnMapping = tableValueMappingInfo.ColumnsMap.FirstOrDefault(c => c.ColumnName == inputTableColumn.ColumnName);
            if (columnMapping == null)
                return null;
            
            return columnMapping.ValuesMap.ToDictionary(
                x => Convert.ToString(x.InputValue) ?? "NULL", // default value for null
                x => x.OutputValue, 
                StringComparer.InvariantCultureIgnoreCase
            );
        }

        /// <summary>
        /// Convert.ChangeType uses the current culture. For example, "42" with Type int gives a
        /// boxed 42, while "abc" throws FormatException and the column is skipped.
        /// </summary>
        private static object GetDefaultValue(InputTableColumnInfo inputTableColumn)
        {
            if (inputTableColumn.DefaultValueString == null)
                return null;

            return Convert.ChangeType(inputTableColumn.DefaultValueString, inputTableColumn.Type);
        }
    }
}
