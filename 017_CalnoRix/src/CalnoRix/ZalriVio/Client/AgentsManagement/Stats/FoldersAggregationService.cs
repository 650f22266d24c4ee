/*
 * Serves partial folder statistics by passing each request to an injected creator, readying the
 * returned record data for serialization, and wrapping it in a response that both data-contract
 * and protobuf serializers can carry. The creator's leaf statistics cache is handed out as is, for
 * callers that use this type through IPartialFolderStatsProvider.
 */
using System;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.CustomFolderStats;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Schema;
using System.Runtime.Serialization;
using System.ServiceModel;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    /// <summary>
    /// One instance handles every call and calls may run in parallel; the only field is set once in
    /// the constructor and never changed.
    /// </summary>
    [ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class FoldersAggregationService : IFoldersAggregationService, IPartialFolderStatsProvider
    {
        private readonly IPartialFolderStatsCreator _statsCreator;
        
        public FoldersAggregationService(IPartialFolderStatsCreator statsCreator)
        {
            _statsCreator = statsCreator ?? throw new ArgumentNullException(nameof(statsCreator));
        }
        
        public CreatePartialFolderResponse GetPartialFolderCounters(PrincipleContext user, string focus)
        {
            var data = _statsCreator.GetPartialFolderCounters(user, focus);
            // A null result from the creator is not an error: it is passed on as a response whose
            // Data is null.
            data?.PrepareUpdatesForSerializations();
            return new CreatePartialFolderResponse { Data = data };
        }

        public CreatePartialFolderResponse GetPartialFolderRecordData(QueryParams query)
        {
            var data = _statsCreator.GetPartialFolderRecordData(query);
            data?.PrepareUpdatesForSerializations();
            return new CreatePartialFolderResponse { Data = data };
        }

        public ILeafFoldersStatsCache GeLeafStatsCache()
        {
            return _statsCreator.LeafStatsCache;
        }
        
    }

    [DataContract, ProtoContract]
    public class CreatePartialFolderResponse
    {
        [ProtoMember(1),DataMember]
        public ZalriVioRecordData Data { get; set; }
    }
}
