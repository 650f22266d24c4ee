/*
 * Names one field to sort by and its QuerySortDirection; a new instance has a null FieldName and
 * the direction enum's zero value.
 */
using System.Runtime.Serialization;
using ProtoBuf;
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

[DataContract]
[ProtoContract]
public class QuerySortParams
{
    private string _fieldName;
    private QuerySortDirection _sortDirection;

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
	public QuerySortDirection SortDirection
	{
			get
		{
				return _sortDirection;
			}
		set
		{
				_sortDirection = value;
			}
	}
}
