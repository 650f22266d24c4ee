/*
 * Non-generic result reporting a continual query's progress as a percentage, together with its
 * query tokens, through protobuf tags 1 and 2.
 */
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
	using ClusterGateway.Model;
	using ProtoBuf;
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	[DataContract, ProtoContract]
	public class ContinualQueryResult
        : IContinualQueryResult
    {
		[DataMember, ProtoMember(1)]
		public double Percentage { get; set; }
        [DataMember, ProtoMember(2)]
        public IReadOnlyCollection<string> QueryTokens { get; set; }
    }
}
