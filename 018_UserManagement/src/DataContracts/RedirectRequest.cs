using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    /// <summary>
    /// Asks the handshake service which user-management service a client of this version is to
    /// talk to.
    /// </summary>
    [DataContract]
    public class RedirectRequest
    {
        [DataMember]
        public string AppVersion { get; set; }
    }
}
