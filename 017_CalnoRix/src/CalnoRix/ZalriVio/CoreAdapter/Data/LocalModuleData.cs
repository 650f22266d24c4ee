using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.CoreAdapter.Data
{
    /// <summary>
    /// The DataMember Order values fix the serialized member order, so renumbering or reordering
    /// them changes the stored layout of existing records.
    /// </summary>
    [DataContract]
    public class LocalModuleData
    {
        /// <summary>
        /// Name of the associated module
        /// </summary>
        [DataMember(Order = 1)]
        public string ModuleName { get; set; }

        /// <summary>
        /// List of the module local objects' data 
        /// </summary>
        [DataMember(Order = 2)]
        public ICollection<LocalObjectData> Objects { get; set; }

        /// <summary>
        /// (currently CRC32) Representing the underlying data's version
        /// </summary>
        [DataMember(Order = 3)]
        public long Version { get; set; }

        /// <summary>
        /// Holding the module local configuration's version
        /// </summary>
        [DataMember(Order = 4)]
        public int ConfigurationVersion { get; set; }
    }
}
