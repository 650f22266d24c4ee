/*
 * Paging window for query results: an Offset, a PageSize and a TakeAll flag.
 */
using System.Runtime.Serialization;
using ProtoBuf;
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

[DataContract]
[ProtoContract]
public class QueryPageParams
{
	/// <summary>
	/// Default starts at offset 0 with pages of 10; a plain new QueryPageParams() instead has
	/// PageSize 0, because only this initializer sets it.
	/// </summary>
	public static readonly QueryPageParams Default = new QueryPageParams
	{
		Offset = 0,
		PageSize = 10,
		TakeAll = false
	};

	private int _offset;

	private int _pageSize;

	private bool _takeAll;

	[ProtoMember(1)]
	[DataMember]
	public int Offset
	{
			get
		{
				return _offset;
			}
		set
		{
				_offset = value;
			}
	}

	[DataMember]
	[ProtoMember(2)]
	public int PageSize
	{
			get
		{
				return _pageSize;
			}
		set
		{
				_pageSize = value;
			}
	}

	[ProtoMember(3)]
	[DataMember]
	public bool TakeAll
	{
			get
		{
				return _takeAll;
			}
		set
		{
				_takeAll = value;
			}
	}

}
