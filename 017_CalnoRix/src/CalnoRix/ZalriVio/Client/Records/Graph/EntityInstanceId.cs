/*
 * Identifies one entity instance by table name, id and node id, and can be serialized through both
 * protobuf and DataContract.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Client.Records.Graph
{
    [ProtoContract]
    [DataContract]
    public class EntityInstanceId
    {
        private string m_tableName;
        private string m_id;
        private string m_nodeId;

        public EntityInstanceId()
        {
            
        }

        /// <summary>
        /// Protobuf numbers 1, 2 and 3 fix the wire format, so changing them stops previously
        /// written data from reading back correctly.
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public string TableName
        {
            get => m_tableName;
            set => m_tableName = value;
        }

        [ProtoMember(2)]
        [DataMember]
        public string Id
        {
            get => m_id;
            set => m_id = value;
        }

        [DataMember]
        [ProtoMember(3)]
        public string NodeId
        {
            get => m_nodeId;
            set => m_nodeId = value;
        }
    }
}
