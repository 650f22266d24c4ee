using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Schema.Properties
{
    /// <summary>
    /// A partial average: pairs are combined by adding sums and counts, so 240/4 and 90/2 give
    /// 330/6.
    /// </summary>
    [DataContract]
    public class SumAndCount
    {
        [DataMember]
        public float Sum { get; set; }

        [DataMember]
        public float Count { get; set; }

        public override string ToString()
        {
            return Sum + "/" + Count;
        }
    }
}
