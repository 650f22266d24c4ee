using ProtoBuf;
using System.Runtime.Serialization;

namespace ZalriVio.CuCatalog.Contracts
{
    /// <summary>
    /// The Storage DataContract represents a Storage object.
    /// </summary>
    [DataContract]
    public class StorageInputDataContract : StorageDataContract
    {
        /// <summary>
        /// Same fields as the base. This type matters only through ProtoInclude tag 501.
        /// </summary>
        public StorageInputDataContract()
            : base() { }
    }
}
