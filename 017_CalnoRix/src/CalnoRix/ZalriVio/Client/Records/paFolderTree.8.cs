/*
 * Builds batched changes to a repository tree of folders, computers and connection records, then
 * submits them. Each adding method gets a BatchFolderUpdate from TreeUpdateDispatcher, queues
 * items under the parent folder's TreeItemConfiguration and awaits SubmitChanges. Some methods
 * build the batch inside a lock on syncRoot and submit only after releasing it, because an await
 * cannot sit inside a lock. BatchUpdateContext queues a record's removal and clears a per-type
 * folder collection once no connections of that type remain. ChildUpdateContext and MoveContext
 * carry a target folder, tree, child list and message builder for checks used when moving records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Records.AWS;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using CalnoRix.ZalriVio.Client.Records.NetScaler;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.CoreComponents;

namespace CalnoRix.ZalriVio.Client.Records
{
  /// <summary>
  /// 'paFolderTree' class implements folders tree underlay and orginize folders structure depends on
  /// root branch is 'paFolderRecord' type record and subtree can contain 'paComputerRecord' and subbranch as 
  /// 'paFolderRecord' type record
  /// </summary>
  public partial class paFolderTree : IRepositoryTree
  {
    private sealed partial class BatchUpdateContext
    {
      /// <summary>
      /// Queues removal of the record's direct children before the record itself; only one level of
      /// children is enumerated here.
      /// </summary>
      internal void RemoveFolderItems(paRepositoryRecord record)
      {
        paFolderRecord folder = record as paFolderRecord;
        if (folder != null)
        {
          foreach (KeyValuePair<string, paRepositoryRecord> child in folder.Children)
          {
            BatchUpdate.RemoveFolderItem(child.Value.TreeItemConfiguration);
          }
        }
        BatchUpdate.RemoveFolderItem(record.TreeItemConfiguration);
        if (folder != null)
        {
          paXDSiteConnection siteConnection = folder as paXDSiteConnection;
          if (siteConnection != null)
          {
            // The non-short-circuit & evaluates both sides, so Flag is read even when the site is
            // not Horizon; when all hold, the parent's item is queued for removal as well.
            if ((siteConnection.IsHorizon && folder.Parent.Children.Count == 1) & Flag)
            {
              BatchUpdate.RemoveFolderItem(record.Parent.TreeItemConfiguration);
            }
            else if (BatchUpdate.XDFoldersUpdate.ItemsCount == 1)
            {
              BatchUpdate.ClearCollection<cuXDFolderTreeItem>(Owner.configuration.XDFolders);
            }
          }
          else if (folder is paXDContainer && BatchUpdate.XDSiteConnectionsUpdate.ItemsCount == 0)
          {
            BatchUpdate.ClearCollection<cuXDFolderTreeItem>(Owner.configuration.XDFolders);
          }
          else if ((folder is paAwsConnection || folder is paAzureConnection)
                   && BatchUpdate.AwsConnectionsUpdate.ItemsCount == 0
                   && BatchUpdate.AzureConnectionsUpdate.ItemsCount == 0)
          {
            BatchUpdate.ClearCollection<cuAwsFolderTreeItem>(Owner.configuration.AwsFolders);
          }
          else if (folder is paHypervisorConnection && BatchUpdate.HypervisorConnectionsUpdate.ItemsCount == 0)
          {
            BatchUpdate.ClearCollection<cuHyperFolderTreeItem>(Owner.configuration.HFolders);
          }
        }
        // These two checks test the record itself rather than the folder cast, so they run whether
        // or not the record is a folder.
        if (record is paNetScalerConnection && BatchUpdate.NetScalerConnectionsUpdate.ItemsCount == 0)
        {
          BatchUpdate.ClearCollection<cuNetScalerFolderTreeItem>(Owner.configuration.NetScalerFolders);
        }
        if (record is paLinuxDCConnection && BatchUpdate.LinuxDCConnectionsUpdate.ItemsCount == 0)
        {
          BatchUpdate.ClearCollection<cuLinuxDCFolderTreeItem>(Owner.configuration.LinuxDCFolders);
        }
      }
    }

    private sealed class ChildUpdateContext
    {
      /// <summary>
      /// Target folder that the helper methods below compare against and take their GUID from.
      /// </summary>
      public paFolderRecord Folder;
      public paFolderTree Tree;
      public List<paRepositoryRecord> Children;
      public StringBuilder Builder;
      public Action<cuTreeItem> SetParentGuidAction;

      /// <summary>
      /// A reference comparison: true when the record's Parent is any object other than Folder.
      /// </summary>
      internal bool IsNotChildOf(paRepositoryRecord record)
      {
        return record.Parent != Folder;
      }

      internal void SetParentGuid(cuTreeItem item)
      {
        // Stamps the target folder's oGuid, as a string, into the item's ParentGuid.
        item.ParentGuid = Folder.oGuid.ToString();
      }
    }

    private sealed class MoveContext
    {
      public bool skipChecks;
      public ChildUpdateContext Context;

      internal bool IsUniqueName(paRepositoryRecord record)
      {
        // && binds tighter than ||, so this reads skipChecks || (CanMoveRecord &&
        // CanMoveToFolder); with skipChecks true, both move checks are bypassed and only the name
        // test remains.
        if (skipChecks
            || Context.Tree.CanMoveRecord(record, Context.Children, Context.Builder)
            && Context.Tree.CanMoveToFolder(Context.Folder, record, Context.Children, Context.Builder))
        {
          // The name is lowercased before lookup, so a record named "Srv1" is checked as "srv1".
          return Context.Folder.IsNameAvailable(record.sName.ToLower());
        }
        return false;
      }
    }

    /// <summary>
    /// Queues a Windows computer config object under the folder; returns true once submitted, and
    /// logs and rethrows any failure.
    /// </summary>
    public async Task<bool> AddComputer(paFolderRecord folder, paMachineSetupItem machine)
    {
      try
      {
        BatchFolderUpdate update = TreeUpdateDispatcher.InitializeUpdate();
        update.AddFolderItem(folder.TreeItemConfiguration, (cuTreeItem)machine.CreateConfigObject(ComputerType.Windows, null));
        await TreeUpdateDispatcher.SubmitChanges(update, false, null, false);
        return true;
      }
      catch (Exception ex)
      {
        log.Error("Failed to add machine", ex);
        throw ex;
      }
    }

    public async Task AddChildFolder(paFolderRecord folder, string name)
    {
      BatchFolderUpdate update;
      lock (syncRoot)
      {
        cuFolderTreeItem item;
        // The folder's entity type picks the item subclass; only the connection types set
        // ParentGuid to the folder's GUID here.
        switch (folder.EntityType)
        {
          case eEntityType.Folder:
            item = new cuFolderTreeItem();
            break;
          case eEntityType.HypervisorConnection:
            item = new cuHyperFolderTreeItem { FolderType = HFolderType.Folder, ParentGuid = folder.oGuid.ToString() };
            break;
          case eEntityType.XDSiteConnection:
            item = new cuXDFolderTreeItem { FolderType = XDFolderTypes.Folder, ParentGuid = folder.oGuid.ToString() };
            break;
          case eEntityType.AWSConnection:
            item = new cuAwsFolderTreeItem { FolderType = AWSFolderType.Folder, ParentGuid = folder.oGuid.ToString() };
            break;
          case eEntityType.NetScalerConnection:
            item = new cuNetScalerFolderTreeItem { FolderType = NetScalerFolderType.Folder, ParentGuid = folder.oGuid.ToString() };
            break;
          case eEntityType.LinuxDCConnection:
            item = new cuLinuxDCFolderTreeItem { FolderType = LinuxDCFolderType.Folder, ParentGuid = folder.oGuid.ToString() };
            break;
          default:
            // Unsupported entity types return without building or submitting a batch.
            return;
        }
        // Each new folder item gets a fresh GUID as its ObjectGuid.
        item.ObjectGuid = Guid.NewGuid().ToString();
        item.sName = name;
        update = TreeUpdateDispatcher.InitializeUpdate();
        update.AddFolderItem(folder.TreeItemConfiguration, item);
      }
      await TreeUpdateDispatcher.SubmitChanges(update, false, null, false);
    }

    /// <summary>
    /// Adds a plain folder with no name-availability check; the exclude state is stored as its
    /// integer value.
    /// </summary>
    public async Task<bool> AddFolder(string name, string description, AutoConnectState excludeState, paFolderRecord folder)
    {
      try
      {
        cuFolderTreeItem item = new cuFolderTreeItem
        {
          ObjectGuid = Guid.NewGuid().ToString(),
          sName = name,
          Description = description,
          ExcludeFromMonitor = (int)excludeState
        };
        BatchFolderUpdate update = TreeUpdateDispatcher.InitializeUpdate();
        update.AddFolderItem(folder.TreeItemConfiguration, item);
        await TreeUpdateDispatcher.SubmitChanges(update, false, null, false);
        return true;
      }
      catch (Exception ex)
      {
        log.Error("Failed to add folder", ex);
        throw;
      }
    }

    public async Task AddComputers(IEnumerable<paMachineSetupItem> machines, paFolderRecord folder, Func<paMachineSetupItem, cuComputerTreeItem> createItem)
    {
      BatchFolderUpdate update = TreeUpdateDispatcher.InitializeUpdate();
      // A null machine list is treated as empty, and the batch is submitted even if nothing was
      // queued.
      foreach (paMachineSetupItem machine in machines ?? Enumerable.Empty<paMachineSetupItem>())
      {
        // A machine whose FQDN is already taken in the folder is skipped without error.
        if (folder.IsNameAvailable(machine.FQDN))
        {
          cuComputerTreeItem item = createItem(machine);
          update.AddFolderItem(folder.TreeItemConfiguration, item);
        }
      }
      await TreeUpdateDispatcher.SubmitChanges(update, false, null, false);
    }

    public async Task AddRdpConnection(paFolderRecord folder, string name, RDPProperties properties)
    {
      BatchFolderUpdate update;
      lock (syncRoot)
      {
        // Throws ItemAlreadyExistsException before anything is queued when the name is taken.
        if (!folder.IsNameAvailable(name))
        {
          throw new ItemAlreadyExistsException();
        }
        cuRDPConnectionTreeItem item = new cuRDPConnectionTreeItem
        {
          ObjectGuid = Guid.NewGuid().ToString(),
          sName = name
        };
        update = TreeUpdateDispatcher.InitializeUpdate();
        update.AddFolderItem(folder.TreeItemConfiguration, item);
        // Null properties yield an empty credentials key.
        string credentialsKey = properties == null ? string.Empty : properties.CredentialsKey;
        // The RDP properties and credentials are stored through the adapter under the new
        // ObjectGuid while still inside the lock, before the batch is submitted.
        repositoryTreeAdapter.SetRDPProperties(item.ObjectGuid, properties);
        repositoryTreeAdapter.SetRecordRDPCredentials(item.ObjectGuid, credentialsKey, true);
      }
      await TreeUpdateDispatcher.SubmitChanges(update, false, null, false);
    }
  }
}
