/*
 * Setup checks numbered 0 to 5: service existence, ping, RPC, WMI, OS compatibility and framework.
 */
namespace CalnoRix.ZalriVio.Client
{
    public enum eSetUpState
    {
        ServiceExistence = 0,
        Ping = 1,
        RPC = 2,
        WMI = 3,
        OSCompatability = 4,
        Framework = 5
    }
}
