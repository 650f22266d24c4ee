/*
 * Holds SMTP server settings keyed by server name together with an on/off flag, and serializes
 * lookups, adds and clears through one private lock object.
 */
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client
{
    public class LocalSMTPServerSettingsCollection
    {
        /// <summary>
        /// Guards only the three methods below.
        /// </summary>
        object _localSMTPServersLocker = new object();

        public LocalSMTPServerSettingsCollection()
        {
            SMTPServerSettingsCollection = new KeyedConfigurationCollection<LocalSMTPServerSettings>();
        }

        public KeyedConfigurationCollection<LocalSMTPServerSettings> SMTPServerSettingsCollection { get; set; }

        public bool IsSMTPOn { get; set; }

        /// <summary>
        /// Each read builds a new collection with IsSMTPOn set to true and no servers; the empty
        /// setter discards any assignment.
        /// </summary>
        public static LocalSMTPServerSettingsCollection Default
        {
            get
            {
                return new LocalSMTPServerSettingsCollection() { IsSMTPOn = true };
            }
            private set { }
        }

        public bool TryGetLocalSMTPServerSettings(string serverName, out LocalSMTPServerSettings ret)
        {
            lock (_localSMTPServersLocker)
            {
                if (SMTPServerSettingsCollection.TryGetValue(serverName, out ret))
                    return true;
                else
                    return false;
            }
        }

        public void AddLocalSMTPServerSettings(LocalSMTPServerSettings serverSettings)
        {
            lock (_localSMTPServersLocker)
            {
                // The entry is stored under ServerName, matching what
                // LocalSMTPServerSettings.GetKey returns.
                SMTPServerSettingsCollection[serverSettings.ServerName] = serverSettings;
            }
        }

        public void Clear()
        {
            lock (_localSMTPServersLocker)
            {
                SMTPServerSettingsCollection.Clear();

            }
        }
    }
}
