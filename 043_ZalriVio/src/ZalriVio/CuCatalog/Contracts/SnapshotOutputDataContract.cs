using ProtoBuf;
using System;
using System.Runtime.Serialization;

namespace ZalriVio.CuCatalog.Contracts
{
    /// <summary>
    /// The Snapshot DataContract represents a Snapshot object.
    /// </summary>
    [DataContract]
    public class SnapshotOutputDataContract : SnapshotDataContract
    {
        /// <summary>
        /// The last update (UTC).
        /// </summary>
        [DataMember(Order = 1)]
        public DateTime? Updated { get; set; }

        /// <summary>
        /// Updated stays null here. Its Order 1 belongs to the subtype under tag 500, not to the
        /// base Region.
        /// </summary>
        public SnapshotOutputDataContract()
            : base() { }
    }

}
