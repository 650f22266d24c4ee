/*
 * Immutable configuration record whose root and version identifiers, checksum, content type and
 * descriptor are set once by the constructor, keyed by its root identifier.
 */
namespace ZalriVio.ConfigurationModels.Models.Sba
{
    using Abstractions;
    using Common.Enums;

    public class SbaModel : ICoreKeyedModel
    {
        /// <summary>
        /// Static, so the value 10 is shared by all instances, unlike the per-object VersionId.
        /// </summary>
        public static int ConfigurationVersion => 10;

        public SbaModel(System.Guid rootId, System.Guid versionId, string checkSum, ConfigurationContentType contentType, SbaDescriptorModel descriptor)
        {
            RootId = rootId;
            VersionId = versionId;
            CheckSum = checkSum;
            ContentType = contentType;
            Descriptor = descriptor;
        }

        public System.Guid RootId { get; }
        public System.Guid VersionId { get; }
        public string CheckSum { get; }
        public ConfigurationContentType ContentType { get; }
        public SbaDescriptorModel Descriptor { get; }
        /// <summary>
        /// The key uses only RootId, so two models that differ only in VersionId produce the same
        /// key.
        /// </summary>
        public string GetKey()
        {
            return RootId.ToString();
        }
    }
}
