/*
 * Common base that lets ComparisonFilterNode accept any kind of value node.
 */
namespace ZalriVio.PowerShell.Common.TriggerFilterParser.Nodes.ValueNodes
{
    internal abstract class ValueFilterNode : FilterNode
    {
    }
}
