/*
 * Declares the service contracts that association nodes call on each other, and the local
 * interfaces around them. Every operation on IAssociationManagerService, IAssociationNode and
 * ILinkNode carries both OperationContract and ProtoBehavior, so WCF exposes it and serializes its
 * messages with ProtoBuf instead of the default serializer. IAssociationNode groups its calls into
 * regions: match registration with prepare, commit, rollback and finalize steps; then demote,
 * merge, promote and member removal; then feed and owner lookups. IAssociationNodeManager is the
 * local entry point that returns IAssociationNode and ILinkNode instances by node id and
 * association. ILocalAssociationIndex takes record changes and holds IBucketListener instances
 * under integer keys.
 */
using System.ServiceModel;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ProtoBuf;
using ProtoBuf.ServiceModel;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    [ServiceContract]
    public interface IAssociationManagerService
    {
        [OperationContract]
        [ProtoBehavior]
        NodeMembershipInfo Identify();

        /// <summary>
        /// Returns void but has no IsOneWay setting, so under WCF's default request-reply pattern
        /// the caller still waits for the call to complete.
        /// </summary>
        [OperationContract]
        [ProtoBehavior]
        void PartitionActivated(NodeMembershipInfo info);
    }

    [ServiceContract]
    public interface IAssociationNode
    {
        #region Phase 1: Registration

        [OperationContract]
        [ProtoBehavior]
        MatchRegistrationReponse RegisterMatch(MatchRegistrationReqeust matchInfo);

        /// <summary>
        /// Prepare, commit and rollback all take an AssociationBaseRequest and return an
        /// AssociationBaseResponse, so one request shape is carried through every step of a
        /// transaction.
        /// </summary>
        [OperationContract]
        [ProtoBehavior]
        AssociationBaseResponse PrepareCommitTransaction(AssociationBaseRequest commitRequest);

        #region Phase 2.a

        [OperationContract]
        [ProtoBehavior]
        AssociationBaseResponse CommitTransaction(AssociationBaseRequest commitRequest);

        [OperationContract]
        [ProtoBehavior]
        AssociationBaseResponse RollbackTransaction(AssociationBaseRequest rollbackRequest);

        /// <summary>
        /// Gives the caller no response object to inspect, unlike the prepare, commit and rollback
        /// steps before it.
        /// </summary>
        [OperationContract]
        [ProtoBehavior]
        void FinalizeTransaction(AssociationBaseRequest rollbackRequest);

        #endregion Phase 2

        #endregion Phase 1

        #region Phase 2.b

        [OperationContract]
        [ProtoBehavior]
        DemoteAssociationResponse DemoteAssociation(DemoteAssociationRequest DemoteRequest);

        [OperationContract]
        [ProtoBehavior]
        BeginMergeResponse BeginMerge(BeginMergeRequest request);

        /// <summary>
        /// Closes what BeginMerge opens; the two calls use different request types,
        /// BeginMergeRequest and EndMergeRequest.
        /// </summary>
        [OperationContract]
        [ProtoBehavior]
        AssociationBaseResponse EndMerge(
            EndMergeRequest request);

        [OperationContract]
        [ProtoBehavior]
        ChangeAssociationResponse ChangeAssociation(ChangeAssociationRequest request);

        /// <summary>
        /// Shares ChangeAssociationRequest and ChangeAssociationResponse with ChangeAssociation, so
        /// one response type serves both calls.
        /// </summary>
        [OperationContract]
        [ProtoBehavior]
        ChangeAssociationResponse BeginPromote(ChangeAssociationRequest request);

        /// <summary>
        /// Takes the same MatchRegistrationReqeust type that RegisterMatch takes, so a registration
        /// request can be reused to undo it.
        /// </summary>
        [OperationContract]
        [ProtoBehavior]
        UnregisterMatchResponse UnregisterMatch(MatchRegistrationReqeust request);

        [OperationContract]
        [ProtoBehavior]
        AssociationBaseResponse PromoteMember(PromoteMemberRequest promoteRequest);

        [OperationContract]
        [ProtoBehavior]
        RemoveMembersResponse RemoveMembers(RemoveMembersRequest request);

        #endregion Phase 2.b

        #region Phase 3

        [OperationContract]
        [ProtoBehavior]
        GatherFeedsResposne GatherFeeds(GatherFeedsRequest request);

        /// <summary>
        /// Returns an array of feeds for one owner, while GetMemberOwner maps one member to a
        /// single owner.
        /// </summary>
        [OperationContract]
        [ProtoBehavior]
        AssociationIdInfo[] GetFeedsForRemoteOwner(AssociationIdInfo owner);

        [OperationContract]
        [ProtoBehavior]
        AssociationIdInfo GetMemberOwner(AssociationIdInfo member);

        #endregion Phase 3
    }

    /// <summary>
    /// Not a service contract, so it is used in-process only; it extends IClusterComponent.
    /// </summary>
    public interface IAssociationNodeManager
        : IClusterComponent
    {
        string GetLocalNodeId();

        IAssociationNode GetAssociationNode(string nodeId, NamedAssociationDescriptor association);

        /// <summary>
        /// Three lookups: by descriptor, by association name, or for the local node, where no node
        /// id is needed.
        /// </summary>
        ILinkNode GetLinkNode(string nodeId, NamedAssociationDescriptor association);
        ILinkNode GetLinkNode(string nodeId, string association);
        ILinkNode GetLocalLinkNode(string association);
        IRecordsDB GetExternalFeedDB();

        IRecordsDB GetDiagnosticsDB();

        MonitorCluster Cluster { get; }

        IComputersComponent ComputersComponent { get; }

        IAgentSettingsComponent AgentSettingsComponent { get; }

        void RunIn(System.Action action, System.TimeSpan timespan);

        void StartIndexRole();

        void StopIndexRole();

        /// <summary>
        /// Two overloads: one takes a typed transaction with an int phase, the other takes raw
        /// strings with the phase as text.
        /// </summary>
        void LogTransactionExecution(AssociationTransaction trans, int phase);
        
        void LogTransactionExecution(string id, string name,
            string phase,string[] members,string info);
    }

    [ServiceContract]
    public interface ILinkNode
    {
        [ProtoBehavior]
        [OperationContract]
        void Update(LinkRequest request);
    }

    public interface IHoldAssociationRecord
    {
        AssociationRecord AssociationRecord { get; set; }
    }

    public interface ILocalAssociationIndex
    {
        string LinkId { get; }

        int LinkOrder{ get; }

        void AddOrUpdate(paRecord record);

        /// <summary>
        /// removedOwnerMembers is optional and defaults to null when a caller has no owner members
        /// to pass.
        /// </summary>
        void Remove(paRecord record,
            AssociationIdInfo[] removedOwnerMembers = null);

        NamedAssoicationJoinDescriptor JoinDescriptor { get; }

        NamedAssociationDescriptor AssociationDescriptor { get; }

        string GetLinkProperty(string table);

        string[] GetPropertyValue(paRecord record);

        /// <summary>
        /// The int key given here is the same key RemoveListener takes to detach that listener.
        /// </summary>
        void AddListender(int x, IBucketListener listener);

        void RemoveListener(int x);

        /// <summary>
        /// reset defaults to false.
        /// </summary>
        void UpdateRemoteMatch(IndexMemberInfo item, bool reset = false);
    }

    /// <summary>
    /// Update receives both the old and the new representative, so a listener can see what changed.
    /// Connect hands over a link id with a starting snapshot; Disconnect takes no arguments.
    /// </summary>
    public interface IBucketListener
    {
        void Add(IndexMemberInfo representative);

        void Remove(IndexMemberInfo removedItem,
            AssociationIdInfo[] ownerMembers = null);

        void Update(IndexMemberInfo oldRepresentative,
            IndexMemberInfo representative,
            AssociationIdInfo[] ownerMembers = null);

        void Connect(string linkId, System.Collections.Generic.IEnumerable<IndexMemberInfo> snapshot);
        
        void Disconnect();
    }
}
