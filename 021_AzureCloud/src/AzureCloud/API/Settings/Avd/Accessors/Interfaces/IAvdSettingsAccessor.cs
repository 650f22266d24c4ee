/*
 * Exposes the AVD settings object.
 */
using AzureCloud.API.Settings.Avd.Models;

namespace AzureCloud.API.Settings.Avd.Accessors.Interfaces
{
    public interface IAvdSettingsAccessor
    {
        AvdSettings Settings { get; }
    }
}
