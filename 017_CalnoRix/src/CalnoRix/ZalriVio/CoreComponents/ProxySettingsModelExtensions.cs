/*
 * Converts proxy settings between the communication layer's field-style object and the shared
 * configuration model, in both directions.
 */
namespace CalnoRix.ZalriVio.CoreComponents
{
    using global::ZalriVio.Common.Enums;
    using global::ZalriVio.ConfigurationModels.Models.SharedModels;
    using CalnoRix.Communication;
    using System;
    public static class ProxySettingsModelExtensions
    {
        /// <summary>
        /// A null key or resourceId falls back to the string form of Guid.Empty, so the model never
        /// receives null for either.
        /// </summary>
        public static ProxySettingsModel ToProxySettingsModel(
            this CalnoRix.Communication.ProxySettings proxySettings,
            string key = null,
            string resourceId = null)
        {
            // Arguments are positional, and several neighbouring ones are strings (address,
            // credentials key, user name, domain), so reordering them would silently swap values.
            return new ProxySettingsModel(
                key ?? Guid.Empty.ToString(),
                resourceId ?? Guid.Empty.ToString(),
                proxySettings.eProxyType,
                proxySettings.sProxyAddress,
                proxySettings.iProxyPort,
                proxySettings.bRequiresAuthentication,
                proxySettings.eAuthenticationScheme,
                proxySettings.CredentialsKey,
                proxySettings.sUserName,
                proxySettings.sDomain);
        }

        /// <summary>
        /// The key and resource id are not copied here, so a model-to-settings-to-model round trip
        /// gets the Guid.Empty fallback unless both are passed again.
        /// </summary>
        public static CalnoRix.Communication.ProxySettings Map(this ProxySettingsModel model)
        {
            return new CalnoRix.Communication.ProxySettings()
            {
                eProxyType = model.ProxyType,
                sProxyAddress = model.ProxyAddress,
                iProxyPort = model.ProxyPort,
                bRequiresAuthentication = model.RequiresAuthentication,
                eAuthenticationScheme = model.AuthenticationScheme,
                sUserName = model.UserName,
                sDomain = model.Domain,
                CredentialsKey = model.CredentialsKey,
 
            };
        }
    }
}
