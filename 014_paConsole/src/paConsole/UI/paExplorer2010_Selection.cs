/*
 * Tracks the rows a user has selected in a console grid and turns that selection into the list of
 * actions the user may run, then starts a chosen action against the selected records. The
 * collection is a binding list whose insert, remove and clear overrides keep two lookup
 * dictionaries and a combined entity-type set in step with the list itself.
 * GetInteractiveOperations widens the selected types, asks the operation factory for candidates,
 * and passes them through the filter list and duplicate removal. InvokeInteractiveOperation raises
 * a protection counter before it gathers targets, so list changes are ignored while an action
 * starts. A short UI timer then resets that counter to zero.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using log4net;
using DevComponents.DotNetBar;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Exceptions;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Storage;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.UMClient;
using CalnoRix.ZalriVio.Client.Interactive;
using CalnoRix.Configuration;
using CalnoRix.Common;
using CalnoRix.Controls.Templates;
using CalnoRix.General;
using CalnoRix.Messaging;
using CalnoRix.ZalriVio.Instructions;
using paConsole.UI.Dialogs;
using paConsole.UI.Interactive;
using System.Runtime.InteropServices;

namespace paConsole.UI
{
    /// <summary>
    /// Binding list of selected rows that also serves as the interactive container for context-menu
    /// operations. Every list change goes through the overridden InsertItem, RemoveItem and
    /// ClearItems, which keep the side indexes consistent.
    /// </summary>
    public class paSelectedRowCollection : 
      System.ComponentModel.BindingList<paSelectedRow>,
      IInteractiveContainer
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Engine used to start operations and to look up machine records in its records database.
        /// </summary>
        private CalnoRix.ZalriVio.Client.paConsoleEngine RN;
        private paSelectedRow PD;

        /// <summary>
        /// Index of the rows in the list keyed by each row's RecordId; InsertItem uses it to reject
        /// duplicates, and IsSelected and Remove(records) look rows up through it.
        /// </summary>
        private Dictionary<int, paSelectedRow> SN = new Dictionary<int, paSelectedRow>();
        /// <summary>
        /// Rows grouped by their table name. A table's entry is created on its first row and
        /// removed when its last row leaves, so an empty list is never kept here.
        /// </summary>
        private Dictionary<string, List<paSelectedRow>> MN = new Dictionary<string, List<paSelectedRow>>();
        private List<InteractiveOperationFilter> WD;
        private string BD;
        private string VD;
        /// <summary>
        /// Union of the entity types of the selected rows; it starts as None and ClearItems resets
        /// it to None.
        /// </summary>
        private EntityTypeSet JD = EntityTypes.None;
        /// <summary>
        /// Selection-protection counter. Any value above zero makes every list-changing override
        /// return without doing anything; it is read and written only through Interlocked.
        /// </summary>
        private int ED;
        /// <summary>
        /// Pending reset timer. It is null when no reset is scheduled, and it is guarded by the
        /// lock object on the next line.
        /// </summary>
        private System.Windows.Forms.Timer CD;
        private readonly object ZD = new object();
        private List<paRecord> YD;




        /// <summary>
        /// Some exact single-type selections are mapped to a wider set before the factory is asked.
        /// For example, a selection of only ManagedHost is replaced by Hosts plus Machine, while
        /// the other three cases add one extra type to the existing set.
        /// </summary>
        public CalnoRix.ZalriVio.Client.Interactive.InteractiveOperationCollection GetInteractiveOperations(EntityTypeSet entityTypes)
        {

            if (entityTypes.MatchesExactly(CalnoRix.ZalriVio.eEntityType.ManagedHost))
            {
                entityTypes = CalnoRix.ZalriVio.EntityTypeSet.For(CalnoRix.ZalriVio.eEntityType.Hosts, CalnoRix.ZalriVio.eEntityType.Machine);
            }
            else if (entityTypes.MatchesExactly((CalnoRix.ZalriVio.eEntityType.MachineExtention)))
            {
                entityTypes = entityTypes.With((CalnoRix.ZalriVio.eEntityType.XDVDA));
            }
            else if (entityTypes.MatchesExactly(CalnoRix.ZalriVio.eEntityType.XDPublishedApplications))
            {
                entityTypes = entityTypes.With((CalnoRix.ZalriVio.eEntityType.ProcessGroup));
            }
            else if (entityTypes.MatchesExactly(CalnoRix.ZalriVio.eEntityType.AvdRemoteApp))
            {
                entityTypes = entityTypes.With((CalnoRix.ZalriVio.eEntityType.ProcessGroup));
            }

            // The collection title and the "N selected items" text go to the factory along with
            // the types; the result is then narrowed by the registered filters.
            CalnoRix.ZalriVio.Client.Interactive.InteractiveOperationCollection interactiveOperations = InteractiveOperationFactory.GetAvailableOperation(entityTypes, BD, sDescription);
            return FilterByActionSecurity(interactiveOperations);
        }
        /// <summary>
        /// Returns the input unchanged when it is empty or no filters are registered; in that case
        /// duplicate removal is also skipped. Otherwise each filter first recalculates against the
        /// records of the current rows, and an operation is dropped as soon as any filter fails its
        /// version check or reports it as filtered.
        /// </summary>
        private CalnoRix.ZalriVio.Client.Interactive.InteractiveOperationCollection FilterByActionSecurity(CalnoRix.ZalriVio.Client.Interactive.InteractiveOperationCollection interactiveOperations)
        {
            CalnoRix.ZalriVio.Client.Interactive.InteractiveOperationCollection filteredOperations;
            if (interactiveOperations.Count == 0 || Filters.Count == 0)
                return interactiveOperations;
            
            
            filteredOperations = new CalnoRix.ZalriVio.Client.Interactive.InteractiveOperationCollection();
            List<paRecord> selectedRecords = this.Records;
            foreach (InteractiveOperationFilter filter in Filters)
                filter.RecalcSelection(selectedRecords);
            foreach (CalnoRix.ZalriVio.Client.Interactive.InteractiveOperation interactiveOperation in interactiveOperations)
            {
                bool flag = false;
                foreach (InteractiveOperationFilter filter in Filters)
                {
                    // The version check comes first, so FilterOperation is not called for an
                    // operation that this filter already rejects on agent version.
                    if (!CheckMinVersion(filter, interactiveOperation) || filter.FilterOperation(interactiveOperation))
                    {
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                    filteredOperations.Add(interactiveOperation);
            }
            RemoveDuplicateObjects(filteredOperations);
            return filteredOperations;
        }

        /// <summary>
        /// An operation with no minimum client agent version always passes; otherwise the filter
        /// decides whether the selection meets that version.
        /// </summary>
        private bool CheckMinVersion(InteractiveOperationFilter filter, CalnoRix.ZalriVio.Client.Interactive.InteractiveOperation operation)
        {
            return operation.MinSupportedClientAgentVersion == (Version)null || filter.CheckMinSupportedClientAgentVersion(operation.MinSupportedClientAgentVersion);
        }
        /// <summary>
        /// Among the operations whose id is one of the four listed ids, only the first in
        /// collection order is kept. For example, if three of them are present, the second and
        /// third are removed; with zero or one match nothing changes.
        /// </summary>
        private void RemoveDuplicateObjects(CalnoRix.ZalriVio.Client.Interactive.InteractiveOperationCollection operations)
        {
            List<CalnoRix.ZalriVio.Client.Interactive.InteractiveOperation> list = operations.Where<CalnoRix.ZalriVio.Client.Interactive.InteractiveOperation>((Func<CalnoRix.ZalriVio.Client.Interactive.InteractiveOperation, bool>) (x => x.oOperationId.ToString() == "7968A467-582B-4FD2-919E-90E4967F9091" || x.oOperationId.ToString() == "DAB1E784-2A6E-4FA0-82FA-316237445B4C" || x.oOperationId.ToString() == "EA288821-FBBB-465D-91FE-3557F50182D2" || x.oOperationId.ToString() == "E67DC0D3-ED09-4E80-852D-705DDCEF6B6B")).ToList<CalnoRix.ZalriVio.Client.Interactive.InteractiveOperation>();
            if (list.Count <= 1)
                return;
            for (int index = 1; index < list.Count; ++index)
                operations.Remove(list[index]);
        }

        /// <summary>
        /// Filter list created empty by the constructor; callers add filters to this list, and
        /// FilterByActionSecurity consults them.
        /// </summary>
        public List<InteractiveOperationFilter> Filters
        {
            get
            {
                return WD;
            }
            private set
            {
                WD = value;
            }
        }

        /// <summary>
        /// Returns null when there is no directive or it has no placement entries. Otherwise
        /// operations named by the placement keys come first, in the order the entries are
        /// enumerated, followed by every remaining operation in its original order. Only each
        /// entry's key is compared; the integer value is not read.
        /// </summary>
        private CalnoRix.ZalriVio.Client.Interactive.InteractiveOperationCollection FilterOperationsByConsoleDirectives(CalnoRix.ZalriVio.Client.Interactive.InteractiveOperationCollection interactiveOperations, CalnoRix.ZalriVio.Instructions.Instructions.DisplayInstructions currConsoleDirective)
        {
            if (currConsoleDirective == null || (currConsoleDirective.DisplayInstructionsPlace == null))
            {
                return null;
            }
            CalnoRix.ZalriVio.Client.Interactive.InteractiveOperationCollection filteredInteractiveOperations = new CalnoRix.ZalriVio.Client.Interactive.InteractiveOperationCollection();
            foreach (KeyValuePair<string, int> operationData in currConsoleDirective.DisplayInstructionsPlace)
            {
                CalnoRix.ZalriVio.Client.Interactive.InteractiveOperation interactiveOperation = ExistInCollection(interactiveOperations, operationData);
                if (interactiveOperation != null)
                {
                    filteredInteractiveOperations.Add(interactiveOperation);
                }
            }

            foreach (CalnoRix.ZalriVio.Client.Interactive.InteractiveOperation interactiveOperation in interactiveOperations)
            {
                if (!filteredInteractiveOperations.Contains(interactiveOperation))
                {
                    filteredInteractiveOperations.Add(interactiveOperation);
                }
            }
            return filteredInteractiveOperations;
        }

        /// <summary>
        /// Returns the first operation whose id string equals the entry key, or null when none
        /// matches. A failure while iterating is traced and also yields null.
        /// </summary>
        private CalnoRix.ZalriVio.Client.Interactive.InteractiveOperation ExistInCollection(CalnoRix.ZalriVio.Client.Interactive.InteractiveOperationCollection interactiveOperations, KeyValuePair<string, int> operationData)
        {
            try
            {
                foreach (CalnoRix.ZalriVio.Client.Interactive.InteractiveOperation operation in interactiveOperations)
                {
                   if (operation.oOperationId.ToString() == operationData.Key)
                   {
                       return operation;
                   }
                }
            }
            catch(Exception exception)
            {
                Trace.WriteLine("Error during ExistInCollection. " + sxDebug.GetRecursiveException(exception));
            }
           
            return null;
        }


        /// <summary>
        /// The filter list and record cache must exist before any operation lookup or cached
        /// invocation, so both are created here.
        /// </summary>
        public paSelectedRowCollection()
        {
            Filters = new List<InteractiveOperationFilter>();
            SelectedRecordsCache = new List<paRecord>();
        }

        /// <summary>
        /// The title is passed to the operation factory and exposed through sTitle; SetTitle can
        /// replace it later.
        /// </summary>
        public paSelectedRowCollection(string sTitle) : this()
        {
            BD = sTitle;
        }

        public CalnoRix.ZalriVio.Client.paConsoleEngine oEngine
        {
            get
            {
                return RN;
            }
            set
            {
                RN = value;
            }
        }

        public EntityTypeSet SelectedTypes
        {
            get
            {
                return JD;
            }
            private set
            {
                JD = value;
            }
        }

        public paSelectedRow LastSelected
        {
            get
            {
                return PD;
            }
            private set
            {
                PD = value;
            }
        }

        public string TableName
        {
            get
            {
                return VD;
            }
            set
            {
                VD = value;
            }
        }

        /// <summary>
        /// Fallback records that InvokeInteractiveOperation uses only when the current rows give no
        /// targets and caching is requested. The collection itself never fills this list.
        /// </summary>
        public List<paRecord> SelectedRecordsCache
        {
            get
            {
                return YD;
            }
            set
            {
                YD = value;
            }
        }

        public void SetTitle(string sTitle)
        {
            BD = sTitle;
        }

        /// <summary>
        /// The row is ignored while protection is active, or when a row with the same RecordId is
        /// already present. In both cases LastSelected is left unchanged.
        /// </summary>
        protected override void InsertItem(int index, paSelectedRow item)
        {
            if (CheckIfTryToChangeSelectedRecords())
            {
                return;
            }
            int objectId = item.RecordId;
            if (SN.ContainsKey(objectId))
            {
                return;
            }
            LastSelected = item;
            base.InsertItem(index, item);
            // The id index and the table grouping are updated only after the base insert has
            // succeeded.
            SN.Add(objectId, item);
            List<paSelectedRow> table = null;
            // A new table always adds its row's type. For an existing table the type is added only
            // when the current set is not exactly that type; With on a type already in the set is
            // expected to leave it unchanged.
            if (!MN.TryGetValue(item.sTable, out table))
            {
                SelectedTypes = SelectedTypes.With(item.eType);
                table = new List<paSelectedRow>();
                MN.Add(item.sTable, table);
            }
            else if (!SelectedTypes.MatchesExactly(item.eType))
            {
                SelectedTypes = SelectedTypes.With(item.eType);
            }
            table.Add(item);
        }

        /// <summary>
        /// The row is removed from the list before the indexes are checked. If its id is not
        /// indexed, the list change stands and the table grouping and types are left alone.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            if (CheckIfTryToChangeSelectedRecords())
            {
                return;
            }
            paSelectedRow item = this[index];
            if (item == LastSelected)
            {
                LastSelected = null;
            }
            int recordId = item.RecordId;
            base.RemoveItem(index);
            if (!SN.ContainsKey(recordId))
            {
                return;
            }
            SN.Remove(recordId);
            List<paSelectedRow> table = null;
            if (!MN.TryGetValue(item.sTable, out table))
            {
                return;
            }
            table.Remove(item);
            // When the table becomes empty its type is dropped and the group is removed. Otherwise
            // the type is dropped only if no other row in the same table still has it; rows in
            // other tables are not examined.
            if (table.Count == 0)
            {
                SelectedTypes = SelectedTypes.Without(item.eType);
                MN.Remove(item.sTable);
            }
            else
            {
                bool flag = false;
                foreach (paSelectedRow item1 in table)
                {
                    if (item1.eType == item.eType)
                    {
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                {
                    SelectedTypes = SelectedTypes.Without(item.eType);
                }
            }
        }

        /// <summary>
        /// Empties the inner lists before discarding the dictionary, then resets the type set and
        /// LastSelected.
        /// </summary>
        protected override void ClearItems()
        {
            if (CheckIfTryToChangeSelectedRecords())
            {
                return;
            }
            base.ClearItems();

            SN.Clear();
            foreach (List<paSelectedRow> list in MN.Values)
            {
                list.Clear();
            }
            MN.Clear();
            SelectedTypes = EntityTypes.None;
            LastSelected = null;
        }

        /// <summary>
        /// Removes every row of one table. The table entry is removed from the dictionary first, so
        /// the RemoveItem calls made through base.Remove find no group and skip the per-table type
        /// logic. Types are dropped here instead, one row at a time. A null or unknown table name
        /// does nothing.
        /// </summary>
        public void Clear(string sTable)
        {
            if (CheckIfTryToChangeSelectedRecords())
            {
                return;
            }
            List<paSelectedRow> list = null;
            if (sTable != null && this.MN.TryGetValue(sTable, out list))
            {
                this.MN.Remove(sTable);
                foreach (paSelectedRow paSelectedRow in list)
                {
                    eEntityType entityType = paSelectedRow.eType;
                    base.Remove(paSelectedRow);
                    if (entityType != eEntityType.None)
                    {
                        SelectedTypes = SelectedTypes.Without(paSelectedRow.eType);
                    }
                }
                list.Clear();
            }
        }

        /// <summary>
        /// CompareExchange with equal values acts as an atomic read of the counter. Each blocked
        /// change is logged as a warning with the current count.
        /// </summary>
        public bool CheckIfTryToChangeSelectedRecords()
        {
            int selectionProtectionCount = Interlocked.CompareExchange(ref this.ED, 0, 0);
            if (selectionProtectionCount > 0)
            {
                paSelectedRowCollection.Log.Warn((object)string.Format("Selection change blocked - protection count: {0}", (object)selectionProtectionCount));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each call raises the counter by one. The counter is not decremented per call; the timer
        /// sets it straight back to zero.
        /// </summary>
        public void EnableSelectionProtection()
        {
            Interlocked.Increment(ref this.ED);
        }

        /// <summary>
        /// If a reset timer is already running, Stop then Start makes the 200 ms wait begin again.
        /// A new timer is created only when protection is active, so a call at count zero does
        /// nothing.
        /// </summary>
        public void ScheduleProtectionReset()
        {
            lock (ZD)
            {
                if (CD != null)
                {
                    CD.Stop();
                    CD.Start();
                    return;
                }
                var selectionProtectionCount = System.Threading.Interlocked.CompareExchange(ref ED, 0, 0);
                if ( selectionProtectionCount > 0)
                {
                    // A Windows Forms timer raises Tick on the UI thread, so the reset runs in
                    // order with the UI's own selection events.
                    CD = new System.Windows.Forms.Timer();
                    CD.Interval = 200;
                    CD.Tick += new EventHandler(OnSelectionProtectionReset);
                    CD.Start();
                }
            }
        }
        /// <summary>
        /// Sets the counter to zero no matter how many times protection was enabled, then stops and
        /// discards the timer so the next schedule creates a new one.
        /// </summary>
        private void OnSelectionProtectionReset(object sender, EventArgs e)
        {
            lock (ZD)
            {
                Interlocked.Exchange(ref ED, 0);
                CD.Stop();
                CD.Dispose();
                CD = null;
            }
        }

        /// <summary>
        /// Reads the row's objectId column. If the column is missing or cannot be converted, the
        /// failure is traced and the lookup uses id 0.
        /// </summary>
        public bool IsSelected(System.Data.DataRow row)
        {
            if (row == null) return false;
            int objectId = 0;
            try
            {
                objectId = Convert.ToInt32(row["objectId"]);
            }
            catch (Exception)
            {
                Trace.WriteLine("Failed to get object id from data row."); 
            }
            return SN.ContainsKey(objectId);
        }

        public bool IsSelected(paRecord record)
        {
            return SN.ContainsKey(record.ObjectId);
        }

        public string sTitle
        {
            get
            {
                return BD;
            }
        }

        /// <summary>
        /// Example: with three rows in the list this returns "3 selected items".
        /// </summary>
        public string sDescription
        {
            get
            {
                return string.Format("{0} selected items", this.Count);
            }
        }

        /// <summary>
        /// Builds a new list on each call from the rows' cached records, skipping rows whose cache
        /// is null, so the count can be lower than Count.
        /// </summary>
        public List<paRecord> Records
        {
            get
            {
                List<paRecord> list = new List<paRecord>();
                foreach (paSelectedRow paSelectedRow in (System.Collections.ObjectModel.Collection<paSelectedRow>)this)
                {
                    if (paSelectedRow.CachedRecord != null)
                        list.Add(paSelectedRow.CachedRecord);
                }
                return list;
            }
        }

        public CalnoRix.ZalriVio.Client.Interactive.InteractiveOperationCollection GetInteractiveOperations()
        {
            return GetInteractiveOperations(SelectedTypes);
        }

        /// <summary>
        /// Protection is raised before targets are gathered, and the finally block always schedules
        /// the reset. Selection changes made while the operation starts are therefore ignored until
        /// the timer fires.
        /// </summary>
        public void InvokeInteractiveOperation(CalnoRix.ZalriVio.Client.Interactive.InteractiveOperation oOperation, bool isEnableCache = false)
        {
            this.EnableSelectionProtection();
            List<paRecord> oOperationTargetsAsync = this.GetContextMenuOperationTargetsAsync(oOperation);
            // The cached records are used only when the live rows gave no targets and the caller
            // asked for them.
            if (oOperationTargetsAsync.Count == 0 && isEnableCache)
                oOperationTargetsAsync = this.GetRecordsFromCache(oOperation);
            try
            {
                this.oEngine.StartOperation(Convert.ToString(oOperation.oOperationId), oOperation.iOperationType, (ICollection<paRecord>)oOperationTargetsAsync);
            }
            catch (ActionAbortedException)
            {
                return;
            }
            catch (ActionFailedException ex)
            {
                if (!ex.Message.Contains("All selected ZalriVio Agents are up to date."))
                {
                    sxMessageBox.ShowOkMessage(ex.Message, "ZalriVio - Could not execute", eDefaultButton.OK, eMessageIcon.Warning);
                    return;
                }
                return;
            }
            catch (NoLegibleTargetsForActionException)
            {
                WriteToLogNoLegibleTargets(oOperationTargetsAsync, oOperation);
                return;
            }
            catch (EvaluationFailedException ex)
            {
                sxMessageBox.ShowOkMessage(ex.Message, "Security Error", eDefaultButton.OK, eMessageIcon.Warning);
                return;
            }
            catch (SEHException ex)
            {
                paSelectedRowCollection.Log.Error((object)"Error on trying to create or start operation", (Exception)ex);
                sxMessageBox.ShowOkMessage("Failed to execute the action " + oOperation.sTitle + ".\r\n Restart your console and try again. ", "ZalriVio - Could not execute", eDefaultButton.OK, eMessageIcon.Warning);
                return;
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, string.Format("Unexpected error has occurred during invoking operation '{0}'.\r\n{1}", (object)oOperation.sTitle, (object)sxEventLog.GetExceptionDescription(ex, true)), new object[0]);
                sxMessageBox.ShowOkMessage("An error occurred invoking operation '" + oOperation.sTitle + "'.\r\n" + sxDebug.GetRecursiveException(ex), Application.ProductName, eDefaultButton.OK, eMessageIcon.Error);
                return;
            }
            finally
            {
                this.ScheduleProtectionReset();
            }
        }
        private DialogResult ShowMessageBoxWithState(string message, string title, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon, int prefferedDialogWidth = -1, int prefferedDialogHeight = 170, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            return MessageBoxWithState.Show(new MessageBoxProperties()
            {
                Caption = title,
                Message = message,
                MessageBoxButtons = messageBoxButtons,
                MessageBoxIcons = messageBoxIcon,
                MessageBoxDefaultButton = defaultButton,
                ShowCheckBox = false,
                ShowLinkLabel = false,
                PrefferedDialogHeight = prefferedDialogHeight,
                PrefferedDialogWidth = prefferedDialogWidth
            });
        }
        /// <summary>
        /// Despite its name this runs synchronously. It collects the cached record of each row,
        /// substitutes a disk's machine where CheckDiskContextMenu applies, and skips rows with no
        /// cached record.
        /// </summary>
        private List<paRecord> GetContextMenuOperationTargetsAsync(CalnoRix.ZalriVio.Client.Interactive.InteractiveOperation e)
        {
            List<paRecord> paRecordList = new List<paRecord>();
            foreach (paSelectedRow row in (System.Collections.ObjectModel.Collection<paSelectedRow>)this)
            {
                paRecord cachedRecord = row.CachedRecord;
                if (cachedRecord != null)
                {
                    cachedRecord = this.CheckDiskContextMenu(e, cachedRecord);
                    paRecordList.Add(cachedRecord);
                }
            }
            return paRecordList;
        }
        private List<paRecord> GetRecordsFromCache(CalnoRix.ZalriVio.Client.Interactive.InteractiveOperation e)
        {
            List<paRecord> paRecordList = new List<paRecord>();
            foreach (paRecord selectedRecordsCache in this.SelectedRecordsCache)
            {
                paRecord record = this.CheckDiskContextMenu(e, selectedRecordsCache);
                paRecordList.Add(record);
            }
            return paRecordList;
        }

        /// <summary>
        /// The message box shows only the first two lines, because it is displayed before the
        /// target details are appended. The full text, including the attempted targets and a fresh
        /// recalculation from the current rows, goes only to the error log.
        /// </summary>
        private void WriteToLogNoLegibleTargets(List<paRecord> selectedItems, CalnoRix.ZalriVio.Client.Interactive.InteractiveOperation selectedOperation)
        {
            try
            {
                StringBuilder info = new StringBuilder();
                info.AppendLine(@"ZalriVio has encountered an error when executing this action.");
                info.AppendLine("It is possible that there are no targets to run against. Action: " + selectedOperation.sTitle);
                MessageBoxEx.Show(info.ToString(), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);

                if (selectedItems != null)
                {
                    info.AppendLine(String.Format("Selected targets: {0}", selectedItems.Count));
                    foreach (paRecord record in selectedItems)
                    {
                        info.AppendLine("Table name: " + record.EntityName + ", name: " + record.NameColumn);
                    }
                }
                List<paRecord> availableTargets = GetContextMenuOperationTargetsAsync(selectedOperation);
                if (availableTargets != null)
                {
                    info.AppendLine(String.Format("Available targets: {0}", availableTargets.Count));
                    foreach (paRecord record in availableTargets)
                    {
                        info.AppendLine("Table name: " + record.EntityName + ", name: " + record.NameColumn);
                    }

                }
                paSelectedRowCollection.Log.Error((object)info.ToString());

            }
            catch (Exception ex)
            {
                Log.Error("WriteToLogNoLegibleTargets - Failed to write the records", ex);
            }

        }

        /// <summary>
        /// For the one operation id compared here, a logical disk record is replaced by its
        /// machine's record from the Computers table, found by the machine's ObjectGuid. If no
        /// machine is found, or the operation or type differs, the original record is returned.
        /// </summary>
        private paRecord CheckDiskContextMenu(CalnoRix.ZalriVio.Client.Interactive.InteractiveOperation operation, paRecord record)
        {
            if (operation.oOperationId.ToString().CompareTo("6ea010be-f248-462b-bcbe-c29939b6712e") == 0 && record.EntityType == eEntityType.LogicalDisk)
            {
                paLogicalDiskRecord paLogicalDiskRecord = record as paLogicalDiskRecord;
                paMachineRecord machine = this.oEngine.RecordsDB.GetRecord("Computers", paLogicalDiskRecord.oMachine.ObjectGuid) as paMachineRecord;
                if (machine != null)
                {
                    record = (paRecord)machine;
                }
            }
            return record;
        }

        /// <summary>
        /// Each record is looked up by its ObjectId in the id index. Records with no matching row
        /// are skipped, and a null sequence does nothing. The removal goes through RemoveItem, so
        /// it is blocked while protection is active.
        /// </summary>
        public void Remove(IEnumerable<paRecord> records)
        {
            if (records == null)
            {
                return;
            }
            foreach (paRecord key in records)
            {
                if (!SN.TryGetValue(key.ObjectId, out paSelectedRow item))
                {
                    continue;
                }
                base.Remove(item);
            }
        }
    }
}
