/*
 * WCF service contract for a store client. Its operations check for and fetch repository and
 * popularity updates, share or download an SBA, get a summary row and get the EULA. It also
 * defines flag and sort enums. Both update checks return StoreStatusResponse, and GetSbaSummaryRow
 * reuses DownloadSBA's request and response types.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace CalnoRix.ZalriVio.Store.Services
{
    [ServiceContract]
    public interface IStoreServiceProvider
    {

        [OperationContract]
        StoreStatusResponse CheckRepositoryUpdateStatus(StoreBaseRequest request);

        [OperationContract]
        StoreStatusResponse CheckPoularityUpdateStatus(StoreBaseRequest request);

        [OperationContract]
        StoreUpdatesResponse GetRepositoryUpdates(StoreBaseRequest request);

        [OperationContract]
        StorePopularityResponse GetPopularityUpdates(StoreBaseRequest request);


        [OperationContract]
        StoreBaseResponse ShareSBA(ShareSBARequest request);


        [OperationContract]
        DownloadSBAResponse DownloadSBA(DownloadSBARequest request);


        /// <summary>
        /// It uses the same request and response types as DownloadSBA.
        /// </summary>
        [OperationContract]
        DownloadSBAResponse GetSbaSummaryRow(DownloadSBARequest request);

        [OperationContract]
        GetEULAResponse GetEULA(GetEULARequest request);
    }



    /// <summary>
    /// Each flag uses its own hexadecimal digit (0x1, 0x10, 0x100, and so on), so the set bits are
    /// four positions apart rather than adjacent.
    /// </summary>
    [DataContract]
    [Flags]
    public enum eAllowedEntities : uint
    {
        [EnumMember]
        None                      = 0x0,
        [EnumMember]
        RDPCnnection              = 0x00000001,
        [EnumMember]
        Folder                    = 0x00000010,
        [EnumMember]
        Machine                   = 0x00000100,
        [EnumMember]
        Session                   = 0x00001000,
        [EnumMember]
        Process                   = 0x00010000,
        /// <summary>
        /// Combined value: Session 0x00001000 | Process 0x00010000 = 0x00011000.
        /// </summary>
        [EnumMember]
        ProcessAndSession         = 0x00011000,
        [EnumMember]
        Account                   = 0x00100000,
        [EnumMember]
        ProcessGroup              = 0x01000000,
        [EnumMember]
        EventLogEntry             = 0x10000000
    }

    /// <summary>
    /// Date is 0, so it is the default when no order is given.
    /// </summary>
    [DataContract]
    public enum eSortScriptsOrder
    {
        [EnumMember]
        Date = 0,
        [EnumMember]
        Popularity = 1        
    }    
}
