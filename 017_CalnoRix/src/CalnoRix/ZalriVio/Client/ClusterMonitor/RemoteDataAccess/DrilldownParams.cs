/*
 * Gathers what a drilldown request sends: schema and table, key name and value, entity type, user
 * name and request id, expected node, query and data-loss options, a user context and two
 * hierarchy flags. Each sent member is tagged for both DataContractSerializer and protobuf-net, so
 * the same object can travel in either format. The copy constructor builds a new request from an
 * existing one, and ToString renders a short multi-line summary of the table, entity type, search
 * key and hierarchy flag.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology;
using CalnoRix.ZalriVio.Client.Records;
using System.Runtime.Serialization;
using ProtoBuf;
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

[DataContract]
[ProtoContract]
public class DrilldownParams
{
    private string _exptectedNode;
    private CUEntityTypes.cuEntityTypes _cuEntityType;
    private string _keyValue;
    private string _keyName;
    private QueryOptions _options;
    private string _table;
    private string _schema;
    private string _upn;
    private string _requestId;
    private DataLossQueryOptions _dataLoss;
    private PrincipleContext _userContext;
    private paRecord _sourceRecord;
    /// <summary>
    /// The ProtoMember numbers 1 to 14 are each member's identity on the wire; renumbering or
    /// reusing one breaks reading data written with the old numbers. AssocIndex is an internal
    /// field rather than a property, yet both serializers still pick it up because it carries the
    /// attributes.
    /// </summary>
    [ProtoMember(12)]
    [DataMember]
    internal int AssocIndex;
    private bool _onlyParentHierarchy;
    private bool _includeNodeId;

    [DataMember]
    [ProtoMember(1)]
    public string Schema
    {
            get
        {
                return _schema;
            }
        set
        {
                _schema = value;
            }
    }

    [ProtoMember(2)]
    [DataMember]
    public string Table
    {
            get
        {
                return _table;
            }
        set
        {
                _table = value;
            }
    }

    [ProtoMember(3)]
    [DataMember]
    public QueryOptions Options
    {
            get
        {
                return _options;
            }
        set
        {
                _options = value;
            }
    }

    [DataMember]
    [ProtoMember(4)]
    public string Upn
    {
            get
        {
                return _upn;
            }
        set
        {
                _upn = value;
            }
    }

    [DataMember]
    [ProtoMember(5)]
    public string requestId
    {
            get
        {
                return _requestId;
            }
        set
        {
                _requestId = value;
            }
    }

    [ProtoMember(6)]
    [DataMember]
    public string ExptectedNode
    {
            get
        {
                return _exptectedNode;
            }
        set
        {
                _exptectedNode = value;
            }
    }

    [ProtoMember(7)]
    [DataMember]
    public DataLossQueryOptions DataLoss
    {
            get
        {
                return _dataLoss;
            }
        set
        {
                _dataLoss = value;
            }
    }

    [DataMember]
    [ProtoMember(8)]
    public PrincipleContext UserContext
    {
            get
        {
                return _userContext;
            }
        set
        {
                _userContext = value;
            }
    }

    [ProtoMember(9)]
    [DataMember]
    public CUEntityTypes.cuEntityTypes cuEntityType
    {
            get
        {
                return _cuEntityType;
            }
        set
        {
                _cuEntityType = value;
            }
    }

    [DataMember]
    [ProtoMember(10)]
    public string KeyName
    {
            get
        {
                return _keyName;
            }
        set
        {
                _keyName = value;
            }
    }

    [DataMember]
    [ProtoMember(11)]
    public string KeyValue
    {
            get
        {
                return _keyValue;
            }
        set
        {
                _keyValue = value;
            }
    }

    /// <summary>
    /// Marked IgnoreDataMember and given no ProtoMember, so neither serializer writes it, and after
    /// a round trip it is null on the receiving side.
    /// </summary>
    [IgnoreDataMember]
    public paRecord SourceRecord
    {
            get
        {
                return _sourceRecord;
            }
        set
        {
                _sourceRecord = value;
            }
    }

    [ProtoMember(13)]
    [DataMember]
    public bool OnlyParentHierarchy
    {
            get
        {
                return _onlyParentHierarchy;
            }
        set
        {
                _onlyParentHierarchy = value;
            }
    }

    [DataMember]
    [ProtoMember(14)]
    public bool IncludeNodeId
    {
            get
        {
                return _includeNodeId;
            }
        set
        {
                _includeNodeId = value;
            }
    }

    public DrilldownParams()
    {
    }

    /// <summary>
    /// String, enum and bool members are copied by assignment; strings are immutable, so neither
    /// object can change the other through them. A null copyParams throws NullReferenceException on
    /// the first read.
    /// </summary>
    public DrilldownParams(DrilldownParams copyParams)
    {
        Schema = copyParams.Schema;
        Table = copyParams.Table;
        KeyName = copyParams.KeyName;
        KeyValue = copyParams.KeyValue;
        cuEntityType = copyParams.cuEntityType;
        Upn = copyParams.Upn;
        requestId = copyParams.requestId;
        ExptectedNode = copyParams.ExptectedNode;
        // DataLoss is rebuilt as a new object, so changing Threshold or Timeout on the copy leaves
        // the source unchanged; a null source value is skipped and the copy keeps null.
        if (copyParams.DataLoss != null)
        {
            DataLoss = new DataLossQueryOptions(copyParams.DataLoss);
        }
        // Same pattern for UserContext: a null source value stays null, otherwise a new
        // PrincipleContext is built from it.
        if (copyParams.UserContext != null)
        {
            UserContext = new PrincipleContext(copyParams.UserContext);
        }
        IncludeNodeId = copyParams.IncludeNodeId;
        OnlyParentHierarchy = copyParams.OnlyParentHierarchy;
    }

    /// <summary>
    /// Null members print as empty text, because concatenation and interpolation treat null as
    /// empty. Example: Schema "s", Table "t", KeyName "id", KeyValue "7" gives a leading line
    /// break, then "Schema: s Table: t", then the entity type line, the search header and
    /// "Key/Value: id/7".
    /// </summary>
    public override string ToString()
    {
        return "\nSchema: " + Schema + " Table: " + Table + "\n" + $"EntityType: {cuEntityType}\n Serach options:\nKey/Value: {KeyName}/{KeyValue} " + $"\nOnlyParentHierarchy: {OnlyParentHierarchy}";
    }
}
