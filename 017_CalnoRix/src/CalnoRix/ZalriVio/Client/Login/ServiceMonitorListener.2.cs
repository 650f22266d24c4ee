/*
 * Serves as the monitor-side endpoint for several client requests. It picks and applies Active
 * Directory connections, reads and updates login settings (certificate approvals and proxy),
 * reports license data, assembles private configuration, hands out key chain credentials, reports
 * historical-reporting upload times and runs automated remediation scripts. Most methods read or
 * change shared state held elsewhere in the class: consoleEngine, dsCache, errorsBuffer, the key
 * chains from KeyChainFactory and the global proxy settings on WebServicesController.Controller.
 * Public getters wrap failures in a new Exception with a context message, and SetLoginSettings
 * applies its changes before rereading them through GetLoginSettings, so its reply shows the new
 * state.
 */
using ZalriVio.Configuration.Client.Events;
using ZalriVio.UM.ShadowAccounts.Client.Proto;
using ZalriVioEvents.Lib;
using HistoricalReportingProtoMessages;
using License.WS.Shared.DataContracts;
using Newtonsoft.Json;
using CalnoRix.Communication;
using CalnoRix.ZalriVio.Admin.MonitorService;
using CalnoRix.ZalriVio.Arci.Contracts;
using CalnoRix.ZalriVio.Arci.Models;
using CalnoRix.ZalriVio.Client.HistoricalReporting;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.MonitorService;
using CalnoRix.ZalriVio.Client.RestToSpa;
using CalnoRix.ZalriVio.Client.SessionControl;
using CalnoRix.ZalriVio.Client.WebScript.Interfaces;
using CalnoRix.ZalriVio.Client.WebScript.Web.AppServers;
using CalnoRix.ZalriVio.Instructions.Devices;
using CalnoRix.ZalriVio.Instructions.Security;
using CalnoRix.ZalriVio.Instructions.Storage;
using CalnoRix.ZalriVio.MasterService;
using CalnoRix.ZalriVio.Reporting.Historical;
using CalnoRix.ZalriVio.Security;
using CalnoRix.ControlXenAppWcfServices.Infrastructure;
using CalnoRix.Core;
using CalnoRix.Core.Services;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Core.Utils;
using CalnoRix.DS;
using CalnoRix.DS.Cache;
using CalnoRix.Providers;
using CalnoRix.RemoteControl.Client.Implementation;
using CalnoRix.RemoteControl.Client.Interfaces;
using CalnoRix.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.DirectoryServices.ActiveDirectory;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Serialization;
using static ZalriVio.ConfigurationModels.Cloud.Sites.Models.AgentServices;
using AccountIdentity = CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.AccountIdentity;
using AutoRemediationRequest = CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.AutoRemediationRequest;
using ByDomain = CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.ByDomain;
using ByEntityDn = CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.ByEntityDn;
using ByEntityKey = CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.ByEntityKey;
using CertificateInfo = CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.CertificateInfo;
using GetIdentitiesErrorModel = CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.GetIdentitiesErrorModel;
using GetLastUploadTimeRequest = CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.GetLastUploadTimeRequest;
using GetLastUploadTimeResponse = CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.GetLastUploadTimeResponse;
using GetShadowAccountsFeatureRequest = CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.GetShadowAccountsFeatureRequest;
using GetShadowAccountsFeatureResponse = CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.GetShadowAccountsFeatureResponse;
using GetSharedCredentialsRequest = CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.GetSharedCredentialsRequest;
using GetSharedCredentialsResponse = CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.GetSharedCredentialsResponse;
using GetSharedCredentialsResponseError = CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.GetSharedCredentialsResponseError;
using InitiateAccountApplicationRequest = CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.InitiateAccountApplicationRequest;
using InitiateAccountApplicationResponse = CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.InitiateAccountApplicationResponse;
using InitiateAccountApplicationResponseForNewCredentialsError = CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.InitiateAccountApplicationResponseForNewCredentialsError;
using InitiateAccountApplicationResponseForNewCredentialsSuccess = CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.InitiateAccountApplicationResponseForNewCredentialsSuccess;
using InitiateAccountApplicationResponseOneCp = CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.InitiateAccountApplicationResponseOneCp;
using InitiateAccountApplicationResponseOneCpProgress = CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.InitiateAccountApplicationResponseOneCpProgress;
using LicenseRestrictions = CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.LicenseRestrictions;
using LoginSettingsResponse = CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.LoginSettingsResponse;
using MonitorCachedSettings = CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.MonitorCachedSettings;
using MonitorDomainIdentity = CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.MonitorDomainIdentity;
using MonitorKeyChainItem = CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.MonitorKeyChainItem;
using PrivateConfigurationSettings = CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.PrivateConfigurationSettings;
using ProxySettings = CalnoRix.Communication.ProxySettings;
using RevokeShadowAccountsResponse = CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.RevokeShadowAccountsResponse;
using SetLoginSettingsRequest = CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.SetLoginSettingsRequest;
using SmtpServerSettings = CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.SmtpServerSettings;
using TestMessageToSmtpRecipient = CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.TestMessageToSmtpRecipient;

namespace CalnoRix.ZalriVio.Client.Login
{
    public partial class ServiceMonitorListener : IDisposable
    {
        /// <summary>
        /// Chooses between two paths. When the identity is marked primary and the monitor metadata
        /// says it is offline, a primary AD connection is set in the cache, persisted and used to
        /// reset environment info. In every other case the given connection is only applied, with
        /// no change to the primary.
        /// </summary>
        private void ApplyPrimaryAdConnection(MonitorDomainIdentity primaryIdentity, ADConnection adConnection)
        {
            // The metadata is read once, and its IsOnline flag alone decides which branch runs.
            MonitorMetadata metadata = ServiceMonitorInfo.Provider.GetMetadata();

            if (primaryIdentity.IsPrimary && !metadata.IsOnline)
            {
                // Starts false, so any failure while reading MSP details falls back to the non-MSP
                // path.
                bool isMspMode = false;

                try
                {
                    // Both conditions must hold: the metadata reports MSP mode, and the current
                    // session is private cloud. A null session makes the comparison with true
                    // fail, so it counts as not MSP.
                    isMspMode = metadata.IsMspMode && consoleEngine.CurrentSession?.IsPrivateCloud == true;
                }
                catch (Exception)
                {
                    // The exception is swallowed and only logged at debug level. Execution
                    // continues with isMspMode false.
                    errorLog.Debug("Meta couldn't be retrieved. isMspMode stays false.");
                }

                // Defaults to the requested connection. MSP mode may swap it for the connection of
                // the computer's own domain.
                ADConnection primaryConnection = adConnection;
                connectionLogger.Debug($"ApplyADConnection() - supportPrimaryIdentity={isMspMode}");

                if (isMspMode)
                {
                    // This call is outside the try above, so an exception it throws, for example
                    // on a machine that is not domain-joined, propagates out of this method.
                    var computerDomainFQDN = Domain.GetComputerDomain().Name;

                    // The "!= true" form also treats a null connection or a null FQDN as a
                    // mismatch. Example: the requested FQDN is domain A and the computer domain is
                    // domain B, so the cache is searched for domain B instead.
                    if (adConnection?.FQDN?.Equals(computerDomainFQDN, StringComparison.CurrentCultureIgnoreCase) != true)
                    {
                        // Only the cached domain connections are searched. The FQDN comparison
                        // ignores case under the current culture, and the first match wins when
                        // several connections share the computer domain.
                        primaryConnection = dsCache.Domains.GetADConnections().ToList()
                            .FirstOrDefault(c => c.FQDN.Equals(computerDomainFQDN, StringComparison.CurrentCultureIgnoreCase));

                        // With no matching connection the method returns early. No primary is set,
                        // and the requested connection is not applied either.
                        if (primaryConnection == null)
                        {
                            errorLog.Debug($@"function=ApplyADConnection. In MSP mode, primary domain identity must be ad connection of computer domain: {computerDomainFQDN}. Such an ad connection config element wasn't found. Hence, no Ad connection was set as primary");
                            return;
                        }
                    }
                }

                // Can only be null here when MSP mode is off and the caller passed a null
                // connection.
                if (primaryConnection != null)
                {
                    // A connection is used only when its site is in scope for this engine, as
                    // decided by the site map and the engine's IsMonitor flag.
                    if (SiteMap.IsInScope(primaryConnection.SiteId, consoleEngine.IsMonitor))
                    {
                        // Connections tied to a deleted site are skipped, so nothing is set as
                        // primary for them.
                        if (primaryConnection.IsAssociatedWithDeletedSite == false)
                        {
                            // The cache is updated first, then the FQDN is saved as the primary
                            // domain identity and the environment info for that FQDN is
                            // invalidated, so later lookups see the new primary.
                            dsCache.Domains.SetPrimaryADConnection(primaryConnection);

                            connectionLogger.Debug($"For QA: Set primary AD connection. FriendlyName={primaryConnection.FriendlyName} FQDN={primaryConnection.FQDN} SiteId={primaryConnection.SiteId} IsAssociatedWithDeletedSite={primaryConnection.IsAssociatedWithDeletedSite}");
                            ServiceMonitorInfo.Provider.SavePrimaryDomainIdentity(primaryConnection.FQDN);
                            logonController.InvalidateEnvironmentInfo(primaryConnection.FQDN);

                            // When MSP mode swapped in a different primary, the originally
                            // requested connection is still applied on its own, under the same
                            // scope and deleted-site checks. The comparison is by reference.
                            if (adConnection != primaryConnection && adConnection != null)
                            {
                                if (SiteMap.IsInScope(adConnection.SiteId, consoleEngine.IsMonitor))
                                {
                                    if (adConnection.IsAssociatedWithDeletedSite == false)
                                    {
                                        dsCache.Domains.ApplyADConnection(adConnection);
                                        connectionLogger.Debug($"For QA: Ad Connection was applied. FriendlyName={adConnection.FriendlyName} FQDN={adConnection.FQDN} SiteId={adConnection.SiteId} IsAssociatedWithDeletedSite= {adConnection.IsAssociatedWithDeletedSite} ");
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Reached for non-primary identities or when the monitor is online. A null
                // connection is ignored, and nothing here touches the primary connection.
                if (adConnection != null)
                {
                    if (SiteMap.IsInScope(adConnection.SiteId, consoleEngine.IsMonitor))
                    {
                        if (adConnection.IsAssociatedWithDeletedSite == false)
                        {
                            dsCache.Domains.ApplyADConnection(adConnection);
                            connectionLogger.Debug($"For QA: Ad Connection was applied. FriendlyName={adConnection.FriendlyName} FQDN={adConnection.FQDN} SiteId={adConnection.SiteId} IsAssociatedWithDeletedSite={adConnection.IsAssociatedWithDeletedSite}");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Combines the buffered monitor errors with the proxy settings currently held by the
        /// global web services controller. Any failure is rethrown wrapped with a login-settings
        /// message.
        /// </summary>
        public LoginSettingsResponse GetLoginSettings()
        {
            try
            {
                return new LoginSettingsResponse()
                {
                    MonitorErrorsInfo = errorsBuffer.GetMonitorErrorsInfo(),
                    ProxySettings = WebServicesController.Controller.ProxySettings
                };
            }
            catch (Exception ex)
            {
                throw new Exception("Error during get login settings.", ex);
            }
        }

        /// <summary>
        /// Each certificate in the request is handled through RemoveApprovedCertificate, and then
        /// the proxy is optionally updated. The reply comes from GetLoginSettings after these
        /// changes, so approved certificate errors no longer appear in it. A null
        /// ApproveCertificates collection makes the foreach throw, and that is caught and wrapped
        /// like any other failure.
        /// </summary>
        public CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.LoginSettingsResponse SetLoginSettings(
            CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.SetLoginSettingsRequest loginSettings)
        {
            try
            {
                foreach (CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.CertificateInfo certificateInfo in
                    loginSettings.ApproveCertificates)
                    this.RemoveApprovedCertificate(certificateInfo);

                // The proxy changes only when SetProxySettings is set, so a request can approve
                // certificates without touching the proxy.
                if (loginSettings.SetProxySettings)
                    this.SetMonitorProxy(loginSettings.ProxySettings);

                return this.GetLoginSettings();
            }
            catch (Exception ex)
            {
                throw new Exception("Error during set login settings.", ex);
            }
        }

        /// <summary>
        /// Drops the buffered certificate error by its id, then marks the certificate's issuer as
        /// approved.
        /// </summary>
        private void RemoveApprovedCertificate(CertificateInfo certificateInfo)
        {
            errorsBuffer.RemoveByID(certificateInfo.CertificateErrorId);
            MarkCertificateApproved(certificateInfo.Issuer);
        }

        /// <summary>
        /// Returns null when the engine or its restrictions manager is missing, because of the
        /// null-conditional chain.
        /// </summary>
        public LicenseInfo GetLicenseInfo()
        {
            try
            {
                return consoleEngine?.RestrictionsManager?.LicenseInfo;
            }
            catch (Exception ex)
            {
                throw new Exception("Error during get license information from monitor.", ex);
            }
        }

        /// <summary>
        /// Returns null, not an empty object, when no license restrictions are loaded. Callers must
        /// treat null as "restrictions unknown".
        /// </summary>
        public LicenseRestrictions GetLicenseRestrictions()
        {
            try
            {
                var result = new LicenseRestrictions();

                if (consoleEngine?.RestrictionsManager?.LicenseRestrictions != null)
                {
                    result.LoginMode = consoleEngine.LoginMode;
                    result.ClassFriendlyName = consoleEngine.RestrictionsManager.LicenseRestrictions.ClassFriendlyName;
                    result.SessionsGrade = consoleEngine.RestrictionsManager.LicenseRestrictions.SessionsGrade;
                    result.IsFreeLicense = consoleEngine.RestrictionsManager.IsFreeLicense;
                    result.IsInTrialMode = consoleEngine.RestrictionsManager.IsInTrialMode;
                    result.IsLicenseAboutToExpire = consoleEngine.RestrictionsManager.IsLicenseAboutToExpire;
                    result.IsTrialAboutToExpire = consoleEngine.RestrictionsManager.IsTrialAboutToExpire;
                    result.GPServersLimit = consoleEngine.RestrictionsManager.LicenseRestrictions.GPServersLimit;

                    // A single IsCrossedLicense call supplies all four crossed-limit flags copied
                    // below, so they come from one consistent check.
                    global::ZalriVio.WCFConnector.Engines.CrossedLicense licenseCheckResult = consoleEngine.RestrictionsManager.IsCrossedLicense();

                    result.IsSessionsLimitCrossed = licenseCheckResult.IsSessionsCrossedLicense;
                    result.IsCrossedNetscalerLimit = licenseCheckResult.IsCrossedNetScaler;
                    result.IsCrossedLinuxLimit = licenseCheckResult.IsCrossedLinux;
                    result.IsGPServersLimitCrossed = licenseCheckResult.IsCrossedGPServersLimit;

                    return result;
                }

                return null;
            }
            catch (Exception ex)
            {
                throw new Exception("Error during get license information from monitor.", ex);
            }
        }

        /// <summary>
        /// Unlike the other getters, this one has no try block, so exceptions reach the caller
        /// unwrapped.
        /// </summary>
        public GPOMonitorInfo GetGPOMonitorInfo()
        {
            return consoleEngine.ConfigurationManager.GetGPOMonitorInfo();
        }

        /// <summary>
        /// Builds one contract object from several sources: domain identities, all key chain
        /// identities, SMTP servers, export configuration, scheduled-export credentials and agent
        /// connection options.
        /// </summary>
        public PrivateConfigurationSettings GetPrivateSettings()
        {
            try
            {
                var settings = new CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.PrivateConfigurationSettings();

                settings.AllIdentities = this.GetDomainIdentities();
                settings.MonitorKeyChainItems = this.GetAllKeyChainIdentities();
                settings.SMTPServerSettingsCollection = this.GetSmtpServers();

                // SMTPOn is set only when both the private config and its SMTP collection exist.
                // Otherwise it keeps its default value.
                if (consoleEngine.ConfigurationManager.PrivateConfig != null &&
                    consoleEngine.ConfigurationManager.PrivateConfig.SMTPServerSettingsCollection != null)
                        settings.SMTPOn =
                            consoleEngine.ConfigurationManager.PrivateConfig.SMTPServerSettingsCollection.IsSMTPOn;

                // The automatic export configuration list is carried in serialized form inside a
                // contract wrapper.
                settings.ExportConfigCollection =
                    new CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.ExportConfigCollectionSerialized();
                settings.ExportConfigCollection.Serialize(consoleEngine.ConfigurationManager.PrivateConfig
                    .ExportAutomaticConfigList);

                var scheduleExportParams = new CalnoRix.ZalriVio.Client.WcfMonitor.Contracts.MonitorScheduleExportParams()
                {
                    Path = consoleEngine.ConfigurationManager.PrivateConfig.ReportsDirectory
                };
                // The report key chain item is looked up in the primary chain by the id stored in
                // the private config.
                KeyChainItem keyChainItem = KeyChainFactory.PrimaryChain.GetItem(consoleEngine.ConfigurationManager
                    .PrivateConfig.ReportKeyChainItem);

                // When the item is missing, the scheduled-export parameters carry only the reports
                // directory path.
                if (keyChainItem != null)
                {
                    scheduleExportParams.FriendlyName = keyChainItem.FriendlyName;
                    scheduleExportParams.KeyChainId = keyChainItem.Key;
                    // The stored secure password is converted into a PasswordString for the
                    // contract.
                    scheduleExportParams.Password = CalnoRix.ZalriVio.Security.PasswordString.Create(keyChainItem.Creds.GetSecurePassword());
                    scheduleExportParams.UserDomainFQDN = keyChainItem.UserDomain;
                    scheduleExportParams.UserName = keyChainItem.UserName;
                }

                settings.ScheduleExportParams = scheduleExportParams;
                settings.AgentAdvancedSettings = consoleEngine.ConfigurationManager.GetConnectionOptions();

                return settings;
            }
            catch (Exception ex)
            {
                throw new Exception("Error during get private settings of the monitor.", ex);
            }
        }

        /// <summary>
        /// The chain depends on the request flag: IsMonitorShared true reads the primary chain, and
        /// false reads the shared chain. A missing item or an item without a password yields a
        /// response with no Creds set.
        /// </summary>
        public GetSharedCredentialsResponse GetSharedCredentials(GetSharedCredentialsRequest req)
        {
            errorLog.Warn($"GetSharedCredentials:{req.KeyChainId}, isMonitorShared:{req.IsMonitorShared}");
            KeyChainItem userInfo = req.IsMonitorShared
                ? KeyChainFactory.PrimaryChain.GetItem(req.KeyChainId)
                : KeyChainFactory.SharedChain.GetItem(req.KeyChainId);
            errorLog.Warn($"userInfo:{userInfo}");
            if (userInfo == null)
                return new GetSharedCredentialsResponse();

            if (!userInfo.Creds.HasPassword())
                return new GetSharedCredentialsResponse();
            
            // The access event fires only when credentials are actually returned. It carries the
            // current UTC time, and with no subscribers the null-conditional call does nothing.
            sharedCredentialsAccessed?.Invoke(this, new GetSharedCredentialsTimeEventArgs(){Time = DateTime.UtcNow});

            return new GetSharedCredentialsResponse() { Creds = new MonitorKeyChainItem(userInfo) };
        }

        /// <summary>
        /// Reads only the monitor-shared chain and raises no access event. It checks the item's
        /// HasPassword property rather than its Creds.
        /// </summary>
        public GetSharedCredentialsResponse GetMonitorSharedCredentials(GetSharedCredentialsRequest req)
        {
            errorLog.Warn($"GetSharedCredentials:{req.KeyChainId}");
            KeyChainItem userInfo = KeyChainFactory.MonitorSharedChain.GetItem(req.KeyChainId);
            errorLog.Warn($"userInfo:{userInfo}");
            if (userInfo == null || !userInfo.HasPassword)
                return new GetSharedCredentialsResponse();
            return new GetSharedCredentialsResponse() { Creds = new MonitorKeyChainItem(userInfo) };
        }

        public GetLastUploadTimeResponse GetLastUploadTime(GetLastUploadTimeRequest req)
        {
            errorLog.Warn("GetLastUploadTime:");
            // The result list is attached before it is filled, so an early return still gives
            // callers an empty list rather than null.
            var res = new GetLastUploadTimeResponse();
            var lastUploadTimeByActivityType = new List<Tuple<string, DateTime>>();
            res.LastUploadTimeByActivityType = lastUploadTimeByActivityType;

            // Each service lookup may yield null. Only the managers that are found are collected
            // below.
            IActivityTyped activityReportingManager =
                ServiceDirector.TryGetService<CalnoRix.ZalriVio.Client.HistoricalReporting.IHistoricalReportingFactory>();
            IActivityTyped streamingActivityReportingManager = ServiceDirector.TryGetService<StreamingHistoricalReportingActivator>();
            var activityManagers = new List<IActivityTyped>();

            if (activityReportingManager != null)
                activityManagers.Add(activityReportingManager);

            if (streamingActivityReportingManager != null)
                activityManagers.Add(streamingActivityReportingManager);

            // When neither manager is available, the empty result is returned after a warning.
            if (activityManagers.Count == 0)
            {
                errorLog.Warn($"GetLastUploadTime: no active historical reporting managers were found for req.isOrg={req.isOrg}");
                return res;
            }

            var activityTypes = activityManagers.Select(x => x.ActivityType);
            errorLog.Info($"GetLastUploadTime: active historical reporting managers found for req.isOrg={req.isOrg} " +
                               $"activityTypeManagers={JsonConvert.SerializeObject(activityTypes, Formatting.Indented)}");

            if (req.isOrg)
            {
                // For organization requests, a single entry is reported: the manager with the
                // newest org upload time. Example: the historical factory at 10:00 and the
                // streaming activator at 10:05 gives only the streaming entry. On a tie, the
                // stable sort keeps the historical factory, which was added first. First() cannot
                // fail because the list is non-empty here.
                IActivityTyped latestManager = activityManagers.OrderByDescending(x => x.LatestOrgUploadTime).First();
                lastUploadTimeByActivityType.Add(Tuple.Create(latestManager.ActivityType.ToString(), latestManager.LatestOrgUploadTime));
            }
            else
            {
                // For non-organization requests, only HistoricalReportingFactory instances are
                // reported, each with its own LatestUploadTime. The streaming manager is left out,
                // so the list may stay empty.
                var shadowActivityManager = activityManagers.Where(x => x is CalnoRix.ZalriVio.Client.HistoricalReporting.HistoricalReportingFactory);

                foreach (IActivityTyped manager in shadowActivityManager)
                {
                    lastUploadTimeByActivityType.Add(Tuple.Create(manager.ActivityType.ToString(), manager.LatestUploadTime));
                }
            }
            return res;
        }

        /// <summary>
        /// Reports the remediation id first, for every request. Only run-script requests then go on
        /// to execute a script.
        /// </summary>
        public async Task AutoRemediate(AutoRemediationRequest request)
        {
            var credentialsReporter = ServiceDirector.TryGetService<CredentialsSync.RemediateCredentialsReporter>();
            credentialsReporter.ReportRemediate(request.RemediationId);

            if (request is AutoRemediationAndRunScriptRequest runScriptRequest)
            {
                AutoRemediationAndRunScriptRequestBase req = null;

                // Picks the metadata item that matches the declared type. A type not listed leaves
                // req null, which is logged as an error below.
                switch (runScriptRequest.RequestMetadata.Type)
                {
                    case AutoRemediationAndRunScriptRequestMetadata.RequestItemType.ManualLocalAdmin:
                        req = runScriptRequest.RequestMetadata.ManualLocalAdmin;
                        break;
                    case AutoRemediationAndRunScriptRequestMetadata.RequestItemType.AutoLocalAdmin:
                        req = runScriptRequest.RequestMetadata.AutoLocalAdmin;
                        break;
                    case AutoRemediationAndRunScriptRequestMetadata.RequestItemType.ActiveDirectory:
                        req = runScriptRequest.RequestMetadata.ActiveDirectory;
                        break;
                    case AutoRemediationAndRunScriptRequestMetadata.RequestItemType.CloudWatch:
                        req = runScriptRequest.RequestMetadata.CloudWatch;
                        break;
                    case AutoRemediationAndRunScriptRequestMetadata.RequestItemType.RemediationAndRunScript:
                        req = runScriptRequest.RequestMetadata.RemediationAndRunScript;
                        break;
                    case AutoRemediationAndRunScriptRequestMetadata.RequestItemType.Ssh:
                        req = runScriptRequest.RequestMetadata.Ssh;
                        break;
                    case AutoRemediationAndRunScriptRequestMetadata.RequestItemType.Http:
                        req = runScriptRequest.RequestMetadata.Http;
                        break;
                    case AutoRemediationAndRunScriptRequestMetadata.RequestItemType.BasicCredentials:
                        req = runScriptRequest.RequestMetadata.BasicCredentials;
                        break;
                }

                if (req != null)
                {
                    // When no target IP is given, the address of the calling WCF client is used.
                    // If that lookup fails, the target becomes an empty string.
                    if (string.IsNullOrEmpty(req.TargetIp))
                        req.TargetIp = GetClientAddress()?.ToString();

                    // Every execution through this path runs with sandboxing turned off.
                    req.SandBox = new Instructions.Security.AccountSandboxConfig()
                    {
                        IsSandboxed = false
                    };
                    var executor = new RunScriptInstructionExecutor();
                    try
                    {
                        // The result is sent with the session's connected domain and Guid.Empty. A
                        // failure in executing or in sending is only logged, so the returned task
                        // still completes normally.
                        var res = await executor.Execute(runScriptRequest.RemediateRequest, req).ConfigureAwait(false);
                        consoleEngine.SendAutomatedRemediationAndScriptRunResult(res, request.RemediationId, req.Session.ConnectedDomain, Guid.Empty);
                    }
                    catch (Exception e)
                    {
                        connectionLogger.Error($"Failed to report automated remediation on MonitorServiceListener.AutoRemediate: RemediationId: {request.RemediationId}", e);
                    }
                }
                else
                    connectionLogger.Error($"Failed to report automated remediation on MonitorServiceListener.AutoRemediate: RemediationId: {request.RemediationId}, need RequestMetadata");
            }
        }

        /// <summary>
        /// Reads the remote endpoint address of the current WCF call. Any failure, such as having
        /// no operation context, returns an empty string instead of throwing.
        /// </summary>
        private object GetClientAddress()
        {
            try
            {
                return ((RemoteEndpointMessageProperty)OperationContext.Current.IncomingMessageProperties[RemoteEndpointMessageProperty.Name]).Address;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Starts the engine only when there is no session or the session's login mode is Nothing.
        /// Otherwise it does nothing.
        /// </summary>
        private void EnsureSessionStarted()
        {
            if (consoleEngine.CurrentSession == null || consoleEngine.CurrentSession.LoginMode == UserManagement.DataContracts.OnlineStatus.Nothing)
                consoleEngine.TryStart();
        }

        private void MergeKeyChainItems(IEnumerable<MonitorKeyChainItem> localChainItems, IEnumerable<MonitorKeyChainItem> sharedChainItems, MonitorCachedSettings cachedSettings)
        {
            // Merges the two sources through the two-argument overload. The merged items are then
            // stored in the cached settings: a new collection when none exists, otherwise appended
            // to the existing one.
            var monitorKeys = MergeKeyChainItems(localChainItems, sharedChainItems);

            if (cachedSettings.MonitorKeyChainItems == null)
                cachedSettings.MonitorKeyChainItems = new Collection<MonitorKeyChainItem>(monitorKeys);
            else
                cachedSettings.MonitorKeyChainItems.AddMany(monitorKeys);

           // Reports every merged item as taken credentials for this site. Each entry maps the
           // KeyChainId to AzureSolutionId, converts the chain type and records the username, and
           // the origin is recorded as "AutoRemediate".
           credentialsReporter.ReportTakeCredentials(
                   new CredentialsSync.TakeCredentialsReporterData()
                   {
                       SiteId = siteId,
                       CredentialsList = monitorKeys.Select(credentials => new CredentialsSync.CredentialsReportData()
                       {
                           AzureSolutionId = credentials.KeyChainId,
                           CredentialsType = ConvertToCredentialsType(credentials.ChainType),
                           Username = credentials.UserName
                       }).ToList(),
                       Origin = nameof(AutoRemediate)
                   });
        }
        
        /// <summary>
        /// First selects the key chain items needed for the proxy settings, then passes them as a
        /// materialized list, with the post URL and cached settings, to ApplyProxySettings for this
        /// monitor.
        /// </summary>
        private void SyncMonitorCredentials(string monitorFriendlyName, 
            Dictionary<string, MonitorKeyChainItem> keyChainIdsToItems, IDictionary<string, ProxySettings> monitorFriendlyNameToProxySettings,
             Collection<MonitorKeyChainItem> cachedKeyChains, string settingsPostUrl, MonitorCachedSettings cachedSettings)
        {
            IEnumerable<MonitorKeyChainItem> credentialsToSend =
                GetKeyChainItemsForProxies(keyChainIdsToItems, monitorFriendlyNameToProxySettings, cachedKeyChains);
            ApplyProxySettings(monitorFriendlyName, monitorFriendlyNameToProxySettings, settingsPostUrl, credentialsToSend.ToList(), cachedSettings);
        }
        
        /// <summary>
        /// Looks up this monitor's proxy settings by friendly name and GUID and compares them with
        /// the global proxy settings. Returns true when they differ.
        /// </summary>
        private bool HasProxySettingsChanged(string monitorFriendlyName, IDictionary<string, ProxySettings> monitorFriendlyNameToProxySettings, Guid monitorGuid)
        {
            ProxySettings currentMonitorSettings = GetProxySettings(monitorFriendlyName, monitorGuid.ToString(), monitorFriendlyNameToProxySettings);
            return !ProxySettings.Equals(WebServicesController.Controller.ProxySettings, currentMonitorSettings);
        }
    }
}
