/*
 * Keeps a license cache's counters in step with a records database by subscribing to channel and
 * record observables and forwarding each snapshot, add, remove and update to a single
 * LicenseCachedObject. StartObserving builds one observable per resource, registers its handlers,
 * activates it and keeps it in the inherited components collection. Snapshot handlers replay every
 * existing item through the same call the add handler makes, so initial state and later changes
 * are counted the same way. Channel connects and disconnects become machine, NetScaler and Horizon
 * counter changes. The Horizon path records what it added in horizonCounts so the matching
 * disconnect subtracts exactly that amount.
 */
using System;
using System.Linq;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.Storage;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Client.RestrictionsManager;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;

namespace FolderTreeSync
{
    /// <summary>
    /// Observer that turns database events into calls on the wrapped license cache; it holds no
    /// counters of its own apart from the Horizon bookkeeping in horizonCounts.
    /// </summary>
    class RecordsClientObserver : CalnoRix.ZalriVio.Client.Records.DB.DBObserver, ILicenseCacheObserver
    {
        /// <summary>
        /// Single cache instance that every handler mutates; created once in the constructor and
        /// exposed through CachedLicense.
        /// </summary>
        private CalnoRix.ZalriVio.Client.RestrictionsManager.LicenseCachedObject cachedLicense;
        private CalnoRix.ZalriVio.Client.Records.DB.IRecordsDB recordsDB;
        /// <summary>
        /// Horizon bookkeeping, created lazily on the first Horizon site connect. Keys are a site's
        /// FolderKey plus "Pools" or "Farms", holding the child count added for that site, or a
        /// parent environment ID, holding how many pod sites under it are connected.
        /// </summary>
        private Dictionary<string, int> horizonCounts;
        /// <summary>
        /// Wraps licenseCacheObject in a new LicenseCachedObject; recordsDB is kept only so
        /// StartObserving can create observables from it.
        /// </summary>
        public RecordsClientObserver(CalnoRix.ZalriVio.Client.Records.DB.IRecordsDB recordsDB, CalnoRix.ZalriVio.Client.Records.DB.ILicenseCacheObject licenseCacheObject)
        {
            cachedLicense = new CalnoRix.ZalriVio.Client.RestrictionsManager.LicenseCachedObject(licenseCacheObject);
            this.recordsDB = recordsDB;
        }

        /// <summary>
        /// Returns the same instance the handlers update, so readers see live counts.
        /// </summary>
        public CalnoRix.ZalriVio.Client.RestrictionsManager.LicenseCachedObject CachedLicense
        {
            get
            {
                return cachedLicense;
            }
        }

        /// <summary>
        /// Applies a connected channel to the cache, branching on the record's entity type; entity
        /// types without a case are ignored.
        /// </summary>
        private void OnChannelConnected(CalnoRix.ZalriVio.Client.Records.DB.ChannelInfo channel)
        {
            switch (channel.Record.EntityType)
            {
                case CalnoRix.ZalriVio.eEntityType.Machine:
                    // The as-cast yields null for a record of another class, and then nothing is
                    // counted.
                    var machine = channel.Record as CalnoRix.ZalriVio.Client.Records.paMachineRecord;
                    if (machine != null)
                    {
                        // Linux machines only bump a counter; other machines are passed whole so
                        // the cache can read their details.
                        if (machine.IsLinuxMachine == true)
                        {
                            cachedLicense.AddLinuxMachine();
                        }
                        else
                        {
                            cachedLicense.OnMachineConnect(machine);
                        }
                    }
                    break;
                case CalnoRix.ZalriVio.eEntityType.NetScaler:
                    // A missing HostId property, or one with a null value, is passed on as a null
                    // hostId instead of being skipped.
                    var v = channel.Record.Properties.GetProperty("HostId");
                    string hostId = null;
                    if (v != null && v.Value != null)
                        hostId = v.Value.ToString();
                    cachedLicense.OnNetScalerConnected(hostId);
                    break;
                case CalnoRix.ZalriVio.eEntityType.XDSite:
                    var siteConnection = channel.Record as CalnoRix.ZalriVio.Client.Records.XenDesktop.paXDSiteConnection;
                    // XD sites that are not Horizon leave every counter unchanged.
                    if (siteConnection != null && siteConnection.IsHorizon)
                    {
                        // For a FolderKey of "F" the keys are "FPools" and "FFarms";
                        // OnChannelDisconnected builds the same strings to find what to subtract.
                        var appPoolsKey = siteConnection.FolderKey + "Pools";
                        var farmsKey = siteConnection.FolderKey + "Farms";
                        if (this.horizonCounts == null)
                            this.horizonCounts = new Dictionary<string, int>();
                        // If either key is already present the site is taken as counted and the
                        // whole block is skipped, so a channel seen in the snapshot and again as
                        // an add is not counted twice. Keys are only written when a container has
                        // children, so a site with no pools and no farms leaves nothing for this
                        // check to find.
                        if (!horizonCounts.ContainsKey(appPoolsKey))
                        {
                            if (!horizonCounts.ContainsKey(farmsKey))
                            {
                                // Standard Horizon sites count as an environment; other Horizon
                                // sites count as pods, and their environment is counted once per
                                // parent further down.
                                if (siteConnection.XDConfiguration.IsHorizonStandard)
                                    cachedLicense.HorizonEnv++;
                                else
                                    cachedLicense.HorizonPods++;
                                // Pool count is taken from the children of the "desktop pools"
                                // child; a missing container, null children or zero children adds
                                // nothing.
                                var container =
                                    siteConnection.Children["desktop pools"] as
                                        paXDContainer;
                                if (container != null)
                                {
                                    if (container.Children != null)
                                    {
                                        if (container.Children.Count > 0)
                                        {
                                            // Example: 3 pools add 3 to HorizonPools and store
                                            // "FPools" = 3, so disconnect subtracts 3 even if the
                                            // container has changed since.
                                            cachedLicense.HorizonPools +=
                                                container.Children.Count;
                                            horizonCounts.Add(appPoolsKey, container.Children.Count);
                                        }
                                    }
                                }

                                // Same treatment for the "Farms" child, stored under the farms
                                // key.
                                container =
                                    siteConnection.Children["Farms"] as paXDContainer;
                                if (container != null)
                                {
                                    if (container.Children != null)
                                    {
                                        if (container.Children.Count > 0)
                                        {
                                            cachedLicense.HorizonFarms +=
                                                container.Children.Count;
                                            horizonCounts.Add(farmsKey, container.Children.Count);
                                        }
                                    }
                                }

                                // A pod site whose parent tree item is a cuHorizonEnvItem also
                                // counts its environment, but only for the first pod connected
                                // under that parent ID.
                                if (!siteConnection.XDConfiguration.IsHorizonStandard)
                                {
                                    var parent = siteConnection.Parent;
                                    if (parent != null)
                                    {
                                        var hz = parent.TreeItemConfiguration as cuHorizonEnvItem;
                                        if (hz != null)
                                        {
                                            // Example: pods A and B under environment E. A adds 1
                                            // to HorizonEnv and stores E = 1; B finds E and only
                                            // raises it to 2.
                                            if (!horizonCounts.ContainsKey(parent.ID))
                                            {
                                                cachedLicense.HorizonEnv++;
                                                horizonCounts.Add(parent.ID, 1);
                                            }
                                            else
                                            {
                                                var children = horizonCounts[parent.ID];
                                                horizonCounts[parent.ID] = ++children;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Reverses OnChannelConnected for the same entity types, using the amounts stored in
        /// horizonCounts, not a fresh count, for pools, farms and environments.
        /// </summary>
        private void OnChannelDisconnected(CalnoRix.ZalriVio.Client.Records.DB.ChannelInfo channel)
        {
            switch (channel.Record.EntityType)
            {
                case CalnoRix.ZalriVio.eEntityType.Machine:
                    // As on connect, only machine records are counted, and Linux machines go
                    // through their own counter.
                    var machine = channel.Record as CalnoRix.ZalriVio.Client.Records.paMachineRecord;
                    if (machine != null)
                    {
                        if (machine.IsLinuxMachine == true)
                        {
                            cachedLicense.RemoveLinuxMachine();
                        }
                        else
                        {
                            cachedLicense.OnMachineDisconnect(machine);
                        }
                    }
                    break;
                case CalnoRix.ZalriVio.eEntityType.NetScaler:
                    // HostId is read the same way as on connect, so the cache receives the same
                    // identifier for the same record.
                    var v = channel.Record.Properties.GetProperty("HostId");
                    string hostId = null;
                    if (v != null && v.Value != null)
                        hostId = v.Value.ToString();
                    cachedLicense.OnNetScalerDisconnected(hostId);
                    break;
                case CalnoRix.ZalriVio.eEntityType.XDSite:
                    var siteConnection = channel.Record as CalnoRix.ZalriVio.Client.Records.XenDesktop.paXDSiteConnection;
                    // Sites that are not Horizon cause no change here either.
                    if (siteConnection != null && siteConnection.IsHorizon)
                    {
                        var appPoolsKey = siteConnection.FolderKey + "Pools";
                        var farmsKey = siteConnection.FolderKey + "Farms";
                        // Env or Pods is decremented for every Horizon site disconnect, whether or
                        // not the connect path added it for this site.
                        if (siteConnection.XDConfiguration.IsHorizonStandard)
                            cachedLicense.HorizonEnv--;
                        else
                            cachedLicense.HorizonPods--;
                        // Each stored amount is subtracted once and its key is then removed, so a
                        // repeated disconnect does not subtract it again.
                        if (horizonCounts.ContainsKey(appPoolsKey))
                        {
                            cachedLicense.HorizonPools -= horizonCounts[appPoolsKey];
                            horizonCounts.Remove(appPoolsKey);
                        }

                        if (horizonCounts.ContainsKey(farmsKey))
                        {
                            cachedLicense.HorizonFarms -= horizonCounts[farmsKey];
                            horizonCounts.Remove(farmsKey);
                        }

                        // Pod sites release their share of the parent environment.
                        if (!siteConnection.XDConfiguration.IsHorizonStandard)
                        {
                            var parent = siteConnection.Parent;
                            if (horizonCounts.ContainsKey(parent.ID))
                            {
                                var children = horizonCounts[parent.ID];
                                // Example: E stored as 2 becomes 1 and HorizonEnv is unchanged; E
                                // stored as 1 is removed and HorizonEnv drops by 1, mirroring the
                                // first connect.
                                if (children == 1)
                                {
                                    horizonCounts.Remove(parent.ID);
                                    cachedLicense.HorizonEnv--;
                                }
                                else
                                    horizonCounts[parent.ID] = --children;
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds every subscription. Each observable gets its handlers, is then activated, and is
        /// added to components.
        /// </summary>
        protected override void StartObserving()
        {

            //channels-related
            var channelsObservable = recordsDB.CreateChannelObservable();

            // The initial channel list goes through the same OnChannelConnected path as later
            // adds.
            channelsObservable.OnSnapshot(OnChannelsSnapshot);

            channelsObservable.OnAdd(OnChannelAdded);
            channelsObservable.OnRemove(OnChannelRemoved);

            channelsObservable.Activate();
            components.Add(channelsObservable);

            //records-related
            var recordsObservable = recordsDB.CreateRecordObservable(new ResourceDescriptor("Folders", RecordsDBQueryType.Records));
            // Folder records feed the Horizon app pool counts.
            recordsObservable.OnAdd(OnFolderAdded);
            recordsObservable.OnRemove(OnFolderRemoved);

            recordsObservable.Activate();
            components.Add(recordsObservable);

            //Machines

            var computersObservable = recordsDB.CreateRecordObservable(
                new ResourceDescriptor("Computers", RecordsDBQueryType.Records));
            // Computers are watched only for updates; adds and removes are not subscribed here.
            computersObservable
                .OnUpdate(OnComputerUpdated);

            computersObservable.Activate();
            components.Add(computersObservable);

            //Azure Virtual Desktop
            var azureComputersObservable = recordsDB.CreateRecordObservable(new ResourceDescriptor("AzureComputer", RecordsDBQueryType.Records));
            // Azure computers go into the cache's check-in data and, unlike the resources set up
            // by CreateCheckInObservable, are also updated in place.
            azureComputersObservable.OnAdd(OnAzureComputerAdded);
            azureComputersObservable.OnRemove(OnAzureComputerRemoved);
            azureComputersObservable.OnUpdate(OnAzureComputerUpdated);

            azureComputersObservable.Activate();
            components.Add(azureComputersObservable);

            // These four resources share the same add and remove handlers. "Folders" is also
            // observed above for app pools, so each folder record reaches the cache through both
            // subscriptions.
            components.Add(CreateCheckInObservable("Folders"));
            components.Add(CreateCheckInObservable("AvdWorkspaces"));
            components.Add(CreateCheckInObservable("AvdHostPools"));
            components.Add(CreateCheckInObservable("AvdApplicationGroups"));

            // ComputerView records carry grades: adds and updates set them, removes drop them.
            var computerViewObservable = recordsDB.CreateRecordObservable(
                new ResourceDescriptor("ComputerView", RecordsDBQueryType.Records));
            computerViewObservable
                .OnAdd(OnComputerViewAdded);
            computerViewObservable
                .OnRemove(OnComputerViewRemoved);
            computerViewObservable
                .OnUpdate(OnComputerViewUpdated);

            computerViewObservable.Activate();
            components.Add(computerViewObservable);

            var hostsObservable = recordsDB.CreateRecordObservable(
                new ResourceDescriptor("Hosts", RecordsDBQueryType.Records));
            // Hosts have no update handler; a snapshot or an add stores a host and a remove drops
            // it.
            hostsObservable.OnSnapshot(OnHostsSnapshot);

            hostsObservable.OnAdd(OnHostAdded);
            hostsObservable.OnRemove(OnHostRemoved);

            hostsObservable.Activate();
            components.Add(hostsObservable);

            var sessionsObservable = recordsDB.CreateRecordObservable(new ResourceDescriptor("SessionsView", RecordsDBQueryType.Records));
            // Session updates pass only the update context, so the cache works out connection
            // state changes from it.
            sessionsObservable.OnSnapshot(OnSessionsSnapshot);
            sessionsObservable.OnAdd(OnSessionAdded);
            sessionsObservable.OnRemove(OnSessionRemoved);
            sessionsObservable.OnUpdate(OnSessionUpdated);

            sessionsObservable.Activate();
            components.Add(sessionsObservable);

            var xdSessionsObservable = recordsDB.CreateRecordObservable(
                new ResourceDescriptor("XD_Sessions", RecordsDBQueryType.Records));
            // XD sessions are counted on snapshot and add and released on remove; updates are not
            // observed.
            xdSessionsObservable.OnSnapshot(OnXDSessionsSnapshot);

            xdSessionsObservable.OnAdd(OnXDSessionAdded);
            xdSessionsObservable.OnRemove(OnXDSessionRemoved);

            xdSessionsObservable.Activate();
            components.Add(xdSessionsObservable);

            //Virtual Machines

            var vmsObservable = recordsDB.CreateRecordObservable(
                new ResourceDescriptor("VMs", RecordsDBQueryType.Records));
            // Virtual machines follow the same snapshot, add and remove pattern as hosts.
            vmsObservable.OnSnapshot(OnVMsSnapshot);
            vmsObservable.OnAdd(OnVMAdded);
            vmsObservable.OnRemove(OnVMRemoved);

            vmsObservable.Activate();
            components.Add(vmsObservable);

            //data stores

            var datastoresObservable = recordsDB.CreateRecordObservable(
                new ResourceDescriptor("Datastores", RecordsDBQueryType.Records));
            // Datastores follow the same pattern; this is the last subscription StartObserving
            // creates.
            datastoresObservable.OnSnapshot(OnDatastoresSnapshot);
            datastoresObservable.OnAdd(OnDatastoreAdded);
            datastoresObservable.OnRemove(OnDatastoreRemoved);

            datastoresObservable.Activate();
            components.Add(datastoresObservable);
        }

        /// <summary>
        /// Creates and activates an add and remove observable for one resource name; the caller
        /// must store the returned object, as StartObserving does by adding it to components.
        /// </summary>
        private IDisposable CreateCheckInObservable(string resourceName)
        {
            var recordsObservable = recordsDB.CreateRecordObservable(new ResourceDescriptor(resourceName, RecordsDBQueryType.Records));
            recordsObservable.OnAdd(OnCheckInEntityAdded);
            recordsObservable.OnRemove(OnCheckInEntityRemoved);

            recordsObservable.Activate();
            return recordsObservable;
        }

        /// <summary>
        /// Treats every channel in the initial list as a connect.
        /// </summary>
        private void OnChannelsSnapshot(IList<CalnoRix.ZalriVio.Client.Records.DB.ChannelInfo> channels)
        {
            channels.ForEach(OnChannelSnapshotItem);
        }

        private void OnChannelSnapshotItem(CalnoRix.ZalriVio.Client.Records.DB.ChannelInfo channel)
        {
            OnChannelConnected(channel);
        }

        private void OnChannelAdded(CalnoRix.ZalriVio.Client.Observables.DBEvents.ChannelEventArgs args)
        {
            OnChannelConnected(args.Channel);
        }

        private void OnChannelRemoved(CalnoRix.ZalriVio.Client.Observables.DBEvents.ChannelEventArgs args)
        {
            OnChannelDisconnected(args.Channel);
        }

        /// <summary>
        /// Non-folder records reach the cache as null because of the as-cast.
        /// </summary>
        private void OnFolderAdded(CalnoRix.ZalriVio.Client.Observables.DBEvents.AddRecordEventArgs args)
        {
            cachedLicense.AddHorizonAppPools(args.Record as paFolderRecord);
        }

        /// <summary>
        /// Mirrors OnFolderAdded with the same cast, so a record removed here is the one the add
        /// handler passed.
        /// </summary>
        private void OnFolderRemoved(CalnoRix.ZalriVio.Client.Observables.DBEvents.RemoveRecordEventArgs args)
        {
            cachedLicense.RemoveHorizonAppPools(args.Record as paFolderRecord);
        }

        /// <summary>
        /// Only the update context is forwarded; the cache reads the changed properties from it.
        /// </summary>
        private void OnComputerUpdated(CalnoRix.ZalriVio.Client.Observables.DBEvents.UpdateRecordEventArgs args)
        {
            cachedLicense.OnRecordPropertyUpdate(args.Context);
        }

        /// <summary>
        /// Uses the same check-in call as OnCheckInEntityAdded, so Azure computers share that data.
        /// </summary>
        private void OnAzureComputerAdded(CalnoRix.ZalriVio.Client.Observables.DBEvents.AddRecordEventArgs args)
        {
            cachedLicense.AddEntityToCheckInData(args.Record);
        }

        /// <summary>
        /// Takes the Azure computer back out of the check-in data it joined in
        /// OnAzureComputerAdded.
        /// </summary>
        private void OnAzureComputerRemoved(CalnoRix.ZalriVio.Client.Observables.DBEvents.RemoveRecordEventArgs args)
        {
            cachedLicense.RemoveEntityFromCheckInData(args.Record);
        }

        /// <summary>
        /// Passes the whole updated record, not just the context, so the check-in entry can be
        /// refreshed.
        /// </summary>
        private void OnAzureComputerUpdated(CalnoRix.ZalriVio.Client.Observables.DBEvents.UpdateRecordEventArgs args)
        {
            cachedLicense.UpdateEntityInCheckInData(args.Record);
        }

        private void OnComputerViewAdded(CalnoRix.ZalriVio.Client.Observables.DBEvents.AddRecordEventArgs args)
        {
            // Both adds and updates can set a grade; the cast yields null for records that are not
            // AssociationRecord.
            cachedLicense.AddOrUpdateGrade(args.Record as AssociationRecord);
        }

        private void OnComputerViewRemoved(CalnoRix.ZalriVio.Client.Observables.DBEvents.RemoveRecordEventArgs args)
        {
            // Drops the grade that OnComputerViewAdded or OnComputerViewUpdated set.
            cachedLicense.RemoveGrade(args.Record as AssociationRecord);
        }

        private void OnComputerViewUpdated(CalnoRix.ZalriVio.Client.Observables.DBEvents.UpdateRecordEventArgs args)
        {
            // The update passes both the record and the change context.
            cachedLicense.ApplyRecordUpdate(args.Record as AssociationRecord, args.Context);
        }

        /// <summary>
        /// Each host present at subscription time is added through the same call as a live add.
        /// </summary>
        private void OnHostsSnapshot(IList<CalnoRix.ZalriVio.Client.Records.paRecord> records)
        {
            records.ForEach(OnHostSnapshotItem);
        }

        private void OnHostSnapshotItem(CalnoRix.ZalriVio.Client.Records.paRecord record)
        {
            cachedLicense.AddHost(record as paHostRecord);
        }

        /// <summary>
        /// Same cache call as a snapshot item, so hosts from either source are counted alike.
        /// </summary>
        private void OnHostAdded(CalnoRix.ZalriVio.Client.Observables.DBEvents.AddRecordEventArgs args)
        {
            cachedLicense.AddHost(args.Record as paHostRecord);
        }

        /// <summary>
        /// Reverses AddHost for the same cast record.
        /// </summary>
        private void OnHostRemoved(CalnoRix.ZalriVio.Client.Observables.DBEvents.RemoveRecordEventArgs args)
        {
            cachedLicense.RemoveHost(args.Record as paHostRecord);
        }

        /// <summary>
        /// Existing sessions are treated as connects, just like new ones.
        /// </summary>
        private void OnSessionsSnapshot(IList<CalnoRix.ZalriVio.Client.Records.paRecord> records)
        {
            records.ForEach(OnSessionSnapshotItem);
        }

        private void OnSessionSnapshotItem(CalnoRix.ZalriVio.Client.Records.paRecord record)
        {
            cachedLicense.OnSessionConnect(record as AssociationRecord);
        }

        /// <summary>
        /// Same connect call as the snapshot path, so a live add is counted alike.
        /// </summary>
        private void OnSessionAdded(CalnoRix.ZalriVio.Client.Observables.DBEvents.AddRecordEventArgs args)
        {
            cachedLicense.OnSessionConnect(args.Record as AssociationRecord);
        }

        /// <summary>
        /// Disconnect counterpart of OnSessionConnect, using the same AssociationRecord cast.
        /// </summary>
        private void OnSessionRemoved(CalnoRix.ZalriVio.Client.Observables.DBEvents.RemoveRecordEventArgs args)
        {
            cachedLicense.OnSessionDisconnect(args.Record as AssociationRecord);
        }

        /// <summary>
        /// Session changes are handled as connection changes, not as a disconnect followed by a
        /// connect.
        /// </summary>
        private void OnSessionUpdated(CalnoRix.ZalriVio.Client.Observables.DBEvents.UpdateRecordEventArgs args)
        {
            cachedLicense.OnSessionConnectionChanged(args.Context);
        }

        /// <summary>
        /// Existing XD sessions are replayed as connects.
        /// </summary>
        private void OnXDSessionsSnapshot(IList<CalnoRix.ZalriVio.Client.Records.paRecord> records)
        {
            records.ForEach(OnXDSessionSnapshotItem);
        }

        private void OnXDSessionSnapshotItem(CalnoRix.ZalriVio.Client.Records.paRecord record)
        {
            cachedLicense.OnXDSessionConnect(record as paXDSessionRecord);
        }

        /// <summary>
        /// Live XD session adds use the same connect call as the snapshot.
        /// </summary>
        private void OnXDSessionAdded(CalnoRix.ZalriVio.Client.Observables.DBEvents.AddRecordEventArgs args)
        {
            cachedLicense.OnXDSessionConnect(args.Record as paXDSessionRecord);
        }

        /// <summary>
        /// Reverses the connect for the same paXDSessionRecord cast.
        /// </summary>
        private void OnXDSessionRemoved(CalnoRix.ZalriVio.Client.Observables.DBEvents.RemoveRecordEventArgs args)
        {
            cachedLicense.OnXDSessionDisconnect(args.Record as paXDSessionRecord);
        }

        /// <summary>
        /// Existing VMs are added one by one through AddVirtualMachine.
        /// </summary>
        private void OnVMsSnapshot(IList<CalnoRix.ZalriVio.Client.Records.paRecord> records)
        {
            records.ForEach(OnVMSnapshotItem);
        }

        private void OnVMSnapshotItem(CalnoRix.ZalriVio.Client.Records.paRecord record)
        {
            cachedLicense.AddVirtualMachine(record as paVirtualMachineRecord);
        }

        /// <summary>
        /// Live VM adds go through the same AddVirtualMachine call as the snapshot.
        /// </summary>
        private void OnVMAdded(CalnoRix.ZalriVio.Client.Observables.DBEvents.AddRecordEventArgs args)
        {
            cachedLicense.AddVirtualMachine(args.Record as paVirtualMachineRecord);
        }

        /// <summary>
        /// Removal mirrors AddVirtualMachine for the same cast record.
        /// </summary>
        private void OnVMRemoved(CalnoRix.ZalriVio.Client.Observables.DBEvents.RemoveRecordEventArgs args)
        {
            cachedLicense.RemoveVirtualMachine(args.Record as paVirtualMachineRecord);
        }

        /// <summary>
        /// Existing datastores are added one by one through AddDatastore.
        /// </summary>
        private void OnDatastoresSnapshot(IList<CalnoRix.ZalriVio.Client.Records.paRecord> records)
        {
            records.ForEach(OnDatastoreSnapshotItem);
        }

        private void OnDatastoreSnapshotItem(CalnoRix.ZalriVio.Client.Records.paRecord record)
        {
            cachedLicense.AddDatastore(record as paDatastoreRecord);
        }

        /// <summary>
        /// Live datastore adds share the snapshot's AddDatastore call.
        /// </summary>
        private void OnDatastoreAdded(CalnoRix.ZalriVio.Client.Observables.DBEvents.AddRecordEventArgs args)
        {
            cachedLicense.AddDatastore(args.Record as paDatastoreRecord);

        }

        /// <summary>
        /// Removal mirrors AddDatastore for the same cast record.
        /// </summary>
        private void OnDatastoreRemoved(CalnoRix.ZalriVio.Client.Observables.DBEvents.RemoveRecordEventArgs args)
        {
            cachedLicense.RemoveDatastore(args.Record as paDatastoreRecord);

        }

        /// <summary>
        /// Shared by all four observables from CreateCheckInObservable; the record is passed
        /// uncast, whatever its type.
        /// </summary>
        private void OnCheckInEntityAdded(CalnoRix.ZalriVio.Client.Observables.DBEvents.AddRecordEventArgs args)
        {
            cachedLicense.AddEntityToCheckInData(args.Record);
        }

        /// <summary>
        /// Removal counterpart, also uncast, so any record added to check-in data can be removed
        /// the same way.
        /// </summary>
        private void OnCheckInEntityRemoved(CalnoRix.ZalriVio.Client.Observables.DBEvents.RemoveRecordEventArgs args)
        {
            cachedLicense.RemoveEntityFromCheckInData(args.Record);
        }
    }
}
