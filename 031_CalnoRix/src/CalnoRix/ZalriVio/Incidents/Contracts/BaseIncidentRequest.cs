/*
 * Shared base for incident requests, serialized as a data contract; each new instance starts with
 * a fresh client identifier and the current application version converted to a string.
 */
using System.Runtime.Serialization;
using CalnoRix.ZalriVio.Incidents.Contracts.Info;

namespace CalnoRix.ZalriVio.Incidents.Contracts {
    [DataContract]
    public class BaseIncidentRequest {
        public BaseIncidentRequest()
        {
            Identifier = new ClientIdentifier();
            AppVersion = VersionInfo.Version.ToString();
        }

        [DataMember]
        public ClientIdentifier Identifier { get; set; }
        [DataMember]
        public string DBFriendlyName { get; set; }
        [DataMember]
        public string AppVersion { get; set; }
    }
}
