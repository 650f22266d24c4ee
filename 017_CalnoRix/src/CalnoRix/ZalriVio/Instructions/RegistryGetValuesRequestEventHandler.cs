/*
 * Read request handler for values; it keeps the inherited read-request property bag unchanged.
 */
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RegistryGetValuesRequestEventHandler : RegistryReadRequestEventHandler
    {
        public RegistryGetValuesRequestEventHandler() : base() { }
    }
}
