/*
 * Pairs a non-null filter node with a logical operator, the form in which
 * LogicalCollectionFilterNode takes every operand after its first.
 */
using System;

namespace ZalriVio.PowerShell.Common.TriggerFilterParser.Nodes
{
    internal class LogicalOperandFilterNode : FilterNode
    {
        public FilterNode LogicalNode { get; }

        public FilterLogicalOperator LogicalOperator { get; }

        public LogicalOperandFilterNode(FilterNode logicalNode, FilterLogicalOperator logicalOperator)
        {
            LogicalNode = logicalNode ?? throw new ArgumentNullException(nameof(logicalNode));

            LogicalOperator = logicalOperator;
        }

        public override void Accept(IFilterNodeVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
