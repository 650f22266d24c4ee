/*
 * Keeps license usage counts in a LicenseCachedObject in step with the records database.
 * StartObserving subscribes one channel observable and ten record observables, activates each and
 * adds it to components. Snapshot callbacks replay every existing item through the same handler a
 * live add uses, so startup state and later changes update the cache by one path. Channel events
 * go through OnChannelConnected and OnChannelDisconnected, which branch on the record's entity
 * type. The horizonCounts dictionary remembers what each Horizon site and environment added, so a
 * disconnect can take back the same amounts.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.Storage;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Client.RestrictionsManager;
using CalnoRix.ZalriVio.Schema.Properties;
using DBEvents = CalnoRix.ZalriVio.Client.Observables.DBEvents;

namespace A
{
	/// <summary>
	/// Every handler below forwards into the single LicenseCachedObject built in the constructor,
	/// and StartObserving is the only place subscriptions are made.
	/// </summary>
	internal class LicenseUsageObserver : DBObserver, MPV
	{
		/// <summary>
		/// These constants are compared with the record's EntityType cast to long. A channel whose
		/// type matches none of them is ignored on both connect and disconnect.
		/// </summary>
		private const long MachineEntityType = 256L;

		private const long XDSiteEntityType = 2048L;

		private const long NetScalerEntityType = 17179869184L;

		public LicenseUsageObserver(IRecordsDB recordsDB, ILicenseCacheObject licenseCacheObject)
		{
			// The supplied cache interface is wrapped once. JD exposes this same wrapper, so a
			// reader of JD sees the running totals that the handlers change.
			this.licenseCache = new LicenseCachedObject(licenseCacheObject);
			this.recordsDB = recordsDB;
		}

		public LicenseCachedObject JD
		{
			get
			{
				return this.licenseCache;
			}
		}

		/// <summary>
		/// Adds one channel's share to the license counts. Machine channels split on
		/// IsLinuxMachine: Linux machines go to FD and the rest to OnMachineConnect. NetScaler
		/// channels pass their HostId as a string. A Horizon site is skipped entirely when
		/// horizonCounts already holds its Pools or Farms key. Those keys are written only when the
		/// site has pools or farms.
		/// </summary>
		private void OnChannelConnected(ChannelInfo channel)
		{
			long entityType = (long)channel.Record.EntityType;
			if (entityType != MachineEntityType)
			{
				if (entityType == XDSiteEntityType)
				{
					// The as-cast gives null for a record that is not a paXDSiteConnection. That
					// record, like a site that is not Horizon, changes no count.
					paXDSiteConnection paXDSiteConnection = channel.Record as paXDSiteConnection;
					if (paXDSiteConnection != null && paXDSiteConnection.IsHorizon)
					{
						// For example, FolderKey "F1" gives the keys "F1Pools" and "F1Farms". Both
						// live in the same dictionary as parent folder IDs.
						string hashKeyHorizonPools = paXDSiteConnection.FolderKey + "Pools";
						string hashKeyHorizonFarms = paXDSiteConnection.FolderKey + "Farms";
						// The dictionary is created lazily, on the first Horizon site seen.
						if (this.horizonCounts == null)
						{
							this.horizonCounts = new Dictionary<string, int>();
						}
						if (!this.horizonCounts.ContainsKey(hashKeyHorizonPools) && !this.horizonCounts.ContainsKey(hashKeyHorizonFarms))
						{
							// A Horizon Standard site counts as one environment by itself. Any
							// other Horizon site counts as a pod, and its environment is counted
							// through the parent folder further down.
							if (paXDSiteConnection.XDConfiguration.IsHorizonStandard)
							{
								this.licenseCache.HorizonEnv++;
							}
							else
							{
								this.licenseCache.HorizonPods++;
							}
							// The number of child records under "desktop pools" is added to
							// HorizonPools and stored under the Pools key. For example, 3 pools
							// add 3 and store "F1Pools" → 3, so a disconnect subtracts that stored
							// 3 even if the container has changed by then.
							paXDContainer paXDContainer = paXDSiteConnection.Children["desktop pools"] as paXDContainer;
							if (paXDContainer != null && paXDContainer.Children != null && paXDContainer.Children.Count > 0)
							{
								this.licenseCache.HorizonPools += paXDContainer.Children.Count;
								this.horizonCounts.Add(hashKeyHorizonPools, paXDContainer.Children.Count);
							}
							// Farms follow the same pattern as pools, under the "Farms" child and
							// the Farms key.
							paXDContainer = (paXDSiteConnection.Children["Farms"] as paXDContainer);
							if (paXDContainer != null && paXDContainer.Children != null && paXDContainer.Children.Count > 0)
							{
								this.licenseCache.HorizonFarms += paXDContainer.Children.Count;
								this.horizonCounts.Add(hashKeyHorizonFarms, paXDContainer.Children.Count);
							}
							// Pods whose parent folder is configured as a cuHorizonEnvItem share
							// one environment count. The first such pod increments HorizonEnv and
							// creates an entry under the parent's ID. Later pods only raise that
							// entry, so the environment is counted once.
							if (!paXDSiteConnection.XDConfiguration.IsHorizonStandard)
							{
								paFolderRecord parent = paXDSiteConnection.Parent;
								if (parent != null && (parent.TreeItemConfiguration is cuHorizonEnvItem))
								{
									if (this.horizonCounts.ContainsKey(parent.ID))
									{
										this.horizonCounts[parent.ID] = this.horizonCounts[parent.ID] + 1;
										return;
									}
									this.licenseCache.HorizonEnv++;
									this.horizonCounts.Add(parent.ID, this.licenseCache.HorizonEnv);
									return;
								}
							}
						}
					}
				}
				else if (entityType == NetScalerEntityType)
				{
					// HostId becomes null when the property or its value is missing. Otherwise its
					// ToString result is passed to the cache.
					RecordProperty property = channel.Record.Properties.GetProperty("HostId");
					string curHostId = (property == null || property.Value == null) ? null : property.Value.ToString();
					this.licenseCache.OnNetScalerConnected(curHostId);
				}
			}
			else
			{
				paMachineRecord paMachineRecord;
				if ((paMachineRecord = (channel.Record as paMachineRecord)) != null)
				{
					if (paMachineRecord.IsLinuxMachine)
					{
						this.licenseCache.FD();
						return;
					}
					this.licenseCache.OnMachineConnect(paMachineRecord);
				}
			}
		}

		/// <summary>
		/// Reverses OnChannelConnected for one channel. Every Horizon site disconnect decrements
		/// HorizonEnv or HorizonPods. Pools and farms are subtracted only when an entry exists for
		/// the site's key. The entry is then removed, so a repeated disconnect subtracts no more
		/// pools or farms. Linux machines go to MD and other machines to OnMachineDisconnect.
		/// </summary>
		private void OnChannelDisconnected(ChannelInfo channel)
		{
			long entityType = (long)channel.Record.EntityType;
			if (entityType != MachineEntityType)
			{
				if (entityType == XDSiteEntityType)
				{
					paXDSiteConnection paXDSiteConnection = channel.Record as paXDSiteConnection;
					if (paXDSiteConnection != null && paXDSiteConnection.IsHorizon)
					{
						string hashKeyHorizonPools = paXDSiteConnection.FolderKey + "Pools";
						string hashKeyHorizonFarms = paXDSiteConnection.FolderKey + "Farms";
						if (paXDSiteConnection.XDConfiguration.IsHorizonStandard)
						{
							this.licenseCache.HorizonEnv--;
						}
						else
						{
							this.licenseCache.HorizonPods--;
						}
						if (this.horizonCounts.ContainsKey(hashKeyHorizonPools))
						{
							this.licenseCache.HorizonPools -= this.horizonCounts[hashKeyHorizonPools];
							this.horizonCounts.Remove(hashKeyHorizonPools);
						}
						if (this.horizonCounts.ContainsKey(hashKeyHorizonFarms))
						{
							this.licenseCache.HorizonFarms -= this.horizonCounts[hashKeyHorizonFarms];
							this.horizonCounts.Remove(hashKeyHorizonFarms);
						}
						if (!paXDSiteConnection.XDConfiguration.IsHorizonStandard)
						{
							// When the parent's entry holds 1, the entry is removed and HorizonEnv
							// is decremented. Any other value is lowered by one and the
							// environment stays counted.
							paFolderRecord parent = paXDSiteConnection.Parent;
							if (this.horizonCounts.ContainsKey(parent.ID))
							{
								int num = this.horizonCounts[parent.ID];
								if (num == 1)
								{
									this.horizonCounts.Remove(parent.ID);
									this.licenseCache.HorizonEnv--;
									return;
								}
								this.horizonCounts[parent.ID] = num - 1;
							}
						}
					}
				}
				else if (entityType == NetScalerEntityType)
				{
					RecordProperty property = channel.Record.Properties.GetProperty("HostId");
					string curHostId = (property == null || property.Value == null) ? null : property.Value.ToString();
					this.licenseCache.OnNetScalerDisconnected(curHostId);
				}
			}
			else
			{
				paMachineRecord paMachineRecord;
				if ((paMachineRecord = (channel.Record as paMachineRecord)) != null)
				{
					if (paMachineRecord.IsLinuxMachine)
					{
						this.licenseCache.MD();
						return;
					}
					this.licenseCache.OnMachineDisconnect(paMachineRecord);
				}
			}
		}

		/// <summary>
		/// Callbacks are registered on each observable before Activate, and each observable is kept
		/// in the inherited components collection. Channels, Hosts, SessionsView, XD_Sessions, VMs
		/// and Datastores also register a snapshot callback that reuses their add path. Folders,
		/// Computers, AzureComputer and ComputerView register only add, remove or update callbacks.
		/// </summary>
		protected override void StartObserving()
		{
			DBChannelObservable channelObservable = this.recordsDB.CreateChannelObservable();
			channelObservable.OnSnapshot<ChannelInfo>(new Action<IList<ChannelInfo>>(this.OnChannelsSnapshot));
			channelObservable.OnAdd(new Action<DBEvents.ChannelEventArgs>(this.OnChannelAdded));
			channelObservable.OnRemove(new Action<DBEvents.ChannelEventArgs>(this.OnChannelRemoved));
			channelObservable.Activate();
			this.components.Add(channelObservable);
			// Folders is observed by two separate observables. This one feeds Horizon app pool
			// counts, and the later one feeds check-in data.
			DBRecordObservable dbrecordObservable = this.recordsDB.CreateRecordObservable(new ResourceDescriptor("Folders", RecordsDBQueryType.Records));
			dbrecordObservable.OnAdd(new Action<DBEvents.AddRecordEventArgs>(this.OnHorizonFolderAdded));
			dbrecordObservable.OnRemove(new Action<DBEvents.RemoveRecordEventArgs>(this.OnHorizonFolderRemoved));
			dbrecordObservable.Activate();
			this.components.Add(dbrecordObservable);
			DBRecordObservable dbrecordObservable2 = this.recordsDB.CreateRecordObservable(new ResourceDescriptor("Computers", RecordsDBQueryType.Records));
			// Computers are watched only for updates, and PD receives the update context rather
			// than the record.
			dbrecordObservable2.OnUpdate(new Action<DBEvents.UpdateRecordEventArgs>(this.OnComputerUpdated));
			dbrecordObservable2.Activate();
			this.components.Add(dbrecordObservable2);
			// AzureComputer records and the second Folders observable both feed the same check-in
			// data methods.
			DBRecordObservable dbrecordObservable3 = this.recordsDB.CreateRecordObservable(new ResourceDescriptor("AzureComputer", RecordsDBQueryType.Records));
			dbrecordObservable3.OnAdd(new Action<DBEvents.AddRecordEventArgs>(this.OnAzureComputerAdded));
			dbrecordObservable3.OnRemove(new Action<DBEvents.RemoveRecordEventArgs>(this.OnAzureComputerRemoved));
			dbrecordObservable3.Activate();
			this.components.Add(dbrecordObservable3);
			DBRecordObservable dbrecordObservable4 = this.recordsDB.CreateRecordObservable(new ResourceDescriptor("Folders", RecordsDBQueryType.Records));
			dbrecordObservable4.OnAdd(new Action<DBEvents.AddRecordEventArgs>(this.OnCheckInFolderAdded));
			dbrecordObservable4.OnRemove(new Action<DBEvents.RemoveRecordEventArgs>(this.OnCheckInFolderRemoved));
			dbrecordObservable4.Activate();
			this.components.Add(dbrecordObservable4);
			// ComputerView records keep grades: an add or update goes through AddOrUpdateGrade or
			// OD, and a remove goes through RemoveGrade.
			DBRecordObservable dbrecordObservable5 = this.recordsDB.CreateRecordObservable(new ResourceDescriptor("ComputerView", RecordsDBQueryType.Records));
			dbrecordObservable5.OnAdd(new Action<DBEvents.AddRecordEventArgs>(this.OnComputerViewAdded));
			dbrecordObservable5.OnRemove(new Action<DBEvents.RemoveRecordEventArgs>(this.OnComputerViewRemoved));
			dbrecordObservable5.OnUpdate(new Action<DBEvents.UpdateRecordEventArgs>(this.OnComputerViewUpdated));
			dbrecordObservable5.Activate();
			this.components.Add(dbrecordObservable5);
			DBRecordObservable dbrecordObservable6 = this.recordsDB.CreateRecordObservable(new ResourceDescriptor("Hosts", RecordsDBQueryType.Records));
			dbrecordObservable6.OnSnapshot<paRecord>(new Action<IList<paRecord>>(this.OnHostsSnapshot));
			dbrecordObservable6.OnAdd(new Action<DBEvents.AddRecordEventArgs>(this.OnHostAdded));
			dbrecordObservable6.OnRemove(new Action<DBEvents.RemoveRecordEventArgs>(this.OnHostRemoved));
			dbrecordObservable6.Activate();
			this.components.Add(dbrecordObservable6);
			DBRecordObservable dbrecordObservable7 = this.recordsDB.CreateRecordObservable(new ResourceDescriptor("SessionsView", RecordsDBQueryType.Records));
			dbrecordObservable7.OnSnapshot<paRecord>(new Action<IList<paRecord>>(this.OnSessionsSnapshot));
			dbrecordObservable7.OnAdd(new Action<DBEvents.AddRecordEventArgs>(this.OnSessionAdded));
			dbrecordObservable7.OnRemove(new Action<DBEvents.RemoveRecordEventArgs>(this.OnSessionRemoved));
			dbrecordObservable7.OnUpdate(new Action<DBEvents.UpdateRecordEventArgs>(this.OnSessionUpdated));
			dbrecordObservable7.Activate();
			this.components.Add(dbrecordObservable7);
			DBRecordObservable dbrecordObservable8 = this.recordsDB.CreateRecordObservable(new ResourceDescriptor("XD_Sessions", RecordsDBQueryType.Records));
			dbrecordObservable8.OnSnapshot<paRecord>(new Action<IList<paRecord>>(this.OnXDSessionsSnapshot));
			dbrecordObservable8.OnAdd(new Action<DBEvents.AddRecordEventArgs>(this.OnXDSessionAdded));
			dbrecordObservable8.OnRemove(new Action<DBEvents.RemoveRecordEventArgs>(this.OnXDSessionRemoved));
			dbrecordObservable8.Activate();
			this.components.Add(dbrecordObservable8);
			DBRecordObservable dbrecordObservable9 = this.recordsDB.CreateRecordObservable(new ResourceDescriptor("VMs", RecordsDBQueryType.Records));
			dbrecordObservable9.OnSnapshot<paRecord>(new Action<IList<paRecord>>(this.OnVirtualMachinesSnapshot));
			dbrecordObservable9.OnAdd(new Action<DBEvents.AddRecordEventArgs>(this.OnVirtualMachineAdded));
			dbrecordObservable9.OnRemove(new Action<DBEvents.RemoveRecordEventArgs>(this.OnVirtualMachineRemoved));
			dbrecordObservable9.Activate();
			this.components.Add(dbrecordObservable9);
			DBRecordObservable dbrecordObservable10 = this.recordsDB.CreateRecordObservable(new ResourceDescriptor("Datastores", RecordsDBQueryType.Records));
			dbrecordObservable10.OnSnapshot<paRecord>(new Action<IList<paRecord>>(this.OnDatastoresSnapshot));
			dbrecordObservable10.OnAdd(new Action<DBEvents.AddRecordEventArgs>(this.OnDatastoreAdded));
			dbrecordObservable10.OnRemove(new Action<DBEvents.RemoveRecordEventArgs>(this.OnDatastoreRemoved));
			dbrecordObservable10.Activate();
			this.components.Add(dbrecordObservable10);
		}

		/// <summary>
		/// Each channel already open at startup is replayed as a connect. Startup totals therefore
		/// pass through the same guards as a live add.
		/// </summary>
		private void OnChannelsSnapshot(IList<ChannelInfo> channels)
		{
			channels.ForEach(new Action<ChannelInfo>(this.OnSnapshotChannel));
		}

		private void OnSnapshotChannel(ChannelInfo channel)
		{
			this.OnChannelConnected(channel);
		}

		private void OnChannelAdded(DBEvents.ChannelEventArgs args)
		{
			this.OnChannelConnected(args.Channel);
		}

		private void OnChannelRemoved(DBEvents.ChannelEventArgs args)
		{
			this.OnChannelDisconnected(args.Channel);
		}

		private void OnHorizonFolderAdded(DBEvents.AddRecordEventArgs args)
		{
			// The as-cast passes null for a record that is not a paFolderRecord; it is not
			// filtered here.
			this.licenseCache.AddHorizonAppPools(args.Record as paFolderRecord);
		}

		private void OnHorizonFolderRemoved(DBEvents.RemoveRecordEventArgs args)
		{
			this.licenseCache.RemoveHorizonAppPools(args.Record as paFolderRecord);
		}

		private void OnComputerUpdated(DBEvents.UpdateRecordEventArgs args)
		{
			this.licenseCache.PD(args.Context);
		}

		private void OnAzureComputerAdded(DBEvents.AddRecordEventArgs args)
		{
			this.licenseCache.AddEntityToCheckInData(args.Record);
		}

		private void OnAzureComputerRemoved(DBEvents.RemoveRecordEventArgs args)
		{
			this.licenseCache.RemoveEntityFromCheckInData(args.Record);
		}

		private void OnCheckInFolderAdded(DBEvents.AddRecordEventArgs args)
		{
			this.licenseCache.AddEntityToCheckInData(args.Record);
		}

		private void OnCheckInFolderRemoved(DBEvents.RemoveRecordEventArgs args)
		{
			this.licenseCache.RemoveEntityFromCheckInData(args.Record);
		}

		private void OnComputerViewAdded(DBEvents.AddRecordEventArgs args)
		{
			this.licenseCache.AddOrUpdateGrade(args.Record as AssociationRecord);
		}

		private void OnComputerViewRemoved(DBEvents.RemoveRecordEventArgs args)
		{
			this.licenseCache.RemoveGrade(args.Record as AssociationRecord);
		}

		private void OnComputerViewUpdated(DBEvents.UpdateRecordEventArgs args)
		{
			// OD receives both the changed association record and the update context.
			this.licenseCache.OD(args.Record as AssociationRecord, args.Context);
		}

		private void OnHostsSnapshot(IList<paRecord> records)
		{
			records.ForEach(new Action<paRecord>(this.OnSnapshotHost));
		}

		private void OnSnapshotHost(paRecord record)
		{
			// Hosts use HD for snapshot and add and the cache's JD method on remove. That JD is a
			// method on LicenseCachedObject, not this class's JD property.
			this.licenseCache.HD(record as paHostRecord);
		}

		private void OnHostAdded(DBEvents.AddRecordEventArgs args)
		{
			this.licenseCache.HD(args.Record as paHostRecord);
		}

		private void OnHostRemoved(DBEvents.RemoveRecordEventArgs args)
		{
			this.licenseCache.JD(args.Record as paHostRecord);
		}

		private void OnSessionsSnapshot(IList<paRecord> records)
		{
			records.ForEach(new Action<paRecord>(this.OnSnapshotSession));
		}

		private void OnSnapshotSession(paRecord record)
		{
			// A session snapshot and a live add both count as a session connect. A session update
			// passes only its context to OnSessionConnectionChanged.
			this.licenseCache.OnSessionConnect(record as AssociationRecord);
		}

		private void OnSessionAdded(DBEvents.AddRecordEventArgs args)
		{
			this.licenseCache.OnSessionConnect(args.Record as AssociationRecord);
		}

		private void OnSessionRemoved(DBEvents.RemoveRecordEventArgs args)
		{
			this.licenseCache.OnSessionDisconnect(args.Record as AssociationRecord);
		}

		private void OnSessionUpdated(DBEvents.UpdateRecordEventArgs args)
		{
			this.licenseCache.OnSessionConnectionChanged(args.Context);
		}

		private void OnXDSessionsSnapshot(IList<paRecord> records)
		{
			records.ForEach(new Action<paRecord>(this.OnSnapshotXDSession));
		}

		private void OnSnapshotXDSession(paRecord record)
		{
			// XD sessions have no update handler, so only adds, removes and the snapshot change
			// their counts.
			this.licenseCache.OnXDSessionConnect(record as paXDSessionRecord);
		}

		private void OnXDSessionAdded(DBEvents.AddRecordEventArgs args)
		{
			this.licenseCache.OnXDSessionConnect(args.Record as paXDSessionRecord);
		}

		private void OnXDSessionRemoved(DBEvents.RemoveRecordEventArgs args)
		{
			this.licenseCache.OnXDSessionDisconnect(args.Record as paXDSessionRecord);
		}

		private void OnVirtualMachinesSnapshot(IList<paRecord> records)
		{
			records.ForEach(new Action<paRecord>(this.OnSnapshotVirtualMachine));
		}

		private void OnSnapshotVirtualMachine(paRecord record)
		{
			// Virtual machines go to TD on snapshot and add, and to SD on remove.
			this.licenseCache.TD(record as paVirtualMachineRecord);
		}

		private void OnVirtualMachineAdded(DBEvents.AddRecordEventArgs args)
		{
			this.licenseCache.TD(args.Record as paVirtualMachineRecord);
		}

		private void OnVirtualMachineRemoved(DBEvents.RemoveRecordEventArgs args)
		{
			this.licenseCache.SD(args.Record as paVirtualMachineRecord);
		}

		private void OnDatastoresSnapshot(IList<paRecord> records)
		{
			records.ForEach(new Action<paRecord>(this.OnSnapshotDatastore));
		}

		private void OnSnapshotDatastore(paRecord record)
		{
			// Datastores go to YD on snapshot and add, and to ZD on remove.
			this.licenseCache.YD(record as paDatastoreRecord);
		}

		private void OnDatastoreAdded(DBEvents.AddRecordEventArgs args)
		{
			this.licenseCache.YD(args.Record as paDatastoreRecord);
		}

		private void OnDatastoreRemoved(DBEvents.RemoveRecordEventArgs args)
		{
			this.licenseCache.ZD(args.Record as paDatastoreRecord);
		}

		private LicenseCachedObject licenseCache;

		private IRecordsDB recordsDB;

		/// <summary>
		/// Null until the first Horizon site connects. It holds FolderKey+"Pools" and
		/// FolderKey+"Farms" keys mapped to the amounts added at connect. It also holds parent
		/// folder IDs of environments that have pods under them.
		/// </summary>
		private Dictionary<string, int> horizonCounts;
	}
}
