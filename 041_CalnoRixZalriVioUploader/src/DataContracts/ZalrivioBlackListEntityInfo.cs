using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
    /// <summary>
    /// One blacklist entry of the activity schema: the values of one field of an entity whose
    /// records are not uploaded.
    /// </summary>
    [DataContract]
    public class ZalrivioBlackListEntityInfo
    {
        [DataMember]
        public string Entity { get; set; }

        [DataMember]
        public string FieldName { get; set; }

        [DataMember]
        public Collection<string> Values { get; set; }
    }
}
