using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.CoreAdapter.Data
{
    /// <summary>
    /// The configuration of every module as last read from the configuration service, kept on disk
    /// so that the monitor can start with it while the service can't be reached.
    /// </summary>
    [DataContract]
    public class CacheConfigurationData
    {
        [DataMember(Order = 1)]
        public ICollection<CacheModuleData> ModulesData { get; set; }

        [DataMember(Order = 2)]
        public DateTime LastSuccessfulConnectionTimestamp { get; set; }

        /// <summary>
        /// The service's version the cached data was read at.
        /// </summary>
        [DataMember(Order = 3)]
        public long Version { get; set; }

        /// <summary>
        /// The data comes from the cache, not from the service.
        /// </summary>
        public CoreConfigurationSyncStatus GetSyncStatus()
        {
            return new CoreConfigurationSyncStatus(LastSuccessfulConnectionTimestamp, Version, false);
        }
    }
}
