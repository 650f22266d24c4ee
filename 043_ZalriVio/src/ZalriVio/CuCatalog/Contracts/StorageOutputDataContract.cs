using ProtoBuf;
using System;
using System.Runtime.Serialization;

namespace ZalriVio.CuCatalog.Contracts
{
    /// <summary>
    /// The Storage DataContract represents a Storage object.
    /// </summary>
    [DataContract]
    public class StorageOutputDataContract : StorageDataContract
    {
        /// <summary>
        /// The last update (UTC).
        /// </summary>
        [DataMember(Order = 1)]
        public DateTime? Updated { get; set; }

        /// <summary>
        /// Updated starts null. Field 1 here is kept apart from the base Region under tag 500.
        /// </summary>
        public StorageOutputDataContract()
            : base() { }
    }
}
