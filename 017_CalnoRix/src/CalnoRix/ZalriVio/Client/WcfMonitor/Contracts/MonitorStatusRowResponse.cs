/*
 * Response contract extending MonitorBaseResponse with license data, login info, license
 * restrictions, counts of computers and of each connection kind, a busy flag, a debug string,
 * repository size, a RolesMask value and a shared configuration version.
 */
using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts
{
    [DataContract]
    public class MonitorStatusRowResponse : MonitorBaseResponse
    {
        [DataMember]
        public License.WS.Shared.DataContracts.LicenseInfo License { get; set; }

        /// <summary>
        /// LoginInfo is a public field, not a property; DataContractSerializer serializes
        /// DataMember fields too, so it is still sent.
        /// </summary>
        [DataMember]
        public GeneralLoginInfo LoginInfo;

        [DataMember]
        public LicenseRestrictions Restrictions { get; set; }

        [DataMember]
        public Int32 ComputerCount { get; set; }

        [DataMember]
        public Int32 HypervisorConnectionCount { get; set; }

        [DataMember]
        public Int32 XDSiteConnectionCount { get; set; }

        [DataMember]
        public Int32 CloudConnectionCount { get; set; }
        
        [DataMember]
        public Int32 NetScalerConnectionCount { get; set; }

        [DataMember]
        public Int32 ExcludedHypervisorsCount { get; set; }

        [DataMember]
        public bool Busy { get; set; }

        [DataMember]
        public string DebugString { get; set; }

        [DataMember]
        public int RepositorySize { get; set; }
        
        [DataMember]
        public int RolesMask { get; set; }

        [DataMember]
        public long MonitorSharedConfigVersion { get; set; }
    }

}
