/*
 * Translates trigger filters between two shapes: a list of TriggerFilterNode items that hold a
 * column, an operator and a text value, and a FilterNodeDescriptor tree whose nodes carry built
 * expression strings. In the forward direction, CreateTriggerXml collects the schema fields and
 * CreateFilterDescriptor hangs every criterion under a collection root. BuildTriggerFilterNodes
 * then recurses, parsing and checking each leaf value through ProcessValueWithEditor or
 * ProcessValueWithoutEditor and the Convert helpers. CreateTriggerFilterDescriptor runs the
 * reverse path through BuildTriggerNodes, scaling some unit values back. A failed check throws an
 * exception instead of returning a partial result.
 */
using ZalriVio.PowerShell.Common.Contract.Triggers;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.CommonExtensions;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.FilterEditorInfos;
using CalnoRix.ZalriVio.Client.IcidentsTriggers.IncidentsActions;
using CalnoRix.ZalriVio.Client.IcidentsTriggers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using static CalnoRix.ZalriVio.Schema.ConsoleSchemaFactory;
using CalnoRix.ZalriVio.Performance;
using static ZalriVio.Core.Client.Utils.AgentComparation;

namespace ZalriVio.Core.Client.Utils
{
    /// <summary>
    /// Utils for converting old comparators into new format that accepted by Trigger 2.0
    /// </summary>
    static internal class CommandLineConverter
    {
        /// <summary>
        /// These bounds are used by ConvertToDecimal only for counters whose number format is the
        /// percent pattern, so a percentage may range from 0 to 200.
        /// </summary>
        private const int MIN_RANGE = 0;
        private const int MAX_RANGE = 200;

        /// <summary>
        /// Convert command line instructions into new Instructions triggers format. Used by ui layer
        /// </summary>
        public static string CreateTriggerXml(string triggerId, List<TriggerFilterNode> filterNodes)
        {
            // A null or empty list yields an empty string, not an empty root element, so empty
            // text means no filter.
            if (filterNodes == null || !filterNodes.Any())
            {
                return string.Empty;
            }

            // Prepare auxiliary data for convert triggers
            var fields = ZalriVioSchemaFactory.Schema.GetFields(triggerId)
                .Where(p => (p.IsInRole(SchemaRole.GridView) && !p.DBIgnore && !p.InternalProperty) || p.ShouldBeTriggered)
                .ToDictionary(p => p.Name, p => p);
            // The field map just built keeps grid-view columns that are neither database-ignored
            // nor internal, plus any field flagged ShouldBeTriggered, keyed by Name. ToDictionary
            // throws if two kept fields share a name, and later column lookups in it are
            // case-sensitive.
            var filterNode = CreateFilterDescriptor(filterNodes, fields);
            return filterNode.ToXml();
        }

        /// <summary>
        /// Convert old trigger format into paNext. Used by agent layer.
        /// </summary>
        public static FilterNodeDescriptor CreateFilterDescriptor(List<TriggerFilterNode> criteria, IReadOnlyDictionary<string, ZalriVioFieldDescriptor> schemaFields)
        {
            // The root has no expression of its own, and the top-level criteria become its
            // children in list order.
            var rootNode = new FilterNodeDescriptor()
            {
                IsCollection = true // Root always collection node
            };

            foreach (var criterion in criteria)
            {
                // Add root level nodes
                BuildTriggerFilterNodes(criterion, rootNode.Childrens, schemaFields);
            }

            return rootNode;
        }

        /// <summary>
        /// Convert new trigger format into paNext Trigger format. Used by agents layer for split UI with new server components 
        /// </summary>
        public static List<TriggerFilterNode> CreateTriggerFilterDescriptor(string triggerId, FilterNodeDescriptor filterNodeDescriptor)
        {
            List<TriggerFilterNode> nodes = new List<TriggerFilterNode>();
            // A descriptor with children is treated as a wrapper like the root built by
            // CreateFilterDescriptor and is skipped, so a round trip returns the same top-level
            // list. Otherwise the descriptor itself is converted as the single node, and a null
            // descriptor ends with an empty list.
            if (filterNodeDescriptor?.Childrens != null && filterNodeDescriptor.Childrens.Any())
            {
                foreach (var node in filterNodeDescriptor.Childrens)
                {
                    BuildTriggerNodes(triggerId, node, nodes);
                }
            }
            else
            {
                BuildTriggerNodes(triggerId, filterNodeDescriptor, nodes);
            }
            return nodes;
        }

        /// <summary>
        /// Appends one descriptor for filterNode to criteria and recurses into its children. A node
        /// with at least one child is a collection: its operator stays None, its column empty and
        /// its value null, and any ExpressionDescriptor it has is ignored. A leaf must have an
        /// ExpressionDescriptor naming a column found in schemaFields. Its text value is converted
        /// into a typed object, which IncidentTriggerHelper.BuildExpression writes into the
        /// expression string.
        /// </summary>
        private static void BuildTriggerFilterNodes(TriggerFilterNode filterNode, Collection<FilterNodeDescriptor> criteria, IReadOnlyDictionary<string, ZalriVioFieldDescriptor> schemaFields)
        {
            if (filterNode == null)
            {
                return;
            }

            // Is the filter node a collection node
            var isNodeCollection = filterNode.ChildNodes?.Any() ?? false;
            // isRegex stays false unless the column is a string column, so a regex flag on any
            // other type is dropped without an error.
            var isRegex = false;
            var comparisonOperator = eComparationOperator.None;
            object valueObject = null;
            string columnFriendlyName = string.Empty;

            if (!isNodeCollection)
            {
                // The filter node is NOT a collection node.
                // This means that the filter criteria uses "ExpressionDescriptor" in order to indicate what is the 'column, value, and comparison operator.' 
                if (filterNode.ExpressionDescriptor == null)
                {
                    throw new ArgumentException($"'{nameof(filterNode.ExpressionDescriptor)}' is required for non-collection nodes");
                }

                // Get operator
                comparisonOperator = filterNode.ExpressionDescriptor.ComparisonOperator.ToPaNextOperator();

                // Get field
                if (!schemaFields.TryGetValue(filterNode.ExpressionDescriptor.Column, out ZalriVioFieldDescriptor field))
                {
                    throw new ArgumentException($"Cannot find requested field name '{filterNode.ExpressionDescriptor.Column}'. Verify the field name and try again.");
                }

                columnFriendlyName = field.Name;

                // Process data
                if (field.Settings["FilterEditorInfo"] is FilterEditorInfo editorInfo)
                {
                    // A FilterEditorInfo setting takes precedence over the column type. The
                    // field's table name is passed along so that the string check can reject regex
                    // on Services columns.
                    valueObject = ProcessValueWithEditor(editorInfo, filterNode.ExpressionDescriptor, field.TableName, 
                        comparisonOperator);
                    if(editorInfo.FilterEditorType == "string")
                        isRegex = filterNode.ExpressionDescriptor.IsRegex;
                }
                else
                {
                    valueObject = ProcessValueWithoutEditor(field, filterNode.ExpressionDescriptor, comparisonOperator);
                    if (field.ColumnType == typeof(string))
                        isRegex = filterNode.ExpressionDescriptor.IsRegex;
                }
            }

            // Get negation
            var negation = (eLogicalNegation)(filterNode.IsNegation ? 1 : 0);

            // Build filter expression string
            var expressionString = IncidentTriggerHelper.BuildExpression(isNodeCollection, negation, comparisonOperator, columnFriendlyName, valueObject);

            // The logical operator and the negation are stored as integers, and the expression
            // string alone carries the column, operator and value.
            var nodeCriterion = new FilterNodeDescriptor(
                (int)filterNode.LogicalOperator,
                (int)negation,
                isNodeCollection,
                expressionString,
                isRegex
            );

            // Add node
            criteria.Add(nodeCriterion);

            // Leaves stop here. Children of a collection are added to the new descriptor's
            // Childrens, not to criteria.
            if (!isNodeCollection) return;
            foreach (var childNode in filterNode.ChildNodes)
            {
                BuildTriggerFilterNodes(childNode, nodeCriterion.Childrens, schemaFields);
            }
        }

        /// <summary>
        /// Does the reverse of BuildTriggerFilterNodes: it recreates a TriggerFilterNode from a
        /// descriptor and recurses into its children. GetColumnName reads the column, comparison
        /// and value back out of the descriptor. For a leaf, the field must exist in the schema for
        /// triggerId, and values of the two scaled editor types are multiplied back to the units
        /// the forward conversion divided from.
        /// </summary>
        private static void BuildTriggerNodes(string triggerId, FilterNodeDescriptor filterNode, List<TriggerFilterNode> nodes)
        {
            if (filterNode == null)
            {
                return;
            }

            var isCollection = filterNode.Childrens?.Any() ?? false;
            var column = filterNode.GetColumnName(out var comparison, out var value);
            if (!isCollection)
            {
                var field = ZalriVioSchemaFactory.Schema.GetField(triggerId, column);
                if (field == null)
                {
                    throw new Exception("Property was not found");
                }

                if (field.Settings["FilterEditorInfo"] is FilterEditorInfo editorInfo)
                {
                    switch (editorInfo.FilterEditorType)
                    { 
                        case "NetMemoryType":
                            // Undoes the forward division by 1024 and by 8, so a stored 1 becomes
                            // 8192.
                            value = (Convert.ToInt64(value) * 1024L * 8L).ToString();  
                            break;
                        case "KbpsBytesType":
                            // Undoes the forward division by 1024, so a stored 5 becomes 5120.
                            value = (Convert.ToInt64(value) * 1024L).ToString();  
                            break;
                        default:
                            break;
                    }
                }
            }

            // Collections get no ExpressionDescriptor, while every node, leaf or not, gets an
            // empty ChildNodes list. IsNegation is true only when Negation equals the ToReverse
            // value.
            var node = new TriggerFilterNode
            {
                ExpressionDescriptor = !isCollection ? new FilterNodeExpressionDescriptor
                {
                    Column = column,
                    Value = value,
                    ComparisonOperator = comparison.ToTriggersOperator(),
                    IsRegex = filterNode.IsRegex,
                } : null,
                IsNegation = filterNode.Negation == (int)IncidentsActions.eLogicalNegation.ToReverse,
                LogicalOperator = (LogicalOperator)filterNode.Connective,
                ChildNodes = new List<TriggerFilterNode>()
            };

            nodes.Add(node);

            if (!isCollection) return;
            foreach (var childNode in filterNode.Childrens)
            {
                BuildTriggerNodes(triggerId, childNode, node.ChildNodes);
            }
        }

        /// <summary>
        /// Converts a leaf's text value according to the editor type in the field settings. It
        /// returns the typed value for the expression, or null for an unknown editor type. The
        /// triggerId parameter receives the field's table name and is used only by the string
        /// check.
        /// </summary>
        private static object ProcessValueWithEditor(FilterEditorInfo editorInfo, FilterNodeExpressionDescriptor descriptor, string triggerId, eComparationOperator comparisonOperator)
        {
            switch (editorInfo.FilterEditorType)
            {
                case "DateTime":
                    return ConvertToDateTime(descriptor.Value);
                case "Int":
                    return ConvertToDecimal(descriptor.Value);
                case "Memory":
                    return ConvertToLongMemory(descriptor.Value);
                case "NetMemoryType":
                    // Long arithmetic divides by 1024 and then by 8 and drops remainders: 8192
                    // gives 1, and 9000 gives 8 and then 1.
                    return ConvertToLongMemory(descriptor.Value) / 1024L / 8L;
                case "string":
                    CheckStringColumn(comparisonOperator, descriptor.IsRegex, triggerId);
                    return descriptor.Value;
                case "TimeSpan":
                    return ConvertToTimeSpan(descriptor.Value);
                case "enum":
                    var enumEditorInfo = (FilterEditorEnumInfo)editorInfo;
                    // Enum editors can forbid ordering comparisons, and in that case only Equal
                    // passes.
                    if (enumEditorInfo.AllowEqualsOnlyComparison && comparisonOperator != eComparationOperator.Equal)
                    {
                        throw new ArgumentException($"Only {eComparationOperator.Equal.ToMathOperator()} comparison operator is allowed for '{descriptor.Column}' column");
                    }

                    // Excluded values are compared by their ToString text with nulls skipped, and
                    // ConvertToEnum removes the matching names ignoring case.
                    var excludeValues = enumEditorInfo.ExcludeValues?.Where(p => p != null)?.Select(p => p.ToString())?.ToList();
                    return ConvertToEnum(enumEditorInfo.EnumType, descriptor.Value, excludeValues);
                case "keyValue":
                    if (comparisonOperator != eComparationOperator.Equal)
                    {
                        throw new ArgumentException($"Only {eComparationOperator.Equal.ToMathOperator()} comparison operator is allowed for '{descriptor.Column}' column");
                    }

                    var kf = (FilterEditorKeyValueInfo)editorInfo;
                    // Each allowed value's text is compared ignoring case, but the stored value
                    // object itself is returned, so the expression receives that value rather than
                    // the user's spelling.
                    var v = kf.KeyValueCollection.Values.FirstOrDefault(p => string.Equals(p.ToString(), descriptor.Value, StringComparison.OrdinalIgnoreCase));
                    if (v == null)
                    {
                        throw new ArgumentException($"{descriptor.Value} in not allowed.\nAvailable values: {string.Join(", ", kf.KeyValueCollection.Values)}");
                    }
                    return v;
                case "NumericType":
                    var numEditorInfo = (FilterEditorNumericInfo)editorInfo;
                    // The value is rounded to the editor's DecimalPlaces, and zero or fewer places
                    // leave it unrounded.
                    return ConvertToDecimal(descriptor.Value, numEditorInfo.DecimalPlaces);
                case "MbpsBytesType":
                    // MbpsBytesType passes through unscaled. KbpsBytesType below is divided by
                    // 1024 here and multiplied back in BuildTriggerNodes.
                    return ConvertToLongMemory(descriptor.Value);
                case "KbpsBytesType":
                    return ConvertToLongMemory(descriptor.Value) / 1024L;
                default:
                    // An unknown editor type gives null, which reaches BuildExpression as the
                    // value.
                    return null;
            }
        }

        /// <summary>
        /// Used when no editor is set: it picks a conversion from the column's CLR type, tested in
        /// this order: string, enum, MemorySize, PerfData-derived, DateTime, TimeSpan, other
        /// numeric types, bool. The first match returns, and a type that matches none gives null.
        /// </summary>
        private static object ProcessValueWithoutEditor(ZalriVioFieldDescriptor field, FilterNodeExpressionDescriptor descriptor, eComparationOperator comparisonOperator)
        {
            if (field.ColumnType == typeof(string))
            {
                CheckStringColumn(comparisonOperator, descriptor.IsRegex, field.TableName);
                return descriptor.Value;
            }

            if (field.ColumnType.IsEnum)
            {
                return ConvertToEnum(field.ColumnType, descriptor.Value);
            }

            if (field.ColumnType == typeof(MemorySize))
            {
                return ConvertToLongMemory(descriptor.Value);
            }

            if (typeof(PerfData).IsAssignableFrom(field.ColumnType))
            {
                // For performance counters, the default counter for this table and field decides
                // the format. No counter or no number format gives a plain decimal, "Bytes" gives
                // a non-negative long, and any other format gives a decimal checked against that
                // format's range.
                DefaultCounters.TryGetValue(field.TableName, out CounterDescriptorCollection counters);
                CounterDescriptor counter = null;
                counters?.TryGetValue(field.Name, out counter);
                if (counter == null || string.IsNullOrEmpty(counter.PaintStyle.NumberFormat))
                {
                    return ConvertToDecimal(descriptor.Value);
                }

                if (counter.PaintStyle.NumberFormat == "Bytes")
                {
                    return ConvertToLongMemory(descriptor.Value);
                }

                return ConvertToDecimal(descriptor.Value, numberFormat: counter?.PaintStyle.NumberFormat);
            }

            if (field.ColumnType == typeof(DateTime))
            {
                return ConvertToDateTime(descriptor.Value);
            }

            if (field.ColumnType == typeof(TimeSpan))
            {
                return ConvertToTimeSpan(descriptor.Value);
            }

            if (field.ColumnType.IsNumericType())
            {
                return ConvertToDecimal(descriptor.Value);
            }

            if (field.ColumnType == typeof(bool))
            {
                // A Boolean column accepts only Equal; any other operator is rejected before the
                // value is parsed.
                if (comparisonOperator != eComparationOperator.Equal)
                {
                    throw new ArgumentException($"'{descriptor.Column}' have Boolean type so only {eComparationOperator.Equal.ToMathOperator()} comparison operator can be used");
                }
                return ConvertToBoolean(descriptor.Value);
            }


            return null;
        }

        #region Convert Utils
        private static object ConvertToDateTime(string strValue)
        {
            // DateTime.TryParse uses the current culture, so the accepted date formats follow the
            // running thread's culture.
            if (DateTime.TryParse(strValue, out DateTime dtValue))
            {
                return dtValue;
            }

            throw new ArgumentException($"'{strValue}' value have invalid DateTime format");
        }

        private static object ConvertToBoolean(string strValue)
        {
            if (bool.TryParse(strValue, out var result))
            {
                return result;
            }
            throw new ArgumentException($"'{strValue}' value cannot be parsed to Boolean type");
        }

        /// <summary>
        /// ZalriVio trigger not accept not equal operation for string columns..
        /// </summary>
        private static void CheckStringColumn(eComparationOperator comparison, bool isRegex, string tableName)
        {
            // Equal is the only operator accepted for string columns, whether or not regex is set.
            if (comparison != eComparationOperator.Equal)
            {
                throw new ArgumentException($"Only {eComparationOperator.Equal.ToMathOperator()} comparison operator can be used for column with String type");
            }
            if (isRegex && tableName == "Services")
            {
                throw new ArgumentException($"Regex cannot be applied to columns from the 'Services' table");
            }
        }

        /// <summary>
        /// Convert string into enum values : available values will be written into the exception message
        /// </summary>
        private static string ConvertToEnum(Type type, string strValue, List<string> excludeValues = null)
        {
            // Returns the enum member's declared name, not its numeric value. An input differing
            // only in case is normalised to the declared spelling, and a number string matches no
            // name. The error message lists the names left after exclusions.
            if (!type.IsEnum)
            {
                throw new ArgumentException("Type should be Enum");
            }
            var allowedValues = Enum.GetNames(type);
            var filteredValues = excludeValues != null && excludeValues.Any() ? allowedValues.Where(p => excludeValues.All(k => !string.Equals(k, p, StringComparison.OrdinalIgnoreCase))) : allowedValues;
            var matchValue = filteredValues.FirstOrDefault(p => string.Equals(p, strValue, StringComparison.OrdinalIgnoreCase));

            if (string.IsNullOrWhiteSpace(matchValue))
            {
                throw new ArgumentException($"'{strValue}' is not allowed.\nAvailable values: {string.Join(", ", filteredValues)}");
            }
            return matchValue;
        }

        /// <summary>
        /// Parses a number; values in percent format are limited to the percent range
        /// </summary>
        private static Decimal ConvertToDecimal(string strValue, int decimalPlaces = 0, string numberFormat = null)
        {
            // Decimal.TryParse uses the current culture's number format.
            if (!Decimal.TryParse(strValue, out var decValue))
            {
                throw new ArgumentException($"'{strValue}' cannot be converted to number.");
            }

            var startRange = -Int32.MaxValue;
            var endRange = Int32.MaxValue;
            if(String.Equals(numberFormat, "#0\\%", StringComparison.OrdinalIgnoreCase) )
            {
                startRange = MIN_RANGE;
                endRange = MAX_RANGE;    
            }
            // Rounding happens before the range check and uses Math.Round's default
            // midpoint-to-even rule: 12.345 with two places gives 12.34. With the percent format
            // and zero places, 200.4 skips rounding, stays 200.4 and is rejected.
            var outValue = decimalPlaces > 0 ? Math.Round(decValue, decimalPlaces) : decValue;
            if (outValue < startRange || outValue > endRange)
            {
                throw new ArgumentException($"'{outValue}' out of allowed range [{startRange}, {endRange}]");
            }
            return outValue;
        }

        /// <summary>
        /// TimeSpan also can be passed as integer values. It's converting from seconds
        /// </summary>
        private static TimeSpan ConvertToTimeSpan(string strValue)
        {
            // Text the TimeSpan parser accepts is used as it is. Only text it rejects but Decimal
            // accepts is read as a number of seconds, which must lie between 0 and Int32.MaxValue.
            if (TimeSpan.TryParse(strValue, out var tsValue))
            {
                return tsValue;
            }

            if (!Decimal.TryParse(strValue, out var decValue))
            {
                throw new ArgumentException($"'{strValue}' cannot be parsed to TimeSpan type");
            }

            var startRange = 0;
            var endRange = Int32.MaxValue;
            if (decValue < startRange || decValue > endRange)
            {
                throw new ArgumentException($"'{decValue}' out of allowed range [{startRange}, {endRange}]");
            }
            return TimeSpan.FromSeconds((double)decValue);
        }

        /// <summary>
        /// The result always should be positive number
        /// </summary>
        private static long ConvertToLongMemory(string strValue)
        {
            // The text must parse as a whole long: decimals, unit suffixes and values beyond the
            // long range are rejected, while zero is allowed.
            if (!long.TryParse(strValue, out var lngValue))
            {
                throw new ArgumentException($"'{strValue}' cannot be converted to number.");
            }

            if (lngValue < 0)
            {
                throw new ArgumentException($"Memory cannot be negative: '{strValue}'");
            }

            return lngValue;
        }
        #endregion
    }
}
