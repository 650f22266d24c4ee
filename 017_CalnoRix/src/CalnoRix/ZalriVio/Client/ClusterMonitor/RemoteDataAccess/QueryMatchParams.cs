/*
 * Carries a field name, a match term and an IsRegex flag under protobuf tags 1 to 3; nothing here
 * checks the term, so any string passes through as given.
 */
using System.Runtime.Serialization;
using ProtoBuf;
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

[DataContract]
[ProtoContract]
public class QueryMatchParams
{
    private string _fieldName;
	private string _matchTerm;
	private bool _isRegex;

	[DataMember]
	[ProtoMember(1)]
	public string FieldName
	{
		get
		{
			return _fieldName;
		}
		set
		{
			_fieldName = value;
		}
	}

	[DataMember]
	[ProtoMember(2)]
	public string MatchTerm
	{
		get
		{
			return _matchTerm;
		}
		set
		{
			_matchTerm = value;
		}
	}

	[ProtoMember(3)]
	[DataMember]
	public bool IsRegex
	{
		get
		{
			return _isRegex;
		}
		set
		{
			_isRegex = value;
		}
	}
}
