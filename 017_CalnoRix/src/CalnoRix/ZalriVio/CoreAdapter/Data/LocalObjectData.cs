using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.CoreAdapter.Data
{
    /// <summary>
    /// Deleted objects stay in the list flagged by IsDeleted rather than being dropped, so
    /// consumers must check the flag.
    /// </summary>
    [DataContract]
    public class LocalObjectData
    {
        /// <summary>
        /// The local object's full represenation json
        /// </summary>
        [DataMember(Order = 1)]
        public string ObjectJson { get; set; }

        /// <summary>
        /// Indicates whether the local object has been deleted
        /// </summary>
        [DataMember(Order = 2)]
        public bool IsDeleted { get; set; }
    }
}
