/*
 * Leaf of the boolean query tree with an Operator string and a PropertyUpdate Field; its tags 1
 * and 2 sit inside the subtype message, so they don't clash with the base's tag 22.
 */
using CalnoRix.ZalriVio.Schema.Properties;
using System.Runtime.Serialization;
using ProtoBuf;
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

[DataContract]
[ProtoContract]
public class QueryPredicate : QueryBooleanParams
{

    private string _operator;
    private PropertyUpdate _field;

        [ProtoMember(1)]
	    [DataMember]
	    public string Operator
    {
            get
        {
                return _operator;
            }
        set
        {
                _operator = value;
            }
    }

    [DataMember]
    [ProtoMember(2)]
    public PropertyUpdate Field
    {
            get
        {
                return _field;
            }
        set
        {
                _field = value;
            }
    }

    public QueryPredicate()
	{
	}
}
