/*
 * Gives process-wide access to the SMTP, advanced and proxy settings caches, creating each one on
 * the first read of its property and returning that same instance afterwards.
 */
namespace CalnoRix.ZalriVio.Client
{
    public class dsSettingsCache
    {
        private static dsSMTPSettingsCache _SMTPSettingsCache;

        private static dsAdvancedSettingsCache _advancedSettingsCache;

        private static dsProxySettingsCache _proxySettingsCache;

        /// <summary>
        /// Private constructor, so the class is used only through its static properties.
        /// </summary>
        dsSettingsCache() { }

        public static dsSMTPSettingsCache SMTPSettingsCache
        {
            get
            {
                // Each cache loads from the private configuration service in its constructor, so
                // that read happens at this first access.
                if (_SMTPSettingsCache == null)
                {
                    _SMTPSettingsCache = new dsSMTPSettingsCache();
                }
                return _SMTPSettingsCache;
            }
        }

        public static dsAdvancedSettingsCache AdvancedSettingsCache
        {
            get
            {
                if (_advancedSettingsCache == null)
                {
                    _advancedSettingsCache = new dsAdvancedSettingsCache();
                }
                return _advancedSettingsCache;
            }
        }

        public static dsProxySettingsCache ProxySettingsCache
        {
            get
            {
                if (_proxySettingsCache == null)
                {
                    _proxySettingsCache = new dsProxySettingsCache();
                }
                return _proxySettingsCache;
            }

        }
    }
}
