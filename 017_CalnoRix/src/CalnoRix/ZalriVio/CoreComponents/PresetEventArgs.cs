/*
 * Event payload for a single preset; the constructor rejects null, so Preset is never null.
 */
using ZalriVio.ConfigurationModels.Models.Presets;
using System;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class PresetEventArgs : EventArgs
    {
        public PresetEventArgs(PresetModel preset)
        {
            this.Preset = preset ?? throw new ArgumentNullException(nameof(preset));
        }

        public PresetModel Preset { get; }
    }
}
