using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Incidents.Contracts.Info;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Configuration file used by the client to store all the available email templates
    /// </summary>
    public class EmailTemplateConfiguration
    {
        public EmailTemplateConfiguration()
        {
            // Starting with an empty collection means a fresh or default instance never has a null
            // Templates; callers can enumerate or add without checking.
            Templates = new KeyedConfigurationCollection<UserTemplate>();
        }

        public static EmailTemplateConfiguration Default
        {
            get
            {
                // Each access builds a new instance, so changes to one default never leak into
                // another.
                return new EmailTemplateConfiguration();
            }
        }

        [ConfigElement(IsCollection = true),]
        public KeyedConfigurationCollection<UserTemplate> Templates { get; set; }
    }
}
