/*
 * A string-keyed SynchronizedDictionary of WcfDorveTiaClientManager values, with no members of its
 * own.
 */
using CalnoRix.Collections;

namespace CalnoRix.ZalriVio.Client.WcfMonitor
{
	public class WcfDorveTiaClientCollection : SynchronizedDictionary<string, WcfDorveTiaClientManager>
	{
	}
}
