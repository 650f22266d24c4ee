/*
 * Supplies the default AuditSettingsModel: the help text is disabled, both syslog exports are off,
 * and the syslog target uses port 514 (the standard syslog port), UDP and a cut length of 1000.
 */
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.AuditSettings;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public static class AuditSettingsModelHelper
    {
        private const bool DefaultDisableHelpUsText = true;
        private const bool DefaultEnableSysLogAuditExport = false;
        private const bool DefaultEnableSysLogJsonExport = false;

        private const string SysLogSnetDefaultHost = "";
        private const int SysLogSnetDefultPort = 514;
        private const AuditSysLogProtocols SysLogSnetDefultActiveProtocol = AuditSysLogProtocols.Udp;
        private const int SysLogSnetDefultCutLength = 1000;

        public static AuditSettingsModel DefaultModel
        {
            get
            {
                // Arguments are passed by position, so their order must match the
                // AuditSettingsModel constructor; swapping two of the bool constants would still
                // compile but change the settings.
                return new AuditSettingsModel(
                    DefaultDisableHelpUsText,
                    DefaultEnableSysLogAuditExport,
                    DefaultEnableSysLogJsonExport,
                    SysLogSnetDefaultHost,
                    SysLogSnetDefultPort,
                    SysLogSnetDefultActiveProtocol,
                    SysLogSnetDefultCutLength);
            }
        }
    }
}
