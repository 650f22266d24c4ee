/*
 * Builds an audit logger for an update: the old and new models are diffed into a changeset, turned
 * into audit details under the given description, and passed to the logger factory.
 */
using System.Collections.Generic;
using ZalriVio.Auditing.Interfaces;
using ZalriVio.ConfigurationModels.Abstractions;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.Auditing;
using CalnoRix.Services;

namespace ZalriVio.Core.Services
{
    static class UpdateAuditLoggerHelper
    {
        public static ICoreAuditLogger GetUpdateAuditLogger<TModel>(TModel oldModel, TModel newModel, string description)
            where TModel : class, ICoreKeyedModel
        {
            var changeset = Changeset<TModel>.CreateUpdated(oldModel, newModel);
            // Both services are resolved from ServiceDirector on every call rather than cached.
            IReadOnlyCollection<UpdateAuditDetails> auditDetails = ServiceDirector.GetService<IAuditDetailsProvider>().GetAuditDetails<TModel>(description, changeset);
            return ServiceDirector.GetService<ICoreAuditLoggerFactory>().GetAuditLogger(auditDetails);
        }
    }
}
