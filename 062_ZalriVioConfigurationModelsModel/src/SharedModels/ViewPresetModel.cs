/*
 * Immutable pairing of a view name with a preset name; without an Equals override, two instances
 * compare by reference, not by their names.
 */
namespace ZalriVio.ConfigurationModels.Models.SharedModels
{
    public class ViewPresetModel
    {
        public ViewPresetModel(
            string viewName,
            string presetName)
        {
            _viewName = viewName;
            _presetName = presetName;
        }

        public string ViewName => _viewName;
        public string PresetName => _presetName;

        private readonly string _viewName;
        private readonly string _presetName;
    }
}
