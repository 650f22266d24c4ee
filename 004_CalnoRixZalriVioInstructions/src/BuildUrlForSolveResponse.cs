using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// The dashboard's address; empty when the service built none.
    /// </summary>
    [DataContract]
    public class BuildUrlForSolveResponse
    {
        [DataMember]
        public string Url { get; set; }
    }
}
