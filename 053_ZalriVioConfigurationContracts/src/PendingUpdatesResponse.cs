using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZalriVio.Configuration.Contracts
{
    /// <summary>
    /// The modules changed since the versions a PendingUpdatesRequest named.
    /// </summary>
    [DataContract]
    public class PendingUpdatesResponse
    {
        [DataMember(Order = 1)]
        public ICollection<ModuleUpdateResponseData> ModuleUpdates { get; set; }

        [DataMember(Order = 2)]
        public long ServerVersion { get; set; }
    }
}
