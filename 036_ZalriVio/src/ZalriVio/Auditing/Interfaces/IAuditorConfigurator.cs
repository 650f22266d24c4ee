/*
 * A per-model configurator returns the builder configuration that the registry's generic Register
 * accepts.
 */
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Abstractions;
namespace ZalriVio.Auditing.Interfaces
{
    public interface IAuditorConfigurator<TModel> where TModel : class, ICoreKeyedModel
    {
        AuditDetailsBuilderConfig<TModel> Configure();
    }
}
