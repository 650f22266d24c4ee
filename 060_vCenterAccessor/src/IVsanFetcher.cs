/*
 * Contract for a vSAN data source: settable connection and error state, plus calls that connect
 * and fetch per-host datastore and health records.
 */
using vCenterAccessor.Records.VsanEntities;

namespace vCenterAccessor
{
    public interface IVsanFetcher
    {
        bool IsConnected { get; set; }
        bool HasError { get; set; }
        string ErrorMsg { get; set; }
        VsanDatastoreInfo GetDatastoreInfo(string clusterName, string hostName);
        /// <summary>
        /// Takes host before cluster, the reverse of GetDatastoreInfo.
        /// </summary>
        VsanDSHAInfo GetVsanDSHAInfo(string hostName, string cluster);
        void ConnenctTovSAN(string url);
        void Dispose();
        void UpdatevSANDiskGroups();
        bool IsPrerequisitesTestFinished{ get; set; }
        bool checkStorageViewPrivilege(Records.vmClusterRecord value);
    }
}
