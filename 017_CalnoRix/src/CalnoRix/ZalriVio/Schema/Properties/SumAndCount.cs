using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Schema.Properties
{
    /// <summary>
    /// A partial average: pairs are combined by adding sums and counts, so 240/4 and 90/2 give
    /// 330/6.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class SumAndCount
    {
        [DataMember]
        [ProtoMember(1)]
        public float Sum { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public float Count { get; set; }

        public override string ToString()
        {
            return Sum + "/" + Count;
        }
    }
}
