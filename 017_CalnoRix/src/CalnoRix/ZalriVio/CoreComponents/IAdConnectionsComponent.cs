/*
 * Multiple-object component of ADConnectionModel that also exposes a single primary connection as
 * a property.
 */
using System.Security.Authentication;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using CalnoRix.ZalriVio.Config.Interfaces;
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public interface IAdConnectionsComponent : IMultipleObjectsComponent<ADConnectionModel>
    {
        ADConnectionModel PrimaryAdConnection { get; }
    }
}
