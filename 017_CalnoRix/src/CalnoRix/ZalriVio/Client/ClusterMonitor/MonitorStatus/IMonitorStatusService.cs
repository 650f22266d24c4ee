/*
 * Declares a WCF status contract, marked IgnoreInterception, whose two request/response operations
 * return status and state information for data sources.
 */
using System.ServiceModel;
using ZalriVio.ClusterMonitor.Shared.Interfaces;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.MonitorStatus
{
    [ServiceContract]
    [IgnoreInterception]
    public interface IMonitorStatusService
    {
        [OperationContract]
        DataSourceStatusInfoResponse GetDataSourceStatus(GetDataSourceStatusRequest request);

        [OperationContract]
        DataSourcesStateInfoResponse GetDataSourcesState(GetDataSourcesStateRequest request);
    }
}
