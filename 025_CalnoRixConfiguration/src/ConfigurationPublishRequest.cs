/*
 * Carries a configuration object for publishing, keeping the live object for local use and a
 * compressed copy for data-contract serialization. Compress passes the object to
 * UpdateVersionDescriptor, then writes it into fresh CompressedData. Decompress reads it back when
 * data is present. PrepareForSubmission prepares the object with the renderer before the checksum
 * is read from that renderer.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.Configuration.Security;

namespace CalnoRix.Configuration
{
    [DataContract]
    public class ConfigurationPublishRequest : ConfigurationRequest, ICompressesData, IProtectedDataHolder
    {
        public ConfigurationPublishRequest()
        {
        }

        /// <summary>
        /// Neither a data member nor XML-serialized, so the object crosses the wire only inside
        /// CompressedData.
        /// </summary>
        [XmlIgnore]
        public ConfigurationBaseObject ConfigurationObject { get; set; }

        [DataMember]
        public CompressedData CompressedData { get; set; }

        [DataMember]
        public bool OverrideExisting { get; set; }

        [DataMember]
        public string CheckSum { get; set; }

        [DataMember]
        public ModelData[] ModelsData { get; set; }

        public void Compress()
        {
            if (ConfigurationObject != null)
            {
                UpdateVersionDescriptor(ConfigurationObject);

                // Each call replaces earlier compressed data; with a null object the old data is
                // kept.
                CompressedData = new CompressedData();
                CompressedData.WriteObject(ConfigurationObject);
            }
        }

        public void Decompress()
        {
            if (CompressedData == null)
            {
                // Leaves ConfigurationObject unchanged when no data was received.
                return;
            }

            ConfigurationObject = CompressedData.ReadOject<ConfigurationBaseObject>();
        }

        public void PrepareForSubmission(IDataRenderProvider renderer)
        {
            if (ConfigurationObject != null)
            {
                this.ConfigurationObject.PrepareForSubmission(renderer);
            }

            // Read after the object is prepared, and even when no object is set.
            CheckSum = renderer.GetCheckSum();
        }

        public void ParseProtectedData(CalnoRix.Configuration.Security.IDataRenderProvider renderer)
        {
            // Skipped when no object is set, such as before Decompress fills it.
            if (ConfigurationObject != null)
            {
                ConfigurationObject.ParseProtectedData(renderer);
            }
        }
    }
}
