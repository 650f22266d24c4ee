/*
 * Holds a LogicalOperator string and an Items array of QueryBooleanParams, so QueryPredicate
 * leaves and nested QueryLogicalParams can mix to any depth in one tree.
 */
using System.Runtime.Serialization;
using ProtoBuf;
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

[DataContract]
[ProtoContract]
public class QueryLogicalParams : QueryBooleanParams
{
    private string _logicalOperator;
    /// <summary>
    /// Starts null; nothing here checks its length or the operator text.
    /// </summary>
    private QueryBooleanParams[] _items;

        [DataMember]
    	[ProtoMember(1)]
    	public string LogicalOperator
    {
            get
        {
                return _logicalOperator;
            }
        set
        {
                _logicalOperator = value;
            }
    }

    [ProtoMember(2)]
    [DataMember]
    public QueryBooleanParams[] Items
    {
            get
        {
                return _items;
            }
        set
        {
                _items = value;
            }
    }

    public QueryLogicalParams()
	{
	}
}
