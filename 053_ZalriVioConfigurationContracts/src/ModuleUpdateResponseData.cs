using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZalriVio.Configuration.Contracts
{
    [DataContract]
    public class ModuleUpdateResponseData
    {
        [DataMember(Order = 1)]
        public string ModuleName { get; set; }

        [DataMember(Order = 2)]
        public ICollection<ObjectData> UpdatedObjects { get; set; }

        /// <summary>
        /// The module's version on the service.
        /// </summary>
        [DataMember(Order = 3)]
        public long ServerVersion { get; set; }

        /// <summary>
        /// UpdatedObjects hold all of the module's objects: any other object the client holds is gone.
        /// </summary>
        [DataMember(Order = 4)]
        public bool FullModuleDataUpdate { get; set; }
    }
}
