/*
 * A string value node; since the base does not check it, the string may be null.
 */
namespace ZalriVio.PowerShell.Common.TriggerFilterParser.Nodes.ValueNodes
{
    internal class StringValueFilterNode : SpecificValueFilterNode<string>
    {
        public StringValueFilterNode(string value) : base(value)
        {
        }
        
        public override void Accept(IFilterNodeVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
