/*
 * Converts between textual trigger filters and lists of TriggerFilterNode descriptors. Parsing
 * goes through FilterParser into a node tree, which BuildingFilterNodeDescriptorVisitor walks to
 * collect the descriptors. The reverse direction walks the descriptors recursively and writes
 * operators, NOT, parenthesized child groups and "column operator value" comparisons, separated by
 * single spaces. Numeric values take any comparison operator, while strings and regexes take only
 * equality.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using ZalriVio.PowerShell.Common.TriggerFilterParser.Nodes;
using ZalriVio.PowerShell.Common.TriggerFilterParser.Nodes.ValueNodes;

namespace ZalriVio.PowerShell.Common.TriggerFilterParser
{
    public static class TriggerFilterConverter
    {
        /// <summary>
        /// The single separator written between every pair of tokens.
        /// </summary>
        private const char UnarySpace = ' ';

        public static IReadOnlyCollection<TriggerFilterNode> ToNodeDescriptors(this string filterString)
        {
            // Null, empty or whitespace-only input yields an empty array without calling the
            // parser.
            if (string.IsNullOrWhiteSpace(filterString))
            {
                return Enumerable.Empty<TriggerFilterNode>().ToArray();
            }

            var rootNode = FilterParser.ParseOrThrow(filterString);

            var visitor = new BuildingFilterNodeDescriptorVisitor();
            rootNode.Accept(visitor);

            return visitor.FilterNodes;
        }

        public static string ToFilterString(this List<TriggerFilterNode> filterNodeDescriptors)
        {
            var stringBuilder = new StringBuilder();

            // Each top-level node is told whether it is first, so it skips its logical operator,
            // and whether it is last, so it skips its trailing space. An empty list gives an empty
            // string, and a null list throws NullReferenceException on Count.
            for (var i = 0; i < filterNodeDescriptors.Count; i++)
            {
                BuildStringFilter(filterNodeDescriptors[i], stringBuilder, i == 0, i == filterNodeDescriptors.Count - 1);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Writes the operator unless first, "NOT" if negated, then either the child group in
        /// parentheses or the expression, then a space unless last. For example, [x -eq 5] followed
        /// by [Or, negated, y = abc] gives: x -eq 5 OR NOT y -eq "abc". The first node's
        /// LogicalOperator is never written, either at top level or inside a group.
        /// </summary>
        private static void BuildStringFilter(TriggerFilterNode node, StringBuilder stringBuilder, bool isFirst, bool isLast)
        {
            if (!isFirst)
            {
                stringBuilder.Append(ToFilterString(node.LogicalOperator));
                stringBuilder.Append(UnarySpace);
            }

            if (node.IsNegation)
            {
                stringBuilder.Append("NOT");
                stringBuilder.Append(UnarySpace);
            }

            // Null or empty ChildNodes fall through to the expression; a node with both children
            // and an expression is written from its children only.
            if (node.ChildNodes?.Any() == true)
            {
                {
                    stringBuilder.Append("(");

                    for (var i = 0; i < node.ChildNodes.Count; i++)
                    {
                        BuildStringFilter(node.ChildNodes[i], stringBuilder, i == 0, i == node.ChildNodes.Count - 1);
                    }

                    stringBuilder.Append(")");
                }
            }
            else if (node.ExpressionDescriptor != null)
            {
                BuildStringFilter(node.ExpressionDescriptor, stringBuilder);
            }
            else
            {
                throw new InvalidOperationException("Can not parse filter node. FilterNodeDescriptor should contain ChildNodes or ExpressionDescriptor");
            }

            if (!isLast)
            {
                stringBuilder.Append(UnarySpace);
            }
        }

        /// <summary>
        /// Writes the column, then picks the form from the value. A non-regex value that parses as
        /// a double takes any operator; anything else must use Equal, or the method throws
        /// InvalidOperationException.
        /// </summary>
        private static void BuildStringFilter(FilterNodeExpressionDescriptor nodeExpression, StringBuilder stringBuilder)
        {
            stringBuilder.Append(nodeExpression.Column);
            stringBuilder.Append(UnarySpace);

            // Values are held in invariant form, as the parser writes them, whatever the culture.
            if (!nodeExpression.IsRegex && double.TryParse(nodeExpression.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var doubleValue))
            {
                // The number is written back from the parsed double, so "1e3" comes out as 1000
                // and "5.0" as 5.
                stringBuilder.Append(ToFilterString(nodeExpression.ComparisonOperator));
                stringBuilder.Append(UnarySpace);
                stringBuilder.Append(doubleValue.ToString(CultureInfo.InvariantCulture));

                return;
            }

            if (nodeExpression.ComparisonOperator == ComparisonOperator.Equal)
            {
                BuildStringOperand(nodeExpression, stringBuilder);

                return;
            }

            throw new InvalidOperationException($"Comparison operator {nodeExpression.ComparisonOperator} can not be applied to string value");
        }

        /// <summary>
        /// Writes "-match" for regexes and otherwise the mapped operator, which is always "-eq"
        /// since only Equal reaches this method; null or empty values become the bare word null.
        /// </summary>
        private static void BuildStringOperand(FilterNodeExpressionDescriptor nodeExpression, StringBuilder stringBuilder)
        {
            if (nodeExpression.IsRegex)
            {
                stringBuilder.Append("-match");
            }
            else
            {
                stringBuilder.Append(ToFilterString(nodeExpression.ComparisonOperator));
            }

            stringBuilder.Append(UnarySpace);

            if (string.IsNullOrEmpty(nodeExpression.Value))
            {
                stringBuilder.Append("null");
            }
            else
            {
                stringBuilder.Append('"');

                // Embedded quotes are doubled, so the value say "hi" is written as "say ""hi""".
                var escapedValue = nodeExpression.Value.Replace("\"", "\"\"");
                stringBuilder.Append(escapedValue);

                stringBuilder.Append('"');
            }
        }

        /// <summary>
        /// Maps And and Or to their keywords; any other value throws NotSupportedException.
        /// </summary>
        private static string ToFilterString(this LogicalOperator logicalOperator)
        {
            switch (logicalOperator)
            {
                case LogicalOperator.And:
                    return "AND";
                case LogicalOperator.Or:
                    return "OR";
                default:
                    throw new NotSupportedException($"Logical operator {logicalOperator} is not supported");
            }
        }

        /// <summary>
        /// Maps the five comparison operators to PowerShell-style switches such as -ge; any other
        /// value throws NotSupportedException.
        /// </summary>
        private static string ToFilterString(this ComparisonOperator comparisonOperator)
        {
            switch (comparisonOperator)
            {
                case ComparisonOperator.Equal:
                    return "-eq";
                case ComparisonOperator.GreaterThan:
                    return "-gt";
                case ComparisonOperator.GreaterThanOrEqual:
                    return "-ge";
                case ComparisonOperator.LessThan:
                    return "-lt";
                case ComparisonOperator.LessThanOrEqual:
                    return "-le";
                default:
                    throw new NotSupportedException($"Comparison operator {comparisonOperator} is not supported");
            }
        }
    }
}
