/*
 * Drives monitor setup on request from PowerShell: creating an organization from a source
 * organization's certificate, caching cloud-connection and proxy settings, removing the local
 * monitor, and writing audit entries. CreateNewOrganization and the public CompleteSetupAndLogin
 * each write install values to the registry and then share the private CompleteSetupAndLogin,
 * which starts a login on a background task and waits on an event. Audit requests that arrive
 * before the public configuration has loaded are queued in _auditingSpecs and replayed by the
 * load-finished handler that the constructor subscribes. Incoming passwords are base64 text of
 * machine-scope DPAPI data, unprotected by DecryptPassword. Several methods catch exceptions and
 * report them through InstallResult.Error.
 */
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Attributes;
using ZalriVio.PowerShell.Common.Interfaces;
using LibUserManagement.DataContracts;
using Microsoft.Win32;
using CalnoRix.Communication;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.AgentsManagement;
using CalnoRix.Core.CalnoRix.Security.Sessions;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.SessionProviders;
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Instructions.Interfaces;
using CalnoRix.ZalriVio.Security;
using CalnoRix.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Security;
using System.Security.Cryptography;
using DirectoryServices.DataContracts;
using System.DirectoryServices;
using System.Text;


namespace ZalriVio.PowerShell.Server
{
    /// <summary>
    /// Single instance means one object serves every call, so the _auditingSpecs queue is shared
    /// across all requests.
    /// </summary>
    [ServiceBehavior(
        InstanceContextMode = InstanceContextMode.Single
        )]
    public class MonitorSetupService : BasePowerShellService<IMonitorSetupService>
    {
        /// <summary>
        /// Holds audit specs received while the public configuration is not yet loaded;
        /// OnPublicConfigurationLoadedFinished drains and clears it.
        /// </summary>
        private readonly List<AuditDetailsSpecs> _auditingSpecs;
        private readonly Auditing.Interfaces.IActionAuditingManager _auditingManager;
        private readonly IPublicConfiguration _publicConfiguration;

        #region Public Methods

        public MonitorSetupService(ConsoleActionManager actionsManager,
            IPublicConfiguration publicConfiguration)
        {
            _auditingSpecs = new();
            // A null actions manager leaves the auditing manager null, and
            // AuditUserConfigurationActivity then reports Success false through its ?? false
            // fallback.
            _auditingManager = actionsManager?.AuditingManager;
            _publicConfiguration = publicConfiguration;
            // Subscribing here is what lets queued audits be flushed once loading ends; a null
            // publicConfiguration throws at this line.
            _publicConfiguration.PublicConfigurationLoadedFinished += OnPublicConfigurationLoadedFinished;
        }
        

        protected override bool UseServiceHealthChecker => false;
        protected override Uri ServiceHostAddress => new Uri(Consts.SETUP_SERVICE_URI);
        
        private string DecryptPassword(string encryptedPassword)
        {
            // Reverses ProtectedData.Protect with LocalMachine scope and no entropy: the text is
            // base64-decoded, unprotected, then read as UTF-16. Malformed base64 throws
            // FormatException, and data protected on another machine fails to unprotect.
            return Encoding.Unicode.GetString(System.Security.Cryptography.ProtectedData.Unprotect(Convert.FromBase64String(encryptedPassword), null, System.Security.Cryptography.DataProtectionScope.LocalMachine));
        }

        public InstallResult CreateNewOrganization(CreateNewOrganizationSpecs specs)
        {
            // Only a PublicCloudSessionProvider qualifies; any other provider type, or no provider
            // at all, yields an error result without throwing.
            var consoleManager = ServiceDirector.TryGetService<IZalriVioSessionProvider>() as PublicCloudSessionProvider;
            if (consoleManager == null)
            {
                return new InstallResult
                {
                    Error = $"Failed to find hybrid cloud connection object",
                };
            }
            
            // With no current operation context the callback is null and Trace does nothing.
            var callback = OperationContext.Current?.GetCallbackChannel<IMonitorSetupClient>();
            // Trace swallows every exception from the callback, so a disconnected client cannot
            // abort organization creation midway.
            void Trace(string message)
            {
                try
                {
                    callback?.Trace(message);
                }
                catch
                {
                }
            }

            Trace("Accessing customer certificate for authentication");
            // The certificate is imported into the machine key set, persisted and exportable,
            // using the password decrypted by DecryptPassword.
            var cert = new X509Certificate2();
            cert.Import(specs.SourceOrgCertificate.Path, DecryptPassword(specs.SourceOrgCertificate.Password),
                X509KeyStorageFlags.MachineKeySet |
                X509KeyStorageFlags.PersistKeySet |
                X509KeyStorageFlags.Exportable);
            // The claim generator supplies the challenge and hash algorithm, and the signature is
            // made with the certificate's private key; the cast requires that key to be an
            // RSACryptoServiceProvider.
            var claim = new ClaimBasedAuthorization().GenerateClaim(
                specs.SourceOrg, Guid.NewGuid().ToString(), (challenge, hashAlgorithm) =>
                    ((RSACryptoServiceProvider)cert.PrivateKey).SignHash(challenge, hashAlgorithm));

            // Bundles the source organization id, the new name, this machine's environment info,
            // the signed claim, the certificate thumbprint and the application version into one
            // request.
            var request = new CreateOrgFromRequest
            {
                SourceOrgId = specs.SourceOrg,
                NewOrgEnvironment = new UserManagement.DataContracts.EnvironmentHashInfo(UserManagement.DataContracts.EnvironmentInfo.GetEnvironmentInfo()),
                NewOrgName = specs.TargetOrgName,
                SourceOrgClaims = new()
                {
                    claim
                },
                SourceOrgCertificateThumbprint = cert.Thumbprint,
                AppVersion = Utils.Version.ToString()
            };

            Trace("Requesting to create organization");
            // This is a blocking call through the public-cloud login engine, tagged with the
            // CreateOrgFrom operation type.
            var response = consoleManager.LoginEngine.PerformOperationSync<CreateOrgFromResponse>(
                client => client.CreateOrgFrom(request), ZalriVio.WCFConnector.Engines.OperationType.CreateOrgFrom);
            if (response.Success)
            {
                Trace($"Organization {response.OrgId} created. Updating registry");
                // Under HKCU it stores an install mark of 0, the new organization id, and the
                // returned Mak. The Mak is protected with LocalMachine DPAPI and base64-encoded,
                // the same format DecryptPassword reads.
                using (var subKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\CalnoRix\\ZalriVio\\MonitorSvc"))
                {
                    subKey.SetValue("MonitorInstallMark", 0, RegistryValueKind.DWord);
                    subKey.SetValue("MonitorOrgId", (object) response.OrgId);

                    var encryptedMak = System.Security.Cryptography.ProtectedData.Protect(response.Mak, null,
                        System.Security.Cryptography.DataProtectionScope.LocalMachine);
                    subKey.SetValue("Mak", (object)Convert.ToBase64String(encryptedMak));
                }
                
                // Null spec values are written as empty strings, so every install value exists
                // after setup.
                Utils.WriteRegistry(Utils.CONST_MonitorSvcInfo + "\\Install",
                    ("Enabled", 1, RegistryValueKind.DWord),
                    (Utils.CONST_Template, specs.Template ?? string.Empty, RegistryValueKind.String),
                    (Utils.CONST_SiteName, specs.SiteName ?? string.Empty, RegistryValueKind.String),
                    (Utils.CONST_OrgAdmin, specs.AdminUserOrGroup ?? string.Empty, RegistryValueKind.String),
                    (Utils.CONST_PublicDNSName, specs.PublicDNSName ?? string.Empty, RegistryValueKind.String),
                    (Utils.CONST_InternalDNSName, specs.InternalDNSName ?? string.Empty, RegistryValueKind.String)
                );
                
                // Registry updates are complete at this point, so setup continues into the shared
                // login wait, forwarding Trace.
                return CompleteSetupAndLogin(Trace);
            }

            // On failure the server's error is returned and nothing is written to the registry.
            return new InstallResult { Error = response.Error };
        }
        
        public InstallResult RemoveMonitor()
        {
            try
            {
                var engine = ServiceDirector.TryGetService<ISystem>() as paConsoleEngine;
                // A missing engine, or an engine without local node configuration, both produce
                // the not-found result.
                if (engine?.ConfigurationManager.LocalNodeConfig == null)
                {
                    return new InstallResult
                    {
                        Success = false,
                        Error = "Monitor not found in configuration."
                    };
                }
                var monitorClientId = engine.ConfigurationManager.LocalNodeConfig.ClientId;
                // Wait blocks until deletion finishes; a faulted task surfaces as an exception
                // caught below, and its message is appended directly after the period.
                engine.MonitorClientsComponent.DeleteMonitorClient(monitorClientId, false).Wait();
                
                return new InstallResult
                {
                    Success = true
                };
            }
            catch (Exception exception)
            {
                return new InstallResult
                {
                    Error = $"Failed to remove monitor from configuration.{exception.Message}"
                };
            }
        }


        /// <summary>
        /// Returns false and leaves the settings untouched when proxySpecs is null, otherwise fills
        /// ProxySettings and returns true.
        /// </summary>
        private bool SetupProxySettings(ProxySpecs proxySpecs, MonitorCachedSettings monitorSettings)
        {
            if (proxySpecs != null)
            {
                // Matches Auth against the enum member names case-insensitively; a null Auth or no
                // match gives the enum's default value through FirstOrDefault.
                var authScheme = Enum.GetValues(typeof(AuthenticationScheme))
                    .Cast<AuthenticationScheme>()
                    .Where(it => string.Compare(it.ToString(), proxySpecs.Auth ?? string.Empty, true) == 0)
                    .FirstOrDefault();
                
                monitorSettings.ProxySettings = new ProxySettings
                {
                    eAuthenticationScheme = authScheme,
                    bRequiresAuthentication = !string.IsNullOrEmpty(proxySpecs.Auth),
                    sProxyAddress = proxySpecs.Address,
                    iProxyPort = proxySpecs.Port,
                    eProxyType = proxySpecs.IsSystem ? ProxyType.SystemSettings : ProxyType.UserDefinedSettings,
                    sDomain = proxySpecs.Domain ?? "",
                    sUserName = proxySpecs.User
                };

                // Credentials are stored only when a user name is given, and the password must
                // then be DPAPI base64. The domain defaults to "." here but to "" in sDomain
                // above.
                if (!string.IsNullOrEmpty(proxySpecs.User))
                {
                    var proxyCredentials = new MonitorKeyChainItem
                    {
                        UserDomain = proxySpecs.Domain ?? ".",
                        UserName = proxySpecs.User,
                        Password = PasswordString.Create(DecryptPassword(proxySpecs.Password)),
                        KeyChainId = Guid.NewGuid().ToString(),
                        FriendlyName = $@"{proxySpecs.Domain ?? "."}\{proxySpecs.User}"
                    };
                    monitorSettings.MonitorKeyChainItems.Add(proxyCredentials);
                    // The fresh KeyChainId links the proxy settings to the keychain item just
                    // added.
                    monitorSettings.ProxySettings.CredentialsKey = proxyCredentials.KeyChainId;
                }

                return true;
            }

            return false;
        }

        private MonitorCachedSettings CreateMonitorCachedSettings()
        {
            // Starts from default agent options and an empty keychain list so callers can Add
            // items directly.
            return new MonitorCachedSettings
            {
                AgentAdvancedSettings = AgentConnectionOptions.Default,
                Mak = null,
                SiteId = string.Empty,
                InstallingUser = string.Empty,
                MonitorKeyChainItems = []
            };
        }

        public InstallResult AuditDetails(AuditDetailsSpecs specs)
        {
            // May return success before anything is inserted, because the audit can be deferred
            // until configuration loads.
            return AuditUserConfigurationActivity(specs);
        }

        private void OnPublicConfigurationLoadedFinished(object sender, EventArgs e)
        {
            // we store the specs in a list and when the event is fired remove it after we report it.
            foreach (var specs in _auditingSpecs)
            {
                // Configuration is loaded by now, so each spec is inserted rather than re-queued;
                // the individual results are discarded.
                AuditUserConfigurationActivity(specs);
            }

            _auditingSpecs.Clear();
        }

        private InstallResult AuditUserConfigurationActivity(AuditDetailsSpecs specs)
        {
            // Deferred specs are reported as Success true immediately, even though no entry has
            // been inserted yet.
            if (_publicConfiguration.IsPublicConfigurationLoaded == false)
            {
                _auditingSpecs.Add(specs);
                return new InstallResult { Success = true };
            }

            try
            {
                var activityTypeID = GetAuditingActivityType(specs);
                var activityTypeName = specs.Activity.Description();
                var entry = CreateAuditLogEntry(specs, activityTypeID, activityTypeName);
                if (entry == null)
                {
                    return new InstallResult()
                    {
                        Success = false,
                        Error = $"Failed to create installer audit entry",
                    };
                }
                
                // Blocks on the asynchronous insert; a null auditing manager yields false.
                var res = _auditingManager?.InsertLogEntry(entry).GetAwaiter().GetResult() ?? false;
                
                return new InstallResult() { Success = res };
            }
            catch (Exception exception)
            {
                return new InstallResult()
                {
                    Success = false,
                    Error = exception.Message ?? "",
                };
            }
        }

        /// <summary>
        /// Two activity types map to fixed IDs. Every other type gets a fresh random GUID on each
        /// call, so those entries share no common activity ID.
        /// </summary>
        private string GetAuditingActivityType(AuditDetailsSpecs specs)
        {
            var activityTypeID = Guid.NewGuid().ToString();
            switch (specs.Activity)
            {
                case AuditDetailsSpecs.ActivityType.RestoreConfiguration:
                    activityTypeID = "F75DC15C-D285-4F61-9953-A6117880C673";
                    break;
                case AuditDetailsSpecs.ActivityType.SetAppLoadThresholds:
                    activityTypeID = "89db61ca-b533-4ffe-af41-42f79dd452fe";
                    break;
                default:
                    break;
            }

            return activityTypeID;
        }
        
        private Auditing.ActionAuditLogEntry CreateAuditLogEntry(AuditDetailsSpecs specs, string activityTypeID, string description)
        {
            // Created with no target machine or monitor name; each entry gets its own new GroupId
            // and ObjectGuid, so entries are not linked to one another.
            var entry = Auditing.AuditEntryCreator.CreateAuditEntryWithFallback(activityTypeID, description, targetMachine: null, monitorName: null);
            entry.Origin = CalnoRix.ZalriVio.paContext.External.Description();
            entry.GroupId = Guid.NewGuid().ToString();
            entry.ObjectType = "Settings";
            entry.ObjectGuid = Guid.NewGuid().ToString();
            entry.Status = Auditing.ActionStatus.Completed;
            // "Old Version" is always recorded, and a non-blank error message also switches the
            // status to Error.
            entry.Details.Add("Old Version", specs.OldVersion);
            if (string.IsNullOrWhiteSpace(specs.ErrorMessage) == false)
            {
                entry.Details.Add("Error Message", specs.ErrorMessage);
                entry.Status = Auditing.ActionStatus.Error;
            }

            return entry;
        }

        public InstallResult PushMandatoryCloudSpecs(CloudConnectionSpecs specs)
        {
            try
            {
                // TryGetService may return null, and the cast yields null for any ISystem that is
                // not a paConsoleEngine; the listener receives whatever was found.
                var system = ServiceDirector.TryGetService<ISystem>();
                var monitorLogonController = ServiceDirector.TryGetService<IMonitorLogonController>();
                var serviceMonitorListener = new ServiceMonitorListener(system as paConsoleEngine, monitorLogonController);

                var monitorSettings = CreateMonitorCachedSettings();
                // Domain credentials are added only when both user and password are non-empty. In
                // that case AllIdentities becomes a single primary identity linked by KeyChainId.
                if (!specs.PrimaryDomainPassword.IsNullOrEmpty() && !specs.PrimaryDomainUser.IsNullOrEmpty())
                {
                    var primaryDomainCreds = new MonitorKeyChainItem
                    {
                        UserDomain = specs.PrimaryDomainDNS,
                        UserName = specs.PrimaryDomainUser,
                        Password = PasswordString.Create(DecryptPassword(specs.PrimaryDomainPassword)),
                        KeyChainId = Guid.NewGuid().ToString(),
                        FriendlyName = $@"{specs.PrimaryDomainDNS}\{specs.PrimaryDomainUser}",
                        IsShared = specs.ShareADCredsWithUser
                    };
                    monitorSettings.MonitorKeyChainItems.Add(primaryDomainCreds);
                    monitorSettings.AllIdentities = [new MonitorDomainIdentity
                    {
                        ComputerDomainFQDN = specs.PrimaryDomainDNS,
                        IsPrimary = true,
                        KeyChainId = primaryDomainCreds.KeyChainId,
                        ConfigKey = Guid.NewGuid().ToString()
                    }];
                }
                
                // The return value is ignored; a null proxy simply leaves ProxySettings unset.
                SetupProxySettings(specs.Proxy, monitorSettings);
                // Wait blocks until the settings are cached; failures are reported as Success
                // false with the exception message.
                serviceMonitorListener.CacheMonitorSettings(monitorSettings, true).Wait();
                return new InstallResult
                {
                    Success = true
                };
            }
            catch (Exception exception)
            {
                return new InstallResult
                {
                    Success = false,
                    Error = $"{exception.Message}"
                };
            }
        }
        
        public InstallResult CompleteSetupAndLogin(AddMonitorSpecs specs)
        {
            var callback = OperationContext.Current?.GetCallbackChannel<IMonitorSetupClient>();
            // Writes the same install key as CreateNewOrganization, plus the user names, provider
            // and user infrastructure GUID.
            Utils.WriteRegistry(Utils.CONST_MonitorSvcInfo + "\\Install",
                ("Enabled", 1, RegistryValueKind.DWord),
                (Utils.CONST_Template, specs.Template ?? string.Empty, RegistryValueKind.String),
                (Utils.CONST_SiteName, specs.SiteName ?? string.Empty, RegistryValueKind.String),
                (Utils.CONST_OrgAdmin, specs.AdminUserOrGroup ?? string.Empty, RegistryValueKind.String),
                (Utils.CONST_UserName, specs.UserNames ?? string.Empty, RegistryValueKind.String),
                (Utils.CONST_PublicDNSName, specs.PublicDNSName ?? string.Empty, RegistryValueKind.String),
                (Utils.CONST_InternalDNSName, specs.InternalDNSName ?? string.Empty, RegistryValueKind.String),
                (Utils.CONST_ProviderName, specs.Provider ?? string.Empty, RegistryValueKind.String),
                (Utils.CONST_UserInfraGuid, specs.UserInfraGuid ?? string.Empty, RegistryValueKind.String)
            );
            Utils.SetRegistryFlag(Utils.CONST_InstallMark, false);
            // This lambda swallows callback errors in the same way as Trace in
            // CreateNewOrganization.
            return CompleteSetupAndLogin(traceFn: it => { try { callback?.Trace(it); } catch { } });
        }

        private InstallResult CompleteSetupAndLogin(Action<string> traceFn)
        {
            #region Start the service
            // Unlike TryGetService elsewhere, the result here is dereferenced directly below when
            // subscribing to TraceLogin.
            var monitorLogonController = CalnoRix.Services.ServiceDirector.GetService<IMonitorLogonController>();
            
            traceFn("Loading system");

            void tryLogin()
            {
                monitorLogonController?.RetryLogin();
            }

            // The calling thread waits on this event with no timeout while the login runs on a
            // thread-pool task.
            ManualResetEvent loadingFinishEvent = new ManualResetEvent(false);
            // Login progress is forwarded to traceFn, and retry is allowed with a Disconnected
            // status before the retry starts.
            monitorLogonController.TraceLogin += traceFn;
            monitorLogonController.AllowRetryLogin = true;
            monitorLogonController.MonitorStatus = eMonitorStatus.Disconnected;
            
            // Running the login on the thread pool lets this method block on the event instead.
            Task.Run(tryLogin);

            if (loadingFinishEvent.WaitOne())
            {
                traceFn("Monitor up and running");
            }
            else
            { 
                return new InstallResult()
                {
                    Error = "Monitor did not complete service login."
                };
            }
            #endregion
            return new InstallResult
            {
                Success = true
            };
        }
        #endregion

        /// <summary>
        /// Health check that always returns true whenever the service can answer.
        /// </summary>
        public bool IsAlive()
        {
            return true;
        }
    }
}
