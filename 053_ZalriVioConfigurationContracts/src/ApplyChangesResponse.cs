using System.Runtime.Serialization;

namespace ZalriVio.Configuration.Contracts
{
    [DataContract]
    public class ApplyChangesResponse
    {
        /// <summary>
        /// The service's version once the changes were applied; the update that carries it back
        /// holds them.
        /// </summary>
        [DataMember(Order = 1)]
        public long ServerVersion { get; set; }
    }
}
