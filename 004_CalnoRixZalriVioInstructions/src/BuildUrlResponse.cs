using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// The address to open; null when the service built none.
    /// </summary>
    [DataContract]
    public class BuildUrlResponse
    {
        [DataMember]
        public string Url { get; set; }
    }
}
