/*
 * Builds the audit configuration for the auditing settings model with one fluent chain on
 * AuditDetailsBuilderConfig. The chain calls ClearDefaultAuditProperties, sets the entity name and
 * a fixed object GUID string, and then registers seven model properties, each with a display
 * label. Each BuildAuditConfig call creates a new config, so no state is shared between calls.
 */
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Models.AuditSettings;

namespace paClient.Core.Auditing
{
    /// <summary>
    /// Provides audit builder properties for auditing <see cref="AuditSettingsModel"/>.
    /// </summary>
    class AuditSettingsAuditConfig
    {
        public AuditDetailsBuilderConfig<AuditSettingsModel> BuildAuditConfig()
        {
            // Labels do not always match property names. For example, SysLogIsAuditEnabled is
            // shown as "Is Send To Syslog Server", so renaming a property leaves its label
            // unchanged unless this text is edited too.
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
