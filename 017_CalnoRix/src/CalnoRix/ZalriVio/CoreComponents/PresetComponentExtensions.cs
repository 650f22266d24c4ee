/*
 * Converts column presets between the core PresetModel, the legacy ViewPresetConfiguration and a
 * diff form, PresetChangesModel, that is recorded against a built-in preset. Built-in presets come
 * from the schema factory's default presets for each supported table, skipping any named "Custom"
 * or flagged as custom, and are grouped by table and then by preset name. A lazily built read-only
 * copy backs all the lookup helpers. GetBuiltInPresets builds a fresh mutable copy instead.
 * ToCoreChanges derives added and removed columns relative to the built-in column list, and
 * ToCorePreset replays them onto that list.
 */
using ZalriVio.ConfigurationModels.Models.Presets;
using PresetChanges = ZalriVio.ConfigurationModels.Models.Presets.PresetChanges;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections.Generic;
using System.Linq;


namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// Converters for: <see cref="ZalriVio.ConfigurationModels.Models.Presets.PresetModel"/>
    /// </summary>
    public static class PresetComponentExtensions
    {
        /// <summary>
        /// Built on the first read of BuiltInPresets, and then reused for the life of the process;
        /// Lazy's default mode runs the factory only once, even across threads.
        /// </summary>
        private static readonly Lazy<IReadOnlyDictionary<string, IReadOnlyDictionary<string, PresetModel>>> _builtInPresets =
            new Lazy<IReadOnlyDictionary<string, IReadOnlyDictionary<string, PresetModel>>>(GetBuiltInPresetsForTablesReadOnlyImpl);

        /// <summary>
        /// Copies the name and a new list of the columns into a new legacy configuration.
        /// </summary>
        public static ViewPresetConfiguration ToLegacy(this PresetModel preset)
        {
            ViewPresetConfiguration result = new ViewPresetConfiguration() { PresetName = preset.PresetName };
            result.SetColumns(preset.Columns.ToList());

            return result;
        }

        /// <summary>
        /// Overwrites the name and columns of an existing legacy configuration in place, rather
        /// than creating a new one.
        /// </summary>
        public static void FillLegacy(this ViewPresetConfiguration config, PresetModel preset)
        {
            config.PresetName = preset.PresetName;
            config.SetColumns(preset.Columns.ToList());
        }

        /// <summary>
        /// The table name comes from the caller and is not read from the legacy configuration.
        /// </summary>
        public static PresetModel ToCore(this ViewPresetConfiguration preset, string table)
        {
            return new PresetModel(table, preset.PresetName, preset.GetColumns());
        }

        public static PresetChangesModel ToCoreChanges(this PresetModel currentPreset)
        {
            var addedColumns = new List<PresetChanges.AddedColumnModel>();
            var builtInPreset = currentPreset.GetBuiltInPreset();

            // Maps each built-in column to its last index, so a duplicated name keeps its later
            // position; for example [A,B,C] gives {A:0,B:1,C:2}. It is null when the preset is not
            // built-in.
            var originalIndicesOfColumns = builtInPreset?.Columns?.Select((item, index) => (name: item, index))?.GroupBy(_ => _.name)?.ToDictionary(_ => _.Key, _ => _.Last().index);

            for (int i = 0; i < currentPreset.Columns.Count; i++)
            {
                var column = currentPreset.Columns.ElementAt(i);
                
                // A column counts as added when there is no built-in preset, when the built-in
                // preset lacks it, or when it sits at a different index. With built-in [A,B,C] and
                // current [A,C], C at index 1 (not 2) gives the change (C,1).
                if (originalIndicesOfColumns == null || !originalIndicesOfColumns.TryGetValue(column, out var originalIndexOfColumn) || originalIndexOfColumn != i)
                {
                    addedColumns.Add(new PresetChanges.AddedColumnModel(column, i));
                }
            }


            // Distinct built-in columns that are absent from the current preset; B in the example
            // above.
            var columnsThatWereRemoved = builtInPreset?.Columns.Except(currentPreset.Columns) ?? Enumerable.Empty<string>();


            var removedColumns = new HashSet<string>(columnsThatWereRemoved);

            // A moved built-in column is also marked as removed, so that ToCorePreset deletes it
            // from its old spot before inserting it again. In the example, removed {B,C} plus
            // added (C,1) replays [A,B,C] to [A], then to [A,C].
            if (originalIndicesOfColumns is not null)
            {
                foreach (var newColumn in addedColumns)
                {
                    if (originalIndicesOfColumns.ContainsKey(newColumn.Name))
                    {
                        //column added to "shift" column in system built in presets
                        if (!removedColumns.Contains(newColumn.Name))
                        {
                            removedColumns.Add(newColumn.Name);
                        }
                    }
                }
            }

            var removedColumnsList = removedColumns.ToList();

            return new PresetChangesModel(currentPreset.TableName, currentPreset.PresetName, addedColumns, removedColumnsList);
        }

        public static PresetModel ToCorePreset(this PresetChangesModel changes)
        {
            // For a non-built-in preset this starts empty, so every column must come from
            // AddedColumns.
            var originalColumns = changes.GetBuiltInPreset()?.Columns?.ToList() ?? new List<string>();

            foreach (var removedColumn in changes.RemovedColumns)
            {
                // List.Remove deletes only the first match of a duplicated name.
                originalColumns.Remove(removedColumn);
            }

            // Ascending index order lets each insert land at its final position, because later
            // inserts account for the earlier ones.
            foreach (var addedColumn in changes.AddedColumns.OrderBy(_ => _.Index))
            {
                // An index past the end is clamped, so the column is appended instead of throwing.
                originalColumns.Insert(Math.Min(originalColumns.Count, addedColumn.Index), addedColumn.Name);
            }

            return new PresetModel(changes.TableName, changes.PresetName, originalColumns);
        }

        private static IEnumerable<PresetModel> GetBuiltInPresetsForTablesImpl()
        {
            foreach (var tableName in ConsoleSchemaFactory.PresetsSupported)
            {
                // The cast requires the factory to return a SynchronizedDictionary.
                var presets = ((SynchronizedDictionary<string, ViewPresetConfiguration>)ConsoleSchemaFactory.GetDefaultPresetsForTable(tableName)).Values;
                foreach (var preset in presets)
                {
                    if (preset.PresetName.Equals("Custom", StringComparison.OrdinalIgnoreCase) ||
                    preset.IsCustomPreset)
                    {
                        continue;
                    }

                    yield return preset.ToCore(tableName);
                }
            }
        }

        private static IDictionary<string, IDictionary<string, PresetModel>> GetBuiltInPresetsForTablesImpl2()
        {
            // Grouping by table and keying by preset name means a repeated name within one table
            // makes ToDictionary throw.
            return GetBuiltInPresetsForTablesImpl()
                .GroupBy(_ => _.TableName)
                .ToDictionary(_ => _.Key, _ => (IDictionary<string, PresetModel>)_.ToDictionary(_ => _.PresetName));
        }

        private static IReadOnlyDictionary<string, IReadOnlyDictionary<string, PresetModel>> GetBuiltInPresetsForTablesReadOnlyImpl()
        {
            return GetBuiltInPresetsForTablesImpl()
                .GroupBy(_ => _.TableName)
                .ToDictionary(_ => _.Key, _ => (IReadOnlyDictionary<string, PresetModel>)_.ToDictionary(_ => _.PresetName));
        }

        public static IReadOnlyDictionary<string, IReadOnlyDictionary<string, PresetModel>> BuiltInPresets => _builtInPresets.Value;

        /// <summary>
        /// Each call re-enumerates the schema, so edits to the result do not reach BuiltInPresets.
        /// </summary>
        public static IDictionary<string, IDictionary<string, PresetModel>> GetBuiltInPresets()
        {
            return GetBuiltInPresetsForTablesImpl2();
        }

        /// <summary>
        /// Both keys use the default case-sensitive string comparison.
        /// </summary>
        public static bool IsBuiltInPreset(string table, string preset)
        {
            if (BuiltInPresets.ContainsKey(table))
            {
                return BuiltInPresets[table].ContainsKey(preset);
            }

            return false;
        }

        public static bool IsBuiltInPreset(this PresetModel preset)
        {
            return IsBuiltInPreset(preset.TableName, preset.PresetName);
        }
        public static bool IsBuiltInPreset(this PresetChangesModel preset)
        {
            return IsBuiltInPreset(preset.TableName, preset.PresetName);
        }

        /// <summary>
        /// Returns null for an unknown table or preset, so a null result marks a preset that is not
        /// built-in.
        /// </summary>
        public static PresetModel? GetBuiltInPreset(string table, string preset)
        {
            if (!IsBuiltInPreset(table, preset))
            {
                return null;
            }

            return BuiltInPresets[table][preset];
        }

        public static PresetModel? GetBuiltInPreset(this PresetModel preset)
        {
            return GetBuiltInPreset(preset.TableName, preset.PresetName);
        }
        public static PresetModel? GetBuiltInPreset(this PresetChangesModel preset)
        {
            return GetBuiltInPreset(preset.TableName, preset.PresetName);
        }
    }
}
