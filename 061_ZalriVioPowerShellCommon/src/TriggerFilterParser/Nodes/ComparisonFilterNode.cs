/*
 * A parse-tree leaf that compares a named property against a value node using a comparison
 * operator.
 */
using System;
using ZalriVio.PowerShell.Common.TriggerFilterParser.Nodes.ValueNodes;

namespace ZalriVio.PowerShell.Common.TriggerFilterParser.Nodes
{
    internal sealed class ComparisonFilterNode : FilterNode
    {
        public string Property { get; }
        public ValueFilterNode ValueFilterNode { get; }
        public FilterComparisonOperator FilterComparisonOperator { get; }

        public ComparisonFilterNode(string property, FilterComparisonOperator filterComparisonOperator, ValueFilterNode value)
        {
            // Only the value is null-checked; the property name is stored as given, null included.
            ValueFilterNode = value ?? throw new ArgumentNullException(nameof(value));
            FilterComparisonOperator = filterComparisonOperator;
            Property = property;
        }

        /// <summary>
        /// Calls the visitor overload for ComparisonFilterNode, the double dispatch every node type
        /// repeats.
        /// </summary>
        public override void Accept(IFilterNodeVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
