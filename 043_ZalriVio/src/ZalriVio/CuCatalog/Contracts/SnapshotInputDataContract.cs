using ProtoBuf;
using System.Runtime.Serialization;

namespace ZalriVio.CuCatalog.Contracts
{
    /// <summary>
    /// The Snapshot DataContract represents a Snapshot object.
    /// </summary>
    [DataContract]
    public class SnapshotInputDataContract : SnapshotDataContract
    {
        /// <summary>
        /// Adds nothing. Base tag 501 alone tells input payloads apart from output ones.
        /// </summary>
        public SnapshotInputDataContract()
            : base() { }
    }
}
