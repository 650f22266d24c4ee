/*
 * Settings with a display name, a priority and two flags; only ObjectGuid has a setter.
 */
using ZalriVio.ConfigurationModels;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public interface IExtensionViaSettings
    {
        string ObjectGuid { get; set; }

        string DisplayName { get; }

        int Priority { get; }

        bool ConnectToRemoteComponent { get; }

        bool StartAgent { get; }
    }
}
