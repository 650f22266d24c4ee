using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Communication.Data
{
    /// <summary>
    /// The records of one table of an extension's data, under the table's name.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class RecordTableData
    {
        [DataMember]
        [ProtoMember(1)]
        public string Name { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public RecordDataCollection Records { get; set; }
    }
}
