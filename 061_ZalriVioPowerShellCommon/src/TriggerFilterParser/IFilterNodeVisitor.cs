/*
 * Internal visitor over trigger filter nodes. It has one Visit overload per node kind: string,
 * null, memory and floating-point value nodes, plus comparison, negation and logical nodes. The
 * overload is picked by the argument's static type, so a call has to pass the concrete node type
 * to reach the matching method.
 */
using ZalriVio.PowerShell.Common.TriggerFilterParser.Nodes;
using ZalriVio.PowerShell.Common.TriggerFilterParser.Nodes.ValueNodes;

namespace ZalriVio.PowerShell.Common.TriggerFilterParser
{
    internal interface IFilterNodeVisitor
    {
        void Visit(StringValueFilterNode filterNode);

        void Visit(NullValueFilterNode filterNode);

        void Visit(MemoryValueFilterNode filterNode);

        void Visit(FloatingPointNumberFilterNode filterNode);

        void Visit(ComparisonFilterNode filterNode);

        void Visit(NegationFilterNode filterNode);

        void Visit(LogicalOperandFilterNode filterNode);

        void Visit(LogicalCollectionFilterNode filterNode);
    }
}
