/*
 * Looks up presets for a table from ConsoleSchemaFactory defaults: the set of preset names for a
 * table, and the column list of one named preset.
 */
using System.Linq;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Schema;

namespace paConsole.UI.Dialogs.Drilldowns
{
    public class ManagerViewDataProvider
        : ViewDataProvider
    {
        public ManagerViewDataProvider()
        {
        }

        public HashSet<string> GetPresetsByTable(string tableName)
        {
            var preset = ConsoleSchemaFactory.GetDefaultPresetsForTable(tableName);
            // Returns null when the factory has no presets for the table; otherwise returns the
            // preset keys as a set.
            return preset?.Keys.ToHashSet();
        }

        public List<string> GetPresetsColumns(string tableName, string presetName)
        {
            var preset = ConsoleSchemaFactory.GetDefaultPresets(tableName, presetName);
            // Returns null when the factory returns no such preset.
            return preset?.GetColumns();
        }
    }
}
