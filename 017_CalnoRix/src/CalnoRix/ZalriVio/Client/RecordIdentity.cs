/*
 * A value pair of a record GUID and an entity name, serializable by the data-contract serializer;
 * as a struct, its default has Guid.Empty and a null name.
 */
using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client
{
    [DataContract]
    public struct RecordIdentity
    {
        private Guid _recordGuid;
        private string _entityName;

        [DataMember]
        public Guid RecordGuid
        {
            get { return _recordGuid; }
            set { _recordGuid = value; }
        }

        [DataMember]
        public string EntityName
        {
            get { return _entityName; }
            set { _entityName = value; }
        }
    }
}
