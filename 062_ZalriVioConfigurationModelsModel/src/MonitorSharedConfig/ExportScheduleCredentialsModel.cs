using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using ZalriVio.ConfigurationModels.Abstractions;

namespace ZalriVio.ConfigurationModels.Models.MonitorSharedConfig
{
    /// <summary>
    /// The folder scheduled exports are written to, and the credentials they are written with; one per monitor (resource).
    /// </summary>
    public class ExportScheduleCredentialsModel : ICoreKeyedModel, IEquatable<ExportScheduleCredentialsModel>
    {
        public static int ConfigurationVersion => 0;

        [JsonConstructor]
        public ExportScheduleCredentialsModel(
            string key,
            string resourceId,
            string keyChainId,
            string path)
        {
            Key = key;
            ResourceId = resourceId;
            KeyChainId = keyChainId;
            Path = path;
        }

        public string Key { get; private set; }

        public string ResourceId { get; private set; }

        /// <summary>
        /// Key of the shared credentials used to write to Path.
        /// </summary>
        public string KeyChainId { get; private set; }

        public string Path { get; private set; }

        public string GetKey() => ResourceId;

        public bool Equals(ExportScheduleCredentialsModel other)
        {
            if (other == null)
                return false;

            return EqualityComparer<string>.Default.Equals(Key, other.Key) &&
                   EqualityComparer<string>.Default.Equals(ResourceId, other.ResourceId) &&
                   EqualityComparer<string>.Default.Equals(KeyChainId, other.KeyChainId) &&
                   EqualityComparer<string>.Default.Equals(Path, other.Path);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ExportScheduleCredentialsModel);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = 1747568628;
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Key);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ResourceId);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(KeyChainId);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Path);
                return hashCode;
            }
        }
    }
}
