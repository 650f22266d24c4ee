/*
 * Groups configuration shared by monitors: the primary AD connection, keyed collections of AD
 * connections, credentials, SMTP, advanced, proxy and export-schedule settings, the
 * export-schedule credentials and two timestamps. Each member is tagged with ConfigElement or
 * ConfigAttribute, and collection members are flagged IsCollection with their own category name.
 * The companion types further down are thin KeyedConfigurationCollection subclasses whose Default
 * returns a new empty collection.
 */
namespace CalnoRix.ZalriVio.Client
{
    using CalnoRix.Configuration;

    public class MonitorSharedConfig
    {
        private ADConnectionConfigElement _primaryADConnection;
        private ADConnectionsConfig _adConnections;
        private CredentialsConfig _credentials;
        private SMTPSettingsConfig _SMTPSettings;
        private AdvancedSettingsConfig _advancedSettings;
        private ProxySettingsConfig _proxySettings;
        private ExportScheduleConfig _exportScheduleConfig;
        private ExportScheduleCredsConfigElement _exportScheduleCredsConfig;
        private long _timeStamp;
        private long _configTimeStamp;

        /// <summary>
        /// Every keyed collection starts as a fresh empty one, but PrimaryADConnection and
        /// ExportScheduleCredsConfig are left null. Readers must check those two before use.
        /// </summary>
        public MonitorSharedConfig()
        {
            this.ADConnections = ADConnectionsConfig.Default;
            this.Credentials = CredentialsConfig.Default;
            this.SMTPSettings = SMTPSettingsConfig.Default;
            this.AdvancedSettings = AdvancedSettingsConfig.Default;
            this.ProxySettings = ProxySettingsConfig.Default;
            this.ExportScheduleConfig = ExportScheduleConfig.Default;
        }

        /// <summary>
        /// Builds a new instance on each read, so callers can change the result without affecting
        /// one another.
        /// </summary>
        public static MonitorSharedConfig Default
        {
            get => new MonitorSharedConfig();
        }

        /// <summary>
        /// A single element rather than a collection, unlike ADConnections below, and it may stay
        /// null.
        /// </summary>
        [ConfigElement(Category = "PrimaryADConnection")]
        public ADConnectionConfigElement PrimaryADConnection
        {
            get { return _primaryADConnection; }
            set { _primaryADConnection = value; }
        }

        [ConfigElement(Category = "ADConnections", IsCollection = true)]
        public ADConnectionsConfig ADConnections
        {
            get { return _adConnections; }
            set { _adConnections = value; }
        }

        [ConfigElement(Category = "Credentials", IsCollection = true)]
        public CredentialsConfig Credentials
        {
            get { return _credentials; }
            set { _credentials = value; }
        }

        [ConfigElement(Category = "SMTPSettings", IsCollection = true)]
        public SMTPSettingsConfig SMTPSettings
        {
            get { return this._SMTPSettings; }
            set { _SMTPSettings = value; }
        }

        [ConfigElement(Category = "AdvancedSettings", IsCollection = true)]
        public AdvancedSettingsConfig AdvancedSettings
        {
            get { return this._advancedSettings; }
            set { _advancedSettings = value; }
        }

        [ConfigElement(Category = "ProxySettings", IsCollection = true)]
        public ProxySettingsConfig ProxySettings
        {
            get { return this._proxySettings; }
            set { _proxySettings = value; }
        }

        [ConfigElement(Category = "ExportScheduleSettings", IsCollection = true)]
        public ExportScheduleConfig ExportScheduleConfig
        {
            get { return _exportScheduleConfig; }
            set { _exportScheduleConfig = value; }
        }

        /// <summary>
        /// Like PrimaryADConnection, this is a single element that the constructor does not set.
        /// </summary>
        [ConfigElement(Category = "ExportScheduleCreds")]
        public ExportScheduleCredsConfigElement ExportScheduleCredsConfig
        {
            get { return _exportScheduleCredsConfig; }
            set { _exportScheduleCredsConfig = value; }
        }

        /// <summary>
        /// Both timestamps are plain attributes with no default and start at 0.
        /// </summary>
        [ConfigAttribute]
        public long TimeStamp
        {
            get { return _timeStamp; }
            set { _timeStamp = value; }
        }

        [ConfigAttribute]
        public long ConfigTimeStamp
        {
            get { return _configTimeStamp; }
            set { _configTimeStamp = value; }
        }
    }

#pragma warning disable CC0091 // Use static method
    /// <summary>
    /// A typed collection of ADConnectionConfigElement entries; the classes below follow the same
    /// pattern for their own element types.
    /// </summary>
    public class ADConnectionsConfig : KeyedConfigurationCollection<ADConnectionConfigElement>
    {
        public ADConnectionsConfig() : base()
        {
        }

        /// <summary>
        /// Returns a new empty collection each time, so two configs built from Default never share
        /// one.
        /// </summary>
        public static ADConnectionsConfig Default
        {
            get => new ADConnectionsConfig();
        }
    }

    public class CredentialsConfig : KeyedConfigurationCollection<CredentialConfigElement>  
    {
        public CredentialsConfig() :
            base()
        {
        }

        /// <summary>
        /// Same pattern: a fresh empty CredentialsConfig on each call.
        /// </summary>
        public static CredentialsConfig Default
        {
            get
            {
                return new CredentialsConfig();
            }
        }
    }

    public class SMTPSettingsConfig : KeyedConfigurationCollection<SMTPSettingsConfigElement>
    {
        public SMTPSettingsConfig() : base()
        {
        }

        public static SMTPSettingsConfig Default
        {
            get
            {
                return new SMTPSettingsConfig();
            }
        }
    }

    public class AdvancedSettingsConfig : KeyedConfigurationCollection<AdvancedSettingsConfigElement>
    {
        public AdvancedSettingsConfig() : base()
        {
        }

        public static AdvancedSettingsConfig Default
        {
            get
            {
                return new AdvancedSettingsConfig();
            }
        }
    }

    public class ProxySettingsConfig : KeyedConfigurationCollection<ProxySettingsConfigElement>
    {
        public ProxySettingsConfig() : base()
        {
        }

        public static ProxySettingsConfig Default
        {
            get
            {
                return new ProxySettingsConfig();
            }
        }
    }

    public class ExportScheduleConfig : KeyedConfigurationCollection<ExportScheduleConfigElement>
    {
        public ExportScheduleConfig() : base()
        {
        }

        /// <summary>
        /// A fresh empty collection per call, as with the others; the MonitorSharedConfig
        /// constructor takes its ExportScheduleConfig from here.
        /// </summary>
        public static ExportScheduleConfig Default
        {
            get
            {
                return new ExportScheduleConfig();
            }
        }
    }
#pragma warning restore CC0091 // Use static method
}
