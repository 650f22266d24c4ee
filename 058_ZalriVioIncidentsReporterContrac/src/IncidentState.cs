using System.Runtime.Serialization;

namespace ZalriVio.IncidentsReporter.Contracts
{
    /// <summary>
    /// The state of an incident as reported to the incidents service.
    /// </summary>
    [DataContract]
    public enum IncidentState
    {
        [EnumMember]
        Active = 0,

        [EnumMember]
        Updated = 1,

        [EnumMember]
        Ended = 2
    }
}
