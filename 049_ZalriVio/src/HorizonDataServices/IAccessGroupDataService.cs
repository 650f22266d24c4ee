using ZalriVio.Horizon.API;

namespace HorizonDataServices
{
    /// <summary>
    /// Local access groups, reduced to id and name.
    /// </summary>
    internal interface IAccessGroupDataService : IDataService<NamedReference>
    {
    }
}
