using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZalriVio.Configuration.Contracts
{
    [DataContract]
    public class ModuleUpdateRequestData
    {
        [DataMember(Order = 1)]
        public string ModuleName { get; set; }

        [DataMember(Order = 2)]
        public ICollection<ObjectData> UpdatedObjects { get; set; }
    }
}
