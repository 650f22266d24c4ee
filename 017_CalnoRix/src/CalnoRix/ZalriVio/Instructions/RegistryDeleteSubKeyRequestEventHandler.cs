/*
 * Write request handler for deleting a sub key; it adds no properties or overrides of its own.
 */
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RegistryDeleteSubKeyRequestEventHandler : RegistryWriteRequestEventHandler
    {
        public RegistryDeleteSubKeyRequestEventHandler() : base() { }

    }
}
