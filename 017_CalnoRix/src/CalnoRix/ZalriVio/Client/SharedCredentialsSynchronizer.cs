/*
 * Keeps the local shared key chains in step with the shared credentials listed in the public
 * configuration. Once a session is created, a background job runs SyncLoop again and again. Each
 * run compares every listed credential with its local key chain item and fetches the password
 * through the shared credentials store when the local item is missing, has no password, or is
 * older. It also removes local items that are no longer listed, then saves the private
 * configuration if anything changed. Event handlers from the credentials component, the security
 * policy and the shared key chain update or remove local items between runs, and they share
 * isDirty and the per-key failure counts with the loop.
 */
using ZalriVio.ConfigurationModels.Models.SharedCredentials;
using log4net;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.ZalriVio.Client.PasswordAndCreds;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.Config.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Legacy;
using CalnoRix.ZalriVio.CoreAdapter;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Services;
using CalnoRix.Threading;
using CalnoRix.Threading.Jobs;
using CalnoRix.Threading.Runspaces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client
{
	/// <summary>
	/// Implements both the synchronizer contract and the session consumer callbacks; the session
	/// callbacks are what start and abort the sync loop.
	/// </summary>
	public class SharedCredentialsSynchronizer : ISharedCredentialsSynchronizer, ICloudServicesConsumer
	{
		protected static readonly ILog log = LogManager.GetLogger("MonitorSharedConfigLogger");
		protected static readonly ILog mspLog = LogManager.GetLogger("mspLogger");
		/// <summary>
		/// Static maps from credential key to the last timestamp reported to stats, shared by all
		/// instances: userCredsTimestamp serves the "SharedCredentialOutOfSync" event and
		/// systemCredsTimestamp serves the "SharedCredentialSynced" event.
		/// </summary>
		private static readonly ConcurrentDictionary<string, long> userCredsTimestamp = new ConcurrentDictionary<string, long>();
		private static readonly ConcurrentDictionary<string, long> systemCredsTimestamp = new ConcurrentDictionary<string, long>();

		protected IPublicConfiguration publicConfiguration;
		protected ISharedCredentialsStore sharedCredentialsStore;
		protected IPrivateConfiguration privateConfiguration;
		/// <summary>
		/// Per-key count of failed password fetches. HandleFailedToSync raises it, a successful
		/// fetch or a credential that needs no sync clears it, and ReportErrors shows an error only
		/// once a count exceeds 1.
		/// </summary>
		protected Dictionary<string, int> sharedCredsSyncFailed = new Dictionary<string, int>();
		protected Dictionary<string, int> sharedCredsRemoved = new Dictionary<string, int>();
		protected ITreeItemUpdateDispatcher TreeItemUpdateDispatcher ;


		private readonly IMonitorClientsComponent monitorClientsComponent;
		protected CalnoRix.ZalriVio.Client.Records.IRepositoryTree tree;
		protected IErrorProvider errorProvider;
		protected BackgroundWorkerRunspace runspace;
		protected ActionJob syncLoopJob;
		/// <summary>
		/// Set by any step that changes a key chain and cleared at the start of each SyncLoop run;
		/// when set, the run saves the private configuration.
		/// </summary>
		protected bool isDirty;
		/// <summary>
		/// Makes SyncLoop return at once while an earlier run is still inside its try block.
		/// </summary>
		protected bool isSyncing;
		protected bool isSharedCredentialsPermissionInitialized;
		/// <summary>
		/// UTC ticks recorded in OnSessionEnded; SyncCredentials uses it together with the
		/// organization timestamp to build the cutoff for removing unlisted items.
		/// </summary>
		protected long lastSessionEndedTimestampInTicks;
		protected bool isMonitor { get; set; }
		protected string monitorId;
		protected IIndependentSitesHelper _independentSitesHelper;

		protected readonly ISharedCredentialsComponent SharedCredentialsComponent;
		protected readonly IOrganizationSettingsComponent OrganizationSettingsComponent;
		private readonly IStatsController statsController;
		/// <summary>
		/// Initializes a new instance of the SharedCredentialsSynchronizer class.
		/// </summary>
		public SharedCredentialsSynchronizer(IPublicConfiguration publicConfiguration, ISharedCredentialsStore shareCredentialsStore, 
			IPrivateConfiguration privateConfiguration, IMonitorClientsComponent monitorClientsComponent,
			IErrorProvider errorProvider, IRepositoryTree tree, bool isMonitor,
			ISharedCredentialsComponent sharedCredentialsComponent, IOrganizationSettingsComponent organizationSettingsComponent,
			ITreeItemUpdateDispatcher treeItemUpdateDispatcher, IStatsController statsController)
		{
			SyncLoopInterval = 10;

			this.publicConfiguration = publicConfiguration;
			this.privateConfiguration = privateConfiguration;
			this.monitorClientsComponent = monitorClientsComponent;
			this.sharedCredentialsStore = shareCredentialsStore;
			this.tree = tree;
			this.errorProvider = errorProvider;


			// The handlers are subscribed here, so they can run before Start; the sync loop itself
			// begins only in Start.
			tree.TreeLoaded += new EventHandler(tree_TreeLoaded);
			this.isMonitor = isMonitor;

			SharedCredentialsComponent = sharedCredentialsComponent;
			SharedCredentialsComponent.ObjectRemoved += SharedCredentialsComponent_SharedCredentialsItemRemoved;
			SharedCredentialsComponent.ObjectUpdated += SharedCredentialsComponent_SharedCredentialsItemUpdated;
			OrganizationSettingsComponent = organizationSettingsComponent;
			TreeItemUpdateDispatcher = treeItemUpdateDispatcher;
			SecurityPolicyFactory.Instance.SharedCredentialsPermissionUpdated += OnSharedCredentialsPermissionUpdated;
			KeyChainFactory.SharedChain.ListChanged += OnSharedKeyChainListChanged;
			this.statsController = statsController;
			InitIndependentSitesHelper();
		}

		public string MonitorId
		{
			get
			{
				// A null or empty lookup result is not cached, so the local monitor is looked up
				// again on the next access until an id is found.
				if (string.IsNullOrEmpty(monitorId))
				{
					monitorId = ServiceMonitorInfo.FindLocalMonitor(monitorClientsComponent.Model)?.ClientId;
				}

				return monitorId;
			}
		}

		protected virtual void InitRunspace()
		{
			runspace = RunspaceFactory.Create<BackgroundWorkerRunspace>("SharedCredentials");
		}

		protected virtual void InitIndependentSitesHelper()
		{
			_independentSitesHelper = ServiceDirector.GetService<IIndependentSitesHelper>();
		}

		/// <summary>
		/// Each call creates a fresh runspace and job. The job is suspended while its schedule is
		/// set: first run after 1 second, then a repeat every SyncLoopInterval seconds (10 unless
		/// changed). It is resumed afterwards.
		/// </summary>
		protected void StartSyncLoopJob()
		{
			InitRunspace();
			

			syncLoopJob = runspace.Create(SyncLoop, null);
			syncLoopJob.Suspend();

			Job restartJob = syncLoopJob.StartIn(TimeSpan.FromSeconds(1)).RepeatExecution(TimeSpan.FromSeconds(SyncLoopInterval));
			Job beginJob = syncLoopJob.Begin();
			syncLoopJob.Resume();
		}

		protected virtual void SyncLoop()
		{
			if (isSyncing)
			{
				return;
			}

			try
			{
				isSyncing = true;
				isDirty = false;

				// Returns before the permission pass, so isDenied flags are first set only once at
				// least one shared credential is listed; the finally block still resets isSyncing.
				if (SharedCredentialsComponent.Objects == null || !SharedCredentialsComponent.Objects.Any())
				{
					log.Debug("No shared credentials were found in public configuration to sync");
					return;
				}

				//Update the local KeyChain with the current security policy
				if (!isSharedCredentialsPermissionInitialized)
				{
					UpdateKeyChainWithSecurityPolicy();
					isSharedCredentialsPermissionInitialized = true;
				}

				bool shouldLogChanges = SyncCredentials();
				// Saves when SyncCredentials reports a claim or a resolved copy, or when any step
				// set isDirty, such as storing a fetched password.
				if (isDirty || shouldLogChanges)
				{
					log.Debug("SharedCredentialsSynchronizer - save changes to private configuration");
					privateConfiguration.SavePrivateConfiguration();
				}

				ReportErrors();
			}
			catch (Exception ex)
			{
				// Exceptions are logged and swallowed, so the repeating job keeps running on later
				// intervals.
				log.Error(ex);

			}
			finally
			{
				isSyncing = false;
			}
		}

		private void UpdateKeyChainWithSecurityPolicy()
		{
			var listOfItemsInKeyChain = GetKeyChain(true)?.GetItems();
			foreach (var item in listOfItemsInKeyChain)
				UpdateIsDeniedForKeyChainItem(item);
		}

		/// <summary>
		/// IsDenied is the negation of the permission provider's answer for the item key; a null
		/// item, for example an id not found in the key chain, is ignored.
		/// </summary>
		private void UpdateIsDeniedForKeyChainItem(KeyChainItem item)
		{
			if (item == null)
				return;
			bool isDenied = !CredentialsPermissionProvider.Instance.IsSharedCredentialsAllowed(item.GetKey(), null);
			item.IsDenied = isDenied;
		}


		private void OnSharedCredentialsPermissionUpdated(object sender, SecurityPolicyChangedEventArgs e)
		{
			// Only the shared chain is searched for the security entry id, not the monitor-shared
			// chain.
			var keyChain = GetKeyChain(true)?.GetItem(e.SecurityEntryId);
			UpdateIsDeniedForKeyChainItem(keyChain);
		}

		private void OnSharedKeyChainListChanged(object sender, KeyChainListChangedEventArgs e)
		{
			var keyChain = e.Item;
			UpdateIsDeniedForKeyChainItem(keyChain);
		}

		/// <summary>
		/// Builds two sets: credentials to fetch (listed and passing site validation) and local
		/// items to remove. ToDictionary throws if two listed credentials share a key, and SyncLoop
		/// then logs it and skips the run.
		/// </summary>
		protected bool SyncCredentials()
		{
			log.Debug("Sync credentials");
			var sharedCredentialsDict = SharedCredentialsComponent.Objects.ToDictionary(it => it.GetKey());
			var sharedCredentialsDicToSync = new Dictionary<string, SharedCredentialsItemModel>();

			long timestamp = GetLastUpdateTimestamp();
			// Removal cutoff. Example: organization timestamp 500 and session end 800 give a
			// cutoff of 800; an unlisted local item stamped 700 is removed, one stamped 900 is
			// kept.
			long lastModifiedTimestamp = Math.Max(lastSessionEndedTimestampInTicks, timestamp);

			// The unfiltered sharedCredentialsDict is kept for the removal check, so listed
			// credentials of other sites are filtered out of fetching but are not treated as
			// unlisted and removed.
			sharedCredentialsDicToSync = sharedCredentialsDict.ToDictionary(it => it.Key, it => it.Value);

			log.Debug("sharedCredentialsDicToSync: " + string.Join(",", sharedCredentialsDicToSync.Keys));

			sharedCredentialsDicToSync = sharedCredentialsDicToSync
				.Where(it => IsPassSiteValidation(it.Value.ConvertToKeyChainItem()))
				.ToDictionary(it => it.Key, it => it.Value);

			log.Debug("sharedCredentialsDicToSync after pass site validation: " + string.Join(",", sharedCredentialsDicToSync.Keys));

			// Candidates come from both the shared and the monitor-shared chain: items not listed,
			// older than the cutoff, and not protected by IsPassIndependonSitesCheck.
			var keyChainItems = GetKeyChain(true)?.GetItems()?.Union(GetKeyChain(false)?.GetItems())
					.Where(it => !sharedCredentialsDict.ContainsKey(it.GetKey()) &&
								 it.TimeStamp < lastModifiedTimestamp &&
								 IsPassIndependonSitesCheck(it, sharedCredentialsDict))
					.ToList();

			RemoveCredintialsViolateSitesValidation(keyChainItems);

			return SyncCredentialsFromMonitorCluster(sharedCredentialsDicToSync);
		}

		/// <summary>
		/// Each item is removed from the chain chosen by its own IsShared flag and, on a monitor,
		/// from the primary chain too.
		/// </summary>
		private void RemoveCredintialsViolateSitesValidation(List<KeyChainItem> keyChainItems)
		{
			if (keyChainItems == null)
				return ;

			foreach (var keyChainItem in keyChainItems)
			{
				log.Debug($"SyncCredentials - remove credentials with keyChainId = {keyChainItem.GetKey()} from cache, isShared = {keyChainItem.IsShared}");
				GetKeyChain(keyChainItem.IsShared)?.RemoveItem(keyChainItem.GetKey());
				//mspLog
				mspLog.Debug($"For QA: Creds were removed from SharedKeyChain. FriendlyName={keyChainItem.FriendlyName} UserDomain={keyChainItem.UserDomain} SiteId={keyChainItem.SiteId} IsAssociatedWithDeletedSite={keyChainItem.IsAssociatedWithDeletedSite}");
				if (isMonitor)
				{
					KeyChainFactory.PrimaryChain.RemoveItem(keyChainItem.GetKey());
					mspLog.Debug($"For QA: Creds were removed from PrimaryChain. FriendlyName={keyChainItem.FriendlyName} UserDomain={keyChainItem.UserDomain} SiteId={keyChainItem.SiteId} IsAssociatedWithDeletedSite={keyChainItem.IsAssociatedWithDeletedSite}");
				}
			}
		}

		/// <summary>
		/// In independent-site mode an item passes only if its SiteId equals the current site id
		/// ignoring case, e.g. current "A" and item "a" pass; an item with no SiteId fails. Outside
		/// that mode every item passes.
		/// </summary>
		protected virtual bool IsPassSiteValidation(KeyChainItem KeyChainItem)
		{
			if (_independentSitesHelper.IsIndependentSiteMode)
			{
				//Check if site name is null or not equal to current site, this should skip the claim logic
				if(string.IsNullOrEmpty(KeyChainItem.SiteId))
				{
					return false;
				}
				return IsPassSiteIfMatchCurrentSite(KeyChainItem);

			}
			return true;
		}

		private bool IsPassSiteIfMatchCurrentSite(KeyChainItem KeyChainItem)
		{
			var result = KeyChainItem.SiteId.Equals(_independentSitesHelper.CurrentSiteId, StringComparison.OrdinalIgnoreCase);
			if(!result)
			{
				log.Debug($"Skip keyChainItem becuase of {KeyChainItem.Key} belongs to the site {KeyChainItem.SiteId} while current site is {_independentSitesHelper.CurrentSiteId}");
			}
			return result;

		}

		/// <summary>
		/// Decides whether an unlisted local item may be removed. An item with a SiteId may always
		/// be removed. One without a SiteId is kept while any listed credential copied from it has
		/// no password locally, because IsAlreadyHaveCopy needs the original to fill that copy.
		/// </summary>
		private bool IsPassIndependonSitesCheck(KeyChainItem keyChainItem, Dictionary<string, SharedCredentialsItemModel> sharedCredentialsDict)
		{
			//if the keyChainItem is a primary credential, then you can determine by its siteId
			if (!string.IsNullOrEmpty(keyChainItem.SiteId))
			{
				return true;
			}

			if (sharedCredentialsDict.Values.Where(it => it.CopiedFrom == keyChainItem.Key && !CredHasPassword(it.Key)).Any())
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Looks in the shared chain, then the monitor-shared chain; a key found in neither counts
		/// as having no password.
		/// </summary>
		private bool CredHasPassword(string credId)
		{
			var item = GetKeyChain(true).GetItem(credId);
			if (item == null)
			{
				item = GetKeyChain(false).GetItem(credId);
			}
			return item?.HasPassword ?? false;
		}

		/// <summary>
		/// Runs SyncCred for each credential. Copies resolved from a local original are collected
		/// and sent in one batch update, which is awaited synchronously. Returns true if any
		/// credential was claimed or resolved this way.
		/// </summary>
		public virtual bool SyncCredentialsFromMonitorCluster(Dictionary<string, SharedCredentialsItemModel> sharedCredentialsDic)
		{
			var isChanged = false;
			var sharedCredsToUpdate = new List<SharedCredentialsItemModel>();
			foreach (var item in sharedCredentialsDic)
			{
				//if sync executed and cred hasPassword false in private config, set it to update shared cred timestamp
				if (SyncCred(item.Value, sharedCredsToUpdate))
				{
					//mspLog
					mspLog.Debug($"For QA: friendlyName={item.Value.FriendlyName} Domain={item.Value.Domain} SiteId={item.Value.SiteId} IsAssociatedWithDeletedSite={item.Value.IsAssociatedWithDeletedSite}");
					isChanged = true;
				}
			}
			if (sharedCredsToUpdate.Count > 0)
				SharedCredentialsComponent.Update(sharedCredsToUpdate).GetAwaiter().GetResult();

			return isChanged;
		}

		protected KeyChain GetKeyChain(bool isShared)
		{
			// true selects SharedChain and false selects MonitorSharedChain; callers also use this
			// to reach "the other" chain.
			return isShared ? KeyChainFactory.SharedChain : KeyChainFactory.MonitorSharedChain;
		}

		protected virtual long GetLastUpdateTimestamp()
		{
			return OrganizationSettingsComponent.OrganizationSettings.SharedCredentialsLastUpdateTimestamp; 
		}

		/// <summary>
		/// The claim check runs first, then NeedToSync. A copy whose original and copy both exist
		/// locally gets the original's password, is queued for a model update, and returns true
		/// without a store fetch. Any other credential that needs a sync is fetched via
		/// SyncLocalKeyChain.
		/// </summary>
		protected bool SyncCred(SharedCredentialsItemModel creds, List<SharedCredentialsItemModel> sharedCredsToUpdate)
		{
			var isChanged = false;
			log.Debug($"evaluate for sync public credential: {creds.GetKey()}; sharedCredTimeStamp: {creds.TimeStamp}");

			//Look at both active and local (default) shared keyChain
			var localShared = GetKeyChain(true).GetItem(creds.GetKey()) ?? GetKeyChain(false).GetItem(creds.GetKey());
			log.Debug($"local key chain timestamp: {localShared?.TimeStamp ?? 0} hasPassword: {localShared?.HasPassword ?? false} IsDenied: {localShared?.IsDenied ?? false}");
			if (CheckIfShouldClaim(creds, localShared))
			{
				isChanged = true;
			}

			if (NeedToSync(creds, localShared))
			{
				log.Debug(
					$"Creds Need to Sync keyChainId = {creds.GetKey()} CopiedFrom: {creds.CopiedFrom} HasPassword: {localShared?.HasPassword ?? false} IsDenied: {localShared?.IsDenied ?? false} privateCredTimeStamp: {localShared?.TimeStamp ?? 0} sharedCredTimeStamp: {creds.TimeStamp}");

				var keyChainItem = localShared ?? creds.ConvertToKeyChainItem();
				// Reports the local item when there is one, otherwise the listed model converted
				// to a key chain item; repeats with the same timestamp are suppressed.
				ReportSharedCredentialOutOfSync(keyChainItem, userCredsTimestamp, "SharedCredentialOutOfSync");
				//temporary changes until we sync CopiedFrom to differant site (not relevant for monitor-cluster)
				if (!string.IsNullOrEmpty(creds.CopiedFrom) && localShared != null)
				{
					//check if I already have password for other site
					if (IsAlreadyHaveCopy(creds))
					{
						var credentialtoUpdate = new SharedCredentialsItemModel(creds.Key, creds.UserName, creds.Domain, creds.MonitorId, creds.TimeStamp,
												 creds.FriendlyName, creds.IsCloud, creds.CloudCredentialType, creds.IsSSH, creds.SiteId, creds.IsAssociatedWithDeletedSite, creds.IsShared);
						sharedCredsToUpdate.Add(credentialtoUpdate);
						return true;
					}
				}

				//hasPassword only when SharedCredentialsSync failed
				SyncLocalKeyChain(creds);
			}
			else
			{
				// No sync needed means the local copy is current, so any earlier failure count for
				// this key is dropped.
				sharedCredsSyncFailed.Remove(creds.GetKey()); 
			}

			return isChanged;
		}

		/// <summary>
		/// Only listed credentials whose failure count exceeds 1 are reported. Example: the first
		/// failed fetch gives count 1 and no error, the second gives count 2 and an error. The sync
		/// errors are cleared and rebuilt on every run, and the warning flag follows whether any
		/// remain.
		/// </summary>
		protected virtual void ReportErrors()
		{
			if (errorProvider.ErrorBuffer == null)
				return;

			var someCredsDidntSync = SharedCredentialsComponent.Objects.Where(it => sharedCredsSyncFailed.ContainsKey(it.GetKey()) && sharedCredsSyncFailed[it.GetKey()] > 1).ToList();

			if (someCredsDidntSync.Any())
			{
				errorProvider.ErrorBuffer.RemoveByType(eErrorStatus.SharedCredentials);
				errorProvider.SetWarningFlag(MonitorWarningFlags.SharedCredentialsSync, true);
				errorProvider.ErrorBuffer.RemoveSyncErrorByType(eErrorStatus.SharedCredentials);
				foreach (var cred in someCredsDidntSync)
				{
					var errorMessage = "An error occurred while obtaining the password for \"" + cred.FriendlyName + "\". Another attempt will be performed in 5 minutes.";
					errorProvider.ErrorBuffer.AddSyncError(cred.Key, eErrorStatus.SharedCredentials, ErrorLevel.Error,
						"Shared Credentials Sync", errorMessage);
				}
			}
			else
			{
				errorProvider.ErrorBuffer.RemoveByType(eErrorStatus.SharedCredentials);
				errorProvider.SetWarningFlag(MonitorWarningFlags.SharedCredentialsSync, false);
				errorProvider.ErrorBuffer.RemoveSyncErrorByType(eErrorStatus.SharedCredentials);
			}
		}

		/// <summary>
		/// Claims a local item only if it is current (timestamp at or after the organization
		/// timestamp), has no MonitorId, and this monitor's id is known. The id is set on the
		/// in-memory item, and the true result makes SyncLoop save it.
		/// </summary>
		protected bool CheckIfShouldClaim(SharedCredentialsItemModel cred, KeyChainItem localShared)
		{
			if (IsInCache(localShared))
			{

				if (string.IsNullOrEmpty(localShared.MonitorId) && !string.IsNullOrEmpty(MonitorId))
				{
					log.Debug($"Should claim credentials on keyChainId = {localShared.GetKey()}, monitorId = {MonitorId}");

					localShared.MonitorId = MonitorId;
					return true;
				}
			}

			return false;
		}
		
		protected bool IsInCache(KeyChainItem cred)
		{
			return cred != null &&
				   cred.TimeStamp >= GetLastUpdateTimestamp();
		}

		/// <summary>
		/// A local item that has a password or is denied is synced only when the listed timestamp
		/// is newer: local 10 with listed 12 syncs, local 10 with listed 10 does not. A missing
		/// item, or one with neither flag, is always synced.
		/// </summary>
		protected static bool NeedToSync(SharedCredentialsItemModel cred, KeyChainItem localShared)
		{
			if (localShared != null && (localShared.HasPassword || localShared.IsDenied))
			{
				return localShared.TimeStamp < cred.TimeStamp;
			}

			return true;
		}

		/// <summary>
		/// Both lookups use the chain chosen by the listed IsShared flag; if the original and the
		/// copy both exist, the copy takes the original's Creds and is stored again.
		/// </summary>
		private bool IsAlreadyHaveCopy(SharedCredentialsItemModel cred)
		{
			var c1 = GetKeyChain(cred.IsShared).GetItem(cred.CopiedFrom); //check if local have original
			var c2 = GetKeyChain(cred.IsShared).GetItem(cred.GetKey()); //check if local have the copy
			
			if(c1 != null &&  c2 != null)
			{
				c2.Creds = c1.Creds;
				AddToCache(c2); 
				isDirty = true;
				return true;
			}

			return false;
		}

		/// <summary>
		/// On a failed fetch, a missing local item is stored without a password and its key is
		/// removed from the other chain. The failure count rises whether or not an item was stored.
		/// On success the fetched item is stored, removed from the other chain so the key lives in
		/// one chain only, and its failure count is cleared.
		/// </summary>
		protected void SyncLocalKeyChain(SharedCredentialsItemModel cred)
		{
			log.Debug($"SyncLocalKeyChain on keyChainId = {cred.Key} isShared = {cred.IsShared}, Preffered_MonitorId = {cred.MonitorId?.ToString()}");
			// get creds from another monitor
			try
			{
				var sharedCredentials = GetSharedCredentials(cred);

				//failed to sync 
				if (sharedCredentials == null)
				{
					log.Debug($"Couldn't get credentials from monitor, save creds with keyChainId = {cred.GetKey()} and with no password, isShared = {cred.IsShared}");

					var localShared = GetKeyChain(true).GetItem(cred.GetKey()) ?? GetKeyChain(false).GetItem(cred.GetKey());
					if (localShared == null)
					{
						localShared = cred.ConvertToKeyChainItem();
						AddToCache(localShared);
						GetKeyChain(!localShared.IsShared).RemoveItem(localShared.GetKey());
						isDirty = true;
					}

					// if sync failed to get the password from all listening monitors - AND public config keyChain said so
					// then it should be marked as failed

					HandleFailedToSync(cred);
				}

				if (sharedCredentials != null)
				{
					log.Debug($"Got credentials from monitor, save with password on cache, keyChainId = {cred.GetKey()}, isShared = {sharedCredentials.IsShared}");

					bool isAlreadyClaimed = ReportSharedCredentialOutOfSync(sharedCredentials, systemCredsTimestamp, "SharedCredentialSynced");
			
					AddToCache(sharedCredentials);

					GetKeyChain(!sharedCredentials.IsShared).RemoveItem(sharedCredentials.GetKey());

					sharedCredsSyncFailed.Remove(cred.Key);
					isDirty = true;
				}
			}
			catch (CredentialsFriendlyNameException e)
			{
				log.Error("Failed to sync one of the shared credentials due to friendly name conflict.", e);
			}
		}

		protected virtual void AddToCache(KeyChainItem item)
		{
			// An item that fails site validation is silently not stored.
			if (item != null && !IsPassSiteValidation(item))
				return;

			if (item == null)
			{
				GetKeyChain(item.IsShared).AddItem(item, false);
				if (isMonitor)
				{
					KeyChainFactory.PrimaryChain.AddItem(item, false);
				}
				return;
			}

			// Adds or replaces the item in the chain chosen by its IsShared flag and, on a
			// monitor, mirrors it into the primary chain.
			GetKeyChain(item.IsShared).AddOrEditItem(item);
			mspLog.Debug($"For QA: Creds were added to SharedKeyChain. FriendlyName={item.FriendlyName} UserDomain={item.UserDomain} SiteId={item.SiteId} IsAssociatedWithDeletedSite={item.IsAssociatedWithDeletedSite}");
			if (isMonitor)
			{
				KeyChainFactory.PrimaryChain.AddOrEditItem(item);
				mspLog.Debug($"For QA: Creds were added to PrimaryChain. FriendlyName={item.FriendlyName} UserDomain={item.UserDomain} SiteId={item.SiteId} IsAssociatedWithDeletedSite={item.IsAssociatedWithDeletedSite}");
			}
		}

		protected virtual KeyChainItem GetSharedCredentials(SharedCredentialsItemModel cred)
		{
			// Asks the store for the password using the key, the preferred monitor id and the
			// listed timestamp; a null result is treated as a failed fetch.
			return sharedCredentialsStore.GetSharedCredentials(cred.Key, cred.MonitorId, cred.TimeStamp, isMonitor);

		}

		protected void HandleFailedToSync(SharedCredentialsItemModel cred)
		{
			if (sharedCredsSyncFailed.ContainsKey(cred.Key))
			{
				sharedCredsSyncFailed[cred.Key]++;
			}
			else
			{
				sharedCredsSyncFailed[cred.Key] = 1;
			}
		}

		/// <summary>
		/// Reports only on a monitor that has a stats controller. An event is skipped when the same
		/// key was already reported with the same timestamp in the given map. Example: K reported
		/// at 5, then 5 again returns false, while 6 is reported and overwrites the entry. Returns
		/// true only when an event was sent.
		/// </summary>
		private bool ReportSharedCredentialOutOfSync(KeyChainItem keyChainItem, ConcurrentDictionary<string, long> dict, string eventName)
		{
			if (!isMonitor || statsController == null)
				return false;

			//use in-memory dict to avoid BackHole duplicates
			if (dict.TryGetValue(keyChainItem.GetKey(), out long saveTimestamp) && saveTimestamp == keyChainItem.TimeStamp)
			{
				return false;
			}
			dict[keyChainItem.GetKey()] = keyChainItem.TimeStamp;
			statsController.ReportEvent(eventName, "SharedCredentialsSync", null,
				Tuple.Create("key", (object)keyChainItem.GetKey()),
				Tuple.Create("friendlyName", (object)(keyChainItem.FriendlyName ?? string.Empty)),
				Tuple.Create("siteId", (object)keyChainItem.SiteId),
				Tuple.Create("hasPassword", (object)keyChainItem.HasPassword),
				Tuple.Create("isDenied", (object)keyChainItem.IsDenied),
				Tuple.Create("isAssociatedWithDeletedSite", (object)keyChainItem.IsAssociatedWithDeletedSite),
				Tuple.Create("isCloud", (object)keyChainItem.IsCloud),
				Tuple.Create("isSsh", (object)keyChainItem.IsSSH),
				Tuple.Create("userName", (object)keyChainItem.UserName),
				Tuple.Create("userDomain", (object)keyChainItem.UserDomain),
				Tuple.Create("copiedFrom", (object)keyChainItem.CopiedFrom),
			Tuple.Create("sqn", (object)keyChainItem.TimeStamp)); 

			return true;
		}

		/// <summary>
		/// Marks isDirty but does not save; the caller decides when to save the private
		/// configuration.
		/// </summary>
		protected virtual void RemoveLocalKeyChain(SharedCredentialsItemModel item)
		{
			string credId = item.GetKey();
			log.Warn($"RemoveLocalKeyChain cred:{credId}");
			GetKeyChain(item.IsShared).RemoveItem(credId);
			if(isMonitor)
			{
				KeyChainFactory.PrimaryChain.RemoveItem(credId);
			}
			isDirty = true;

		}

		public void Start()
		{
			StartSyncLoopJob();
		}

		#region Event_Handlers
		private void tree_TreeLoaded(object sender, EventArgs e)
		{
			// For every extension in the folder tree, adds or edits its key chain preferences,
			// using the listed credential's IsShared flag to decide which chain applies.
			var extensions = publicConfiguration.PublicConfig.FolderTree.GetAllExtensions().ForEach((x) =>
				{
					CredentialsHelper.AddOrEditKeyChainPreferences(x, CheckIfPublicConfigKeyChainItemIsShared);
				});
		}

		/// <summary>
		/// Seconds between loop runs; it is read only when the job is created, so a change applies
		/// from the next Start.
		/// </summary>
		public int SyncLoopInterval { get; set; }

		/// <summary>
		/// Forgets both reported timestamps, so a credential re-added with the same timestamp is
		/// reported again. It then removes the local items and strips references from extensions in
		/// one batch, saves if anything changed, and submits the batch synchronously.
		/// </summary>
		protected virtual void SharedCredentialsComponent_SharedCredentialsItemRemoved(object sender, ObjectRemovedEventArgs<SharedCredentialsItemModel> args)
		{
			bool log1 = userCredsTimestamp.TryRemove(args.Object.GetKey(), out _);
			bool log2 = systemCredsTimestamp.TryRemove(args.Object.GetKey(), out _);
			var batchFolderUpdate = TreeItemUpdateDispatcher.InitializeUpdate();
			log.Debug($"Configuration Shared Credentials Item Removed : Remove keyChainItem from cache, keyChainId = {args.Object.GetKey()}, isShared = {args.Object.IsShared}");
			RemoveLocalKeyChain(args.Object);
			NotifyExtensionsOfSharedCredentialsRemoval(args.Object.GetKey(), batchFolderUpdate);
			if (isDirty)
			{
				privateConfiguration.SavePrivateConfiguration();
			}
			TreeItemUpdateDispatcher.SubmitChanges(batchFolderUpdate, false).GetAwaiter().GetResult();
		}

		/// <summary>
		/// Acts only when IsShared changed. The item is removed from the old chain and the
		/// configuration saved; the next SyncLoop run then finds it missing, unless the other chain
		/// already holds it, and fetches it again.
		/// </summary>
		protected virtual void SharedCredentialsComponent_SharedCredentialsItemUpdated(object sender, ObjectUpdatedEventArgs<SharedCredentialsItemModel> args)
		{
			log.Debug($"Configuration Shared Credentials Item Updated : Remove keyChainItem from cache, keyChainId = {args.NewObject.GetKey()}, isShared before changes = {args.OldObject.IsShared}, isShared after changes = {args.NewObject.IsShared}");
			// Remove old record of IsShared status in case it has changed
			if (args.OldObject.IsShared != args.NewObject.IsShared)
			{
				string credId = args.OldObject.GetKey();
				GetKeyChain(args.OldObject.IsShared).RemoveItem(credId);
				privateConfiguration.SavePrivateConfiguration();
			}
		}

		private void NotifyExtensionsOfSharedCredentialsRemoval(string sharedCredId, 
			BatchFolderUpdate batchFolderUpdate)
		{
			publicConfiguration.PublicConfig.FolderTree.GetAllExtensions().ToList()
				.ForEach(x => CredentialsHelper.RemoveKeyChains(x, sharedCredId, batchFolderUpdate));
		}

		public void UpdateAvailableServers(ZalriVioSession session)
		{}
		public void OnSessionInitialized(ZalriVioSession session)
		{}

		/// <summary>
		/// Every created session calls Start, which builds a new runspace and loop job.
		/// </summary>
		public void OnSessionCreated(ZalriVioSession session)
		{
			Start();
		}

		/// <summary>
		/// Records the end time used in the removal cutoff before aborting the loop job.
		/// </summary>
		public void OnSessionEnded(ZalriVioSession session)
		{
			lastSessionEndedTimestampInTicks = DateTime.UtcNow.Ticks;
			syncLoopJob?.Abort(10000);
		}

		#endregion

		#region IsShared TEMPORAY FIX

		/// <summary>
		/// Returns IsShared of the first listed credential whose Key matches; an unknown key gives
		/// false.
		/// </summary>
		private bool CheckIfPublicConfigKeyChainItemIsShared(string arg)
		{
			var credentials = SharedCredentialsComponent.Objects.FirstOrDefault(x => x.Key == arg);
			return credentials?.IsShared ?? false;
		}
		#endregion
	}
}
