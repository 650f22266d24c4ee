/*
 * Implements the tree-editing operations: adding machines, folders, typed subfolders and RDP
 * connections, and moving, deleting and renaming items. Most operations fill a BatchFolderUpdate
 * from TreeUpdateDispatcher, often inside a lock on syncRoot, and submit it with await after the
 * lock is released, because C# does not allow awaiting inside a lock statement. Move, delete and
 * rename branch on VerifyEditPermission: one branch goes through the dispatcher batch, and the
 * other writes through a repository DB transaction that is committed inside the lock. Move and
 * delete collect non-editable records and report them together in one EvaluationFailedException at
 * the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.MachineSetup;
using CalnoRix.ZalriVio.Client.ConnectionCenter;
using CalnoRix.ZalriVio.Client.HyperApps;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.VCenter;
using CalnoRix.ZalriVio.CoreComponents;
using Common.Logging;
using ZalriVio.Common.Enums;
using paCommon.Core;
using CalnoRix.Collections;

namespace CalnoRix.ZalriVio.Client.Records
{
	///<summary>
	/// Used for traversing repository tree.
	/// The tree consists of folders and records.
	///</summary>
	public partial class paFolderTree : IRepositoryTree
	{
		/// <summary>
		/// Adds one machine as a Computer config item under this tree's configuration and returns
		/// true once the batch is submitted. Failures are logged and rethrown, so the method never
		/// returns false.
		/// </summary>
		private async Task<bool> AddMachineAsync(paMachineSetupItem machine)
		{
			try
			{
				{
					BatchFolderUpdate batch = TreeUpdateDispatcher.InitializeUpdate();

					batch.AddFolderItem(
						this.TreeItemConfiguration,
						machine.CreateConfigObject(ComputerType.Computer, null));

					await TreeUpdateDispatcher.SubmitChanges(batch);

					return true;
				}
			}
			catch(Exception exc)
			{
				log.Error("Failed to add machine", exc);
				throw exc;
			}
		}

		/// <summary>
		/// Builds a single batch for all the items and skips any item whose FQDN is already taken.
		/// Each created item goes under this instance's TreeItemConfiguration.
		/// </summary>
		private async Task AddMachinesAsync(paFolderTree Tree, IEnumerable<paMachineSetupItem> items, Func<paMachineSetupItem, cuComputerTreeItem> factoryFunc)
		{
			BatchFolderUpdate batch = TreeUpdateDispatcher.InitializeUpdate();

			// A null sequence is treated as empty, and an empty batch is still submitted.
			foreach (paMachineSetupItem item in items ?? Enumerable.Empty<paMachineSetupItem>())
			{
				if (this.IsNameAvailable(item.FQDN))
				{
					var cuComputer = factoryFunc(item);
					batch.AddFolderItem(this.TreeItemConfiguration, cuComputer);
				}
			}

			await TreeUpdateDispatcher.SubmitChanges(batch);
		}

		/// <summary>
		/// Creates an empty folder whose concrete type matches the parent's folder kind. Typed
		/// folders get the Regular folder type and the parent's GUID as ParentGuid. For any other
		/// parent entity type the method returns without submitting anything.
		/// </summary>
		private async Task CreateItemAsync(paFolderTree parent, eEntityType destinationType, string name)
		{
			BatchFolderUpdate batch;
			lock (syncRoot)
			{
				cuFolderTreeItem folder;
				switch (parent.EntityType)
				{
					// A plain folder sets no ParentGuid; its placement comes only from the parent
					// configuration passed to AddFolderItem.
					case eEntityType.Folder:
						folder = new cuFolderTreeItem();
						break;

					case eEntityType.HyperFolder:
						folder =
							new cuHyperFolderTreeItem
							{
								FolderType = HFolderType.Regular,
								ParentGuid = parent.oGuid.ToString(),
							};
						break;

					case eEntityType.XenFolder:
						folder =
							new cuXDFolderTreeItem
							{
								FolderType = XDFolderTypes.Regular,
								ParentGuid = parent.oGuid.ToString(),
							};
						break;

					case eEntityType.AWSFolder:
						folder =
							new cuAwsFolderTreeItem
							{
								FolderType = AWSFolderType.Regular,
								ParentGuid = parent.oGuid.ToString(),
							};
						break;

					case eEntityType.NetScalerFolder:
						folder =
							new cuNetScalerFolderTreeItem
							{
								FolderType = NetScalerFolderType.Regular,
								ParentGuid = parent.oGuid.ToString(),
							};
						break;

					case eEntityType.LinuxDCFolder:
						folder =
							new cuLinuxDCFolderTreeItem
							{
								FolderType = LinuxDCFolderType.Regular,
								ParentGuid = parent.oGuid.ToString(),
							};
						break;
					default:
						return;
				}

				// Each folder gets a fresh GUID and there is no name check, so repeated calls with
				// the same name create separate folders.
				folder.ObjectGuid = Guid.NewGuid().ToString();
				folder.sName = name;

				batch = TreeUpdateDispatcher.InitializeUpdate();
				batch.AddFolderItem(parent.TreeItemConfiguration, folder);
			}

			await TreeUpdateDispatcher.SubmitChanges(batch);
		}

		/// <summary>
		/// Adds a plain folder with a description and a monitoring-exclusion flag under the given
		/// folder, with no duplicate-name check. Failures are logged and rethrown with the original
		/// stack.
		/// </summary>
		private async Task<bool> AddFolderAsync(paFolderTree folder, string folderName, string description, int excludeFromMonitor)
		{
			try
			{
				{
					cuFolderTreeItem folderObj = new cuFolderTreeItem
					{
						ObjectGuid = Guid.NewGuid().ToString(),
						sName = folderName,
						Description = description,
						ExcludeFromMonitor = excludeFromMonitor
					};
					BatchFolderUpdate batch = TreeUpdateDispatcher.InitializeUpdate();
					batch.AddFolderItem(folder.TreeItemConfiguration, folderObj);
					await TreeUpdateDispatcher.SubmitChanges(batch);

					return true;
				}
			}
			catch (Exception exc)
			{
				log.Error("Failed to add folder", exc);
				throw;
			}
		}

		/// <summary>
		/// The name check, the item creation and both repository writes all happen under the lock,
		/// so the check and the insert cannot interleave with other locked edits. Only the submit
		/// runs outside the lock.
		/// </summary>
		private async Task AddRDPConnectionAsync(paFolderTree parent, string name, RDPProperties rdpProperties)
		{
			BatchFolderUpdate batch;
			lock (syncRoot)
			{
				// A duplicate name is rejected before anything is written.
				if (!parent.IsNameAvailable(name))
					throw new ItemAlreadyExistsException();

				cuRDPConnectionTreeItem connection = new cuRDPConnectionTreeItem
				{
					ObjectGuid = Guid.NewGuid().ToString(),
					sName = name
				};

				batch = TreeUpdateDispatcher.InitializeUpdate();
				batch.AddFolderItem(parent.TreeItemConfiguration, connection);

				// When rdpProperties is null the credentials key becomes an empty string, and the
				// null properties are still passed to SetRDPProperties.
				string credentialsKey = rdpProperties == null ? string.Empty : rdpProperties.CredentialsKey;
				// These writes are keyed by the new connection's GUID and happen before the batch
				// is submitted.
				this.Repository.SetRDPProperties(connection.ObjectGuid, rdpProperties);
				this.Repository.SetRecordRDPCredentials(connection.ObjectGuid, credentialsKey, true);
			}

			await TreeUpdateDispatcher.SubmitChanges(batch);
		}

		/// <summary>
		/// Moves records only when every editable record gets the same VerifyEditPermission result
		/// and the destination result agrees with it: all fail with the destination failing, or all
		/// pass with the destination passing. Any mixed case returns without moving anything.
		/// </summary>
		private async Task MoveRecordsAsync(paFolderTree destination, IList<paRepositoryRecord> recordsAndFolders)
		{
			BatchFolderUpdate batch = null;
			List<paRepositoryRecord> faultyRecords = new List<paRepositoryRecord>();
			StringBuilder faultyUsers = new StringBuilder();

			lock (syncRoot)
			{
				// A record with no parent counts as the root, and its presence refuses the whole
				// move.
				if (recordsAndFolders.Any(x => x.Parent == null))
					throw new Exception("Moving Root folder is not allowed.");
				// Non-editable records are dropped here and added to the fault collectors, which
				// later cause the exception at the end.
				recordsAndFolders = recordsAndFolders.Where(rec => IsRecordEditable(rec, faultyRecords, faultyUsers)).ToList();

				// Example: with three editable records of which one passes, the count is 1,
				// neither flag is set and the method returns. With zero records both flags are
				// true.
				int verifiedItemsCount = recordsAndFolders.Count(VerifyEditPermission);
				bool allVerified = verifiedItemsCount == 0;
				bool failedToVerify = verifiedItemsCount == recordsAndFolders.Count;

				if (!allVerified && !failedToVerify)
					return;

				bool userHaveDomainPermission = VerifyEditPermission(destination);
				if (!((!userHaveDomainPermission && allVerified) || (userHaveDomainPermission && failedToVerify)))
					return;

				faultyUsers.AppendLine("You do not have permission to perform this action on the following records: ");
				// Selects the records whose parent fails the permission check; parents are
				// non-null here because of the root check above. The query is lazy and is
				// evaluated in whichever branch runs.
				var recordsToMove = recordsAndFolders.Where(
					rec => !VerifyEditPermission(rec.Parent ?? rec as paFolderRecord));

				// Without destination permission, each selected item has oParent set to null
				// through the dispatcher batch.
				if (!userHaveDomainPermission)
				{
					batch = TreeUpdateDispatcher.InitializeUpdate();

					foreach (paRepositoryRecord reco in recordsToMove)
					{
						batch.UpdateItem<cuTreeItem>(reco.TreeItemConfiguration, 
							item	=> item.oParent = null);
					}
				}
				else
				{
					// With destination permission, the move is written straight to the repository
					// in a ConfigurationChanged transaction committed inside the lock, so batch
					// stays null.
					var requests = new List<MoveRecordsRequest>
					{
						new MoveRecordsRequest(destination, recordsToMove.ToList())
					};

					var transaction = this.Repository.CreateDBTrasaction(DBTransactionType.ConfigurationChanged);
					this.DB_MoveRecords(transaction, requests, null);
					transaction.Commit();
				}
			}

			if (batch != null)
			{
				await TreeUpdateDispatcher.SubmitChanges(batch);
			}

			// Raised after any moves have been made, so a partial move still reports the
			// non-editable records.
			if (faultyRecords.Any())
			{
				throw new EvaluationFailedException(faultyUsers.ToString());
			}
		}
		
		/// <summary>
		/// Deletes the items. A null list does nothing.
		/// </summary>
		private async Task DeleteItems(IList<paRepositoryRecord> items, TreeUpdateSource source)
		{
			if (items != null)
			{
				List<paRepositoryRecord> faultyRecords = new List<paRepositoryRecord>();
				var faultyUsers = new StringBuilder();
				faultyUsers.AppendLine("You do not have permission to perform this action on the following records: ");

				List<paRepositoryRecord> rdpItems = new List<paRepositoryRecord>();

				List<paRepositoryRecord> allowed = new List<paRepositoryRecord>();

				BatchFolderUpdate batch = null;

				lock (syncRoot)
				{
					DBTransaction transaction = this.Repository.CreateDBTrasaction(DBTransactionType.ConfigurationChanged);

					foreach (paRepositoryRecord record in items)
					{
						// In the RDP view, a record whose parent passes VerifyEditPermission is
						// set aside for deletion through the transaction. Other records fall
						// through to the normal checks.
						if (source == TreeUpdateSource.RDPView)
						{
							if (this.VerifyEditPermission(record.Parent ?? record as paFolderRecord))
							{
								rdpItems.Add(record);
								continue;
							}
							
						}
						// An item in the organization tree must pass IsRecordEditable, and
						// OnRecordDeleted receives the allowed list by ref before the item itself
						// is appended. An item outside that tree is deleted at once within the
						// transaction.
						if(this.IsUnderOrganizationTree(record))
						{
							if (this.IsRecordEditable(record, faultyRecords, faultyUsers))
							{
								this.OnRecordDeleted(record.ObjectGuid, ref allowed, faultyRecords, faultyUsers);
								allowed.Add(record);
							}
						}
						else
						{
							this.OnRecordDeleted(record, false, true, transaction, true);
						}
					}

					// The two branches exclude each other: if any RDP item was collected, the
					// allowed list is not turned into a batch.
					if (rdpItems.Count > 0)
					{
						// LoadTree arranges the items into a tree. Each top-level node is deleted
						// through the transaction, and the result is walked in post-order to call
						// LocationChanged(null) on every folder.
						var rdpFolder = this.LoadTree(rdpItems);

						foreach (TreeNode<paRepositoryRecord> node in rdpFolder.Nodes)
						{
							this.OnRecordDeleted(node.Data, false, true, transaction, true).PostOrder(folder => folder.LocationChanged(null));
						}
					}
					else if(allowed.Any())
					{
						batch = TreeUpdateDispatcher.InitializeUpdate();
						var folderTree = this.LoadTree(allowed);
						// A pre-order walk removes each folder's configuration item, parents
						// before children.
						folderTree.PreOrder(folder => batch.RemoveFolderItem(folder.TreeItemConfiguration));
					}

					// Commits even when nothing was collected, which covers the direct deletions
					// of items outside the organization tree.
					transaction.Commit();
				}

				if (batch != null)
				{
					await TreeUpdateDispatcher.SubmitChanges(batch);
				}

				// Raised after the deletions, listing every record that failed the editability
				// check.
				if(faultyRecords.Any())
					throw new EvaluationFailedException(faultyUsers.ToString());
			}
		}

		/// <summary>
		/// Renames only when the new name differs ignoring case, so a change of letter case alone
		/// does nothing.
		/// </summary>
		private async Task RenameItem(paFolderTree item, string name)
		{
			if (!string.Equals(item.sName, name, StringComparison.OrdinalIgnoreCase))
			{
				// A root item skips the duplicate-name check.
				if (item.Parent != null && !item.Parent.IsNameAvailable(name))
				{
					throw new ItemAlreadyExistsException();
				}
				if (!IsAllowedRenameType(item.EntityType))
				{
					throw new InvalidOperationException("Rename is not allowed.");
				}
				// Without edit permission the rename goes through the dispatcher batch. With it,
				// the configuration is changed directly and LocationChanged is recorded for the
				// whole subtree.
				if (!VerifyEditPermission(item))
				{
					BatchFolderUpdate batch = TreeUpdateDispatcher.InitializeUpdate();

					batch.UpdateItem<cuTreeItem>(
						item.TreeItemConfiguration,
						i => i.sName = name);

					await TreeUpdateDispatcher.SubmitChanges(batch); 
				}
				else
				{
                    string oldName = string.Empty;
					lock (syncRoot)
					{
						item.TreeItemConfiguration.sName = name;
                        oldName = item.sName;

                        // If the current name is null or empty, the method stops here after the
                        // configuration name is already set, so neither LocationChanged nor the
                        // callback runs.
                        if (string.IsNullOrEmpty(oldName))
							return;

						var itemRepository = this;
						Tree<paRepositoryRecord> subItemTree = itemRepository.GetSubTree(item);
						DBTransaction transaction =
							itemRepository.Repository.CreateDBTrasaction(DBTransactionType.ConfigurationChanged);

						var changedItems = new List<paRepositoryRecord>();
						// Pre-order collection lists the renamed item before its descendants, and
						// all of them go to LocationChanged in one transaction.
						subItemTree.PreOrder(node => changedItems.Add(node));

						itemRepository.Repository.LocationChanged(changedItems, transaction);
						transaction.Commit();
					}
                    // Runs outside the lock and receives the name read before the location update.
                    this.RenameItem_Callback(item, oldName);
				}
			}
		}
	}
}
