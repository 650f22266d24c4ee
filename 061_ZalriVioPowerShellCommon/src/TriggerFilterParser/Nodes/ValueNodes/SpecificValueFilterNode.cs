/*
 * Shared base for value nodes holding one typed value, set once by the protected constructor with
 * no null check.
 */
namespace ZalriVio.PowerShell.Common.TriggerFilterParser.Nodes.ValueNodes
{
    internal abstract class SpecificValueFilterNode<TValue> : ValueFilterNode
    {
        public TValue Value { get; }

        protected SpecificValueFilterNode(TValue value)
        {
            Value = value;
        }
    }
}
