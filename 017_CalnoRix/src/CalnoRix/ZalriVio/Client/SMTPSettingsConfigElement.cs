/*
 * Holds local SMTP server settings as persistable properties and converts between them and
 * LocalSMTPServerSettings. The constructor builds a new element with a fresh GUID key, UpdateData
 * refreshes an existing element's values in place, and Map or ConvertToLocalSMTPServerSettings
 * rebuild the settings object. ConfigAttribute markings pick the collection key and decide which
 * properties are audited.
 */
using System;
using CalnoRix.Common;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Auditing;

namespace CalnoRix.ZalriVio.Client
{
    public class SMTPSettingsConfigElement : IKeyedItem,ISyncItem, IConfigurationAuditElement
    {
        public SMTPSettingsConfigElement() { }

        public SMTPSettingsConfigElement(LocalSMTPServerSettings SMTPSettings, string resourceId)
        {
            ResourceId = resourceId;
            // A new GUID on each construction gives every element its own identity, even for
            // identical settings.
            Key = Guid.NewGuid().ToString();
            ServerName = SMTPSettings.ServerName;
            Port = SMTPSettings.Port;
            UseSSL = SMTPSettings.UseSSL;
            CredentialKey = SMTPSettings.CredentialKey;
            SenderAddress = SMTPSettings.SenderAddress;
            UserName = SMTPSettings.UserName;
            UserDomainFQDN = SMTPSettings.UserDomainFQDN;
            CredentialFriendlyName = SMTPSettings.CredentialFriendlyName;
            SendAnonymous = SMTPSettings.SendAnonymous;
        }

        [ConfigAttribute(NotNull = true, IsCollectionKey = true,IsShouldAudit = false)]
        public string Key { get; set; }

        [ConfigAttribute( AuditName = "Server Name/IP")]
        public string ServerName { get; set; }

        [ConfigAttribute( AuditName = "Sender Address")]
        public string SenderAddress { get; set; }

        [ConfigAttribute( AuditName = "Port")]
        public int Port { get; set; }

        [ConfigAttribute( AuditName = "Use Ssl/Tls")]
        public bool UseSSL { get; set; }

        /// <summary>
        /// The credential key itself is not audited; the audit entry named "Credentials" comes from
        /// CredentialFriendlyName instead.
        /// </summary>
        [ConfigAttribute( IsShouldAudit = false)]
        public string CredentialKey { get; set; }

        [ConfigAttribute( AuditName = "Credentials")]
        public string CredentialFriendlyName { get; set; }

        [ConfigAttribute( IsShouldAudit = false)]
        public string UserName { get; set; }

        [ConfigAttribute( IsShouldAudit = false)]
        public string UserDomainFQDN { get; set; }

        [ConfigAttribute(IsShouldAudit = true)]
        public bool SendAnonymous { get; set; }

        [ConfigAttribute(IsShouldAudit = false)]
        public string ResourceId { get; set; }

        public string ObjectGuid => Key;
        public string ObjectType => "Settings";
        public string Type => "Monitor Smtp Settings";
        public string ObjectPath => string.Empty;
        public string sName => string.Empty;

        /// <summary>
        /// Unlike the proxy element, lookups here use the GUID in Key rather than ResourceId.
        /// </summary>
        public string GetKey() => Key;

        /// <summary>
        /// Builds the same object as Map but from the given element; the eighth argument is always
        /// passed as null, and Key and ResourceId are not carried over.
        /// </summary>
        public static LocalSMTPServerSettings ConvertToLocalSMTPServerSettings(SMTPSettingsConfigElement item)
            => new LocalSMTPServerSettings(item.SenderAddress, item.ServerName,
                                      item.Port, item.UseSSL,
                                      item.CredentialKey,
                                      item.UserName, item.UserDomainFQDN, null,
                                      item.CredentialFriendlyName,
                                      item.SendAnonymous);

        /// <summary>
        /// Overwrites every settings value but leaves Key and ResourceId as they are, so the
        /// element keeps its identity and its owning resource after an update.
        /// </summary>
        public void UpdateData(LocalSMTPServerSettings localSMTPSettings)
        {
            ServerName = localSMTPSettings.ServerName;
            Port = localSMTPSettings.Port;
            UseSSL = localSMTPSettings.UseSSL;
            CredentialKey = localSMTPSettings.CredentialKey;
            SenderAddress = localSMTPSettings.SenderAddress;
            UserName = localSMTPSettings.UserName;
            UserDomainFQDN = localSMTPSettings.UserDomainFQDN;
            CredentialFriendlyName = localSMTPSettings.CredentialFriendlyName;
            SendAnonymous = localSMTPSettings.SendAnonymous;
        }


        /// <summary>
        /// Uses the same construction as ConvertToLocalSMTPServerSettings, applied to this
        /// instance, so the two argument lists must stay in step when a field is added.
        /// </summary>
        public LocalSMTPServerSettings Map() => new LocalSMTPServerSettings(SenderAddress, ServerName,
                                       Port, UseSSL,
                                       CredentialKey,
                                       UserName, UserDomainFQDN, null,
                                       CredentialFriendlyName,
                                       SendAnonymous);
    }
}
