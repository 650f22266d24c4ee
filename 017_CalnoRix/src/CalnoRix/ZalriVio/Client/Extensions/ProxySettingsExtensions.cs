/*
 * Builds ProxySettings from a proxy configuration element. It copies the address, port, user,
 * domain and credentials key, and casts the numeric proxy type and authentication scheme to their
 * enums. A password is loaded from the key chain only when authentication is required and the
 * scheme is not Anonymous.
 */
using System;
using CalnoRix.Communication;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using ZalriVio.Common.Enums;

namespace CalnoRix.ZalriVio.Client.Extensions
{
    public static class ProxySettingsExtensions
    {
        public static ProxySettings ToProxySettings(this ProxySettingsConfigElement proxyConfiguration, IKeyChainFactory keyChainFactory)
        {
            // A null configuration throws. The key chain factory is only used inside the
            // authentication branch, so it is only dereferenced when a password is needed.
            if(proxyConfiguration == null) throw new ArgumentNullException(nameof(proxyConfiguration));

            var settings = new ProxySettings()
            {
                CredentialsKey = proxyConfiguration.CredentialsKey,
                eProxyType = (ProxyType) proxyConfiguration.ProxyType,
                sProxyAddress = proxyConfiguration.ProxyAddress,
                iProxyPort = proxyConfiguration.ProxyPort,
                bRequiresAuthentication = proxyConfiguration.RequiresAuthentication,
                eAuthenticationScheme = (AuthenticationScheme) proxyConfiguration.AuthenticationScheme,
                sUserName=proxyConfiguration.UserName,
                sDomain=proxyConfiguration.Domain
            };

            if (settings.bRequiresAuthentication)
            {                
                if (settings.eAuthenticationScheme != AuthenticationScheme.Anonymous)
                {
                    // The stored CredentialsKey is used to find the key chain item, and its
                    // clear-text password is set on the settings.
                    var keyChainItem = keyChainFactory.FindKeyChainItemInShareAndPrimaryByKey(settings.CredentialsKey);
                    settings.SetPassword(keyChainItem.getClearTextPassword());
                }                
            }

            return settings;
        }
    }
}
