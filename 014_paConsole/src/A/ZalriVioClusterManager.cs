/*
 * Keeps an in-memory copy of the cluster's shared configuration (credentials, domain identities
 * from AD connections, SMTP servers, export schedules and their credentials) and converts edited
 * values back into model objects. Data is read from the shared-config synchronizer and the
 * credentials writer into private fields, which the UI reads through the explicit interface
 * members. Change events from the synchronizer each reload one of these fields. ReadAll must run
 * before any lookup or getter, because the dictionaries stay null until then, and it reads
 * credentials before domain identities, which take their friendly names from them. Apart from
 * credentials, the Write methods only build models and return them to the caller.
 */
namespace A
{
    using ZalriVio.Common.Enums;
    using ZalriVio.ConfigurationModels.Models.ClusterSites;
    using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
    using ZalriVio.ConfigurationModels.Models.SharedCredentials;
    using ZalriVio.ConfigurationModels.Models.SharedModels;
    using log4net;
    using CalnoRix.Common;
    using CalnoRix.Communication;
    using CalnoRix.ZalriVio.ADConnections;
    using CalnoRix.ZalriVio.Client;
    using CalnoRix.ZalriVio.Client.CredentialsSync;
    using CalnoRix.ZalriVio.Client.Interfaces;
    using CalnoRix.ZalriVio.Client.LocalSMTP;
    using CalnoRix.ZalriVio.Client.Logger;
    using CalnoRix.ZalriVio.Client.Shared;
    using CalnoRix.ZalriVio.Client.WcfMonitor;
    using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
    using CalnoRix.ZalriVio.CoreComponents;
    using CalnoRix.ZalriVio.CoreComponents.Enums;
    using CalnoRix.ZalriVio.CoreComponents.Legacy;
    using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Extensions;
    using System.Linq;
    using System.Net.Sockets;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Takes ConsoleEngine, MonitorManager and the Monitor property from the base helper; most
    /// interface members are explicit, so they are reachable only through an
    /// IZalriVioClusterManager reference.
    /// </summary>
    internal class ZalriVioClusterManager : paConsole.UI.ElvaVelMonitor.CUClusterBaseUIBLLHelper, paConsole.UI.ElvaVelMonitor.IZalriVioClusterManager
    {
        #region Fields

        /// <summary>
        /// Every caught failure in this class is logged at Debug level only and then swallowed,
        /// unless a method says otherwise.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger("CalnoRix.ZalriVio.paConsole.UI.ElvaVelClusterManager");

        /// <summary>
        /// Stamped on each outgoing AD connection, SMTP and export schedule model, and used as the
        /// lookup key for export schedule credentials.
        /// </summary>
        private const string LocalMonitorKey = "1827B8ED-1333-4798-AEC2-054F05EB1A98";

        private volatile bool isSyncing;

        /// <summary>
        /// Cleared by ReadAll; CanSave needs it to be true while no Monitor is selected.
        /// </summary>
        private bool hasChanges;

        /// <summary>
        /// Resolved with an `as` cast, so the engine must register this concrete type; the
        /// constructor subscribes to its events right away.
        /// </summary>
        private MonitorSharedConfigSynchronizer sharedConfigSynchronizer;

        /// <summary>
        /// Built once in the constructor from the cluster sites known at that time and shared with
        /// siteNameProvider for all site-name lookups.
        /// </summary>
        private readonly SiteMap siteMap;

        private readonly IProxySettingsComponent proxySettingsComponent;

        private readonly ISmtpSettingsComponent smtpSettingsComponent;

        private readonly IExportScheduleCredentialsComponent exportScheduleCredentialsComponent;

        private readonly IClusterSitesComponent clusterSitesComponent;

        private readonly ISiteNameProvider siteNameProvider;

        private readonly ICredentialsWriter credentialsWriter;

        /// <summary>
        /// Keyed by credential key; null until the first successful ReadCredentials, which lookups,
        /// UpdateNewCredentials and ReadDomainIdentities all depend on.
        /// </summary>
        private Dictionary<string, KeyChainItem> credentials;

        /// <summary>
        /// Keyed by AD connection Key and rebuilt as a new dictionary on every read.
        /// </summary>
        private Dictionary<string, MonitorDomainIdentity> domainIdentities;

        private Collection<LocalSMTPServerSettings> smtpSettings;

        /// <summary>
        /// Keyed by export schedule model Key; a repeated key keeps the last model read.
        /// </summary>
        private Dictionary<string, ExportAutomaticConfig> exportScheduleSettings;

        /// <summary>
        /// Replaced only when the synchronizer returns credentials, so a null result keeps the
        /// previous value.
        /// </summary>
        private ExportScheduleCreds exportScheduleCreds;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// The cluster sites component is fetched before siteMap because the map is built from its
        /// sites, and siteNameProvider is created last from that map. No data is read here; ReadAll
        /// does the first load.
        /// </summary>
        public ZalriVioClusterManager(paConsoleEngine consoleEngine, paConsole.UI.ElvaVelMonitor.BelmeZoManager monitorManager) : base(consoleEngine, monitorManager)
        {
            sharedConfigSynchronizer = ConsoleEngine.GetService(typeof(IMonitorSharedConfigSynchronizer)) as MonitorSharedConfigSynchronizer;
            clusterSitesComponent = consoleEngine.GetProvider<IClusterSitesComponent>();
            this.siteMap = new SiteMap(clusterSitesComponent.ClusterSites);
            // Each event reloads only its own cache; credentials have no event here and change
            // only through ReadAll or SetCredentials.
            sharedConfigSynchronizer.ActiveDirectoryConnectionsChanged += OnADConnectionsChangeComplete;
            sharedConfigSynchronizer.ExportScheduleConfigChanged += OnExportScheduleConfigChange;
            sharedConfigSynchronizer.ExportScheduleCredentialsConfigChanged += OnExportScheduleCredsConfigChange;
            sharedConfigSynchronizer.SMTPSettingsChanged += OnSmtpSettingsChanged;
            proxySettingsComponent = consoleEngine.GetProvider<IProxySettingsComponent>();
            smtpSettingsComponent = consoleEngine.GetProvider<ISmtpSettingsComponent>();
            exportScheduleCredentialsComponent = consoleEngine.GetProvider<IExportScheduleCredentialsComponent>();
            credentialsWriter = consoleEngine.GetProvider<CalnoRix.ZalriVio.Client.CredentialsSync.ICredentialsWriter>();
            this.siteNameProvider = new SiteNameProvider(this.siteMap);
        }

        #endregion Constructors

        #region Event Handlers

        /// <summary>
        /// Replaces smtpSettings with a new collection; a caller still holding the old collection
        /// keeps seeing the old entries.
        /// </summary>
        private void OnSmtpSettingsChanged(object sender, EventArgs e)
        {
            this.ReadSMTPSettings();
        }

        private void OnExportScheduleCredsConfigChange(object sender, System.EventArgs e)
        {
            this.ReadExportScheduleCreds();
        }

        private void OnExportScheduleConfigChange(object sender, System.EventArgs e)
        {
            this.ReadExportScheduleSettings();
        }

        /// <summary>
        /// Rebuilds identities against the current credentials cache, so friendly names reflect the
        /// credentials as last read.
        /// </summary>
        private void OnADConnectionsChangeComplete(object sender, System.EventArgs e)
        {
            this.ReadDomainIdentities();
        }

        #endregion Event Handlers

        #region Public Methods

        /// <summary>
        /// Credentials are read first because ReadDomainIdentities copies friendly names from them;
        /// the export schedule reads come last and do not depend on the others.
        /// </summary>
        void paConsole.UI.ElvaVelMonitor.IZalriVioClusterManager.ReadAll()
        {
            hasChanges = false;
            this.ReadCredentials();
            this.ReadDomainIdentities();
            this.ReadSMTPSettings();
            this.ReadExportScheduleSettings();
            this.ReadExportScheduleCreds();
        }

        async Task paConsole.UI.ElvaVelMonitor.IZalriVioClusterManager.SetNewSite(ClusterSiteModel siteModel)
        {
            await clusterSitesComponent.AddSite(siteModel, false, false);
        }

        /// <summary>
        /// Returns a new list of the cached values; calling it before ReadAll throws because
        /// credentials is still null.
        /// </summary>
        List<KeyChainItem> paConsole.UI.ElvaVelMonitor.IZalriVioClusterManager.GetCredentials()
        {
            return credentials.Values.ToList();
        }

        /// <summary>
        /// Persists through the credentials writer, which also rereads the cache on success.
        /// </summary>
        public async Task SetCredentials(List<KeyChainItem> keyChainItems)
        {
            await this.WriteCredentials(keyChainItems);
        }

        /// <summary>
        /// Builds the models through WriteDomainIdentities but drops them; the cached
        /// domainIdentities stay as last read.
        /// </summary>
        public void SetDomainIdentitites(Dictionary<string, MonitorDomainIdentity> Identities)
        {
            this.WriteDomainIdentities(Identities);
        }

        /// <summary>
        /// Returns null for a key that is not cached rather than throwing.
        /// </summary>
        MonitorDomainIdentity paConsole.UI.ElvaVelMonitor.IZalriVioClusterManager.LookupDomainIdentity(string key)
        {
            MonitorDomainIdentity result = null;

            if (this.domainIdentities.ContainsKey(key))
            {
                result = this.domainIdentities[key];
            }
            return result;
        }

        KeyChainItem paConsole.UI.ElvaVelMonitor.IZalriVioClusterManager.LookupCredential(string key)
        {
            KeyChainItem result = null;

            if (this.credentials.ContainsKey(key))
            {
                result = this.credentials[key];
            }
            return result;
        }

        /// <summary>
        /// On failure the previous dictionary stays in place, or null if no read has succeeded yet.
        /// </summary>
        private void ReadCredentials()
        {
            Log.Debug("ReadCredentials");
            try
            {
                credentials = credentialsWriter.ReadCredentials();
            }
            catch (Exception e)
            {
                Log.Debug("ReadCredentials exception:" + e);
            }
        }

        /// <summary>
        /// Adds shared credential items that are not yet cached and leaves cached keys untouched.
        /// Presence is checked with item.Key, but the item is stored under the converted item's
        /// GetKey(); Dictionary.Add throws if that key is already present. Requires credentials to
        /// have been read first.
        /// </summary>
        public void UpdateNewCredentials()
        {
            IReadOnlyCollection<SharedCredentialsItemModel> objectsFromXml = ConsoleEngine.SharedCredentialsComponent.Objects;
            if (objectsFromXml != null)
            {
                foreach (var item in objectsFromXml)
                {
                    if (item != null && !credentials.ContainsKey(item.Key))
                    {
                        var keyChainItem = item.ConvertToKeyChainItem();
                        // The site name comes from the siteMap built at construction, so sites
                        // added later are not reflected.
                        keyChainItem.SiteName = siteNameProvider.GetSiteNameByID(keyChainItem);

                        // Must run before the item is stored so the cached copy already carries
                        // the password.
                        CopyPasswordFromOriginal(keyChainItem);

                        credentials.Add(keyChainItem.GetKey(), keyChainItem);
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the source item through the global KeyChainFactory by CopiedFrom. The password
        /// is copied only when that item exists and has a password; otherwise the converted item
        /// keeps whatever password conversion gave it.
        /// </summary>
        private void CopyPasswordFromOriginal(KeyChainItem keyChainItem)
        {
            var original = KeyChainFactory.Instance.FindKeyChainItemByKey(keyChainItem.CopiedFrom);

            if (original != null && original.HasPassword)
            {
                keyChainItem.Creds.SetPassword(original.Creds.GetSecurePassword());
            }
        }

        /// <summary>
        /// Returns a new list of the cached identities; requires a prior ReadAll.
        /// </summary>
        List<MonitorDomainIdentity> paConsole.UI.ElvaVelMonitor.IZalriVioClusterManager.GetDomainIdentities()
        {
            return domainIdentities.Values.ToList();
        }

        /// <summary>
        /// Converts the identities for the caller to persist; nothing is stored here.
        /// </summary>
        IEnumerable<ADConnectionModel> paConsole.UI.ElvaVelMonitor.IZalriVioClusterManager.GetDomainIdentitites(Dictionary<string, MonitorDomainIdentity> identities)
        {
            return this.WriteDomainIdentities(identities);
        }

        /// <summary>
        /// The dictionary is replaced before fetching, so a failure leaves it empty or only partly
        /// filled. For example, a connection whose KeyChainId "k1" is in credentials takes that
        /// item's FriendlyName, while one with an empty or unknown KeyChainId keeps the name from
        /// ToMonitorDomainIdentity. A repeated adConnection.Key makes Add throw, and the entries
        /// added before it remain.
        /// </summary>
        private void ReadDomainIdentities()
        {
            try
            {
                Log.Debug("ReadDomainIdentities");
                domainIdentities = new Dictionary<string, MonitorDomainIdentity>();

                var monitorADConnection = sharedConfigSynchronizer.GetMonitorADConnection();

                foreach (var adConnection in monitorADConnection)
                {
                    var identity = adConnection.ToMonitorDomainIdentity();
                    identity.SiteName = siteNameProvider.GetSiteNameByID(identity);

                    KeyChainItem keyChainItem = null;
                    if (!identity.KeyChainId.IsNullOrEmpty() && credentials.ContainsKey(identity.KeyChainId))
                    {
                        keyChainItem = credentials[identity.KeyChainId];
                        identity.FriendlyName = keyChainItem.FriendlyName;
                    }

                    domainIdentities.Add(adConnection.Key, identity);
                }
            }
            catch (Exception e)
            {
                Log.Debug("_ReadDomainIdentities exception:" + e);
            }
        }

        /// <summary>
        /// Maps each identity to an ADConnectionModel owned by LocalMonitorKey, using the
        /// identity's ConfigKey; the dictionary keys themselves are ignored. ToList runs the
        /// mapping inside the try so mapping errors are caught. Null input or any error yields an
        /// empty sequence.
        /// </summary>
        private IEnumerable<ADConnectionModel> WriteDomainIdentities(Dictionary<string, MonitorDomainIdentity> Identities)
        {
            Log.Debug("WriteDomainIdentities");
            try
            {
                if (Identities != null)
                {
                    return Identities.Select(identity => new ADConnectionModel(
                        identity.Value.ConfigKey,
                        LocalMonitorKey,
                        identity.Value.ComputerDomainFQDN,
                        identity.Value.KeyChainId,
                        identity.Value.IsPrimary,
                        identity.Value.IsTenant,
                        identity.Value.SiteId,
                        identity.Value.SiteName,
                        identity.Value.IsAssociatedWithDeletedSite
                        )).ToList();
                }
            }
            catch (Exception e)
            {
                Log.Debug("_WriteDomainIdentities exception:" + e);
            }

            return Enumerable.Empty<ADConnectionModel>();
        }

        /// <summary>
        /// Passes the current monitors along with the items. It rereads only after a successful
        /// write, so on failure the cache keeps its old contents.
        /// </summary>
        private async Task WriteCredentials(List<KeyChainItem> keyChainItems)
        {
            try
            {
                await credentialsWriter.WriteCredentials(keyChainItems, MonitorManager.GetMonitors());
                ReadCredentials();
            }
            catch (Exception e)
            {
                Log.Debug("_WriteCredentials exception:" + e);
            }
        }

        /// <summary>
        /// Keyed by ResourceId with case-insensitive comparison; two proxies whose ResourceIds
        /// differ only in case make ToDictionary throw, and that exception is not caught here.
        /// </summary>
        Dictionary<string, ProxySettings> paConsole.UI.ElvaVelMonitor.IZalriVioClusterManager.GetConfigProxySettings()
        {
            var proxies = proxySettingsComponent.Objects;
            if (proxies == null)
            {
                return new Dictionary<string, ProxySettings>();
            }

            return proxies
                .ToDictionary(proxy => proxy.ResourceId, proxy => proxy.Map(), StringComparer.OrdinalIgnoreCase);
        }

        IEnumerable<ProxySettingsModel> paConsole.UI.ElvaVelMonitor.IZalriVioClusterManager.GetClusterProxySettings(Dictionary<string, ProxySettings> proxySettings)
        {
            return WriteProxySettings(proxySettings);
        }

        /// <summary>
        /// Merges the edited settings into the component's current models keyed by GetKey. For
        /// example, with existing {A, B} and input {B', C}: A is removed, B is replaced only if B'
        /// is not Equal to it, and C is added, giving {B', C}. Keys here are compared
        /// case-sensitively, unlike GetConfigProxySettings.
        /// </summary>
        private IEnumerable<ProxySettingsModel> WriteProxySettings(Dictionary<string, ProxySettings> proxySettings)
        {
            Log.Debug("WriteProxySettings");
            try
            {
                if (proxySettings == null)
                {
                    return Enumerable.Empty<ProxySettingsModel>();
                }

                Dictionary<string, ProxySettingsModel> result = proxySettingsComponent.Objects
                    .ToDictionary(proxy => proxy.GetKey(), proxy => proxy);

                // ToList takes a snapshot first, because removing entries while enumerating the
                // dictionary itself would throw.
                foreach (var key in result.Where(kv => !proxySettings.ContainsKey(kv.Key)).ToList())
                {
                    result.Remove(key.Key);
                }

                foreach (var keyValuePair in proxySettings)
                {
                    var key = keyValuePair.Key;
                    // The key is passed for both identifying arguments of the conversion.
                    var cloudProxySettings = keyValuePair.Value.ToProxySettingsModel(keyValuePair.Key, key);

                    var containsKey = result.ContainsKey(key);

                    // An entry that is Equal to the existing one keeps the existing model
                    // instance.
                    if (containsKey && !cloudProxySettings.Equals(result[key]))
                    {
                        result[key] = cloudProxySettings;
                    }
                    else if (!containsKey)
                    {
                        result.Add(key, cloudProxySettings);
                    }
                }
                return result.Values;
            }
            catch (Exception e)
            {
                Log.Debug("_WriteProxySettings exception:" + e);
            }
            return Enumerable.Empty<ProxySettingsModel>();
        }

        /// <summary>
        /// Returns the cached collection itself, so changes the caller makes to it also change the
        /// cache until the next read replaces it.
        /// </summary>
        Collection<LocalSMTPServerSettings> paConsole.UI.ElvaVelMonitor.IZalriVioClusterManager.GetClusterSMTPSettings()
        {
            return smtpSettings;
        }

        IEnumerable<SMTPSettingsModel> paConsole.UI.ElvaVelMonitor.IZalriVioClusterManager.GetClusterSMTPSettings(Collection<LocalSMTPServerSettings> settings)
        {
            return this.WriteSMTPSettings(settings);
        }

        /// <summary>
        /// A null result from the synchronizer leaves an empty collection; an exception partway
        /// through leaves the entries mapped so far.
        /// </summary>
        private void ReadSMTPSettings()
        {
            try
            {
                smtpSettings = new Collection<LocalSMTPServerSettings>();

                var monitorSMTPSettings = sharedConfigSynchronizer.GetMonitorSMTPSettings();

                if (monitorSMTPSettings != null)
                {
                    foreach (var smtpModel in monitorSMTPSettings)
                    {
                        smtpSettings.Add(smtpModel.MapToLocalSMTPServerSettings());
                    }
                }
            }
            catch (Exception e)
            {
                Log.Debug("_ReadSMTPSettings exception:" + e);
            }
        }

        /// <summary>
        /// Maps each server to a model owned by LocalMonitorKey. The count log after the mapping
        /// reads smtpSettingsComponent.Objects, and any exception there also ends in an empty
        /// result.
        /// </summary>
        private IEnumerable<SMTPSettingsModel> WriteSMTPSettings(Collection<LocalSMTPServerSettings> settings)
        {
            try
            {
                Log.Debug("SyncMonitorShaWriteSMTPSettingsredSMTPSettings");
                if (settings == null)
                {
                    return Enumerable.Empty<SMTPSettingsModel>();
                }

                List<SMTPSettingsModel> result = settings.Select(smtp => smtp.MapToSMTPSettingsModel(LocalMonitorKey)).ToList();

                Log.Debug($"SyncMonitorSharedSMTPSettings {smtpSettingsComponent.Objects.Count} {settings.Count}");
                return result;
            }
            catch (Exception e)
            {
                Log.Debug("_WriteSMTPSettings exception:" + e);
            }
            return Enumerable.Empty<SMTPSettingsModel>();
        }

        /// <summary>
        /// Maps the synchronizer's current advanced settings model into the agent settings the UI
        /// edits.
        /// </summary>
        AgentAdvancedSettings paConsole.UI.ElvaVelMonitor.IZalriVioClusterManager.GetAdvancedSettings()
        {
            return sharedConfigSynchronizer.GetMonitorAdvancedSettings().Map();
        }

        /// <summary>
        /// Copies each field back into a model with an empty ResourceId and a key equal to
        /// LocalMonitorKey. InboundRebalance is mapped only when present and otherwise stays null.
        /// Null input returns AdvancedSettingsModelHelper.Default.
        /// </summary>
        AdvancedSettingsModel paConsole.UI.ElvaVelMonitor.IZalriVioClusterManager.GetAdvancedSettings(AgentAdvancedSettings AdvancedSettings)
        {
            Log.Debug("WriteAdvancedSettings");

            if (AdvancedSettings != null)
            {
                string _ResourceId = string.Empty;
                string _Key = "1827B8ED-1333-4798-AEC2-054F05EB1A98"; // Fixed Key
                bool _IsActiveMode = AdvancedSettings.IsActiveMode;
                bool _IsMspMode = AdvancedSettings.IsMspMode;
                bool _IsMsaMode = AdvancedSettings.IsMsaMode;
                bool _IsMonitorMgmtAllowed = AdvancedSettings.IsMonitorMgmtAllowed;
                int _UpdatesIntervalInSec = AdvancedSettings.UpdatesIntervalInSec;
                int _UpdatesConcurrency = AdvancedSettings.UpdatesConcurrency;
                bool _ProcessDisabled = AdvancedSettings.ProcessDisabled;
                bool _SuggestPOD = AdvancedSettings.SuggestPOD;
                int _SuggestPODLimit = AdvancedSettings.SuggestPODLimit;
                int _UpdatesLinuxIntervalInSec = AdvancedSettings.UpdatesLinuxIntervalInSec;
                bool _ConnectionsWarning = AdvancedSettings.ConnectionsWarning;
                int _ConnectionsLimit = AdvancedSettings.ConnectionsLimit;
                bool _IsAllowedToChangeMspMode = AdvancedSettings.IsAllowedToChangeMspMode;
                bool _IsPrivateCloud = AdvancedSettings.IsPrivateCloud;
                float? _BrokerRatio = AdvancedSettings.BrokerRatio;
                bool _IsIndependentSiteMode = AdvancedSettings.IsIndependentSiteMode;
                long? _IsIndependentSiteModeSqn = AdvancedSettings.IsIndependentSiteModeSqn;
                int? _HeartbeatOperationTimeoutSec = AdvancedSettings.HeartbeatOperationTimeoutSec;
                var InboundRebalanceSettings = AdvancedSettings.InboundRebalance;
                InboundRebalanceSettingsModel _InboundRebalance = InboundRebalanceSettings == null ? null : InboundRebalanceSettings.Map();

                return new AdvancedSettingsModel(
                    _ResourceId,
                    _Key,
                    _IsActiveMode,
                    _IsMspMode,
                    _IsMsaMode,
                    _IsMonitorMgmtAllowed,
                    _UpdatesIntervalInSec,
                    _UpdatesConcurrency,
                    _ProcessDisabled,
                    _SuggestPOD,
                    _SuggestPODLimit,
                    _UpdatesLinuxIntervalInSec,
                    _ConnectionsWarning,
                    _ConnectionsLimit,
                    _IsAllowedToChangeMspMode,
                    _IsPrivateCloud,
                    _BrokerRatio,
                    _IsIndependentSiteMode,
                    _IsIndependentSiteModeSqn,
                    _HeartbeatOperationTimeoutSec,
                    _InboundRebalance);
            }

            return AdvancedSettingsModelHelper.Default;
        }

        /// <summary>
        /// Fetches with an empty string argument. Assigning through the indexer means a repeated
        /// key overwrites instead of throwing.
        /// </summary>
        private void ReadExportScheduleSettings()
        {
            try
            {
                exportScheduleSettings = new Dictionary<string, ExportAutomaticConfig>();

                var monitorExportScheduleSettings = sharedConfigSynchronizer.GetMonitorExportScheduleSettings(string.Empty);

                if (monitorExportScheduleSettings != null)
                {
                    foreach (var exportScheduleModel in monitorExportScheduleSettings)
                    {
                        exportScheduleSettings[exportScheduleModel.Key] = exportScheduleModel.MapToExportAutomaticConfig();
                    }
                }
            }
            catch (Exception e)
            {
                Log.Debug("_ReadExportScheduleSettings exception:" + e);
            }
        }

        /// <summary>
        /// Has no try block, so a synchronizer failure reaches the caller, including ReadAll and
        /// the change-event handler.
        /// </summary>
        private void ReadExportScheduleCreds()
        {
            var creds = sharedConfigSynchronizer.GetMonitorExportScheduleCreds(LocalMonitorKey);

            if (creds != null)
            {
                exportScheduleCreds = creds.MapToExportScheduleCreds();
            }
        }

        public Dictionary<string, ExportAutomaticConfig> GetExportScheduleSettings()
        {
            return exportScheduleSettings;
        }

        /// <summary>
        /// Converts the edited schedules for the caller to persist; the cache is not updated.
        /// </summary>
        public IEnumerable<ExportScheduleModel> GetExportScheduleSettings(Dictionary<string, ExportAutomaticConfig> updatedExportScheduleSettings)
        {
            return this.WriteExportScheduleSettings(updatedExportScheduleSettings);
        }

        /// <summary>
        /// Each value is mapped with LocalMonitorKey; the dictionary keys are not used. Null input
        /// or any error yields an empty sequence.
        /// </summary>
        private IEnumerable<ExportScheduleModel> WriteExportScheduleSettings(Dictionary<string, ExportAutomaticConfig> ExportScheduleSettings)
        {
            Log.Debug("WriteExportScheduleSettings");
            try
            {
                if (ExportScheduleSettings == null)
                {
                    return Enumerable.Empty<ExportScheduleModel>();
                }

                return ExportScheduleSettings.Select(item => item.Value.MapToExportScheduleModel(LocalMonitorKey)).ToList();
            }
            catch (Exception e)
            {
                Log.Debug("WriteExportScheduleSettings exception:" + e);
            }
            return Enumerable.Empty<ExportScheduleModel>();
        }

        public ExportScheduleCreds GetExportScheduleCreds()
        {
            return exportScheduleCreds;
        }

        public ExportScheduleCredentialsModel GetExportScheduleCreds(ExportScheduleCreds creds)
        {
            return this.WriteExportScheduleCreds(creds);
        }

        /// <summary>
        /// When the component already holds a credentials object, its Key and ResourceId are kept
        /// and only KeyChainId and Path are taken from the edit; otherwise a new model owned by
        /// LocalMonitorKey is mapped. Null input or an error returns null.
        /// </summary>
        private ExportScheduleCredentialsModel WriteExportScheduleCreds(ExportScheduleCreds ExportScheduleCreds)
        {
            Log.Debug("_WriteExportScheduleCreds");
            try
            {
                if (ExportScheduleCreds == null)
                {
                    return null;
                }

                var cfg = exportScheduleCredentialsComponent.Object;
                if (cfg == null)
                {
                    return ExportScheduleCreds.MapToExportScheduleCredentialsModel(LocalMonitorKey);
                }

                return new ExportScheduleCredentialsModel(cfg.Key, cfg.ResourceId, ExportScheduleCreds.KeyChainId, ExportScheduleCreds.Path);
            }
            catch (Exception e)
            {
                Log.Debug("_WriteExportScheduleCreds exception:" + e);
            }
            return null;
        }

        /// <summary>
        /// Each call creates a new controller sharing this engine and monitor manager. The advanced
        /// settings type and any unlisted type return null, which callers must handle.
        /// </summary>
        paConsole.UI.ElvaVelMonitor.ICUClusterBaseUIBLLHelper paConsole.UI.ElvaVelMonitor.IZalriVioClusterManager.GetControllerForUserControl(paConsole.UI.ElvaVelMonitor.eControllerFactoryTypes factoryType)
        {
            switch (factoryType)
            {
                case paConsole.UI.ElvaVelMonitor.eControllerFactoryTypes.FACTORY_CREATE_SITE_UC:
                    {
                        return new NFE(ConsoleEngine, MonitorManager);
                    }

                case paConsole.UI.ElvaVelMonitor.eControllerFactoryTypes.FACTORY_DATA_SOURCES_UC:
                    {
                        return new DFE(ConsoleEngine, MonitorManager);
                    }

                case paConsole.UI.ElvaVelMonitor.eControllerFactoryTypes.FACTORY_DOMAIN_IDENTITIES_UC:
                    {
                        return new KFE(ConsoleEngine, MonitorManager);
                    }

                case paConsole.UI.ElvaVelMonitor.eControllerFactoryTypes.FACTORY_PROXY_UC:
                    {
                        return new XFE(ConsoleEngine, MonitorManager);
                    }

                case paConsole.UI.ElvaVelMonitor.eControllerFactoryTypes.FACTORY_SMTP_UC:
                    {
                        return new QFE(ConsoleEngine, MonitorManager);
                    }

                case paConsole.UI.ElvaVelMonitor.eControllerFactoryTypes.FACTORY_ADV_SETTINGS_UC:
                    {
                        return null;
                    }
                case paConsole.UI.ElvaVelMonitor.eControllerFactoryTypes.FACTORY_ADD_EDIT_SMTP_UC:
                    {
                        return new UFE(ConsoleEngine, MonitorManager);
                    }
                default:
                    {
                        return null;
                    }
            }
        }

        /// <summary>
        /// Prefers the coordinator and otherwise takes the first monitor. If there is neither,
        /// Monitor keeps its previous value; an exception clears it. While Monitor is set, CanSave
        /// is false.
        /// </summary>
        void paConsole.UI.ElvaVelMonitor.IZalriVioClusterManager.FindViaMonitor()
        {
            try
            {
                WcfDorveTiaClientManager coordinator = MonitorManager.GetCoordinator();
                if (coordinator != null)
                {
                    Monitor = coordinator;
                }
                else
                {
                    var monitors = MonitorManager.GetMonitors();
                    if (monitors != null && monitors.Length != 0)
                    {
                        Monitor = monitors[0];
                    }
                }
            }
            catch (Exception e)
            {
                Monitor = null;
                Log.Debug("FindViaMonitor exception:" + e);
            }
        }

        /// <summary>
        /// Counts data sources assigned to a site across six folder-tree categories. For example, 3
        /// computers of which 2 have a SiteId, plus 1 hypervisor with a SiteId, gives 3.
        /// </summary>
        int paConsole.UI.ElvaVelMonitor.IZalriVioClusterManager.GetNumDataSourcesInOrg()
        {
            var folderTreeConfig = ConsoleEngine.PublicConfiguration.PublicConfig.FolderTree;

            var cuItems = folderTreeConfig.Computers.Values
                .Concat(folderTreeConfig.Hypervisors.Values)
                .Concat(folderTreeConfig.XDSites.Values)
                .Concat(folderTreeConfig.NetScalerConnections.Values)
                .Concat(folderTreeConfig.AwsConnections.Values)
                .Concat(folderTreeConfig.AzureConnections.Values);

            return
                cuItems
                .Count(item => !item.SiteId.IsNullOrEmpty());
        }

        /// <summary>
        /// Returns 0 when the site collection is null.
        /// </summary>
        int paConsole.UI.ElvaVelMonitor.IZalriVioClusterManager.GetNumSites()
        {
            return this.ConsoleEngine.ClusterSitesComponent.ClusterSites?.Count ?? 0;
        }

        bool paConsole.UI.ElvaVelMonitor.IZalriVioClusterManager.CanSave
        {
            get { return hasChanges && Monitor == null; }
        }

        public event EventHandler<paConsole.UI.ElvaVelMonitor.DomainIdentityChangeEventArgs> DomainIdentityChange;

        /// <summary>
        /// Raises synchronously on the calling thread, and only when there are subscribers.
        /// </summary>
        void paConsole.UI.ElvaVelMonitor.IZalriVioClusterManager.TriggerDomainIdentityChange(MonitorDomainIdentity Identity, bool IsRemoved, bool auto)
        {
            if (this.DomainIdentityChange != null)
            {
                this.DomainIdentityChange(this, new paConsole.UI.ElvaVelMonitor.DomainIdentityChangeEventArgs(Identity, IsRemoved, auto));
            }
        }

        public event EventHandler<paConsole.UI.ElvaVelMonitor.KeyChainItemChangeEventArgs> KeyChainItemChange;

        void paConsole.UI.ElvaVelMonitor.IZalriVioClusterManager.TriggerKeyChainItemChange(KeyChainItem KeyChainItem, bool IsRemoved)
        {
            if (this.KeyChainItemChange != null)
            {
                this.KeyChainItemChange(this, new paConsole.UI.ElvaVelMonitor.KeyChainItemChangeEventArgs(KeyChainItem, IsRemoved));
            }
        }

        /// <summary>
        /// With no SMTP provider it returns false with an empty error message. Any exception is
        /// rethrown wrapped in one with a fixed message, with the original kept as the inner
        /// exception.
        /// </summary>
        bool paConsole.UI.ElvaVelMonitor.IZalriVioClusterManager.SendSMTPTestMessage(string recipient, LocalSMTPServerSettings serverSettings, out string errorMessage)
        {
            try
            {
                ILocalSMTPProvider smtpProvider = LocalSMTPManager.LocalSMTPProvider;
                var ret = false;
                errorMessage = string.Empty;
                if (smtpProvider != null)
                {
                    ret = smtpProvider.SendTestMessage(new CalnoRix.ZalriVio.Client.LocalSMTP.LocalSMTPMessageInfo(
                        recipient,
                        string.Empty,
                        string.Format("This is a test message from ZalriVio Monitor service via SMTP server '{0}'", serverSettings.ServerName),
                        "Test Message"), serverSettings, out errorMessage);
                }

                return ret;
            }
            catch (Exception ex)
            {
                throw new Exception("Error during Test SMTP Server.", ex);
            }
        }

        /// <summary>
        /// Runs on a new thread and reports through the callback, which therefore runs on that
        /// thread rather than the caller's. The connect waits up to 2000 ms; a timeout gives false
        /// with an empty error text. A connection failure surfacing through Wait arrives as an
        /// AggregateException, so the general catch handles it and reports the inner exception's
        /// message.
        /// </summary>
        void paConsole.UI.ElvaVelMonitor.IZalriVioClusterManager.ValidatePortAvailabilityAsync(string HostName, int Port, Action<bool, string, int> R_CallBack)
        {
            new Thread(delegate ()
            {
                bool result = false;
                string errTxt = string.Empty;

                try
                {
                    TcpClient tcpClient = new TcpClient();
                    var connectTask = tcpClient.ConnectAsync(HostName, Port);
                    if (connectTask.Wait(2000))
                    {
                        result = true;
                    }
                }
                catch (ArgumentNullException)
                {
                    errTxt = "The hostname parameter is invalid.";
                }
                catch (ArgumentOutOfRangeException)
                {
                    errTxt = "The port parameter is not between MinPort and MaxPort.";
                }
                catch (SocketException se)
                {
                    string errMsg = se.Message;
                    if (se.InnerException != null)
                    {
                        errMsg = se.InnerException.Message;
                    }
                    errTxt = string.Format("Unexpected network error occurred during validate port availability.\r\nError: {0}", errMsg);
                }
                catch (Exception ex)
                {
                    string errMsg = ex.Message;
                    if (ex.InnerException != null)
                    {
                        errMsg = ex.InnerException.Message;
                    }
                    errTxt = string.Format("Unexpected error occurred during validate port availability.\r\nError: {0}", errMsg);
                }

                // Delays every result by one second, so the callback comes at least 1 s after the
                // start and up to about 3 s on a timeout.
                Thread.Sleep(1000);

                R_CallBack.Invoke(result, errTxt, Port);

            }).Start();
        }

        #endregion Public Methods
    }
}
