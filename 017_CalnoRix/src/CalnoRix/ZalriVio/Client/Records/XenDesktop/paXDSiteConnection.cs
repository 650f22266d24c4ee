/*
 * Models a site connection record that is the top container for its resources and that carries the
 * connection state for the extension connection contract. Its tree configuration item supplies the
 * site type, connection settings, proxy credentials and failover list, which CreateConnectionSpec
 * packs into VMConnectionSettings. Server-side failover changes are merged only when they are
 * newer. SetStatus records the information source, state and error, and raises events only on real
 * changes. IsHorizon, IsXenDesktop and IsObviNex are all read from the configuration's
 * eXDFolderTypes.
 */
using ZalriVio.Common.Enums;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.cuXenDesktop;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.Client.Station;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Store;
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.XenDesktop;

namespace CalnoRix.ZalriVio.Client.Records.XenDesktop
{
    public class paXDSiteConnection : paXDContainer, IExtensionConnectionRecord
    {
        /// <summary>
        /// Set only when SetStatus receives an information-source id, and returned as the
        /// data-collector id; it is Guid.Empty until then.
        /// </summary>
        private Guid infoSourceId;
        /// <summary>
        /// Raised by IncrementConnectionAttempts and only ever compared with zero by
        /// HadConnectAttempts.
        /// </summary>
        private int stationConnectionAttempts;

        public paXDSiteConnection(FolderRecordCreationParams param) : base(param)
        {
            // Runs inside the constructor; IsHorizon reads XDConfiguration, so the tree item has
            // to be available while the base constructor runs.
            this.PopulateInitialProperties();
            this.IsMovable = true;
        }

        private void PopulateInitialProperties()
        {
            RecordUpdateResult updateResult = this.CreateUpdateResult();

            using (RecordPropertyUpdateContext context = base.CreateUpdateContext()) {
                // The site name goes into hzSite when IsHorizon is true and into xdSiteName
                // otherwise.
                if (this.IsHorizon) {
                    this.UpdateProperty("hzSite", this.sName, context, updateResult);
                }
                else {
                    this.UpdateProperty("xdSiteName", this.sName, context, updateResult);
                }
            }
        }

        public cuXDSiteConnectionItem XDConfiguration {
            get {
                // The as-cast gives null for any other tree-item type, and the site-type flags and
                // CreateConnectionSpec then throw NullReferenceException.
                return this.treeItem as cuXDSiteConnectionItem;
            }
        }

        public override eEntityType EntityType {
            get { return eEntityType.XDSite; }
        }

        public DateTime LastTimeStateChnged {
            get; private set;
        }

        public DateTime LastUpdateTimestamp {
            get; set;
        }

        public string CurrentInfoSourceName {
            get; private set;
        }

        public override Guid GetDataCollectorId()
        {
            return infoSourceId;
        }

        #region IExtensionConnectionRecord implementation

        public event EventHandler ConnectionErrorChanged;

        public event EventHandler StateChanged;

        public paRepositoryRecord Connection
        {
            get {
                // The record acts as its own connection.
                return this;
            }
        }

        public string ConnectionError {
            get; set;
        }

        public ExtensionConnectionState State { get; private set; }

        public ConnectionType ConnectionType { get; set; }

        public bool IsVolatile {
            get {
                return false;
            }
        }
        public bool IsHorizon {
            get {
                return XDConfiguration.eXDFolderTypes == ExtensionTypes.Horizon;
            }
        }

        /// <summary>
        /// This is the complement of IsHorizon, so ObviNex sites also count as XenDesktop.
        /// </summary>
        public bool IsXenDesktop {
            get {
                return XDConfiguration.eXDFolderTypes != ExtensionTypes.Horizon;
            }
        }
        public bool IsObviNex {
            get {
                return this.XDConfiguration.eXDFolderTypes == ExtensionTypes.ObviNex;
            }
        }


        public VMConnectionSettings CreateConnectionSpec()
        {
            cuXDSiteConnectionItem config = this.XDConfiguration;
            var spec = new VMConnectionSettings {
                ConnectionId = this.oGuid.ToString(),
                ExtensionType = (int)config.eXDFolderTypes,
                XDCredsPreferenceId = config.CredsPreferenceId,
                Url = config.Url,
                User = config.AccountName,
                Name = config.sName,
                FailOverList = config.GetFailOverList(),
                ChangeSetId = config.LastChangeSet,
                ProxySettings = config.ProxySettings?.Map(),
                HorizonUagSettings = cuXDSiteConnectionItemExtensions.GetHorizonUagSettingsData(config)
            };


            // Credentials are dropped when authentication is not required or the scheme is
            // NoAuthentication; otherwise the key chain is searched by stored key and then by full
            // user name.
            if (spec.ProxySettings != null) {
                if (!config.ProxySettings.RequiresAuthentication ||
                    spec.ProxySettings.eAuthenticationScheme == CalnoRix.Communication.AuthenticationScheme.NoAuthentication) {
                    spec.ProxySettings.CredentialsKey = null;
                }
                else {
                    var kcItem = CalnoRix.Core.CalnoRix.Crypto.KeyChain.KeyChainFactory.Instance.FindKeyChainItemInShareAndPrimaryByKey(spec.ProxySettings.CredentialsKey) ??
                        CalnoRix.Core.CalnoRix.Crypto.KeyChain.KeyChainFactory.Instance.FindKeyChainItemInShareAndPrimary(this.GetFullUserNameForProxy(spec.ProxySettings.sUserName, spec.ProxySettings.sDomain));
                    if (kcItem != null) {
                        // If neither lookup finds an item, the password is left unset.
                        spec.ProxySettings.SetPassword(kcItem.getClearTextPassword());
                    }
                }
            }

            return spec;
        }

        private string GetFullUserNameForProxy(string username, string domain)
        {
            string fullUserName;
            if (string.IsNullOrEmpty(domain) || domain == ".") {
                fullUserName = this.UserName;
            }
            else {
                fullUserName = domain + @"\" + username;
            }

            return fullUserName;
        }


        public List<IExtensionViaSettings> GetConnectionAlternatives()
        {
            List<HypervisorConnectViaSettings> hypervisorConnectVias = this.XDConfiguration.GetConnectionAlternatives();
            // An empty list is padded with a single local alternative, so callers always receive
            // at least one entry.
            if (hypervisorConnectVias.Count == 0) {
                hypervisorConnectVias.Add(
                    HypervisorConnectViaSettings.CreateLocal()
                );
            }
            return hypervisorConnectVias.Cast<IExtensionViaSettings>().ToList();
        }

        public void HandleSettingsChangedFromServer(VMConnectionSettings connectionSettings)
        {
            cuXDSiteConnectionItem config = this.XDConfiguration;
            // Only a strictly newer change set is applied; for example, with LastChangeSet 5, an
            // incoming 5 is ignored and an incoming 6 updates the failover list.
            if(config.LastChangeSet < connectionSettings.ChangeSetId) {
                config.UpdateFailOverListFromServer(connectionSettings.FailOverList, connectionSettings.ChangeSetId);
            }
        }

        public void SetStatus(ExtensionConnectionState state, string error = null, string informationSourceName = null, Guid? informationSource = null)
        {
            // A null source id or name leaves the previous value in place.
            if (informationSource.HasValue) {
                this.infoSourceId = informationSource.Value;
            }

            if (informationSourceName != null) {
                this.CurrentInfoSourceName = informationSourceName;
            }

            // State events and the local-time timestamp change only when the state actually
            // differs.
            if (this.State != state) {
                this.LastTimeStateChnged = DateTime.Now;
                this.State = state;
                this.StateChanged?.Invoke(this, EventArgs.Empty);
            }

            // Because error defaults to null, calling SetStatus with only a state clears any
            // earlier error and raises ConnectionErrorChanged.
            if (this.ConnectionError != error) {
                this.ConnectionError = error;
                this.ConnectionErrorChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool HadConnectAttempts { get { return this.stationConnectionAttempts != 0; } }


        public void IncrementConnectionAttempts()
        {
            this.stationConnectionAttempts++;
        }

        #endregion

        public override string NameColumn {
            get {
                return base.Properties["xdSiteName"].Value?.ToString();
            }
        }
        public void SetvSanStatus(List<paRepositoryRecord> vsan, string errorMsg, string clusterName)
        {

        }

        public override bool CanContainChildren(IEnumerable<paRepositoryRecord> children)
        {
            // A site connection refuses every set of children passed to it.
            return false;
        }

        /// <summary>
        /// Explicit interface implementation that returns the base record's entity name.
        /// </summary>
        string IExtensionConnectionRecord.EntityName
        {
            get { return base.EntityName; }
        }
    }
}
