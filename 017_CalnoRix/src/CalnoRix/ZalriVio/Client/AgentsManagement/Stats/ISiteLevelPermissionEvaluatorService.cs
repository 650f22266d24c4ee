/*
 * WCF contract with two protobuf-serialized operations. One evaluates a site-level permission
 * request and returns its response; the other takes no input and returns a
 * SiteLevelPermissionCacheResponse for the current data.
 */
using System.ServiceModel;
using ProtoBuf.ServiceModel;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Common;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    [ServiceContract]
    public interface ISiteLevelPermissionEvaluatorService
    {
        [OperationContract]
        [ProtoBehavior]
        SiteLevelPermissionResponse Evaluate(SiteLevelPermissionRequest request);

        [OperationContract]
        [ProtoBehavior]
        SiteLevelPermissionCacheResponse GetCurrentData();
    }
}
