/*
 * Builds the audit configuration for the auditing-settings model. The chain clears the default
 * audit properties, sets a fixed entity name and object GUID, and registers seven settings fields,
 * each under a readable label.
 */
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Models.AuditSettings;

namespace FolderTreeSync
{
    internal class AuditSettingsAuditConfig
    {
        public AuditDetailsBuilderConfig<AuditSettingsModel> BuildAuditConfig()
        {
            // ClearDefaultAuditProperties comes first in the chain, so the properties recorded are
            // the ones registered after it, under the labels given here.
            return new AuditDetailsBuilderConfig<AuditSettingsModel>()
                .ClearDefaultAuditProperties()
                .WithEntityName("Auditing Settings")
                .WithExplicitObjectGuid("3F284C0B-3ACC-4629-A413-B32BDE07385C")
                .WithCustomAuditProperty(x => x.GrayLogIsAuditEnabled, "Is Auditing Enabled")
                .WithCustomAuditProperty(x => x.GrayLogIsEnforcedMode, "Is Enforced Mode")
                .WithCustomAuditProperty(x => x.SysLogIsAuditEnabled, "Is Send To Syslog Server")
                .WithCustomAuditProperty(x => x.SysLogHost, "Syslog Hostname")
                .WithCustomAuditProperty(x => x.SysLogPort, "Syslog Host Port")
                .WithCustomAuditProperty(x => x.SysLogProtocol, "Syslog Selected Protocol")
                .WithCustomAuditProperty(x => x.MaxAsyncCollectionSize, "Maximum async-collection size");

        }
    }
}
