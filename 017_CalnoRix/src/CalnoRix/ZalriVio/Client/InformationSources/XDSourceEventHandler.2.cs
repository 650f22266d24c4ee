/*
 * Applies one batch of record events from a site channel to a database transaction and the
 * channel's cached state. On a snapshot it first rewrites the site, environment and group
 * container records, then it handles the add, update and remove events grouped by type. Removals
 * drop cached records and per-table bookkeeping before the row is written and deleted, and
 * application instances get end dates. Every batch ends by recomputing each VDA's black-hole
 * status from its connections and by copying instance end dates into buffered end dates once
 * StampEndDateStability's timestamp shows they have stayed unchanged long enough.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using ZalriVio.Common.Enums;
using FolderTreeSync;
using log4net;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Adapters;
using RecordEventType = PRINENOR.Package.RecordEventType;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public partial class XDSourceEventHandler: BackwardCompatibilitySupport, IExtensionSourceEventHandler
    {
        /// <summary>
        /// When fromSnapshot is true the container records are rewritten before any event is
        /// applied; a thrown container lookup failure aborts the call, so no event of the batch is
        /// handled and the two closing passes do not run.
        /// </summary>
        protected virtual void HandleExtensionsEvents(ExtensionSourceChannelState state, RecordEventCollection informationEvents, CalnoRix.ZalriVio.Client.Records.DB.IDBTransaction transaction, bool fromSnapshot)
        {
            string comment;
            // The channel must be a paXDSiteConnection, because site is dereferenced on the next
            // line with no null check.
            paXDSiteConnection site = this.Channel as paXDSiteConnection;
            ExtensionTypes extensionType = site.XDConfiguration.eXDFolderTypes;
            Dictionary<string, string> groups = new Dictionary<string, string>();
            var oldEnvironment = FindContainerForExtension(state, extensionType, false, out comment);
            if (oldEnvironment != null)
                if (oldEnvironment.Children != null)
                {
                    foreach (var group in oldEnvironment.Children)
                        groups.Add(group.Value.ID, group.Value.Path);
                }
            if (fromSnapshot)
            {
                // Builds an update for the site's own record, keyed by its entity name and ID,
                // carrying only the properties set below.
                ZalriVioRecordData siteData = new ZalriVioRecordData(site.EntityName, site.ID);
                siteData.AddOrUpdateProperty("SourceName", state.CurrentAlternative.DisplayName);
                siteData.AddOrUpdateProperty("xdFolderType", site.FolderType); //required for the segmentation
                if (site.FolderType == XDFolderTypes.Horizon)
                {
                    // Takes the first HZ_VirtualCenters event, compared ignoring case; hzPodName
                    // receives its hzSite value. With no such event both values are null and are
                    // still written as null properties.
                    var hzSite = informationEvents.Events.FirstOrDefault(e => e.RecordTable.Equals("HZ_VirtualCenters", StringComparison.CurrentCultureIgnoreCase));
                    var hzPodName = hzSite?.Data.Properties.GetPropertyValue("hzSite");
                    var hzPod = hzSite?.Data.Properties.GetPropertyValue("hzPod");

                    siteData.AddOrUpdateProperty("hzSite", hzPodName);
                    siteData.AddOrUpdateProperty("hzPod", hzPod);
                    siteData.AddOrUpdateProperty("IsConnected", true);

                    // The pod property is pushed only when the virtual center event supplied one.
                    if (hzPod != null)
                        UpdateHorizonPodProperty(transaction, site, (string)hzPod);
                }

                // Prefers an Add event flagged as root folder in the Folders table (exact-case
                // match), else the first Folders event of any type; with neither, no folder
                // properties are copied onto the site.
                var folderRecordEvent = informationEvents.Events.Where(e => e.EventType == RecordEventType.Add && e.IsRootFolder).FirstOrDefault(x=> x.RecordTable== "Folders") ??
                                        informationEvents.Events.Where(e=> e.RecordTable=="Folders").FirstOrDefault();
                if (folderRecordEvent != null)
                    if (folderRecordEvent.Data != null)
                        CopySiteProperties(siteData, folderRecordEvent.Data);
                transaction.Update(siteData);

                // Throwing here leaves every event of this batch unhandled.
                var environment = FindContainerByExtensionType(state, extensionType, out comment);
                if (environment == null)
                    throw new Exception($"Failed to update EUC environment. container was not found. Details: {comment}");

                var environmentData = new ZalriVioRecordData(environment.EntityName, environment.ID);
                environmentData.AddOrUpdateProperty("xdFolderType", environment.FolderType);
                // Non-Horizon sites write xdSiteName; Horizon sites write hzPod with the site name
                // only when not in standard mode, so a standard Horizon environment gets neither
                // property.
                if (site.FolderType != XDFolderTypes.Horizon)
                {
                    environmentData.AddOrUpdateProperty("xdSiteName", site.sName);
                }
                else if (!site.XDConfiguration.IsHorizonStandard)
                {
                    environmentData.AddOrUpdateProperty("hzPod", site.sName);
                }
                environmentData.AddOrUpdateProperty("SourceName", state.CurrentAlternative.DisplayName);
                transaction.Update(environmentData);

                // The same lookup as at the start of the method, returning the group container
                // rather than the environment.
                var group2 = FindContainerForExtension(state, extensionType, false, out comment); //not looking for environment
                if (group2 == null)
                    throw new Exception($"Failed to update EUC environment. Container was not found. Details: {comment}");
                
                var groupData = new ZalriVioRecordData(group2.EntityName, group2.ID);
                groupData.AddOrUpdateProperty("xdFolderType", group2.FolderType);
                groupData.AddOrUpdateProperty("SourceName", state.CurrentAlternative.DisplayName);
                if (site.FolderType != XDFolderTypes.Horizon)
                {
                    groupData.AddOrUpdateProperty("xdSiteName", site.sName);
                }
                transaction.Update(groupData);

                // Every record returned by GetChildren is updated with the new SourceName only, so
                // a changed source display name reaches all of them.
                foreach (var child in group2.GetChildren().Select(childRecord => new ZalriVioRecordData(childRecord.EntityName, childRecord.ID)))
                {
                    child.AddOrUpdateProperty("SourceName", state.CurrentAlternative.DisplayName);
                    transaction.Update(child);
                }
            }

            // Events are grouped by type keeping only their data, sorted by the enum's numeric
            // value, so each type is handled as one list by a single case; types without a case
            // below are ignored.
            foreach (var ExtensionTypeRecord in informationEvents.Events.GroupBy(key => key.EventType, key => key.Data).OrderBy(key => (int)key.Key).ToDictionary(key => key.Key, key => key.ToList()))
            {//Events of added, updated and removed are separated, without any spacific overlap order
                switch (ExtensionTypeRecord.Key)
                {
                    // Add and Snapshot share one path, with fromSnapshot passed through unchanged.
                    case RecordEventType.Add:
                    case RecordEventType.Snapshot:
//handle new \ updated events
                            AddRecordsToDb(transaction, state, ExtensionTypeRecord.Value, fromSnapshot);
	                    break;
                    case RecordEventType.Update:
                        // Updates are dequeued and processed one at a time in arrival order.
                        var recordQueue = new ZalriVioRecordQueue();
                        recordQueue.EnqueueAll(ExtensionTypeRecord.Value);
                        while (recordQueue.Count > 0)
                        {
                            var updatedRecord = recordQueue.Dequeue();
                            ProcessXdRecord(state, transaction, updatedRecord);
                        }
                        break;
                    case RecordEventType.Remove:
                        foreach (var remRecord in ExtensionTypeRecord.Value)// removed
                        {
                            // The cached record is read before the cache entry is dropped, since
                            // after RemoveRecordFromCache the instance end-date logic below could
                            // no longer see its stored dates.
                            var existingRecord = state.GetRecord<paRecord>(remRecord.RecordId);
                            state.RemoveRecordFromCache(remRecord.RecordId);
                            if (remRecord.TableName.Equals("XD_DeliveryGroups",StringComparison.OrdinalIgnoreCase))
                            {
                                // The ID leaves the delivery group set under its lock, and the
                                // group's volatile folders are removed within the same
                                // transaction.
                                lock (deliveryGroupIds) deliveryGroupIds.Remove(remRecord.RecordId);
                                var removedFolders = repositoryTree.RemoveVolatileFolders(new[] { remRecord.RecordId }, transaction, true);
                                ResetCounters(remRecord);
                            }
                            else if (remRecord.TableName.Equals("XD_Brokers", StringComparison.OrdinalIgnoreCase))
                            {
                                ResetCounters(remRecord);
                            }

                            if (remRecord.TableName.Equals("XD_Applications", StringComparison.OrdinalIgnoreCase))
                            {
                                ResetCounters(remRecord);
                                // Renaming the table makes the Update and RemoveRecord below
                                // target ProcessGroups instead of XD_Applications.
                                remRecord.TableName = "ProcessGroups";
                            }
                            if (remRecord.TableName.Equals("XD_Application_Instances", StringComparison.OrdinalIgnoreCase))
                            {
                                // The as cast yields null when no cached instance exists;
                                // SetInstanceEndDates then falls back to the current time.
                                SetInstanceEndDates(remRecord, existingRecord as paXDApplicationInstanceRecord);
                                OnAppInstanceRemoved(existingRecord as paXDApplicationInstanceRecord, remRecord);
                            }

                            //remove the record from the transaction
                            transaction.Update(remRecord);
                            // The Update just above writes the properties added in this loop, such
                            // as end dates, before the row is removed under the same, possibly
                            // renamed, table name.
                            transaction.RemoveRecord(remRecord.TableName, remRecord.RecordId, false);
                        }
                        break;
                }
            }
            // Both passes run for every batch, even one without events, because their results
            // depend on the current clock and not only on incoming records.
            UpdateBlackHoleStatus(state, transaction);
            UpdateBufferedEndDates(state, transaction);
        }

        /// <summary>
        /// Writes, for each cached VDA, its recent failed-attempt count and threshold, and flips
        /// its black-hole flag only when IsBlackHole disagrees with the stored value.
        /// </summary>
        private void UpdateBlackHoleStatus(ExtensionSourceChannelState state, CalnoRix.ZalriVio.Client.Records.DB.IDBTransaction transaction)
        {
            var existingConnections = state.GetRecords<CitrixConnectionRecord>();
            // Connections without an xdvdaid value are dropped; the rest are grouped by that
            // value, ignoring case, so VDA ObjectGuid lookups match regardless of case.
            var existingConnectionsByVdaId = existingConnections.Select(x => x.TryGetPropertyValue("xdvdaid", value => value)).Where(x => x.Success).GroupBy(
                x => x.Property,
                x => x.Value,
                StringComparer.OrdinalIgnoreCase).ToDictionary(
                x => x.Key,
                x => x.ToList(),
                StringComparer.OrdinalIgnoreCase);

            var now = clock.UtcNow;
            var blackholeSettings = GetBlackHoleSettings();

            // ToList copies the cached VDAs before iterating and writing updates.
            foreach (var vdaRecord in state.GetRecords<paXDVDARecord>().ToList())
            {
                // A VDA with no matching connections is checked against an empty sequence instead
                // of being skipped.
                IEnumerable<CitrixConnectionRecord> connections = existingConnectionsByVdaId.TryGetValue(vdaRecord.ObjectGuid, out var vdaConnections)
                    ? vdaConnections
                    : Enumerable.Empty<CitrixConnectionRecord>();

                var computerFQDN = vdaRecord.GetPropertyData<string>("GuestHostName");
                var previously_blackholeDetected = vdaRecord.GetPropertyData<bool>("CVADIsBlackholeDetected");
                var currently_blackholeDetected = IsBlackHole(computerFQDN, connections, now, blackholeSettings);

                var vdaData = new ZalriVioRecordData(vdaRecord.EntityName, vdaRecord.ID);

                // The count and threshold are written on every pass, while the flag and change
                // time below change only on a transition. For example, false then true stamps the
                // time once; a further true pass leaves it alone.
                vdaData.AddOrUpdateProperty(
                    "CVADBlackHoleConsecutiveFailedAttemptsCount",
                    new PerfCounterUpdateRequest(CountRecentAttempts(connections, now, blackholeSettings), string.Empty));
                vdaData.AddOrUpdateProperty("CVADBlackHoleFailedAttemptsThreshold",blackholeSettings.FailedConnectionAttemptsNumber);

                if (currently_blackholeDetected != previously_blackholeDetected)
                {
                    log.Debug($"Black hole status changed from {previously_blackholeDetected} to {currently_blackholeDetected} for VDA '{computerFQDN}'");
                    vdaData.AddOrUpdateProperty("CVADIsBlackholeDetected", currently_blackholeDetected);
                    vdaData.AddOrUpdateProperty("CVADBlackholeStatusChangeTime", now);
                }
                transaction.Update(vdaData);
            }
        }

        /// <summary>
        /// Any value within the first day after DateTime.MinValue counts as unset, for example
        /// DateTime.MinValue itself or MinValue plus six hours.
        /// </summary>
        private static bool IsUnsetDate(DateTime dt) =>
            dt < DateTime.MinValue.AddDays(1);

        /// <summary>
        /// Ensures the removed instance carries an end date and a buffered end date equal to it, so
        /// the buffered date is closed immediately instead of waiting for the stability delay.
        /// </summary>
        private void SetInstanceEndDates(CalnoRix.ZalriVio.Schema.ZalriVioRecordData remRecord, paXDApplicationInstanceRecord appInstance)
        {
            var defaultdate = appInstance?.GetPropertyData<DateTime?>("xdInstanceEndDate");
            // An existing real end date is kept; only a missing or unset one is replaced with
            // DateTime.Now.
            if (defaultdate == null || IsUnsetDate(defaultdate.Value))// ending this application
            {
                defaultdate = DateTime.Now;
                remRecord.AddOrUpdateProperty("xdInstanceEndDate", defaultdate);
            }

            var bufferedEndDate = appInstance?.GetPropertyData<DateTime?>("xdInstanceBufferedEndDate");
            // Writes the buffered date unless the cached one already equals the end date. For
            // example, end 10:00 with buffered 09:55 writes a buffered 10:00.
            if (bufferedEndDate == null || IsUnsetDate(bufferedEndDate.Value) || bufferedEndDate.Value != defaultdate.Value)// ending this application
            {
                // Setting the buffered date in case the connection opens for a short time right before closing
                remRecord.AddOrUpdateProperty("xdInstanceBufferedEndDate", defaultdate);
            }
        }

        /// <summary>
        /// Copies an instance's end date into its buffered end date only after the end date has
        /// stayed unchanged for AppInstanceEndStabilityThreshold.
        /// </summary>
        private void UpdateBufferedEndDates(ExtensionSourceChannelState state, Client.Records.DB.IDBTransaction transaction)
        {
            var now = clock.UtcNow;
            foreach (var instance in state.GetRecords<paXDApplicationInstanceRecord>().ToList())
            {
                var endDate = instance.GetPropertyData<DateTime>("xdInstanceEndDate");
                var bufferedEndDate = instance.GetPropertyData<DateTime>("xdInstanceBufferedEndDate");

                // Instances still running, or already buffered with the same date, need no change.
                if( IsUnsetDate(endDate) ||  bufferedEndDate == endDate)
                {
                    continue;
                }
                var endDateStableSince = instance.GetPropertyData<DateTime>("xdInstanceEndDateStableSince");

                // Without a stability timestamp the elapsed time cannot be measured, so the
                // instance waits.
                if (IsUnsetDate(endDateStableSince))
                {
                    continue;
                }

                //If the buffer delay has not passed, skipping update
                if (now - endDateStableSince < AppInstanceEndStabilityThreshold)
                {
                    // With a two-minute threshold and stability since 10:00, a pass at 10:01 skips
                    // and a pass at 10:03 copies the end date.
                    continue;
                }

                var applicationInstanceData = new ZalriVioRecordData(instance.EntityName, instance.ID);
                applicationInstanceData.AddOrUpdateProperty("xdInstanceBufferedEndDate", endDate);

                transaction.Update(applicationInstanceData);
            }
        }

        /// <summary>
        /// Stamps xdInstanceEndDateStableSince whenever incoming data carries a real end date
        /// different from the cached one; it must run before the cache takes the new data, or the
        /// two dates would always compare equal.
        /// </summary>
        private void StampEndDateStability(ExtensionSourceChannelState state, CalnoRix.ZalriVio.Schema.ZalriVioRecordData appInstanceData)
        {
            //Checking if the property exists in data
            if (!appInstanceData.Properties.ContainsProperty("xdInstanceEndDate"))
            {
                return;
            }
            //Check if the new value is empty
            var newEndDate = (DateTime?)appInstanceData.GetPropertyValueOrDefault("xdInstanceEndDate", null) ?? DateTime.MinValue;
            if (IsUnsetDate(newEndDate))
            {
                return;
            }

            //Getting current value
            var existingInstance = state.GetRecord<paXDApplicationInstanceRecord>(appInstanceData.RecordId);
            // When no instance is cached the current date is MinValue, so any real incoming end
            // date counts as changed and is stamped.
            var currentEndDate = existingInstance?.GetPropertyData<DateTime>("xdInstanceEndDate") ?? DateTime.MinValue;

            //If they are different we want to update end date stability
            if (newEndDate != currentEndDate)
            {
                appInstanceData.AddOrUpdateProperty("xdInstanceEndDateStableSince", clock.UtcNow);
            }
        }
    }
}
