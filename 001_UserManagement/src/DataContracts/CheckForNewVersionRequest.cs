/*
 * Serializable request carrying an application version string, environment hash info, a
 * passphrase, a value named DRID and a LeaveEnvironmentInfo flag. Every property is a DataMember,
 * so all travel on the wire.
 */
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class CheckForNewVersionRequest
    {
        public CheckForNewVersionRequest()
        {
        }

        [DataMember]
        public string AppVersion { get; set; }

        [DataMember]
        public EnvironmentHashInfo oEnvironmentHashInfo { get; set; }

        [DataMember]
        public string Passphrase { get; set; }
        
        [DataMember]
        public string DRID { get; set; }

        [DataMember]
        public bool LeaveEnvironmentInfo{ get; set; }
    }
}
