/*
 * A value node that stores a memory size as a byte count in a long, scaled from the given unit
 * before the base constructor stores it.
 */
using System;
using ZalriVio.PowerShell.Common.TriggerFilterParser.Nodes.PropertyValueNodes;

namespace ZalriVio.PowerShell.Common.TriggerFilterParser.Nodes.ValueNodes
{
    internal class MemoryValueFilterNode : SpecificValueFilterNode<long>
    {
        public MemoryValueFilterNode(long value, MemoryUnit memoryUnit) : base(TransformMemoryValue(value, memoryUnit))
        {
        }

        /// <summary>
        /// Multiplies by 1024 per unit step, so 2 Mb gives 2 × 1048576 = 2097152; 1024 * 1024 *
        /// 1024 is 1073741824, which fits in int, and the product is taken in long. Any other unit
        /// throws NotSupportedException.
        /// </summary>
        private static long TransformMemoryValue(long value, MemoryUnit memoryUnit)
        {
            switch (memoryUnit)
            {
                case MemoryUnit.Kb:
                    return value *= 1024;
                case MemoryUnit.Mb:
                    return value *= 1024 * 1024;
                case MemoryUnit.Gb:
                    return value *= 1024 * 1024 * 1024;
                default:
                    throw new NotSupportedException($"Unknown memory unit: {memoryUnit}");
            }
        }

        public override void Accept(IFilterNodeVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
