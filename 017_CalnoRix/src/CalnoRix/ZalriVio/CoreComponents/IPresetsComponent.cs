/*
 * Declares a presets store whose full collection is readable and whose single presets are found by
 * table name plus preset name. Add, Update and Remove are each asynchronous, with a matching event
 * carrying PresetEventArgs.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Models.Presets;
using CalnoRix.ZalriVio.CoreAdapter;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public interface IPresetsComponent
    {
        IReadOnlyCollection<PresetModel> Presets { get; }

        PresetModel GetPreset(string tableName, string presetName);

        event EventHandler<PresetEventArgs> PresetAdded;
        event EventHandler<PresetEventArgs> PresetUpdated;
        event EventHandler<PresetEventArgs> PresetRemoved;

        Task Add(PresetModel preset);
        Task Update(PresetModel preset);
        Task Remove(PresetModel preset);
    }
}
