using ZalriVio.ConfigurationModels.Models.ColumnsLimitConfiguration;

namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// The column limits component, one object a table and column pair.
    /// </summary>
    public interface IColumnsLimitConfigurationComponent : IMultipleObjectsComponent<ColumnsLimitConfigurationItemModel>
    {
    }
}
