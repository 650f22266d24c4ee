/*
 * Converts trigger filters between two forms: a tree of TriggerFilterNode objects and the
 * FilterNodeDescriptor tree whose XML is stored with a table's triggers. BuildFilterXml and
 * BuildDescriptorTree walk the nodes recursively through AddDescriptorNode, which looks each
 * leaf's column up in the schema and turns its text value into a typed value using the field's
 * FilterEditorInfo or, when it has none, the column's CLR type. BuildFilterNodes walks the other
 * way through AddTriggerNode, scaling back two editor types. The Parse and Validate helpers throw
 * ArgumentException with a readable message on bad input, so a single bad leaf aborts the whole
 * conversion.
 */
using ZalriVio.PowerShell.Common.Contract.Triggers;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.IcidentsTriggers;
using CalnoRix.ZalriVio.Client.IcidentsTriggers.IncidentsActions;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.CommonExtensions;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.FilterEditorInfos;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FolderTreeSync
{
    internal static class TriggerFilterConverter2
    {
        /// <summary>
        /// Lower and upper bounds that ParseNumber applies only when the number format is "#0\%";
        /// for example, 250 is rejected and 200 is accepted.
        /// </summary>
        private const int MinPercentValue = 0;

        private const int MaxPercentValue = 200;

        public static string BuildFilterXml(string tableName, List<TriggerFilterNode> nodes)
        {
            // A null or empty list yields an empty string rather than an XML document with an
            // empty root.
            if (nodes?.Any() != true)
            {
                return string.Empty;
            }
            // Because && binds tighter than ||, a field with ShouldBeTriggered is included even if
            // it is ignored, internal or not in the Triggers role. ToDictionary throws if two
            // included fields share a name.
            Dictionary<string, ZalriVioFieldDescriptor> fields = ZalriVioSchemaFactory.Schema.GetFields(tableName).Where((ZalriVioFieldDescriptor field) => field.IsInRole(SchemaRole.Triggers) && !field.DBIgnore && !field.InternalProperty || field.ShouldBeTriggered).ToDictionary((ZalriVioFieldDescriptor field) => field.Name);
            // The resulting dictionary is the only set of columns that leaf nodes may name; any
            // other column makes AddDescriptorNode throw.
            return BuildDescriptorTree(nodes, fields).ToXml();
        }

        /// <summary>
        /// Every top-level node becomes a child of a synthetic collection root. BuildFilterNodes
        /// unwraps that root again, so the two directions agree on the top level.
        /// </summary>
        public static FilterNodeDescriptor BuildDescriptorTree(List<TriggerFilterNode> nodes, IReadOnlyDictionary<string, ZalriVioFieldDescriptor> fields)
        {
            FilterNodeDescriptor filterNodeDescriptor = new FilterNodeDescriptor
            {
                IsCollection = true
            };
            foreach (TriggerFilterNode item in nodes)
            {
                AddDescriptorNode(item, filterNodeDescriptor.Childrens, fields);
            }
            return filterNodeDescriptor;
        }

        /// <summary>
        /// A null descriptor gives an empty list, because AddTriggerNode ignores null. A descriptor
        /// with children is taken as the root wrapper and only its children are returned; a
        /// childless descriptor is returned as a single leaf.
        /// </summary>
        public static List<TriggerFilterNode> BuildFilterNodes(string tableName, FilterNodeDescriptor descriptor)
        {
            List<TriggerFilterNode> list = new List<TriggerFilterNode>();
            if (descriptor?.Childrens?.Any() == true)
            {
                foreach (FilterNodeDescriptor child in descriptor.Childrens)
                {
                    AddTriggerNode(tableName, child, list);
                }
            }
            else
            {
                AddTriggerNode(tableName, descriptor, list);
            }
            return list;
        }

        /// <summary>
        /// Appends one descriptor for the node to the collection and recurses into its children, so
        /// the output tree has the same shape as the input. Null nodes are skipped silently.
        /// </summary>
        private static void AddDescriptorNode(TriggerFilterNode node, ICollection<FilterNodeDescriptor> descriptors, IReadOnlyDictionary<string, ZalriVioFieldDescriptor> fields)
        {
            if (node == null)
            {
                return;
            }
            // A node counts as a group only when it has at least one child. A node with an empty
            // ChildNodes list is treated as a leaf and must have an ExpressionDescriptor.
            bool isCollection = node.ChildNodes?.Any() ?? false;
            bool isRegex = false;
            eComparationOperator comparisonOperator = eComparationOperator.None;
            object value = null;
            string fieldName = string.Empty;
            // Group nodes keep the None operator, an empty field name and a null value; only
            // leaves are resolved against the schema.
            if (!isCollection)
            {
                if (node.ExpressionDescriptor == null)
                {
                    throw new ArgumentException("'ExpressionDescriptor' is required for non-collection nodes");
                }
                comparisonOperator = TriggerMapper.ToComparationOperator(node.ExpressionDescriptor.ComparisonOperator);
                // The lookup uses the dictionary's default comparer, so the column name must match
                // the field name exactly, including case.
                if (!fields.TryGetValue(node.ExpressionDescriptor.Column, out ZalriVioFieldDescriptor field))
                {
                    throw new ArgumentException("Cannot find requested field name '" + node.ExpressionDescriptor.Column + "'. Verify the field name and try again.");
                }
                fieldName = field.Name;
                // The editor settings take priority over the column type. A field with
                // FilterEditorInfo is parsed by editor type even if its CLR type would choose
                // another parser.
                if (field.Settings["FilterEditorInfo"] is FilterEditorInfo filterEditorInfo)
                {
                    value = ConvertEditorValue(filterEditorInfo, node.ExpressionDescriptor, field.TableName, comparisonOperator);
                    // IsRegex is carried over only for string-typed editors or columns; for any
                    // other type a regex flag in the input is dropped.
                    if (filterEditorInfo.FilterEditorType == "string")
                    {
                        isRegex = node.ExpressionDescriptor.IsRegex;
                    }
                }
                else
                {
                    value = ConvertColumnValue(field, node.ExpressionDescriptor, comparisonOperator);
                    if (field.ColumnType == typeof(string))
                    {
                        isRegex = node.ExpressionDescriptor.IsRegex;
                    }
                }
            }
            // Maps the boolean to 1 or 0. AddTriggerNode reads it back by comparing Negation with
            // 1.
            eLogicalNegation logicalNegation = (eLogicalNegation)(node.IsNegation ? 1 : 0);
            string expression = IncidentTriggerHelper.BuildExpression(isCollection, logicalNegation, comparisonOperator, fieldName, value);
            FilterNodeDescriptor item = new FilterNodeDescriptor((int)node.LogicalOperator, (int)logicalNegation, isCollection, expression, isRegex);
            descriptors.Add(item);
            if (!isCollection)
            {
                return;
            }
            // Children are added only after the parent is in the collection, and they go into that
            // parent's Childrens, which keeps the original order of the input.
            foreach (TriggerFilterNode current in node.ChildNodes)
            {
                AddDescriptorNode(current, item.Childrens, fields);
            }
        }

        /// <summary>
        /// Builds one TriggerFilterNode from a descriptor and recurses into its children. Unlike
        /// the forward direction, the field is looked up in the full schema, not in the
        /// trigger-filtered dictionary.
        /// </summary>
        private static void AddTriggerNode(string tableName, FilterNodeDescriptor descriptor, ICollection<TriggerFilterNode> nodes)
        {
            if (descriptor == null)
            {
                return;
            }
            bool isCollection = descriptor.Childrens?.Any() == true;
            // The column, operator and value are read for groups too, but they are used only when
            // the node is a leaf.
            string columnName = descriptor.GetColumnName(out var comparisonOperator, out var value);
            if (!isCollection)
            {
                ZalriVioFieldDescriptor field = ZalriVioSchemaFactory.Schema.GetField(tableName, columnName);
                if (field == null)
                {
                    throw new Exception("Property was not found");
                }
                if (field.Settings["FilterEditorInfo"] is FilterEditorInfo filterEditorInfo)
                {
                    // Undoes the scaling done by ConvertEditorValue for two editor types. A stored
                    // NetMemoryType value of 2 comes back as 2*1024*8 = 16384, and a stored
                    // KbpsBytesType value of 3 comes back as 3072. Convert.ToInt64 throws if the
                    // stored value is not numeric.
                    switch (filterEditorInfo.FilterEditorType)
                    {
                        case "NetMemoryType":
                            value = (Convert.ToInt64(value) * 1024 * 8).ToString();
                            break;
                        case "KbpsBytesType":
                            value = (Convert.ToInt64(value) * 1024).ToString();
                            break;
                    }
                }
            }
            // Leaves always get a non-null, empty ChildNodes list, so callers can iterate it
            // without a null check.
            TriggerFilterNode item = new TriggerFilterNode
            {
                ExpressionDescriptor = (isCollection ? null : new FilterNodeExpressionDescriptor
                {
                    Column = columnName,
                    Value = value,
                    ComparisonOperator = TriggerMapper.ToComparisonOperator(comparisonOperator),
                    IsRegex = descriptor.IsRegex
                }),
                IsNegation = (descriptor.Negation == 1),
                LogicalOperator = (LogicalOperator)descriptor.Connective,
                ChildNodes = new List<TriggerFilterNode>()
            };
            nodes.Add(item);
            if (!isCollection)
            {
                return;
            }
            foreach (FilterNodeDescriptor current in descriptor.Childrens)
            {
                AddTriggerNode(tableName, current, item.ChildNodes);
            }
        }

        /// <summary>
        /// Chooses a parser by the editor type string. An editor type not listed here yields a null
        /// value, and no exception is thrown.
        /// </summary>
        private static object ConvertEditorValue(FilterEditorInfo editorInfo, FilterNodeExpressionDescriptor expression, string tableName, eComparationOperator comparisonOperator)
        {
            switch (editorInfo.FilterEditorType)
            {
                case "DateTime":
                    return ParseDateTime(expression.Value);
                case "Int":
                    return ParseNumber(expression.Value);
                case "Memory":
                    return ParseMemory(expression.Value);
                case "NetMemoryType":
                    // Integer division truncates. For example, 10000 gives 10000/1024 = 9 and then
                    // 9/8 = 1, which AddTriggerNode later turns back into 8192, not 10000.
                    return ParseMemory(expression.Value) / 1024 / 8;
                case "string":
                    ValidateStringComparison(comparisonOperator, expression.IsRegex, tableName);
                    return expression.Value;
                case "TimeSpan":
                    return ParseTimeSpan(expression.Value);
                case "enum":
                    {
                        // The cast assumes that an "enum" editor type is always backed by
                        // FilterEditorEnumInfo; the same holds for the keyValue and NumericType
                        // casts below.
                        FilterEditorEnumInfo filterEditorEnumInfo = (FilterEditorEnumInfo)editorInfo;
                        if (filterEditorEnumInfo.AllowEqualsOnlyComparison && comparisonOperator != eComparationOperator.Equal)
                        {
                            throw new ArgumentException("Only " + IncidentTriggerHelper.ToMathOperator(eComparationOperator.Equal) + " comparison operator is allowed for '" + expression.Column + "' column");
                        }
                        // Null entries are dropped, and the rest are compared by their string form
                        // against the enum names.
                        List<string> excludeValues = filterEditorEnumInfo.ExcludeValues?.Where((object excluded) => excluded != null).Select((object excluded) => excluded.ToString()).ToList();
                        return ParseEnumValue(filterEditorEnumInfo.EnumType, expression.Value, excludeValues);
                    }
                case "keyValue":
                    {
                        if (comparisonOperator != eComparationOperator.Equal)
                        {
                            throw new ArgumentException("Only " + IncidentTriggerHelper.ToMathOperator(eComparationOperator.Equal) + " comparison operator is allowed for '" + expression.Column + "' column");
                        }
                        FilterEditorKeyValueInfo filterEditorKeyValueInfo = (FilterEditorKeyValueInfo)editorInfo;
                        // Matching is case-insensitive on each value's ToString(). The stored
                        // value object itself is returned, not the caller's text.
                        object obj = filterEditorKeyValueInfo.KeyValueCollection.Values.FirstOrDefault((object candidate) => string.Equals(candidate.ToString(), expression.Value, StringComparison.OrdinalIgnoreCase));
                        if (obj == null)
                        {
                            throw new ArgumentException(expression.Value + " in not allowed.\nAvailable values: " + string.Join(", ", filterEditorKeyValueInfo.KeyValueCollection.Values));
                        }
                        return obj;
                    }
                case "NumericType":
                    return ParseNumber(expression.Value, ((FilterEditorNumericInfo)editorInfo).DecimalPlaces);
                case "MbpsBytesType":
                    return ParseMemory(expression.Value);
                case "KbpsBytesType":
                    // Integer division, so 2047 becomes 1 and any value below 1024 becomes 0.
                    return ParseMemory(expression.Value) / 1024;
            }
            return null;
        }

        /// <summary>
        /// Fallback used when the field has no FilterEditorInfo. The checks run in order, and the
        /// first matching type wins. Enums are tested before the generic numeric check, so they are
        /// parsed by name. A column type that matches no branch yields null.
        /// </summary>
        private static object ConvertColumnValue(ZalriVioFieldDescriptor field, FilterNodeExpressionDescriptor expression, eComparationOperator comparisonOperator)
        {
            if (field.ColumnType == typeof(string))
            {
                ValidateStringComparison(comparisonOperator, expression.IsRegex, field.TableName);
                return expression.Value;
            }
            if (field.ColumnType.IsEnum)
            {
                return ParseEnumValue(field.ColumnType, expression.Value);
            }
            if (field.ColumnType == typeof(MemorySize))
            {
                return ParseMemory(expression.Value);
            }
            // For performance-counter columns, the parser depends on the counter's number format
            // for this table and field. If there is no counter or no format, a plain number is
            // parsed. The "Bytes" format uses the non-negative long parser. Any other format is
            // passed to ParseNumber, so "#0\%" gets the 0 to 200 range.
            if (typeof(PerfData).IsAssignableFrom(field.ColumnType))
            {
                ConsoleSchemaFactory.DefaultCounters.TryGetValue(field.TableName, out var counters);
                CounterDescriptor counter = null;
                counters?.TryGetValue(field.Name, out counter);
                if (counter == null || string.IsNullOrEmpty(counter.PaintStyle.NumberFormat))
                {
                    return ParseNumber(expression.Value);
                }
                if (counter.PaintStyle.NumberFormat == "Bytes")
                {
                    return ParseMemory(expression.Value);
                }
                return ParseNumber(expression.Value, 0, counter.PaintStyle.NumberFormat);
            }
            if (field.ColumnType == typeof(DateTime))
            {
                return ParseDateTime(expression.Value);
            }
            if (field.ColumnType == typeof(TimeSpan))
            {
                return ParseTimeSpan(expression.Value);
            }
            if (field.ColumnType.IsNumericType())
            {
                return ParseNumber(expression.Value);
            }
            if (field.ColumnType == typeof(bool))
            {
                if (comparisonOperator != eComparationOperator.Equal)
                {
                    throw new ArgumentException("'" + expression.Column + "' have Boolean type so only " + IncidentTriggerHelper.ToMathOperator(eComparationOperator.Equal) + " comparison operator can be used");
                }
                return ParseBoolean(expression.Value);
            }
            return null;
        }

        /// <summary>
        /// Uses the current culture's DateTime parsing, with no fixed format.
        /// </summary>
        private static object ParseDateTime(string value)
        {
            if (DateTime.TryParse(value, out var result))
            {
                return result;
            }
            throw new ArgumentException("'" + value + "' value have invalid DateTime format");
        }

        private static object ParseBoolean(string value)
        {
            if (bool.TryParse(value, out var result))
            {
                return result;
            }
            throw new ArgumentException("'" + value + "' value cannot be parsed to Boolean type");
        }

        /// <summary>
        /// Shared by the string editor type and string columns: only Equal is allowed, and a regex
        /// value is refused when the field's table is "Services".
        /// </summary>
        private static void ValidateStringComparison(eComparationOperator comparisonOperator, bool isRegex, string tableName)
        {
            if (comparisonOperator != eComparationOperator.Equal)
            {
                throw new ArgumentException("Only " + IncidentTriggerHelper.ToMathOperator(eComparationOperator.Equal) + " comparison operator can be used for column with String type");
            }
            if (isRegex && tableName == "Services")
            {
                throw new ArgumentException("Regex cannot be applied to columns from the 'Services' table");
            }
        }

        /// <summary>
        /// Returns the enum's own spelling of the matched name, so "running" given for a member
        /// named Running is stored as "Running". Excluded names are removed before matching, and
        /// they are also left out of the error's list of allowed values.
        /// </summary>
        private static string ParseEnumValue(Type enumType, string value, List<string> excludeValues = null)
        {
            if (!enumType.IsEnum)
            {
                throw new ArgumentException("Type should be Enum");
            }
            string[] names = Enum.GetNames(enumType);
            IEnumerable<string> availableValues = (excludeValues?.Any() != true) ? names : names.Where((string name) => excludeValues.All((string excluded) => !string.Equals(name, excluded, StringComparison.OrdinalIgnoreCase)));
            string text = availableValues.FirstOrDefault((string name) => string.Equals(name, value, StringComparison.OrdinalIgnoreCase));
            // FirstOrDefault returns null when nothing matches, which is what this check catches.
            if (string.IsNullOrWhiteSpace(text))
            {
                throw new ArgumentException($"'{value}' is not allowed.\nAvailable values: {string.Join(", ", availableValues)}");
            }
            return text;
        }

        /// <summary>
        /// Rounds first and range-checks the rounded value. Math.Round on decimal rounds to even,
        /// so 2.345 with 2 decimal places becomes 2.34. Without a percent format, the range is plus
        /// or minus int.MaxValue.
        /// </summary>
        private static decimal ParseNumber(string value, int decimalPlaces = 0, string numberFormat = null)
        {
            if (!decimal.TryParse(value, out var result))
            {
                throw new ArgumentException("'" + value + "' cannot be converted to number.");
            }
            int num = -int.MaxValue;
            int num2 = int.MaxValue;
            if (string.Equals(numberFormat, "#0\\%", StringComparison.OrdinalIgnoreCase))
            {
                num = MinPercentValue;
                num2 = MaxPercentValue;
            }
            decimal num3 = (decimalPlaces > 0) ? Math.Round(result, decimalPlaces) : result;
            if (num3 < num || num3 > num2)
            {
                throw new ArgumentException($"'{num3}' out of allowed range [{num}, {num2}]");
            }
            return num3;
        }

        /// <summary>
        /// TimeSpan.TryParse runs first, and it reads a plain integer such as "90" as that many
        /// days. The decimal fallback, taken as seconds, applies only to text that TimeSpan rejects
        /// but decimal accepts, and it is limited to 0 through int.MaxValue seconds.
        /// </summary>
        private static TimeSpan ParseTimeSpan(string value)
        {
            if (TimeSpan.TryParse(value, out var result))
            {
                return result;
            }
            if (!decimal.TryParse(value, out var result2))
            {
                throw new ArgumentException("'" + value + "' cannot be parsed to TimeSpan type");
            }
            int num = 0;
            int num2 = int.MaxValue;
            if (result2 < (decimal)num || result2 > (decimal)num2)
            {
                throw new ArgumentException($"'{result2}' out of allowed range [{num}, {num2}]");
            }
            return TimeSpan.FromSeconds((double)result2);
        }

        /// <summary>
        /// Accepts only whole, non-negative numbers that fit in a long; fractional text such as
        /// "1.5" fails TryParse and is reported as not convertible.
        /// </summary>
        private static long ParseMemory(string value)
        {
            if (!long.TryParse(value, out var result))
            {
                throw new ArgumentException("'" + value + "' cannot be converted to number.");
            }
            if (result < 0)
            {
                throw new ArgumentException("Memory cannot be negative: '" + value + "'");
            }
            return result;
        }
    }
}
