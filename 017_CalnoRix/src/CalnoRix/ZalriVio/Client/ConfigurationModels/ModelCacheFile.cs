/*
 * Protobuf record for a model cache: a version descriptor, the server's data bytes, serialized
 * pending updates and the keys waiting for deletion.
 */
using ProtoBuf;
using CalnoRix.Configuration.Communicaton.Models;

namespace CalnoRix.ZalriVio.Client.ConfigurationModels
{
	[ProtoContract]
	public class ModelCacheFile
	{
		[ProtoMember(1)]
		public ModelVersion ModelVersionDesctriptor { get; set; }

		[ProtoMember(2)]
		public byte[] ServerData { get; set; }

		[ProtoMember(3)]
		public byte[] PendingUpdates { get; set; }

		[ProtoMember(4)]
		public string[] PendingDeletion { get; set; }
	}
}
