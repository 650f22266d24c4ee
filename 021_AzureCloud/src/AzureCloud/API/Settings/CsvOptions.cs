using App;
using AzureCloud.API.Settings.Avd.Accessors.Interfaces;
using AzureCloud.API.Settings.Avd.Models;

namespace AzureCloud.API.Settings
{
    /// <summary>
    /// The virtual desktop settings of one connection: collection is on unless the connection
    /// turns it off, and each level can be turned off under the AVD Data Collection key.
    /// </summary>
    public sealed class CsvOptions : IAvdSettingsAccessor
    {
        public CsvOptions(bool isAvdCollectionDisabled)
        {
            Settings = new AvdSettings
            {
                IsAvdEnabledByConfiguration = !isAvdCollectionDisabled,
                IsAvdEnabledByRegistry = !IsSet(Registry.CollectionKeys.CollectionValueNames.DisableAvdCollection),
                IsWorkspacesEnabled = !IsSet(Registry.CollectionKeys.CollectionValueNames.DisableAvdWorkspacesCollection),
                IsApplicationGroupsEnabled = !IsSet(Registry.CollectionKeys.CollectionValueNames.DisableAvdApplicationGroupsCollection),
                IsRemoteAppsEnabled = !IsSet(Registry.CollectionKeys.CollectionValueNames.DisableAvdRemoteAppsCollection),
                IsHostPoolsEnabled = !IsSet(Registry.CollectionKeys.CollectionValueNames.DisableAvdHostPoolsCollection),
                IsSessionHostsEnabled = !IsSet(Registry.CollectionKeys.CollectionValueNames.DisableAvdSessionHostsCollection),
                IsUserSessionsEnabled = !IsSet(Registry.CollectionKeys.CollectionValueNames.DisableAvdUserSessionsCollection),
            };
        }

        public AvdSettings Settings { get; }

        private static bool IsSet(string valueName)
        {
            return RegistryReader.Instance.ReadRegistryValue(Registry.CollectionKeys.CollectionPath, valueName, 0) != 0;
        }
    }
}
