/*
 * Three master service kinds; WS is the default value 0.
 */
namespace CalnoRix.ZalriVio.Client.MasterService
{
    public enum MasterServiceType
	{
		WS,
		Offline,
		Dual
	}
}
