/*
 * Collects add, remove, update and clear operations on a folder tree configuration, keeping one
 * FolderCollectionUpdate for each of the tree's typed collections, and hands them on through each
 * update's ApplyChanges when ApplyChangesToFolderTree is called. Each incoming cuTreeItem is
 * routed by its eType to the matching update object, so callers use one entry point instead of the
 * separate typed collections. Before the commit, pending state can be read through the
 * per-collection CurrentItems views and through the combined added, updated and removed sequences
 * built from AllUpdates. ClearCollection finds its update differently: it asks each update in
 * AllUpdates whether it wraps the given target collection. A second object, the legacy commit
 * root, is only stored and handed out, and it defaults to the tree itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FolderTreeSync;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Folders;

namespace CalnoRix.ZalriVio.CoreComponents
{
	/// <summary>
	///     Class that allows incremental changes to folderTree, and batch commits for those changes - from UI, to the
	///     folderTree itself
	/// </summary>
	public class BatchFolderUpdate
	{
		#region Ctor & Init

		/// <summary>
		/// Wraps each collection of folderTree in its own update object, so every later operation
		/// goes to the update and not directly to the collection. A null tree is rejected before
		/// any update is built.
		/// </summary>
		public BatchFolderUpdate(cuFolderTreeConfiguration folderTree)
		{
			if (folderTree == null)
			{
				throw new ArgumentNullException(nameof(folderTree));
			}

			_foldersUpdate = new FolderCollectionUpdate<cuFolderTreeItem>(folderTree.Folders);
			_computersUpdate = new FolderCollectionUpdate<cuComputerTreeItem>(folderTree.Computers);
			_rdpConnectionsUpdate = new FolderCollectionUpdate<cuRDPConnectionTreeItem>(folderTree.RDPConnections);
			_hypervisorFoldersUpdate = new FolderCollectionUpdate<cuHyperFolderTreeItem>(folderTree.HFolders);
			_hypervisorConnectionsUpdate = new FolderCollectionUpdate<cuHypervisorConnectionItem>(folderTree.Hypervisors);
			_xdFoldersUpdate = new FolderCollectionUpdate<cuXDFolderTreeItem>(folderTree.XDFolders);
			_xdSiteConnectionsUpdate = new FolderCollectionUpdate<cuXDSiteConnectionItem>(folderTree.XDSites);
			_awsFoldersUpdate = new FolderCollectionUpdate<cuAwsFolderTreeItem>(folderTree.AwsFolders);
			_awsConnectionsUpdate = new FolderCollectionUpdate<cuAwsConnectionTreeItem>(folderTree.AwsConnections);
			_azureConnectionsUpdate = new FolderCollectionUpdate<cuAzureConnectionTreeItem>(folderTree.AzureConnections);
			_netScalerFoldersUpdate = new FolderCollectionUpdate<cuNetScalerFolderTreeItem>(folderTree.NetScalerFolders);
			_netScalerConnectionsUpdate = new FolderCollectionUpdate<cuNetScalerConnectionTreeItem>(folderTree.NetScalerConnections);
			_linuxDCFoldersUpdate = new FolderCollectionUpdate<cuLinuxDCFolderTreeItem>(folderTree.LinuxDCFolders);
			_linuxDCConnectionsUpdate = new FolderCollectionUpdate<cuLinuxDCConnectionTreeItem>(folderTree.LinuxDCConnections);

			// Defaults the commit root to the tree itself. The two-argument constructor replaces
			// it after this constructor has run.
			_legacyCommitRoot = folderTree;
		}

		/// <summary>
		///     Initializes the instance with a folder tree and a legacy configuration object. The latter will not be used to apply
		///     actual client changes (except for the direct commit-root). It is used to simulate the existence of other
		///     configuration elements on the APP. This is required for the client to behave as it expects when connecting to the
		///     server.
		/// </summary>
		public BatchFolderUpdate(cuFolderTreeConfiguration folderTree, object legacyRootConfigObject) : this(folderTree)
		{
			// The chained constructor has already run at this point, so a null folderTree throws
			// for folderTree first, even when the legacy object is also null.
			if (legacyRootConfigObject == null)
			{
				throw new ArgumentNullException(nameof(legacyRootConfigObject));
			}

			// Overwrites the default that the chained constructor set to folderTree.
			_legacyCommitRoot = legacyRootConfigObject;
		}

		#endregion

		#region Update objects - matched to specific tree collections

		private readonly FolderCollectionUpdate<cuFolderTreeItem> _foldersUpdate;
		private readonly FolderCollectionUpdate<cuComputerTreeItem> _computersUpdate;
		private readonly FolderCollectionUpdate<cuRDPConnectionTreeItem> _rdpConnectionsUpdate;
		private readonly FolderCollectionUpdate<cuHyperFolderTreeItem> _hypervisorFoldersUpdate;
		private readonly FolderCollectionUpdate<cuHypervisorConnectionItem> _hypervisorConnectionsUpdate;
		private readonly FolderCollectionUpdate<cuXDFolderTreeItem> _xdFoldersUpdate;
		private readonly FolderCollectionUpdate<cuXDSiteConnectionItem> _xdSiteConnectionsUpdate;
		private readonly FolderCollectionUpdate<cuAwsFolderTreeItem> _awsFoldersUpdate;
		private readonly FolderCollectionUpdate<cuAwsConnectionTreeItem> _awsConnectionsUpdate;
		private readonly FolderCollectionUpdate<cuAzureConnectionTreeItem> _azureConnectionsUpdate;
		private readonly FolderCollectionUpdate<cuNetScalerFolderTreeItem> _netScalerFoldersUpdate;
		private readonly FolderCollectionUpdate<cuNetScalerConnectionTreeItem> _netScalerConnectionsUpdate;
		private readonly FolderCollectionUpdate<cuLinuxDCFolderTreeItem> _linuxDCFoldersUpdate;
		private readonly FolderCollectionUpdate<cuLinuxDCConnectionTreeItem> _linuxDCConnectionsUpdate;
		/// <summary>
		/// Holds either the folder tree or the legacy object from the second constructor. This
		/// class only stores it and returns it through LegacyCommitRoot.
		/// </summary>
		private readonly object _legacyCommitRoot;

		#region Exposed previous values

		/// <summary>
		/// Each property returns the CurrentItems view of its update object. Reads therefore go
		/// through the pending update rather than the raw tree collection.
		/// </summary>
		public IReadOnlyCollection<cuFolderTreeItem> Folders => _foldersUpdate.CurrentItems;
		public IReadOnlyCollection<cuComputerTreeItem> Computers => _computersUpdate.CurrentItems;
		public IReadOnlyCollection<cuRDPConnectionTreeItem> RdpConnections => _rdpConnectionsUpdate.CurrentItems;
		public IReadOnlyCollection<cuHyperFolderTreeItem> HypervisorFolders => _hypervisorFoldersUpdate.CurrentItems;
		public IReadOnlyCollection<cuHypervisorConnectionItem> HypervisorConnections => _hypervisorConnectionsUpdate.CurrentItems;
		public IReadOnlyCollection<cuXDFolderTreeItem> XDFolders => _xdFoldersUpdate.CurrentItems;
		public IReadOnlyCollection<cuXDSiteConnectionItem> XDSiteConnections => _xdSiteConnectionsUpdate.CurrentItems;
		public IReadOnlyCollection<cuAwsFolderTreeItem> AwsFolders => _awsFoldersUpdate.CurrentItems;
		/// <summary>
		/// Unlike its neighbours, ToList makes a new list on each read, so callers get a snapshot
		/// that later Add or Remove calls do not change.
		/// </summary>
		public IReadOnlyCollection<cuAwsConnectionTreeItem> AwsConnections => _awsConnectionsUpdate.CurrentItems.ToList();
		public IReadOnlyCollection<cuAzureConnectionTreeItem> AzureConnections => _azureConnectionsUpdate.CurrentItems;
		public IReadOnlyCollection<cuNetScalerFolderTreeItem> NetScalerFolders => _netScalerFoldersUpdate.CurrentItems;
		public IReadOnlyCollection<cuNetScalerConnectionTreeItem> NetScalerConnections => _netScalerConnectionsUpdate.CurrentItems;
		public IReadOnlyCollection<cuLinuxDCFolderTreeItem> LinuxDCFolders => _linuxDCFoldersUpdate.CurrentItems;
		public IReadOnlyCollection<cuLinuxDCConnectionTreeItem> LinuxDCConnections => _linuxDCConnectionsUpdate.CurrentItems;

		#endregion

		#region Exposed update objects

		/// <summary>
		/// Exposes a chosen set of update objects through the read-only IReadFolderCollectionUpdate
		/// interface, so callers can inspect them but must still change items through this class.
		/// </summary>
		public IReadFolderCollectionUpdate<cuComputerTreeItem> ComputersUpdate => _computersUpdate;
		public IReadFolderCollectionUpdate<cuHypervisorConnectionItem> HypervisorConnectionsUpdate => _hypervisorConnectionsUpdate;
		public IReadFolderCollectionUpdate<cuXDFolderTreeItem> XDFoldersUpdate => _xdFoldersUpdate;
		public IReadFolderCollectionUpdate<cuXDSiteConnectionItem> XDSiteConnectionsUpdate => _xdSiteConnectionsUpdate;
		public IReadFolderCollectionUpdate<cuAwsConnectionTreeItem> AwsConnectionsUpdate => _awsConnectionsUpdate;
		public IReadFolderCollectionUpdate<cuAzureConnectionTreeItem> AzureConnectionsUpdate => _azureConnectionsUpdate;
		public IReadFolderCollectionUpdate<cuNetScalerConnectionTreeItem> NetScalerConnectionsUpdate => _netScalerConnectionsUpdate;
		public IReadFolderCollectionUpdate<cuLinuxDCConnectionTreeItem> LinuxDCConnectionsUpdate => _linuxDCConnectionsUpdate;

		#endregion

		#endregion

		#region Results of current update objects

		/// <summary>
		/// These sequences are lazy. Each enumeration walks AllUpdates again and reflects pending
		/// changes at that moment, in AllUpdates order. For example, with two added folders and one
		/// added AWS connection, AddedItems yields the two folders first and then the connection.
		/// </summary>
		public IEnumerable<cuTreeItem> AddedOrUpdatedItems => AllUpdates.SelectMany(u => u.AddedOrUpdatedItems);
		public IEnumerable<cuTreeItem> AddedItems => AllUpdates.SelectMany(u => u.AddedItems);
		public IEnumerable<cuTreeItem> UpdatedItems => AllUpdates.SelectMany(u => u.UpdatedItems);
		public IEnumerable<cuTreeItem> RemovedItems => AllUpdates.SelectMany(u => u.RemovedItems);
		public object LegacyCommitRoot => this._legacyCommitRoot;

		/// <summary>
		/// An iterator that yields the update objects in a fixed order. The result sequences and
		/// the target-collection lookup in GetUpdateForCollection(target) both depend on what it
		/// yields.
		/// </summary>
		private IEnumerable<FolderCollectionBase<cuTreeItem>> AllUpdates
		{
			get
			{
				yield return _foldersUpdate;
				yield return _rdpConnectionsUpdate;
				yield return _hypervisorFoldersUpdate;
				yield return _hypervisorConnectionsUpdate;
				yield return _xdFoldersUpdate;
				yield return _xdSiteConnectionsUpdate;
				yield return _awsFoldersUpdate;
				yield return _awsConnectionsUpdate;
				yield return _azureConnectionsUpdate;
				yield return _netScalerFoldersUpdate;
				yield return _netScalerConnectionsUpdate;
				yield return _linuxDCFoldersUpdate;
				yield return _linuxDCConnectionsUpdate;
			}
		}

		#endregion

		#region Incremental update methods

		#region Handling known types

		//AzureResourceGroup currently doesn't save in tree folder configuration, but is appended to tree at entity discovery time (if not exist)
		private static readonly IList<eItemType> _ignoredItemTypes = new List<eItemType> { eItemType.AzureResourceGroup };
		#endregion

		/// <summary>
		/// Registers a pending addition on the update object chosen by eType. The cast assumes that
		/// the runtime type agrees with eType; a mismatch throws InvalidCastException, and a null
		/// item throws when eType is read.
		/// </summary>
		public void AddFolderItem(cuTreeItem folderItem)
		{
			// The ignore list is not consulted here, so an AzureResourceGroup item reaches the
			// default branch.
			switch (folderItem.eType)
			{
				case eItemType.Folder:
					_foldersUpdate.AddItem((cuFolderTreeItem)folderItem);
					break;

				case eItemType.Computer:
					_computersUpdate.AddItem((cuComputerTreeItem)folderItem);
					break;

				case eItemType.RDP:
					_rdpConnectionsUpdate.AddItem((cuRDPConnectionTreeItem)folderItem);
					break;

				case eItemType.HFolder:
					_hypervisorFoldersUpdate.AddItem((cuHyperFolderTreeItem)folderItem);
					break;

				case eItemType.Hypervisor:
					_hypervisorConnectionsUpdate.AddItem((cuHypervisorConnectionItem)folderItem);
					break;

				case eItemType.XDFolder:
					_xdFoldersUpdate.AddItem((cuXDFolderTreeItem)folderItem);
					break;

				case eItemType.XDSite:
					_xdSiteConnectionsUpdate.AddItem((cuXDSiteConnectionItem)folderItem);
					break;

				case eItemType.AwsFolder:
					_awsFoldersUpdate.AddItem((cuAwsFolderTreeItem)folderItem);
					break;

				case eItemType.AwsConnection:
					_awsConnectionsUpdate.AddItem((cuAwsConnectionTreeItem)folderItem);
					break;

				case eItemType.AzureConnection:
					_azureConnectionsUpdate.AddItem((cuAzureConnectionTreeItem)folderItem);
					break;

				case eItemType.NetScalerFolder:
					_netScalerFoldersUpdate.AddItem((cuNetScalerFolderTreeItem)folderItem);
					break;

				case eItemType.NetScalerConnection:
					_netScalerConnectionsUpdate.AddItem((cuNetScalerConnectionTreeItem)folderItem);
					break;

				case eItemType.LinuxDataCollectorFolder:
					this._linuxDCFoldersUpdate.AddItem((cuLinuxDCFolderTreeItem)folderItem);
					break;

				case eItemType.LinuxDataCollectorConnection:
					this._linuxDCConnectionsUpdate.AddItem((cuLinuxDCConnectionTreeItem)folderItem);
					break;

				// Any type without a case, including AzureResourceGroup, throws
				// NotSupportedException instead of being dropped silently.
				default:
					throw new NotSupportedException($"Tree item type is not supported: {folderItem.eType}");
			}
		}

		public void AddFolderItem(cuTreeItem parent, cuTreeItem child)
		{
			// Resolves the child's path against its parent before registering it, so the update
			// object receives the item with its path already set.
			child.ResolvePath(parent);
			AddFolderItem(child);
		}

		/// <summary>
		/// Registers a pending removal by the same eType dispatch that AddFolderItem uses, except
		/// that ignored types are skipped first.
		/// </summary>
		public void RemoveFolderItem(cuTreeItem folderItem)
		{
			//known types, filter
			if (_ignoredItemTypes.Contains(folderItem.eType))
			{
				// Ignored types return without any change or error. The item stays wherever
				// discovery placed it.
				return;
			}
			
			// The cases match AddFolderItem one for one. A type added there without a matching
			// case here would be accepted on add and throw NotSupportedException on remove.
			switch (folderItem.eType)
			{
				case eItemType.Folder:
					_foldersUpdate.RemoveItem((cuFolderTreeItem)folderItem);
					break;

				case eItemType.Computer:
					_computersUpdate.RemoveItem((cuComputerTreeItem)folderItem);
					break;

				case eItemType.RDP:
					_rdpConnectionsUpdate.RemoveItem((cuRDPConnectionTreeItem)folderItem);
					break;

				case eItemType.HFolder:
					_hypervisorFoldersUpdate.RemoveItem((cuHyperFolderTreeItem)folderItem);
					break;

				case eItemType.Hypervisor:
					_hypervisorConnectionsUpdate.RemoveItem((cuHypervisorConnectionItem)folderItem);
					break;

				case eItemType.XDFolder:
					_xdFoldersUpdate.RemoveItem((cuXDFolderTreeItem)folderItem);
					break;

				case eItemType.XDSite:
					_xdSiteConnectionsUpdate.RemoveItem((cuXDSiteConnectionItem)folderItem);
					break;

				case eItemType.AwsFolder:
					_awsFoldersUpdate.RemoveItem((cuAwsFolderTreeItem)folderItem);
					break;

				case eItemType.AwsConnection:
					_awsConnectionsUpdate.RemoveItem((cuAwsConnectionTreeItem)folderItem);
					break;

				case eItemType.AzureConnection:
					_azureConnectionsUpdate.RemoveItem((cuAzureConnectionTreeItem)folderItem);
					break;

				case eItemType.NetScalerFolder:
					_netScalerFoldersUpdate.RemoveItem((cuNetScalerFolderTreeItem)folderItem);
					break;

				case eItemType.NetScalerConnection:
					_netScalerConnectionsUpdate.RemoveItem((cuNetScalerConnectionTreeItem)folderItem);
					break;

				case eItemType.LinuxDataCollectorFolder:
					this._linuxDCFoldersUpdate.RemoveItem((cuLinuxDCFolderTreeItem)folderItem);
					break;

				case eItemType.LinuxDataCollectorConnection:
					this._linuxDCConnectionsUpdate.RemoveItem((cuLinuxDCConnectionTreeItem)folderItem);
					break;

				default:
					throw new NotSupportedException($"Tree item type is not supported: {folderItem.eType}");
			}
		}

		#endregion

		#region Commit changes to actual cu configuration

		/// <summary>
		/// Commits the pending changes one update at a time in a fixed order. If one ApplyChanges
		/// throws, the updates after it are not applied, and the updates already applied are not
		/// undone.
		/// </summary>
		public void ApplyChangesToFolderTree()
		{
			// Plain folders are committed first. Within each family after that, the folder
			// collection is applied before its connection collection.
			_foldersUpdate.ApplyChanges();
			_rdpConnectionsUpdate.ApplyChanges();
			_hypervisorFoldersUpdate.ApplyChanges();
			_hypervisorConnectionsUpdate.ApplyChanges();
			_xdFoldersUpdate.ApplyChanges();
			_xdSiteConnectionsUpdate.ApplyChanges();
			_awsFoldersUpdate.ApplyChanges();
			_awsConnectionsUpdate.ApplyChanges();
			_azureConnectionsUpdate.ApplyChanges();
			_netScalerFoldersUpdate.ApplyChanges();
			_netScalerConnectionsUpdate.ApplyChanges();
			_linuxDCFoldersUpdate.ApplyChanges();
			_linuxDCConnectionsUpdate.ApplyChanges();
		}

		#endregion

		#region Workaround support for client-side issues

		/// <summary>
		/// Looks up a folder by its object GUID in the folders update only, so the result can
		/// include folders that were added but not yet committed.
		/// </summary>
		public bool TryGetFolder(string objectGuid, out cuFolderTreeItem folder)
		{
			return _foldersUpdate.TryGetItem(objectGuid, out folder);
		}

		#endregion

		#region Methods to replace direct collection manipulation

		#region Update individual items, track change

		/// <summary>
		/// Chooses the update object by the item's eType and lets it run updateAction on the item,
		/// so the change is tracked as an update. The cast in the generic helper requires that the
		/// chosen updater can be used as ITreeItemUpdater&lt;TTreeItem&gt;.
		/// </summary>
		public void UpdateItem<TTreeItem>(TTreeItem treeItem, Action<TTreeItem> updateAction)
			where TTreeItem : cuTreeItem
		{
			// If the eType has no update object, NotSupportedException is raised before
			// updateAction runs.
			GetUpdateForCollection(treeItem).UpdateItem(treeItem, updateAction);
		}

		/// <summary>
		/// This overload and the three after it fix TTreeItem to cuXDFolderTreeItem. The updater is
		/// therefore requested as ITreeItemUpdater&lt;cuXDFolderTreeItem&gt; and not as the derived
		/// item type, and the action receives the item typed as cuXDFolderTreeItem.
		/// </summary>
		public void UpdateItem(cuXDBrokerTreeItem treeItem, Action<cuXDFolderTreeItem> updateAction)
		{
			UpdateItem<cuXDFolderTreeItem>(treeItem, updateAction);
		}

		public void UpdateItem(cuXDDevliveryGroupTreeItem treeItem, Action<cuXDFolderTreeItem> updateAction)
		{
			UpdateItem<cuXDFolderTreeItem>(treeItem, updateAction);
		}

		public void UpdateItem(cuHorizonEnvItem treeItem, Action<cuXDFolderTreeItem> updateAction)
		{
			UpdateItem<cuXDFolderTreeItem>(treeItem, updateAction);
		}

		public void UpdateItem(cuXDFarmTreeItem treeItem, Action<cuXDFolderTreeItem> updateAction)
		{
			UpdateItem<cuXDFolderTreeItem>(treeItem, updateAction);
		}

		#endregion

		#region Specialized collection manipulation

		/// <summary>
		/// Clears a whole collection through its update object, located by matching the target
		/// collection instance instead of by item type.
		/// </summary>
		public void ClearCollection<TTreeItem>(KeyedConfigurationCollection<TTreeItem> target)
			where TTreeItem : cuTreeItem
		{
			// If no update in AllUpdates wraps target, the helper throws InvalidOperationException
			// and nothing is cleared.
			GetUpdateForCollection(target).ClearItems();
		}

		#endregion

		#region Internal helpers

		/// <summary>
		/// Reuses the eType switch below and casts the result to the typed interface. The cast
		/// fails with InvalidCastException when the selected updater cannot be used for TTreeItem.
		/// </summary>
		private ITreeItemUpdater<TTreeItem> GetUpdateForCollection<TTreeItem>(TTreeItem treeItem)
			where TTreeItem : cuTreeItem
		{
			return (ITreeItemUpdater<TTreeItem>)GetUpdateForCollection((cuTreeItem) treeItem);
		}

		/// <summary>
		/// Maps eType to its update object with the same cases as AddFolderItem. It raises
		/// NotSupportedException for any other type, including ignored ones.
		/// </summary>
		private ITreeItemUpdater<cuTreeItem> GetUpdateForCollection(cuTreeItem treeItem)
		{
			switch (treeItem.eType)
			{
				case eItemType.Folder:
					return _foldersUpdate;

				case eItemType.Computer:
					return _computersUpdate;

				case eItemType.RDP:
					return _rdpConnectionsUpdate;

				case eItemType.HFolder:
					return _hypervisorFoldersUpdate;

				case eItemType.Hypervisor:
					return _hypervisorConnectionsUpdate;

				case eItemType.XDFolder:
					return _xdFoldersUpdate;

				case eItemType.XDSite:
					return _xdSiteConnectionsUpdate;

				case eItemType.AwsFolder:
					return _awsFoldersUpdate;

				case eItemType.AwsConnection:
					return _awsConnectionsUpdate;

				case eItemType.AzureConnection:
					return _azureConnectionsUpdate;

				case eItemType.NetScalerFolder:
					return _netScalerFoldersUpdate;

				case eItemType.NetScalerConnection:
					return _netScalerConnectionsUpdate;

				case eItemType.LinuxDataCollectorFolder:
					return _linuxDCFoldersUpdate;

				case eItemType.LinuxDataCollectorConnection:
					return _linuxDCConnectionsUpdate;

				default:
					throw new NotSupportedException($"Tree item type is not supported: {treeItem.eType}");
			}
		}

		/// <summary>
		/// Does a linear search in AllUpdates order and returns the first update whose
		/// MatchesTargetCollection accepts target.
		/// </summary>
		private FolderCollectionBase<cuTreeItem> GetUpdateForCollection<TTreeItem>(KeyedConfigurationCollection<TTreeItem> target)
			where TTreeItem : cuTreeItem
		{
			foreach (var collectionUpdate in AllUpdates)
			{
				if (collectionUpdate.MatchesTargetCollection(target))
				{
					return collectionUpdate;
				}
			}

			// Reached only when no yielded update matches. The null-conditional call keeps a null
			// target from failing while the message is built.
			throw new InvalidOperationException($"Failed to find collection update for target collection {target?.GetType()}");
		}

		#endregion

		#endregion
	}
}
