/*
 * Turns a black-list configuration into a BlacklistFilter. Field/value pairs become plain or
 * wildcard name lists, and an optional tree of threshold conditions becomes nested Any/All
 * threshold filters attached to that filter. TryBuildFilters is the entry point: it builds the
 * name lists first and builds the threshold tree only when thresholds are configured. Each
 * threshold leaf gets its column type from the input table and its string value converted to that
 * type. It is also paired with a comparison policy and with a value extractor taken from the
 * caller's map.
 */
using Newtonsoft.Json;
using log4net;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders;
using CalnoRix.ZalriVio.Client.Streaming.Interfaces;
using CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.ValueExtractors;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.AdapterBuilder
{
    public class BlackListFilterBuilder : IBlackListFilterBuilder
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(BlackListFilterBuilder));

        /// <summary>
        /// These five instances are shared by every ThresholdParams that any BlackListFilterBuilder
        /// builds, handed out through GetComparerPolicy.
        /// </summary>
        private static readonly IComparePolicy BiggerComparePolicy = new BiggerComparePolicy();
        private static readonly IComparePolicy LowerComparePolicy = new LowerComparePolicy();
        private static readonly IComparePolicy EqualsComparePolicy = new EqualsComparePolicy();
        private static readonly IComparePolicy NotEqualsComparePolicy = new NotEqualsComparePolicy();
        private static readonly IComparePolicy ContainsComparePolicy = new ContainsComparePolicy();

        /// <summary>
        /// Returns true when the name lists build and either no thresholds are configured or the
        /// threshold tree builds. A null map or FieldName2Value gives false with a null filter. A
        /// null threshold tree gives false but leaves the name filter in the out parameter.
        /// Exceptions from threshold building, such as an unknown extractor type or an unmatched
        /// column, are logged here and give false with a null filter.
        /// </summary>
        public bool TryBuildFilters(InputTableInfo inputTable, BlackListInfoMap blackListMap, IDictionary<ValueExtractorType, IValueExtractor> valueExtractorsByExtractorType, out BlacklistFilter blackListFilter)
        {
            try
            {
                blackListFilter = BuildBlackListFilter(blackListMap);

                if (blackListFilter == null)
                {
                    Log.Warn($"TryBuildFilters::Failed to build black list filter. blackListFilter=" +JsonConvert.SerializeObject(blackListFilter, Formatting.Indented));
                    return false;
                }
                else
                {
                    Log.Debug($"TryBuildFilters::Black list filter found. blackListFilter={blackListFilter}"); 
                }

                if (blackListMap.Thresholds == null)
                {
                    Log.Debug("TryBuildFilters::No black list thresholds filter's were found");
                }
                else
                {
                    var thresholdFilter = BuildThresholdFilter(inputTable, blackListMap, valueExtractorsByExtractorType);
                    if (thresholdFilter != null)
                    {
                        Log.Debug($"TryBuildFilters::Black list thresholds filter's were found and built properly. thresholdFilter={thresholdFilter}");
                        blackListFilter.ThresholdFilter = thresholdFilter;
                    }
                    else
                    {
                        Log.Warn("TryBuildFilters::Black list thresholds filter's were found but failed to build filter. " +
                                 $"thresholdFilter={thresholdFilter}. " +
                                 $"blackListMap.Thresholds=" + JsonConvert.SerializeObject(blackListMap.Thresholds,Formatting.Indented));
                        return false;
                    }

                }
                return true;
            }
            catch (Exception exception)
            {
                Log.Warn($"Failed to create filter from blackListMap=" + JsonConvert.SerializeObject(blackListMap, Formatting.Indented), exception);
            }
            blackListFilter = null;
            return false;
        }

        /// <summary>
        /// The root group is Any or All according to the map's top-level Link, and each top-level
        /// ThresholdInfo becomes its own child group under it.
        /// </summary>
        public IThresholdFilter BuildThresholdFilter(InputTableInfo inputTable, BlackListInfoMap blackListMap, IDictionary<ValueExtractorType, IValueExtractor> valueExtractorsByExtractorType)
        {
            var rootThresholdFilter = BuildThresholdFilterHelper(blackListMap.Link);
            SetThresholdFiltersRecursively(inputTable, rootThresholdFilter, blackListMap.Thresholds, valueExtractorsByExtractorType);

            return rootThresholdFilter;
        }

        /// <summary>
        /// Each entry becomes a group using its own Link and is added to the parent. A childless
        /// entry becomes a group holding just its own condition. For an entry with children,
        /// children with children of their own recurse under its group, and leaf children become
        /// its conditions. For example, Link And with entries A (leaf) and B (Link Or, leaves C and
        /// D) yields All[All{A}, Any{C, D}].
        /// </summary>
        private static void SetThresholdFiltersRecursively(InputTableInfo inputTable, IThresholdFilter thresholdFilter, ThresholdInfo[] thresholds, IDictionary<ValueExtractorType, IValueExtractor> valueExtractorsByExtractorType)
        {
            foreach (var thresholdInfo in thresholds)
            {
                var thresholdItemFilter = BuildThresholdFilterHelper(thresholdInfo.Link);
                if (thresholdInfo.Thresholds != null)
                {
                    SplitThresholds(thresholdInfo, out var thresholdReferences, out var thresholdsParams);
                    // regular thresholds
                    if (thresholdReferences.Any())
                    {
                        SetThresholdFiltersRecursively(inputTable, thresholdItemFilter, thresholdReferences.ToArray(), valueExtractorsByExtractorType);
                    }

                    // nested thresholds
                    foreach (var threshold in thresholdsParams)
                    {
                        // A missing extractor type makes the indexer throw, and the exception
                        // travels up to TryBuildFilters, which returns false.
                        var valueExtractor = valueExtractorsByExtractorType[threshold.PropertyValueExtractor];
                        var columType = FindThresholdColumnType(inputTable, threshold);
                        var thresholdBuilderParams = BuildThresholdItem(threshold, columType, valueExtractor);
                        thresholdItemFilter.AddParams(thresholdBuilderParams);
                    }
                }
                else
                {
                    // a single threshold
                    var valueExtractor = valueExtractorsByExtractorType[thresholdInfo.PropertyValueExtractor];
                    var columType = FindThresholdColumnType(inputTable, thresholdInfo);
                    var thresholdBuilderParams = BuildThresholdItem(thresholdInfo, columType, valueExtractor);
                    thresholdItemFilter.AddParams(thresholdBuilderParams);
                }
                thresholdFilter.Add(thresholdItemFilter);
            }
        }

        /// <summary>
        /// Children that have their own Thresholds array go to thresholdReferences and all others
        /// go to thresholdsParams, keeping their order. An empty Thresholds array gives two empty
        /// lists, so the caller's group gets no conditions.
        /// </summary>
        private static void SplitThresholds(ThresholdInfo thresholdInfo, out List<ThresholdInfo> thresholdReferences, out List<ThresholdInfo> thresholdsParams)
        {
            thresholdReferences = new List<ThresholdInfo>();
            thresholdsParams = new List<ThresholdInfo>();

            foreach (var threshold in thresholdInfo.Thresholds)
            {
                var destinationList = threshold.Thresholds != null ? thresholdReferences : thresholdsParams;
                destinationList.Add(threshold);
            }
        }

        private static IThresholdFilter BuildThresholdFilterHelper(LinkEnum link)
        {
            // default
            IThresholdFilter thresholdItemFilter;
            // Every Link value other than Or, including unknown ones, falls back to All.
            if (link == LinkEnum.Or)
            {
                thresholdItemFilter = new AnyThresholdFilter();
            }
            else
            {
                thresholdItemFilter = new AllThresholdsFilter();
            }

            return thresholdItemFilter;
        }

        /// <summary>
        /// An explicit Type on the threshold wins. Otherwise the first input column whose name
        /// matches exactly, case included, supplies it. No match throws, which aborts the whole
        /// build.
        /// </summary>
        private static Type FindThresholdColumnType(InputTableInfo inputTable, ThresholdInfo thresholdInfo)
        {
            var columnType = thresholdInfo.Type;
            if (columnType == null)
            {
                var inputTableColumn = inputTable.Columns.FirstOrDefault(c => c.ColumnName.Equals(thresholdInfo.ColumnName));
                if (inputTableColumn == null)
                {
                    throw new ArgumentOutOfRangeException("Failed to find threshold's column name - " + thresholdInfo.ColumnName + " - under Input table section");
                }

                columnType = inputTableColumn.Type;
            }

            return columnType;
        }

        /// <summary>
        /// Returns null when the map or its FieldName2Value is null. An exception while adding
        /// fields is logged, and the filter built up to that point is returned.
        /// </summary>
        private BlacklistFilter BuildBlackListFilter(BlackListInfoMap blackListInfoMap)
        {
            BlacklistFilter blacklistFilter = null; 
            try
            {
                var fieldsToFilters = blackListInfoMap?.FieldName2Value;
                if (fieldsToFilters == null)
                {
                    return null;
                }

                blacklistFilter = new BlacklistFilter();
                foreach (var nameToValue in blackListInfoMap.FieldName2Value)
                {
                    BuildBlackList(nameToValue, blacklistFilter);
                }

                
            }
            catch (Exception ex)
            {
                Log.Error($"Error in build black list filter - {ex}");
            }
            return blacklistFilter;
        }

        /// <summary>
        /// Values containing '*' are turned into regex strings by BlackListItem.CreateRegexString
        /// and go under PropertyToWildCardNames; the rest go under PropertyToNames unchanged. For
        /// values abc and a*c, abc lands in the plain list and the converted a*c in the wildcard
        /// list. A list left empty is not added.
        /// </summary>
        private void BuildBlackList(FieldName2Values itemToFilterOn, BlacklistFilter blacklistFilter)
        {
            var fieldName = itemToFilterOn.EntityFieldName;
            var regexValues = new List<string>();
            var regularValues = new List<string>();

            // A field is skipped only when it already has entries in both maps.
            if (blacklistFilter.PropertyToNames.ContainsKey(fieldName) &&
                blacklistFilter.PropertyToWildCardNames.ContainsKey(fieldName))
            {
                return;
            }

            foreach (var filteredValue in itemToFilterOn.FilteredValues)
            {
                if (filteredValue.Contains("*"))
                {
                    regexValues.Add(BlackListItem.CreateRegexString(filteredValue));
                }
                else
                {
                    regularValues.Add(filteredValue);
                }

            }

            if (regexValues.Any())
            {
                blacklistFilter.PropertyToWildCardNames.Add(fieldName, regexValues);
            }

            if (regularValues.Any())
            {
                blacklistFilter.PropertyToNames.Add(fieldName, regularValues);
            }
        }

        /// <summary>
        /// Returns null after logging when value conversion or condition mapping throws. It also
        /// returns null when the threshold has no ColumnName.
        /// </summary>
        private static ThresholdParams BuildThresholdItem(ThresholdInfo thresholdInfo, Type columnType, IValueExtractor valueExtractor)
        {
            ThresholdParams thresholdParams;
            try
            {
                if (thresholdInfo.ColumnName == null)
                {
                    return null;
                }

                thresholdParams = new ThresholdParams();
                thresholdParams.ColumnName = thresholdInfo.ColumnName;
                thresholdParams.ClrType = columnType;
                // For example, Value 10 with an int column becomes the boxed int 10, so the
                // comparer works on the column's own type.
                thresholdParams.Value = ConvertType(thresholdInfo.Value, columnType);
                thresholdParams.Comparer = GetComparerPolicy(thresholdInfo.Condition);
                thresholdParams.ValueExtractor = valueExtractor;

            }
            catch (Exception exception)
            {
                thresholdParams = null;
                Log.Error($"Failed to read threshold of {thresholdInfo.ColumnName}, {exception}");
            }

            return thresholdParams;
        }
        /// <summary>
        /// Converts a string value to a specified target type.
        /// </summary>
        public static IComparable ConvertType(string value, Type targetType)
        {
            // Enum text goes through Enum.Parse, which is case-sensitive and also accepts numeric
            // strings. DateTime text is parsed with the current culture under AdjustToUniversal,
            // and unparseable text throws FormatException. Other types go through
            // Convert.ChangeType with the current culture. A result that does not implement
            // IComparable fails the cast and throws.
            if (value == null) return null;

            // Handle Enum types specially
            if (targetType.IsEnum)
            {
                return (IComparable)Enum.Parse(targetType, value);
            }

            // Handle DateTime types specially if needed
            if (targetType == typeof(DateTime))
            {
                if (DateTime.TryParse(value, null, DateTimeStyles.AdjustToUniversal, out var result))
                {
                    return (IComparable)result;
                }
                throw new FormatException("Invalid DateTime format: " + value);
            }

            // Use Convert.ChangeType for all other basic types
            return (IComparable)Convert.ChangeType(value, targetType);
        }

        /// <summary>
        /// Any condition without a case here throws, and BuildThresholdItem catches, logs and
        /// returns null for it.
        /// </summary>
        private static IComparePolicy GetComparerPolicy(ThresholdConditionEnum conditionType)
        {
            switch (conditionType)
            {
                case ThresholdConditionEnum.Higher:
                    return BiggerComparePolicy;
                case ThresholdConditionEnum.Lower:
                    return LowerComparePolicy;
                case ThresholdConditionEnum.Equals:
                    return EqualsComparePolicy;
                case ThresholdConditionEnum.NotEquals:
                    return NotEqualsComparePolicy;
                case ThresholdConditionEnum.Contains:
                    return ContainsComparePolicy;
                default:
                    throw new ArgumentOutOfRangeException($"BuildThresholdItem - {conditionType} is not supported");
            }
        }

    }
}
