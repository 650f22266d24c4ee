using Common.Constants;
using HorizonServices;
using paClient.Core;
using paClient.Core.Menu;
using paClient.Core.Stats;
using paClient.Core.TrayMonitor;
using paClient.Core.UI.Database;
using paClient.Core.UI.Database.Models;
using paClient.Core.UI.DBAccess;
using paClient.Core.UI.OrganizationTree.ServiceCheck;
using paClient.Core.UI.RightPanel.CumulativePanel;
using paClient.Core.UI.RightPanel.DetailPanel;
using paCommon.Core.Messages.PA.LiveSize;
using paCommon.Core.Messages.PA.ScheduledReports;
using paCommon.Core.Messages.PA.Settings;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.DataManager;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Plugin;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.ZalriVioPhd;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Security.AccessControl;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.Records {
	/// <summary>
	/// Wraps the current tree configuration and it's overriden modifications.
	/// </summary>
	public partial class paFolderTree : IRepositoryTree {
		public event EventHandler<RepositoryChangedEventArgs> RepositoryChangedStart {
			add { repositoryChangedStart += value; }
			remove { repositoryChangedStart -= value; }
		}
		public event EventHandler<RepositoryChangedEventArgs> RepositoryChangedCommit {
			add { repositoryChangedCommit += value; }
			remove { repositoryChangedCommit -= value; }
		}
		public event EventHandler<RDPPropertiesCommitedEventArgs> RDPPropertiesCommitted {
			add { rdpPropertiesCommitted += value; }
			remove { rdpPropertiesCommitted -= value; }
		}
		public event EventHandler<VolatileFoldersCreatedArgs> VolatileFoldersCreated {
			add { volatileFoldersCreated += value; }
			remove { volatileFoldersCreated -= value; }
		}
		public event EventHandler TreeLoaded {
			add { treeLoaded += value; }
			remove { treeLoaded -= value; }
		}
		public event EventHandler TreeUnLoaded {
			add { treeUnLoaded += value; }
			remove { treeUnLoaded -= value; }
		}
		public event EventHandler TreeUpdated {
			add { treeUpdated += value; }
			remove { treeUpdated -= value; }
		}
		protected virtual void FireRepositoryChanged(RepositoryChangedEventArgs e) {
			if (repositoryChanged != null) {
				repositoryChanged(this, e);
			}
		}
		protected virtual void FireHypervisorViewPermissionRestored(HypervisorViewPermissionRestoredEventArgs e){
			if (hypervisorViewPermissionGranted != null) {
				hypervisorViewPermissionGranted(this, e);
			}
		}
		protected virtual void FireRepositoryChangedStart(RepositoryChangedEventArgs e) {
			if (repositoryChangedStart != null) {
				repositoryChangedStart(this, e);
			}
		}
		protected virtual void FireRepositoryChangedCommit(RepositoryChangedEventArgs e) {
			if (repositoryChangedCommit != null) {
				repositoryChangedCommit(this, e);
			}
		}
		private void RaiseTreeLoaded() {
			if (treeLoaded != null) {
				treeLoaded(this, EventArgs.Empty);
			}
		}

		private void RaiseTreeUnLoaded() {
			if (treeUnLoaded != null) {
				treeUnLoaded(this, EventArgs.Empty);
			}
		}

		private void RaiseRDPPropertiesCommitted(RDPPropertiesCommitedEventArgs args) {
			if (rdpPropertiesCommitted != null) {
				rdpPropertiesCommitted(this, args);
			}
		}
		public int ComputersCount {
			get { return computersCount; }
			set { computersCount = value; }
		}


		private void IndexRecordWithoutParent(
			cuTreeItem item,
			PrincipleContext principleContext = null) {

			try {

				//  make sure we don't show folders that a logged in user doesn't have permissions to
				var parentItem = repositoryTreeAdapter.GetConfigurationItem(item.ParentGuid, EntityTypes.TreeContainer) as cuFolderTreeItem;
				if (parentItem != null) {
					if (!repositoryTreeAdapter.ConfirmFolderVisibility(parentItem, principleContext)) {
						return;
					}
				}

				if (IsFilteredOut(item)) {
					return;
				}

#if DEBUG
				log.Debug($"event_name=UpdateTreeRecords action_name=index_record_without_parent, record_name={item.sName}");
#endif

				var cachedItem = new CachedItem(item);

				lock (recordStatesById) {
					// already indexed.
					if (recordStatesById.ContainsKey(cachedItem.ObjectGuid)) {
						return;
					}

					recordStatesById[cachedItem.ObjectGuid] = cachedItem;

					// handle timer
					ScheduleRefresh(TimeSpan.FromMinutes(1));
				}
			} catch (Exception ex) {
				
				log.Error("Failed to index record without parent record.", ex);
			}
		}

		private void RemoveTreeRecordEntry(Guid guid) {
			lock (recordStatesById) {
				if (recordStatesById.ContainsKey(guid)) {
#if DEBUG
					log.Debug($"event_name=UpdateTreeRecords action_name=remove_non_indexed_record record_guid={guid}");
#endif
					recordStatesById.Remove(guid);
				}
			}
		}

		private void RemoveTreeRecordEntry(string guid) {
			try {
				RemoveTreeRecordEntry(new Guid(guid));
			} catch (Exception ex) {
				log.Error("Failed to remove the notation of tree record without folder.", ex);
			}
		}

		private void ClearTreeRecordEntries() {
			ScheduleRefresh(TimeSpan.FromMinutes(-1));

			lock (recordStatesById) {
				recordStatesById.Clear();
			}
		}

		private void ScheduleRefresh(TimeSpan delay) {

			lock (recordStatesById) {

				// no organization tree, or the worker is asked to stop.
				if (configuration == null || delay.TotalMilliseconds < 0) {
					cancellationSource.Cancel();
					isRefreshPending = false;
					return;
				}

				// worker thread is already running.
				if (isRefreshPending) {
					return;
				}

				// start a worker thread with a progress function.
				cancellationSource = new CancellationTokenSource();
				isRefreshPending = true;

#if DEBUG
				log.Debug($"event_name=UpdateTreeRecords action=start_worker_task");
#endif

				var task = Task.Run(async () => await RunRefreshAsync());
			}
		}

		/// <summary>
		/// Determines whether the organization tree manager contains the tree item
		/// </summary>
		/// <param name="record">The tree record</param>
		/// <returns>be true if the tree contains the tree item; otherwise, false.</returns>        
		public bool IsUnderOrganizationTree(paRepositoryRecord record) {
			var item = record.TreeItemConfiguration;
			var tree = configuration;
			if (tree == null) return false;
			return tree.Contains(item.ObjectGuid, item.eType);
		}
		private void IndexRecord(paRepositoryRecord record) {
			recordsByGuid[record.oGuid.ToString()] = record;

			// this may exist if the record was created from a computer notification message and the notifier was faster then
			// this middleware's task
			RemoveTreeRecordEntry(record.oGuid.ToString());

			var routeKey = record.Parent;

			if (record.EntityType == EntityTypes.COMPUTER) {
				++ComputersCount;
			}
		}

		public List<paRepositoryRecord> ListRepository(Func<paRepositoryRecord, bool> predicate = null) {
			lock (syncRoot) {
				return (predicate == null)
					? recordsByGuid.Values.ToList()
					: recordsByGuid.Values.Where(predicate).ToList();
			}
		}

		public List<paRepositoryRecord> CreateVolatileFolders<T>(IEnumerable<T> byTreeOrder, IDBTransaction transaction = null, bool fromDataSource = true) where T : cuFolderTreeItem {
#if DEBUG
			log.Debug($"event_name=create_volatile_folders item_count={byTreeOrder.Count()}");
#endif

			bool isTransactionCreatedHere = false;
			if (transaction == null) {
				transaction = repositoryTreeAdapter.CreateDBTrasaction(DBTransactionType.SourceUpdates);
				isTransactionCreatedHere = true;
			}

			var output = default(List<paRepositoryRecord>);

			lock (syncRoot) {
				var removedGuids = byTreeOrder.Where(x => x.bIsTemporary == false).Select(x => x.ObjectGuid).ToHashSet();

				if (removedGuids.Count > 0) {
					// remove from DB.

					if (fromDataSource) {
						var removedFolders = RemoveVolatileFolders(removedGuids);
						removedGuids.Clear();
					} else {
						// keep them in DB
						byTreeOrder = byTreeOrder.Where(x => x.bIsTemporary == true).ToList();
					}
				}

				var tree = Tree<T>.BuildHierarchy(byTreeOrder, x => x.ObjectGuid, x => x.ParentGuid, StringComparer.InvariantCultureIgnoreCase);
				var rect = BuildFolderTree<T>(tree, false, true, null, null);

				rect.PreOrder(x => {
					if (recordsByGuid.TryGetValue(x.ObjectGuid.ToString(), out _)) {
						// already exists in the memory.
						return;
					}

					x.IsVolatile = true;

					IndexRecord(x);

					// dont save to db if created from db
					if (fromDataSource) {
						Db.SeveFolder(x.TreeItemConfiguration.SourceObjectGuid, x.TreeItemConfiguration.ObjectGuid, true, (IDBTransaction)transaction);
					}
				});

				if (isTransactionCreatedHere) {
					transaction.Commit();
				}

				output = rect.ToList();

				var origin = fromDataSource ? 1 : 0;
				var controller = StatsController.GetController();

				foreach (var item in output) {

					//tracing
					var properties =
					new Tuple<string, object>[]
					{
						new Tuple<string, object>("path", item.Path),
						new Tuple<string, object>("origin", origin),
						new Tuple<string, object>("objectGuid",  item.ObjectGuid),
					};

					computerCounts[item.ID] = origin;

					controller?.ReportEvent("addVolatile", "tree", null, properties);

				}

			} // end of lock.

			if (fromDataSource) {
				// update the tree.
				volatileFoldersCreated?.Invoke(this, new VolatileFoldersCreatedArgs(output));
			}

			return output;
		}

		public List<paRepositoryRecord> RemoveVolatileFolders(IEnumerable<string> itemsToRemove, IDBTransaction transaction = null, bool fromDataSource = true) {
			bool isTransactionCreatedHere = false;
			if (transaction == null) {
				transaction = repositoryTreeAdapter.CreateDBTrasaction(DBTransactionType.SourceUpdates);
				isTransactionCreatedHere = true;
			}

			lock (syncRoot) {

				HashSet<string> volatileFoldersGuids = null;

				if (!fromDataSource) {
					volatileFoldersGuids = itemsToRemove.Where(x => computerCounts.GetValueOrDefault(x) == 0).ToHashSet();
				}

				var foldersRecords =
					itemsToRemove.Where(x => volatileFoldersGuids == null || !volatileFoldersGuids.Contains(x))
					.Select(x => recordsByGuid.GetValueOrDefault(x))
					.Where(x => x is paFolderRecord);

				var removedFolders = new List<paRepositoryRecord>();

				// remove from the memory.
				foreach (var treeNode in BuildRecordTree(foldersRecords).Nodes) {
					var treeData = RemoveSubtree(treeNode.Data, true, false, transaction, true);

					removedFolders.AddRange(treeData.ToList());
				}

				if (isTransactionCreatedHere) {
					transaction.Commit();
				}

				var controller = StatsController.GetController();

				foreach (var item in removedFolders) {

					var isMadeLocally = computerCounts.TryGetValue(item.ID, out var origin);
					computerCounts.Remove(item.ID);

					//tracing 
					var properties =
					new Tuple<string, object>[]
					{
						new Tuple<string, object>("path", item.Path),
						new Tuple<string, object>("origin", origin),
						new Tuple<string, object>("objectGuid",  item.ObjectGuid),
					};

					controller?.ReportEvent("removeVolatile", "tree", null, properties);
				}

				return removedFolders;
			}
		}

		public paMachineRecord CreateComputerRecord(cuComputerTreeItem computerTreeItem) {
			log.Debug($"event_name=CreateComputerRecord computerGuid={computerTreeItem.ObjectGuid} computerName={computerTreeItem.sName}");

			var config = new RepositoryTreeConfigurationChanges { };

			config.AddNewItem(computerTreeItem);

			// simulate updates with a computer item for establishing the association of parents and children.
			var reposirotyTreeChanges = UpdateOrganizationTreeCore(config, false);

			if (reposirotyTreeChanges.CreatedRecords?.Count != 1) {
				throw new InvalidOperationException($"Failed to create record for computer '{computerTreeItem.sName}' ('{computerTreeItem.ObjectGuid}')." +
					$"{String.Format("created_records_count={0} parent_guid={1} outbound_ready={2}", reposirotyTreeChanges.CreatedRecords?.Count, computerTreeItem.ParentGuid, computerTreeItem.OutboundReady)}");
			}

			return (paMachineRecord)reposirotyTreeChanges.CreatedRecords.Single();
		}
	}
}
