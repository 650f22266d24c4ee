/*
 * Wraps a single RoleId string, tagged 1 for protobuf-net and marked for DataContractSerializer.
 */
using System.Runtime.Serialization;
using ProtoBuf;
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

[DataContract]
[ProtoContract]
public class UserRole
{
		private string _roleId;

	[DataMember]
	[ProtoMember(1)]
	public string RoleId
	{
			get
		{
				return _roleId;
			}
		set
		{
				_roleId = value;
			}
	}

}
