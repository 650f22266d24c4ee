/*
 * Keeps the console's working copy of cluster-wide settings: credentials, domain identities, SMTP
 * servers, advanced settings, export schedules and proxy settings. ReadAll fills the caches from
 * the current public configuration and the shared-config synchronizer, in a fixed order:
 * credentials come first because the domain reads take friendly names from the credential cache.
 * The Set methods change the configuration collections in memory, and several of them then re-read
 * their cache. Nothing reaches the server until SaveAll commits the whole configuration
 * asynchronously; DoingSaveAll keeps a second commit from starting while one is in flight. Writing
 * credentials also pushes passwords into the key chains and asks every monitor to resolve the new
 * or changed items. The class also hands out helper objects for user controls and runs SMTP and
 * TCP port checks.
 */
namespace paConsole.UI.ElvaVelMonitor
{
    using ZalriVio.PowerShell.Server;
    using log4net;
    using CalnoRix.Collections;
    using CalnoRix.Communication;
    using CalnoRix.ZalriVio.ADConnections;
    using CalnoRix.ZalriVio.Client;
    using CalnoRix.ZalriVio.Client.Folders;
    using CalnoRix.ZalriVio.Client.LocalSMTP;
    using CalnoRix.ZalriVio.Client.WcfMonitor;
    using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
    using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
    using CalnoRix.Configuration;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Net.Sockets;
    using System.Threading;

    class ZalriVioClusterManager : CUClusterBaseUIBLLHelper, IZalriVioClusterManager
    {
        /// <summary>
        /// Every read and write helper below catches its exceptions and logs them at Debug level
        /// through this logger, so failures never reach the caller. ReadAll is the exception, as
        /// noted there.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger("CalnoRix.ZalriVio.paConsole.UI.ElvaVelClusterManager");

        /// <summary>
        /// Resource id stamped on each config element this class creates: credentials, AD
        /// connections, SMTP entries, advanced settings and export credentials. The SMTP sync also
        /// uses it to find the entries owned here.
        /// </summary>
        private const string MonitorResourceId = "1827B8ED-1333-4798-AEC2-054F05EB1A98";

        /// <summary>
        /// SaveAll sets this flag and _OnEndSetData clears it, and _OnEndSetData may run on the
        /// thread that completes the commit; volatile makes that clear visible to the calling
        /// thread.
        /// </summary>
        private volatile bool DoingSaveAll;
        /// <summary>
        /// ReadAll clears this flag and CanSave reads it; it is one of the two conditions CanSave
        /// needs.
        /// </summary>
        private bool AreSettingsReadFromServer;

        #region #SitesConfig - volatile #Raw
        private ClusterSitesConfig SitesConfig;
        #endregion

        private MonitorSharedConfigSynchronizer _monitorSharedConfigSynchronizer;

        #region #Credentials
        /// <summary>
        /// Stores both shared and non-shared credentials in a combined Dictionary that also gets updated when credentials are added/changed.
        /// </summary>
        private Dictionary<string, KeyChainItem> ConsoleCreds;
        #endregion

        #region #DomainIdentites
        /// <summary>
        /// Stays null when the configuration has no primary AD connection or when reading it
        /// failed.
        /// </summary>
        private MonitorDomainIdentity DomainIdentityPrimary;
        /// <summary>
        /// Keyed by each ADConnectionConfigElement's Key, and rebuilt from scratch on every
        /// _ReadDomains call.
        /// </summary>
        private Dictionary<string, MonitorDomainIdentity> DomainIdentities;
        #endregion

        private ProxySettings ClusterProxySettings;
        private AgentAdvancedSettings ClusterAdvancedSettings;
        /// <summary>
        /// Filled only by SetMonitorProxySettings, where the first value stored for a monitor id is
        /// kept; LookupMonitorProxySettings falls back to ProxySettings.Default for ids that are
        /// not here.
        /// </summary>
        private Dictionary<string, ProxySettings> ProxySettingsOfMonitors = new Dictionary<string, ProxySettings>();

        /// <summary>
        /// Rebuilt as a new collection on every SMTP read, so callers holding an older instance do
        /// not see later reads.
        /// </summary>
        private Collection<LocalSMTPServerSettings> ClusterSMTPSettings;
        /// <summary>
        /// Keyed by export schedule element key; filled by _ReadExportScheduleSettings and not
        /// refreshed by its write counterpart.
        /// </summary>
        private Dictionary<string, ExportAutomaticConfig> ExportScheduleSettings;
        /// <summary>
        /// Keeps its earlier value when the synchronizer returns no export credential element.
        /// </summary>
        private ExportScheduleCreds exportScheduleCreds;


        public ZalriVioClusterManager(paConsoleEngine consoleEngine, BelmeZoManager _MonitorManager)
            : base(consoleEngine, _MonitorManager)
        {
           // The 'as' cast gives null when the registered service is not a
           // MonitorSharedConfigSynchronizer; the domain, SMTP, advanced and export reads all call
           // through this field, so ReadAll needs it to be set.
           this._monitorSharedConfigSynchronizer = this.ConsoleEngine.GetService(typeof(IMonitorSharedConfigSynchronizer)) as MonitorSharedConfigSynchronizer;
        }

        #region Interface IZalriVioClusterManager

        void IZalriVioClusterManager.ReadAll()
        {
            // Credentials must be read before both domain reads, since they copy FriendlyName from
            // ConsoleCreds. _ReadAdvancedSettings and _ReadExportScheduleCreds have no try block,
            // so an exception from either leaves ReadAll and skips the reads after it.
            this.AreSettingsReadFromServer = false;
            this._ReadCredentials();
            this._ReadDomains();
            this._ReadPrimaryDomain();
            this._ReadSMTPSettings();
            this._ReadAdvancedSettings();
            this._ReadExportScheduleSettings();
            this._ReadExportScheduleCreds();
        }

        void IZalriVioClusterManager.SetNewSite(ClusterSiteConfigElement newSite)
        {
            // The site goes straight into the live public configuration's collection, not into the
            // SitesConfig field. When ClusterSites is null the call does nothing, and duplicates
            // are not checked.
            ClusterSitesConfig csc = this.ConsoleEngine.ConfigurationManager.CurrentPublicConfiguration.ClusterSites;
            if (csc != null)
            {
                csc.ClusterSites.Add(newSite);
            }
        }

        #region credentials
        List<KeyChainItem> IZalriVioClusterManager.GetCredentials()
        {
            // Gives a new list of the cached item references, so changes to the list do not touch
            // the cache, but changes to the items do. It throws if ReadAll has not run yet,
            // because ConsoleCreds is still null.
            return this.ConsoleCreds.Values.ToList<KeyChainItem>();
        }

        /// <summary>
        /// Stores or removes Credentials in both private Dictionary and ZalriVioConfig
        /// ZalriVioConfig will store non-shared credentials per monitor while shared credentials are only stored on the first monitor
        /// </summary>
        /// <param name="creds"></param>
        /// <param name="hasConfigChanged"></param>
        /// <returns></returns>
        bool IZalriVioClusterManager.SetCredentials(List<KeyChainItem> creds, out bool hasConfigChanged)
        {
            return this._WriteCredentials(creds, out hasConfigChanged);
        }

        KeyChainItem IZalriVioClusterManager.LookupCredential(string keyChainId)
        {
            KeyChainItem kci = null;
            // Returns null for an unknown id; a null id throws from the dictionary lookup.
            if (this.ConsoleCreds.ContainsKey(keyChainId))
            {
                kci = this.ConsoleCreds[keyChainId];
            }

            return kci;
        }

        /// <summary>
        /// Private - Read Credentials
        /// Stores both shared and non-shared (monitor specific) credentials into the ConsoleCreds Dictionary
        /// #Raw
        /// </summary>
        private void _ReadCredentials()
        {
            Logger.Debug("ReadCredentials");
            try
            {
                // The cache is replaced before anything is read, so an exception partway through
                // leaves a partly filled dictionary rather than the previous contents.
                this.ConsoleCreds = new Dictionary<string, KeyChainItem>();
                // now read up all the crednetials
                CredentialsConfig credConfig = this.ConsoleEngine.ConfigurationManager.CurrentPublicConfiguration.MonitorSharedConfig.Credentials;
                if (credConfig != null)
                {
                    foreach (KeyValuePair<string, CredentialConfigElement> kvp in credConfig)
                    {
                        CredentialConfigElement configCred = kvp.Value;

                        if (configCred != null)
                        {
                            // Monitor-specific entries are converted with false. Their password
                            // comes from the MonitorSharedChain item with the same key, and only
                            // when that item has one.
                            KeyChainItem kci = configCred.ConvertToKeyChainItem(false);

                            KeyChainItem sharedItem = KeyChainFactory.MonitorSharedChain.GetItem(kci.GetKey());
                            if (sharedItem != null && sharedItem.HasPassword)
                            {
                                kci.Creds.SetPassword(sharedItem.Creds?.GetSecurePassword());
                            }

                            // Both loops add to this one dictionary, so a key found twice (even
                            // once in each collection) throws here and ends the whole read with
                            // only the earlier items cached.
                            this.ConsoleCreds.Add(kci.GetKey(), kci);
                        }
                    }
                }

                SharedCredentialConfigCollection sharedCredConfigCollection =
                    this.ConsoleEngine.ConfigurationManager.CurrentPublicConfiguration.SharedCredentials.SharedCredentials;

                // also read up the shared chain
                if (sharedCredConfigCollection != null)
                {
                    foreach (KeyValuePair<string, SharedCredentialConfigElement> kvp in sharedCredConfigCollection)
                    {
                        SharedCredentialConfigElement configCred = kvp.Value;

                        if (configCred != null)
                        {
                            // Shared entries are converted with true and take their password from
                            // SharedChain. This mirrors WriteKeyChainItemToKeyChain, which picks
                            // the chain by IsShared.
                            KeyChainItem kci = configCred.ConvertToKeyChainItem(true);

                            KeyChainItem sharedItem = KeyChainFactory.SharedChain.GetItem(kci.GetKey());
                            if (sharedItem != null && sharedItem.HasPassword)
                            {
                                kci.Creds.SetPassword(sharedItem.Creds?.GetSecurePassword());
                            }

                            this.ConsoleCreds.Add(kci.GetKey(), kci);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Debug("ReadCredentials exception:" + ex?.ToString());
            }
        }
        #endregion

        #region domain identities
        List<MonitorDomainIdentity> IZalriVioClusterManager.GetDomainIdentities()
        {
            // Same snapshot behaviour as GetCredentials: a new list of the cached identity
            // objects.
            return this.DomainIdentities.Values.ToList<MonitorDomainIdentity>();
        }

        MonitorDomainIdentity IZalriVioClusterManager.LookupDomainIdentity(string configKey)
        {
            MonitorDomainIdentity mdi = null;
            // Returns null when no identity is cached under configKey.
            if (this.DomainIdentities.ContainsKey(configKey))
            {
                mdi = this.DomainIdentities[configKey];
            }

            return mdi;
        }

        void IZalriVioClusterManager.SetDomainIdentitites(Dictionary<string, MonitorDomainIdentity> updatedIdentities)
        {
            this._WriteDomains(updatedIdentities);
        }

        MonitorDomainIdentity IZalriVioClusterManager.GetPrimaryDomainIdentity()
        {
            return this.DomainIdentityPrimary;
        }

        void IZalriVioClusterManager.SetPrimaryDomainIdentity(MonitorDomainIdentity newPrimaryIdentity)
        {
            this._WritePrimaryDomain(newPrimaryIdentity);
        }

        /// <summary>
        /// reads all domain identities from the config file and stores them in a Dictionary
        /// the Dictionary string key is the configKey of the domain item ("domainfqdn" + "," + "credentialsId" - no space after comma)
        /// </summary>
        private void _ReadDomains()
        {
            try
            {
                Logger.Debug("ReadDomainIdentities");
                // Rebuilt from scratch each time, so identities removed from the configuration
                // vanish from the cache on the next read.
                this.DomainIdentities = new Dictionary<string, MonitorDomainIdentity>();

                foreach (ADConnectionConfigElement item in _monitorSharedConfigSynchronizer.GetMonitorADConnection(string.Empty))
                {
                    MonitorDomainIdentity tmp = item.ConvertToMonitorDomainIdentity(false);

                    KeyChainItem kci = null;
                    // The friendly name is taken from the credential cache when the identity has a
                    // non-empty id found there; otherwise the identity keeps the name it got from
                    // conversion.
                    if (!System.Extensions.IsNullOrEmpty(tmp.KeyChainId) && ConsoleCreds.ContainsKey(tmp.KeyChainId))
                    {
                        kci = ConsoleCreds[tmp.KeyChainId];
                        tmp.FriendlyName = kci.FriendlyName;
                    }

                    // Keyed by item.Key; a duplicate key throws, and the catch below leaves only
                    // the identities added before it.
                    DomainIdentities.Add(item.Key, tmp);
                }
            }
            catch (Exception ex)
            {
                Logger.Debug("_ReadDomainIdentities exception:" + ex?.ToString());
            }
        }

        /// <summary>
        /// reads the single primary domain identity from the config file and stores it in the local DomainIdentityPrimary variable
        /// </summary>
        private void _ReadPrimaryDomain()
        {
            try
            {
                // Reset first, so when there is no primary connection or the read fails the cache
                // holds null, not a stale identity.
                this.DomainIdentityPrimary = null;
                ADConnectionConfigElement primaryIdentity = _monitorSharedConfigSynchronizer.GetPrimaryADConnection();
                if (primaryIdentity != null)
                {
                    // Converted with true here, while the list entries in _ReadDomains use false.
                    MonitorDomainIdentity tmp = primaryIdentity.ConvertToMonitorDomainIdentity(true);
                    KeyChainItem kci = null;
                    if (!System.Extensions.IsNullOrEmpty(tmp.KeyChainId) && this.ConsoleCreds.ContainsKey(tmp.KeyChainId))
                    {
                        kci = this.ConsoleCreds[tmp.KeyChainId];
                        tmp.FriendlyName = kci.FriendlyName;
                    }

                    this.DomainIdentityPrimary = tmp;
                }
            }
            catch (Exception ex)
            {
                Logger.Debug("_ReadPrimaryIdentity exception:" + ex?.ToString());
            }
        }

        /// <summary>
        /// replaces the domain identites given here in the cluster's config file and calls _ReadDomains afterwards to re-read the identities in DomainIdentities
        /// </summary>
        /// <param name="updatedIdentities"></param>
        private void _WriteDomains(Dictionary<string, MonitorDomainIdentity> updatedIdentities)
        {
            Logger.Debug("WriteDomainIdentities");

            try
            {
                // A null argument leaves the configuration alone, while an empty dictionary
                // deletes every AD connection entry.
                if (updatedIdentities != null)
                {
                    ADConnectionsConfig configFile = this.ConsoleEngine.ConfigurationManager.CurrentPublicConfiguration.MonitorSharedConfig.ADConnections;

                    // ToList copies the values first, so removing entries does not disturb this
                    // enumeration.
                    foreach (ADConnectionConfigElement config in configFile.Values.ToList<ADConnectionConfigElement>())
                    {
                        if (!updatedIdentities.ContainsKey(config.Key))
                        {
                            configFile.Remove(config.GetKey()); // if there's a config entry that doesn't appear in the update list anymore, we delete it
                        }
                    }

                    foreach (MonitorDomainIdentity newIdentity in updatedIdentities.Values)
                    {
                        ADConnectionConfigElement existingOne;
                        // Identities are matched by ConfigKey. A known entry is updated in place;
                        // an unknown one is added as a new element stamped with MonitorResourceId.
                        if (!configFile.TryGetValue(newIdentity.ConfigKey, out existingOne))
                        {
                            configFile.Add(new ADConnectionConfigElement(newIdentity, MonitorResourceId)); // when key can't be found in config, add a new one
                        }
                        else
                        {
                            existingOne.UpdateData(newIdentity);
                        }
                    }

                    // Refreshes DomainIdentities through the same read path ReadAll uses.
                    this._ReadDomains();
                }
            }
            catch (Exception ex)
            {
                Logger.Debug("_WriteDomainIdentities exception:" + ex?.ToString());
            }
        }

        /// <summary>
        /// replaces the primary domain identitiy in the cluster's config file and calls _ReadPrimaryDomain to re-read the single primary identity
        /// </summary>
        /// <param name="identity"></param>
        private void _WritePrimaryDomain(MonitorDomainIdentity identity)
        {
            try
            {
                MonitorSharedConfig config = this.ConsoleEngine.ConfigurationManager.CurrentPublicConfiguration.MonitorSharedConfig;
                // A null identity clears the primary connection and returns without re-reading, so
                // the cached DomainIdentityPrimary changes only at a later read.
                if (identity == null)
                {
                    config.PrimaryADConnection = null;
                    return;
                }

                // The existing element is edited in place when there is one, so fields not set
                // below keep their earlier values.
                if (config.PrimaryADConnection == null)
                {
                    config.PrimaryADConnection = new ADConnectionConfigElement();
                }

                ADConnectionConfigElement primary = config.PrimaryADConnection;
                primary.DomainFQDN = identity.ComputerDomainFQDN;
                primary.CredentialsId = identity.KeyChainId;
                primary.ResourceId = MonitorResourceId;
                primary.IsPrimary = true;

                this.ConsoleEngine.ConfigurationManager.CurrentPublicConfiguration.MonitorSharedConfig.PrimaryADConnection = primary;
                this._ReadPrimaryDomain();
            }
            catch (Exception ex)
            {
                Logger.Debug("_WritePrimaryDomain exception:" + ex?.ToString());
            }
        }

        /// <summary>
        /// Saves and/or removes credentials to the config
        /// when adding the credentials to the monitors webserver, please ensure the credentials variable contains all elements again
        /// as any item in the collection will completely replace all existing credentials but only when the adding to monitor was successful
        /// and hasConfigChanged is true (also part of the return value)
        /// </summary>
        /// <param name="creds"></param>
        /// <param name="hasConfigChanged"></param>
        /// <returns></returns>
        private bool _WriteCredentials(List<KeyChainItem> creds, out bool hasConfigChanged)
        {
            // The out flag and the return value keep these defaults when creds is null or any step
            // throws.
            hasConfigChanged = false;
            bool credentialPromotedToAgent = false;

            try
            {
                if (creds != null)
                {
                    // Splits the input by IsShared. For example, [A shared, B monitor, C monitor]
                    // gives sharedNew {A} and monitorNew {B, C}. A missing group becomes an empty
                    // dictionary, so an input with no shared items removes every shared entry. A
                    // duplicate key makes ToDictionary throw, and then nothing is written.
                    Dictionary<bool, List<KeyChainItem>> grouped = creds.GroupBy(x => x.IsShared).ToDictionary(x => x.Key, x => x.ToList());
                    Dictionary<string, KeyChainItem> sharedNew = grouped.GetValueOrDefault(true, new List<KeyChainItem>()).ToDictionary(x => x.GetKey());
                    Dictionary<string, KeyChainItem> monitorNew = grouped.GetValueOrDefault(false, new List<KeyChainItem>()).ToDictionary(x => x.GetKey());

                    // Collects each item written to a key chain in this call, with its config
                    // element, so HandlePromotedCredential can send them all to the monitors in
                    // one request.
                    List<Tuple<KeyChainItem, SharedCredentialConfigElement>> credentialPromotedToAgents = new List<Tuple<KeyChainItem, SharedCredentialConfigElement>>();

                    // One tick value is used for every new or changed item and for both collection
                    // timestamps written in this call.
                    long dateTimeStamp = DateTime.UtcNow.Ticks;
                    bool sharedCredentialsModified;
                    bool monitorCredentialsModified;

                    // shared credentials
                    var sharedCredentialConfig = this.ConsoleEngine.ConfigurationManager.CurrentPublicConfiguration.SharedCredentials.SharedCredentials;
                    // Shared credentials become SharedCredentialConfigElement; the monitor
                    // collection below uses CredentialConfigElement with MonitorResourceId. The
                    // generic constraint means that type derives from
                    // SharedCredentialConfigElement.
                    SaveAndRemoveCredentialConfig(sharedNew, sharedCredentialConfig, x => new SharedCredentialConfigElement(x), dateTimeStamp, credentialPromotedToAgents, out sharedCredentialsModified);

                    // monitor credentials
                    var monitorSharedConfig = this.ConsoleEngine.ConfigurationManager.CurrentPublicConfiguration.MonitorSharedConfig.Credentials;
                    SaveAndRemoveCredentialConfig(monitorNew, monitorSharedConfig, x => new CredentialConfigElement(x, MonitorResourceId), dateTimeStamp, credentialPromotedToAgents, out monitorCredentialsModified);

                    // Each collection's TimeStamp moves only when that collection counted as
                    // modified.
                    if (sharedCredentialsModified)
                    {
                        this.ConsoleEngine.ConfigurationManager.CurrentPublicConfiguration.SharedCredentials.TimeStamp = dateTimeStamp;
                    }

                    if (monitorCredentialsModified)
                    {
                        this.ConsoleEngine.ConfigurationManager.CurrentPublicConfiguration.MonitorSharedConfig.TimeStamp = dateTimeStamp;
                    }

                    // hasConfigChanged reports whether the config changed. The return value
                    // reports whether at least one monitor accepted the promoted credentials.
                    hasConfigChanged = sharedCredentialsModified || monitorCredentialsModified;

                    // Besides contacting the monitors, this writes MonitorId into each queued
                    // config element.
                    credentialPromotedToAgent = this.HandlePromotedCredential(credentialPromotedToAgents);

                    // Rebuilds ConsoleCreds from the updated configuration and key chains, so
                    // later lookups see the new passwords.
                    this._ReadCredentials();
                }
            }
            catch (Exception ex)
            {
                Logger.Debug("_WriteCredentials exception:" + ex?.ToString());
            }

            return credentialPromotedToAgent;
        }

        // Saves credential to keychain and removes elements that are not in the new list
        private static void SaveAndRemoveCredentialConfig<T>(Dictionary<string, KeyChainItem> creds,
            KeyedConfigurationCollection<T> credCollectionConfig,
            Func<KeyChainItem, T> converter,
            long timeStamp,
            List<Tuple<KeyChainItem, SharedCredentialConfigElement>> credentialPromotedToAgents,
            out bool collectionModified) where T : SharedCredentialConfigElement
        {
            collectionModified = false;

            // All three sets are computed from the same snapshot before anything changes.
            // removeCreds holds config entries missing from the input, newCreds holds input items
            // missing from the config, and hasPasswordCreds holds config entries whose input item
            // has a password.
            T[] removeCreds = credCollectionConfig.Values.Where(x => !creds.ContainsKey(x.GetKey())).ToArray();

            KeyChainItem[] newCreds = creds.Values.Where(x => !credCollectionConfig.ContainsKey(x.GetKey())).ToArray();

            T[] hasPasswordCreds = credCollectionConfig.Values.Where(x => creds.ContainsKey(x.GetKey()) && creds[x.GetKey()].HasPassword).ToArray();

            // An entry in hasPasswordCreds counts as a change even when the loop below finds it
            // equal to the key chain and writes nothing. For example, resending one unchanged item
            // that has a password still makes collectionModified true.
            collectionModified = removeCreds.Length > 0 || newCreds.Length > 0 || hasPasswordCreds.Length > 0;

            removeCreds.ForEach(x => credCollectionConfig.Remove(x.GetKey()));

            foreach (KeyChainItem cred in newCreds)
            {
                // The timestamp is set before conversion, so the new config element carries it.
                cred.TimeStamp = timeStamp;
                T configCredential = converter(cred);

                // The key chain is written before the config entry is added, and every new item is
                // queued for promotion whether or not it has a password.
                ZalriVioClusterManager.WriteKeyChainItemToKeyChain(cred);

                credCollectionConfig.Add(configCredential);

                credentialPromotedToAgents.Add(Tuple.Create(cred, (SharedCredentialConfigElement)configCredential));
            }

            // credentials whose new item has a password (HasPassword == true)
            foreach (T monitorConfig in hasPasswordCreds)
            {
                // Looks in the monitor chain first, then in the shared chain.
                KeyChainItem keyChainItem = GetKeyChainItemFromAllChains(monitorConfig.Key);

                // The key chain and config element are rewritten only when the chain has no item
                // or the stored item differs from the incoming one by KeyChainItem.Equals.
                if (keyChainItem == null || !KeyChainItem.Equals(keyChainItem, creds[monitorConfig.GetKey()]))
                {
                    KeyChainItem newKeychainItem = creds[monitorConfig.GetKey()];
                    // The chained assignment gives the config element and the key chain item the
                    // same timestamp.
                    monitorConfig.TimeStamp = newKeychainItem.TimeStamp = timeStamp;

                    ZalriVioClusterManager.WriteKeyChainItemToKeyChain(newKeychainItem);
                    monitorConfig.UpdateData(newKeychainItem);

                    credentialPromotedToAgents.Add(Tuple.Create(newKeychainItem, (SharedCredentialConfigElement)monitorConfig));
                }
            }
        }

        private static KeyChainItem GetKeyChainItemFromAllChains(string keyChainItemId)
        {
            // When both chains hold the id, the monitor chain's item is the one returned.
            KeyChainItem item = KeyChainFactory.MonitorSharedChain.GetItem(keyChainItemId);
            if (item == null)
            {
                item = KeyChainFactory.SharedChain.GetItem(keyChainItemId);
            }
            return item;
        }

        private bool HandlePromotedCredential(List<Tuple<KeyChainItem, SharedCredentialConfigElement>> credentialPromotedToAgents)
        {
            bool credentialPromotedToAgent = false;

            // With nothing queued, no monitor is contacted and the result stays false.
            if (credentialPromotedToAgents.Count > 0)
            {
                try
                {
                    // Test Monitor Connections for credential promotion
                    string clientId = null;
                    // One request carries every queued item, wrapped as MonitorKeyChainItem.
                    ResolveCredentialsRequest request = new ResolveCredentialsRequest
                    {
                        MonitorKeyChainItems = new Collection<MonitorKeyChainItem>(
                        credentialPromotedToAgents.Select(x => new MonitorKeyChainItem(x.Item1)).ToList())
                    };

                    WcfDorveTiaClientManager[] monitors = this.MonitorManager.GetMonitors();

                    clientId = null;

                    // Every monitor is asked. A failing monitor is logged and the loop goes on,
                    // and any non-null reply counts as success.
                    foreach (var monitor in monitors)
                    {
                        try
                        {
                            if (monitor.ResolveCredentials(request) != null)
                            {
                                clientId = monitor.ClientId;
                                credentialPromotedToAgent = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Error("Failed to resolve dirty credentials on monitor " + monitor.ServerFQDN, ex);
                        }
                    }

                    // If resolve was successful, the AgentId needs to be assigned to the KeyChainItem
                    // The AgentId is the same for all Monitors, so setting that on all monitors should be fine
                    Action<SharedCredentialConfigElement> setMonitorId = element => element.MonitorId = clientId;
                    // clientId ends up as the ClientId of the last monitor that replied non-null,
                    // and stays null when none did. For example, if the 2nd and 3rd of three
                    // monitors succeed, the 3rd one's id is written to every queued element.
                    var elements = credentialPromotedToAgents.Select(x => x.Item2);
                    elements.ForEach(setMonitorId);
                }
                catch (Exception)
                {
                }
            }
            return credentialPromotedToAgent;
        }

        private static void WriteKeyChainItemToKeyChain(KeyChainItem keyChainItem)
        {
            // The chain is picked by IsShared, matching where _ReadCredentials looks for
            // passwords.
            if (keyChainItem.IsShared)
            {
                KeyChainFactory.SharedChain.AddOrEditItem(keyChainItem);
            }
            else
            {
                KeyChainFactory.MonitorSharedChain.AddOrEditItem(keyChainItem);
            }
        }
        #endregion

        #region#proxysettings
        ProxySettings IZalriVioClusterManager.GetClusterProxySettings()
        {
            return this.ClusterProxySettings;
        }

        ProxySettings IZalriVioClusterManager.GetClusterProxySettingsByResourceId(string resourceId)
        {
            // Reads the live configuration rather than a cache. It returns null for an empty id or
            // when no entry exists under that resource id.
            ProxySettings proxySettings = null;
            if (string.IsNullOrEmpty(resourceId))
            {
                return proxySettings;
            }

            ProxySettingsConfigElement proxyConfig;
            if (this.ConsoleEngine.ConfigurationManager.CurrentPublicConfiguration.MonitorSharedConfig.ProxySettings.TryGetValue(resourceId, out proxyConfig))
            {
                proxySettings = proxyConfig.Map();
            }

            return proxySettings;
        }

        Dictionary<string, ProxySettings> IZalriVioClusterManager.GetConfigProxySettings()
        {
            // Any null link in the chain gives an empty dictionary. Otherwise a new dictionary of
            // mapped settings is built on each call.
            var proxySettings = this.ConsoleEngine?.ConfigurationManager?.CurrentPublicConfiguration?.MonitorSharedConfig?.ProxySettings;
            if (proxySettings == null)
            {
                return new Dictionary<string, ProxySettings>();
            }

            return proxySettings.ToDictionary(x => x.Key, x => x.Value.Map());
        }

        void IZalriVioClusterManager.SetClusterProxySettings(Dictionary<string, ProxySettings> updatedProxySettingsDirect)
        {
            this._WriteProxySettings(updatedProxySettingsDirect);
        }

        ProxySettings IZalriVioClusterManager.LookupMonitorProxySettings(string monitorID)
        {
            ProxySettings ps;
            // Monitors with nothing stored get ProxySettings.Default.
            if (!this.ProxySettingsOfMonitors.TryGetValue(monitorID, out ps))
            {
                ps = ProxySettings.Default;
            }

            return ps;
        }

        void IZalriVioClusterManager.SetMonitorProxySettings(ProxySettings ps, string monitorID)
        {
            // An id already present keeps its first value; a later call with different settings is
            // ignored.
            if (!this.ProxySettingsOfMonitors.Keys.Contains<string>(monitorID))
            {
                this.ProxySettingsOfMonitors.Add(monitorID, ps);
            }
        }

        private void _WriteProxySettings(Dictionary<string, ProxySettings> updatedProxySettings)
        {
            Logger.Debug("WriteProxySettings");

            try
            {
                // A null argument leaves the configuration alone. This write does not refresh any
                // cached proxy values.
                if (updatedProxySettings == null)
                {
                    return;
                }

                ProxySettingsConfig configFile =
                    this.ConsoleEngine.ConfigurationManager.CurrentPublicConfiguration.MonitorSharedConfig.ProxySettings;

                // delete all that are in the config but not in the updated proxysettings anymore
                foreach (KeyValuePair<string, ProxySettingsConfigElement> currentProxySetting in configFile.Where(x => !updatedProxySettings.ContainsKey(x.Key)))
                {
                    configFile.Remove(currentProxySetting.Key);
                }

                // edit those or add the ones that dont exist yet
                foreach (KeyValuePair<string, ProxySettings> kvp in updatedProxySettings)
                {
                    string resourceId = kvp.Key;

                    // The element is built and its site name set before the comparison below, so
                    // Equals compares fully prepared elements.
                    ProxySettingsConfigElement newProxySetting = new ProxySettingsConfigElement(kvp.Value, resourceId);
                    newProxySetting.InitSiteName(this.ConsoleEngine.ConfigurationManager.CurrentPublicConfiguration, resourceId);
                    bool alreadyInConfig = configFile.ContainsKey(resourceId);

                    // An entry that equals the new element is left untouched; a differing one is
                    // replaced whole, not merged.
                    if (alreadyInConfig && !ProxySettingsConfigElement.Equals(configFile[resourceId], newProxySetting))
                    {
                        // add or update config item if data does not match
                        configFile[resourceId] = newProxySetting;
                    }
                    else if (!alreadyInConfig)
                    {
                        // or add a new item if it is not even there yet
                        configFile.Add(resourceId, newProxySetting);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Debug("_WriteProxySettings exception:" + ex?.ToString());
            }
        }
        #endregion

        #region#SMTPSettings
        Collection<LocalSMTPServerSettings> IZalriVioClusterManager.GetClusterSMTPSettings()
        {
            return this.ClusterSMTPSettings;
        }

        void IZalriVioClusterManager.SetClusterSMTPSettings(Collection<LocalSMTPServerSettings> newSettings)
        {
            this._WriteSMTPSettings(newSettings);
        }

        private void _ReadSMTPSettings()
        {
            try
            {
                // Rebuilt on every read; when the synchronizer returns null the collection stays
                // empty.
                ClusterSMTPSettings = new Collection<LocalSMTPServerSettings>();

                var SMTPConfigs = _monitorSharedConfigSynchronizer.GetMonitorSMTPSettings(string.Empty);

                if (SMTPConfigs != null)
                {
                    foreach (var config in SMTPConfigs)
                    {
                        ClusterSMTPSettings.Add(config.Map());
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Debug("_ReadSMTPSettings exception:" + ex?.ToString());
            }
        }

        private void _WriteSMTPSettings(Collection<LocalSMTPServerSettings> newData)
        {
            try
            {
                Logger.Debug($"SyncMonitorShaWriteSMTPSettingsredSMTPSettings");

                if (newData == null)
                {
                    // A null argument leaves the SMTP configuration alone.
                    return;
                }

                var smtpSK5 = this.ConsoleEngine.ConfigurationManager.CurrentPublicConfiguration.MonitorSharedConfig.SMTPSettings;

                // The first delegate treats a config entry as differing when it is null, owned by
                // another resource id, or has a different server name or credential key. The
                // others add a new element stamped with MonitorResourceId, remove the entry that
                // matches on server name and resource id, and update in place the entry with the
                // same server name owned by MonitorResourceId. When no entry matches, nothing is
                // removed or updated.
                newData.Sync(smtpSK5.Values,
                  (a, b) => b == null || b.ResourceId != MonitorResourceId || a.ServerName != b.ServerName ||
                  a.CredentialKey != b.CredentialKey,
                  a => { smtpSK5.Add(new SMTPSettingsConfigElement(a, MonitorResourceId)); },
                  b => { var p = smtpSK5.Values.FirstOrDefault(x => x.ServerName == b.ServerName && x.ResourceId == b.ResourceId); if (p != null) { smtpSK5.Remove(b.Key); } },
                  a => { var p = smtpSK5.Values.FirstOrDefault(x => x.ServerName == a.ServerName && x.ResourceId == MonitorResourceId); if (p != null) { p.UpdateData(a); } }
                  );


                Logger.Debug($"SyncMonitorSharedSMTPSettings {smtpSK5.Values.Count} {newData.Count}");

                // Re-reads so ClusterSMTPSettings reflects the changed configuration.
                this._ReadSMTPSettings();
            }
            catch (Exception ex)
            {
                Logger.Debug("_WriteSMTPSettings exception:" + ex?.ToString());
            }
        }
        #endregion

        #region#AdvancedSettings
        AgentAdvancedSettings IZalriVioClusterManager.GetAdvancedSettings()
        {
            return this.ClusterAdvancedSettings;
        }

        void IZalriVioClusterManager.SetAdvancedSettings(AgentAdvancedSettings updatedAdvancedSettings)
        {
            this._WriteAdvancedSettings(updatedAdvancedSettings);
        }

        private void _ReadAdvancedSettings()
        {
            // Not wrapped in try, so any exception from the synchronizer or from Map propagates
            // out of ReadAll.
            AdvancedSettingsConfigElement adSettingsConfig = _monitorSharedConfigSynchronizer.GetMonitorAdvancedSettings(string.Empty);
            this.ClusterAdvancedSettings = adSettingsConfig.Map();
        }

        private void _WriteAdvancedSettings(AgentAdvancedSettings newValues)
        {
            // Cluster-wide advanced settings are always stored under MonitorResourceId.
            this._WriteAdvancedSettings(newValues, MonitorResourceId);
        }

        private void _WriteAdvancedSettings(AgentAdvancedSettings newValues, string monitorId)
        {
            Logger.Debug("WriteAdvancedSettings");

            try
            {
                if (newValues == null)
                {
                    return;
                }

                AdvancedSettingsConfig configFile = this.ConsoleEngine.ConfigurationManager.CurrentPublicConfiguration.MonitorSharedConfig.AdvancedSettings;

                // The element is replaced whole, so values not carried in newValues are not kept
                // from the earlier entry. The cached ClusterAdvancedSettings is not refreshed
                // here.
                AdvancedSettingsConfigElement newConfig = new AdvancedSettingsConfigElement(newValues, monitorId);

                if (configFile.ContainsKey(monitorId))
                {
                    configFile[monitorId] = newConfig;
                }
                else
                {
                    configFile.Add(monitorId, newConfig);
                }
            }
            catch (Exception ex)
            {
                Logger.Debug("_WriteAdvancedSettings exception:" + ex?.ToString());
            }
        }
        #endregion

        #region#ExportSettings
        private void _ReadExportScheduleSettings()
        {
            try
            {
                // Rebuilt on every read. Indexer assignment means a repeated key keeps the last
                // value instead of throwing.
                ExportScheduleSettings = new Dictionary<string, ExportAutomaticConfig>();

                var scheduleSettings = _monitorSharedConfigSynchronizer.GetMonitorExportScheduleSettings(string.Empty);

                if (scheduleSettings != null)
                {
                    foreach (var setting in scheduleSettings)
                    {
                        ExportScheduleSettings[setting.Key] = setting.Map();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Debug("_ReadExportScheduleSettings exception:" + ex?.ToString());
            }
        }

        private void _ReadExportScheduleCreds()
        {
            // Not wrapped in try; when no element is found, exportScheduleCreds keeps its earlier
            // value.
            ExportScheduleCredsConfigElement exportScheduleCredsConfig = _monitorSharedConfigSynchronizer.GetMonitorExportScheduleCreds(MonitorResourceId);

            if (exportScheduleCredsConfig != null)
            {
                exportScheduleCreds = exportScheduleCredsConfig.Map();
            }
        }

        public Dictionary<string, ExportAutomaticConfig> GetExportScheduleSettings()
        {
            // Returns the cached dictionary itself, so changes made by the caller also change the
            // cache.
            return this.ExportScheduleSettings;
        }

        public void SetExportScheduleSettings(Dictionary<string, ExportAutomaticConfig> updatedExportScheduleSettings)
        {
            this._WriteExportScheduleSettings(updatedExportScheduleSettings);
        }

        private void _WriteExportScheduleSettings(Dictionary<string, ExportAutomaticConfig> newData)
        {
            Logger.Debug("WriteExportScheduleSettings");

            try
            {
                // A null argument leaves the configuration alone. This method does not refresh
                // ExportScheduleSettings, which keeps its ReadAll contents.
                if (newData == null)
                {
                    return;
                }

                ExportScheduleConfig configFile = this.ConsoleEngine.ConfigurationManager.CurrentPublicConfiguration.MonitorSharedConfig.ExportScheduleConfig;

                // delete all that are in the config but not in the updateds settings anymore
                foreach (KeyValuePair<string, ExportScheduleConfigElement> setting in configFile.Where(x => !newData.ContainsKey(x.Key)))
                {
                    configFile.Remove(setting.Key);
                }

                // edit those or add the ones that dont exist yet
                foreach (KeyValuePair<string, ExportAutomaticConfig> setting in newData)
                {
                    ExportScheduleConfigElement newItem = new ExportScheduleConfigElement(setting.Value);

                    // Existing entries are updated through ExportRuleMapper rather than replaced,
                    // so the mapper decides which fields are copied.
                    if (configFile.ContainsKey(setting.Key))
                    {
                        ExportRuleMapper.UpdateExportRuleConfig(configFile[setting.Key], newItem);
                    }
                    else
                    {
                        configFile.Add(setting.Key, newItem);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Debug("WriteExportScheduleSettings exception:" + ex?.ToString());
            }
        }

        public ExportScheduleCreds GetExportScheduleCreds()
        {
            return this.exportScheduleCreds;
        }

        public void SetExportScheduleCreds(ExportScheduleCreds creds)
        {
            _WriteExportScheduleCreds(creds);
        }

        private void _WriteExportScheduleCreds(ExportScheduleCreds creds)
        {
            Logger.Debug("_WriteExportScheduleCreds");

            try
            {
                // A null argument leaves the configuration alone, and the cached
                // exportScheduleCreds is not refreshed.
                if (creds == null)
                {
                    return;
                }

                MonitorSharedConfig monitorSharedConfig = this.ConsoleEngine.ConfigurationManager.CurrentPublicConfiguration.MonitorSharedConfig;

                if (monitorSharedConfig.ExportScheduleCredsConfig == null)
                {
                    monitorSharedConfig.ExportScheduleCredsConfig = new ExportScheduleCredsConfigElement(creds, MonitorResourceId);
                }
                else
                {
                    // Only Path and KeyChainId are copied onto an existing element; its other
                    // fields keep their values.
                    monitorSharedConfig.ExportScheduleCredsConfig.Path = creds.Path;
                    monitorSharedConfig.ExportScheduleCredsConfig.KeyChainId = creds.KeyChainId;
                }
            }
            catch (Exception ex)
            {
                Logger.Debug("_WriteExportScheduleCreds exception:" + ex?.ToString());
            }
        }
        #endregion

        /// <summary>
        /// Factory for creating BLL helper instances for usercontrols like AddEditSite and ManageDomainIdentities
        /// </summary>
        /// <param name="controllerType"></param>
        /// <returns></returns>
        ICUClusterBaseUIBLLHelper IZalriVioClusterManager.GetControllerForUserControl(eControllerFactoryTypes controllerType)
        {
            // Each call builds a new helper that shares this manager's engine and monitor manager.
            // Advanced settings and any unlisted type give null.
            switch (controllerType)
            {
                case eControllerFactoryTypes.FACTORY_CREATE_SITE_UC:
                    return new ZalriVioAddEditSiteManager(this.ConsoleEngine, this.MonitorManager);

                case eControllerFactoryTypes.FACTORY_DATA_SOURCES_UC:
                    return new ZalriVioDataSourcesUCManager(this.ConsoleEngine, this.MonitorManager);

                case eControllerFactoryTypes.FACTORY_DOMAIN_IDENTITIES_UC:
                    return new ZalriVioDomainManagerManager(this.ConsoleEngine, this.MonitorManager);

                case eControllerFactoryTypes.FACTORY_PROXY_UC:
                    return new ZalriVioProxyUCManager(this.ConsoleEngine, this.MonitorManager);

                case eControllerFactoryTypes.FACTORY_SMTP_UC:
                    return new ZalriVioSMTPUCManager(this.ConsoleEngine, this.MonitorManager);

                case eControllerFactoryTypes.FACTORY_ADV_SETTINGS_UC:
                    return null;

                case eControllerFactoryTypes.FACTORY_ADD_EDIT_SMTP_UC:
                    return new ZalriVioAddEditSMTPUCManager(this.ConsoleEngine, this.MonitorManager);
            }

            return null;
        }

        void IZalriVioClusterManager.FindViaMonitor()
        {
            try
            {
                // A coordinator is preferred, then the first monitor. When neither exists, Monitor
                // keeps whatever it held before; only an exception clears it.
                WcfDorveTiaClientManager coordinator = this.MonitorManager.GetCoordinator();
                if (coordinator != null)
                {
                    this.Monitor = coordinator;
                }
                else
                {
                    WcfDorveTiaClientManager[] monitors = this.MonitorManager.GetMonitors();
                    if ((monitors != null) && (monitors.Length > 0))
                    {
                        this.Monitor = monitors[0];
                    }
                }
            }
            catch (Exception ex)
            {
                this.Monitor = null;
                Logger.Debug("FindViaMonitor exception:" + ex?.ToString());
            }
        }

        int IZalriVioClusterManager.GetNumDataSourcesInOrg()
        {
            int count = 0;

            // Counts items with a non-empty SiteId across six folder-tree collections. For
            // example, 3 computers with a site, 1 without, and 2 hypervisors with a site give 5.
            count += this.ConsoleEngine.ConfigurationManager.CurrentPublicConfiguration.FolderTree.Computers.Values.Count(item => !System.Extensions.IsNullOrEmpty(item.SiteId));
            count += this.ConsoleEngine.ConfigurationManager.CurrentPublicConfiguration.FolderTree.Hypervisors.Values.Count(item => !System.Extensions.IsNullOrEmpty(item.SiteId));
            count += this.ConsoleEngine.ConfigurationManager.CurrentPublicConfiguration.FolderTree.XDSites.Values.Count(item => !System.Extensions.IsNullOrEmpty(item.SiteId));
            count += this.ConsoleEngine.ConfigurationManager.CurrentPublicConfiguration.FolderTree.NetScalerConnections.Values.Count(item => !System.Extensions.IsNullOrEmpty(item.SiteId));
            count += this.ConsoleEngine.ConfigurationManager.CurrentPublicConfiguration.FolderTree.AwsConnections.Values.Count(item => !System.Extensions.IsNullOrEmpty(item.SiteId));
            count += this.ConsoleEngine.ConfigurationManager.CurrentPublicConfiguration.FolderTree.AzureConnections.Values.Count(item => !System.Extensions.IsNullOrEmpty(item.SiteId));

            return count;
        }

        int IZalriVioClusterManager.GetNumSites()
        {
            int numSites = 0;

            // Either level being null counts as zero sites.
            if (this.ConsoleEngine.ConfigurationManager.CurrentPublicConfiguration.ClusterSites != null &&
                this.ConsoleEngine.ConfigurationManager.CurrentPublicConfiguration.ClusterSites.ClusterSites != null)
            {
                numSites += this.ConsoleEngine.ConfigurationManager.CurrentPublicConfiguration.ClusterSites.ClusterSites.Count;
            }

            return numSites;
        }

        bool IZalriVioClusterManager.CanSave
        {
            get
            {
                // True only when the read flag is set and no monitor is selected.
                return this.AreSettingsReadFromServer && this.Monitor == null;
            }
        }

        void IZalriVioClusterManager.SaveAll(Action<CheckInReport> callback, Action<Exception> onError, bool settingsDirty)
        {
            // A call made while a commit is in flight returns at once, and neither callback is
            // invoked for it.
            if (this.DoingSaveAll)
            {
                return;
            }

            this.DoingSaveAll = true;

            // The whole public configuration object is what gets committed.
            object data = this.ConsoleEngine.ConfigurationManager.CurrentPublicConfiguration;

            // When nothing is dirty, the guard is released and no callback runs.
            if (!settingsDirty)
            {
                this.DoingSaveAll = false;
                return;
            }

            // ConfigTimeStamp is stamped only when a commit is actually started.
            this.ConsoleEngine.ConfigurationManager.CurrentPublicConfiguration.MonitorSharedConfig.ConfigTimeStamp = DateTime.UtcNow.Ticks;

            AsyncCallback asyncCallback = ar => this._OnEndSetData(ar, onError);

            // The success callback travels as the async state and comes back through AsyncState in
            // _OnEndSetData; onError reaches it through the closure.
            this.ConsoleEngine.ConfigurationAdapterInterface.BeginCommitChanges(data, callback,
                AsyncOptions.CompleteOnCallback, asyncCallback);
        }

        /// <summary>
        /// Handle result of the SetData WCF call
        /// </summary>
        /// <param name="result"></param>
        /// <param name="onError"></param>
        private void _OnEndSetData(IAsyncResult result, Action<Exception> onError)
        {
            // A null result is ignored.
            if (result != null)
            {
                try
                {
                    // EndCommitChanges can throw; the catch then clears the guard and passes the
                    // exception to onError when one was given.
                    CheckInReport report = this.ConsoleEngine.ConfigurationAdapterInterface.EndCommitChanges(result);

                    Action<CheckInReport> act = result.AsyncState as Action<CheckInReport>;

                    if (act != null)
                    {
                        // The guard is cleared before the callback runs, so the callback may start
                        // another SaveAll.
                        this.DoingSaveAll = false;
                        act(report);
                    }
                }
                catch (Exception ex)
                {
                    this.DoingSaveAll = false;

                    if (onError != null)
                    {
                        onError(ex);
                    }
                }
            }
        }
        #endregion


        #region#DomainIdentityChange
        public event EventHandler<DomainIdentityChangeEventArgs> DomainIdentityChange;

        void IZalriVioClusterManager.TriggerDomainIdentityChange(MonitorDomainIdentity identity, bool configKeyChanged, bool isPrimaryIdentityChanged)
        {
            // Raised synchronously on the caller's thread; with no subscribers the call does
            // nothing.
            if (this.DomainIdentityChange != null)
            {
                this.DomainIdentityChange(this, new DomainIdentityChangeEventArgs(identity, configKeyChanged, isPrimaryIdentityChanged));
            }
        }
        #endregion


        #region#KeyChainItemChange
        public event EventHandler<KeyChainItemChangeEventArgs> KeyChainItemChange;

        void IZalriVioClusterManager.TriggerKeyChainItemChange(KeyChainItem item, bool keyChanged)
        {
            // Raised synchronously on the caller's thread; with no subscribers the call does
            // nothing.
            if (this.KeyChainItemChange != null)
            {
                this.KeyChainItemChange(this, new KeyChainItemChangeEventArgs(item, keyChanged));
            }
        }
        #endregion

        bool IZalriVioClusterManager.SendSMTPTestMessage(string emailAddress, LocalSMTPServerSettings settings, out string error)
        {
            try
            {
                ILocalSMTPProvider localSMTPProvider = LocalSMTPManager.LocalSMTPProvider;
                bool sendResult = false;
                // With no SMTP provider the method returns false with an empty error string.
                error = String.Empty;

                if (localSMTPProvider != null)
                {
                    sendResult = localSMTPProvider.SendTestMessage(new LocalSMTPMessageInfo(emailAddress, string.Empty,
                                    $"This is a test message from ZalriVio Monitor service via SMTP server '{settings.ServerName}'",
                                     "Test Message"), settings, out error);
                }

                return sendResult;
            }
            catch (Exception ex)
            {
                // Any failure, including a null settings argument, is rethrown as a new Exception
                // that keeps the original as InnerException.
                throw new Exception("Error during Test SMTP Server.", ex);
            }
        }

        void IZalriVioClusterManager.ValidatePortAvailabilityAsync(string hostName, int port, Action<bool, string, int> callback)
        {
            // Each call starts its own thread. It is a foreground thread by default, and it
            // invokes the callback itself, not on the caller's thread.
            Thread operation = new Thread(delegate ()
            {
                bool isPortOpen = false;
                string error = string.Empty;

                try
                {
                    TcpClient client = new TcpClient();
                    // Waits at most 2000 ms for the connection. A timeout leaves isPortOpen false
                    // and error empty. A failed connect task makes Wait throw AggregateException,
                    // which the last catch handles by reporting its inner exception's message.
                    if (client.ConnectAsync(hostName, port).Wait(2000))
                    {
                        isPortOpen = true;
                    }
                }
                catch (ArgumentNullException)
                {
                    // These two messages cover the argument exceptions TcpClient.ConnectAsync can
                    // raise for a null host or an out-of-range port.
                    error = "The hostname parameter is invalid.";
                }
                catch (ArgumentOutOfRangeException)
                {
                    error = "The port parameter is not between MinPort and MaxPort.";
                }
                catch (SocketException socketException)
                {
                    var errorMessage = socketException.Message;
                    // The inner exception's message is preferred when there is one; the same is
                    // done in the general branch below.
                    if (socketException.InnerException != null)
                    {
                        errorMessage = socketException.InnerException.Message;
                    }

                    error = string.Format("Unexpected network error occurred during validate port availability.\r\nError: {0}", errorMessage);
                }
                catch (Exception exception)
                {
                    var errorMessage = exception.Message;
                    if (exception.InnerException != null)
                    {
                        errorMessage = exception.InnerException.Message;
                    }

                    error = string.Format("Unexpected error occurred during validate port availability.\r\nError: {0}", errorMessage);
                }

                // The callback comes at least one second after the check ends, so a result never
                // arrives sooner than that.
                Thread.Sleep(1000);

                // The port is passed back so a caller that starts several checks can tell which
                // result is which.
                callback(isPortOpen, error, port);
            });

            operation.Start();
        }
    }
}
