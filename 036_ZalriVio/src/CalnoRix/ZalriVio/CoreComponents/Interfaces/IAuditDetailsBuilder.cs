using ZalriVio.ConfigurationModels.Abstractions;

using CalnoRix.ZalriVio.CoreComponents.Auditing;

using System.Collections.Generic;

namespace CalnoRix.ZalriVio.CoreComponents.Interfaces
{
    public interface IAuditDetailsBuilder<TModel> : IAuditDetailsBuilder where TModel : class, ICoreKeyedModel
    {
        /// <summary>
        /// Produces the audit entries for one changeset, tagged with the module name.
        /// </summary>
        IReadOnlyCollection<UpdateAuditDetails> BuildDetails(string moduleName, Changeset<TModel> changeset);
    }
}
