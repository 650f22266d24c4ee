using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.CoreAdapter.Data
{
    [DataContract]
    public class CacheModuleData
    {
        [DataMember(Order = 1)]
        public string ModuleName { get; set; }

        [DataMember(Order = 2)]
        public IEnumerable<CacheObjectData> Objects { get; set; }

        [DataMember(Order = 3)]
        public long Version { get; set; }

        [DataMember(Order = 4)]
        public int ConfigurationVersion { get; set; }

        /// <summary>
        /// Cached objects are never deleted ones.
        /// </summary>
        public LocalModuleData ToLocalModuleData()
        {
            return new LocalModuleData
            {
                ModuleName = ModuleName,
                Objects = (Objects ?? Enumerable.Empty<CacheObjectData>()).Select(o => new LocalObjectData { ObjectJson = o.ObjectJson, IsDeleted = false }).ToList(),
                Version = Version,
                ConfigurationVersion = ConfigurationVersion
            };
        }
    }
}
