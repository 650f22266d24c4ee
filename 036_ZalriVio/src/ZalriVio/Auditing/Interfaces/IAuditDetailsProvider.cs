/*
 * Turns a module name and a changeset of a keyed model into read-only audit update details.
 */
using CalnoRix.ZalriVio.CoreComponents.Auditing;
using ZalriVio.ConfigurationModels.Abstractions;
using System.Collections.Generic;
namespace ZalriVio.Auditing.Interfaces
{
    public interface IAuditDetailsProvider
    {
        IReadOnlyCollection<UpdateAuditDetails> GetAuditDetails<TModel>(string moduleName, Changeset<TModel> changeset) where TModel : class, ICoreKeyedModel;
    }
}
