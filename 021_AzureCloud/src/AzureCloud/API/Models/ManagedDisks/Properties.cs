/*
 * Holds managed disk properties as auto-properties with no logic. DiskSizeBytes and DiskSizeGB are
 * stored separately, and nothing keeps them consistent. TimeCreated is a non-nullable DateTime, so
 * it reads as DateTime.MinValue when never set.
 */
using Newtonsoft.Json;
using System;


namespace AzureCloud.API.Models.ManagedDisks
{
    /// <summary>
    /// Inside HostPool, an unqualified Properties means the nested HostPool.Properties, not this
    /// class.
    /// </summary>
    public class Properties
    {
        public CreationData CreationData { get; set; }
        public long DiskIOPSReadWrite { get; set; }
        public long DiskMBpsReadWrite { get; set; }
        public long DiskSizeBytes { get; set; }
        public long DiskSizeGB { get; set; }
        public string DiskState { get; set; }
        public Encryption Encryption { get; set; }
        public string HyperVGeneration { get; set; }
        public EncryptionSettingsCollection EncryptionSettingsCollection { get; set; }
        public string OsType { get; set; }
        public string ProvisioningState { get; set; }
        public DateTime TimeCreated { get; set; }
        public string UniqueId { get; set; }
    }
}
