/*
 * Exposes a "Partition" table record's status, weight and site as typed properties on top of
 * BasePartitionDataAccessor. Getters read the record's Properties, while setters go through
 * data.AddOrUpdateProperty.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors
{
    public class PartitionDataAccessor : BasePartitionDataAccessor
    {
        public const string WeightProp = "Weight";
        public const string SiteIdProp = "SiteId";

        public PartitionDataAccessor(paRecord partition) : base(partition) { }

        public PartitionDataAccessor(string id, IRecordsDB recordsDb) : base("Partition", id, recordsDb) { }

        public PartitionStatus Status
        {
            // StatusProp comes from the base class, and the stored value is read back as the
            // PartitionStatus type.
            get => this.record.Properties[StatusProp].GetProeprtyData<PartitionStatus>();
            set => this.data.AddOrUpdateProperty(StatusProp, value);
        }

        public float Weight
        {
            get => this.record.Properties[WeightProp].GetProeprtyData<float>();
            set => this.data.AddOrUpdateProperty(WeightProp, value);
        }

        public string SiteId
        {
            get => this.record.Properties[SiteIdProp].GetStringValue();
            set => this.data.AddOrUpdateProperty(SiteIdProp, value);
        }
    }
}
