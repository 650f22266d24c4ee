/*
 * Empty class marked for both data contract and protobuf-net serialization.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
	[DataContract]
	[ProtoContract]
	public class ExecutionStatus
	{

	}
}
