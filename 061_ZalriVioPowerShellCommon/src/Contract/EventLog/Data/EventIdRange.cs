/*
 * A pair of event ids serialized under tags 1 and 2.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace ZalriVio.PowerShell.Common.Contract.EventLog.Data
{
    [DataContract]
    [ProtoContract]
    public class EventIdRange
    {
        [DataMember]
        [ProtoMember(1)]
        public int Start { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public int End { get; set; }

        /// <summary>
        /// Prints one number when Start equals End and "Start-End" otherwise, so 5 and 5 give "5"
        /// and 100 and 200 give "100-200"; nothing orders the bounds, so 9 and 3 give "9-3".
        /// </summary>
        public override string ToString()
        {
            return Start != End ? $"{Start}-{End}" : Start.ToString();
        }
    }
}
