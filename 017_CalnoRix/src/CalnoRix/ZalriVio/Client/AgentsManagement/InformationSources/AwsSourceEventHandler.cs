/*
 * Turns messages from an AWS extension information source into records-database changes.
 * SetupSource registers callbacks on the source. Deploy and error callbacks update the channel
 * state, and authentication and settings requests are forwarded. Snapshots and event batches are
 * each applied inside their own transaction, which is committed at the end. A snapshot becomes a
 * list of record events: plain adds when the state has no channel info, otherwise a diff against
 * the records already stored for this channel. HandleExtensionsEvents applies the events grouped
 * by type and folds AwsFolder values into the connection record. Disconnection resets the
 * connection's counters and marks it not connected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.AWS;
using CalnoRix.ZalriVio.Client.CUCatalogService;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.AWS;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using RecordEventType = PRINENOR.Package.RecordEventType;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    /// <summary>
    /// The callbacks registered in SetupSource share the dependencies given at construction and the
    /// connection record exposed as Channel.
    /// </summary>
    public class AwsSourceEventHandler : IExtensionSourceEventHandler
    {
        #region Members
        private IRecordsDB m_RecordsDB = null;
        private IRepositoryTree m_RepositoryTree = null;
        private ILocationChangesDispatcher m_LocationDispatcher = null;
        private IInformationSourceEngine m_Engine = null;
        private ICUCatalogProvider m_CuCatalogProvider = null;
        private IExtensionConnectionRecord m_Connectin;
        #endregion Members

        /// <summary>
        /// cuCatalogProvider and locationDispatcher may be null, because their uses are guarded.
        /// recordsDB and engine are dereferenced without checks.
        /// </summary>
        public AwsSourceEventHandler(IRecordsDB recordsDB,
                                      ICUCatalogProvider cuCatalogProvider,
                                      IInformationSourceEngine engine,
                                      ILocationChangesDispatcher locationDispatcher,
                                      IExtensionConnectionRecord channel)
            : base()
        {
            m_RecordsDB = recordsDB;
            m_LocationDispatcher = locationDispatcher;
            m_Engine = engine;
            m_CuCatalogProvider = cuCatalogProvider;
            Channel = channel;
        }

        /// <summary>
        /// HandleExtensionsEvents casts this value to paAwsConnection and reads its table name and
        /// ID, so snapshot and folder-update handling need an AWS connection here.
        /// </summary>
        public IExtensionConnectionRecord Channel
        {
            get { return m_Connectin;}
            protected set { m_Connectin = value; }
        }

        #region ISourceEventHandler Implemenation
        

        /// <summary>
        /// channelInfo.Record must be a paAwsConnection: any other type gives null from the cast,
        /// and the next call throws.
        /// </summary>
        public void OnChannelDisconnected(ChannelInfo channelInfo, DBTransaction transaction)
        {
            var awsConnection = (channelInfo.Record as paAwsConnection);
            awsConnection.ResetSource();
            // The record carries only table name and ID plus the properties added below; the
            // change is staged in the caller's transaction and not committed here.
            ZalriVioRecordData recordData = new ZalriVioRecordData(awsConnection.TableName, awsConnection.ID);

            ResetAwsConnectionCounters(recordData);

            recordData.AddOrUpdateProperty("IsConnected", false);
            transaction.Update(recordData);
        }

        /// <summary>
        /// Walks the schema fields of the record's table and resets only counters that are
        /// persisted (DBIgnore false) and not internal. AwsFolderDaysToNextRi is set to NA rather
        /// than Reset.
        /// </summary>
        private void ResetAwsConnectionCounters(ZalriVioRecordData recordData)
        {
            foreach (var field in ZalriVioSchemaFactory.Schema.GetFields(recordData.TableName))
            {
                if (field.IsCounter && field.DBIgnore == false && field.InternalProperty == false)
                {
                    if(field.Name == "AwsFolderDaysToNextRi")
                        recordData.AddOrUpdateProperty(field.Name, PerfData.NA);
                    else
                        recordData.AddOrUpdateProperty(field.Name,PerfData.Reset);
                }
            }
        }
        #endregion ISourceEventHandler Implemenation
        #region IExtensionSourceEventHandler Implemenation

        /// <summary>
        /// Each lambda runs later, when the source raises the matching request; this method only
        /// wires them up.
        /// </summary>
        public void SetupSource(ExtensionSourceChannelState state, ExtensionInformationSource source)
        {
            var connection = source.Connection;
            var settings = source.Settings;
            source.OnDeploy(x => state.SetStatus(ExtensionConnectionState.InstallingExtension))
                  .OnAuthenticationRequest(x => state.ExtensionConnection.HandleAuthenticationSettingsFromServer(x))
                  .OnSettingsChangedRequest(x =>
                      {
                          HandleSettingsRequest(source, x);
                      })
                   .OnSnapshot(x =>
                   {
                       var transaction = m_RecordsDB.CreateTransaction(DBTransactionType.Connectivity);
                       // sync is read before OnSuccessfullConnection is called, so it uses
                       // ChannelInfo as it stood when the snapshot arrived.
                       var sync = ShouldSyncSnapshot(state);

                       state.OnSuccessfullConnection(transaction, connection.Id);

                       HandleSnapshotFromSource(state, x, transaction, sync);

                       // Commit comes before the status change, so Connected is reported only
                       // after the snapshot's changes are written; an exception earlier skips
                       // both.
                       transaction.Commit();
                       state.SetStatus(ExtensionConnectionState.Connected);
                   })
                    .OnEvents(x =>
                        {
                            // Event batches get a SourceUpdates transaction and pass fromSnapshot
                            // false, so the connection record's region and folder values are not
                            // refreshed here.
                            var transaction = m_RecordsDB.CreateTransaction(DBTransactionType.SourceUpdates);

                            HandleExtensionsEvents(state, x, transaction);

                            transaction.Commit();
                        })
                    .OnError(x => state.HandleConnectionError(x));
        }

        /// <summary>
        /// Stops early when there is no catalog provider, when GetChanges returns null or Version
        /// 0, or when the merged catalogs have Version 0. Otherwise it saves the catalogs to disk
        /// and asks the engine to apply settings with InvalidateSettingsRequired set.
        /// </summary>
        private void HandleSettingsRequest(ExtensionInformationSource source, CalnoRix.ZalriVio.Hypervisors.VMConnectionSettings vmConnectioniSetting)
        {
            if (m_CuCatalogProvider == null)
            {
                return;
            }

            var changes = m_CuCatalogProvider.GetChanges(vmConnectioniSetting.CatalogVersion);

            if (changes == null || changes.Version == 0)
            {
                return;
            }

            var newCatalogs = m_CuCatalogProvider.SyncCatalogs(vmConnectioniSetting.Catalogs, changes);
            // Settings.Catalogs is replaced before the version check, so a merged result with
            // Version 0 is kept in the settings but not saved or applied.
            source.Settings.Catalogs = newCatalogs;

            if (source.Settings.Catalogs.Version == 0)
            {
                return;
            }
            CatalogToDiskManagment.SaveCatalogToDisk(source.Settings.Catalogs);
            ExtensionConnectionSettingsChangedEventArgs args = new ExtensionConnectionSettingsChangedEventArgs() { InvalidateSettingsRequired = true, IsResponse = false };
            m_Engine.ApplyExtensionConnectionSettings(Channel, args);
        }

        /// <summary>
        /// Syncing means diffing against stored records; without ChannelInfo every snapshot record
        /// is treated as new.
        /// </summary>
        protected virtual bool ShouldSyncSnapshot(ExtensionSourceChannelState state)
        {
            return (state.ChannelInfo != null);
        }

        /// <summary>
        /// Example with sync: stored records {A, B} and snapshot records {B, C} give Add C, Update
        /// B and Remove A. IDs are compared ignoring case, so "i-1" and "I-1" match. ToDictionary
        /// throws if either side holds two IDs that differ only by case.
        /// </summary>
        private void HandleSnapshotFromSource(ExtensionSourceChannelState state, ComputerSnapshot snapShot, DBTransaction transaction, bool sync)
        {
            var recordEvents = new RecordEventCollection();

            if (!sync)
                recordEvents.Events.AddMany(snapShot.ExtentionData.SelectMany(x => x.Records,
                                                                              (x, y) => new RecordEvent(RecordEventType.Add, y)));
            else
            {
                var integrationRecords = m_RecordsDB.GetInformationSourceRecords(this.Channel.oGuid).ToDictionary(x => x.ID,
                                                                                                                  StringComparer.InvariantCultureIgnoreCase);
                var allRecords = snapShot.ExtentionData.SelectMany(x => x.Records, (x, y) => y).ToDictionary(y => y.RecordId,
                                                                                                             StringComparer.InvariantCultureIgnoreCase);

                var allEvents = allRecords.Select(x => !integrationRecords.ContainsKey(x.Key) ? new RecordEvent(RecordEventType.Add, x.Value) :
                                                                                                 new RecordEvent(RecordEventType.Update, x.Value));

                // Removal events carry only table name and ID, built from the stored record, since
                // the snapshot has no data for them.
                var deletedEvents = integrationRecords.Where(x => !allRecords.ContainsKey(x.Key)).Select(x =>
                                                        new RecordEvent(RecordEventType.Remove, new ZalriVioRecordData(x.Value.TableName, x.Value.ID)));

                recordEvents.Events.AddMany(allEvents);

                recordEvents.Events.AddMany(deletedEvents);
            }

            // fromSnapshot true makes the connection record pick up region and folder values
            // below.
            HandleExtensionsEvents(state, recordEvents, transaction, true);
        }

        protected virtual void HandleExtensionsEvents(ExtensionSourceChannelState state, RecordEventCollection informationEvents, DBTransaction transaction, bool fromSnapshot = false)
        {
            var paAwsConnection = (this.Channel as paAwsConnection);

            if (fromSnapshot == true)
            {
                // A fresh record keyed by the connection's table and ID receives the region
                // display name and, if present, the folder's cost values, all in one Update.
                var recordData = new ZalriVioRecordData(paAwsConnection.TableName, paAwsConnection.ID);
                
                if (recordData != null)
                {
                    recordData.AddOrUpdateProperty("FolderAwsRegion", paAwsConnection.AwsConfiguration.RegionDisplayName);
                    // The first event whose table name equals "AwsFolder", ignoring case, supplies
                    // the values; later folder events are ignored here.
                    var folderRecord = informationEvents.Events.Where(x => string.Compare(x.Data.TableName, "AwsFolder", true) == 0).FirstOrDefault();
                    if (folderRecord != null && folderRecord.Data != null)
                    {
                        CopyConnectionData(recordData,folderRecord.Data);
                    }
                    transaction.Update(recordData);
                }
            }
            // Event data is grouped by event type, groups are sorted by GetSortKey, and each group
            // is ordered with a RecordEventComparer built for that type before the loop below
            // enumerates them.
            var eventRecords = informationEvents.Events.GroupBy(x => x.EventType, x => x.Data)
                                                       .OrderBy(x => x.Key.GetSortKey())
                                                       .ToDictionary(x => x.Key, x => x.OrderBy(y => y,new RecordEventComparer(x.Key)));

            var affectedRecords = new HashSet<paRecord>();

            foreach (var itemEvents in eventRecords)
            {
                switch (itemEvents.Key)
                {
                    case RecordEventType.Add:
                    // Add and AddChild are handled the same way, with sendEvents left at its
                    // default of true.
                    case RecordEventType.AddChild:
                        {
                            HandleNewCreatedRecords(transaction, state, itemEvents.Value);
                            break;
                        }
                    case RecordEventType.Update:
                        {
                            foreach (var updatedItem in itemEvents.Value)
                            {
                                var item = updatedItem;
                                // This match is exact, unlike the case-insensitive lookup above.
                                // An AwsFolder update is redirected onto the connection record,
                                // carrying its cost values and IsConnected true, instead of being
                                // written as a folder record.
                                if (item.TableName == "AwsFolder")
                                {
                                    var data = new ZalriVioRecordData(paAwsConnection.TableName, paAwsConnection.ID);
                                    CopyConnectionData(data, item);
                                    item = data;
                                }
                                transaction.Update(item);
                            }
                            break;
                        }
                    case RecordEventType.Remove:
                        {
                            foreach (var item in itemEvents.Value)
                            {
                                // Each removed item is first passed to Update, then removed by
                                // table name and record ID.
                                transaction.Update(item);
                                transaction.RemoveRecord(item.TableName, item.RecordId, false);
                            }
                            break;
                        }
                }
            }

            // Notification is skipped when no dispatcher was supplied.
            if (m_LocationDispatcher != null)
                m_LocationDispatcher.RecordsLocationChanged(affectedRecords);
        }

        /// <summary>
        /// Copies only when the source has the property, so absent values leave the target's
        /// existing value untouched instead of writing null.
        /// </summary>
        private static void CopyData(string name, ZalriVioRecordData to, ZalriVioRecordData from)
        {
            if (from.HasProperty(name))
            {
                to.AddOrUpdateProperty(name, from.GetPropertyValueOrDefault(name,null));
            }
        }

        /// <summary>
        /// Marks the connection as connected and copies the fixed set of folder cost and
        /// reserved-instance fields, one property at a time.
        /// </summary>
        private void CopyConnectionData(ZalriVioRecordData to, ZalriVioRecordData from)
        {
            to.AddOrUpdateProperty("IsConnected", true);
            CopyData("AwsFolderEc2Cost", to, from);
            CopyData("AwsFolderAttachedStorage", to, from);
            CopyData("AwsFolderDetachedStorage", to, from);
            CopyData("AwsFolderAttachedSnapshots", to, from);
            CopyData("AwsFolderDetachedSnapshots", to, from);
            CopyData("AwsFolderAttachedIps", to, from);
            CopyData("AwsFolderDetachedIps", to, from);
            CopyData("AwsFolderTotalCost", to, from);
            CopyData("AwsFolderUpfrontCost", to, from);
            CopyData("AwsFolderUnUtilizedCost", to, from);
            CopyData("AwsFolderNumOfUnUtilized", to, from);
            CopyData("AwsFolderDaysToNextRi", to, from);
            CopyData("AwsFolderDaysToNextRiDate", to, from);
            CopyData("AwsFolderMontlyCost", to, from);
        }

        /// <summary>
        /// Only AwsComputer rows create records; AwsRegion, AwsDatacenter, AwsZone, AwsFolder and
        /// any other table names are passed over. Each computer gets its parent folder path and a
        /// RegionId equal to the connection ID before creation. It is then associated with the
        /// connection, appended to the state and added to the transaction.
        /// </summary>
        private void HandleNewCreatedRecords(DBTransaction transaction, ExtensionSourceChannelState state, IEnumerable<ZalriVioRecordData> list, bool sendEvents = true)
        {
            // The connection comes from the state here, not from Channel.
            var extensionConnection = state.ExtensionConnection as paAwsConnection;

            paAwsComputerResourceRecord computerRecord = null;
            foreach (var item in list)
            {
                switch(item.TableName) 
                {
                    case "AwsRegion":
                        break;
                    case "AwsDatacenter":
                        break;
                    case "AwsZone":
                        break;
                    case "AwsComputer":
                        item.AddOrUpdateProperty("awsParentFolder", extensionConnection.AwsConfiguration.Path);
                        item.AddOrUpdateProperty("RegionId", extensionConnection.ID);
                        computerRecord = CreateNewAwsComputerFromTableData(extensionConnection, item, extensionConnection) as paAwsComputerResourceRecord;
                        // AssociateToParent is skipped when the created record is not a
                        // paAwsComputerResourceRecord.
                        computerRecord?.AssociateToParent(extensionConnection);
                        state.AppendRecord(computerRecord);
                        transaction.AddRecord(computerRecord, sendEvents);
                        break;
                    case "AwsFolder":
                        break;
                }

            }
        }

        /// <summary>
        /// Asks the database for creation params built from the row, which must be
        /// AwsResourceCreationParam. It fills in connection, parent and InformationSourceId from
        /// the connection's oGuid, then creates the record.
        /// </summary>
        private paRecord CreateNewAwsComputerFromTableData(paAwsConnection connection, ZalriVioRecordData item, paAwsContainer awsParent, Action<AwsResourceCreationParam> paramAction = null)
        {
            var createParams = m_RecordsDB.CreateCreationParams(item) as AwsResourceCreationParam;
            
            // A failed cast leaves createParams null, which this check reports with the given
            // message.
            createParams.EnsureNotNull("Aws resource creation param was not initialized correctly.");

            createParams.Connection = connection;
            createParams.AwsParent = awsParent;
            createParams.InformationSourceId = connection.oGuid;

            // The optional callback runs after the defaults are set, so it can override any of
            // them.
            if (paramAction != null)
                paramAction(createParams);

            return m_RecordsDB.CreateRecord(createParams);
        }
        #endregion IExtensionSourceEventHandler Implemenation
    }
}
