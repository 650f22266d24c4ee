/*
 * Keeps a license cache in step with the records database: StartObserving subscribes to the
 * channel list and to several tables, and each handler casts the changed record and forwards it to
 * the LicenseCachedObject wrapper that the constructor builds around the supplied cache object.
 * Where a snapshot handler is registered, it calls the same method as the add handler, so entries
 * present at start-up and entries added later are counted the same way. Horizon sites are counted
 * here rather than in the cache, with _horizonCounts remembering what each site and each parent
 * environment contributed so that a disconnect can subtract exactly that amount.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.Storage;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Client.RestrictionsManager;

namespace paClient.Core.Licensing
{
    /// <summary>
    /// Derives from DBObserver, whose StartObserving it overrides and whose components collection
    /// receives each observable it creates.
    /// </summary>
    internal class LicenseDBObserver : DBObserver, ILicenseDBObserver
    {
        /// <summary>
        /// Created once in the constructor; every handler writes to this instance and LicenseCache
        /// hands the same one out.
        /// </summary>
        private readonly LicenseCachedObject _licenseCache;
        private readonly IRecordsDB _recordsDb;
        /// <summary>
        /// Shared Horizon bookkeeping: keys of the form FolderKey+"Pools" or FolderKey+"Farms" hold
        /// the pool or farm count one site added, and keys equal to a parent environment's ID hold
        /// how many pods under it are counted. Stays null until the first Horizon site connects.
        /// </summary>
        private Dictionary<string, int> _horizonCounts;

        public LicenseDBObserver(IRecordsDB recordsDb, ILicenseCacheObject licenseCacheObject)
        {
            _licenseCache = new LicenseCachedObject(licenseCacheObject);
            _recordsDb = recordsDb;
        }

        public LicenseCachedObject LicenseCache
        {
            get { return _licenseCache; }
        }

        /// <summary>
        /// Counts one connected channel by its record's entity type: machines go to the Linux or
        /// regular machine counter, XD sites to the Horizon counting below, and NetScaler records
        /// to the NetScaler counter with their HostId. Any other type is ignored.
        /// </summary>
        private void OnChannelConnected(ChannelInfo channel)
        {
            var entityType = channel.Record.EntityType;
            if (entityType == eEntityType.Machine)
            {
                var machine = channel.Record as paMachineRecord;
                // A Machine-typed record that is not a paMachineRecord is skipped rather than
                // counted.
                if (machine == null)
                    return;

                if (machine.IsLinuxMachine)
                {
                    _licenseCache.OnLinuxMachineConnect();
                    return;
                }

                _licenseCache.OnMachineConnect(machine);
                return;
            }

            if (entityType == eEntityType.XDSite)
            {
                OnHorizonSiteConnected(channel.Record as paXDSiteConnection);
                return;
            }

            if (entityType != eEntityType.NetScaler)
                return;

            // HostId is passed as a string, or as null when the property or its value is missing;
            // the call is still made with null.
            var hostIdProperty = channel.Record.Properties.GetProperty("HostId");
            var hostId = hostIdProperty != null && hostIdProperty.Value != null ? hostIdProperty.Value.ToString() : null;
            _licenseCache.OnNetScalerConnected(hostId);
        }

        /// <summary>
        /// Counts a Horizon site once: its kind, its desktop pool and farm counts, and, for pods,
        /// the parent environment they belong to. A null record, including an XD site record that
        /// is not a paXDSiteConnection, or a non-Horizon site is ignored.
        /// </summary>
        private void OnHorizonSiteConnected(paXDSiteConnection site)
        {
            if (site == null || !site.IsHorizon)
                return;

            // For a site with FolderKey "F1" the keys are "F1Pools" and "F1Farms".
            string poolsKey = string.Concat(site.FolderKey, "Pools");
            string farmsKey = string.Concat(site.FolderKey, "Farms");
            if (_horizonCounts == null)
                _horizonCounts = new Dictionary<string, int>();

            // Either key being present means this site was already counted, so a repeated connect
            // adds nothing.
            if (_horizonCounts.ContainsKey(poolsKey) || _horizonCounts.ContainsKey(farmsKey))
                return;

            // A standard Horizon site counts as an environment by itself; any other Horizon site
            // counts as a pod.
            if (site.XDConfiguration.IsHorizonStandard)
                _licenseCache.HorizonEnv++;
            else
                _licenseCache.HorizonPods++;

            var container = site.Children["desktop pools"] as paXDContainer;
            // Only a non-empty container is added and recorded, e.g. 3 desktop pools add 3 to
            // HorizonPools and store "F1Pools" = 3; an empty or missing container stores nothing.
            if (container != null && container.Children != null && container.Children.Count > 0)
            {
                _licenseCache.HorizonPools += container.Children.Count;
                _horizonCounts.Add(poolsKey, container.Children.Count);
            }

            container = site.Children["Farms"] as paXDContainer;
            if (container != null && container.Children != null && container.Children.Count > 0)
            {
                _licenseCache.HorizonFarms += container.Children.Count;
                _horizonCounts.Add(farmsKey, container.Children.Count);
            }

            // Standard sites stop here; only pods go on to be grouped under a parent environment.
            if (site.XDConfiguration.IsHorizonStandard)
                return;

            var parent = site.Parent;
            // A cuHorizonEnvItem parent counts as one environment however many pods it has: the
            // first pod adds 1 to HorizonEnv and stores 1 under parent.ID, and later pods only
            // raise the stored count, so two pods give HorizonEnv +1 and a stored 2.
            if (parent != null && parent.TreeItemConfiguration is cuHorizonEnvItem)
            {
                if (!_horizonCounts.ContainsKey(parent.ID))
                {
                    _licenseCache.HorizonEnv++;
                    _horizonCounts.Add(parent.ID, 1);
                    return;
                }

                _horizonCounts[parent.ID] = _horizonCounts[parent.ID] + 1;
            }
        }

        /// <summary>
        /// Mirror of OnChannelConnected for removed channels, routing each entity type to the
        /// matching disconnect counter.
        /// </summary>
        private void OnChannelDisconnected(ChannelInfo channel)
        {
            var entityType = channel.Record.EntityType;
            if (entityType == eEntityType.Machine)
            {
                var machine = channel.Record as paMachineRecord;
                if (machine == null)
                    return;

                if (machine.IsLinuxMachine)
                {
                    _licenseCache.OnLinuxMachineDisconnect();
                    return;
                }

                _licenseCache.OnMachineDisconnect(machine);
                return;
            }

            if (entityType == eEntityType.XDSite)
            {
                OnHorizonSiteDisconnected(channel.Record as paXDSiteConnection);
                return;
            }

            if (entityType != eEntityType.NetScaler)
                return;

            var hostIdProperty = channel.Record.Properties.GetProperty("HostId");
            var hostId = hostIdProperty != null && hostIdProperty.Value != null ? hostIdProperty.Value.ToString() : null;
            _licenseCache.OnNetScalerDisconnected(hostId);
        }

        /// <summary>
        /// Undoes OnHorizonSiteConnected. Pool and farm totals drop by the counts stored at connect
        /// time, not by the site's current children, so the amount removed matches the amount added
        /// even if the containers changed meanwhile.
        /// </summary>
        private void OnHorizonSiteDisconnected(paXDSiteConnection site)
        {
            if (site == null || !site.IsHorizon)
                return;

            string poolsKey = string.Concat(site.FolderKey, "Pools");
            string farmsKey = string.Concat(site.FolderKey, "Farms");

            if (site.XDConfiguration.IsHorizonStandard)
                _licenseCache.HorizonEnv--;
            else
                _licenseCache.HorizonPods--;

            // Removing the key lets a later reconnect of the same site be counted again.
            if (_horizonCounts.ContainsKey(poolsKey))
            {
                _licenseCache.HorizonPools -= _horizonCounts[poolsKey];
                _horizonCounts.Remove(poolsKey);
            }

            if (_horizonCounts.ContainsKey(farmsKey))
            {
                _licenseCache.HorizonFarms -= _horizonCounts[farmsKey];
                _horizonCounts.Remove(farmsKey);
            }

            if (site.XDConfiguration.IsHorizonStandard)
                return;

            var parent = site.Parent;
            // The parent environment leaves HorizonEnv only with its last counted pod: a stored 2
            // becomes 1 with HorizonEnv unchanged, and a stored 1 removes the key and decrements
            // HorizonEnv.
            if (_horizonCounts.ContainsKey(parent.ID))
            {
                int count = _horizonCounts[parent.ID];
                if (count == 1)
                {
                    _horizonCounts.Remove(parent.ID);
                    _licenseCache.HorizonEnv--;
                    return;
                }

                _horizonCounts[parent.ID] = count - 1;
            }
        }

        /// <summary>
        /// Each observable gets its handlers, then Activate, then is added to components; tables
        /// without an OnSnapshot handler register only add, remove or update handlers.
        /// </summary>
        protected override void StartObserving()
        {
            DBChannelObservable channels = _recordsDb.CreateChannelObservable();
            channels.OnSnapshot(OnChannelsSnapshot);
            channels.OnAdd(OnChannelAdded);
            channels.OnRemove(OnChannelRemoved);
            channels.Activate();
            components.Add(channels);

            // Folders is watched twice: this observable feeds Horizon app pool counts, and a
            // second one below feeds the check-in data.
            DBRecordObservable folders = CreateRecordObservable("Folders");
            folders.OnAdd(OnFolderAdded);
            folders.OnRemove(OnFolderRemoved);
            folders.Activate();
            components.Add(folders);

            // Computers reacts only to updates, forwarding the update context rather than the
            // record.
            DBRecordObservable computers = CreateRecordObservable("Computers");
            computers.OnUpdate(OnComputerUpdated);
            computers.Activate();
            components.Add(computers);

            DBRecordObservable azureComputers = CreateRecordObservable("AzureComputer");
            azureComputers.OnAdd(OnAzureComputerAdded);
            azureComputers.OnRemove(OnAzureComputerRemoved);
            azureComputers.OnUpdate(OnAzureComputerUpdated);
            azureComputers.Activate();
            components.Add(azureComputers);

            // These four tables share one add/remove pair that forwards records to the check-in
            // data, with no update handler.
            components.Add(CreateCheckInObservable("Folders"));
            components.Add(CreateCheckInObservable("AvdWorkspaces"));
            components.Add(CreateCheckInObservable("AvdHostPools"));
            components.Add(CreateCheckInObservable("AvdApplicationGroups"));

            DBRecordObservable computerView = CreateRecordObservable("ComputerView");
            computerView.OnAdd(OnComputerViewAdded);
            computerView.OnRemove(OnComputerViewRemoved);
            computerView.OnUpdate(OnComputerViewUpdated);
            computerView.Activate();
            components.Add(computerView);

            DBRecordObservable hosts = CreateRecordObservable("Hosts");
            hosts.OnSnapshot(OnHostsSnapshot);
            hosts.OnAdd(OnHostAdded);
            hosts.OnRemove(OnHostRemoved);
            hosts.Activate();
            components.Add(hosts);

            // Sessions is the only table with snapshot, add, remove and update handlers; updates
            // are passed on as connection changes using only the context.
            DBRecordObservable sessions = CreateRecordObservable("SessionsView");
            sessions.OnSnapshot(OnSessionsSnapshot);
            sessions.OnAdd(OnSessionAdded);
            sessions.OnRemove(OnSessionRemoved);
            sessions.OnUpdate(OnSessionUpdated);
            sessions.Activate();
            components.Add(sessions);

            DBRecordObservable xdSessions = CreateRecordObservable("XD_Sessions");
            xdSessions.OnSnapshot(OnXDSessionsSnapshot);
            xdSessions.OnAdd(OnXDSessionAdded);
            xdSessions.OnRemove(OnXDSessionRemoved);
            xdSessions.Activate();
            components.Add(xdSessions);

            DBRecordObservable vms = CreateRecordObservable("VMs");
            vms.OnSnapshot(OnVMsSnapshot);
            vms.OnAdd(OnVMAdded);
            vms.OnRemove(OnVMRemoved);
            vms.Activate();
            components.Add(vms);

            DBRecordObservable datastores = CreateRecordObservable("Datastores");
            datastores.OnSnapshot(OnDatastoresSnapshot);
            datastores.OnAdd(OnDatastoreAdded);
            datastores.OnRemove(OnDatastoreRemoved);
            datastores.Activate();
            components.Add(datastores);
        }

        private DBRecordObservable CreateRecordObservable(string tableName)
        {
            return _recordsDb.CreateRecordObservable(new ResourceDescriptor(tableName, RecordsDBQueryType.Records));
        }

        /// <summary>
        /// Wires a table to the check-in handlers and activates it; callers only store the result
        /// in components.
        /// </summary>
        private IDisposable CreateCheckInObservable(string tableName)
        {
            DBRecordObservable observable = CreateRecordObservable(tableName);
            observable.OnAdd(OnCheckInRecordAdded);
            observable.OnRemove(OnCheckInRecordRemoved);
            observable.Activate();
            return observable;
        }

        private void OnChannelsSnapshot(IList<ChannelInfo> channels)
        {
            channels.ForEach(channel => OnChannelConnected(channel));
        }

        private void OnChannelAdded(ChannelEventArgs args)
        {
            OnChannelConnected(args.Channel);
        }

        private void OnChannelRemoved(ChannelEventArgs args)
        {
            OnChannelDisconnected(args.Channel);
        }

        private void OnFolderAdded(AddRecordEventArgs args)
        {
            // The record is cast with as, so a record of another type reaches the cache as null;
            // the other casting handlers below behave the same.
            _licenseCache.AddHorizonAppPools(args.Record as paFolderRecord);
        }

        private void OnFolderRemoved(RemoveRecordEventArgs args)
        {
            _licenseCache.RemoveHorizonAppPools(args.Record as paFolderRecord);
        }

        private void OnComputerUpdated(UpdateRecordEventArgs args)
        {
            _licenseCache.OnMachineUpdated(args.Context);
        }

        private void OnAzureComputerAdded(AddRecordEventArgs args)
        {
            _licenseCache.AddEntityToCheckInData(args.Record);
        }

        private void OnAzureComputerRemoved(RemoveRecordEventArgs args)
        {
            _licenseCache.RemoveEntityFromCheckInData(args.Record);
        }

        private void OnAzureComputerUpdated(UpdateRecordEventArgs args)
        {
            _licenseCache.UpdateEntityInCheckInData(args.Record);
        }

        private void OnComputerViewAdded(AddRecordEventArgs args)
        {
            _licenseCache.AddOrUpdateGrade(args.Record as AssociationRecord);
        }

        private void OnComputerViewRemoved(RemoveRecordEventArgs args)
        {
            _licenseCache.RemoveGrade(args.Record as AssociationRecord);
        }

        private void OnComputerViewUpdated(UpdateRecordEventArgs args)
        {
            // Grade updates pass both the association record and the update context.
            _licenseCache.UpdateGrade(args.Record as AssociationRecord, args.Context);
        }

        private void OnHostsSnapshot(IList<paRecord> records)
        {
            records.ForEach(record => _licenseCache.OnHostConnect(record as paHostRecord));
        }

        private void OnHostAdded(AddRecordEventArgs args)
        {
            _licenseCache.OnHostConnect(args.Record as paHostRecord);
        }

        private void OnHostRemoved(RemoveRecordEventArgs args)
        {
            _licenseCache.OnHostDisconnect(args.Record as paHostRecord);
        }

        private void OnSessionsSnapshot(IList<paRecord> records)
        {
            records.ForEach(record => _licenseCache.OnSessionConnect(record as AssociationRecord));
        }

        private void OnSessionAdded(AddRecordEventArgs args)
        {
            _licenseCache.OnSessionConnect(args.Record as AssociationRecord);
        }

        private void OnSessionRemoved(RemoveRecordEventArgs args)
        {
            _licenseCache.OnSessionDisconnect(args.Record as AssociationRecord);
        }

        private void OnSessionUpdated(UpdateRecordEventArgs args)
        {
            _licenseCache.OnSessionConnectionChanged(args.Context);
        }

        private void OnXDSessionsSnapshot(IList<paRecord> records)
        {
            records.ForEach(record => _licenseCache.OnXDSessionConnect(record as paXDSessionRecord));
        }

        private void OnXDSessionAdded(AddRecordEventArgs args)
        {
            _licenseCache.OnXDSessionConnect(args.Record as paXDSessionRecord);
        }

        private void OnXDSessionRemoved(RemoveRecordEventArgs args)
        {
            _licenseCache.OnXDSessionDisconnect(args.Record as paXDSessionRecord);
        }

        private void OnVMsSnapshot(IList<paRecord> records)
        {
            records.ForEach(record => _licenseCache.OnVirtualMachineConnect(record as paVirtualMachineRecord));
        }

        private void OnVMAdded(AddRecordEventArgs args)
        {
            _licenseCache.OnVirtualMachineConnect(args.Record as paVirtualMachineRecord);
        }

        private void OnVMRemoved(RemoveRecordEventArgs args)
        {
            _licenseCache.OnVirtualMachineDisconnect(args.Record as paVirtualMachineRecord);
        }

        private void OnDatastoresSnapshot(IList<paRecord> records)
        {
            records.ForEach(record => _licenseCache.OnDatastoreConnect(record as paDatastoreRecord));
        }

        private void OnDatastoreAdded(AddRecordEventArgs args)
        {
            _licenseCache.OnDatastoreConnect(args.Record as paDatastoreRecord);
        }

        private void OnDatastoreRemoved(RemoveRecordEventArgs args)
        {
            _licenseCache.OnDatastoreDisconnect(args.Record as paDatastoreRecord);
        }

        /// <summary>
        /// Azure computers call the same two cache methods through their own handlers, plus an
        /// update.
        /// </summary>
        private void OnCheckInRecordAdded(AddRecordEventArgs args)
        {
            _licenseCache.AddEntityToCheckInData(args.Record);
        }

        private void OnCheckInRecordRemoved(RemoveRecordEventArgs args)
        {
            _licenseCache.RemoveEntityFromCheckInData(args.Record);
        }
    }
}
