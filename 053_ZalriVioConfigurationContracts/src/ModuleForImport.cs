using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZalriVio.Configuration.Contracts
{
    /// <summary>
    /// The objects of one module that an upgrade imports, for the revisions from MinRevision on.
    /// </summary>
    [DataContract]
    public class ModuleForImport
    {
        [DataMember]
        public string ModuleName { get; set; }

        [DataMember]
        public long MinRevision { get; set; }

        [DataMember]
        public int ConfigurationVersion { get; set; }

        [DataMember]
        public List<ObjectData> UpdatedObjects { get; set; }
    }
}
