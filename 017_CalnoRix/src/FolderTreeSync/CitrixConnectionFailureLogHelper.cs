/*
 * Builds connection failure log records from StoreFront event log record data, after deciding
 * which Citrix site, and sometimes which delivery group, each event belongs to.
 * GetConnectionFailureLogRecords wraps each record in a StoreFrontEventRecord and runs a fixed
 * series of matching passes. The passes write XDSiteGuid and delivery group properties into the
 * shared record data, and each record is then created under the matched site or the repository
 * root. Each pass only looks at events that are still unassigned, so earlier passes take
 * precedence. Each value is looked up first one at a time, then in a static MemoryCache, then in
 * one batched provider query whose results are cached for five minutes.
 */
using log4net;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.CitrixConnectionFailureLogs;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;
using System.Text.RegularExpressions;
using ExtensionTypes = ZalriVio.Common.Enums.ExtensionTypes;
using XDFolderTypes = ZalriVio.Common.Enums.XDFolderTypes;

namespace FolderTreeSync
{
    internal class CitrixConnectionFailureLogHelper
    {
        #region Fields

        /// <summary>
        /// Splits a resource name at its first dot and drops an optional trailing " $..." part. For
        /// example, "SiteA.Notepad $S1" gives group 1 "SiteA" and group 2 "Notepad", while "A.B.C"
        /// gives "A" and "B.C". A name with no dot does not match.
        /// </summary>
        private static readonly Regex ApplicationAndDeliveryGroupNameRegex =
            new Regex(@"^(.+?)\.(.+?)(?: \$.+?)?$", RegexOptions.Compiled);

        private static readonly ILog Logger = LogManager.GetLogger(nameof(CitrixConnectionFailureLogHelper));

        /// <summary>
        /// Cached data:<br />
        ///  Key: Lookup kind prefix and the looked up value<br />
        ///  Value: Matches found for that value
        /// </summary>
        private static readonly MemoryCache DeliveryGroupsCache = new MemoryCache(nameof(CitrixConnectionFailureLogHelper));

        /// <summary>
        /// The provider answers the batched multi-value queries, while the records DB answers the
        /// per-value queries and creates the records.
        /// </summary>
        private readonly ICitrixClusterQueryDataProvider _citrixClusterQueryDataProvider;
        private readonly IRecordsDB _recordsDb;

        #endregion

        #region Constructors & destructors

        public CitrixConnectionFailureLogHelper(
            ICitrixClusterQueryDataProvider citrixClusterQueryDataProvider,
            IRecordsDB recordsDb)
        {
            _citrixClusterQueryDataProvider = citrixClusterQueryDataProvider ?? throw new ArgumentNullException(nameof(citrixClusterQueryDataProvider));
            _recordsDb = recordsDb ?? throw new ArgumentNullException(nameof(recordsDb));
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// This is an iterator, so nothing runs until enumeration starts, not even the site
        /// assignment. The assignment then runs once for the whole batch before the first record is
        /// yielded. The input record data is changed in place. Empty input yields nothing and never
        /// touches the repository tree.
        /// </summary>
        public IEnumerable<ConnectionFailureLogRecord> GetConnectionFailureLogRecords(
            IReadOnlyCollection<ZalriVioRecordData> records, paMachineRecord infoSource)
        {
            if (records.Count == 0)
            {
                yield break;
            }

            // The wrappers hold the same record data objects, so properties written during
            // assignment are seen by the loop below. Every record must carry a boxed integer
            // EventId, because the wrapper constructor unboxes it.
            var failureLogEvents = records
                .Select(recordData => new StoreFrontEventRecord(recordData))
                .ToList();

            // This must run before the loop, because GetParentFolderRecord reads the XDSiteGuid
            // property that the assignment passes write.
            AssignCitrixConnectionFailureLogsToParentSites(failureLogEvents);

            foreach (var recordData in records)
            {
                recordData.AddOrUpdateProperty("Source", "StoreFront Event Log");

                var parent = GetParentFolderRecord(recordData);

                // Only records placed under a site connection get xdSiteName. Records that fall
                // back to the root folder keep whatever value they already had.
                if (parent is paXDSiteConnection)
                {
                    recordData.AddOrUpdateProperty("xdSiteName", parent.sName);
                }

                var recordCreationParams = _recordsDb.CreateCreationParams(recordData);

                // The creation params are expected to be the connection failure log kind. The
                // as-cast gives null for any other kind, which the next check covers.
                var cfc = recordCreationParams as ConnectionFailureLogRecordCreationParam;
                cfc.EnsureNotNull("Citrix connection failure log creation param was not initialized correctly.");

                cfc.InformationSourceId = infoSource.oGuid;
                cfc.ParentFolder = parent;
                // The record is filed under exactly one path, the path of its resolved parent.
                cfc.FolderPaths = new List<string> { parent.Path };

                yield return (ConnectionFailureLogRecord)_recordsDb.CreateRecord(cfc);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The passes run in this order: delivery group name, single-site fallback, broker FQDN,
        /// site name, broker local name, then application name. AssignSiteId throws on a second
        /// assignment, so every pass skips events whose parent is already set.
        /// </summary>
        private void AssignCitrixConnectionFailureLogsToParentSites(
            IReadOnlyCollection<StoreFrontEventRecord> citrixConnectionFailureLogs)
        {
            AssignEventLogsByDeliveryGroupName(citrixConnectionFailureLogs);

            var repositoryTree = ServiceDirector.GetService<ISystem>().GetProvider<IRepositoryTree>();
            // Only sites of the XD extension type are candidates for the single-site fallback and
            // the site-name match.
            var citrixSites = repositoryTree.GetTreeConfiguration().XDSites
                .Values
                .Where(s => s.eXDFolderTypes == ExtensionTypes.XD)
                .ToList();

            // With exactly one XD site, every event the delivery group pass left over is assigned
            // to it, so the later passes have nothing left to do. With zero or several sites, this
            // step is skipped.
            if (citrixSites.Count == 1)
            {
                var siteId = citrixSites.Single().ObjectGuid;

                foreach (var failureLogEvent in citrixConnectionFailureLogs
                            .Where(failureLogEvent => !failureLogEvent.ParentIsAssigned))
                {
                    Logger.Debug("event_name=assignedStoreFrontEvent event_info='" + failureLogEvent.Describe() + "' match_type=BySingleCVAD site_id=" + siteId);
                    failureLogEvent.AssignSiteId(siteId);
                }
            }

            // This matches the event's ControllerDnsName against the sName of broker records. It
            // only applies to events with EventId 0, the only kind that sets BrokerFqdn.
            AssignEventLogsByBrokerProperty(
                citrixConnectionFailureLogs,
                evt => evt.BrokerFqdn,
                "sName",
                (evt, siteId) =>
                {
                    Logger.Debug("event_name=assignedStoreFrontEvent event_info='" + evt.Describe() + "' match_type=ByBrokerFQDN broker_fqdn=" + evt.BrokerFqdn + " site_id=" + siteId);
                    evt.AssignSiteId(siteId);
                });

            foreach (var failureLogEvent in citrixConnectionFailureLogs
                        .Where(failureLogEvent => !failureLogEvent.ParentIsAssigned))
            {
                // The site name taken from the resource name prefix is compared
                // case-insensitively. No match or more than one match leaves the event for the
                // later passes.
                var matchingSites = citrixSites
                    .Where(s => string.Equals(s.sName, failureLogEvent.SiteOrLocalBrokerName, StringComparison.OrdinalIgnoreCase))
                    .ToList();

                if (matchingSites.Count == 1)
                {
                    var site = matchingSites.Single();
                    Logger.Debug("event_name=assignedStoreFrontEvent event_info='" + failureLogEvent.Describe() + "' match_type=BySiteName site_name=" + failureLogEvent.SiteOrLocalBrokerName + " site_id=" + site.ObjectGuid);
                    failureLogEvent.AssignSiteId(site.ObjectGuid);
                }
            }

            // The same resource prefix is tried again, this time as a broker local name.
            AssignEventLogsByBrokerProperty(
                citrixConnectionFailureLogs,
                evt => evt.SiteOrLocalBrokerName,
                "xdBrokerLocalName",
                (evt, siteId) =>
                {
                    Logger.Debug("event_name=assignedStoreFrontEvent event_info='" + evt.Describe() + "' match_type=ByBrokerLocalName broker_name=" + evt.SiteOrLocalBrokerName + " site_id=" + siteId);
                    evt.AssignSiteId(siteId);
                });

            AssignEventLogsByApplicationName(citrixConnectionFailureLogs);

            // These events stay without XDSiteGuid, so GetParentFolderRecord places them under the
            // repository root.
            foreach (var unassignedEvent in
                    citrixConnectionFailureLogs
                        .Where(failureLogEvent => !failureLogEvent.ParentIsAssigned))
            {
                Logger.Debug("event_name=assignedStoreFrontEvent event_info='" + unassignedEvent.Describe() + "' match_type=OrganizationRoot");
            }

            // The delivery group pass is the only code here that writes DesktopGroupId. So
            // DesktopGroupName is cleared unless that pass resolved a group, and a name is kept
            // only next to a resolved id.
            foreach (var evt in citrixConnectionFailureLogs)
            {
                var recordData = evt.RecordData;

                if (string.IsNullOrEmpty((string)recordData.Properties.GetPropertyValue("DesktopGroupId")))
                {
                    recordData.AddOrUpdateProperty("DesktopGroupName", null);
                }
            }
        }

        /// <summary>
        /// Looks up DeliveryGroupOrApplicationName among delivery group folders in the repository
        /// tree. That value comes from DesktopGroupName for EventId 0, or from the second regex
        /// group for events 28 and 29. A unique match sets the site and the group id and name.
        /// Cache keys are prefixed "DG:".
        /// </summary>
        private void AssignEventLogsByDeliveryGroupName(IReadOnlyCollection<StoreFrontEventRecord> records)
        {
            var repositoryTree = ServiceDirector.GetService<ISystem>().GetProvider<IRepositoryTree>();

            AssignEventsByRecordProperty<CitrixDeliveryGroupInfo>(
                records,
                evt => evt.DeliveryGroupOrApplicationName,
                deliveryGroupName => "DG:" + deliveryGroupName,
                deliveryGroupName => GetDeliveryGroupsByName(repositoryTree, deliveryGroupName),
                deliveryGroupNames => GetDeliveryGroupsByName(deliveryGroupNames),
                (evt, deliveryGroupInfo) =>
                {
                    Logger.Debug("event_name=assignedStoreFrontEvent event_info='" + evt.Describe() + "' match_type=ByDeliveryGroupName delivery_group=" + evt.DeliveryGroupOrApplicationName + " site_id=" + deliveryGroupInfo.SiteId);
                    evt.AssignDeliveryGroup(deliveryGroupInfo);
                });
        }

        /// <summary>
        /// Phase one runs the single-value query for each unassigned event with a non-empty value.
        /// If that finds nothing, a cached result is used instead, and if there is no cached result
        /// the event is deferred. Phase two sends the distinct deferred values in one batched
        /// query. Each value's result is then cached for five minutes, with an empty result for
        /// values the batch did not return. Exactly one match assigns the event, and zero or
        /// several leave it for later passes.
        /// </summary>
        private void AssignEventsByRecordProperty<TData>(
            IReadOnlyCollection<StoreFrontEventRecord> records,
            Func<StoreFrontEventRecord, string> recordPropertyValueSelector,
            Func<string, string> cacheKeyMapper,
            Func<string, IReadOnlyCollection<TData>> singleValueQuery,
            Func<IReadOnlyCollection<string>, IReadOnlyDictionary<string, IReadOnlyCollection<TData>>> multipleValuesQuery,
            Action<StoreFrontEventRecord, TData> assignAction)
        {
            var unassignedEvents = new List<StoreFrontEventRecord>();

            foreach (var record in records.Where(_ => !_.ParentIsAssigned))
            {
                var searchValue = recordPropertyValueSelector(record);

                if (!string.IsNullOrEmpty(searchValue))
                {
                    var matches = singleValueQuery(searchValue);

                    // The cache is consulted only when the per-value query finds nothing. This
                    // lets an earlier batched result stand in for the per-value source.
                    if (matches.Count == 0)
                    {
                        if (DeliveryGroupsCache.TryGetItem<IReadOnlyCollection<TData>>(cacheKeyMapper(searchValue), out var fromCache))
                        {
                            matches = fromCache.ToList();
                        }
                        else
                        {
                            unassignedEvents.Add(record);
                        }
                    }

                    // Ambiguity is not resolved here. For example, a name that matches delivery
                    // groups in two sites gives two matches and stays unassigned.
                    if (matches.Count == 1)
                    {
                        assignAction(record, matches.Single());
                    }
                }
            }

            // query if there are not matched records
            if (unassignedEvents.Count > 0)
            {
                // Distinct uses the default string comparison, so identical values are queried
                // once. In the broker passes the values are already upper-cased.
                var uniqueSearchValues = unassignedEvents.Select(recordPropertyValueSelector).Distinct().ToList();
                var matchesBySearchValues = multipleValuesQuery(uniqueSearchValues);

                foreach (var record in unassignedEvents)
                {
                    var searchValue = recordPropertyValueSelector(record);

                    if (matchesBySearchValues.TryGetValue(searchValue, out var matches))
                    {
                        if (matches.Count == 1)
                        {
                            assignAction(record, matches.Single());
                        }
                    }
                    else
                    {
                        // Values missing from the batch result are cached as empty. A later call
                        // that again finds nothing per value then reuses the empty entry instead
                        // of deferring the event, and skips the batch query for five minutes.
                        matches = Array.Empty<TData>();
                    }

                    // The entry expires five minutes after it is added, measured in UTC.
                    var cachePolicy = new CacheItemPolicy
                    {
                        AbsoluteExpiration = DateTimeOffset.UtcNow + TimeSpan.FromMinutes(5)
                    };

                    // MemoryCache.Add keeps an existing entry with the same key. When several
                    // deferred events share one value, only the first Add takes effect, and an
                    // entry that has not expired is never refreshed.
                    bool tb = DeliveryGroupsCache.Add(new CacheItem(
                        cacheKeyMapper(searchValue),
                        matches), cachePolicy);
                }
            }
        }

        /// <summary>
        /// Returns the site connection named by XDSiteGuid. It falls back to the root folder when
        /// the guid is missing or empty, is unknown, or resolves to a record that is not a site
        /// connection.
        /// </summary>
        private static paFolderRecord GetParentFolderRecord(ZalriVioRecordData recordData)
        {
            var repositoryTree = ServiceDirector.GetService<ISystem>().GetProvider<IRepositoryTree>();
            var siteId = recordData.Properties.GetPropertyValue("XDSiteGuid") as string;

            if (!string.IsNullOrEmpty(siteId))
            {
                if (repositoryTree.FindRecordByGuid(siteId) is paXDSiteConnection site)
                {
                    return site;
                }
            }

            return repositoryTree.GetRootFolder();
        }

        private string GetStringPropertyValue(paRecord record, string propertyName)
        {
            return record.Properties.GetPropertyValue(propertyName) as string;
        }

        /// <summary>
        /// Returns delivery group folders with this exact name that carry both a site guid and an
        /// object guid. Distinct on the (site, id, name) tuple merges copies of the same group, so
        /// duplicates are not taken as an ambiguous match.
        /// </summary>
        private IReadOnlyCollection<CitrixDeliveryGroupInfo> GetDeliveryGroupsByName(
            IRepositoryTree repositoryTree, string deliveryGroupName)
        {
            return repositoryTree.FindAllRecordsByName(deliveryGroupName)
                .OfType<paXDResourceFolder>()
                .Where(folder => folder.FolderType == XDFolderTypes.DeliveryGroup)
                .Select(folder => (
                    GetStringPropertyValue(folder, "XDSiteGuid"),
                    GetStringPropertyValue(folder, "ObjectGuid"),
                    folder.sName))
                .Where(_ => !string.IsNullOrEmpty(_.Item1) && !string.IsNullOrEmpty(_.Item2))
                .Distinct()
                .Select(_ => new CitrixDeliveryGroupInfo(_.Item1, _.Item2, _.Item3))
                .ToList();
        }

        private IReadOnlyDictionary<string, IReadOnlyCollection<CitrixDeliveryGroupInfo>> GetDeliveryGroupsByName(
            IReadOnlyCollection<string> groupNames) =>
            _citrixClusterQueryDataProvider.QueryDeliveryGroupsInfoByName(groupNames);

        /// <summary>
        /// Pulls the matching keys out of the record properties according to EventId, and makes
        /// sure a parent is assigned at most once.
        /// </summary>
        class StoreFrontEventRecord
        {
            #region Constructors & destructors

            public StoreFrontEventRecord(ZalriVioRecordData recordData)
            {
                RecordData = recordData ?? throw new ArgumentNullException(nameof(recordData));

                EventId = (int)recordData.Properties.GetPropertyValue("EventId");
                FailureDateTime = recordData.Properties.GetPropertyValue("FailureDate") as DateTime?;

                // For EventId 0, SiteOrLocalBrokerName stays null, so the site-name and
                // broker-local-name passes skip these events.
                if (EventId == 0)
                {
                    BrokerFqdn = (string)recordData.Properties.GetPropertyValue("ControllerDnsName");
                    DeliveryGroupOrApplicationName = (string)recordData.Properties.GetPropertyValue("DesktopGroupName");
                }
                else if (EventId == 28 || EventId == 29)
                {
                    ResourceName = (string)recordData.Properties.GetPropertyValue("ResourceName");

                    var match = ApplicationAndDeliveryGroupNameRegex.Match(ResourceName);

                    if (match.Success)
                    {
                        SiteOrLocalBrokerName = match.Groups[1].Value;
                        DeliveryGroupOrApplicationName = match.Groups[2].Value;
                    }
                }
            }

            #endregion

            #region Public properties

            public ZalriVioRecordData RecordData { get; }

            private int EventId { get; }

            private DateTime? FailureDateTime { get; }

            private string ResourceName { get; }

            public string BrokerFqdn { get; }

            public string SiteOrLocalBrokerName { get; }

            public string DeliveryGroupOrApplicationName { get; }

            #endregion

            #region Public methods

            /// <summary>
            /// Marks the event as assigned first, then writes the site guid and the group id and
            /// name into the shared record data.
            /// </summary>
            public void AssignDeliveryGroup(CitrixDeliveryGroupInfo deliveryGroup)
            {
                HandleParentAssignment();

                AssignParentSite(deliveryGroup.SiteId);
                RecordData.AddOrUpdateProperty("DesktopGroupId", deliveryGroup.DeliveryGroupId);
                RecordData.AddOrUpdateProperty("DesktopGroupName", deliveryGroup.DeliveryGroupName);
            }

            public void AssignSiteId(string siteId)
            {
                HandleParentAssignment();

                AssignParentSite(siteId);
            }

            #endregion

            #region Private methods

            /// <summary>
            /// This is the single-assignment guard. A second call throws InvalidOperationException,
            /// which is why every pass filters on ParentIsAssigned.
            /// </summary>
            private void HandleParentAssignment()
            {
                if (ParentIsAssigned)
                {
                    throw new InvalidOperationException("Parent for StoreFront event is already assigned");
                }

                ParentIsAssigned = true;
            }

            private void AssignParentSite(string siteId)
            {
                RecordData.AddOrUpdateProperty("XDSiteGuid", siteId);
            }

            #endregion

            public string Describe()
            {
                // The "u" format prints the universal sortable date pattern, and a missing
                // FailureDate prints as empty text.
                return $"Event {EventId} on {FailureDateTime:u} (Resource: {ResourceName})";
            }

            /// <summary>
            /// Only HandleParentAssignment sets this, and it never goes back to false.
            /// </summary>
            public bool ParentIsAssigned { get; private set; }
        }

        /// <summary>
        /// Assigns events to sites by a broker property value.
        /// </summary>
        /// <param name="records">Events to assign</param>
        /// <param name="recordPropertyValueSelector">Returns the broker property value for an event</param>
        /// <param name="recordPropertyName">Name of the broker property to match</param>
        /// <param name="assignAction">Assigns a matched site ID to an event</param>
        private void AssignEventLogsByBrokerProperty(IReadOnlyCollection<StoreFrontEventRecord> records,
                                                     Func<StoreFrontEventRecord, string> recordPropertyValueSelector,
                                                     string recordPropertyName,
                                                     Action<StoreFrontEventRecord, string> assignAction)
        {
            // Values are upper-cased with the invariant culture before lookup, caching and
            // batching. Events whose values differ only in case therefore share one key; for
            // example, "ddc1" becomes "Broker:xdBrokerLocalName:DDC1". Null values stay null and
            // are skipped.
            AssignEventsByRecordProperty<string>(
                records,
                evt =>
                {
                    var recordPropertyValue = recordPropertyValueSelector(evt);

                    return recordPropertyValue == null
                        ? null
                        : StringCaseExtensions.ToUpperCaseInvariant(recordPropertyValue);
                },
                brokerReference => "Broker:" + recordPropertyName + ":" + brokerReference,
                brokerReference => GetSiteIdsByBrokerProperty(recordPropertyName, brokerReference),
                brokerReferences => GetRecordsByBrokerProperty(recordPropertyName, brokerReferences),
                assignAction);
        }

        /// <summary>
        /// Tries the same DeliveryGroupOrApplicationName value again, this time against published
        /// application names. Cache keys are prefixed "App:" so they cannot clash with the "DG:"
        /// entries for the same text.
        /// </summary>
        private void AssignEventLogsByApplicationName(IReadOnlyCollection<StoreFrontEventRecord> records)
        {
            AssignEventsByRecordProperty<string>(
                records,
                evt => evt.DeliveryGroupOrApplicationName,
                applicationName => "App:" + applicationName,
                applicationName => GetSiteIdsByApplicationName(applicationName),
                applicationNames => GetSiteIdsByApplicationName(applicationNames),
                (evt, siteId) =>
                {
                    Logger.Debug("event_name=assignedStoreFrontEvent event_info='" + evt.Describe() + "' match_type=ByApplicationName broker_name=" + evt.DeliveryGroupOrApplicationName + " site_id=" + siteId);
                    evt.AssignSiteId(siteId);
                });
        }

        /// <summary>
        /// Reads broker records from XD_Brokers whose property equals the value. It returns their
        /// distinct non-empty site guids, so several brokers in one site count as a single match.
        /// </summary>
        private IReadOnlyCollection<string> GetSiteIdsByBrokerProperty(string recordPropertyName, string recordPropertyValue)
        {
            var brokerRecords = _recordsDb.QueryRecordsByPropertyValue("XD_Brokers", recordPropertyName, recordPropertyValue);

            return brokerRecords
                .Select(record => GetStringPropertyValue(record, "XDSiteGuid"))
                .Where(siteId => !string.IsNullOrEmpty(siteId))
                .Distinct()
                .ToList();
        }

        private IReadOnlyDictionary<string, IReadOnlyCollection<string>> GetRecordsByBrokerProperty(
            string recordPropertyName,
            IReadOnlyCollection<string> recordPropertyValues) =>
            _citrixClusterQueryDataProvider.QuerySiteIdsByBrokerProperty(recordPropertyName, recordPropertyValues);

        /// <summary>
        /// Looks up ProcessGroups records by published application name and returns their distinct
        /// non-empty site guids. An application published in two sites gives two ids, which leaves
        /// the event unassigned.
        /// </summary>
        private IReadOnlyCollection<string> GetSiteIdsByApplicationName(string applicationName)
        {
            var brokerRecords = _recordsDb.QueryRecordsByPropertyValue(
                "ProcessGroups",
                "XDPublishedApplicationPublishedName",
                applicationName);

            return brokerRecords
                .Select(record => GetStringPropertyValue(record, "XDSiteGuid"))
                .Where(clusterId => !string.IsNullOrEmpty(clusterId))
                .Distinct()
                .ToList();
        }

        private IReadOnlyDictionary<string, IReadOnlyCollection<string>> GetSiteIdsByApplicationName(
            IReadOnlyCollection<string> applicationNames) =>
            _citrixClusterQueryDataProvider.QuerySiteIdsByApplicationName(applicationNames);

        #endregion
    }
}
