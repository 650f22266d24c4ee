/*
 * Returns monitor information for a request, identified by its request id.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces
{
    public interface IJsonGetMonitorInfoProvider
    {
        GetMonitorInfoResponse GetMonitorInfo(string requestId);
    }
}
