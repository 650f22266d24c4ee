/*
 * Base of every filter parse-tree node; Accept hands the node to the matching visitor overload.
 */
namespace ZalriVio.PowerShell.Common.TriggerFilterParser.Nodes
{
    internal abstract class FilterNode
    {
        public abstract void Accept(IFilterNodeVisitor visitor);
    }
}
