/*
 * Reads and writes the monitor service settings as registry values, mapping them to and from a
 * MonitorMetadata. Provider returns the IMonitorMetadataProvider registered with ServiceDirector,
 * creating and registering this class on first use, because the constructor is private.
 * GetMetadata assembles the main values, the Install subkey and the OrgId and installing-account
 * Guids, and may write InstallMark back itself. SetServiceMonitorInfo writes the values out and
 * then passes the tenant settings to HandleMultiTenantSettings. GetLocalhostFQDN and
 * FindLocalMonitor read metadata through Provider to choose the host name used to find this
 * machine in a list of monitor clients.
 */
using CalnoRix.ZalriVio.MasterService.MonikerService.Data;
using CalnoRix.Security;
using System;
using System.Collections.Generic;
using CalnoRix.General;
using CalnoRix.Services;
using static CalnoRix.ZalriVio.Utils;
using System.Diagnostics;
using log4net;
using System.Reflection;
using Microsoft.Win32;

namespace CalnoRix.ZalriVio.Client.Login
{
    public class ServiceMonitorInfo : IMonitorMetadataProvider
    {
        /// <summary>
        /// Private, so instances are only created by Provider.
        /// </summary>
        private ServiceMonitorInfo() { }

        private static readonly ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Registered monitor metadata provider; a new one is created and registered when none exists
        /// </summary>
        public static IMonitorMetadataProvider Provider
        {
            get
            {
                // An ArgumentException from the lookup is taken to mean nothing is registered, so
                // a new instance is registered and later calls return that same one.
                try
                {
                    return ServiceDirector.GetService<IMonitorMetadataProvider>();
                }
                catch (ArgumentException)
                {
                    var provider = new ServiceMonitorInfo();
                    ServiceDirector.SetService<IMonitorMetadataProvider>(provider);
                    return provider;
                }
            }
        }

        /// <summary>
        /// Retrieve ZalriVio Monitor Service information from registry
        /// </summary>
        /// <returns>ZalriVio Monitor Service information</returns>
        public MonitorMetadata GetMetadata()
        {
            MonitorMetadata serviceInfo = null;

            try
            {
                // Where a default is passed, it applies when the value is missing. For example, a
                // missing port yields 40706 and a missing InstallMark yields true. The offline
                // password is loaded as stored ciphertext into the field, not through the
                // OfflinePassword setter.
                serviceInfo = new MonitorMetadata()
                {
                    ComputerName = Environment.MachineName,
                    IsOnline = GetRegistryFlag(CONST_IsOnline, false),
                    Port = GetRegistryInt(CONST_Port, 40706),
                    InstallMark = GetRegistryFlag(CONST_InstallMark, true),
                    _OfflineEncryptedPassword = GetRegistryValue(CONST_OfflinePassword),
                    PrimaryDomainIdentity = GetRegistryValue(CONST_PrimaryDomain),
                    AlternateDNSSuffix = GetRegistryValue(CONST_AlternateDNSSuffix),
                    IsTenantDomainMode = GetRegistryFlag(CONST_IsTenantDomainMode),
                    TenantDomainIdentity = GetRegistryValue(CONST_TenantDomain),
                    IsMspMode = GetRegistryFlag(CONST_IsMspMode, false),
                    IisAuthAccount = GetRegistryValue(CONST_IisAuthAccount),
                    Mak = CalnoRix.ZalriVio.Utils.GetRegistryValue(CalnoRix.ZalriVio.Utils.CONST_MAK, String.Empty),
                    SiteId = GetRegistryValue(CONST_SiteId),
                    ServerFQDN = GetRegistryValue(CONST_ServerFQDN),
                };

                // The results are read back by position below, so the order of this array must
                // match the indexes 0 to 8 used there. A missing value takes its listed default,
                // for example Capacity 3000.
                var installValues = ReadRegistry(CONST_MonitorSvcInfo + @"\Install", new (string, object)[] {
                    // It will be 0 if MonitorSvcInfo\Install is missing
                    ("Enabled", default(int)),
                    (CONST_Template, string.Empty),
                    (CONST_SiteName, string.Empty),
                    (CONST_Capacity, 3000),
                    (CONST_OrgAdmin, string.Empty),
                    (CONST_PublicDNSName, string.Empty),
                    (CONST_InternalDNSName, string.Empty),
                    (CONST_ProviderName, string.Empty),
                    (CONST_UserInfraGuid, string.Empty)
                });

                serviceInfo.InstallationMetadata = new MonitorInstallationMetadata
                {
                    Enabled = Convert.ToInt32(installValues[0].Item2) == 1,
                    Template = Convert.ToString(installValues[1].Item2),
                    SiteName = Convert.ToString(installValues[2].Item2),
                    Capacity = Convert.ToInt32(installValues[3].Item2),
                    OrgAdmin = Convert.ToString(installValues[4].Item2),
                    PublicDNSName = Convert.ToString(installValues[5].Item2),
                    InternalDNSName = Convert.ToString(installValues[6].Item2),
                    Provider = Convert.ToString(installValues[7].Item2),
                    UserInfraID = Convert.ToString(installValues[8].Item2),
                };

                string orgId = GetRegistryValue(CalnoRix.ZalriVio.Utils.CONST_OrgId);

                // This overrides the InstallMark read above. With no OrgId, or when
                // HasRegistryFlag reports false for the online flag, the mark becomes true both in
                // the object and in the registry.
                if (string.IsNullOrEmpty(orgId) || CalnoRix.ZalriVio.Utils.HasRegistryFlag(CalnoRix.ZalriVio.Utils.CONST_IsOnline) == false)
                {
                    serviceInfo.InstallMark = true;
                    CalnoRix.ZalriVio.Utils.SetRegistryFlag(CalnoRix.ZalriVio.Utils.CONST_InstallMark, true);
                }

                // new Guid throws FormatException on a malformed string; the catch below logs it
                // and rethrows it. The installing-account id below uses TryParse instead, so a bad
                // value there just leaves Guid.Empty.
                if (!string.IsNullOrEmpty(orgId))
                    serviceInfo.OrgId = new Guid(orgId);

                string sCreatingMonitorUserId = GetRegistryValue(CONST_InstallingAccountId);
                Guid guid;
                if (!string.IsNullOrEmpty(sCreatingMonitorUserId) && Guid.TryParse(sCreatingMonitorUserId, out guid))
                {
                    serviceInfo.CreatingMonitorUserId = guid;
                }

                return serviceInfo;
            }
            catch (Exception exc)
            {
                // Any failure is logged and rethrown, so the method either returns a filled object
                // or throws, never null.
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during retrieve ZalriVio Monitor Service info from regestry."
                    + sxEventLog.GetExceptionDescription(exc, true));

                throw exc;
            }
        }

        /// <summary>
        /// ComputerName and CreatingMonitorUserId are not written here; the account id is saved by
        /// SaveIntallingAccountId. The tenant values are written last, through
        /// HandleMultiTenantSettings. A null argument throws a plain Exception before anything is
        /// written.
        /// </summary>
        public void SetServiceMonitorInfo(MonitorMetadata info)
        {
            log.Debug("SetServiceMonitorInfo    START");
            if (info == null)
                throw new Exception("The monitor service information is missing.");

            SetRegistryValue(CONST_OrgId, info.OrgId);
            SetRegistryFlag(CONST_IsOnline, info.IsOnline);
            SetRegistryInt(CONST_Port, info.Port);
            SetRegistryFlag(CONST_InstallMark, info.InstallMark);
            // This writes the ciphertext field rather than OfflinePassword, so the registry keeps
            // the encrypted form that GetMetadata reads back raw.
            SetRegistryValue(CONST_OfflinePassword, info._OfflineEncryptedPassword);
            SetRegistryValue(CONST_AlternateDNSSuffix, info.AlternateDNSSuffix);
            SetRegistryValue(CONST_PrimaryDomain, info.PrimaryDomainIdentity);
            // A null IisAuthAccount is stored as an empty string; the other strings are passed on
            // as they are.
            SetRegistryValue(CONST_IisAuthAccount, info.IisAuthAccount ?? string.Empty);
            SetRegistryFlag(CONST_IsMspMode, info.IsMspMode);
            SetRegistryValue(CONST_MAK, info.Mak);
            SetRegistryValue(CONST_SiteId, info.SiteId);
            SetRegistryValue(CONST_ServerFQDN, info.ServerFQDN);

            if (info.InstallationMetadata != null)
            {
                // Mark new install agent service to update it on the next monitor sevice start
                WriteRegistry(CONST_MonitorSvcInfo + @"\Install", ("Enabled", info.InstallationMetadata.Enabled ? 1 : 0, RegistryValueKind.DWord),
                    (CONST_Template, info.InstallationMetadata.Template, RegistryValueKind.String),
                    (CONST_SiteName, info.InstallationMetadata.SiteName, RegistryValueKind.String),
                    (CONST_Capacity, info.InstallationMetadata.Capacity, RegistryValueKind.DWord),
                    (CONST_OrgAdmin, info.InstallationMetadata.OrgAdmin, RegistryValueKind.String),
                    (CONST_PublicDNSName, info.InstallationMetadata.PublicDNSName, RegistryValueKind.String),
                    (CONST_InternalDNSName, info.InstallationMetadata.InternalDNSName, RegistryValueKind.String),
                    (CONST_ProviderName, info.InstallationMetadata.Provider, RegistryValueKind.String),
                    (CONST_UserInfraGuid, info.InstallationMetadata.UserInfraID, RegistryValueKind.String));
            }
            else
            {
                // Only Enabled is written here, so any earlier Install values remain and
                // GetMetadata still returns them, but with Enabled false.
                WriteRegistry(CONST_MonitorSvcInfo + @"\Install", ("Enabled", 0, RegistryValueKind.DWord));
            }

            HandleMultiTenantSettings(info);
        }

        private void HandleMultiTenantSettings(MonitorMetadata serviceInfo)
        {
            if (serviceInfo.IsTenantDomainMode)
            {
                log.Debug("Setting tenant domain registry values");

                log.Debug($"TenantDomainIdentity= '{serviceInfo.TenantDomainIdentity}'");
                SetRegistryValue(CONST_TenantDomain, serviceInfo.TenantDomainIdentity);

                log.Debug($"IsTenantDomainMode= '{serviceInfo.IsTenantDomainMode}'");
                SetRegistryFlag(CONST_IsTenantDomainMode, serviceInfo.IsTenantDomainMode);

                // In tenant mode the folder credentials policy is always DefaultSecurityPolicy,
                // stored as its integer value.
                var executingTenantCredSecurityPolicy = Monikers.TenantCredSecurityPolicy.DefaultSecurityPolicy;
                log.Debug($"IOPFolderCredsPolicy= '{(int)executingTenantCredSecurityPolicy}'");
                SetRegistryInt(CONST_IOPFolderCredsPolicy, (int)executingTenantCredSecurityPolicy);
            }
            else
            {
                // Outside tenant mode, each tenant entry is reset only when HasRegistryFlag
                // reports it. The flag becomes false, the domain becomes empty and the policy
                // becomes Undetermined.
                if (HasRegistryFlag(CONST_IsTenantDomainMode))
                {
                    log.Debug("Undo tenant domain registry values");
                    log.Debug("IsTenantDomainMode= '0'");
                    SetRegistryFlag(CONST_IsTenantDomainMode, false);
                }

                if (HasRegistryFlag(CONST_TenantDomain))
                {
                    log.Debug("TenantDomainIdentity= ''  (empty string)");
                    SetRegistryValue(CONST_TenantDomain, string.Empty);
                }

                if (HasRegistryFlag(CONST_IOPFolderCredsPolicy))
                {
                    log.Debug("IOPFolderCredsPolicy= '0' (undetermined)");
                    SetRegistryInt(CONST_IOPFolderCredsPolicy, (int)Monikers.TenantCredSecurityPolicy.Undetermined);
                }
            }
        }

        /// <summary>
        /// Save login server domain name
        /// </summary>
        /// <param name="domainName">Server domain name</param>
        public void SavePrimaryDomainIdentity(string domainName)
        {
            // An empty or null name throws, so a saved primary domain is never blanked through
            // this method.
            if (string.IsNullOrEmpty(domainName))
                throw new ArgumentException("Primary domain identity is empty");

            SetRegistryValue(CONST_PrimaryDomain, domainName);
        }

        public void SaveIntallingAccountId(Guid accountId)
        {
            SetRegistryValue(CONST_InstallingAccountId, accountId);
        }

        public string GetLocalhostFQDN()
        {
            // Metadata comes through the registered Provider, which may be a different instance
            // from this one.
            MonitorMetadata metadata = Provider.GetMetadata();
            // A stored ServerFQDN wins; only when it is empty is a name computed from the
            // AlternateDNSSuffix value.
            if(string.IsNullOrEmpty(metadata.ServerFQDN))
                return CalnoRix.ZalriVio.Utils.GetLocalhostFQDN(metadata.AlternateDNSSuffix);

            return metadata.ServerFQDN;
        }

        public static global::ZalriVio.ConfigurationModels.Models.MonitorClients.MonitorClientModel FindLocalMonitor(IReadOnlyCollection<global::ZalriVio.ConfigurationModels.Models.MonitorClients.MonitorClientModel> monitors)
        {
            try
            {
                // A null or empty list returns null without reading any metadata.
                if (monitors == null || monitors.Count <= 0)
                {
                    log.Debug("FindLocalMonitor - monitor clients collection is null or empty");
                    return null;
                }

                var metadata = ServiceMonitorInfo.Provider.GetMetadata();
                // The Install subkey's InternalDNSName, lowercased, is preferred. When it is
                // empty, the host name falls back to GetLocalhostFQDN.
                var hostFQDN = metadata?.InstallationMetadata?.InternalDNSName?.ToLower();

                if (string.IsNullOrEmpty(hostFQDN))
                    hostFQDN = ServiceMonitorInfo.Provider.GetLocalhostFQDN().ToLower();

                log.Debug("FindLocalMonitor - hostFQDN = " + hostFQDN);

                foreach (var monitor in monitors)
                {
                    // The comparison ignores case and the first match in collection order is
                    // returned; for example, "Host.Corp.Local" matches "host.corp.local".
                    if (String.Compare(monitor.ServrFQDN.ToLower(), hostFQDN, true) == 0)
                    {
                        log.Debug($"FindLocalMonitor - found monitor - FQDN = {monitor.ServrFQDN.ToLower()}");
                        return monitor;
                    }
                }

                log.Debug($"FindLocalMonitor - could not find monitor that matches FQDN = = {hostFQDN}");
                return null;
            }
            catch (Exception ex)
            {
                // Any exception is logged and reported as null, the same result as when no monitor
                // matches.
                log.Error($"Failed to find local monitor - {ex}");
                return null;
            }
        }
    }
}
