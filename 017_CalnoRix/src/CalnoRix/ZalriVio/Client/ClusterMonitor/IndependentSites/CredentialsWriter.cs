/*
 * Synchronizes credentials between in-memory key chain items, the stored shared-credential models
 * held by the shared credentials component, and the process-wide chains in KeyChainFactory.
 * UpdateCredentials and WriteCredentials both load the stored models into a dictionary keyed by
 * GetKey(). They let CommitData drop, add and refresh entries in that dictionary, then save the
 * whole dictionary back only when something changed. WriteCredentials also sends the changed
 * in-scope items to the monitors and saves again if any monitor answered. ReadCredentials works
 * the other way, turning stored models into key chain items and filling in passwords from the
 * shared or monitor-shared chain.
 */
using System.Collections.Generic;

using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.CredentialsSync;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Legacy;

using ZalriVio.ConfigurationModels.Models.SharedCredentials;
using log4net;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.Interfaces;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites
{

	internal class CredentialsWriter : ICredentialsWriter
	{
		private readonly ISharedCredentialsComponent _sharedCredentialsComponent;
		private readonly IOrganizationSettingsComponent _organizationSettingsComponent;
		private readonly IIndependentSitesHelper _independentSitesHelper;
		private readonly ICopyCredentialsManager _copyCredentialsManager;
		private readonly IMonitorClientsComponent _monitorClientsComponent;

		/// <summary>
		/// Passed to SiteMap.IsInScope in both scope checks, and fixed for the life of the writer.
		/// </summary>
		private readonly bool _independentSitesMode;

		private static readonly ILog _logger = LogManager.GetLogger("CredentialsWriter");
		/// <summary>
		/// Receives a debug trace each time an item is added to, edited in or removed from a chain
		/// cache.
		/// </summary>
		private static readonly ILog _mspLogger = LogManager.GetLogger("mspLogger");

		public CredentialsWriter(
			ISharedCredentialsComponent sharedCredentialsComponent,
			IOrganizationSettingsComponent organizationSettingsComponent,
			IIndependentSitesHelper independentSitesHelper,
			ICopyCredentialsManager copyCredentialsManager,
			IMonitorClientsComponent monitorClientsComponent,
			bool independentSitesMode
		)
		{
			_sharedCredentialsComponent = sharedCredentialsComponent ?? throw new ArgumentNullException(nameof(sharedCredentialsComponent));
			_organizationSettingsComponent = organizationSettingsComponent ?? throw new ArgumentNullException(nameof(organizationSettingsComponent));
			_independentSitesHelper = independentSitesHelper ?? throw new ArgumentNullException(nameof(independentSitesHelper));
			_monitorClientsComponent = monitorClientsComponent ?? throw new ArgumentNullException(nameof(monitorClientsComponent));
			_copyCredentialsManager = copyCredentialsManager ?? throw new ArgumentNullException(nameof(copyCredentialsManager));
			_independentSitesMode = independentSitesMode;
		}

		/// <summary>
		/// Rejects duplicate friendly names before merging, then saves once. Unlike
		/// WriteCredentials it contacts no monitor, and the dirty list filled by CommitData is
		/// discarded.
		/// </summary>
		public async Task UpdateCredentials(IReadOnlyCollection<KeyChainItem> keyChainItems)
		{
			var sharedCreds = await _sharedCredentialsComponent.GetObjectsAsync().ConfigureAwait(false);
			// ToDictionary throws ArgumentException if two stored models share a key, so stored
			// data must be unique by GetKey().
			var userNameDomainToFriendlyNames = sharedCreds
				.ToDictionary(
					x => x.GetKey(),
					x => x
				);
			var keyChainItemsByKey = keyChainItems.ToDictionary(x => x.GetKey());

			// Finds friendly names used by more than one item. For example, items keyed k1 and k2
			// that are both named "Ops" yield ["Ops"].
			var keyChainItemsDuplicateFriendlyNames = keyChainItemsByKey
				.GroupBy(
					x => x.Value.FriendlyName
				)
				.Where(
					x => x.Count() > 1
				)
				.Select(
					x => x.Key
				)
				.ToArray()
			;

			var keyChainItemDuplicateFriendlyNamesNotInSharedCreds =
				keyChainItemsDuplicateFriendlyNames.Where(
					x => !userNameDomainToFriendlyNames.ContainsKey(x)
				);

			// The log lists every duplicate name plus all stored models. The exception below names
			// only the duplicates that are not keys of the stored dictionary.
			if (keyChainItemDuplicateFriendlyNamesNotInSharedCreds.Any())
			{
				_logger.Error(
					"!!! Duplicate FriendlyName keys found in KeyChainItems: \r\n" +
						String.Join(
							"\t\r\n",
							keyChainItemsDuplicateFriendlyNames
						)
					+ "\r\n" +
					"\r\n Shared Creds: \r\n" +
						String.Join(
							"\r\n",
							sharedCreds
								.Select(
									x => $"{x.FriendlyName}\t\t{x.GetKey()}"
								)
						)
					+ "\r\n"
				);

				throw new InvalidOperationException(
					"!!! Duplicate FriendlyName keys found in KeyChainItems: " +
						String.Join(
							"; ",
							keyChainItemDuplicateFriendlyNamesNotInSharedCreds
						)
				);
			}

			var dirtyCreds = new List<Tuple<KeyChainItem, SharedCredentialsItemModel>>();

			// A single UtcNow tick value stamps every item written during this call.
			CommitData(
				keyChainItemsByKey,
				userNameDomainToFriendlyNames,
				item => item.ToSharedCredentialsItemModel(),
				DateTime.UtcNow.Ticks,
				dirtyCreds,
				out var credsChanged);

			if (credsChanged)
			{
				await _sharedCredentialsComponent.SetAsync(userNameDomainToFriendlyNames.Values.ToList(), overwriteExistingValues: true).ConfigureAwait(false);
			}
		}

		/// <summary>
		/// Read saved credentials list from Secured File
		/// </summary>
		public Dictionary<string, KeyChainItem> ReadCredentials()
		{
			var securedFileValue = new Dictionary<string, KeyChainItem>();

			var siteNameProvider = InitializeSiteNameProvider();

			// Reads the component's Objects without awaiting. A null collection yields an empty
			// dictionary, and null entries are skipped.
			var sharedCreds = _sharedCredentialsComponent.Objects;
			if (sharedCreds != null)
			{
				foreach (var sharedCred in sharedCreds)
				{
					if (sharedCred != null)
					{
						var keyChainItem = sharedCred.ConvertToKeyChainItem();
						keyChainItem.SiteName = siteNameProvider.GetSiteNameByID(keyChainItem);

						// The password comes from the shared chain when IsShared is set and from
						// the monitor-shared chain otherwise. Items with no password there are
						// returned without one.
						var credsChain = GetCredsChainForKeyChainItem(keyChainItem);
						var keyChainItemWithPassword = credsChain.GetItem(keyChainItem.GetKey());
						if (keyChainItemWithPassword != null && keyChainItemWithPassword.HasPassword)
						{
							keyChainItem.Creds.SetPassword(keyChainItemWithPassword.Creds?.GetSecurePassword());
						}
						// Add throws if two stored models produce the same key.
						securedFileValue.Add(keyChainItem.GetKey(), keyChainItem);
					}
				}
			}

			return securedFileValue;
		}

		public async Task WriteCredentials(
			IReadOnlyCollection<KeyChainItem> keyChainItems,
			IReadOnlyCollection<WcfDorveTiaClientManager> monitors)
		{
			var dirtyCreds = new List<Tuple<KeyChainItem, SharedCredentialsItemModel>>();
			var sharedCreds = await _sharedCredentialsComponent.GetObjectsAsync().ConfigureAwait(false);
			var onDisk = sharedCreds.ToDictionary(x => x.GetKey(), x => x);

			CommitData(
				keyChainItems.ToDictionary(x => x.GetKey()),
				onDisk,
				item => item.ToSharedCredentialsItemModel(),
				DateTime.UtcNow.Ticks,
				dirtyCreds,
				out var changed);

			if (changed)
			{
				// This first save keeps the merge even when no monitor can be reached.
				await _sharedCredentialsComponent.SetAsync(onDisk.Values.ToList(), overwriteExistingValues: true).ConfigureAwait(false);
			}

			// The models in dirtyCreds are the same objects CommitData put into onDisk, so this
			// second save writes whatever WithMonitorId set on them.
			if (ResolveCredentials(dirtyCreds, monitors))
			{
				await _sharedCredentialsComponent.SetAsync(onDisk.Values.ToList(), overwriteExistingValues: true).ConfigureAwait(false);
			}
		}

		private static void RemoveKeysFromFile(IEnumerable<string> keys)
		{
			foreach (var key in keys)
			{
				// Each key is removed from both the primary and the shared chain, and a null chain
				// is skipped.
				var primaryChain = KeyChainFactory.PrimaryChain;
				var primaryCheckKeyChainItem = primaryChain?.FindKeyChainItemByKey(key);
				if (primaryCheckKeyChainItem != null)
				{
					primaryChain.RemoveItem(primaryCheckKeyChainItem);
				}

				var sharedChain = KeyChainFactory.SharedChain;
				var checkKeyChainItem = sharedChain?.FindKeyChainItemByKey(key);
				if (checkKeyChainItem != null)
				{
					sharedChain.RemoveItem(checkKeyChainItem);
				}
			}
		}

		private KeyChain GetCredsChainForKeyChainItem(KeyChainItem keyChainItem)
		{
			return keyChainItem.IsShared ? KeyChainFactory.SharedChain : KeyChainFactory.MonitorSharedChain;
		}

		/// <summary>
		/// Merges inMemory into onDisk in place and collects each written item with its new model
		/// in dirtyCreds. Example: with onDisk {k1,k2} and inMemory {k2,k3}, where k2 holds a
		/// password, k1 is removed and k3 is added. k2 is rewritten only if its chain copy differs.
		/// </summary>
		private void CommitData(
			Dictionary<string, KeyChainItem> inMemory,
			Dictionary<string, SharedCredentialsItemModel> onDisk,
			Func<KeyChainItem, SharedCredentialsItemModel> update,
			long timestamp,
			List<Tuple<KeyChainItem, SharedCredentialsItemModel>> dirtyCreds,
			out bool changed)
		{
			// find stored items that are no longer held in memory
			var newItemsRead = onDisk.Values
				.Where(
					x => !inMemory.ContainsKey(x.GetKey())
				)
				.ToArray();
			// find items in memory that are not stored yet
			var changedItemsToWrite = inMemory.Values.Where(x => !onDisk.ContainsKey(x.GetKey())).ToArray();
			// find stored items that have a password in memory
			var changedCred = onDisk.Values.Where(x =>
				inMemory.ContainsKey(x.GetKey())
					&& inMemory[x.GetKey()].HasPassword
			).ToArray();
			// This is true as soon as a stored item has a password in memory, even if the
			// comparison below finds that item unchanged, so callers save in that case too.
			changed = newItemsRead.Any() || changedItemsToWrite.Any() || changedCred.Any();

			// drop the stored items that are no longer held in memory
			newItemsRead.ForEach(
				item => onDisk.Remove(item.GetKey())
			);

			changedItemsToWrite.ForEach(item =>
				{
					item.TimeStamp = timestamp;
					var model = update(item);
					// Shared items always reach a chain; other items reach one only when their
					// site is in scope and not deleted.
					if (IsScoped(item))
					{
						PersistSharedCredentials(item);
					}

					// Add throws if the model's key is already in onDisk.
					onDisk.Add(model.GetKey(), model);
					dirtyCreds.Add(Tuple.Create(item, model));
				}
			);

			changedCred.ForEach(
				item =>
				{
					// Read before DeleteFromSharedCredentials and PersistSharedCredentials run, so
					// the comparison is against the chain's earlier state.
					var checkKeyChainItem = GetCheckKeyChainItem(item.IsShared, item.Key);

					var localCred = inMemory[item.GetKey()];

					// Removes the item from the chain opposite its IsShared flag so that it does
					// not stay in both. This runs even when nothing is rewritten.
					DeleteFromSharedCredentials(localCred);
					if (checkKeyChainItem == null || !KeyChainItem.Equals(checkKeyChainItem, localCred))
					{
						localCred.TimeStamp = timestamp;
						var model = update(localCred);
						// Compares plain passwords ordinally. With no chain item the other side is
						// null, so the flag is true unless the local password is null too.
						model.IsPasswordChanged = !(string.Equals(localCred.Creds?.GetPlainPassword(), checkKeyChainItem?.Creds?.GetPlainPassword(), StringComparison.Ordinal));
						onDisk[model.GetKey()] = model;
						dirtyCreds.Add(Tuple.Create(localCred, model));
						if (IsScoped(localCred))
						{
							PersistSharedCredentials(localCred);
						}
					}
				}
			);
		}

		/// <summary>
		/// This function will attempt to contact the monitor agents to resolve credentials
		/// </summary>
		private bool ResolveCredentials(List<Tuple<KeyChainItem, SharedCredentialsItemModel>> dirtyCreds, IReadOnlyCollection<WcfDorveTiaClientManager> monitors)
		{
			var changed = false;
			// Unlike IsScoped, this drops shared items as well when their site is out of scope or
			// deleted.
			dirtyCreds = dirtyCreds?.Where(IsSiteInScope).ToList();

			if (dirtyCreds?.Count > 0)
			{
				try
				{
					var request = new ResolveCredentialsRequest() {
						MonitorKeyChainItems = new System.Collections.ObjectModel.Collection<MonitorKeyChainItem>(
							dirtyCreds.Select(t =>
							{
								var item = new MonitorKeyChainItem(t.Item1);
								return item;
							})
							.ToList()
						),
						Origin = "NormalSync"
					};
					string monitorId = null;
					// Every monitor is tried; a failure is logged and the loop moves on to the
					// next one.
					foreach (var monitor in monitors)
					{
						try
						{
							var result = monitor.ResolveCredentials(request);
							if (result != null)
							{
								// If several monitors answer, the last one's ClientId wins; the id
								// stays null if none answered.
								monitorId = monitor.ClientId;
								changed = true;
							}
						}
						catch (Exception e)
						{
							_logger.Error($"Failed to resolve dirty credentials on monitor {monitor.ServerFQDN}", e);
						}
					}
					// Applied to every in-scope dirty model, with a null id when no monitor
					// answered.
					dirtyCreds.Select(t => t.Item2).ToList().ForEach(t => t.WithMonitorId(monitorId));
				}
				catch (Exception e)
				{
					// Covers failures while building the request or applying monitor ids; changed
					// keeps whatever the monitor loop set.
					_logger.Error("Failed to push credentials to the monitors ", e);
				}
			}

			return changed;
		}

		private bool IsScoped(KeyChainItem item)
		{
			return item.IsShared || (SiteMap.IsInScope(item.SiteId, _independentSitesMode) && !item.IsAssociatedWithDeletedSite);
		}

		private bool IsSiteInScope(Tuple<KeyChainItem, SharedCredentialsItemModel> dirtyCred)
		{
			return SiteMap.IsInScope(dirtyCred.Item1.SiteId, _independentSitesMode) && !dirtyCred.Item1.IsAssociatedWithDeletedSite;
		}

		private static void PersistSharedCredentials(KeyChainItem localCred)
		{
			if (localCred.IsShared)
			{
				KeyChainFactory.SharedChain?.AddOrEditItem(localCred);
				_mspLogger.Debug($"For QA: Creds were update in SharedChain cache. FriendlyName={localCred.FriendlyName} UserDomain={localCred.UserDomain} SiteId={localCred.SiteId} IsAssociatedWithDeletedSite={localCred.IsAssociatedWithDeletedSite} ");
			}
			else 
			{
				KeyChainFactory.MonitorSharedChain?.AddOrEditItem(localCred);
				_mspLogger.Debug($"For QA: Creds were update in MonitorSharedChain cache. FriendlyName={localCred.FriendlyName} UserDomain={localCred.UserDomain} SiteId={localCred.SiteId} IsAssociatedWithDeletedSite={localCred.IsAssociatedWithDeletedSite} ");
			}
		}

		private static KeyChainItem GetCheckKeyChainItem(bool isShared, string key)
		{
			return isShared
				? KeyChainFactory.SharedChain.GetItem(key)
				: KeyChainFactory.MonitorSharedChain.GetItem(key)
			;
		}

		private void DeleteFromSharedCredentials(KeyChainItem localCred)
		{
			// Each branch removes the item only from the chain that does not match its IsShared
			// flag.
			if (localCred.IsShared && (KeyChainFactory.MonitorSharedChain.FindKeyChainItemByKey(localCred.Key) != null))
			{
				KeyChainFactory.MonitorSharedChain.RemoveItem(localCred);
				_mspLogger.Debug($"For QA: Creds were removed from MonitorChain cache. FriendlyName={localCred.FriendlyName} UserDomain={localCred.UserDomain} SiteId={localCred.SiteId} IsAssociatedWithDeletedSite={localCred.IsAssociatedWithDeletedSite}");
			}
			if (!localCred.IsShared && (KeyChainFactory.SharedChain.FindKeyChainItemByKey(localCred.Key) != null))
			{
				KeyChainFactory.SharedChain.RemoveItem(localCred);
				_mspLogger.Debug($"For QA: Creds were removed from SharedChain cache. FriendlyName={localCred.FriendlyName} UserDomain={localCred.UserDomain} SiteId={localCred.SiteId} IsAssociatedWithDeletedSite={localCred.IsAssociatedWithDeletedSite}");
			}
		}

		private ISiteNameProvider InitializeSiteNameProvider()
		{
			// A new provider is built on each ReadCredentials call from the ISiteMap registered
			// with ServiceDirector.
			return new SiteNameProvider(GetSiteMap());
		}

		private ISiteMap GetSiteMap()
		{
			return ServiceDirector.GetService<ISiteMap>();
		}
	}
}
