/*
 * Adds nothing to its SynchronizedDictionary base; each entry maps a string key to a
 * WcfDorveTiaClientManager.
 */
namespace CalnoRix.ZalriVio.Client.WcfMonitor
{
    using CalnoRix.Collections;

    public class WcfDorveTiaClientCollection : SynchronizedDictionary<string, WcfDorveTiaClientManager>
    {
        public WcfDorveTiaClientCollection() { }
    }
}
