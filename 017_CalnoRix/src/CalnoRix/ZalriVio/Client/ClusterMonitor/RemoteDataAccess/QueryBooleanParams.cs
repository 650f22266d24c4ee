/*
 * Empty base of boolean query nodes; protobuf tags 21 and 22 record the concrete subtype.
 */
using System.Runtime.Serialization;
using ProtoBuf;
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

[DataContract]
[ProtoContract]
[ProtoInclude(22, typeof(QueryPredicate))]
[ProtoInclude(21, typeof(QueryLogicalParams))]
public class QueryBooleanParams
{
}
