/*
 * Maps SMTP server settings between the configuration model and LocalSMTPServerSettings, and
 * checks whether the user name is an email address. Passwords are never carried across: only the
 * credential key and friendly name are passed in either direction.
 */
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Security;
using CalnoRix.General;
using System;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public static class SMTPSettingsModelExtensions
    {
        public static LocalSMTPServerSettings MapToLocalSMTPServerSettings(this SMTPSettingsModel model)
        {
            // The password argument is always a typed null, so the resulting settings hold no
            // password. The credential is referenced through CredentialKey instead.
            var localSMTPServerSettings = new LocalSMTPServerSettings(model.SenderAddress,
                model.ServerName,
                model.Port,
                model.UseSSL,
                model.CredentialKey,
                model.UserName,
                model.UserDomainFQDN,
                (PasswordString)null,
                model.CredentialFriendlyName,
                model.SendAnonymous);
            return localSMTPServerSettings;
        }

        public static SMTPSettingsModel MapToSMTPSettingsModel(this LocalSMTPServerSettings model, string resourceId = null)
        {
            // Each call creates a new random GUID key, so the same settings mapped twice give
            // models with different keys. The resource id comes only from the parameter and is
            // null by default.
            var smtpModel = new SMTPSettingsModel(Guid.NewGuid().ToString(),
                resourceId,
                model.ServerName,
                model.SenderAddress,
                model.Port,
                model.UseSSL,
                model.CredentialKey,
                model.CredentialFriendlyName,
                model.UserName,
                model.UserDomainFQDN,
                model.SendAnonymous);
            return smtpModel;
        }

        /// <summary>
        /// Returns whatever sxCommonRegex.IsValidEmailAddress returns for the user name.
        /// </summary>
        public static bool UserNameIsEmail(this LocalSMTPServerSettings model)
        {
            return sxCommonRegex.IsValidEmailAddress(model.UserName);
        }
    }
}
