/*
 * Serializable handler that turns each reached record into data holding only the listed Fields; a
 * null Fields is treated as an empty array.
 */
using ProtoBuf;
using CalnoRix.ZalriVio.Schema;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
namespace CalnoRix.ZalriVio.Client.Records.Graph
{
    [DataContract]
    [ProtoContract]
    public class QueryOperationHandler: ITraversalOperationHandler<ZalriVioRecordData>
    {
        [DataMember]
        [ProtoMember(1)]
        public string[] Fields { get; set; }

        public List<ZalriVioRecordData> Transform(IEnumerable<paRecord> records) {
            return records.Select(rec => rec.SelectSpecificFields(Fields ?? new string[0], null, false)).ToList();
        }
    }
}
