using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.CoreAdapter.Data
{
    [DataContract]
    public class CacheObjectData
    {
        [DataMember(Order = 1)]
        public string ObjectJson { get; set; }
    }
}
