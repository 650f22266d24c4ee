/*
 * Stores per-table grid layout presets: the repository maps table names to TableLayoutCollection
 * objects, and each of those maps preset names to TableLayoutDescriptor objects.
 * AddOrGetTableLayout returns a stored preset, or seeds one from the schema factory's defaults,
 * optionally trims its columns in a special console edition mode, and stores a copy. Writes go
 * through AddTablePreset, which creates the table entry on demand and lets ApplyPreset either
 * store a renamed clone or merge into the existing preset. TryGetTableLayout and Deafult hand out
 * copies, while AddOrGetTableLayout and ApplyPreset return stored instances, so edits to those
 * change the repository.
 */
namespace CalnoRix.ZalriVio.Client.Presets
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Xml.Serialization;

    using log4net;

    using CalnoRix.Collections;
    using CalnoRix.Configuration;
    using CalnoRix.ZalriVio.Schema;

    public class ZalriVioPresetRepository
    {
        private int tablesUpdateInterval;

        private int exeAndAccountsUpdateInterval;

        public ZalriVioPresetRepository()
        {
            this.Tables = new KeyedConfigurationCollection<TableLayoutCollection>();
        }

        /// <summary>
        /// XmlSerializer neither writes nor reads these intervals, so they are not persisted with
        /// the presets.
        /// </summary>
        [XmlIgnore]
        public int TablesUpdateInterval { get => tablesUpdateInterval; set => tablesUpdateInterval = value; }

        [XmlIgnore]
        public int ExeAndAccountsUpdateInterval { get => exeAndAccountsUpdateInterval; set => exeAndAccountsUpdateInterval = value; }

        public KeyedConfigurationCollection<TableLayoutCollection> Tables { get; set; }

        /// <summary>
        /// A null or empty preset name means "Default". A missing table or preset is seeded from
        /// the factory's default collection, falling back to that table's default layout, then
        /// trimmed and stored, and the stored clone is returned. An existing preset comes back as
        /// the live stored instance.
        /// </summary>
        public TableLayoutDescriptor AddOrGetTableLayout(string tableName, string presetName = null)
        {
            if (String.IsNullOrEmpty(presetName))
            {
                presetName = "Default";
            }

            TableLayoutCollection presetCollection = null;
            TableLayoutDescriptor presetDescriptor = null;
            // When the table is missing, the preset lookup is skipped and presetDescriptor stays
            // null until the default collection fills it.
            if (!this.Tables.TryGetValue(tableName, out presetCollection) 
                || !presetCollection.PresetsForTable.TryGetValue(presetName, out presetDescriptor))
            {
                var defaultCollection = ConsoleSchemaFactory.GetDefaultTableCollection(tableName);
                if (!defaultCollection.TryGetTableLayoutDescriptor(presetName, out presetDescriptor))
                {
                    presetDescriptor = defaultCollection.Deafult;
                }

                TransformLayoutDescriptorColumnVMvare(presetDescriptor, tableName);

                return this.AddTablePreset(tableName, presetName, presetDescriptor);
            }
            else
            {
                return presetDescriptor;
            }
        }

        /// <summary>
        /// Acts only when the console edition's mode flag is set and the descriptor's own
        /// PresetName equals "Default". It then removes every column the edition lists as ignored
        /// for this table, editing the descriptor passed in, which here came from the defaults
        /// rather than the stored presets.
        /// </summary>
        private void TransformLayoutDescriptorColumnVMvare(TableLayoutDescriptor presetDescriptor, string tableName)
        {
            if (ConsoleEdition.IsConsoleInCuForVMwareHorizonMode == false)
                return;

            if ("Default".CompareTo(presetDescriptor.PresetName) != 0)
                return;

            List<string> ListOfIgnoredColumns;
            if (ConsoleEdition.GetListOfIgnoredColumnsVMwareHorizonMode().TryGetValue(tableName, out ListOfIgnoredColumns))
            {
                foreach (var itemToRemove in ListOfIgnoredColumns)
                {
                    presetDescriptor.TableDescriptor.Remove(itemToRemove);
                }
            }
        }

        /// <summary>
        /// Sets the frozen column on the stored preset in place; does nothing when the table or
        /// preset is absent.
        /// </summary>
        public void UpdateTableLayoutFrozenColumn(string tableName, string presetName, string frozenColumn)
        {
            TableLayoutCollection presetCollection = null;
            TableLayoutDescriptor presetDescriptor = null;

            if (this.Tables.TryGetValue(tableName, out presetCollection))
            {
                if (presetCollection.PresetsForTable.TryGetValue(presetName, out presetDescriptor))
                {
                    presetDescriptor.FrozenColumnName = frozenColumn;
                }
            }
        }

        /// <summary>
        /// On success the result is a Clone2 copy, so changes to it do not reach the repository;
        /// presetDescriptor is null when the table is unknown.
        /// </summary>
        public bool TryGetTableLayout(string tableName, string presetName, out TableLayoutDescriptor presetDescriptor)
        {
            presetDescriptor = null;
            TableLayoutCollection presetCollection = null;
            if (!this.Tables.TryGetValue(tableName, out presetCollection))
            {
                return false;
            }

            return this.Tables[tableName].TryGetTableLayoutDescriptor(presetName, out presetDescriptor);
        }

        /// <summary>
        /// Creates the table's collection on first use; ApplyPreset then either adds a renamed
        /// clone or merges into the existing preset.
        /// </summary>
        public TableLayoutDescriptor AddTablePreset(string tableName, string presetName, TableLayoutDescriptor tableDescriptor)
        {
            TableLayoutCollection tableCollection = null;
            if (!this.Tables.TryGetValue(tableName, out tableCollection))
            {
                this.Tables[tableName] = new TableLayoutCollection(tableName);
            }

            return this.Tables[tableName].ApplyPreset(presetName, tableDescriptor);
        }

        public bool TryGetTable(string tableName, out TableLayoutCollection tableCollection)
        {
            return this.Tables.TryGetValue(tableName, out tableCollection);
        }

        /// <summary>
        /// Merges every preset of the given collection under the collection's own TableName; a null
        /// collection or null preset map is ignored.
        /// </summary>
        public void AddTable(string tableName, TableLayoutCollection tableCollection)
        {
            if (tableCollection == null || tableCollection.PresetsForTable == null)
            {
                return;
            }
            foreach (string presetName in tableCollection.PresetsForTable.Keys)
            {
                var result = this.AddTablePreset(tableCollection.TableName, presetName, tableCollection.PresetsForTable[presetName]);
            }
        }

        /// <summary>
        /// A missing table or preset is a no-op.
        /// </summary>
        public void RemovePreset(string tableName, string presetName)
        {
            TableLayoutCollection tableCollection = null;
            if (!this.Tables.TryGetValue(tableName, out tableCollection))
            {
                return;
            }

            TableLayoutDescriptor tableDescriptor = null;
            if (!tableCollection.PresetsForTable.TryGetValue(presetName, out tableDescriptor))
            {
                return;
            }

            var result = tableCollection.PresetsForTable.Remove(presetName);
        }
    }

    public class TableLayoutCollection : IKeyedItem
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private SynchronizedDictionary<string, TableLayoutDescriptor> presetsForTable;

        private string tableName;

        public TableLayoutCollection()
        {
            this.PresetsForTable = new SynchronizedDictionary<string, TableLayoutDescriptor>();
        }

        public TableLayoutCollection(string tableName)
        {
            this.TableName = tableName;
            this.PresetsForTable = new SynchronizedDictionary<string, TableLayoutDescriptor>();
        }

        public TableLayoutCollection(string tableName, TableLayoutDescriptor defaultDesc)
            : this(tableName)
        {
            this.PresetsForTable[defaultDesc.PresetName] = defaultDesc;
        }

        public SynchronizedDictionary<string, TableLayoutDescriptor> PresetsForTable { get => presetsForTable; set => presetsForTable = value; }

        public string TableName { get => tableName; set => tableName = value; }

        /// <summary>
        /// Always a fresh object: a Clone2 copy of the stored "Default" preset, or a new empty
        /// "Default" descriptor when none is stored, so callers can edit it without touching the
        /// collection.
        /// </summary>
        public TableLayoutDescriptor Deafult
        {
            get
            {
                TableLayoutDescriptor defaultDescriptor;
                if (!PresetsForTable.TryGetValue("Default", out defaultDescriptor))
                {
                    return new TableLayoutDescriptor("Default");
                }

                return defaultDescriptor.Clone2();
            }
        }

        /// <summary>
        /// On success, tableDescriptor is a copy rather than the stored entry.
        /// </summary>
        public bool TryGetTableLayoutDescriptor(string presetName, out TableLayoutDescriptor tableDescriptor)
        {
            if (this.PresetsForTable.TryGetValue(presetName, out tableDescriptor))
            {
                tableDescriptor = tableDescriptor.Clone2();
                return true;
            }
            return false;
        }

        public bool ContainsPreset(string presetName)
        {
            if (String.IsNullOrEmpty(presetName))
            {
                presetName = "Default";
            }
            return this.PresetsForTable.ContainsKey(presetName);
        }

        /// <summary>
        /// Unlike ContainsPreset, this does not map an empty name to "Default".
        /// </summary>
        public TableLayoutDescriptor GetTableDescriptor(string presetName)
        {
            return this.PresetsForTable[presetName];
        }

        /// <summary>
        /// Stores the given descriptor itself without cloning, as SetPreset does, unlike
        /// ApplyPreset for a new name.
        /// </summary>
        public void AddPreset(string presetName, TableLayoutDescriptor tableDescriptor)
        {
            this.PresetsForTable[presetName] = tableDescriptor;
        }

        /// <summary>
        /// A new name stores a clone renamed to that name. For an existing name the stored preset
        /// is updated in place: incoming columns are cloned over, columns absent from the input are
        /// removed, and DisplayPresetName is copied, while other fields such as FrozenColumnName
        /// are kept. Example: stored columns A, B, C with incoming B, D leave B (replaced) and D.
        /// </summary>
        public TableLayoutDescriptor ApplyPreset(string name, TableLayoutDescriptor tableDescriptor)
        {
            if (String.IsNullOrEmpty(name))
            {
                name = "Default";
            }

            if (!this.PresetsForTable.ContainsKey(name))
            {
                //add new preset
                var clonedPreset = tableDescriptor.Clone2();
                clonedPreset.PresetName = name;
                this.PresetsForTable[name] = clonedPreset;
                return clonedPreset;
            }

            //apply preset fields and columns
            var currentPreset = this.PresetsForTable[name];

            foreach (var col in tableDescriptor.TableDescriptor)
            {
                currentPreset.TableDescriptor[col.Key] = col.Value.Clone();
            }

            // Collected into a list first, so the dictionary is not modified while its keys are
            // being enumerated.
            var removedCols = (from name1 in currentPreset.TableDescriptor.Keys
                               where !tableDescriptor.TableDescriptor.ContainsKey(name1)
                               select name1).ToList();

            foreach (var col in removedCols)
            {
                var result = currentPreset.TableDescriptor.Remove(col);
            }

            currentPreset.DisplayPresetName = tableDescriptor.DisplayPresetName;

            return currentPreset;
        }

        public string GetKey()
        {
            return this.TableName;
        }
             
        /// <summary>
        /// Builds a new preset with the given columns in order, replacing any preset of that name.
        /// Columns found in the default layout keep their default width at their position, and
        /// unknown columns go through the other AddColumn overloads, the first-position one with
        /// the true flag. The position counts every column, so for A, X, B with A and B known, B is
        /// placed at position 2.
        /// </summary>
        internal void CreatePresetFromColumns(string presetName, List<string> columns)
        {
            var currentPreset = this.Deafult;

            var clonedPreset = new TableLayoutDescriptor();

            int displayPosition = 0;

            foreach (var col in columns)
            {
                ColumnLayoutDescriptor colDescriptor;
                if (!currentPreset.TableDescriptor.TryGetValue(col, out colDescriptor))
                {
                    if (displayPosition == 0)
                    {
                        clonedPreset.AddColumn(col, true);
                    }
                    else
                    {
                        clonedPreset.AddColumn(col);
                    }
                }
                else
                {
                    clonedPreset.AddColumn(col, displayPosition, colDescriptor.Width);
                }

                displayPosition++;
            }

            this.PresetsForTable[presetName] = clonedPreset;
        }

        /// <summary>
        /// Copies each preset with Clone2; on an exception it logs the error and returns this same
        /// instance.
        /// </summary>
        internal TableLayoutCollection Clone()
        {
            try
            {
                var cloned = new TableLayoutCollection();
                cloned.TableName = this.TableName;
                foreach (var preset in this.PresetsForTable.Keys)
                {
                    cloned.PresetsForTable[preset] = this.PresetsForTable[preset].Clone2();
                }

                return cloned;
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Unexpected error occurred during clone table layout.\r\n{0}", General.sxEventLog.GetExceptionDescription(ex, true));
                return this;
            }
        }

        internal void SetPreset(string presetName, TableLayoutDescriptor tableDescriptor)
        {
            this.PresetsForTable[presetName] = tableDescriptor;
        }
    }
}
