/*
 * Looks up the preset names for a table and the column list of one preset.
 */
using System.Collections.Generic;

namespace paConsole.UI.Dialogs.Drilldowns
{
  public interface ViewDataProvider
  {
    HashSet<string> GetPresetsByTable(string tableName);

    List<string> GetPresetsColumns(string tableName, string presetName);
  }
}
