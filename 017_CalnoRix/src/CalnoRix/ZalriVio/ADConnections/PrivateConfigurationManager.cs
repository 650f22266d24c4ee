/*
 * Stores per-user application settings in one object that is serialized to XML through
 * SecureStream. The object holds the AD connection store, two keychain snapshots, the RDP folder
 * tree, view preferences and monitoring options. Loading reads the given path first. If that file
 * is missing, it reads the older private file path and copies monitoring settings in from the
 * severity manager singleton. It then fills any missing sections with defaults, and Load falls
 * back to Default when nothing could be read. Saving first rebuilds the AD connections and both
 * keychain snapshots from live sources, so the saved keychain data always reflects the factory at
 * save time rather than what was loaded.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using libSecureStream;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Config;
using CalnoRix.ZalriVio.Client.Config.Users;
using CalnoRix.ZalriVio.Client.PasswordAndCreds;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Config;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.DS;
using CalnoRix.DS.Cache;
using CalnoRix.General;
using Dashboards.Shared;

namespace CalnoRix.ZalriVio.ADConnections
{
    public class PrivateConfigurationManager
    {
        public static readonly string MultiDomainKeyChain = "MultiDomainKeyChain";

        private readonly object syncObject;

        /// <summary>
        /// XmlSerializer builds instances through this parameterless constructor before reading
        /// elements, so any element absent from the file keeps the value set here: new stores and
        /// keychain configs, and EnableApplicationHide true.
        /// </summary>
        public PrivateConfigurationManager()
        {
            ADConnectionsStore = new ADConnectionsStore();
            KeyChainConfig = new KeyChainConfig(KeyChainSource.CurrentUser);
            OrganizationKeyChainConfig = new KeyChainConfig(KeyChainSource.CurrentUserShared);
            EnableApplicationHide = true;
            syncObject = new object();
        }

        [XmlElement("ADConnectionsStore")]
        public ADConnectionsStore ADConnectionsStore { get; set; }

        [XmlElement("KeyChainConfig")]
        public KeyChainConfig KeyChainConfig { get; set; }

        [XmlElement("OrganizationKeyChainConfig")]
        public KeyChainConfig OrganizationKeyChainConfig { get; set; }

        [XmlElement("OrganizationsControllersLists")]
        public OrganizationsControllersLists OrganizationsControllersLists { get; set; }

        [XmlElement("RdpTree")]
        public cuFolderTreeConfiguration RdpTree { get; set; }

        /// <summary>
        /// Without an XmlElement attribute, XmlSerializer still writes these public read/write
        /// properties, using the property name as the element name.
        /// </summary>
        public RDPCredentialsLookup RDPCredentialsLookup { get; set; }
        public AutoConnectLookup AutoConnectLookup { get; set; }
        public ExportAutomaticConfigList ExportAutomaticConfigList { get; set; }

        [XmlElement("DisableDrillDowns")]
        public bool DisableDrillDowns { get; set; }

        public RemoveAfterUninstallArgs RemoveAfterUninstallArgs { get; set; }

        [XmlElement("TablesView")]
        public TablesColumnsSettings TablesView { get; set; }

        public MainViewPreferences MainViewPreferences { get; set; }

        [XmlElement("FormSize")]
        public FormSize FormSize { get; set; }

        [XmlElement("UserPreferences")]
        public UserPreferences UserPreferences { get; set; }

        /// <summary>
        /// The XML element name is "Instructions", not the property name, so existing files depend
        /// on that attribute value rather than on what the property is called.
        /// </summary>
        [XmlElement("Instructions")]
        public InstructionsConfig oInstructionsConfig { get; set; }

        [XmlElement("EventLogFilter")]
        public EventLogFilter EventLogFilter { get; set; }

        /// <summary>
        /// The element is written as "RecordsToMonitor" while the property is RecordToMonitor;
        /// renaming either side separately would break reading stored files.
        /// </summary>
        [XmlElement("RecordsToMonitor")]
        public RecordSeverityNotificationSettingsCollection RecordToMonitor { get; set; }

        [XmlElement("EnableApplicationHide")]
        public bool EnableApplicationHide { get; set; }

        [XmlElement("EnableMonitoring")]
        public DisplayTrayAlerts EnableMonitoring { get; set; }

        [XmlElement("LogMonitorEvents")]
        public bool LogMonitorEvents { get; set; }

        /// <summary>
        /// Builds a fresh instance on every access, so callers can change it without affecting
        /// other callers. AutoConnectLookup, RemoveAfterUninstallArgs and FormSize are not assigned
        /// here and stay null.
        /// </summary>
        public static PrivateConfigurationManager Default
        {
            get
            {
                return new PrivateConfigurationManager()
                {
                    TablesView = TablesColumnsSettings.Default,
                    ADConnectionsStore = new ADConnectionsStore(),
                    KeyChainConfig = new KeyChainConfig(KeyChainSource.CurrentUser),
                    OrganizationKeyChainConfig = new KeyChainConfig(KeyChainSource.CurrentUserShared),
                    ExportAutomaticConfigList = new ExportAutomaticConfigList(),
                    MainViewPreferences = MainViewPreferences.Default,
                    UserPreferences = UserPreferences.Default,
                    oInstructionsConfig = InstructionsConfig.Default,
                    EventLogFilter = EventLogFilter.Default,
                    OrganizationsControllersLists = OrganizationsControllersLists.Default,
                    RdpTree = cuFolderTreeConfiguration.CreateRdpDefault(),
                    RDPCredentialsLookup = new RDPCredentialsLookup(),
                    RecordToMonitor = RecordSeverityNotificationSettingsCollection.Default,
                    EnableMonitoring = DisplayTrayAlerts.OnlyWhenMinimized,
                };
            }
        }

        /// <summary>
        /// Returns null when neither the given file nor the old file exists, or when any exception
        /// occurs during reading or backfilling. The exception is logged, and the caller chooses
        /// the fallback.
        /// </summary>
        public static PrivateConfigurationManager LoadIfExist(string path)
        {
            PrivateConfigurationManager privateConfigurationManager = null;
            try
            {
                if (File.Exists(path))
                {
                    var oXmlSerializer = new XmlSerializer(typeof(PrivateConfigurationManager));
                    using (StreamReader oStreamReader = SecureStream.GetStreamReader(path))
                        privateConfigurationManager = (PrivateConfigurationManager)oXmlSerializer.Deserialize(oStreamReader);
                }

                // The old file is reached only when the current file does not exist. If the
                // current file exists but fails to deserialize, the exception goes straight to the
                // catch, and the old file is never tried.
                if (privateConfigurationManager == null)
                {
                    if (File.Exists(ConfigurationManager.OldPrivateFilePath))
                    {
                        var oXmlSerializer = new XmlSerializer(typeof(PrivateConfigurationManager));
                        using (StreamReader oStreamReader = SecureStream.GetStreamReader(ConfigurationManager.OldPrivateFilePath))
                        {
                            privateConfigurationManager = (PrivateConfigurationManager)oXmlSerializer.Deserialize(oStreamReader);
                            // Only the migration path takes the monitoring options from the
                            // severity manager, overwriting what the old file held.
                            UpdateSettingsInPPMFromCountersSeverityManager(privateConfigurationManager);
                        }
                    }
                }

                // Sections missing from the XML are null at this point. Each one is replaced so
                // that later code can dereference them without null checks.
                if (privateConfigurationManager != null)
                {
                    if (privateConfigurationManager.TablesView == null)
                    {
                        // Unlike Default, which uses TablesColumnsSettings.Default, a missing
                        // TablesView gets a freshly constructed instance here.
                        privateConfigurationManager.TablesView = new TablesColumnsSettings();
                    }

                    if (privateConfigurationManager.MainViewPreferences == null)
                    {
                        privateConfigurationManager.MainViewPreferences = MainViewPreferences.Default;
                    }

                    if (privateConfigurationManager.oInstructionsConfig == null)
                    {
                        privateConfigurationManager.oInstructionsConfig = InstructionsConfig.Default;
                    }

                    if (privateConfigurationManager.UserPreferences == null)
                    {
                        privateConfigurationManager.UserPreferences = UserPreferences.Default;
                    }
                    else
                        if (privateConfigurationManager.UserPreferences.EventsRetentionPeriod <= 0)
                        privateConfigurationManager.UserPreferences.EventsRetentionPeriod = UserPreferences.Default.EventsRetentionPeriod;

                    if (privateConfigurationManager.EventLogFilter == null)
                    {
                        privateConfigurationManager.EventLogFilter = EventLogFilter.Default;
                    }
                    else if (privateConfigurationManager.EventLogFilter.FilterIn == null)
                    {
                        privateConfigurationManager.EventLogFilter.FilterIn = new paEventLogEntryFilterCollection();
                    }

                    if (privateConfigurationManager.OrganizationsControllersLists == null)
                    {
                        privateConfigurationManager.OrganizationsControllersLists = OrganizationsControllersLists.Default;
                    }

                    // A tree without its RDP root folder is discarded whole and rebuilt from the
                    // default, which drops any folders it held.
                    if (privateConfigurationManager.RdpTree == null || !privateConfigurationManager.RdpTree.HasRdpRootFolder())
                    {
                        privateConfigurationManager.RdpTree = cuFolderTreeConfiguration.CreateRdpDefault();
                    }

                    if (privateConfigurationManager.RecordToMonitor == null)
                        privateConfigurationManager.RecordToMonitor = RecordSeverityNotificationSettingsCollection.Default;

                    // This section is backfilled here, even though Default leaves it null.
                    if (privateConfigurationManager.RemoveAfterUninstallArgs == null)
                        privateConfigurationManager.RemoveAfterUninstallArgs = new RemoveAfterUninstallArgs();
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a failure inside the backfill steps, turns the result
                // into null rather than a partly fixed object.
                sxTrace.WriteEvent(TraceEventType.Error, $"Error during Load Private Configuration Manager. {sxDebug.GetRecursiveException(ex)}");
                privateConfigurationManager = null;
            }

            return privateConfigurationManager;
        }

        /// <summary>
        /// Never returns null: the result is either the loaded settings or a new Default instance.
        /// </summary>
        public static PrivateConfigurationManager Load(string path)
        {
            PrivateConfigurationManager privateConfigurationManager = null;
            privateConfigurationManager = LoadIfExist(path);
            if (privateConfigurationManager == null)
            {
                privateConfigurationManager = Default;
            }

            return privateConfigurationManager;
        }

        /// <summary>
        /// Does nothing when the singleton has no settings or the target is null. Otherwise it
        /// replaces RecordToMonitor with a new collection filled from the singleton, stored under
        /// each setting's GetKey() value, and copies both monitoring flags.
        /// </summary>
        private static void UpdateSettingsInPPMFromCountersSeverityManager(PrivateConfigurationManager privateConfigurationManager)
        {
            if (CountersSeviretyManager.Instance.Settings == null)
                return;

            if (privateConfigurationManager == null)
                return;

            privateConfigurationManager.RecordToMonitor = new RecordSeverityNotificationSettingsCollection();
            foreach (var setting in CountersSeviretyManager.Instance.Settings.RecordToMonitor)
            {
                privateConfigurationManager.RecordToMonitor[setting.GetKey()] = setting;
            }

            privateConfigurationManager.EnableApplicationHide = CountersSeviretyManager.Instance.Settings.EnableApplicationHide;
            privateConfigurationManager.EnableMonitoring = CountersSeviretyManager.Instance.Settings.EnableMonitoring;
        }

        /// <summary>
        /// Refreshes the persisted sections from live state before serializing. Any failure,
        /// including a null ADConnectionsStore or keychain config, is rethrown wrapped in a general
        /// Exception whose inner exception holds the cause.
        /// </summary>
        public void Save(string path)
        {
            try
            {
                // AD connections are taken from the domain cache at save time, replacing whatever
                // the store held after loading.
                var domains = dsCache.Domains.GetADConnections();

                ADConnectionsStore.Set(domains);

                KeyChainConfig.Set();
                OrganizationKeyChainConfig.Set();

                // GetType() rather than typeof serializes the runtime type, so a derived instance
                // is written with its own members.
                XmlSerializer oXmlSerializer = new XmlSerializer(GetType());
                using (StreamWriter oStreamWriter = SecureStream.GetStreamWriter(path, false))
                    oXmlSerializer.Serialize(oStreamWriter, this);
            }
            catch (Exception ex)
            {
                throw new Exception("Error during Save MultipleDomainHelper.", ex);
            }
        }
    }

    /// <summary>
    /// Serializable snapshot of all keychains for one KeyChainSource. Set requires collection to be
    /// non-null, and only the constructor that takes a source creates the list; the parameterless
    /// one exists for XmlSerializer and leaves it null.
    /// </summary>
    public class KeyChainConfig
    {
        public KeyChainConfig()
        {
        }

        public KeyChainConfig(KeyChainSource keyChainSource)
        {
            collection = new List<KeyChainConfigItem>();
            KeyChainSource = keyChainSource;
        }

        public KeyChainSource KeyChainSource { get; set; }

        public List<KeyChainConfigItem> collection { get; set; }

        /// <summary>
        /// Writes this snapshot alone to its own file. Failures are wrapped in a general Exception
        /// with the original as the inner exception.
        /// </summary>
        public void Save(string sPath)
        {
            try
            {
                var oXmlSerializer = new XmlSerializer(GetType());
                using (StreamWriter oStreamWriter = SecureStream.GetStreamWriter(sPath, false))
                    oXmlSerializer.Serialize(oStreamWriter, this);
            }
            catch (Exception ex)
            {
                throw new Exception("Error during Save KeyChainConfig.", ex);
            }
        }

        /// <summary>
        /// Rebuilds collection from scratch. If KeyChainFactory.Instance is null, the collection
        /// ends up empty rather than keeping its previous entries.
        /// </summary>
        public void Set()
        {
            var kcf = KeyChainFactory.Instance;

            collection.Clear();

            if (kcf != null)
            {
                // Each keychain's Key becomes the item Name, and its entries become the item's
                // Users list.
                foreach (var keyChain in KeyChainFactory.Instance.GetKeyChains(KeyChainSource))
                {
                    KeyChainConfigItem keyChainConfigItem = new KeyChainConfigItem();
                    keyChainConfigItem.Name = keyChain.Key;
                    keyChainConfigItem.Users = CreateUsersList(keyChain);

                    collection.Add(keyChainConfigItem);
                }
            }
        }

        /// <summary>
        /// Produces one config entry per keychain item, copying the item's fields one to one.
        /// Credentials are wrapped as CustomSharedCredsInfo when the keychain's own source is
        /// CurrentUserShared, and as CustomCredsInfo otherwise; the check uses kc.KeyChainSource,
        /// not this config's source.
        /// </summary>
        private List<KeyChainOneItemConfig> CreateUsersList(CalnoRix.Core.CalnoRix.Crypto.KeyChain.KeyChain kc)
        {
            var result = new List<KeyChainOneItemConfig>();
            foreach (var item in kc.GetItems())
            {
                var keyChainOneItemConfig = new KeyChainOneItemConfig()
                {
                    FriendlyName = item.FriendlyName,
                    Key = item.Key,
                    CustomCredsInfo = kc.KeyChainSource != KeyChainSource.CurrentUserShared ? new CustomCredsInfo(item.Creds) : new CustomSharedCredsInfo(item.Creds),
                    isCloud = item.IsCloud,
                    CloudCredentialType = item.CloudCredentialType,
                    isShared = item.IsShared,
                    MonitorId = item.MonitorId,
                    SiteId = item.SiteId,
                    SiteName = item.SiteName,
                    IsAssociatedWithToDeletedSite = item.IsAssociatedWithDeletedSite,
                    TimeStamp = item.TimeStamp,
                    IsSSH = item.IsSSH
                };

                result.Add(keyChainOneItemConfig);
            }
            return result;
        }
    }

    /// <summary>
    /// One named keychain within a KeyChainConfig. Users starts as an empty list, so it is not null
    /// after construction.
    /// </summary>
    public class KeyChainConfigItem
    {
        public KeyChainConfigItem()
        {
            Users = new List<KeyChainOneItemConfig>();
        }

        public string Name { get; set; }

        public List<KeyChainOneItemConfig> Users { get; set; }
    }
}
