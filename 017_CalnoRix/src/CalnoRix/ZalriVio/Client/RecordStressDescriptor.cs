/*
 * Holds stress settings per table, keyed by table name, plus optional folder alert settings, and
 * merges another descriptor into this one in place. SynchronizeChanges runs the table merge first
 * and then the alert merge, reusing objects that exist on both sides. The default constructor
 * leaves ByTable null, while Empty supplies an empty collection.
 */
namespace CalnoRix.ZalriVio.Client
{
    using global::FolderTreeSync;
    using CalnoRix.Collections;
    using CalnoRix.Common;
    using CalnoRix.Configuration;
    using System.Linq;

    public class RecordStressDescriptor
    {
        private KeyedConfigurationCollection<TableStressDescriptor> _byTable;
        private FolderAlertSettings _alertSettings;
        public RecordStressDescriptor()
        {
        }

        public static RecordStressDescriptor Empty
        {
            get
            {
                return new RecordStressDescriptor() { ByTable = new KeyedConfigurationCollection<TableStressDescriptor>() };
            }
        }

        [ConfigElement(AuditName = "Stress Settings", IsCollection = true)]
        public KeyedConfigurationCollection<TableStressDescriptor> ByTable
        {
            get { return this._byTable; }
            set { this._byTable = value; }
        }

        [ConfigElement(Category = "CounterStressSettings")]
        public FolderAlertSettings AlertSettings
        {
            get { return this._alertSettings; }
            set { this._alertSettings = value; }
        }

        /// <summary>
        /// Returns false as soon as any counter of any table has at least one setting. It also
        /// returns false whenever alert settings exist at all, even if every level inside them is
        /// null. Each counter's CountersStressSettings is read without a null check.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (this.ByTable != null)
                {
                    foreach (TableStressDescriptor tblStressSetting in this.ByTable.Values)
                    {
                        if (tblStressSetting.CountersStress != null)
                        {
                            foreach (CounterStressDescriptorEx CounterStress in tblStressSetting.CountersStress.Values)
                            {
                                if (CounterStress.CountersStressSettings.Count > 0)
                                    return false;
                            }
                        }
                    }
                }
                if (this.AlertSettings != null)
                    return false;

                return true;
            }
        }

        public RecordStressDescriptor Clone()
        {
            return ConfigManager.CloneElement<RecordStressDescriptor>(this);
        }

        /// <summary>
        /// other must not be null, since its ByTable and AlertSettings are read directly.
        /// </summary>
        public void SynchronizeChanges(RecordStressDescriptor other)
        {
            this._synchronizeByTable(other.ByTable);
            this._synchronizeAlertSettings(other.AlertSettings);
        }

        /// <summary>
        /// For this {A,B} and other {B,C}, B is updated in place and C is added as a clone; both
        /// collections are then passed to RemoveKeysNotIn, which handles A. A null or empty other
        /// clears this collection first.
        /// </summary>
        private void _synchronizeByTable(KeyedConfigurationCollection<TableStressDescriptor> otherByTable)
        {
            if (this.ByTable == null)
                this.ByTable = new KeyedConfigurationCollection<TableStressDescriptor>();

            if (otherByTable == null || !otherByTable.Any())
                this.ByTable.Clear();
            else
            {
                foreach (TableStressDescriptor otherTable in otherByTable.Values)
                {
                    TableStressDescriptor myExistingTable = null;
                    if (this.ByTable.TryGetValue(otherTable.GetKey(), out myExistingTable))
                    {
                        myExistingTable.SynchronizeChanges(otherTable);
                    }
                    else
                        this.ByTable.Add(otherTable.Clone());
                }
            }

            KeyedConfigurationExtensions.RemoveKeysNotIn<TableStressDescriptor>(this.ByTable, otherByTable);
        }

        /// <summary>
        /// Three cases: with nothing here, this takes a clone of the other (or null). When both are
        /// present, this one is synced in place. A value present only here is dropped.
        /// </summary>
        private void _synchronizeAlertSettings(FolderAlertSettings otherAlertSettings)
        {
            if (this.AlertSettings == null)
                this.AlertSettings = otherAlertSettings?.Clone();
            else if (otherAlertSettings != null)
                this.AlertSettings.SynchronizeChanges(otherAlertSettings);
            else
                this.AlertSettings = null;
        }

        /// <summary>
        /// When ByTable is null, returns false with table set to null instead of throwing.
        /// </summary>
        public bool TryGetTable(string tableName, out TableStressDescriptor table)
        {
            table = null;
            if (this.ByTable == null)
                return false;

            return this.ByTable.TryGetValue(tableName, out table);
        }

        /// <summary>
        /// Uses the indexer, so a table with the same name replaces the stored one. ByTable is
        /// created on first use.
        /// </summary>
        public void Add(TableStressDescriptor table)
        {
            if (this.ByTable == null)
                this.ByTable = new KeyedConfigurationCollection<TableStressDescriptor>();

            this.ByTable[table.GetKey()] = table;
        }
    }
}
