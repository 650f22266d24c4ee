using System;
using UserManagement.DataContracts;
using License.WS.Shared.DataContracts;
using System.Runtime.Serialization;

namespace CalnoRix.UMPrivateCloud.Lib.Data
{
    /// <summary>
    /// The Max* counts are ints that read as 0 when a reply omits them. Their names, spelling
    /// included, are the serialized member names.
    /// </summary>
    [DataContract]
    public class PrivateQueryLicenseResponse : PrivateBaseResponse
    {
        /// <summary>
        /// License Info 정보 
        /// </summary>
        [DataMember]
        public LicenseInfo LicenseInfo { get; set; }

        /// <summary>
        /// TS Session수
        /// </summary>
        [DataMember]
        public int MaxTSSessions { get; set; }
        /// <summary>
        /// VM 관리 서버 수
        /// </summary>
        [DataMember]
        public int MaxGPServers { get; set; }
        /// <summary>
        /// Management by WorkStataion 가상 머신 수
        /// </summary>
        [DataMember]
        public int MaxWokStations { get; set; }
        /// <summary>
        /// 라이선스에 의한 Cloud Instance 최대 수
        /// </summary>
        [DataMember]
        public int MaxCloudInstances { get; set; }
        /// <summary>
        /// 라이선스에 의한 NetScaler 최대 수
        /// </summary>
        [DataMember]
        public int MaxNetScalers { get; set; }
        /// <summary>
        /// 라이선스에 의한 리눅스 서버를 포함하 최대 수
        /// </summary>
        [DataMember]
        public int MaxLinuxComputers { get; set; }
        /// <summary>
        /// 라이선스에 의한 관리하지 않는 단말기 최대 수
        /// </summary>
        [DataMember]
        public int MaxUnMangedStations { get; set; }

        /// <summary>
        /// LicenseInfo is left out of the text. Example: MaxTSSessions 5 and MaxGPServers 2 give
        /// "MaxTSSessions= 5, MaxGPServers= 2, MaxWokStations= …".
        /// </summary>
        public override string ToString()
        {
            return String.Format("MaxTSSessions= {0}, MaxGPServers= {1}, ", MaxTSSessions, MaxGPServers) +
                   String.Format("MaxWokStations= {0}, MaxCloudInstances= {1}, MaxNetScalers = {2}, ", MaxWokStations, MaxCloudInstances, MaxNetScalers) +
                   String.Format("MaxLinuxComputers= {0}, MaxUnMangedStations= {1}", MaxLinuxComputers, MaxUnMangedStations);
        }

    }

}
