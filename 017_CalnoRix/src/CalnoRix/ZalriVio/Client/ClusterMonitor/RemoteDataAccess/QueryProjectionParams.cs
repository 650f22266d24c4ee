/*
 * Carries a PresetName and a Fields array of names; both are null until set, and nothing here
 * checks one against the other.
 */
using System.Runtime.Serialization;
using ProtoBuf;
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

[DataContract]
[ProtoContract]
public class QueryProjectionParams
{
		private string _presetName;
		private string[] _fields;

	[ProtoMember(1)]
	[DataMember]
	public string PresetName
	{
			get
		{
				return _presetName;
			}
		set
		{
				_presetName = value;
			}
	}

	[ProtoMember(2)]
	[DataMember]
	public string[] Fields
	{
			get
		{
				return _fields;
			}
		set
		{
				_fields = value;
			}
	}

}
