using System;
using System.Runtime.Serialization;
using ProtoBuf;
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Schema.Properties
{
    /// <summary>
    /// Carries a value of any other type as JSON text with the name of its type, so it survives
    /// the wire and comes back as the same type.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class DefaultUpdate : PropertyUpdate
    {
        [DataMember]
        [ProtoMember(1)]
        public string ObjectValueStr { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public string ObjectType { get; set; }

        public override object Value
        {
            get
            {
                if (ObjectValueStr == null)
                {
                    return null;
                }
                Type type = ObjectType == null ? null : Type.GetType(ObjectType, false);
                return type == null
                    ? JsonConvert.DeserializeObject(ObjectValueStr)
                    : JsonConvert.DeserializeObject(ObjectValueStr, type);
            }
            set
            {
                ObjectValueStr = value == null ? null : JsonConvert.SerializeObject(value);
                ObjectType = value == null ? null : value.GetType().AssemblyQualifiedName;
            }
        }
    }
}
