/*
 * A value node with no data, standing for a null literal in a comparison.
 */
namespace ZalriVio.PowerShell.Common.TriggerFilterParser.Nodes.ValueNodes
{
    internal class NullValueFilterNode : ValueFilterNode
    {
        public override void Accept(IFilterNodeVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
