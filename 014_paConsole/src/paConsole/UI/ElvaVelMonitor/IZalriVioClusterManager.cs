/*
 * Contract for reading and setting cluster configuration: sites, credentials, domain identities,
 * proxy, SMTP, advanced and export schedule settings. Several getters come in pairs, where the
 * parameterless form returns raw configuration objects and the overload takes those same objects
 * and returns model objects, so the first result can be passed straight into the second. Change
 * events for key chain items and domain identities pair with Trigger methods that take the changed
 * item and a remove flag. Per-control helpers come from a factory type and are returned as the
 * base helper interface.
 */
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using CalnoRix.Communication;
using CalnoRix.ZalriVio.ADConnections;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace paConsole.UI.ElvaVelMonitor
{
    public interface IZalriVioClusterManager
    {
        void ReadAll();

        Task SetNewSite(ClusterSiteModel site);
        List<KeyChainItem> GetCredentials();
        Task SetCredentials(List<KeyChainItem> keyChainItems);
        void SetDomainIdentitites(Dictionary<string, MonitorDomainIdentity> Identities);
        KeyChainItem LookupCredential(string keyChainId);

        List<MonitorDomainIdentity> GetDomainIdentities();
        MonitorDomainIdentity LookupDomainIdentity(string identityId);
        IEnumerable<ADConnectionModel> GetDomainIdentitites(Dictionary<string, MonitorDomainIdentity> Identities);

        void UpdateNewCredentials();
        Dictionary<string, ProxySettings> GetConfigProxySettings();
        IEnumerable<ProxySettingsModel> GetClusterProxySettings(Dictionary<string, ProxySettings> proxySettings);
        Collection<LocalSMTPServerSettings> GetClusterSMTPSettings();
        IEnumerable<SMTPSettingsModel> GetClusterSMTPSettings(Collection<LocalSMTPServerSettings> smtpSettings);
        AgentAdvancedSettings GetAdvancedSettings();
        AdvancedSettingsModel GetAdvancedSettings(AgentAdvancedSettings agentSettings);
        Dictionary<string, ExportAutomaticConfig> GetExportScheduleSettings();
        IEnumerable<ExportScheduleModel> GetExportScheduleSettings(Dictionary<string, ExportAutomaticConfig> updatedExportScheduleSettings);
        ExportScheduleCreds GetExportScheduleCreds();
        ExportScheduleCredentialsModel GetExportScheduleCreds(ExportScheduleCreds creds);
        /// <summary>
        /// Returns the base helper type; the data sources, credentials, proxy and site name helpers
        /// derive from it, so a caller needs a cast to reach their members.
        /// </summary>
        ICUClusterBaseUIBLLHelper GetControllerForUserControl(eControllerFactoryTypes eType);
        void FindViaMonitor();

        int GetNumDataSourcesInOrg();
        int GetNumSites();
        bool CanSave { get; }
        bool SendSMTPTestMessage(string sendTo, LocalSMTPServerSettings oSMTPServer, out string error);
        /// <summary>
        /// Returns nothing; the outcome arrives through the callback's bool, string and int
        /// arguments instead.
        /// </summary>
        void ValidatePortAvailabilityAsync(string hostName, int port, Action<bool, string, int> cb);

        event EventHandler<KeyChainItemChangeEventArgs> KeyChainItemChange;
        event EventHandler<DomainIdentityChangeEventArgs> DomainIdentityChange;

        void TriggerKeyChainItemChange(KeyChainItem kci, bool remove);
        void TriggerDomainIdentityChange(MonitorDomainIdentity mdi, bool remove, bool primaryUpdate);
    }
    /// <summary>
    /// Explicit values start at 1, so default(eControllerFactoryTypes), which is 0, matches no
    /// named member.
    /// </summary>
    public enum eControllerFactoryTypes
    {
        FACTORY_CREATE_SITE_UC = 1,
        FACTORY_DATA_SOURCES_UC = 2,
        FACTORY_DOMAIN_IDENTITIES_UC = 3,
        FACTORY_PROXY_UC = 4,
        FACTORY_SMTP_UC = 5,
        FACTORY_ADD_EDIT_SMTP_UC = 6,
        FACTORY_ADV_SETTINGS_UC = 7
    }
    public enum eValidationState
    {
        ServiceComunication,
        ServiceConnectivity,
        Agents
    }
}
