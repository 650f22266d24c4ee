/*
 * Read request handler that uses the inherited read-request property bag without additions.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    using CalnoRix.General;

    public class RegistryGetAccountsNamesRequestEventHandler : RegistryReadRequestEventHandler
    {
        public RegistryGetAccountsNamesRequestEventHandler() : base() { }
    }
}
