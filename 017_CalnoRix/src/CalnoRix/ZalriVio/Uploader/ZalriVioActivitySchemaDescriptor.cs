using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using CalnoRix.ZalriVio.Uploader.DataContracts;
using ZalriVioEntityInfo = CalnoRix.ZalriVio.Client.Streaming.DataTypes.ZalriVioEntityInfo;

namespace CalnoRix.ZalriVio.Uploader
{
    /// <summary>
    /// The activity schema of an organization as the uploader service sends it: the entities and
    /// their fields, the input tables (plain, conditional and versioned), how tables map to
    /// entities, blacklists, value mappings, counter formats and tags.
    /// </summary>
    [DataContract]
    public class ZalriVioActivitySchemaDescriptor
    {
        /// <summary>
        /// A new instance on each read, with empty collections and an empty schema version.
        /// </summary>
        public static ZalriVioActivitySchemaDescriptor Empty
        {
            get
            {
                return new ZalriVioActivitySchemaDescriptor
                {
                    SchemaVersion = SchemaVersion.Empty,
                    EntityMapping = new Collection<ZalriVioEntityInfo>(),
                    ConditionalEntityMapping = new Collection<ZalriVioEntityInfo>(),
                    InputTables = new Collection<InputTableInfo>(),
                    ConditionalInputTables = new Collection<InputTableInfo>(),
                    VersionedInputTables = new Collection<InputTableInfo>(),
                    InputTablesMap = new Collection<InputTableMappingForEntity>(),
                    BlackListEntities = new Collection<ZalrivioBlackListEntityInfo>(),
                    TablesValuMapping = new Collection<TableValuMappingInfo>()
                };
            }
        }

        [DataMember]
        public SchemaVersion SchemaVersion { get; set; }

        [DataMember]
        public Collection<ZalriVioEntityInfo> EntityMapping { get; set; }

        [DataMember]
        public Collection<ZalriVioEntityInfo> ConditionalEntityMapping { get; set; }

        [DataMember]
        public Collection<InputTableInfo> InputTables { get; set; }

        [DataMember]
        public Collection<InputTableInfo> ConditionalInputTables { get; set; }

        [DataMember]
        public Collection<InputTableInfo> VersionedInputTables { get; set; }

        [DataMember]
        public Collection<InputTableMappingForEntity> InputTablesMap { get; set; }

        [DataMember]
        public Collection<ZalrivioBlackListEntityInfo> BlackListEntities { get; set; }

        [DataMember]
        public Collection<TableValuMappingInfo> TablesValuMapping { get; set; }

        [DataMember]
        public CountersAggrigationFormats CountersFormats { get; set; }

        [DataMember]
        public SpeicialTags Tags { get; set; }
    }
}
