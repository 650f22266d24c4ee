using System.Runtime.Serialization;

namespace ZalriVio.Configuration.Contracts
{
    /// <summary>
    /// Changes of one module sent to the configuration service.
    /// </summary>
    [DataContract]
    public class ApplyChangesRequest
    {
        [DataMember(Order = 1)]
        public ModuleUpdateRequestData ModuleUpdate { get; set; }

        /// <summary>
        /// The module's local configuration version the changes were made with.
        /// </summary>
        [DataMember(Order = 2)]
        public int ConfigurationVersion { get; set; }

        /// <summary>
        /// Who or what made the changes, for the audit.
        /// </summary>
        [DataMember(Order = 3)]
        public string TriggeredBy { get; set; }

        /// <summary>
        /// The objects sent replace all of the module's objects.
        /// </summary>
        [DataMember(Order = 4)]
        public bool FullReplace { get; set; }
    }
}
