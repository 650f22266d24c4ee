using UserManagement.Configuration;

namespace CalnoRix.Core.SMTPSettings
{
    /// <summary>
    /// The SMTP settings that the service's mails go out with, as its user-management
    /// configuration section holds them.
    /// </summary>
    public class SMTPSettingsInfo
    {
        public string SenderEmail { get; set; }

        /// <summary>
        /// Null when the configuration holds no SMTP settings.
        /// </summary>
        public static SMTPSettingsInfo GetSMTPSettingsInfo()
        {
            var settings = UserManagementConfiguration.Section?.SMTPSettings;
            if (settings == null) return null;
            return new SMTPSettingsInfo { SenderEmail = settings.SenderEmail };
        }
    }
}
