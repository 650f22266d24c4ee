/*
 * Implements the audit-details provider by asking the injected builder provider for the builder of
 * the model type and returning what that builder produces for the module name and changeset; it
 * keeps no state of its own.
 */
using System.Collections.Generic;

namespace App.Auditing.Internal;

internal class ModelAuditDetailsProvider : ZalriVio.Auditing.Interfaces.IAuditDetailsProvider
{
    private readonly IAuditDetailsBuilderProvider _builderProvider;

    public ModelAuditDetailsProvider(IAuditDetailsBuilderProvider builderProvider)
    {
        _builderProvider = builderProvider;
    }

    public IReadOnlyCollection<CalnoRix.ZalriVio.CoreComponents.Auditing.UpdateAuditDetails> GetAuditDetails<TModel>(string moduleName, ZalriVio.ConfigurationModels.Abstractions.Changeset<TModel> changeset) where TModel : class, ZalriVio.ConfigurationModels.Abstractions.ICoreKeyedModel
    {
        return _builderProvider.GetBuilder<TModel>().BuildDetails(moduleName, changeset);
    }
}
