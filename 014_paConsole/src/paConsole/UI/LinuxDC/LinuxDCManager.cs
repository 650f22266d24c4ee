/*
 * Manages the Linux machines assigned to one Linux data collector connection. It can remove them
 * from the console, move them to another collector, and check the folder rights that gate viewing,
 * adding and removing machines. Instance methods work on the connection given to the constructor:
 * GetRelatedLinuxComputers turns object GUID strings into computer records of that connection. The
 * remove and move paths then either delete those records from the folder tree or rewrite their
 * collector properties through DB transactions and one batched tree update. GUIDs of machines that
 * were connected are handed back so RefreshMachinesStatus can reconnect them. Static helpers
 * evaluate rights up the parent folder chain and fill combo boxes with only the collectors the
 * user may see and add to.
 */
using DevComponents.DotNetBar;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.General;
using CalnoRix.Controls.Templates;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace paConsole.UI.LinuxDC
{
   public class LinuxDCManager
   {
      /// <summary>
      /// Right entry identifiers passed to EvaluateRightOrCustomPermission for the view-folder,
      /// add-machines and remove-machines checks respectively.
      /// </summary>
      private const string ViewLinuxFolderEntryId = "AC3435BC-D8D1-4D48-9B84-C207702171D8";
      private const string AddMachinesEntryId = "DF16ECC3-7F60-495D-85BF-5EE2F1C24D8D";
      private const string RemoveMachinesEntryId = "721F981F-115D-400F-A821-5C8C9A2CA3FA";

      private readonly cuLinuxDCConnectionTreeItem _ldcConnection;
      private readonly paConsoleEngine _engine;
      private readonly ILinuxRecordsHandler _recordManager;
      /// <summary>
      /// Selects which confirmation text is shown and is forwarded to the removal dialog.
      /// </summary>
      private readonly bool _isFromLDCDialog;
      
      public LinuxDCManager(paConsoleEngine engine, cuLinuxDCConnectionTreeItem ldcConnection, bool isFromLDCDialog)
      {
         _ldcConnection = ldcConnection;
         _engine = engine;
         _isFromLDCDialog = isFromLDCDialog;
         _recordManager = _engine.GetProvider<ILinuxRecordsHandler>();
      }

      /// <summary>
      /// Returns false when none of the given GUIDs match a machine of this connection, when the
      /// user cancels, or when removal throws. Exceptions are swallowed here, so callers only see
      /// false. machinesToReconnect is owned by the caller and is only appended to on the reassign
      /// path.
      /// </summary>
      public async Task<bool> PerformRemoveComputers(List<string> listToRemove, List<Guid> machinesToReconnect)
      {
         List<paLinuxComputerRecord> toRemove = GetRelatedLinuxComputers(listToRemove);
         if (!toRemove.Any())
            return false;
         if (!AskUserIfToCompletelyRemove(out var isCompletelyRemove, out var ldcConnection))
            return false;
        
         try
         {
            if (isCompletelyRemove)
            {
               await RemoveLinuxMachinesCompletelyFromConsole(toRemove);
            }
            else
            {
               List<Guid> result = await PerformRemoveAndReassignLinuxMachines(toRemove, ldcConnection);
               machinesToReconnect.AddRange(result);
            }
         }
         catch
         {
            return false;
         }

         return true;
      }

      /// <summary>
      /// Confirmation used when no other collector exists to reassign to; the wording depends on
      /// whether the call came from the collector dialog.
      /// </summary>
      private bool AskUserIfToCompletelyRemove()
      {
         string msg = _isFromLDCDialog
            ? "The machines that you marked to be removed from this Linux Data Collector will be completely removed from monitoring. Continue?"
            : "All machines which are assigned for monitoring by this Linux Data Collector will also be removed. Continue?";
         return sxMessageBox.ShowYesNoMessage(msg, "Remove Linux Machine", eDefaultButton.Yes) == DialogResult.Yes;
      }

      /// <summary>
      /// Both outputs are reset first, so a cancelled prompt leaves them false and null. With a
      /// single collector connection there is nowhere to reassign, so a Yes always means complete
      /// removal and ldcConnection stays null. Otherwise the dialog supplies both the target
      /// collector and the mode.
      /// </summary>
      private bool AskUserIfToCompletelyRemove(out bool isCompletely, out cuLinuxDCConnectionTreeItem ldcConnection)
      {
         isCompletely = false;
         ldcConnection = null;

         if (_engine.PublicConfiguration.PublicConfig.FolderTree.LinuxDCConnections.Count == 1)
         {
            isCompletely = AskUserIfToCompletelyRemove();
            return isCompletely;
         }

         var dlg = new LinuxRemoveComputerDialog(_engine, _ldcConnection, _isFromLDCDialog);
         dlg.StartPosition = FormStartPosition.CenterParent;
         var result = dlg.ShowDialog();
         if (result == DialogResult.Yes)
         {
            ldcConnection = dlg.LDCConnection;
            isCompletely = dlg.IsRemoveCompletely;
         }

         return result == DialogResult.Yes;
      }

      /// <summary>
      /// Static confirmation shown before machines are added; returns true only on Yes.
      /// </summary>
      public static bool AskUserConfirmationAddComputers()
      {
         string msg = "EPEL repository will be configured and following packages will be installed on selected machines: wget, bc, sed, gawk, coreutils, sysstat, net-tools, util-linux, procps. " +
            " This can take a while. Do you want to continue?";
         return sxMessageBox.ShowYesNoMessage(msg, "Add Linux Machines", eDefaultButton.Yes) == DialogResult.Yes;
      }

      /// <summary>
      /// Unlike PerformRemoveComputers, this has no catch, so a wrapped exception from reassignment
      /// propagates and the configuration is not saved. RefreshMachinesStatus is async void and is
      /// not awaited, so reconnection continues after this task completes.
      /// </summary>
      public async Task MoveToLDC(List<string> linuxObjectGuids, cuLinuxDCConnectionTreeItem targetLDC)
      {
         var list = GetRelatedLinuxComputers(linuxObjectGuids);
         List<Guid> machinesToReconnect = await PerformRemoveAndReassignLinuxMachines(list, targetLDC);
         _engine.SaveConfiguration();
         RefreshMachinesStatus(machinesToReconnect);
      }

      /// <summary>
      /// A null list selects every machine of this connection. GUIDs that do not belong to it are
      /// ignored, and a machine is kept only if the Computers table returns it as a Linux computer
      /// record. For example, three GUIDs of which two belong to this collector yield at most two
      /// records.
      /// </summary>
      public List<paLinuxComputerRecord> GetRelatedLinuxComputers(List<string> toRemove)
      {
         List<paLinuxComputerRecord> toRemoveComputers = new List<paLinuxComputerRecord>();
         foreach (paLinuxComputerRecord computerRecord in _recordManager.GetLDCLinuxComputers(_ldcConnection.ObjectGuid))
         {
            if (toRemove == null || toRemove.Contains(computerRecord.ObjectGuid))
            {
               if (_engine.RecordsDB.GetRecord("Computers", computerRecord.ObjectGuid) is paLinuxComputerRecord mashCompRec)
                  toRemoveComputers.Add(mashCompRec);
            }
         }
         return toRemoveComputers;
      }

      /// <summary>
      /// Rewrites each machine's collector properties and tree item to point at linuxDC, then
      /// stamps the target connection and submits all tree changes as one batch. Returns the GUIDs
      /// of machines that were connected. Any failure is rethrown wrapped with the target
      /// collector's name.
      /// </summary>
      private async Task<List<Guid>> PerformRemoveAndReassignLinuxMachines(List<paLinuxComputerRecord> mslist, cuLinuxDCConnectionTreeItem linuxDC)
      {
         IInformationSourceManager informationSourcesManager = _engine.GetProvider<IInformationSourceManager>();
         List<Guid> machinesToReconnect = new List<Guid>();

         try
         {
            ITreeItemUpdateDispatcher treeItemUpdateDispatcher = _engine.TreeItemUpdateDispatcher;
            BatchFolderUpdate batchFolderUpdate = treeItemUpdateDispatcher.InitializeUpdate();

            foreach (paLinuxComputerRecord mcRecord in mslist)
            {
               if (mcRecord != null)
               {
                  // Connected machines are disconnected before their collector properties change,
                  // and their GUIDs are recorded for the caller.
                  if (mcRecord.IsConnected)
                  {
                     machinesToReconnect.Add(mcRecord.oGuid);
                     informationSourcesManager?.Disconnect(mcRecord);
                  }

                  // Each machine gets its own transaction, committed immediately. If a later
                  // machine fails, earlier machines keep their new collector in the DB even though
                  // the tree batch is never submitted.
                  DBTransaction transaction = _engine.RecordsDB.CreateTransaction(DBTransactionType.SourceUpdates);
                  SetLinuxMachineToLDC(mcRecord, transaction, linuxDC);
                  transaction.Commit();

                  batchFolderUpdate.UpdateItem<cuComputerTreeItem>(mcRecord.oComputerItem, delegate(cuComputerTreeItem item)
                  {
                      item.ExtensionGuid = linuxDC.ObjectGuid;
                  });

                  // IsConnected is read again after Disconnect, so the machine is reconnected here
                  // only if the record still reports itself connected.
                  if (mcRecord.IsConnected)
                     informationSourcesManager?.Connect(mcRecord);
               }
            }

            // The target's LastChangeSet is set to the current UTC ticks once per call, even when
            // the list is empty.
            batchFolderUpdate.UpdateItem(linuxDC, delegate(cuLinuxDCConnectionTreeItem ldcConnection)
                  {
                     ldcConnection.LastChangeSet = DateTime.UtcNow.Ticks;
                  });
            
            await treeItemUpdateDispatcher.SubmitChanges(batchFolderUpdate);
         }
         catch (Exception ex)
         {
            throw new Exception("Error when attempting to remove linux machines and reassign them to other LDC '" + linuxDC.sName + "':", ex);
         }

         return machinesToReconnect;
      }

      /// <summary>
      /// An empty list skips the folder-tree call entirely; any failure is rethrown with a
      /// removal-specific message.
      /// </summary>
      private async Task RemoveLinuxMachinesCompletelyFromConsole(List<paLinuxComputerRecord> linuxMachines)
      {
         try
         {
            if (linuxMachines.Count > 0)
            {
               await _engine.FolderTree.Remove(linuxMachines, TreeUpdateSource.ComputersView, true);
            }
         }
         catch (Exception ex)
         {
            throw new Exception("Error when attempting to remove linux machines completely:", ex);
         }
      }

      /// <summary>
      /// Records lacking an ExtensionGuid property are left untouched. The update record carries
      /// only the entity name, ID and the two collector properties, so only those fields are
      /// written.
      /// </summary>
      private void SetLinuxMachineToLDC(paLinuxComputerRecord mcRecord, DBTransaction transaction, cuLinuxDCConnectionTreeItem linuxDC)
      {
         if (!mcRecord.Properties.TryGetValue("ExtensionGuid", out _))
            return;
         
         string path = linuxDC.Path;
         ZalriVioRecordData distributedMachineRecord = new ZalriVioRecordData(mcRecord.EntityName, mcRecord.ID);
         distributedMachineRecord.AddOrUpdateProperty("ExtensionGuid", linuxDC.ObjectGuid);
         distributedMachineRecord.AddOrUpdateProperty("LDCPath", path);

         transaction.Update(distributedMachineRecord);
      }

      /// <summary>
      /// Because this is async void, callers cannot await it, and errors are traced here instead of
      /// propagating. Nothing happens if no information source manager is registered. GUIDs that do
      /// not resolve to Linux computer records are skipped. The 50 ms delay spaces the connections
      /// out, so ten machines take at least half a second.
      /// </summary>
      internal async void RefreshMachinesStatus(List<Guid> machinesToRefresh)
      {
         try
         {
            IInformationSourceManager informationSourcesManager = _engine.GetProvider<IInformationSourceManager>();
            if (informationSourcesManager != null)
            {
               foreach (Guid guid in machinesToRefresh)
               {
                  if (_engine.RecordsDB.GetRecord("Computers", guid.ToString()) is paLinuxComputerRecord mcRecord)
                  {
                     await Task.Delay(50);
                     informationSourcesManager.Connect(mcRecord);
                  }
               }
            }
         }
         catch (Exception ex)
         {
            sxTrace.WriteEvent(TraceEventType.Error, sxDebug.GetRecursiveException(ex), (object[])null);
         }
      }

      /// <summary>
      /// Returns true when the check passes and also when no record exists for the GUID, since
      /// DoPermissionTest then evaluates nothing. A denied right arrives as
      /// EvaluationFailedException and optionally shows a message box; any other error is traced
      /// and counts as denied.
      /// </summary>
      public static bool IsAllowedPermission(Guid ldcGuid, paConsoleEngine engine, string rightEntryId, bool showMessageBox = true)
      {
         try
         {
            DoPermissionTest(ldcGuid, engine, rightEntryId);
         }
         catch (EvaluationFailedException sempex)
         {
            if (showMessageBox)
               MessageBoxEx.Show(sempex.Message, "ZalriVio - Security Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return false;
         }
         catch (Exception ex)
         {
            sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during add machines permission evaluation.\r\n" + sxDebug.GetRecursiveException(ex));
            return false;
         }
         return true;
      }

      /// <summary>
      /// The evaluation result is discarded, so a denial is detected here only if the policy call
      /// throws.
      /// </summary>
      private static void DoPermissionTest(Guid guid, paConsoleEngine engine, string rightEntryId)
      {
         paRepositoryRecord record = engine.FolderTree.FindRecordByGuid(guid);
         if (record != null)
            SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(record.SecurableRecord, rightEntryId);
      }

      /// <summary>
      /// Owners are always allowed, and non-folder records pass. A folder needs the view right on
      /// itself and on every folder ancestor, and recursion stops at the first denial. For example,
      /// if folder A under folder B is allowed but B is denied, the result is false. Any exception
      /// from the policy counts as denied.
      /// </summary>
      public static bool IsAllowedViewFolder(paRepositoryRecord record)
      {
         bool isAllowed = true;
         
         if(SecurityPolicyFactory.Instance.IsOwner)
            return isAllowed;
         
         if (record is paFolderRecord)
         {
            try
            {
               isAllowed = SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(record.SecurableRecord, ViewLinuxFolderEntryId) ;
            }
            catch
            {
               return false;
            }
            if (record.Parent != null && isAllowed)
               isAllowed &= IsAllowedViewFolder(record.Parent);
         }
         
         return isAllowed;
      }
      /// <summary>
      /// Same ancestor walk as IsAllowedViewFolder, but with the add-machines right and no owner
      /// shortcut, so owners are evaluated like everyone else.
      /// </summary>
      public static bool IsAllowedAddComputer(paRepositoryRecord record)
      {
         bool isAllowed = true;
         if (record is paFolderRecord)
         {
            try
            {
               isAllowed = SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(record.SecurableRecord, AddMachinesEntryId) ;
            }
            catch
            {
               return false;
            }
            if (record.Parent != null && isAllowed)
               isAllowed &= IsAllowedAddComputer(record.Parent);
         }
         return isAllowed;
      }

      /// <summary>
      /// Same ancestor walk and owner shortcut as IsAllowedViewFolder, using the remove-machines
      /// right.
      /// </summary>
      public static bool IsAllowedRemoveComputer(paRepositoryRecord record)
      {
         bool isAllowed = true;
         
         if(SecurityPolicyFactory.Instance.IsOwner)
            return isAllowed;
         
         if (record is paFolderRecord)
         {
            try
            {
               isAllowed = SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(record.SecurableRecord, RemoveMachinesEntryId) ;
            }
            catch
            {
               return false;
            }
            if (record.Parent != null && isAllowed)
               isAllowed &= IsAllowedRemoveComputer(record.Parent);
         }
         return isAllowed;
      }

      /// <summary>
      /// The root check runs with the message box suppressed. If add rights on the root are denied,
      /// the combo is neither filled nor enabled. When opened from a collector, it is filled but
      /// locked.
      /// </summary>
      public static void ImplementInitLinuxCombobox(ComboBox cbLinuxDCs, paConsoleEngine engine, string selectedLinuxDC, bool isFromLinuxDC)
      {
         bool comboCanBeEnabled = true;
         if (engine.FolderTree.LinuxDCRoot != null)
            comboCanBeEnabled = IsAllowedPermission(engine.FolderTree.LinuxDCRoot.oGuid, engine, AddMachinesEntryId, false);

         if (comboCanBeEnabled )
            InitLinuxCombobox(cbLinuxDCs, engine, selectedLinuxDC);

         if (isFromLinuxDC || !comboCanBeEnabled )
            cbLinuxDCs.Enabled = false;
      }

      /// <summary>
      /// After filtering, the combo shows collector names through sName. FindStringExact returns -1
      /// when selectedLinuxDC is absent, which leaves nothing selected. With the empty first entry,
      /// an empty selectedLinuxDC selects that blank item.
      /// </summary>
      public static void InitLinuxCombobox(ComboBox combo, paConsoleEngine engine, string selectedLinuxDC, bool fillEmptyFirstEntry = true)
      {
         List<cuLinuxDCConnectionTreeItem> dataSource = engine.FolderTree.GetLinuxConnections().Select(x => x.Value).ToList();

         RemoveNonPermittedLDCs(dataSource, engine, selectedLinuxDC);
         
         combo.Items.Clear();
         if (fillEmptyFirstEntry)
            combo.Items.Add(string.Empty);
         combo.Items.AddRange(dataSource.ToArray());
         combo.DisplayMember = "sName";
         combo.SelectedIndex = combo.FindStringExact(selectedLinuxDC);
         combo.DropDownStyle = ComboBoxStyle.DropDownList;
      }

      /// <summary>
      /// Collectors are collected first and removed after the loop, because a List cannot be
      /// modified while it is being enumerated. A collector whose name equals currentLDC is kept
      /// even if denied, so the current selection stays visible. Collectors with no record in the
      /// folder tree are also kept. Returns how many entries were removed.
      /// </summary>
      public static int RemoveNonPermittedLDCs(List<cuLinuxDCConnectionTreeItem> dataSource, paConsoleEngine engine, string currentLDC = "")
      {
         int removedItems = 0;
         var itemsToRemove = new List<cuLinuxDCConnectionTreeItem>();
         
         foreach (var item in dataSource)
         {
            var record = engine.FolderTree.FindRecordByGuid(item.ObjectGuid);
            if (record != null)
            {
               if (IsAllowedViewFolder(record) == false || IsAllowedAddComputer(record) == false)
               {
                  if(record.sName != currentLDC)
                     itemsToRemove.Add(item);
               }
            }
         }
         foreach (var item in itemsToRemove)
         {
            dataSource.Remove(item);
            removedItems++;
         }

         return removedItems;
      }
   }
}
