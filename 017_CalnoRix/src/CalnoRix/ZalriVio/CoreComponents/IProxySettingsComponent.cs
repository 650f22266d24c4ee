using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using ZalriVio.ConfigurationModels.Models.SharedModels;

namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// The proxy settings of the monitors' sites, looked up by key.
    /// </summary>
    public interface IProxySettingsComponent : IMultipleObjectsComponent<ProxySettingsModel>
    {
    }
}
