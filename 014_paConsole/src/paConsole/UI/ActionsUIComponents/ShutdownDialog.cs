/*
 * Tracks shutdown, reboot and abort operations for a set of machines in a grid, one PsShutdownItem
 * per action id, and follows each operation until it ends. AddNewMachineOperation registers a row,
 * Init binds the grid and starts a 3-second timer, and OnOperationFinish reacts when the issued
 * command completes. After a successful command the machine is pinged from thread-pool work items
 * until it has gone down, and for a reboot until it answers again. A ReconnectTask then reconnects
 * to the rebooted machine. Three dictionaries keyed by action id (rows, pending pings, pending
 * reconnects) are shared between the UI thread and background threads, and each is changed only
 * under a lock on itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using log4net;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.General;

namespace paConsole.UI.ActionsUIComponents
{
    /// <summary>
    /// Implements IActionReportForm through InstructionId, which AbortItem uses to get the action
    /// handler, and IsHidden, which the shown code only stores.
    /// </summary>
    public class ShutDownDialog : DevComponents.DotNetBar.Metro.MetroForm, IActionReportForm
    {
        /// <summary>
        /// Per-action ping state for one machine, shared between the timer's worker thread and the
        /// pool work item that pings it; Lock and Unlock keep at most one ping in flight per entry.
        /// </summary>
        class SSE
        {
            /// <summary>
            /// Taken at construction, so the 20-minute Timeout counts from when
            /// OnOperationCommandFinish creates the entry, not from when the operation was issued.
            /// </summary>
            private DateTime mtStartTime;

            public SSE()
            {
                mtStartTime = DateTime.Now;
            }

            public DateTime StartTime
            {
                get { return mtStartTime; }
                private set { mtStartTime = value; }
            }

            public shutdownOperation Operation
            {
                get;
                set;
            }

            private string mstrActionId;
            public string ActionId
            {
                get { return mstrActionId; }
                set { mstrActionId = value; }
            }

            private string mstrHost;
            public string Host
            {
                get { return mstrHost; }
                set { mstrHost = value; }
            }

            /// <summary>
            /// False while waiting for the machine to stop answering pings, true while waiting for
            /// it to answer again; it starts false, so every entry begins in the going-down phase.
            /// </summary>
            private bool mbWaitForAlive;
            public bool WaitForAlive
            {
                get { return mbWaitForAlive; }
                set { mbWaitForAlive = value; }
            }

            /// <summary>
            /// Count of pings whose result matched WaitForAlive; a non-matching ping does not reset
            /// it, so the three matches needed need not be consecutive.
            /// </summary>
            private int miTries;
            public int Tries
            {
                get { return miTries; }
                set { miTries = value; }
            }

            private bool mbCompletedWithTimeout;
            public bool CompletedWithTimeout
            {
                get { return mbCompletedWithTimeout; }
                set { mbCompletedWithTimeout = value; }
            }

            public TimeSpan TimePassed
            {
                get
                {
                    return DateTime.Now.Subtract(StartTime);
                }
            }

            public bool Timeout
            {
                get
                {
                    // An entry created 19 minutes ago is still live; once more than 20 minutes
                    // have passed, the next PingMachineEntry call ends it with a timeout.
                    return TimePassed > TimeSpan.FromMinutes(20);
                }
            }

            private bool mbIsWorking;

            /// <summary>
            /// Test-and-set under lock(this), so two callers cannot both get true; false means a
            /// ping for this entry is already queued or running, and UpdatePendingJobsPing then
            /// skips it.
            /// </summary>
            public bool Lock()
            {
                lock (this)
                {
                    if (mbIsWorking)
                        return false;

                    mbIsWorking = true;
                }

                return true;
            }

            /// <summary>
            /// Called from PingMachineEntry's finally block, so the entry becomes eligible again
            /// even when the ping throws.
            /// </summary>
            public void Unlock()
            {
                mbIsWorking = false;
            }
        }

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private string instruction;
        /// <summary>
        /// Despite its name this is a WinForms timer; its Tick runs on the UI thread and only
        /// starts a worker thread.
        /// </summary>
        private System.Windows.Forms.Timer mtPingThread;
        /// <summary>
        /// True while an UpdatePingStatus thread runs; ticks that see it set start no new thread.
        /// </summary>
        private bool mbPingLock;
        private bool mbHidden;

        private System.ComponentModel.IContainer components = null;
        private DevComponents.DotNetBar.PanelEx panelEx1;
        private DevComponents.DotNetBar.Controls.DataGridViewX dgvShutdown;
        private DevComponents.DotNetBar.PanelEx panelEx2;
        private DevComponents.DotNetBar.ButtonX buttonX1;
        private DevComponents.DotNetBar.PanelEx panelEx3;
        private DevComponents.DotNetBar.Controls.TextBoxX txtDescription;

        /// <summary>
        /// Entries under ping monitoring; an id leaves on success, timeout, error, successful abort
        /// or removal.
        /// </summary>
        private Dictionary<string, SSE> mtPendingItemPings = new Dictionary<string, SSE>();
        /// <summary>
        /// Rows shown by the grid. AddNewMachineOperation and RemoveMachineOperation keep it in
        /// step with mtItemsTable, while RemoveActionItem and CloseCurrentProcesses clear only the
        /// dictionaries and leave rows on screen.
        /// </summary>
        private BindingList<PsShutdownItem> mtItemsBindingSource = new BindingList<PsShutdownItem>();
        private Dictionary<string, PsShutdownItem> mtItemsTable = new Dictionary<string, PsShutdownItem>();
        /// <summary>
        /// Reconnect tasks per action id, polled by CheckReconnectJobs on each worker pass.
        /// </summary>
        private Dictionary<string, ReconnectTask> mtPendingReconnects = new Dictionary<string, ReconnectTask>();

        #region IActionReportForm

        public string InstructionId
        {
            get { return instruction; }
            set
            {
                instruction = value;
            }
        }

        public bool IsHidden
        {
            get { return mbHidden; }
            set { mbHidden = value; }
        }
        #endregion

        #region methods

        public ShutDownDialog()
        {
            InitializeComponent();
            // The timer is created stopped and is enabled only in Init, so no ping pass runs
            // before the grid is bound.
            mtPingThread = new System.Windows.Forms.Timer();
            mtPingThread.Interval = 3000;
            mtPingThread.Tick += UpdatePingTimer_Tick;
        }

        #region Providers

        private CalnoRix.ZalriVio.Client.paConsoleEngine mtZalriVioEngine;

        public CalnoRix.ZalriVio.Client.paConsoleEngine ZalriVioEngine
        {
            get { return mtZalriVioEngine; }
            set { mtZalriVioEngine = value; }
        }

        /// <summary>
        /// Providers are resolved from ZalriVioEngine on every access, so the engine must be set
        /// before any of them is used.
        /// </summary>
        public CalnoRix.ZalriVio.Client.InformationSources.IInformationSourceEngine informationSourceManager
        {
            get
            {
                return ZalriVioEngine.GetProvider<CalnoRix.ZalriVio.Client.InformationSources.IInformationSourceEngine>();
            }
        }

        private IRecordsDB DB
        {
            get
            {
                return ZalriVioEngine.GetProvider<IRecordsDB>();
            }
        }

        private IRepositoryTree Tree
        {
            get
            {
                return ZalriVioEngine.GetProvider<IRepositoryTree>();
            }
        }

        #endregion

        /// <summary>
        /// Stops the timer and unhooks Tick so no new worker starts, then clears the pending
        /// dictionaries; the clearing runs even when disposing is false.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if (mtPingThread != null)
            {
                mtPingThread.Stop();
                mtPingThread.Tick -= UpdatePingTimer_Tick;
            }

            CloseCurrentProcesses();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Updates the ping timer tick.
        /// 
        /// In every tick we ping the machines known to us.
        /// * SSE - Stands for 'Shutdown Status Entry'
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void UpdatePingTimer_Tick(object sender, System.EventArgs e)
        {
            // A pass that is still running turns this tick into a no-op, so slow passes stretch
            // the interval rather than stacking threads.
            if (mbPingLock)
                return;

            Thread thread = new Thread(UpdatePingStatus);
            thread.Start();

        }

        /// <summary>
        /// Aborts every selected row whose Abort cell exists and is enabled. Cells are disabled
        /// once a reboot has passed its shutdown phase or an abort is under way, so those rows are
        /// skipped.
        /// </summary>
        private void abortItemButton_Click(object sender, System.EventArgs e)
        {
            // check if there's a selected row and if the row is ShutdownItem or Reboot item.
            // if not, don't do anything.
            foreach (DataGridViewRow row in dgvShutdown.SelectedRows)
            {
                DataGridViewDisableButtonCell availabilityCell = null;
                try
                {
                    availabilityCell = row.Cells["Abort"] as DataGridViewDisableButtonCell;
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("Unexpected error occurred in ShutdownDialog.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
                }

                if (availabilityCell == null)
                    continue;

                if (!availabilityCell.Enabled)
                    continue;

                // DataBoundItem may be null for an unbound row; AbortItem returns at once for
                // null.
                PsShutdownItem item = row.DataBoundItem as PsShutdownItem;

                AbortItem(item);
            }
        }

        /// <summary>
        /// A repeated action id is ignored: the first row for an id stays and later calls for it
        /// add nothing.
        /// </summary>
        public void AddNewMachineOperation(string actionId, string machine, shutdownOperation operation,
            int recordId, Guid recordGuid)
        {
            try
            {
                if (sxGeneralHelper.QueueSafeInvoke(this, actionId, machine, operation, recordId, recordGuid))
                    return;

                PsShutdownItem item = new PsShutdownItem();

                item.Description = "Starting operation.";
                UpdateDescriptionText();

                item.Machine = machine;
                item.Operation = operation;
                item.Status = PsShutdownStatus.Executing;
                item.ActionId = actionId;
                item.RecordId = recordId;
                item.RecordGuid = recordGuid;

                lock (mtItemsTable)
                {
                    // The table and the binding list change together under the table's lock, so
                    // each id has one visible row.
                    if (!mtItemsTable.ContainsKey(actionId))
                    {
                        mtItemsBindingSource.Add(item);
                        mtItemsTable.Add(actionId, item);
                    }
                }

            }
            catch (Exception ex)
            {
                log.Error("Error during Shutdown progress dialog.", ex);
            }
        }

        /// <summary>
        /// Binds the grid to the shared BindingList, so rows added before or after this call both
        /// appear, and only then enables the timer.
        /// </summary>
        public void Init()
        {
            try
            {
                if (sxGeneralHelper.QueueSafeInvoke(this))
                    return;

                dgvShutdown.DataSource = mtItemsBindingSource;
                // These PsShutdownItem properties become columns through binding; they stay on the
                // items for lookups but are hidden from the user.
                dgvShutdown.Columns["RecordGuid"].Visible = false;
                dgvShutdown.Columns["RecordId"].Visible = false;
                dgvShutdown.Columns["ActionId"].Visible = false;

                dgvShutdown.Columns["Description"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

                DataGridViewDisableButtonColumn abortColumn = new DataGridViewDisableButtonColumn();
                abortColumn.Image = Properties.Resources.UninstallAgent_16;
                abortColumn.DisabledImage = Properties.Resources.Close_other_tabs___2;
                abortColumn.HeaderText = string.Empty;
                abortColumn.Name = "Abort";
                abortColumn.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
                abortColumn.Width = 60;
                abortColumn.Enabled = true;
                // add button event handler
                abortColumn.Click += abortItemButton_Click;

                dgvShutdown.Columns.Add(abortColumn);

                mtPingThread.Enabled = true;
            }
            catch (Exception ex)
            {
                log.Error("Error during Shutdown progress dialog.", ex);
            }
        }

        /// <summary>
        /// Runs on its own thread per tick: it queues pings first and then advances reconnect
        /// tasks. A ping in this pass that creates a reconnect task runs on the pool, so the task
        /// is usually first examined on a later pass.
        /// </summary>
        void UpdatePingStatus()
        {
            mbPingLock = true;
            try
            {
                UpdatePendingJobsPing();

                CheckReconnectJobs();

                return;
            }

            catch (Exception ex)
            {
                Trace.WriteLine("Unexpected error occurred in ShutdownDialog.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
            }
            finally
            {
                // Cleared in finally so an exception cannot leave the timer idle for good.
                mbPingLock = false;
            }
        }

        void CheckReconnectJobs()
        {
            // The loop works on a snapshot copied under the lock, so other threads can add or
            // remove tasks while it calls into them.
            ReconnectTask[] jobs = null;
            lock (mtPendingReconnects)
            {
                jobs = new ReconnectTask[mtPendingReconnects.Count];
                mtPendingReconnects.Values.CopyTo(jobs, 0);
            }

            foreach (ReconnectTask job in jobs)
            {
                if (job.HasResponse)
                {
                    // A failed task that can still retry stays pending with its row unchanged; it
                    // retries now unless it is in its connection delay.
                    if (!job.Success && job.CanTryAgain)
                    {
                        if (!job.InConnectionDelay)
                            job.TryAgain();

                        continue;
                    }
                    // Only a final answer, success or a failure with no retries left, removes the
                    // task and sets the row's end status.
                    lock (mtPendingReconnects)
                        mtPendingReconnects.Remove(job.ActionId);

                    if (job.Success)
                        UpdateStatus(job.ActionId, PsShutdownStatus.Success, string.Empty);
                    else
                        UpdateStatus(job.ActionId, PsShutdownStatus.Error, job.ErrorDescription);
                }
                else if (job.InDelayStart && !job.InConnectionDelay)
                {
                    UpdateStatus(job.ActionId, PsShutdownStatus.Connecting, string.Format("Connecting to '{0}'", job.Machine));
                    job.TryAgain();
                }
            }
        }

        void RemovePendingPingMachine(SSE pending)
        {

            lock (mtPendingItemPings)
            {
                mtPendingItemPings.Remove(pending.ActionId);
            }

        }

        /// <summary>
        /// Pool work item for one SSE. Reboot trace: three unanswered pings move Tries to 1, 2, 3,
        /// which sets WaitForAlive true and Tries to 0; three answered pings later reach 3 again
        /// and hand over to ConnectToAfterRebootTask. A shutdown ends with Success after its first
        /// three unanswered pings.
        /// </summary>
        void PingMachineEntry(object parameter)
        {
            SSE item = parameter as SSE;

            try
            {
                // Timeout is checked before pinging, so an entry older than 20 minutes is ended
                // with an error and no further ping.
                if (item.Timeout)
                {
                    item.CompletedWithTimeout = true;
                    // append timeout text to description
                    PsShutdownItem entry = null;

                    lock (mtItemsTable)
                    {
                        if (mtItemsTable.TryGetValue(item.ActionId, out entry))
                        {
                            UpdateStatus(entry, PsShutdownStatus.Error, "Operation Timeout.");
                        }
                    }

                    RemovePendingPingMachine(item);
                    return;
                }

                // A result equal to WaitForAlive counts as a match: an unanswered ping in the
                // going-down phase, an answered one in the start-up phase.
                if (CanPingTheMachine(item.Host) == item.WaitForAlive)
                {
                    // we need three matching pings to state that this machine has reached the expected state.
                    // in case of a shutdown we don't wait to see that it's offline, so three pings will
                    // do the job.
                    item.Tries += 1;
                    if (item.Tries >= 3)
                    {
                        // Three unanswered pings while an abort is in progress mean the machine
                        // went down anyway, so the abort is flagged as failed.
                        if (!item.WaitForAlive)
                        {
                            PsShutdownItem entry = null;

                            lock (mtItemsTable)
                            {
                                if (mtItemsTable.TryGetValue(item.ActionId, out entry))
                                {
                                    if (entry.IsAborting)
                                        entry.FailedAborting = true;
                                }
                            }
                        }

                        // Operation values other than Shutdown and Reboot have no case here, so
                        // such an entry keeps being pinged until it times out.
                        switch (item.Operation)
                        {

                            case shutdownOperation.Shutdown:
                                {
                                    RemovePendingPingMachine(item);

                                    UpdateStatus(item.ActionId, PsShutdownStatus.Success, string.Empty);
                                    break;
                                }

                            case shutdownOperation.Reboot:
                                {
                                    if (!item.WaitForAlive)
                                    {
                                        // in reboot mode we go and ping again, this time
                                        // waiting for the machine to respond. after this condition is met
                                        // we reset the ping-tries, and when we hit 3 pings again, we say we're done.
                                        item.WaitForAlive = true;
                                        item.Tries = 0;

                                        UpdateStatus(item.ActionId, PsShutdownStatus.Waiting, "Pinging... Waiting for machine to start up");
                                        // From here on the row cannot be aborted, because its
                                        // Abort cell is disabled.
                                        UpdateAbortMenuStatus(item.ActionId);
                                    }
                                    else
                                    {
                                        // When this fails, ConnectToAfterRebootTask has already
                                        // dropped the id from every map, and the removal below
                                        // changes nothing.
                                        ConnectToAfterRebootTask(item);

                                        RemovePendingPingMachine(item);
                                    }
                                    break;
                                }
                        }
                    }
                }

                return;

            }
            catch (Exception ex)
            {
                // Any exception, including the one Ping.Send throws for a host name that cannot be
                // resolved, ends monitoring of the entry with an error status.
                RemovePendingPingMachine(item);
                UpdateStatus(item.ActionId, PsShutdownStatus.Error, string.Format("An error occurred while checking machine ping. {0}", ex.Message));
                return;
            }

            finally
            {
                // Releases the entry in every case, so the next tick can queue it again while it
                // is still pending.
                item.Unlock();
            }
        }

        /// <summary>
        /// Queues one ping per pending entry; an entry still locked by an earlier ping is skipped,
        /// so one slow host does not get pings stacked up.
        /// </summary>
        void UpdatePendingJobsPing()
        {
            try
            {
                SSE[] items = null;

                lock (mtPendingItemPings)
                {

                    items = new SSE[mtPendingItemPings.Count];

                    mtPendingItemPings.Values.CopyTo(items, 0);
                }

                foreach (SSE entry in items)
                {
                    if (!entry.Lock())
                        continue;

                    //here we use the ThreadPool so we don't have to add more Threads to our pool
                    ThreadPool.QueueUserWorkItem(PingMachineEntry, entry);
                }

            }
            catch (Exception ex)
            {
                Trace.WriteLine("Unexpected error occurred in ShutdownDialog.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        /// <summary>
        /// Runs once a rebooted machine answers again. Under the reconnect lock it looks up the
        /// machine record by the row's RecordGuid, registers a ReconnectTask and calls Connect with
        /// 10 minutes. A second call for the same id does nothing. A missing row or record throws
        /// into the catch block.
        /// </summary>
        void ConnectToAfterRebootTask(SSE item)
        {
            try
            {
                lock (mtPendingReconnects)
                {
                    if (!mtPendingReconnects.ContainsKey(item.ActionId))
                    {
                        paMachineRecord record = Tree.FindRecordByGuid(mtItemsTable[item.ActionId].RecordGuid) as paMachineRecord;
                        if (record == null)
                            throw new Exception("Could not find machine record on Reconnect task.");

                        UpdateStatus(item.ActionId, PsShutdownStatus.Connecting, "Connecting to " + record.sName);
                        ReconnectTask task = new ReconnectTask(record, informationSourceManager, item.ActionId);
                        mtPendingReconnects.Add(task.ActionId, task);
                        task.Connect(TimeSpan.FromMinutes(10));
                    }
                }
            }
            catch (Exception ex)
            {
                // The status is written before RemoveActionItem because UpdateStatus finds the row
                // through mtItemsTable and would find nothing afterwards.
                UpdateStatus(item.ActionId, PsShutdownStatus.Error, "Error: " + ex.Message);
                RemoveActionItem(item.ActionId);
            }
        }

        /// <summary>
        /// Used when a reboot command succeeded but the machine already no longer answers pings. No
        /// ping monitoring follows; instead a ReconnectTask is scheduled through StartIn with 5-
        /// and 15-minute spans and then polled by CheckReconnectJobs.
        /// </summary>
        void ConnectTo5MinutesLaterTask(SSE item)
        {
            try
            {
                lock (mtPendingReconnects)
                {
                    if (!mtPendingReconnects.ContainsKey(item.ActionId))
                    {
                        paMachineRecord record = Tree.FindRecordByGuid(mtItemsTable[item.ActionId].RecordGuid) as paMachineRecord;
                        if (record == null)
                            throw new Exception("Could not find machine record on Reconnect task.");

                        UpdateStatus(item.ActionId, PsShutdownStatus.Waiting, "waiting for connection to " + record.sName);
                        ReconnectTask task = new ReconnectTask(record, informationSourceManager, item.ActionId);
                        task.StartIn(TimeSpan.FromMinutes(5), TimeSpan.FromMinutes(15));
                        mtPendingReconnects.Add(task.ActionId, task);
                    }
                }
            }
            catch (Exception ex)
            {
                UpdateStatus(item.ActionId, PsShutdownStatus.Error, "Error: " + ex.Message);
                RemoveActionItem(item.ActionId);
            }
        }

        /// <summary>
        /// Removes the action item - an item that was added to the dialog using AddNewMachineOperation
        /// </summary>
        /// <param name="actionId">The action id.</param>
        void RemoveActionItem(string actionId)
        {
            // Only the dictionaries are cleared, not mtItemsBindingSource, so the row stays in the
            // grid showing its last status.
            try
            {
                lock (mtPendingReconnects)
                    if (mtPendingReconnects.ContainsKey(actionId))
                        mtPendingReconnects.Remove(actionId);

                lock (mtItemsTable)
                    if (mtItemsTable.ContainsKey(actionId))
                        mtItemsTable.Remove(actionId);

                lock (mtPendingItemPings)
                    if (mtPendingItemPings.ContainsKey(actionId))
                        mtPendingItemPings.Remove(actionId);


            }
            catch (Exception ex)
            {
                Trace.WriteLine("Unexpected error occurred in ShutdownDialog.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        void CloseCurrentProcesses()
        {
            // Forgets every tracked id without touching the grid; ReconnectTask objects are only
            // dropped from the map, and nothing is called on them.
            try
            {
                lock (mtPendingReconnects)
                    mtPendingReconnects.Clear();

                lock (mtItemsTable)
                    mtItemsTable.Clear();

                lock (mtPendingItemPings)
                    mtPendingItemPings.Clear();
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Unexpected error occurred in ShutdownDialog.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
            }

        }

        /// <summary>
        /// An id missing from mtItemsTable, such as one already removed, is ignored. The lock is
        /// released before the item overload runs, so the UI update never happens while the table
        /// lock is held.
        /// </summary>
        public void UpdateStatus(string actionId, PsShutdownStatus status, string description)
        {
            PsShutdownItem item = null;

            lock (mtItemsTable)
            {
                if (!mtItemsTable.TryGetValue(actionId, out item))
                    return;
            }

            UpdateStatus(item, status, description);
        }

        /// <summary>
        /// Callable from any thread; the item's fields and the description box are written only on
        /// the path where QueueSafeInvoke returns false.
        /// </summary>
        void UpdateStatus(PsShutdownItem item, PsShutdownStatus status, string description)
        {
            try
            {
                if (sxGeneralHelper.QueueSafeInvoke(this, item, status, description))
                    return;

                item.Status = status;
                item.Description = description;

                UpdateDescriptionText();

            }
            catch (Exception ex)
            {
                log.Warn("Error during Shutdown progress dialog.", ex);
            }

        }

        /// <summary>
        /// Disables the Abort cell of every row bound to the given id and repaints the grid, so
        /// abortItemButton_Click skips that row from then on.
        /// </summary>
        void UpdateAbortMenuStatus(string actionId)
        {
            try
            {
                if (sxGeneralHelper.QueueSafeInvoke(this, actionId))
                    return;

                foreach (DataGridViewRow row in dgvShutdown.Rows)
                {
                    PsShutdownItem item = row.DataBoundItem as PsShutdownItem;

                    if (item == null)
                        continue;

                    if (string.Compare(item.ActionId, actionId) != 0)
                        continue;

                    if (row.Index < 0 || row.Index >= dgvShutdown.Rows.Count)
                        continue;

                    DataGridViewRow gridViewRow = dgvShutdown.Rows[row.Index];
                    if (gridViewRow == null)
                        continue;

                    // we need to disable the abort button on this sucker.
                    DataGridViewDisableButtonCell availabilityCell = null;
                    try
                    {
                        availabilityCell = (DataGridViewDisableButtonCell)gridViewRow.Cells["Abort"];
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("Unexpected error occurred in ShutdownDialog.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
                    }

                    if (availabilityCell == null)
                        continue;

                    availabilityCell.Enabled = false;
                    dgvShutdown.Invalidate();
                }
            }
            catch (Exception ex)
            {
                log.Error("Error during Shutdown progress dialog.", ex);
            }
        }

        /// <summary>
        /// Checks if systems is available to ping
        /// </summary>
        /// <param name="machine">The machine host name</param>
        /// <returns>true if system is online</returns>
        bool CanPingTheMachine(string machine)
        {
            // Sends one ICMP echo with a 120 ms timeout and a small fixed payload. Any status
            // other than Success, TimedOut included, counts as unreachable.
            System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping();
            System.Net.NetworkInformation.PingOptions options = new System.Net.NetworkInformation.PingOptions();
            options.DontFragment = true;
            string data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
            byte[] buffer = System.Text.Encoding.ASCII.GetBytes(data);
            int timeout = 120;
            bool pingable = ping.Send(machine, timeout, buffer, options).Status == System.Net.NetworkInformation.IPStatus.Success;


            Trace.WriteLine("Ping returns value of: " + pingable.ToString() + "\r\n");

            return pingable;
        }

        /// <summary>
        /// Unlike RemoveActionItem, this also takes the row off the grid; the binding list changes
        /// inside the table lock so the two stay in step.
        /// </summary>
        public void RemoveMachineOperation(string actionId)
        {
            try
            {
                if (sxGeneralHelper.QueueSafeInvoke(this, actionId))
                    return;


                lock (mtItemsTable)
                {
                    if (mtItemsTable.ContainsKey(actionId))
                    {
                        PsShutdownItem entry = mtItemsTable[actionId];

                        mtItemsTable.Remove(entry.ActionId);
                        mtItemsBindingSource.Remove(entry);
                    }
                }

                lock (mtPendingItemPings)
                {
                    if (mtPendingItemPings.ContainsKey(actionId))
                        mtPendingItemPings.Remove(actionId);
                }

                lock (mtPendingReconnects)
                {
                    if (mtPendingReconnects.ContainsKey(actionId))
                        mtPendingReconnects.Remove(actionId);
                }
            }
            catch (Exception ex)
            {
                log.Error("Error during Shutdown progress dialog.", ex);
            }
        }

        /// <summary>
        /// Starts the follow-up after a shutdown or reboot command succeeded. If the machine still
        /// answers, an SSE in its going-down phase is queued for ping monitoring, and an SSE
        /// already queued for the id is kept. If it does not answer, a shutdown ends as a Warning
        /// with no monitoring and a reboot gets a scheduled reconnect.
        /// </summary>
        void OnOperationCommandFinish(string actionId)
        {
            try
            {
                SSE item = new SSE();

                PsShutdownItem entry = null;

                lock (mtItemsTable)
                {
                    mtItemsTable.TryGetValue(actionId, out entry);
                }

                item.Host = entry.Machine;
                item.Operation = entry.Operation;
                item.ActionId = actionId;

                if (CanPingTheMachine(item.Host))
                {
                    lock (mtPendingItemPings)
                    {
                        if (!mtPendingItemPings.ContainsKey(actionId))
                            mtPendingItemPings.Add(actionId, item);
                    }
                }
                else
                {
                    switch (item.Operation)
                    {
                        case shutdownOperation.Shutdown:
                            {
                                UpdateStatus(entry, PsShutdownStatus.Warning, "Shut down in progress.");
                                return;
                            }
                        case shutdownOperation.Reboot:
                            {
                                ConnectTo5MinutesLaterTask(item);
                                return;
                            }
                    }
                }

            }
            catch (Exception ex)
            {
                Trace.WriteLine("Unexpected error occurred in ShutdownDialog.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        /// <summary>
        /// Drops the console's connection to the action's machine; it returns quietly when the
        /// engine is unset or the record is not a paMachineRecord.
        /// </summary>
        void Disconnect(paAction action)
        {
            CalnoRix.ZalriVio.Client.paConsoleEngine control = ZalriVioEngine;

            if (control == null)
                return;

            CalnoRix.ZalriVio.Client.Records.paMachineRecord record = DB.GetRecordByObjectId(action.RecordId) as paMachineRecord;
            if (record == null)
                return;

            control.GetProvider<CalnoRix.ZalriVio.Client.InformationSources.IInformationSourceManager>().Disconnect(record);
        }

        /// <summary>
        /// Builds an abort action for the row's machine from the default property bag of the
        /// handler for InstructionId and queues it through ActionManager. The row is set to
        /// Aborting and its Abort cell is disabled before queueing, so the same row cannot be
        /// aborted twice.
        /// </summary>
        void AbortItem(PsShutdownItem item)
        {
            try
            {
                if (item == null)
                    return;

                CalnoRix.ZalriVio.Client.Records.paMachineRecord record = DB.GetRecordByObjectId(item.RecordId) as paMachineRecord;
                if (record == null)
                    return;

                // The abort operation is sent as its integer value in string form.
                int operation = (int)shutdownOperation.Abort;

                ActionEventHandler actionHandler = CalnoRix.ZalriVio.Instructions.InstructionFactory.CreateFactory().GetActionEventHandler(InstructionId);
                if (actionHandler == null)
                    return;

                ActionPropertyBag action = actionHandler.CreateDefaultActionPropertyBag();

                action.TrySetValue("operation", operation.ToString());
                action.TrySetValue("shutdownOption", "a");
                action.TrySetValue("isAbort", true.ToString());
                action.TrySetValue("viewResults", true.ToString());
                // This property carries the row's id, so OnOperationFinish can find the row
                // through GetProperty("actionId") when the abort completes.
                action.TrySetValue("actionId", item.ActionId);

                UpdateStatus(item.ActionId, PsShutdownStatus.Aborting, "Aborting...");

                item.Status = PsShutdownStatus.Aborting;
                item.Description = "Aborting..";
                UpdateDescriptionText();
                item.IsAborting = true;


                UpdateAbortMenuStatus(item.ActionId);

                ZalriVioEngine.ActionManager.AddOperation(InstructionId, new CalnoRix.ZalriVio.Client.Records.paRecord[] { record }, action);

            }
            catch (Exception ex)
            {
                item.Status = PsShutdownStatus.Error;
                item.Description = sxDebug.GetRecursiveException(ex);
                UpdateDescriptionText();
                item.IsAborting = false;
                Trace.WriteLine("An error occurred during AbortWorker.\r\nError Description: " + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        /// <summary>
        /// Completion callback for every kind of action. For an abort the row is found through the
        /// action's actionId property: success ends ping monitoring, and failure sets
        /// FailedAborting while any ping entry keeps running. For shutdown or reboot, success
        /// starts the follow-up and failure marks the row Error with the action's message.
        /// </summary>
        internal void OnOperationFinish(paAction action, shutdownOperation operation)
        {
            try
            {
                if (sxGeneralHelper.QueueSafeInvoke(this, action, operation))
                    return;

                if (operation == shutdownOperation.Abort)
                {

                    PsShutdownItem item = null;

                    lock (mtItemsTable)
                    {
                        if (!mtItemsTable.TryGetValue(action.GetProperty("actionId") as string, out item))
                            return;
                    }


                    if (action.eResult == CalnoRix.ZalriVio.Instructions.eActionResult.Success)
                    {
                        UpdateStatus(item, PsShutdownStatus.Success, "Operation Aborted");
                        // if we managed to successfully abort the operation, we don't need to monitor the machine
                        // for shutdowns or restarts
                        lock (mtPendingItemPings)
                        {
                            mtPendingItemPings.Remove(item.ActionId);
                        }

                        return;
                    }

                    UpdateStatus(item, PsShutdownStatus.Error, "Failed aborting. " + action.sMessage);
                    item.FailedAborting = true;
                }
                else
                {
                    if (action.eResult == CalnoRix.ZalriVio.Instructions.eActionResult.Success)
                    {
                        // The row shows Waiting first, so OnOperationCommandFinish can still
                        // replace it with Warning or a reconnect status.
                        UpdateStatus(action.ActionId, PsShutdownStatus.Waiting, "Pinging... Waiting for machine to shut down");

                        Disconnect(action);

                        OnOperationCommandFinish(action.ActionId);
                        return;
                    }

                    UpdateStatus(action.ActionId, PsShutdownStatus.Error, action.sMessage);

                }

            }
            catch (Exception ex)
            {
                log.Error("Error during Shutdown progress dialog.", ex);
            }
        }

        /// <summary>
        /// True while any machine is still being pinged or reconnected; rows left in the grid do
        /// not count.
        /// </summary>
        public bool IsFormBusy
        {
            get
            {
                return ((mtPendingItemPings.Count > 0) || (mtPendingReconnects.Count > 0));
            }
        }

        /// <summary>
        /// Replaces the dialog's title bar text.
        /// </summary>
        internal void OnEmitText(string text)
        {
            try
            {
                if (sxGeneralHelper.QueueSafeInvoke(this, text))
                    return;

                Text = text;
            }
            catch (Exception ex)
            {
                log.Warn("Error during Shutdown progress dialog.", ex);
            }
        }

        void dgvShutdown_SelectionChanged(object sender, System.EventArgs e)
        {
            UpdateDescriptionText();
        }

        /// <summary>
        /// Copies the Description cell of the single selected row into the text box; with zero or
        /// several rows selected, the box is cleared.
        /// </summary>
        void UpdateDescriptionText()
        {
            try
            {
                if (sxGeneralHelper.QueueSafeInvoke(this))
                    return;

                if (dgvShutdown.SelectedRows.Count != 1)
                {
                    txtDescription.Text = string.Empty;
                    return;
                }

                if (dgvShutdown.SelectedRows[0].Cells["Description"].Value != null)
                    txtDescription.Text = dgvShutdown.SelectedRows[0].Cells["Description"].Value.ToString();
                else
                    txtDescription.Text = string.Empty;

            }
            catch (Exception ex)
            {
                log.Error("Error during Shutdown progress dialog.", ex);
            }
        }

        private void displayResultsButton_Click(object sender, System.EventArgs e)
        {
            // Wired to the Close button in InitializeComponent.
            Close();
        }

        #endregion

        /// <summary>
        /// Lays out the dialog: the grid fills the top, a 45-pixel read-only description box sits
        /// below it, and a 34-pixel bar holding the Close button is docked at the bottom. The
        /// grid's SelectionChanged and the button's Click handlers are attached here.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShutDownDialog));
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.dgvShutdown = new DevComponents.DotNetBar.Controls.DataGridViewX();
            this.panelEx2 = new DevComponents.DotNetBar.PanelEx();
            this.buttonX1 = new DevComponents.DotNetBar.ButtonX();
            this.panelEx3 = new DevComponents.DotNetBar.PanelEx();
            this.txtDescription = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.panelEx1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvShutdown)).BeginInit();
            this.panelEx2.SuspendLayout();
            this.panelEx3.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Controls.Add(this.dgvShutdown);
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(661, 172);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 0;
            // 
            // dgvShutdown
            // 
            this.dgvShutdown.AllowUserToAddRows = false;
            this.dgvShutdown.AllowUserToDeleteRows = false;
            this.dgvShutdown.AllowUserToOrderColumns = true;
            this.dgvShutdown.AllowUserToResizeRows = false;
            this.dgvShutdown.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
            this.dgvShutdown.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvShutdown.DefaultCellStyle = dataGridViewCellStyle1;
            this.dgvShutdown.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvShutdown.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
            this.dgvShutdown.Location = new System.Drawing.Point(0, 0);
            this.dgvShutdown.Name = "dgvShutdown";
            this.dgvShutdown.ReadOnly = true;
            this.dgvShutdown.RowHeadersVisible = false;
            this.dgvShutdown.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvShutdown.Size = new System.Drawing.Size(661, 172);
            this.dgvShutdown.TabIndex = 0;
            this.dgvShutdown.SelectionChanged += new System.EventHandler(this.dgvShutdown_SelectionChanged);
            // 
            // panelEx2
            // 
            this.panelEx2.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx2.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx2.Controls.Add(this.buttonX1);
            this.panelEx2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelEx2.Location = new System.Drawing.Point(0, 217);
            this.panelEx2.Name = "panelEx2";
            this.panelEx2.Size = new System.Drawing.Size(661, 34);
            this.panelEx2.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx2.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx2.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx2.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx2.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx2.Style.GradientAngle = 90;
            this.panelEx2.TabIndex = 3;
            // 
            // buttonX1
            // 
            this.buttonX1.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.buttonX1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonX1.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.buttonX1.Location = new System.Drawing.Point(580, 5);
            this.buttonX1.Name = "buttonX1";
            this.buttonX1.Size = new System.Drawing.Size(75, 23);
            this.buttonX1.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.buttonX1.TabIndex = 1;
            this.buttonX1.Text = "Close";
            this.buttonX1.Click += new System.EventHandler(this.displayResultsButton_Click);
            // 
            // panelEx3
            // 
            this.panelEx3.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx3.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx3.Controls.Add(this.txtDescription);
            this.panelEx3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelEx3.Location = new System.Drawing.Point(0, 172);
            this.panelEx3.Name = "panelEx3";
            this.panelEx3.Size = new System.Drawing.Size(661, 45);
            this.panelEx3.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx3.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx3.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx3.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx3.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx3.Style.GradientAngle = 90;
            this.panelEx3.TabIndex = 4;
            this.panelEx3.Text = "panelEx3";
            // 
            // txtDescription
            // 
            this.txtDescription.BackColor = System.Drawing.Color.White;
            this.txtDescription.Border.Class = "TextBoxBorder";
            this.txtDescription.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtDescription.ForeColor = System.Drawing.Color.Black;
            this.txtDescription.Location = new System.Drawing.Point(0, 0);
            this.txtDescription.Multiline = true;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.ReadOnly = true;
            this.txtDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtDescription.Size = new System.Drawing.Size(661, 45);
            this.txtDescription.TabIndex = 1;
            // 
            // ShutDownDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(661, 251);
            this.Controls.Add(this.panelEx1);
            this.Controls.Add(this.panelEx3);
            this.Controls.Add(this.panelEx2);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ShutDownDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Shutdown status";
            this.panelEx1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvShutdown)).EndInit();
            this.panelEx2.ResumeLayout(false);
            this.panelEx3.ResumeLayout(false);
            this.ResumeLayout(false);
        }

    }
}
