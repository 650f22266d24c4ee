/*
 * Two-state connection status; Disconnected is the default value 0.
 */
namespace CalnoRix.ZalriVio.Client.MasterService
{
    public enum MasterServiceConnectionStatus
	{
		Disconnected,
		Connected
	}
}
