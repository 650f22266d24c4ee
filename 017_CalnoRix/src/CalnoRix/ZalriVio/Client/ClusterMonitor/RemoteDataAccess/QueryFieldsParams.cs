/*
 * Describes one field requested from a query: its name, a History count, and three flags for
 * severity level, average and maximum. It can be built empty for the deserializers, from the five
 * values in declaration order, or as a copy of another instance.
 */
using System.Runtime.Serialization;
using ProtoBuf;
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

[DataContract]
[ProtoContract]
public class QueryFieldsParams
{
    private string _fieldName;

	private int _history;

	private bool _severityLevel;

	private bool _includeAvg;

	private bool _includeMax;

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
	public int History
	{
		get
		{
			return _history;
		}
		set
		{
			_history = value;
		}
	}

	[DataMember]
	[ProtoMember(3)]
	public bool SeverityLevel
	{
		get
		{
			return _severityLevel;
		}
		set
		{
			_severityLevel = value;
		}
	}

	[DataMember]
	[ProtoMember(4)]
	public bool IncludeAvg
	{
		get
		{
			return _includeAvg;
		}
		set
		{
			_includeAvg = value;
		}
	}

	[DataMember]
	[ProtoMember(5)]
	public bool IncludeMax
	{
		get
		{
			return _includeMax;
		}
		set
		{
			_includeMax = value;
		}
	}

	public QueryFieldsParams()
	{
	}

	public QueryFieldsParams(string fieldName, int history, bool severityLevel, bool includeAvg, bool includeMax)
	{
		FieldName = fieldName;
		History = history;
		SeverityLevel = severityLevel;
		IncludeAvg = includeAvg;
		IncludeMax = includeMax;
	}

	/// <summary>
	/// Every member is a string or a value type, so the copy is fully separate from its source; a
	/// null copy throws NullReferenceException.
	/// </summary>
	public QueryFieldsParams(QueryFieldsParams copy)
	{
		FieldName = copy.FieldName;
		History = copy.History;
		SeverityLevel = copy.SeverityLevel;
		IncludeAvg = copy.IncludeAvg;
		IncludeMax = copy.IncludeMax;
	}
}
