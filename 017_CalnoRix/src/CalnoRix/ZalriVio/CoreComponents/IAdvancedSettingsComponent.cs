/*
 * Single-object component holding an AdvancedSettingsModel that raises an event when the
 * independent site mode changes.
 */
using System;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public interface IAdvancedSettingsComponent : ISingleObjectComponent<AdvancedSettingsModel>
    {
        event EventHandler<IsIndependentSiteModeChangedEventArgs> IsIndependentSiteModeChanged;
    }
}
