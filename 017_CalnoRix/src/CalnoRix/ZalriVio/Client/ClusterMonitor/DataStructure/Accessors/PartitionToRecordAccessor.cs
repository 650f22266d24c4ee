/*
 * Exposes a "PartitionToRecord" row's item type, weight and name as typed properties on top of
 * BasePartitionDataAccessor. Getters read the record's Properties, while setters go through
 * data.AddOrUpdateProperty.
 */
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors
{
    public class PartitionToRecordAccessor : BasePartitionDataAccessor
    {
        public const string ItemTypeProp = "ItemType";
        public const string WeightProp = "Weight";
        public const string NameProp = "Name";

        public PartitionToRecordAccessor(paRecord record) : base(record) { }

        public PartitionToRecordAccessor(string id, IRecordsDB recordsDb) : base("PartitionToRecord", id, recordsDb) { }

        public eItemType ItemType
        {
            // The stored value is converted to the eItemType enum by GetProeprtyData.
            get => this.record.Properties[ItemTypeProp].GetProeprtyData<eItemType>();
            set => this.data.AddOrUpdateProperty(ItemTypeProp, value);
        }

        public float Weight
        {
            get => this.record.Properties[WeightProp].GetProeprtyData<float>();
            set => this.data.AddOrUpdateProperty(WeightProp, value);
        }

        public string Name
        {
            get => this.record.Properties[NameProp].GetStringValue();
            set => this.data.AddOrUpdateProperty(NameProp, value);
        }
    }
}
