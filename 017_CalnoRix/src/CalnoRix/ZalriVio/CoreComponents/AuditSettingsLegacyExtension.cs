/*
 * Converts audit settings between the legacy AuditingSettings type and AuditSettingsModel in both
 * directions. ToCoreAuditSettings builds a new model from the legacy fields.
 * FillLegacyAuditSettings writes a model's values onto an existing legacy object in place and also
 * marks that object as auto-configured.
 */
using Auditing;
using ZalriVio.ConfigurationModels.Models.AuditSettings;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public static class AuditSettingsLegacyExtension
    {
        public static AuditSettingsModel ToCoreAuditSettings(this AuditingSettings legacySettings)
        {
            // The arguments are positional, so their order must match the AuditSettingsModel
            // constructor. Several are bools or strings, so swapping two of them would still
            // compile.
            return new AuditSettingsModel(legacySettings.IsAuditingEnabled,
                                          legacySettings.IsEnforcmentMode,
                                          legacySettings.IsSendToSysLogServer,
                                          legacySettings.SysLogHostname,
                                          legacySettings.SysLogHostPort,
                                          legacySettings.SysLogSelectedProtocol,
                                          legacySettings.MaxAsyncCollectionSize);
        }

        public static void FillLegacyAuditSettings(this AuditSettingsModel coreSettings, AuditingSettings legacySettings)
        {
            legacySettings.IsAuditingEnabled = coreSettings.GrayLogIsAuditEnabled;
            legacySettings.IsEnforcmentMode = coreSettings.GrayLogIsEnforcedMode;

            legacySettings.IsSendToSysLogServer = coreSettings.SysLogIsAuditEnabled;
            legacySettings.SysLogHostname = coreSettings.SysLogHost;
            legacySettings.SysLogHostPort = coreSettings.SysLogPort;
            legacySettings.SysLogSelectedProtocol = coreSettings.SysLogProtocol;

            // Set no matter what the incoming model holds.
            legacySettings.AutoConfigured = true; // this class is in use only in client code
            legacySettings.MaxAsyncCollectionSize = coreSettings.MaxAsyncCollectionSize;
        }
    }
}
