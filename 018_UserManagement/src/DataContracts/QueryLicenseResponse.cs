/*
 * Reply to a license query, returning the license details plus separate maxima for TS sessions, GP
 * servers, workstations, cloud instances, NetScalers, Linux computers and unmanaged stations.
 */
using System.Runtime.Serialization;
using License.WS.Shared.DataContracts;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class QueryLicenseResponse : BaseResponse
    {
        public QueryLicenseResponse() : base() { }
        [DataMember]
        public LicenseInfo LicenseInfo { get; set; }
        /// <summary>
        /// Each maximum is a plain int and reads 0 when the reply leaves it unset.
        /// </summary>
        [DataMember]
        public int MaxTSSessions { get; set; }
        [DataMember]
        public int MaxGPServers { get; set; }
        [DataMember]
        public int MaxWokStations { get; set; }
        [DataMember]
        public int MaxCloudInstances { get; set; }
        [DataMember]
        public int MaxNetScalers { get; set; }
        [DataMember]
        public int MaxLinuxComputers { get; set; }
        [DataMember]
        public int MaxUnMangedStations { get; set; }

    }
}
