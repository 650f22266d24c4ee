/*
 * WCF contract that extends the partial-folder stats provider with two protobuf-serialized
 * operations. One receives a folder aggregation request and the other a license-usage aggregation
 * request. Both return nothing and take a Guid correlation id alongside the request.
 */
using System;
using System.ServiceModel;
using ProtoBuf.ServiceModel;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.FolderAggregation;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.LicenseAggregation;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites
{
    [ServiceContract]
    public interface IGlobalAggregationService : IPartialFolderStatsProvider
    {
        [OperationContract]
        [ProtoBehavior]
        void AggregateFolders(AggregateFoldersRequest request, Guid correlationId);

        [OperationContract]
        [ProtoBehavior]
        void AggregateLicenseUsage(AggregateLicenseUsageRequest request, Guid correlationId);
    }
}
