/*
 * A config collection whose key lookup reports every key as present.
 */
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Initialization
{
	public class cuDebugMonitorClientConfigCollection : dorveTiaClientConfigCollection
	{
		public cuDebugMonitorClientConfigCollection()
		{

		}

		public override bool ContainsKey(string key)
		{
			// True is returned even for null or empty keys.
			return true;
		}
	}
}
