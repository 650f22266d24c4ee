/*
 * Builds a core audit logger for a settings change. It forms an updated changeset from two model
 * snapshots, asks the registered IAuditDetailsProvider for details under the settings key, and
 * hands those details to the registered ICoreAuditLoggerFactory.
 */
using ZalriVio.Auditing.Interfaces;
using ZalriVio.ConfigurationModels.Abstractions;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.Services;
using System;
using CalnoRix.ZalriVio.CoreComponents.Auditing;

namespace FolderTreeSync
{
    internal static class AuditLoggerHelper
    {
        public static ICoreAuditLogger CreateAuditLogger<TCoreModel>(TCoreModel beforeChanges,
            TCoreModel afterChanges, String settingsKey) where TCoreModel : class, ICoreKeyedModel
        {

            var changes = Changeset<TCoreModel>.CreateUpdated(beforeChanges, afterChanges);

            // Both services are resolved from ServiceDirector on each call rather than injected,
            // so they must be registered before any logger is created.
            var auditDetailsProvider = ServiceDirector.GetService<IAuditDetailsProvider>();
            var auditDetails = auditDetailsProvider.GetAuditDetails(settingsKey, changes);
            var auditLogger = ServiceDirector.GetService<ICoreAuditLoggerFactory>().GetAuditLogger(auditDetails);
            return auditLogger;
        }

    }

  
}
