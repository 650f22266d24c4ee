/*
 * A single WCF service instance handles concurrent setup calls from a PowerShell client. It
 * creates a cloud organization from a source organization's certificate-signed claim, caches
 * domain and proxy credentials, records installer audit entries, and removes the local monitor.
 * CreateNewOrganization and CompleteSetupAndLogin both write install values to the registry and
 * then call ActiveLogon, which starts a login retry, waits for a cloud session and sends progress
 * text through the caller's callback channel. Audit requests that arrive before public
 * configuration has loaded are queued and replayed by the configuration-loaded event handler.
 * Secrets arrive as base64 DPAPI machine-scope blobs and are unwrapped by UnsecureString before
 * use.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;
using Auditing;
using Auditing.Interfaces;
using ZalriVio.Common.Enums;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.WCFConnector.Engines;
using FolderTreeSync;
using LibUserManagement.DataContracts;
using Microsoft.Win32;
using CalnoRix.Communication;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.AgentsManagement;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.SessionProviders;
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.MasterService;
using CalnoRix.ZalriVio.Security;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.Core.CalnoRix.Security.Sessions;
using CalnoRix.Services;
using CalnoRix.UMPrivateCloud.Lib.SessionProviders;
using IUniversalSettings = CalnoRix.ZalriVio.Client.Interfaces.IUniversalSettings;
#endregion

namespace ZalriVio.PowerShell.Server
{
	/// <summary>
	/// Implements the <see cref="IMonitorSetupService"/> interface.
	/// </summary>
    [ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
	public class MonitorSetupService : BasePowerShellService<IMonitorSetupService>, IMonitorSetupService
	{
        #region ~Fields
        /// <summary>
        /// Comes from the action manager and is null when that manager is null, in which case
        /// AuditDetailsImpl returns Success false instead of inserting.
        /// </summary>
        private readonly IActionAuditingManager    mAuditingManager = null;
        /// <summary>
        /// Must be non-null: the constructor subscribes to its load event without a check, and
        /// AuditDetailsImpl reads IsPublicConfigurationLoaded on every call.
        /// </summary>
        private readonly IPublicConfiguration mPublicConfiguration = null;
        /// <summary>
        /// Holds audit specs received before public configuration finished loading;
        /// AuditDetailsImpl appends to it, and the load handler replays the entries and then
        /// empties it.
        /// </summary>
        private readonly List<AuditDetailsSpecs> mZombieAuditWaitingForPublicConfigLoaded = new List<AuditDetailsSpecs>();
		#endregion

		#region C`Tor

		/// <summary>
		/// Constructor
		/// </summary>
		public MonitorSetupService(ConsoleActionManager actionsManager,IPublicConfiguration publicConfiguration)
		{
            mAuditingManager = actionsManager?.AuditingManager;
		    mPublicConfiguration = publicConfiguration;
		    // This subscription is what flushes the queued audit requests once configuration
		    // loading completes.
		    mPublicConfiguration.PublicConfigurationLoadedFinished += MPublicConfiguration_PublicConfigurationLoadedFinished;
		}


		#endregion


		#region  Overriden  methods

		protected override bool UseServiceHealthChecker
		{
			get
			{
				// We need to operate this service when node is logged off. 
				return false;
			}
		}

		/// <summary>
		/// Gets the URL for the service's host address.
		/// </summary>
		protected override Uri ServiceHostAddress => new Uri(Consts.SETUP_SERVICE_URI);


		/// <summary>
		/// Reverses the client's wrapping: it base64-decodes the input, removes LocalMachine-scope
		/// DPAPI protection with no extra entropy, and reads the bytes as UTF-16. Text that is not
		/// valid base64 throws FormatException, a null input throws ArgumentNullException, and a
		/// blob that cannot be unprotected throws CryptographicException.
		/// </summary>
		private string UnsecureString(string input)
		{
			var myString = Convert.FromBase64String(input);
			var cleartext = System.Security.Cryptography.ProtectedData.Unprotect(myString, null, System.Security.Cryptography.DataProtectionScope.LocalMachine);
			
			return Encoding.Unicode.GetString(cleartext);
		}


		#endregion

		#region IMonitorSetupService implementation
		/// <summary>
		/// Creates a new organization.
		/// </summary>
		/// <param name="specs">The specification for creating a new organization.</param>
		/// <returns>The result of the setup.</returns>
		public InstallResult CreateNewOrganization(CreateNewOrganizationSpecs specs)
		{
		    // The as-cast yields null both when no provider is registered and when the registered
		    // provider is another type, and both cases return the error result.
		    var sessionProvider = ServiceDirector.TryGetService<IZalriVioSessionProvider>() as PublicCloudSessionProvider;
            
			if(null == sessionProvider)
				return new InstallResult(){Error = "Failed to find hybrid cloud connection object"};

			// OperationContext.Current is null outside a WCF call, so cb may be null; the trace
			// lambda also swallows callback exceptions, so a disconnected client does not abort
			// setup.
			var cb = OperationContext.Current?.GetCallbackChannel<IMonitorSetupClient>();
			Action<string> localTrace = (text) => { try { cb?.Trace(text);                    } catch { } };

			localTrace("Accessing customer certificate for authentication");
            var cert = new System.Security.Cryptography.X509Certificates.X509Certificate2();
			// The PFX password is unwrapped first; the flags import the private key into the
			// machine key store as persisted and exportable.
			cert.Import(specs.SourceOrgCertificate.Path, UnsecureString(specs.SourceOrgCertificate.Password), System.Security.Cryptography.X509Certificates.X509KeyStorageFlags.PersistKeySet | System.Security.Cryptography.X509Certificates.X509KeyStorageFlags.Exportable | System.Security.Cryptography.X509Certificates.X509KeyStorageFlags.MachineKeySet);
			// The claim for the source organization carries a fresh GUID and is signed with the
			// certificate's private key. The cast expects an RSACryptoServiceProvider key, so a
			// certificate without a private key or with another key type makes the signing lambda
			// throw when it is called.
			var sourceOrgClaim = new ClaimBasedAuthorization().GenerateClaim(specs.SourceOrg, Guid.NewGuid().ToString(), (b, h) => ((System.Security.Cryptography.RSACryptoServiceProvider)cert.PrivateKey).SignHash(b, h));

			// The request pairs the signed claim with the certificate thumbprint, a hash of the
			// local environment info, the requested name and the application version.
			CreateOrgFromRequest request = new CreateOrgFromRequest()
			{
				SourceOrgId = specs.SourceOrg,
				NewOrgEnvironment = new global::UserManagement.DataContracts.EnvironmentHashInfo(global::UserManagement.DataContracts.EnvironmentInfo.GetEnvironmentInfo()),
				NewOrgName = specs.TargetOrgName,
					SourceOrgClaims = new List<CalnoRix.Core.CalnoRix.Security.Sessions.Data.AuthenticationClaim>()
				{
					sourceOrgClaim
				},
				SourceOrgCertificateThumbprint = cert.Thumbprint,
				AppVersion = Utils.Version.ToString()
			};

			localTrace("Requesting to create organization");
			// Blocks until the login engine finishes the cloud call; this method has no try/catch,
			// so exceptions reach the WCF caller.
			CreateOrgFromResponse response = sessionProvider.LoginEngine.PerformOperationSync<CreateOrgFromResponse>((PS) => PS.CreateOrgFrom(request), OperationType.CreateOrgFrom);
			if (response.Success)
			{
				localTrace($"Organization {response.OrgId} created. Updating registry");

				// CreateSubKey opens the key if it already exists, so a repeated run overwrites
				// these current-user values.
				using (var regKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\CalnoRix\\ZalriVio\\MonitorSvc"))
				{
					regKey.SetValue("MonitorInstallMark", 0, RegistryValueKind.DWord);
					regKey.SetValue("MonitorOrgId", response.OrgId);
					//We protect with DPAPI prior to storing on the registry
					var mak = System.Security.Cryptography.ProtectedData.Protect(response.Mak, null, System.Security.Cryptography.DataProtectionScope.LocalMachine);
					// The MAK is stored as the base64 text of a LocalMachine DPAPI blob, the same
					// form that UnsecureString reverses.
					regKey.SetValue("Mak", Convert.ToBase64String(mak));
                }
                
                // Null spec fields are written as empty strings so every value exists;
                // CompleteSetupAndLogin writes the same key with more fields.
                Utils.WriteRegistry(Utils.CONST_MonitorSvcInfo + "\\Install", 
                    ("Enabled", 1, RegistryValueKind.DWord),
                    (Utils.CONST_Template, specs.Template ?? string.Empty, RegistryValueKind.String), 
                    (Utils.CONST_SiteName, specs.SiteName ?? string.Empty, RegistryValueKind.String),
                    (Utils.CONST_OrgAdmin, specs.AdminUserOrGroup ?? string.Empty, RegistryValueKind.String),
                    (Utils.CONST_PublicDNSName, specs.PublicDNSName ?? string.Empty, RegistryValueKind.String),
                    (Utils.CONST_InternalDNSName, specs.InternalDNSName ?? string.Empty, RegistryValueKind.String));

                // After a successful creation the result depends on whether ActiveLogon sees a
                // cloud session come up.
                return ActiveLogon(localTrace);
			}
			
			// The server's error text is passed through, and Success keeps its default of false.
			return new InstallResult(){Error = response.Error};
		}

		/// <summary>
		/// Removes the local node's monitor client from configuration; any exception, including the
		/// AggregateException thrown by Wait on a faulted task, is turned into an error result that
		/// carries its message.
		/// </summary>
		public InstallResult RemoveMonitor()
		{
		    try
		    {
		        // Both a missing ISystem service and an engine of another type lead to the "not
		        // found" result.
		        var consoleEngine = ServiceDirector.TryGetService<ISystem>() as paConsoleEngine;

                var configurationClient = consoleEngine?.ConfigurationManager.LocalNodeConfig;
		        if (configurationClient == null)
		        {
		            return new InstallResult() { Success = false, Error = "Monitor not found in configuration." };
                }

                var id = consoleEngine.ConfigurationManager.LocalNodeConfig.ClientId;

                // Wait blocks the service thread until deletion finishes, so success is reported
                // only after the task completes.
                consoleEngine.MonitorClientsComponent.DeleteMonitorClient(id, false).Wait();

                return new InstallResult() { Success = true };
		    }
		    catch (Exception error)
		    {
                return new InstallResult() { Error = "Failed to remove monitor from configuration." + error.Message };
            }
        }

		/// <summary>
		/// Copies optional ProxySpecs into the cached settings and returns whether a proxy was
		/// given; PushMandatoryCloudSpecs ignores this return value.
		/// </summary>
		private bool CacheProxyAsPerRequest(ProxySpecs proxy,MonitorCachedSettings configuration)
		{
		    if (null != proxy)
		    {
		        // Matches the Auth text against the enum member names, ignoring case, so "BASIC"
		        // and "basic" both select a member named Basic; a null Auth or one with no match
		        // gives the enum's default value.
		        var proxyAuthType = Enum.GetValues(typeof(AuthenticationScheme)).Cast<AuthenticationScheme>().Where(scheme => string.Compare(scheme.ToString(), proxy.Auth ?? "", true) == 0).FirstOrDefault();
                // Authentication is marked as required whenever Auth is non-empty, even when the
                // text matched no scheme.
                configuration.ProxySettings = new ProxySettings()
		        {
		            eAuthenticationScheme = proxyAuthType,
		            bRequiresAuthentication = !string.IsNullOrEmpty(proxy.Auth),
		            sProxyAddress = proxy.Address,
		            iProxyPort = proxy.Port,
		            eProxyType = proxy.IsSystem ? ProxyType.SystemProxySettings : ProxyType.Manual,
		            sDomain = proxy.Domain ?? "",
                    sUserName = proxy.User
		        };

                // A key chain entry is created only when a user name is given. Its password goes
                // through UnsecureString, so a null proxy password throws at that point.
                if (!string.IsNullOrEmpty(proxy.User))
		        {
		            var keyChain = new MonitorKeyChainItem()
		            {
		                UserDomain   = proxy.Domain ?? ".",
		                UserName     = proxy.User
		            };
		            keyChain.Password = PasswordString.Create(UnsecureString(proxy.Password));
		            keyChain.KeyChainId = Guid.NewGuid().ToString();
		            // With Domain null and User "svc", both UserDomain and FriendlyName fall back
		            // to ".", giving ".\svc".
		            keyChain.FriendlyName = (proxy.Domain ?? ".") + "\\" + proxy.User;
                    configuration.MonitorKeyChainItems.Add(keyChain);
                    // The proxy settings refer to the credential only through this new GUID.
                    configuration.ProxySettings.CredentialsKey = keyChain.KeyChainId;
                }
                return true;
		    }

		    return false;
		}

		/// <summary>
		/// Takes no input and returns defaults: default agent options, no MAK, an empty site and
		/// installing user, and an empty key chain collection for callers to fill.
		/// </summary>
		private MonitorCachedSettings GenerateMonitorConfigurationFromRequest()
		{
			MonitorCachedSettings configuration = new MonitorCachedSettings();
			configuration.AgentAdvancedSettings = AgentConnectionOptions.Default;
		    configuration.Mak = null;
            configuration.SiteId = string.Empty;                
			configuration.InstallingUser = string.Empty;
			configuration.MonitorKeyChainItems = new Collection<MonitorKeyChainItem>();
            return configuration;
		}

	    public InstallResult AuditDetails(AuditDetailsSpecs specs)
	    {
	        return AuditDetailsImpl(specs);
	    }

	    private void MPublicConfiguration_PublicConfigurationLoadedFinished(object sender, EventArgs e)
	    {
	        foreach (var details in mZombieAuditWaitingForPublicConfigLoaded)
	        {
	            var res = AuditDetailsImpl(details);
            }
	       mZombieAuditWaitingForPublicConfigLoaded.Clear();
	    }

        private InstallResult AuditDetailsImpl(AuditDetailsSpecs specs)
        {
            // Before configuration loads, the request is queued and success is returned at once,
            // so the caller's result says nothing about the later insert.
            if(!mPublicConfiguration.IsPublicConfigurationLoaded)
            {
                mZombieAuditWaitingForPublicConfigLoaded.Add(specs);
                return new InstallResult() { Success = true };

            }
            try
            {
                var groupId = GetGroupIdByActivityType(specs);
                var activity = specs.Activity.Description();

                var entry = CreateInstallerAuditEntry(specs, groupId, activity);
                if (entry == null)
                {
                    return new InstallResult() { Success = false, Error = "Failed to create installer audit entry" };
                }

                // Blocks on the async insert; a null auditing manager gives Success false with no
                // error text.
                bool auditResult = mAuditingManager?.InsertLogEntry(entry).GetAwaiter().GetResult() ?? false;
                return new InstallResult() { Success = auditResult };
            }
            catch (Exception error)
            {
                return new InstallResult() { Success = false, Error =  error.Message ?? "" };
            }
        }

        /// <summary>
        /// Upgrading and RollingBack get fixed group ids, so entries of either kind share a group
        /// across runs; every other activity gets a new GUID for each call.
        /// </summary>
        private string GetGroupIdByActivityType(AuditDetailsSpecs specs)
        {
            var groupId = Guid.NewGuid().ToString();
            switch (specs.Activity)
            {
            case AuditDetailsSpecs.ActivityType.Upgrading:
                groupId = "F75DC15C-D285-4F61-9953-A6117880C673";
                break;
            case AuditDetailsSpecs.ActivityType.RollingBack:
                groupId = "89db61ca-b533-4ffe-af41-42f79dd452fe";
                break;
            default:
                break;
            }

            return groupId;
        }

        /// <summary>
        /// Entries come from the fallback creator, are marked as installer-origin "Settings"
        /// objects and always get an "Old Version" detail. The status starts as Completed and
        /// becomes Error only when ErrorMessage is not blank, in which case that message is added
        /// as a detail.
        /// </summary>
        private ActionAuditLogEntry CreateInstallerAuditEntry(AuditDetailsSpecs specs, string groupId, string activity)
        {
            ActionAuditLogEntry entry = AuditEntryCreator.CreateAuditEntryWithFallback(groupId, activity, null, null);

            entry.Origin = paContext.Installer.Description();

            entry.GroupId = Guid.NewGuid().ToString();
            entry.ObjectType = "Settings";
            entry.ObjectGuid = Guid.NewGuid().ToString();

            entry.Status = ActionStatus.Completed;
            entry.Details.Add("Old Version", specs.OldVersion);

            if (!string.IsNullOrWhiteSpace(specs.ErrorMessage))
            {
                entry.Details.Add("Error Message", specs.ErrorMessage);
                entry.Status = ActionStatus.Error;
            }

            return entry;
        }

        /// <summary>
        /// Builds a fresh settings object, adds the domain credential and proxy when they are
        /// given, and replaces any cached monitor settings. Every exception, including failures to
        /// unwrap a password, comes back as an error result.
        /// </summary>
        public InstallResult PushMandatoryCloudSpecs(CloudConnectionSpecs specs)
		{
			try
			{
				var engine = ServiceDirector.TryGetService<CalnoRix.ZalriVio.Client.ISystem>();
				var loginController = ServiceDirector.TryGetService<IMonitorLogonController>();
				ServiceMonitorListener unit = new ServiceMonitorListener(engine as paConsoleEngine, loginController);
				var configuration = GenerateMonitorConfigurationFromRequest();
				// The domain credential is added only when both the user and the password are
				// non-empty; PrimaryDomainDNS is used both as the credential's domain and as the
				// identity's FQDN.
				if(!specs.PrimaryDomainPassword.IsNullOrEmpty() && !specs.PrimaryDomainUser.IsNullOrEmpty())
				{
					// Add the domain identity
					var keyChain = new MonitorKeyChainItem()
					{
						UserDomain = specs.PrimaryDomainDNS,
						UserName = specs.PrimaryDomainUser,
						Password = PasswordString.Create(UnsecureString(specs.PrimaryDomainPassword)),
						KeyChainId = Guid.NewGuid().ToString(),
						FriendlyName = specs.PrimaryDomainDNS + "\\" + specs.PrimaryDomainUser,
						IsShared = specs.ShareADCredsWithUser
					};

					configuration.MonitorKeyChainItems.Add(keyChain);

					// AllIdentities is assigned only in this branch, so without domain credentials
					// this method leaves it unset.
					configuration.AllIdentities = new Collection<MonitorDomainIdentity>();
					configuration.AllIdentities.Add(
						new MonitorDomainIdentity
						{
							ComputerDomainFQDN = specs.PrimaryDomainDNS,
							IsPrimary = true,
							KeyChainId = keyChain.KeyChainId,
							ConfigKey = Guid.NewGuid().ToString()
						});
				}

                CacheProxyAsPerRequest(specs.Proxy, configuration);
                // clearExisting: true discards previously cached settings rather than merging with
                // them, and Wait blocks until caching finishes.
                unit.CacheMonitorSettings(configuration, clearExisting: true).Wait();
				return new InstallResult() { Success = true };

			}
			catch (Exception e)
			{
				return new InstallResult() { Success = false, Error = e.Message };
            }
        }

		/// <summary>
		/// Writes a fuller set of install values than CreateNewOrganization (user names, provider
		/// and user infra GUID as well), clears the install-mark flag, then waits for logon.
		/// Registry errors are not caught and reach the caller.
		/// </summary>
		public InstallResult CompleteSetupAndLogin(AddMonitorSpecs specs)
		{
			var cb = OperationContext.Current?.GetCallbackChannel<IMonitorSetupClient>();
            Action<string> localTrace = (text) => { try { cb?.Trace(text); } catch { } };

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

            return ActiveLogon(localTrace);
		}

		/// <summary>
		/// Sets the controller to allow retries with a Disconnected status, then starts RetryLogin
		/// on the thread pool without awaiting it. The outcome depends only on whether
		/// CloudSessionWaiter.WaitForSession returns true, and login trace messages are forwarded
		/// to the same callback.
		/// </summary>
		private InstallResult ActiveLogon(Action<string> localTrace)
		{
			var loginController = ServiceDirector.GetService<IMonitorLogonController>();
			localTrace("Loading system");
			var sessionWaiter = new CloudSessionWaiter();

			loginController.TraceLogin += localTrace;
			loginController.AllowRetryLogin = true;
			loginController.MonitorStatus = eMonitorStatus.Disconnected;
			var retryTask = Task.Run(() => loginController?.RetryLogin());

			var error = "Monitor did not complete service login.";
			if (sessionWaiter.WaitForSession())
			{
				localTrace("Monitor up and running");
			}
			else
			{
				return new InstallResult() { Error = error };
			}
			


			return new InstallResult() { Success = true };

		}

	    /// <summary>
	    /// Liveness probe: it returns true whenever the call reaches the service.
	    /// </summary>
	    public bool IsAlive()
	    {
	        return true;
	    }
        #endregion
    }
}
