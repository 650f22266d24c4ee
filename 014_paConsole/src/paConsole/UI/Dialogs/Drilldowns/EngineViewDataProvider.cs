/*
 * Serves preset data from the engine's presets manager through ViewDataProvider, giving drilldown
 * views the preset names for a table and one preset's column names.
 */
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Presets;
using System.Collections.Generic;
using System.Linq;

namespace paConsole.UI.Dialogs.Drilldowns
{
    public class EngineViewDataProvider : ViewDataProvider
    {
        paConsoleEngine _engine;

        public EngineViewDataProvider(paConsoleEngine engine)
        {
            _engine = engine;
        }

        public HashSet<string> GetPresetsByTable(string tableName)
        {
            // Yields null instead of throwing when the engine, manager or preset map is null.
            return _engine?.PresetsManager?.GetAllPresetsForTable(tableName)?.Keys?.ToHashSet();
        }

        public List<string> GetPresetsColumns(string tableName, string presetName)
        {
            // Keeps only each column's Name, in the manager's order.
            return _engine?.PresetsManager?.GetPresetsColumns(tableName, presetName)?.Select(x => x.Name)?.ToList();
        }
    }
}
