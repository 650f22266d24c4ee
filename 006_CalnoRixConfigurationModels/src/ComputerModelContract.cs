/*
 * Describes a computer's configuration for two serializers. protobuf-net writes each property by
 * its ProtoMember number. Json.NET skips the [JsonIgnore] members and renames or translates the
 * rest through AuditJsonConverter. GetKey uses Name as the identity. The audit members work out
 * the object type from ExtensionGuid and a folder path from ParentGuid.
 */
using ProtoBuf;
using CalnoRix.Configuration.Audit;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.Core;
using CalnoRix.Core.Auditing;
using CalnoRix.Services;
using System;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.Auditing;

namespace CalnoRix.Configuration.Models
{
    /// <summary>
    /// The ProtoMember numbers identify fields in the binary form, so changing or reusing a number
    /// stops existing data from reading back correctly.
    /// </summary>
    [ProtoContract]
    public class ComputerModelContract : IConfigurationContract, IConfigurationAuditElement
    {
        [ProtoMember(1)]
        [JsonIgnore]
        public bool InstallMode { get; set; }
        [ProtoMember(2)]
        [JsonIgnore]
        public ushort DeploymentStatus { get; set; }
        [ProtoMember(3)]
        public string Description { get; set; }
        [ProtoMember(4)]
        public string DomainDnsName { get; set; }
        /// <summary>
        /// In JSON the stored int is written through a translator for the InheritYesNo enum rather
        /// than as a bare number.
        /// </summary>
        [ProtoMember(5)]
        [JsonConverter(typeof(AuditJsonConverter<EnumValTranslator<InheritYesNo>>))] 
        public int ExcludedFromMonitor { get; set; }
        [ProtoMember(6)]
        [JsonIgnore]
        public int FrameworkTypeCode { get; set; }
        [ProtoMember(7)]
        [JsonIgnore]
        public short FrameworkVersionSp { get; set; }
        [ProtoMember(8)]
        public int Port { get; set; }
        [ProtoMember(9)]
        [JsonIgnore]
        public string NetBios { get; set; }
        [ProtoMember(10)]
        [JsonIgnore]
        public string ObjectGuid { get; set; }
        /// <summary>
        /// In JSON, ParentGuid appears under the name "FolderPath", and its value is translated by
        /// the folder-path translator.
        /// </summary>
        [ProtoMember(11)]
        [JsonProperty(PropertyName = "FolderPath")]
        [JsonConverter(typeof(AuditJsonConverter<IFolderPathTranslator>))]
        public string ParentGuid { get; set; }
        [ProtoMember(12)]
        [JsonIgnore]
        public string Name { get; set; }
        [ProtoMember(13)]
        [JsonIgnore]
        public long UpdateTimestamp { get; set; }
        [ProtoMember(14)]
        [JsonIgnore]
        public bool IsDeleted { get; set; }
        /// <summary>
        /// SiteId is written to JSON as "Site", with its value passed through the site-name
        /// translator.
        /// </summary>
        [ProtoMember(15)]
        [JsonProperty (PropertyName = "Site")]
        [JsonConverter(typeof(AuditJsonConverter<ISiteNameTranslator>))]
        public string SiteId { get; set; }
        [ProtoMember(16)]
        [JsonIgnore]
        public string UserName { get; set; }
        [ProtoMember(17)]
        [JsonIgnore]
        public int ComputerTypeCode { get; set; }
        [ProtoMember(18)]
        [JsonConverter(typeof(AuditJsonConverter<ILDCNameTranslator>))]
        [JsonProperty("LDC Name")]
        public string ExtensionGuid { get; set; }
        [ProtoMember(19)]
        [JsonIgnore]
        public int Weight { get; set; }
        [ProtoMember(20)]
        [JsonIgnore]
        public string KeyChainItemKey { get; set; }
        [ProtoMember(21)]
        [JsonIgnore]
        public int Id { get; set; }
        [ProtoMember(22)]
        [JsonIgnore]
        public double PreferredWeight { get; set; }
        /// <summary>
        /// This is nullable, so null stays distinct from any real UTC time.
        /// </summary>
        [ProtoMember(23)]
        [JsonIgnore]
        public DateTime? MissedInEucSinceDateTimeUtc { get; set; }
        [ProtoMember(24)]
        [JsonIgnore]
        public int FrameworkReleaseNumber { get; set; }

        /// <summary>
        /// A null Name gives a null key.
        /// </summary>
        public string GetKey()
        {
            return Name;
        }
        #region IConfigurationAduitElelment
        [JsonIgnore]
        public string ObjectType => Type;
        [JsonIgnore]
        public string Type
        {
            get
            {
                // For example, ExtensionGuid "abc" gives "Linux Machine", while null or "" gives
                // "Machine".
                if (!string.IsNullOrEmpty(ExtensionGuid))
                    return ("Linux Machine");
                else
                {
                    return ("Machine");
                }
            }
        }
        [JsonIgnore]
        public string ObjectPath
        {
            get
            {
                // The translator is looked up on every read. A null result from GetVal or from
                // ToString becomes an empty string.
                return ServiceDirector.GetService<IFolderPathTranslator>().GetVal(ParentGuid)?.ToString() ?? "";
            }
        }
        /// <summary>
        /// sName returns Name and is kept out of JSON like the other audit members.
        /// </summary>
        [JsonIgnore]
        public string sName => Name;
        #endregion
    }
}
