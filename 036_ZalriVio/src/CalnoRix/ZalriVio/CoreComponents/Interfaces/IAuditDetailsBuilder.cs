using ZalriVio.ConfigurationModels.Abstractions;

using CalnoRix.ZalriVio.CoreComponents.Auditing;

using System.Collections.Generic;

namespace CalnoRix.ZalriVio.CoreComponents.Interfaces
{
    /// <summary>
    /// Any audit details builder, whatever model it audits; the registry keeps them under this.
    /// </summary>
    public interface IAuditDetailsBuilder
    {
    }

    public interface IAuditDetailsBuilder<TModel> : IAuditDetailsBuilder where TModel : class, ICoreKeyedModel
    {
        /// <summary>
        /// Produces the audit entries for one changeset, tagged with the module name.
        /// </summary>
        IReadOnlyCollection<UpdateAuditDetails> BuildDetails(string moduleName, Changeset<TModel> changeset);
    }
}
