/*
 * Pairs the attribute set a computer had before a change with the set it has after, so both can be
 * reported together as one update.
 */
using CalnoRix.ZalriVio.Client;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class ComputerAttributesUpdate
    {
        public ComputerAttributesUpdate(cuComputerAttributes oldComputerAttributes, cuComputerAttributes newComputerAttributes)
        {
            OldComputerAttributes = oldComputerAttributes;
            NewComputerAttributes = newComputerAttributes;
        }

        public cuComputerAttributes OldComputerAttributes { get; set; }

        public cuComputerAttributes NewComputerAttributes { get; set; }
    }
}
