/*
 * A configuration entry for one table, keyed by TableName, holding a keyed collection of counter
 * stress descriptors. TableName is the member of the CounterStressTable uniqueness restriction,
 * and both constructors start with an empty counter collection. SynchronizeChanges merges another
 * table's counters into this one the same way RecordStressDescriptor merges tables: it updates
 * matches in place, adds clones, then calls RemoveKeysNotIn.
 */
namespace CalnoRix.ZalriVio.Client
{
    using global::FolderTreeSync;
    using CalnoRix.Configuration;

    [UniqueRestriction("CounterStressTable", ErrorDescription = "There is already stress settings for this table")]
    public class TableStressDescriptor : IKeyedItem
    {
        private string _tableName;
        private CounterStressDescriptorExCollection _countersStress;

        public TableStressDescriptor()
        {
            this.CountersStress = new CounterStressDescriptorExCollection();
        }

        public TableStressDescriptor(string name)
        {
            this.TableName = name;
            this.CountersStress = new CounterStressDescriptorExCollection();
        }

        [ConfigAttribute(NotNull = true, IsCollectionKey = true, AuditName = "TableName", IsShouldAudit = true)]
        [RestrictionMember("CounterStressTable")]
        public string TableName
        {
            get { return this._tableName; }
            set { this._tableName = value; }
        }

        [ConfigElement(AuditName = "Stress Settings", IsCollection = true)]
        public CounterStressDescriptorExCollection CountersStress
        {
            get { return this._countersStress; }
            set { this._countersStress = value; }
        }

        /// <summary>
        /// Returns TableName, the same member flagged IsCollectionKey, so collections of tables are
        /// keyed by name.
        /// </summary>
        public string GetKey()
        {
            return TableName;
        }

        public void SynchronizeChanges(TableStressDescriptor otherTable)
        {
            if (this.CountersStress == null)
                this.CountersStress = new CounterStressDescriptorExCollection();

            // A null source or a null counter collection clears this one and returns early, which
            // also keeps the last line from dereferencing a null otherTable. An empty but non-null
            // collection instead passes through the loop without changes and reaches
            // RemoveKeysNotIn.
            if (otherTable?.CountersStress == null)
            {
                this.CountersStress.Clear();
                return;
            }
            else
            {
                foreach (CounterStressDescriptorEx otherCounter in otherTable.CountersStress.Values)
                {
                    CounterStressDescriptorEx myExistingCounters = null;
                    if (this.CountersStress.TryGetValue(otherCounter.GetKey(), out myExistingCounters))
                    {
                        myExistingCounters.SynchronizeChanges(otherCounter);
                    }
                    else
                        this.CountersStress.Add(otherCounter.Clone());
                }
            }

            KeyedConfigurationExtensions.RemoveKeysNotIn<CounterStressDescriptorEx>(this.CountersStress, otherTable.CountersStress);
        }

        public TableStressDescriptor Clone()
        {
            return ConfigManager.CloneElement<TableStressDescriptor>(this);
        }
    }
}
