/*
 * Produces the audit configuration for monitor SMTP settings, clearing default properties and
 * registering six settings with display labels in one builder chain. Every custom property here
 * passes false as the third argument, where the monitor client profile passes true. Key is
 * attached as the object GUID at the end.
 */
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;

namespace FolderTreeSync
{
    internal class MonitorSmtpSettingsAuditProfile
    {
        public AuditDetailsBuilderConfig<SMTPSettingsModel> BuildAuditConfig()
        {
            AuditDetailsBuilderConfig<SMTPSettingsModel> baseConfig = new AuditDetailsBuilderConfig<SMTPSettingsModel>().ClearDefaultAuditProperties().WithEntityName("Monitor SMTP Settings");
            AuditDetailsBuilderConfig<SMTPSettingsModel> withSendAnonymous = baseConfig.WithCustomAuditProperty<bool>(x => x.SendAnonymous, "Send Anonymous", false, null);
            // Only the credential's friendly name is audited, under the label Credentials.
            AuditDetailsBuilderConfig<SMTPSettingsModel> withCredentials = withSendAnonymous.WithCustomAuditProperty<string>(x => x.CredentialFriendlyName, "Credentials", false, null);
            AuditDetailsBuilderConfig<SMTPSettingsModel> withUseSsl = withCredentials.WithCustomAuditProperty<bool>(x => x.UseSSL, "Use Ssl/Tls", false, null);
            AuditDetailsBuilderConfig<SMTPSettingsModel> withPort = withUseSsl.WithCustomAuditProperty<int>(x => x.Port, "Port", false, null);
            AuditDetailsBuilderConfig<SMTPSettingsModel> withSenderAddress = withPort.WithCustomAuditProperty<string>(x => x.SenderAddress, "Sender Address", false, null);
            // ServerName is added and Key is set as the GUID in one statement, so the returned
            // value carries both.
            return withSenderAddress.WithCustomAuditProperty<string>(x => x.ServerName, "Server Name/IP", false, null).WithObjectGuidProperty<string>(x => x.Key);
        }
    }
}
