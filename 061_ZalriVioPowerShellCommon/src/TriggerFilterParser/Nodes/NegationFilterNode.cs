/*
 * Wraps exactly one node marked as negated; the constructor rejects null, so every instance has an
 * operand.
 */
using System;

namespace ZalriVio.PowerShell.Common.TriggerFilterParser.Nodes
{
    internal class NegationFilterNode : FilterNode
    {
        public FilterNode NegatedNode { get; }

        public NegationFilterNode(FilterNode negatedNode)
        {
            NegatedNode = negatedNode ?? throw new ArgumentNullException(nameof(negatedNode));
        }

        public override void Accept(IFilterNodeVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
