/*
 * Gathers shared contracts for remote data access: enums sent over WCF with DataContract and
 * protobuf-net attributes, numeric error codes for the query API, and combinable counter option
 * flags. INodeQueryProvider is the WCF contract for partition queries, paging, data collection,
 * partition clearing and reading result files as streams. The remaining interfaces cover page
 * metadata, public-key lookup, sortable records and per-user authorization, most of them taking a
 * PrincipleContext.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using ProtoBuf;
using ProtoBuf.ServiceModel;
using CalnoRix.ZalriVio.Client.ClusterMonitor.MonitorRemediation;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Entities;
using CalnoRix.ZalriVio.Client.Entity;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.ClusterMonitor.AgentsHealthInfo;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Authorization;
using CalnoRix.ZalriVio.Client.ClusterMonitor.BackupAndRestore;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterHealthCheck;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterHealthCheck.ClusterHealthCheckInfo;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterHealthCheck.ClusterHealthCheckInfo.Data;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ConfigManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.WebTemplates;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Security;
using CalnoRix.ZalriVio.Client.ClusterMonitor.UserAccounts;
using CalnoRix.ZalriVio.Client.HorizonDM.Contracts;
using CalnoRix.ZalriVio.Client.HorizonDM.DrilldownProxy;
using CalnoRix.ZalriVio.Client.HorizonDM.StressProxy;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Graph;
using CalnoRix.ZalriVio.DataContracts;
using CalnoRix.ZalriVio.InfluxD;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.SPJsonAPIModels;
using CalnoRix.UMPrivateCloud.Contracts.Drilldown;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Xml.Serialization;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Nodes.Status;
using CalnoRix.ZalriVio.TriState;
using CalnoRix.UMPrivateCloud.Contracts.PropertyChange;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using EntityTypeSet = CalnoRix.ZalriVio.EntityTypeSet;
using MonitorCluster = ZalriVio.ClusterMonitor.Shared.DataStructure.MonitorCluster;
using System.Collections;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    /// <summary>
    /// Values are implicit, Unknown = 0 through InitContinualQuery = 3; protobuf-net writes that
    /// number, so inserting or reordering members changes what the other side decodes.
    /// </summary>
    [DataContract, ProtoContract]
    public enum QueryDataEmptyReason
    {
        [EnumMember, ProtoEnum]
        Unknown,
        [EnumMember, ProtoEnum]
        UpnPermissions,
        [EnumMember, ProtoEnum]
        ObjectNotFound,
        [EnumMember, ProtoEnum]
        InitContinualQuery
    }


    /// <summary>
    /// Implicit values run None = 0 to SubDriverQuerySingleNode = 3, so adding members anywhere but
    /// the end shifts serialized numbers.
    /// </summary>
    [DataContract, ProtoContract]
    public enum SubDriverMode
    {
        [EnumMember, ProtoEnum]
        None,
        [EnumMember, ProtoEnum]
        NonSubDriver,
        [EnumMember, ProtoEnum]
        SubDriverQuery,
        [EnumMember, ProtoEnum]
        SubDriverQuerySingleNode
    }

    /// <summary>
    /// Has no serialization attributes; GeneralError is negative, so it cannot collide with the
    /// positive SolveMonitorErrorCode values.
    /// </summary>
    public enum SolVEGeneralErrors
    {
        GeneralError = -1,
        ParseError = 413,
    }

    /// <summary>
    /// Combined API exception codes in one enum
    /// </summary>
    public enum SolveMonitorErrorCode
    {
        //WebSocket API errors
        DSUserNotFound = 1,
        UseSolveNotAllowed = 2,
        UpnEvaluationFailed = 3,
        AcceptibaleDataLossThersholdCrossed = 4,
        FailedToCollectQueryData = 5,
        GeneralQueryFailure = 6,
        MissingHeaders = 7,
        DrilldownNotFoundObject = 8,
        DrilldownAssocPartialData = 9,
        /// <summary>
        /// These codes are separate numbers from QueryDataEmptyReason: UpnPermissions there is 1,
        /// while DataEmptyNoUpnPermissions here is 11, so one enum cannot be cast into the other.
        /// </summary>
        DataEmptyFolderNotFound = 10,
        DataEmptyNoUpnPermissions = 11,
        DataEmptyObjectNotFound = 12,
        IndependentSiteModeIsDisabled = 13,
        SiteIsNotGlobal = 14,
        GlobalAggregatorWasNotFound = 15,
        UserByUpnNotFound = 16,
        QueryNotFound = 17,
        NodeWasNotFoundInCluster = 18,
        NoNodesFound = 19,
        WrongCredentialsSite = 20,
        SiteNotFound = 21,
        WrongKeyChainItemType = 22,
        MissingCredentialsDomain = 23,
        FriendlyNameDuplicates = 24, 
        EmptyFriendlyName = 25, 
        PasswordDecryptFailed = 26,
        MonitorPasswordIsMissing = 27, 
        /// <summary>
        /// Every code has an explicit value, running 1 to 28 without gaps, so reordering members
        /// keeps their numbers; the next new code would be 29.
        /// </summary>
        PasswordIsRequired = 28
    }

    /// <summary>
    /// QueryAPIExpired = 1 shares its number with SolveMonitorErrorCode.DSUserNotFound, so a bare
    /// integer does not tell which enum it came from.
    /// </summary>
    public enum WebSocketApiErrors
    {
        QueryAPIExpired = 1, 
    }


    /// <summary>
    /// StringEnumConverter makes Json.NET write and read these by name, "StartContinualQuery" or
    /// "StopContinualQuery", not 0 or 1, so renaming a member changes the JSON contract.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ContinualQueryAction 
    {
        StartContinualQuery, 
        StopContinualQuery
    }



    /// <summary>
    /// The four Task-returning operations and TryRefreshCache use protobuf-net serialization; the
    /// two result-file operations use WCF's default handling.
    /// </summary>
    [ServiceContract]
    public interface INodeQueryProvider
    {
        [OperationContract, ProtoBehavior]
        Task<PartitionQueryResult> Query(QueryParams q);

        [OperationContract, ProtoBehavior]
        Task<GetPagesResponse> GetPages(GetPagesRequest request);
        
        [OperationContract, ProtoBehavior]
        Task<CollectQueryDataResponse> CollectQueryData(CollectQueryDataRequest req);

        [OperationContract, ProtoBehavior]
        Task ClearPartition(string id);

        [OperationContract, ProtoBehavior]
        void TryRefreshCache(PrincipleContext user);

        /// <summary>
        /// Returns the content at dataFilePath as a Stream rather than a message object;
        /// ClearQueryResults takes the same path string.
        /// </summary>
        [OperationContract]
        Stream ReadQueryResults(string dataFilePath);

        [OperationContract]
        void ClearQueryResults(string dataFilePath);
    }

    public interface IPageInfo
    {
        /// <summary>
        /// Offset in the original result-set
        /// </summary>
        int PageOffset();

        /// <summary>
        /// Bounds come back as IComparable, so pages can be ordered with CompareTo without knowing
        /// the value type, provided both hold the same type.
        /// </summary>
        IComparable MaxValue();

        IComparable MinValue();

        /// <summary>
        /// Total amount of records of this page
        /// </summary>
        int Count();
    }
    /// <summary>
    /// Powers of two, so options combine with bitwise OR: WithTag | WithAgg | WithTimestamp is 1 +
    /// 2 + 4 = 7, and (flags &amp; WithStress) != 0 tests one option; None (0) means none set.
    /// </summary>
    [Flags]
    public enum CounterOptionsFlag
    {
        None = 0,
        WithTag = 1,
        WithAgg = 2,
        WithTimestamp =4,
        WithStress = 8,
        WithAllSamples = 16,
        AggStats = 32,
        AggMinMax = 64
    }

    /// <summary>
    /// Implicit values And = 0, Or = 1, Not = 2 are what protobuf-net sends, so member order is
    /// part of the wire format.
    /// </summary>
    [DataContract, ProtoContract]
    public enum QueryLogicalOperator
    {
        [EnumMember, ProtoEnum]
        And, 
        [EnumMember, ProtoEnum]
        Or, 
        [EnumMember, ProtoEnum]
        Not
    }

    /// <summary>
    /// Unknown is 0, so an unassigned field of this type reads as Unknown.
    /// </summary>
    public enum DrillDownTechnology
    {
        [EnumMember, ProtoEnum]
        Unknown,
        [EnumMember, ProtoEnum]
        Citrix,
        [EnumMember, ProtoEnum]
        Horizon,
        [EnumMember, ProtoEnum]
        Avd
    }


    /// <summary>
    /// Asc is 0, so a default QuerySortDirection means ascending; Desc is 1.
    /// </summary>
    [DataContract, ProtoContract]
    public enum QuerySortDirection
    {
        [EnumMember, ProtoEnum]
        Asc, 
        [EnumMember, ProtoEnum]
        Desc
    }


    #region Remote Binding Provider

    public interface IRemoteBindingValidator
    {
        bool IsValid();
        
    }

    /// <summary>
    /// RSAParameters is a struct, so GetKey cannot return null for an unknown id.
    /// </summary>
    public interface IPublicKeyValidator
    {
        /// <summary>
        /// Returns RSA key associated with id or empty key if not found
        /// </summary>
        /// <returns>RSA parameters</returns>
        RSAParameters GetKey(string reqPublicKeyId);


        /// <summary>
        /// This method is executed when a new entry in UPN obj is created
        /// </summary>
        /// <param name="id">Obj id</param>
        /// <param name="key">Public key in PerssitableString format.</param>
        bool UpdateKey(string id, string key);

        /// <summary>
        /// Clear/init cache of sign/ng keys
        /// </summary>
        void ClearKeys();

        bool IsValid(string requestPublicKey);

    }
    #endregion

    public interface ISortableRecord
    {
        /// <summary>
        /// Underlying time for the sortablity
        /// </summary>
        IComparable SortKey { get; }

        /// <summary>
        /// Actual value
        /// </summary>
        PropertyUpdate SortValue { get; }
    }

    /// <summary>
    /// GetAllowedFolderPaths returns a HashSet for quick membership checks by path; the other two
    /// return read-only collections.
    /// </summary>
    public interface IAllowedFolderPathProvider
    {
        HashSet<string> GetAllowedFolderPaths(PrincipleContext user);

        IReadOnlyCollection<TreeItemInfo> GetAllowedTreeItems(PrincipleContext user);
        IReadOnlyCollection<string> GetAllowedFoldersUnderFocus(PrincipleContext user, string focus);
    }

    public interface IUserAuthorizationManager
    {
        bool CheckUseSolvePermissions(PrincipleContext user);
        bool HasManageSettingsPermission(PrincipleContext user);
        bool HasMonitorManagePermission(PrincipleContext user);

        Dictionary<string,TreeItemInfo> GetTreeByUser(PrincipleContext user, EntityTypeSet treeNodesToSkip);
        bool CheckPermissionsOnRootFolder(PrincipleContext user, string entryId);
    }

    /// <summary>
    /// GetItem looks up one user's site permissions, while GetCacheItems returns the whole cache
    /// and takes no user.
    /// </summary>
    public interface IVisibleUserSitesCache
    {
        /// <summary>
        /// Get site from the cache
        /// </summary>
        /// <param name="user">User principle, containing the DS user</param>
        /// <returns>The response from cache</returns>
        SiteLevelPermissionResponse GetItem(PrincipleContext user);
        /// <summary>
        /// Keep the cache items updated 
        /// </summary>
        /// <returns>Return the cache items</returns>
        SiteLevelPermissionCacheResponse GetCacheItems();
    }

    /// <summary>
    /// For a given user, GetVisibleSitesNodes yields cluster nodes and GetVisibleSites yields site
    /// strings.
    /// </summary>
    public interface IVisibleSiteNodesProvider
    {
        IEnumerable<ClusterNode> GetVisibleSitesNodes(PrincipleContext user);
        IEnumerable<string> GetVisibleSites(PrincipleContext user);
    }
}
