/*
 * Works out which Citrix site, and where it can which delivery group, each StoreFront
 * connection-failure record belongs to, and writes the result into the record's properties.
 * AssignParents runs a fixed series of matching steps over a batch of StoreFrontEvent wrappers,
 * and each step only looks at events whose parent is still unassigned. The key-based steps share
 * AssignUsingLookup. It tries local repository or records-database data first, then a five-minute
 * static cache, and sends only the still-unknown keys to the cluster query provider in one batched
 * call. Events that no step matches are only logged as organization-root matches.
 */
using log4net;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;
using System.Text.RegularExpressions;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.CitrixConnectionFailureLogs;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Services;

namespace A
{
	internal class CitrixConnectionFailureLogHelper
	{
		private static readonly ILog Log;

		/// <summary>
		/// Shared by every instance. It holds lookup results for five minutes, and each key carries
		/// a prefix per lookup ("DG:", "App:", "Broker:&lt;property&gt;:") so the different lookups
		/// stay apart.
		/// </summary>
		private static readonly MemoryCache Cache;

		private readonly ICitrixClusterQueryDataProvider _citrixClusterQueryDataProvider;

		private readonly IRecordsDB _recordsDb;

		static CitrixConnectionFailureLogHelper()
		{
			Log = LogManager.GetLogger("CitrixConnectionFailureLogHelper");
			Cache = new MemoryCache("CitrixConnectionFailureLogHelper", null);
		}

		public CitrixConnectionFailureLogHelper(ICitrixClusterQueryDataProvider citrixClusterQueryDataProvider, IRecordsDB recordsDb)
		{
			_citrixClusterQueryDataProvider = citrixClusterQueryDataProvider ?? throw new ArgumentNullException("citrixClusterQueryDataProvider");
			_recordsDb = recordsDb ?? throw new ArgumentNullException("recordsDb");
		}

		/// <summary>
		/// Order matters because each step skips events already assigned, so an earlier match wins.
		/// The steps run as delivery-group name, single-site fallback, broker FQDN, site name,
		/// broker local name and then application name.
		/// </summary>
		private void AssignParents(IReadOnlyCollection<StoreFrontEvent> events)
		{
			AssignByDeliveryGroupName(events);
			// Only XenDesktop-type site connections from the repository tree take part in the
			// single-site and site-name steps.
			List<cuXDSiteConnectionItem> sites = ServiceDirector.GetService<ISystem>().GetProvider<IRepositoryTree>().GetTreeConfiguration().XDSites.Values
				.Where(site => site.eXDFolderTypes == ExtensionTypes.XenDesktop)
				.ToList();
			// With exactly one such site, every event left after the delivery-group step goes to
			// it, so the later steps have nothing left to do. With zero or several sites this step
			// is skipped.
			if (sites.Count == 1)
			{
				string siteId = sites.Single().ObjectGuid;
				foreach (StoreFrontEvent storeFrontEvent in events.Where(e => !e.ParentIsAssigned))
				{
					Log.Debug("event_name=assignedStoreFrontEvent event_info='" + storeFrontEvent.Describe() + "' match_type=BySingleCVAD site_id=" + siteId);
					storeFrontEvent.AssignSite(siteId);
				}
			}
			AssignByBrokerFqdn(events);
			foreach (StoreFrontEvent storeFrontEvent in events.Where(e => !e.ParentIsAssigned))
			{
				// Site names are compared case-insensitively with the name parsed from
				// ResourceName. A name shared by two sites gives two matches and assigns nothing.
				List<cuXDSiteConnectionItem> matchingSites = sites
					.Where(site => string.Equals(site.sName, storeFrontEvent.SiteOrLocalBrokerName, StringComparison.OrdinalIgnoreCase))
					.ToList();
				if (matchingSites.Count == 1)
				{
					cuXDSiteConnectionItem site = matchingSites.Single();
					Log.Debug("event_name=assignedStoreFrontEvent event_info='" + storeFrontEvent.Describe() + "' match_type=BySiteName site_name=" + storeFrontEvent.SiteOrLocalBrokerName + " site_id=" + site.ObjectGuid);
					storeFrontEvent.AssignSite(site.ObjectGuid);
				}
			}
			AssignByBrokerLocalName(events);
			AssignByApplicationName(events);
			// Events still unassigned here are only logged, and no site guid is written for them.
			foreach (StoreFrontEvent storeFrontEvent in events.Where(e => !e.ParentIsAssigned))
			{
				Log.Debug("event_name=assignedStoreFrontEvent event_info='" + storeFrontEvent.Describe() + "' match_type=OrganizationRoot");
			}
			// An event without a DesktopGroupId has its DesktopGroupName cleared, including events
			// matched only to a site, so no record leaves with a group name but no group id.
			foreach (StoreFrontEvent storeFrontEvent in events)
			{
				ZalriVioRecordData recordData = storeFrontEvent.RecordData;
				if (string.IsNullOrEmpty((string)recordData.Properties.GetPropertyValue("DesktopGroupId")))
				{
					recordData.AddOrUpdateProperty("DesktopGroupName", null);
				}
			}
		}

		/// <summary>
		/// Matches the event's delivery-group name against DeliveryGroup folders of the same name
		/// in the repository tree. The site id and group id come from each folder's XDSiteGuid and
		/// ObjectGuid properties, and folders missing either one are dropped.
		/// </summary>
		private void AssignByDeliveryGroupName(IReadOnlyCollection<StoreFrontEvent> events)
		{
			IRepositoryTree repositoryTree = ServiceDirector.GetService<ISystem>().GetProvider<IRepositoryTree>();
			AssignUsingLookup<CitrixDeliveryGroupInfo>(
				events,
				e => e.DeliveryGroupOrApplicationName,
				name => "DG:" + name,
				name => repositoryTree.FindAllRecordsByName(name)
					.OfType<paXDResourceFolder>()
					.Where(folder => folder.FolderType == XDFolderTypes.DeliveryGroup)
					.Select(folder => (SiteId: GetStringProperty(folder, "XDSiteGuid"), DeliveryGroupId: GetStringProperty(folder, "ObjectGuid"), Name: folder.sName))
					.Where(info => !string.IsNullOrEmpty(info.SiteId) && !string.IsNullOrEmpty(info.DeliveryGroupId))
					.Distinct()
					.Select(info => new CitrixDeliveryGroupInfo(info.SiteId, info.DeliveryGroupId, info.Name))
					.ToList(),
				names => _citrixClusterQueryDataProvider.QueryDeliveryGroupsInfoByName(names),
				(e, deliveryGroup) =>
				{
					Log.Debug("event_name=assignedStoreFrontEvent event_info='" + e.Describe() + "' match_type=ByDeliveryGroupName delivery_group=" + e.DeliveryGroupOrApplicationName + " site_id=" + deliveryGroup.SiteId);
					e.AssignDeliveryGroup(deliveryGroup);
				});
		}

		/// <summary>
		/// Matches the event's broker FQDN against the sName of XD_Brokers records.
		/// </summary>
		private void AssignByBrokerFqdn(IReadOnlyCollection<StoreFrontEvent> events)
		{
			AssignByBrokerProperty(events, "sName", e => e.BrokerFqdn, (e, siteId) =>
			{
				Log.Debug("event_name=assignedStoreFrontEvent event_info='" + e.Describe() + "' match_type=ByBrokerFQDN broker_fqdn=" + e.BrokerFqdn + " site_id=" + siteId);
				e.AssignSite(siteId);
			});
		}

		/// <summary>
		/// Matches the name parsed from ResourceName against the xdBrokerLocalName of XD_Brokers
		/// records.
		/// </summary>
		private void AssignByBrokerLocalName(IReadOnlyCollection<StoreFrontEvent> events)
		{
			AssignByBrokerProperty(events, "xdBrokerLocalName", e => e.SiteOrLocalBrokerName, (e, siteId) =>
			{
				Log.Debug("event_name=assignedStoreFrontEvent event_info='" + e.Describe() + "' match_type=ByBrokerLocalName broker_name=" + e.SiteOrLocalBrokerName + " site_id=" + siteId);
				e.AssignSite(siteId);
			});
		}

		/// <summary>
		/// A key is passed through UNV.J before it is used for the lookup and in the cache key. It
		/// resolves to the distinct, non-empty XDSiteGuid values of the matching XD_Brokers
		/// records. A null key stays null, and the event is skipped.
		/// </summary>
		private void AssignByBrokerProperty(IReadOnlyCollection<StoreFrontEvent> events, string propertyName, Func<StoreFrontEvent, string> keySelector, Action<StoreFrontEvent, string> assign)
		{
			AssignUsingLookup<string>(
				events,
				e =>
				{
					string key = keySelector(e);
					if (key == null)
					{
						return null;
					}
					return UNV.J(key);
				},
				key => "Broker:" + propertyName + ":" + key,
				key => _recordsDb.QueryRecordsByPropertyValue("XD_Brokers", propertyName, key)
					.Select(record => record.Properties.GetPropertyValue("XDSiteGuid") as string)
					.Where(siteId => !string.IsNullOrEmpty(siteId))
					.Distinct()
					.ToList(),
				keys => _citrixClusterQueryDataProvider.QuerySiteIdsByBrokerProperty(propertyName, keys),
				assign);
		}

		/// <summary>
		/// Last key-based step. It matches the name against published application names in
		/// ProcessGroups records, and falls back to the cluster query provider.
		/// </summary>
		private void AssignByApplicationName(IReadOnlyCollection<StoreFrontEvent> events)
		{
			AssignUsingLookup<string>(
				events,
				e => e.DeliveryGroupOrApplicationName,
				name => "App:" + name,
				FindSiteIdsByApplicationName,
				QuerySiteIdsByApplicationNames,
				(e, siteId) =>
				{
					Log.Debug("event_name=assignedStoreFrontEvent event_info='" + e.Describe() + "' match_type=ByApplicationName broker_name=" + e.DeliveryGroupOrApplicationName + " site_id=" + siteId);
					e.AssignSite(siteId);
				});
		}

		/// <summary>
		/// An event with a non-empty key is assigned only when exactly one candidate is found; zero
		/// or several candidates leave it unassigned. Example: key A has one local site, B has no
		/// local result but a cached empty list, and C has no local result and no cache entry. A is
		/// assigned at once, B is skipped without a remote call, and only C goes to remoteLookup.
		/// </summary>
		private void AssignUsingLookup<TData>(IReadOnlyCollection<StoreFrontEvent> events, Func<StoreFrontEvent, string> keySelector, Func<string, string> cacheKeySelector, Func<string, IReadOnlyCollection<TData>> localLookup, Func<IReadOnlyCollection<string>, IReadOnlyDictionary<string, IReadOnlyCollection<TData>>> remoteLookup, Action<StoreFrontEvent, TData> assign)
		{
			List<StoreFrontEvent> unresolved = new List<StoreFrontEvent>();
			foreach (StoreFrontEvent storeFrontEvent in events.Where(e => !e.ParentIsAssigned))
			{
				string key = keySelector(storeFrontEvent);
				if (string.IsNullOrEmpty(key))
				{
					continue;
				}
				IReadOnlyCollection<TData> candidates = localLookup(key);
				// Only an empty local result falls through to the cache. Two or more local
				// candidates are ambiguous and never reach the cache or the remote lookup.
				if (candidates.Count == 0)
				{
					if (Cache.TryGetItem(cacheKeySelector(key), out IReadOnlyCollection<TData> cached))
					{
						candidates = cached.ToList();
					}
					else
					{
						// Events are queued rather than keys, so every event that shares a key is
						// settled by the one remote call.
						unresolved.Add(storeFrontEvent);
					}
				}
				if (candidates.Count == 1)
				{
					assign(storeFrontEvent, candidates.Single());
				}
			}
			if (unresolved.Count > 0)
			{
				// keySelector is called again here, so it must return the same key for an event on
				// every call.
				List<string> keys = unresolved.Select(keySelector).Distinct().ToList();
				IReadOnlyDictionary<string, IReadOnlyCollection<TData>> remoteResults = remoteLookup(keys);
				foreach (StoreFrontEvent storeFrontEvent in unresolved)
				{
					string key = keySelector(storeFrontEvent);
					if (remoteResults.TryGetValue(key, out IReadOnlyCollection<TData> candidates))
					{
						// Several remote candidates leave the event unassigned but are still
						// cached, so the ambiguity is remembered for the next batch.
						if (candidates.Count == 1)
						{
							assign(storeFrontEvent, candidates.Single());
						}
					}
					else
					{
						// A key missing from the remote result is cached as an empty list, so for
						// five minutes later batches skip it without another remote call.
						candidates = Array.Empty<TData>();
					}
					CacheItemPolicy policy = new CacheItemPolicy
					{
						AbsoluteExpiration = DateTimeOffset.UtcNow + TimeSpan.FromMinutes(5)
					};
					// MemoryCache.Add does not replace an existing entry, so when several queued
					// events share a key only the first Add stores it.
					Cache.Add(new CacheItem(cacheKeySelector(key), candidates), policy);
				}
			}
		}

		/// <summary>
		/// Returns the site connection named by the record's XDSiteGuid. It returns the repository
		/// root folder when the guid is empty or does not resolve to a paXDSiteConnection.
		/// </summary>
		private static paFolderRecord GetParentFolder(ZalriVioRecordData recordData)
		{
			IRepositoryTree repositoryTree = ServiceDirector.GetService<ISystem>().GetProvider<IRepositoryTree>();
			string siteId = recordData.Properties.GetPropertyValue("XDSiteGuid") as string;
			if (!string.IsNullOrEmpty(siteId))
			{
				paXDSiteConnection siteConnection = repositoryTree.FindRecordByGuid(siteId) as paXDSiteConnection;
				if (siteConnection != null)
				{
					return siteConnection;
				}
			}
			return repositoryTree.GetRootFolder();
		}

		/// <summary>
		/// Gives null when the value is not a string, and the delivery-group filter then drops that
		/// folder.
		/// </summary>
		private string GetStringProperty(paRecord record, string propertyName)
		{
			return record.Properties.GetPropertyValue(propertyName) as string;
		}

		/// <summary>
		/// Returns the distinct, non-empty site guids of ProcessGroups records whose published name
		/// equals the application name. More than one site means the name is ambiguous.
		/// </summary>
		private IReadOnlyCollection<string> FindSiteIdsByApplicationName(string applicationName)
		{
			return _recordsDb.QueryRecordsByPropertyValue("ProcessGroups", "XDPublishedApplicationPublishedName", applicationName)
				.Select(record => record.Properties.GetPropertyValue("XDSiteGuid") as string)
				.Where(siteId => !string.IsNullOrEmpty(siteId))
				.Distinct()
				.ToList();
		}

		private IReadOnlyDictionary<string, IReadOnlyCollection<string>> QuerySiteIdsByApplicationNames(IReadOnlyCollection<string> applicationNames)
		{
			return _citrixClusterQueryDataProvider.QuerySiteIdsByApplicationName(applicationNames);
		}

		/// <summary>
		/// Wraps one failure record and extracts its lookup keys once, at construction. It tracks
		/// whether a parent has been assigned, and each assignment writes straight into the wrapped
		/// record's properties.
		/// </summary>
		private class StoreFrontEvent
		{
			private readonly ZalriVioRecordData _recordData;

			private readonly int _eventId;

			private readonly DateTime? _failureDateTime;

			private readonly string _resourceName;

			private readonly string _brokerFqdn;

			private readonly string _siteOrLocalBrokerName;

			private readonly string _deliveryGroupOrApplicationName;

			/// <summary>
			/// Set only through MarkParentAssigned, which rejects a second assignment.
			/// </summary>
			private bool _parentIsAssigned;

			/// <summary>
			/// Splits ResourceName at its first dot into a site or local broker name and a
			/// delivery-group or application name, dropping an optional trailing " $..." suffix.
			/// For example, "SiteA.Desk Pool $S1" gives "SiteA" and "Desk Pool", and
			/// "SiteA.App.One" gives "SiteA" and "App.One".
			/// </summary>
			private static readonly Regex ResourceNameRegex = new Regex("^(.+?)\\.(.+?)(?: \\$.+?)?$", RegexOptions.Compiled);

			public ZalriVioRecordData RecordData
			{
				get
				{
					return _recordData;
				}
			}

			private int EventId
			{
				get
				{
					return _eventId;
				}
			}

			private DateTime? FailureDateTime
			{
				get
				{
					return _failureDateTime;
				}
			}

			private string ResourceName
			{
				get
				{
					return _resourceName;
				}
			}

			public string BrokerFqdn
			{
				get
				{
					return _brokerFqdn;
				}
			}

			public string SiteOrLocalBrokerName
			{
				get
				{
					return _siteOrLocalBrokerName;
				}
			}

			public string DeliveryGroupOrApplicationName
			{
				get
				{
					return _deliveryGroupOrApplicationName;
				}
			}

			public bool ParentIsAssigned
			{
				get
				{
					return _parentIsAssigned;
				}
				private set
				{
					_parentIsAssigned = value;
				}
			}

			public StoreFrontEvent(ZalriVioRecordData recordData)
			{
				_recordData = recordData ?? throw new ArgumentNullException("recordData");
				_eventId = (int)recordData.Properties.GetPropertyValue("EventId");
				_failureDateTime = recordData.Properties.GetPropertyValue("FailureDate") as DateTime?;
				// Event 0 carries the controller DNS name and the delivery-group name directly,
				// while events 28 and 29 derive their keys from ResourceName. Any other id leaves
				// every key null.
				if (EventId == 0)
				{
					_brokerFqdn = (string)recordData.Properties.GetPropertyValue("ControllerDnsName");
					_deliveryGroupOrApplicationName = (string)recordData.Properties.GetPropertyValue("DesktopGroupName");
				}
				else if (EventId == 28 || EventId == 29)
				{
					_resourceName = (string)recordData.Properties.GetPropertyValue("ResourceName");
					Match match = ResourceNameRegex.Match(ResourceName);
					// A ResourceName without a dot fails to match and leaves both parsed keys
					// null.
					if (match.Success)
					{
						_siteOrLocalBrokerName = match.Groups[1].Value;
						_deliveryGroupOrApplicationName = match.Groups[2].Value;
					}
				}
			}

			/// <summary>
			/// Writes the site guid, group id and group name together. The final cleanup in
			/// AssignParents keeps the name only when this group id is non-empty.
			/// </summary>
			public void AssignDeliveryGroup(CitrixDeliveryGroupInfo deliveryGroup)
			{
				MarkParentAssigned();
				SetSiteGuid(deliveryGroup.SiteId);
				RecordData.AddOrUpdateProperty("DesktopGroupId", deliveryGroup.DeliveryGroupId);
				RecordData.AddOrUpdateProperty("DesktopGroupName", deliveryGroup.DeliveryGroupName);
			}

			public void AssignSite(string siteId)
			{
				MarkParentAssigned();
				SetSiteGuid(siteId);
			}

			/// <summary>
			/// Enforces the one-assignment rule. Callers filter on ParentIsAssigned first, so
			/// reaching the throw means two steps matched the same event.
			/// </summary>
			private void MarkParentAssigned()
			{
				if (ParentIsAssigned)
				{
					throw new InvalidOperationException("Parent for StoreFront event is already assigned");
				}
				ParentIsAssigned = true;
			}

			private void SetSiteGuid(string siteId)
			{
				RecordData.AddOrUpdateProperty("XDSiteGuid", siteId);
			}

			public string Describe()
			{
				// The u format prints the failure time in universal sortable form. A missing date
				// or resource name prints as empty text.
				return $"Event {EventId} on {FailureDateTime:u} (Resource: {ResourceName})";
			}
		}
	}
}
