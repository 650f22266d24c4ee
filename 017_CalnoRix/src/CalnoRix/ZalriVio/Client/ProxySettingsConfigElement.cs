/*
 * Holds a proxy configuration as flat, persistable properties and converts it to and from the
 * ProxySettings object, whose enums are stored here as ints. The constructor and Map translate
 * between the two forms. Equals compares two elements value by value, and SynchronizeChanges
 * overwrites this instance from another. The ConfigAttribute markings decide which property is the
 * collection key, which properties are audited and which translator turns a stored value into
 * audit text.
 */
using System;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Auditing;
using CalnoRix.Core.Auditing;
using CalnoRix.Communication;
using ZalriVio.Common.Enums;

namespace CalnoRix.ZalriVio.Client
{
    public class ProxySettingsConfigElement : IKeyedItem, IConfigurationAuditElement
    {
        public ProxySettingsConfigElement() { }

        public ProxySettingsConfigElement(ProxySettings proxySettings, string resourceId)
        {
            // Every element built from settings gets a fresh GUID as Key, so two elements built
            // from identical settings still have different keys.
            Key = Guid.NewGuid().ToString();
            ResourceId = resourceId;
            CredentialsKey = proxySettings.CredentialsKey;
            // Enums are kept as their underlying int values, and Map casts them back.
            ProxyType = Convert.ToInt32(proxySettings.eProxyType);
            ProxyAddress = proxySettings.sProxyAddress;
            ProxyPort = proxySettings.iProxyPort;
            RequiresAuthentication = proxySettings.bRequiresAuthentication;
            AuthenticationScheme = Convert.ToInt32(proxySettings.eAuthenticationScheme);
            UserName = proxySettings.sUserName;
            Domain = proxySettings.sDomain;
        }

        public string ObjectType => "Settings";
        public string ObjectGuid => Key;
        public string Type => "Monitor Proxy Settings";
        public string ObjectPath => string.Empty;

        public string sName { get; set; }

        [ConfigAttribute(NotNull = true, IsCollectionKey = true, IsShouldAudit = false)]
        public string Key { get; set; }

        [ConfigAttribute(IsShouldAudit = false, Category = "ProxySettingsResource")]
        public string ResourceId { get; set; }

        [ConfigAttribute( AuditValTranslator = typeof(ProxyTypeToText), AuditName = "Proxy type")]
        public int ProxyType { get; set; }

        [ConfigAttribute( AuditName = "Proxy Address")]
        public string ProxyAddress { get; set; }

        [ConfigAttribute( AuditName = "Port")]

        public int ProxyPort { get; set; }

        [ConfigAttribute(IsShouldAudit = false)]
        public bool RequiresAuthentication { get; set; }

        [ConfigAttribute( AuditValTranslator = typeof(EnumValTranslator<AuthenticationScheme>), AuditName = "Authentication Method")]

        public int AuthenticationScheme { get; set; }

        [ConfigAttribute( AuditValTranslator = typeof(ICredentialsTranslator) , AuditName = "Credentials")]
        public string CredentialsKey { get; set; }

        [ConfigAttribute(IsShouldAudit = false)]
        public string UserName { get; set; }

        [ConfigAttribute(IsShouldAudit = false)]
        public string Domain { get; set; }

        /// <summary>
        /// Lookups by key use ResourceId, not the GUID in Key that is marked as the collection key.
        /// </summary>
        public string GetKey() => ResourceId;

        /// <summary>
        /// Key, ResourceId and sName are not carried over, and an int with no matching enum member
        /// is cast without error.
        /// </summary>
        public ProxySettings Map() => new ProxySettings()
        {
            eProxyType = (ProxyType) ProxyType,
            sProxyAddress = ProxyAddress,
            iProxyPort = ProxyPort,
            bRequiresAuthentication = RequiresAuthentication,
            eAuthenticationScheme = (AuthenticationScheme) AuthenticationScheme,
            sUserName = UserName,
            sDomain = Domain,
            CredentialsKey = CredentialsKey
        };

        /// <summary>
        /// Only the proxy type, the authentication flag and the scheme are filled in; address,
        /// port, user, domain, credentials, Key and ResourceId keep their defaults of null or 0.
        /// </summary>
        public static ProxySettingsConfigElement ConvertToConfigElement(ProxySettings proxySettings)
            => new ProxySettingsConfigElement()
            {
               ProxyType = Convert.ToInt32(proxySettings.eProxyType),
               RequiresAuthentication = proxySettings.bRequiresAuthentication,
               AuthenticationScheme = Convert.ToInt32(proxySettings.eAuthenticationScheme)
            };

        /// <summary>
        /// Key, ResourceId and sName are ignored, so two elements with different keys but the same
        /// settings compare equal. Strings compare case-insensitively and two null strings match,
        /// so "Proxy.Local" equals "proxy.local".
        /// </summary>
        public static bool Equals(ProxySettingsConfigElement settings1, ProxySettingsConfigElement settings2)
        {

            // Two nulls are equal and exactly one null is unequal, which also keeps the field
            // checks below from dereferencing null.
            if (settings1 == null && settings2 == null)
                return true;
            if (settings1 == null && settings2 != null || settings1 != null && settings2 == null)
                return false;
            if (settings1.RequiresAuthentication != settings2.RequiresAuthentication)
                return false;
            if (settings1.AuthenticationScheme != settings2.AuthenticationScheme)
                return false;
            if (settings1.ProxyType != settings2.ProxyType)
                return false;
            if (settings1.ProxyPort != settings2.ProxyPort)
                return false;
            if (string.Compare(settings1.Domain, settings2.Domain, true) != 0)
                return false;
            if (string.Compare(settings1.CredentialsKey, settings2.CredentialsKey, true) != 0)
                return false;
            if (string.Compare(settings1.ProxyAddress, settings2.ProxyAddress, true) != 0)
                return false;
            if (string.Compare(settings1.UserName, settings2.UserName, true) != 0)
                return false;

            return true;
        }
        /// <summary>
        /// Copies every persisted property, Key and ResourceId included, and leaves sName
        /// untouched; copy must not be null.
        /// </summary>
        public void SynchronizeChanges( ProxySettingsConfigElement copy)
        {
            Key = copy.Key;
            ResourceId = copy.ResourceId;
            ProxyType = copy.ProxyType;
            ProxyAddress = copy.ProxyAddress;
            ProxyPort = copy.ProxyPort;
            RequiresAuthentication = copy.RequiresAuthentication;
            AuthenticationScheme = copy.AuthenticationScheme;
            CredentialsKey = copy.CredentialsKey;
            UserName = copy.UserName;
            Domain = copy.Domain;
        }
    }
}
