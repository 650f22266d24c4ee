/*
 * Holds the credentials and reports directory for an export schedule as a keyed, auditable
 * configuration item. It converts to and from the ExportScheduleCreds contract. It can be filled
 * from an ExportScheduleCreds or a MonitorScheduleExportParams, and either way it receives a new
 * GUID key rather than one taken from the source. GetExportScheduleCreds copies the credentials
 * key, path and ResourceId back out but not the key.
 */
using CalnoRix.Configuration;
using CalnoRix.Core.Auditing;
using CalnoRix.ZalriVio.Client.Auditing;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using System;

namespace CalnoRix.ZalriVio.Client
{
    public class ExportScheduleCredsConfigElement : IKeyedItem, IConfigurationAuditElement
    {
        public ExportScheduleCredsConfigElement()
        {
            Key = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// The argument is dereferenced without a check, so a null source throws a
        /// NullReferenceException.
        /// </summary>
        public ExportScheduleCredsConfigElement(ExportScheduleCreds exportScheduleCreds, string resourceId)
        {
            Key = Guid.NewGuid().ToString();
            ResourceId = resourceId;
            KeyChainId = exportScheduleCreds.KeyChainId;
            Path = exportScheduleCreds.Path;
        }

        public ExportScheduleCredsConfigElement(MonitorScheduleExportParams exportConfigParams, string resourceId)
        {
            Key = Guid.NewGuid().ToString();
            ResourceId = resourceId;
            KeyChainId = exportConfigParams.KeyChainId;
            Path = exportConfigParams.Path;
        }

        [ConfigAttribute(NotNull = true, IsCollectionKey = true, IsShouldAudit = false)]
        public string Key { get; set; }

        [ConfigAttribute(IsShouldAudit = false)]
        public string ResourceId { get; set; }

        /// <summary>
        /// The stored value is a credentials key. The translator named here is an interface,
        /// implemented for example by CredentialsIdToValue, which shows the credential's friendly
        /// name in audits.
        /// </summary>
        [ConfigAttribute(AuditValTranslator = typeof(ICredentialsTranslator), AuditName = "Credentials")]
        public string KeyChainId { get; set; }

        [ConfigAttribute(AuditName = "Reports Directory")]
        public string Path { get; set; }

        public string ObjectGuid => Key;
        public string Type => "Monitor Export Schedule Reports Directory";
        public string ObjectPath => string.Empty;
        public string sName => string.Empty;
        public string ObjectType => "Settings";

        public string GetKey()
        {
            return Key;
        }

        public ExportScheduleCreds GetExportScheduleCreds()
        {
            return new ExportScheduleCreds
            {
                KeyChainId = KeyChainId,
                Path = Path,
                ResourceId = ResourceId
            };
        }
    }
}
