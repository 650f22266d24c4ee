/*
 * A value node holding a double, dispatched to the visitor overload for this type.
 */
namespace ZalriVio.PowerShell.Common.TriggerFilterParser.Nodes.ValueNodes
{
    internal class FloatingPointNumberFilterNode : SpecificValueFilterNode<double>
    {
        public FloatingPointNumberFilterNode(double value) : base(value)
        {
        }

        public override void Accept(IFilterNodeVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
