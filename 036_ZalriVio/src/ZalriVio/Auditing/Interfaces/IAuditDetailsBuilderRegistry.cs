/*
 * Declares how audit details builders are registered and looked up for each model type, plus an
 * internal provider that returns the builder for a model.
 */
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Abstractions;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
namespace ZalriVio.Auditing.Interfaces
{
    public interface IAuditDetailsBuilderRegistry
    {
        /// <summary>
        /// Follows the Try pattern: returns whether a builder for TModel was found and passes it
        /// out through builder.
        /// </summary>
        bool TryGet<TModel>(out IAuditDetailsBuilder<TModel> builder) where TModel : class, ICoreKeyedModel;

        void Register<TModel>(AuditDetailsBuilderConfig<TModel> config) where TModel : class, ICoreKeyedModel;

        void Register(IAuditDetailsBuilder builder);

        void RegisterAsExcludedFromAudit<TModel>() where TModel : class, ICoreKeyedModel;
    }
}
namespace App.Auditing.Internal
{
    using CalnoRix.ZalriVio.CoreComponents.Interfaces;
    using ZalriVio.ConfigurationModels.Abstractions;
    internal interface IAuditDetailsBuilderProvider
    {
        IAuditDetailsBuilder<TModel> GetBuilder<TModel>() where TModel : class, ICoreKeyedModel;
    }
}
