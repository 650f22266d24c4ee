using System;
using System.Runtime.Serialization;

namespace LibUserManagement
{
    /// <summary>
    /// What the service tells a checking-in client to do with its monitors.
    /// </summary>
    [DataContract]
    public class CuManagementOperations
    {
        /// <summary>
        /// When set, the client's monitors are to stop at this UTC time.
        /// </summary>
        [DataMember]
        public DateTime ForceStopMonitorsExpirationTime { get; set; }
    }
}
