/*
 * Returns string arrays for a table's presets and for one named preset.
 */
namespace CalnoRix.ZalriVio.Client.Presets
{
    public interface IPresetResolver
    {
        string[] ResolvePreset(string table, string preset);
        string[] GetTablePresets(string table);
    }
}
