using System.Runtime.Serialization;

namespace ZalriVio.Configuration.Contracts
{
    /// <summary>
    /// One object of a module as the configuration service stores it: its JSON, or its removal.
    /// </summary>
    [DataContract]
    public class ObjectData
    {
        [DataMember]
        public string ObjectJson { get; set; }

        [DataMember]
        public bool IsDeleted { get; set; }
    }
}
