/*
 * Answers preset lookups for a table by delegating to the assigned OrganizationPresetsManager,
 * returning either one preset's column names or the names of all presets. While PresetManager is
 * unassigned, both methods return empty arrays.
 */
namespace CalnoRix.ZalriVio.Client.Presets
{
    using System.Linq;

    public class PresetResolver : IPresetResolver
    {
        public PresetResolver()
        {
        }

        public OrganizationPresetsManager PresetManager { get; set; }

        public string[] ResolvePreset(string table, string preset)
        {
            var manager = PresetManager;
            if (manager == null) return new string[0];
            return manager.GetPresetsColumns(table, preset).Select(d => d.Name).ToArray();
        }

        public string[] GetTablePresets(string table)
        {
            var manager = PresetManager;
            if (manager == null) return new string[0];
            return manager.GetAllPresetsForTable(table).Keys.ToArray();
        }
    }
}
