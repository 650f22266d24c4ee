using ZalriVio.Horizon.API;

namespace HorizonDataServices
{
    /// <summary>
    /// Virtual centers known to the broker, reduced to their names and looked up by id.
    /// </summary>
    internal interface IGatewayDataService : IDataService<NamedValue>
    {
    }
}
