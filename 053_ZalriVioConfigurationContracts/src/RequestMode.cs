using System.Runtime.Serialization;

namespace ZalriVio.Configuration.Contracts
{
    /// <summary>
    /// What a request to the configuration service asks for.
    /// </summary>
    [DataContract]
    public enum RequestMode
    {
        [EnumMember]
        GetPendingUpdates,
        [EnumMember]
        CommitUpdates,
        [EnumMember]
        InitialSync,
        [EnumMember]
        Unversioned,
        [EnumMember]
        ExtensionsAndWPAgentOnly
    }
}
