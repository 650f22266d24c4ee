/*
 * Hosts the events grid: a user control that shows event log entries supplied by an
 * IEventLogController in a grid grouped by Source, lets toolbar buttons narrow the rows by entry
 * type, and paints an icon in the entry-type column. Init must run first and only once; it binds
 * the grid data source, builds the EntryType and RuleId record filters, creates the per-type
 * counters, subscribes to toolbar, configuration, security and controller events, and registers
 * the control as the IEventLogViewService. A five-second timer asks the controller for the visible
 * count of each type, rewrites the button captions and raises EventsCountChanged when any count
 * moved. The context menu acts on the selected records: adding a filter, removing entries, web
 * searches, Remote Desktop, a remote Event Viewer and a new trigger, which a security policy check
 * can disable.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.ServiceModel;
using log4net;
using Syncfusion.Grouping;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Syncfusion.Windows.Forms.Grid;
using DevComponents.DotNetBar;

using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.IcidentsTriggers;
using UserManagement.EventSearcher;

using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Presets;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Enums;
using CalnoRix.ZalriVio.Client.ModelView.ViewModels;
using CalnoRix.ZalriVio.Client.ModelView;

using paConsole.UI.ModelView;

using CalnoRix.General;
using CalnoRix.API;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.AddSessionDialog;

using paConsole.UI.EventLog;

using CalnoRix.ZalriVio.Client.AgentsManagement;

namespace paConsole.UI 
{
    /// <summary>
    /// Under WCF, InstanceContextMode.Single with ConcurrencyMode.Multiple lets calls reach this
    /// one instance concurrently, and with UseSynchronizationContext off they are not marshalled to
    /// the UI thread.
    /// </summary>
    [ServiceBehavior(UseSynchronizationContext=false, InstanceContextMode=InstanceContextMode.Single, ConcurrencyMode=ConcurrencyMode.Multiple)]    
    public class ucEvents : ucGridView, ModelView.IViewController, IEventLogViewService
    {
        #region Internal Data Members
        /// <summary>
        /// Security entry id used twice: SecurityPolicyUpdated reacts only to changes of this
        /// entry, and check_allowOperations evaluates it to decide whether Add Trigger is enabled.
        /// </summary>
        private const string TriggersPolicyId = "571F5916-C447-4CFE-8514-35C32C2D05D5";

        /// <summary>
        /// The same engine as manager.Engine, stored near the end of Init and passed by
        /// OnTriggerAdd to the settings dialog; it stays null until Init has run.
        /// </summary>
        private CalnoRix.ZalriVio.Client.paConsoleEngine engine ;
        private ZalriVioUIManager manager;
        /// <summary>
        /// Mirror of the user preference: Init reads it, and the EventsRetention toolbar operation
        /// writes both this field and the preference.
        /// </summary>
        private int eventsRetentionPeriod;
        private IEventLogController eventLogController;
        /// <summary>
        /// Built by LoadEvents and reused by SendEventsToBack, so SendEventsToBack needs LoadEvents
        /// to have run first.
        /// </summary>
        ViewCommand Command;
        #region UIDs & Items for Context Menu

        /// <summary>
        /// Created in AddFixContextMenuItems and null before it; the opening handler checks these
        /// three for null.
        /// </summary>
        ToolStripMenuItem menuItemAddToFilter;
        ToolStripMenuItem menuItemRemoveSelected;
        ToolStripMenuItem menuItemSearchInX;

        /// <summary>
        /// These three are used without a null check when the menu opens and check_allowOperations
        /// sets the Add Trigger item, so AddFixContextMenuItems must have run by then.
        /// </summary>
        ToolStripMenuItem menuItemRemoteDesktop;
        ToolStripMenuItem menuItemEventViewerRemotely;
        ToolStripMenuItem menuItemNewTrigger;
        #endregion

        /// <summary>
        /// Last collection seen by UpdateEventsSearcher; it is compared by reference to decide
        /// whether the Search In submenu must be rebuilt.
        /// </summary>
        UserManagement.EventSearcher.EventSearchCollection eventSearchCollection;

        /// <summary>
        /// Backing delegate of EventsCountChanged, changed only through the compare-exchange loops
        /// in the event accessors.
        /// </summary>
        private System.EventHandler _fireEventCountsChanged;

        #region Designer Members
        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.Bar bar1;
        private DevComponents.DotNetBar.ButtonItem btnError;
        private DevComponents.DotNetBar.ButtonItem btnWarnings;
        private DevComponents.DotNetBar.ButtonItem btnInformation;
        private DevComponents.DotNetBar.ButtonItem btnFailureAudit;
        private DevComponents.DotNetBar.ButtonItem btnSucessAudit;
        private System.Windows.Forms.Timer timerCheckProgressbarStatus;
        private System.Windows.Forms.ImageList contextMenuImageList;
        private System.Windows.Forms.Timer _autoCheckEventsCountTimer;
        internal FlatGridFilterControl oGridFilter;
        #endregion

        private GridColumnDescriptor columnType = new GridColumnDescriptor();
        private GridColumnDescriptor columnEvnet = new GridColumnDescriptor();
        private GridColumnDescriptor columnSource = new GridColumnDescriptor();

        /// <summary>
        /// Record filter on the EntryType column whose conditions are OR-ed, so a row shows when it
        /// matches any condition that a checked type button keeps in the list.
        /// </summary>
        RecordFilterDescriptor descriptor = new RecordFilterDescriptor();

        /// <summary>
        /// One condition per entry type, each comparing EntryType for equality;
        /// AdjustConditionCount adds or removes them as their buttons are checked.
        /// </summary>
        FilterCondition conditionError = new FilterCondition();
        FilterCondition conditionWarnings = new FilterCondition();
        FilterCondition conditionSuccess = new FilterCondition();
        FilterCondition conditionFailure = new FilterCondition();
        FilterCondition conditionInformation = new FilterCondition();

        /// <summary>
        /// Record filter on RuleId, AND-ed with the entry type filter, holding the single
        /// ruleIdCondition.
        /// </summary>
        RecordFilterDescriptor ruleIdDescriptor = new RecordFilterDescriptor();
        FilterCondition ruleIdCondition = new FilterCondition();
        /// <summary>
        /// One counter per entry type, keyed by the paELEntryType value; filled by init_rowFilters
        /// and walked by CheckEventsCounters and ClearCounters.
        /// </summary>
        Dictionary<int, GPE> types = new Dictionary<int, GPE>();
        /// <summary>
        /// The entry type images by paELEntryType int value, filled by init_images and read by
        /// PaintGridCell.
        /// </summary>
        Dictionary<int, Image> ImageMaps;
        /// <summary>
        /// Event log groups that reached their limit, keyed by group key; both group handlers lock
        /// this dictionary so that each change and the count test after it happen together.
        /// </summary>
        Dictionary<string, EventLogEntryGroup> eventGroups = new Dictionary<string, EventLogEntryGroup>(); 
        #endregion

        #region Ctor 
        /// <summary>
        /// The context menu is emptied here so that AddFixContextMenuItems can add this view's
        /// items after whatever its base adds.
        /// </summary>
        public ucEvents()
        {
            InitializeComponent();

            oTableDescriptor.Appearance.AnyRecordFieldCell.HorizontalAlignment = GridHorizontalAlignment.Left;
            oTableDescriptor.Appearance.AnyRecordFieldCell.VerticalAlignment = GridVerticalAlignment.Top;

            contextMenuStrip1.Items.Clear();
        }
        
        
        #endregion

        #region Methods

        private readonly static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Gives this view a FlatGridEventsFilter in place of the base grid filter type.
        /// </summary>
        protected override FlatGridFilter CreateGridFilter()
        {
            return new FlatGridEventsFilter();
        }

        /// <summary>
        /// Initializes the events view with the UI manager.
        /// </summary>
        /// <param name="manager"></param>
        public void Init(ZalriVioUIManager manager)
        {
            // Init must be called only once: init_rowFilters uses Dictionary.Add, which throws on
            // a second call with the same five keys.
            this.manager = manager;
            eventsRetentionPeriod = this.manager.Engine.ConfigurationManager.PrivateConfig.UserPreferences.EventsRetentionPeriod;

            // Images are ready before any grid painting, since PaintGridCell looks them up in
            // ImageMaps.
            init_images();
            base.Init(manager.Engine, "Events");
            this.manager.Engine.RegisterExternalService(typeof(IEventLogViewService), this);
            // The data table is bound before init_Descriptor, which reads the EntryType and RuleId
            // columns of the grid's table descriptor.
            DataTableBuilder tableBuilder = new DataTableBuilder();
            oGrid.DataSource = tableBuilder.BuildTable("Events");

            init_Descriptor();


            // init_Descriptor has already put conditionError into the filter, so if CheckedChanged
            // fires here, AdjustConditionCount finds it present and does nothing; errors start
            // visible without a duplicate condition.
            btnError.Checked = true;
            init_rowFilters();

            InitToolbarEvents(manager.ToolBarOperations);
            this.AllowGrouping = true;
            // Rows are grouped by Source from the start.
            this.oTableDescriptor.GroupedColumns.Add("Source");

            // Starts the five-second counter timer that drives CheckEventsCounters.
            init_GroupedPagerEventHandler();
            InitOnlineDivTa();


            // Until this runs eventLogController is null; EventsCount then falls back to 0 through
            // its catch, and OnClear or a timer tick would fail.
            eventLogController = manager.Engine.GetProvider<IEventLogController>();

            eventLogController.EventLogGroupReachedLimit += handleEventLogGroupReachedLimit;
            eventLogController.EventLogGroupFilterRemoved += eventLogController_EventLogGroupFilterRemoved;

            manager.BeforeDispose += handleManagerBeforeDispose;

            // Configuration load restarts the timer and re-checks permissions; unload saves the
            // column layout and stops the timer.
            this.manager.Engine.PublicConfiguration.PublicConfigurationLoaded += handlePublicConfigurationLoaded;
            this.manager.Engine.PublicConfiguration.PublicConfigurationUnloaded += handlePublicConfigurationUnloaded;
            this.manager.Engine.OnPresetManagerInitialized += HandleEngineInitialized;
            engine = this.manager.Engine;

            SecurityPolicyFactory.Instance.SecurityPolicyChanged += SecurityPolicyUpdated;

            // Binds the filter control on the toolbar to this view's grid filter.
            this.oGridFilter.SetFilter(GridFilter);
        }

        /// <summary>
        /// Only changes to the trigger policy entry re-run the permission check; any exception is
        /// logged and does not leave this handler.
        /// </summary>
        void SecurityPolicyUpdated(object sender, SecurityPolicyChangedEventArgs ev)
        {
            try
            {
                if (ev.SecurityEntryId == TriggersPolicyId)
                {
                    check_allowOperations();
                }
            }
            catch (Exception e)
            {
                log.Error("Unexpected error occurred during apply Security Policy Changes on Events Pane.", e);
            }
        }

        protected override int GetFrozenColumnsCount()
        {
            return 2;
        }

        /// <summary>
        /// Builds a view command for event log entries, creates a table view from its first table
        /// descriptor, initializes it with this control as view controller and then hands its model
        /// to InitViewModel.
        /// </summary>
        internal void LoadEvents()
        {
            EntityViewBuilder builder = new EntityViewBuilder(eEntityType.EventLogEntry);
            ITableViewBuilder factory = (ITableViewBuilder)manager.Engine.GetService(typeof(ITableViewBuilder));
            Command = builder.BuildCommand(factory);
            
            TableView tableView = factory.CreateFromDescriptor(Command.TableDescriptors[0]);
            tableView.Init(manager.Engine.ViewManager, this);
            this.InitViewModel(tableView.Model, false);
        }

        /// <summary>
        /// Called as the view model is created; the handler added here forwards the model to
        /// OnModelBindingComplete once binding finishes.
        /// </summary>
        void ModelView.IViewController.OnModelCreate(CalnoRix.ZalriVio.Client.ModelView.ViewModels.ViewModel model)
        {   
            model.BindingCompleted += model_BindingCompleted;
        }

        /// <summary>
        /// Ignores senders that are not a ViewModel, so only real models reach
        /// OnModelBindingComplete.
        /// </summary>
        private void model_BindingCompleted(object sender, System.EventArgs e)
        {
            CalnoRix.ZalriVio.Client.ModelView.ViewModels.ViewModel model = sender as CalnoRix.ZalriVio.Client.ModelView.ViewModels.ViewModel;
            if(model == null) return;
            OnModelBindingComplete(model);
        }

        /// <summary>
        /// Sends the command stored by LoadEvents to the back through the table view factory.
        /// </summary>
        internal void SendEventsToBack()
        {
            ITableViewBuilder factory = (ITableViewBuilder)manager.Engine.GetService(typeof(ITableViewBuilder));
            factory.SendToBack(Command);
        }
        #endregion

        /// <summary>
        /// Re-applies the Events table layout once the preset manager is ready, since the earlier
        /// call in Init may run before presets exist.
        /// </summary>
        void HandleEngineInitialized(object sender, EventArgs e)
        {
            InitOnlineDivTa();
        }

        /// <summary>
        /// Runs on every public configuration load, so the timer and the Add Trigger state are
        /// restored after an unload.
        /// </summary>
        void handlePublicConfigurationLoaded(object sender, CalnoRix.Configuration.ConfigurationEventArgs<PublicConfiguration> e)
        {
            init_GroupedPagerEventHandler();
            check_allowOperations();

        }
        /// <summary>
        /// Sets Enabled and calls Start, so it also restarts a timer that the unload handler
        /// stopped.
        /// </summary>
        private void init_GroupedPagerEventHandler()
        {
            this._autoCheckEventsCountTimer.Enabled = true;
            this._autoCheckEventsCountTimer.Start();
        }

        /// <summary>
        /// Reads the saved Events table layout from the presets manager and invalidates the grid
        /// with it; any failure is logged with the control's type name and swallowed.
        /// </summary>
        private void InitOnlineDivTa()
        {
            try
            {
                #region On update invalidate the table
                this.InvalidateTableDescriptor(manager.Engine.PresetsManager.GetTableLayout("Events", null), true);
                #endregion
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Error occurred while handle configuration load on '{0}'.\r\n{1}", GetType().Name, sxEventLog.GetExceptionDescription(ex));
            }
        }

        /// <summary>
        /// Saves column widths and visibility before the configuration goes away, then stops the
        /// counter polling.
        /// </summary>
        void handlePublicConfigurationUnloaded(object sender, ConfigurationEventArgs<PublicConfiguration> e)
        {
            UpdateColsLayoutSettings();
            _autoCheckEventsCountTimer.Stop();
            _autoCheckEventsCountTimer.Enabled = false;
        }

        /// <summary>
        /// The dictionary is replaced before filling, so an exception part way leaves only the
        /// images set before it; keys 5 and 6 are set directly by number, outside the paELEntryType
        /// constants.
        /// </summary>
        void init_images()
        {
            try
            {
                ImageMaps = new Dictionary<int, Image>();

                ImageMaps[paELEntryType.Error] = Properties.Resources.Deny2_16;
                ImageMaps[paELEntryType.Warning] = Properties.Resources.events_warnings_16;
                ImageMaps[paELEntryType.SuccessAudit] = Properties.Resources.Allow3_16;
                // Only the Information image is scaled, to 16 by 16 pixels, through
                // GetThumbnailImage.
                ImageMaps[paELEntryType.Information] = GetThumbnailImage(Properties.Resources.comctl32_1_20481, new Size(16, 16));
                ImageMaps[paELEntryType.FailureAudit] = Properties.Resources.Winnet_16;
                ImageMaps[5] = Properties.Resources.mstsc_16;
                ImageMaps[6] = Properties.Resources.Events_16;
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error occurred during initialize images for events view.\r\n".ConcatWith(sxEventLog.GetExceptionDescription(ex)));
            }
        }

        /// <summary>
        /// Scales the bitmap to the given size with GDI+ thumbnail creation, passing a zero IntPtr
        /// as callback data.
        /// </summary>
        Image GetThumbnailImage(Bitmap bitmap, Size sz)
        {
            return bitmap.GetThumbnailImage(sz.Width, sz.Height, new Image.GetThumbnailImageAbort(ThumbnailCallback), new IntPtr());
        }

        /// <summary>
        /// GDI+ calls this abort callback during thumbnail creation; returning false lets it
        /// finish.
        /// </summary>
        bool ThumbnailCallback()
        {
            return false;
        }

        void handleManagerBeforeDispose(object sender, ZalriVioDisposingEventArgs e)
        {
        }

        /// <summary>
        /// Stores the current column visibility and row height under the Events table name; errors
        /// go only to the debug output.
        /// </summary>
        void UpdateColsLayoutSettings()
        {
            try
            {
                List<ColumnLayoutDescriptor> colLayouts = GetColumnsVisibility();

                this.manager.Engine.PresetsManager.SaveColumnsSettings("Events", colLayouts, this.RecordRowHeight);
            }
            catch (Exception ex)
            {
                CalnoRix.API.apiHelperFunctions.OutputDebugString(string.Format("An error on ucEvent grid on save table layout.\r\n{0}", sxEventLog.GetExceptionDescription(ex)));
            }
        }

        #region EventLogGroup releted
        /// <summary>
        /// Drops the group under the lock and, when none remain, turns the Frequent Events Filter
        /// toolbar operation off.
        /// </summary>
        void eventLogController_EventLogGroupFilterRemoved(object sender, EventLogEntryGroupEventArgs e)
        {
            string key = e.EventLogEntryGroup.Key;
            lock (eventGroups)
            {
                eventGroups.Remove(key);
                if (eventGroups.Count == 0)
                    enableEventLogGroupFreqEventsFilter(false);
            }
        }

        /// <summary>
        /// Handles reached event log entry group limit.
        /// </summary>
        /// <param name="o"></param>
        /// <param name="args"></param>
        void handleEventLogGroupReachedLimit(object o, EventLogEntryGroupEventArgs args)
        {
            // Adding an existing key only overwrites it, so the count does not change and the
            // toolbar is not toggled again; the operation is enabled only on the step from zero to
            // one group.
            string key = args.EventLogEntryGroup.Key;

            lock (eventGroups)
            {
                this.eventGroups[key] = args.EventLogEntryGroup;
                if (this.eventGroups.Count == 1)
                    enableEventLogGroupFreqEventsFilter(true);
            }
        }

        /// <summary>
        /// Sets whether the Frequent Events Filter toolbar operation is allowed; the only callers
        /// pass true at the first group and false when the last group is removed.
        /// </summary>
        void enableEventLogGroupFreqEventsFilter(bool enable)
        {
            this.manager.ToolBarOperations.EventsOperations[eToolBarEventsOperations.FrequentEventsFilter].Allowed = enable;
        }
        #endregion

        /// <summary>
        /// Subscribes the dispatcher below to every events toolbar operation.
        /// </summary>
        void InitToolbarEvents(ToolBarOperations toolBarOperations)
        {
            toolBarOperations.EventsOperations.OperationInvoked += new EventHandler<ToolBarOperationEventArgs<eToolBarEventsOperations>>(EventsOperations_OperationInvoked);
        }

        /// <summary>
        /// Dispatches toolbar operations to this view; FilterOut and any operation not listed are
        /// ignored.
        /// </summary>
        void EventsOperations_OperationInvoked(object sender, ToolBarOperationEventArgs<eToolBarEventsOperations> e)
        {
            switch (e.OperationInfo.OperationType)
            {
                case eToolBarEventsOperations.Clear:
                    OnClear();
                    break;
                case eToolBarEventsOperations.ClearAll:
                    OnClearAll();
                    break;
                case eToolBarEventsOperations.Export:
                    Export();
                    break;
                case eToolBarEventsOperations.ChooseColumns:
                    ShowEditColumnsDialog(eEntityType.EventLogEntry);
                    break;
                case eToolBarEventsOperations.ToogleAllowGrouping:
                    // The operation's Tag carries the new grouping state; Convert.ToBoolean throws
                    // if it is neither a bool nor convertible text.
                    AllowGrouping = Convert.ToBoolean(e.OperationInfo.Tag);
                    break;
                case eToolBarEventsOperations.EventsRetention:
                    // Tag holds the new retention value; it is stored in the field and written
                    // back to the user preferences.
                    eventsRetentionPeriod = Convert.ToInt32(e.OperationInfo.Tag);
                    manager.Engine.ConfigurationManager.PrivateConfig.UserPreferences.EventsRetentionPeriod = eventsRetentionPeriod;
                    break;
                case eToolBarEventsOperations.Settings:
                    OnEventsSettings();
                    break;
                case eToolBarEventsOperations.Filter:
                    OnEventsFilter();
                    break;
                case eToolBarEventsOperations.FrequentEventsFilter:
                    OnFrequnetEventsFilter();
                    break;
                case eToolBarEventsOperations.FilterOut:
                    break;
            }
        }
        
        /// <summary>
        /// The current layout is saved first so the dialog starts from what the grid shows; the
        /// dialog result is not checked, and the chosen visibility is applied whenever the
        /// repository reports a change.
        /// </summary>
        public void ShowEditColumnsDialog(eEntityType eType)
        {
            try
            {
                string table = ZalriVioSchema.EntityTypeToAssociatedTableName(eType);
                UpdateColsLayoutSettings();


                using (frmChooseColumns frmColumns = new frmChooseColumns())
                {
                    frmColumns.Init(this.manager.Engine, table, null);
                    // The dialog title comes from the selected rows' title, not from the table
                    // name used for the data.
                    frmColumns.Text = ZalriVioSchema.TableNameToUITableDisplayName(SelectedRows.sTitle) + " Columns";
                    frmColumns.ShowDialog();
                    TableLayoutDescriptor descriptor;
                    // For the Computers table the selection is not applied, so the grid is not
                    // invalidated.
                    if (table != "Computers")// do not support pourpse
                        if (this.manager.Engine.PresetsManager.ApplyVisibilityChangesOnRepository(table, frmColumns.SelectedPreset.VisibleCols, frmColumns.ResetToDefaults,out descriptor, frmColumns.SelectedPreset.PresetName))
                        {
                            this.InvalidateTableDescriptor(descriptor, true);
                        }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including in the dialog or the repository, ends in an error message
                // box rather than an exception.
                MessageBoxEx.Show("Error on choose columns in events view.\r\n".ConcatWith(ex.GetRecursiveException()),
                    "Error on choose columns", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Opens the filter manager dialog directly on its frequent event filter page.
        /// </summary>
        void OnFrequnetEventsFilter()
        {
            using (paConsole.UI.Dialogs.EventLogFilterManagerDialog dlg = new paConsole.UI.Dialogs.EventLogFilterManagerDialog())
            {
                dlg.Init(this.manager);
                dlg.ShowFrequestEventFilter();
            }
        }

        /// <summary>
        /// Opens the full filter manager dialog modally; the dialog is disposed on close.
        /// </summary>
        void OnEventsFilter()
        {
            using(paConsole.UI.Dialogs.EventLogFilterManagerDialog dlg = new paConsole.UI.Dialogs.EventLogFilterManagerDialog())
            {
                dlg.Init(this.manager);
                dlg.ShowDialog();
            }
        }

        void OnEventsSettings()
        {

        }

        /// <summary>
        /// Removes the selected event records from the view through the controller, in one batch
        /// call.
        /// </summary>
        void OnClear()
        {
            // The selection is copied into an array first, so the loop walks a fixed list.
            paSelectedRow[] selectedRowArr = new paSelectedRow[this.SelectedRows.Count];
            this.SelectedRows.CopyTo(selectedRowArr, 0);

            


            List<paEventRecord> lstEvents = new List<paEventRecord>(); 
            foreach (paSelectedRow row in selectedRowArr)
            {
                try
                {
                    paEventRecord eventRecord = row.CachedRecord as paEventRecord;
                    // Rows whose cached record is not a paEventRecord or is already disposed are
                    // skipped; a failure on one row is traced and the loop goes on.
                    if (eventRecord == null || eventRecord.IsDisposed) continue;
                    if (eventRecord != null) lstEvents.Add(eventRecord);
                }
                catch (Exception e)
                {
                    sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error,
                                     "EventLogControl",
                                     0,
                                     "Error occurred while clearing selected events.\r\n{0}",
                                     sxDebug.GetRecursiveException(e));
                }
            }

            // With nothing usable selected, the controller is not called at all.
            if (lstEvents.Count == 0)
            { 
                return;
            }
            eventLogController.RemoveEventEntries(lstEvents);
        }

        /// <summary>
        /// Calls the parameterless RemoveEventEntries overload, as against OnClear, which passes
        /// only the selected records.
        /// </summary>
        void OnClearAll()
        {
            eventLogController.RemoveEventEntries();
        }

        /// <summary>
        /// Creates one counter per entry type, each tied to its toolbar button; the hidden
        /// Information and Success Audit buttons get counters too.
        /// </summary>
        void init_rowFilters()
        {
            types.Add(paELEntryType.Error, new GPE(paELEntryType.Error, btnError));
            types.Add(paELEntryType.Warning, new GPE(paELEntryType.Warning, btnWarnings));
            types.Add(paELEntryType.Information, new GPE(paELEntryType.Information, btnInformation));
            types.Add(paELEntryType.SuccessAudit, new GPE(paELEntryType.SuccessAudit, btnSucessAudit));
            types.Add(paELEntryType.FailureAudit, new GPE(paELEntryType.FailureAudit, btnFailureAudit));
        }

        /// <summary>
        /// Sets up the EntryType filter; the two descriptors in RecordFilters are AND-ed, and the
        /// conditions inside this one are OR-ed.
        /// </summary>
        void init_Descriptor()
        {
            descriptor.Name = "EntryType";
            oGrid.TableDescriptor.Columns["EntryType"].AllowFilter = true;
            oGrid.TableDescriptor.RecordFilters.Add(descriptor);
            oGrid.TableDescriptor.RecordFilters.LogicalOperator = FilterLogicalOperator.And;

            conditionError.CompareOperator = FilterCompareOperator.Equals;
            conditionError.CompareValue = new CalnoRix.ZalriVio.Client.paELEntryType(paEventLogEntryType.Error);

            conditionWarnings.CompareOperator = FilterCompareOperator.Equals;
            conditionWarnings.CompareValue = new CalnoRix.ZalriVio.Client.paELEntryType(paEventLogEntryType.Warning);

            conditionSuccess.CompareOperator = FilterCompareOperator.Equals;
            conditionSuccess.CompareValue = new CalnoRix.ZalriVio.Client.paELEntryType(paEventLogEntryType.SuccessAudit);

            conditionFailure.CompareOperator = FilterCompareOperator.Equals;
            conditionFailure.CompareValue = new CalnoRix.ZalriVio.Client.paELEntryType(paEventLogEntryType.FailureAudit);

            conditionInformation.CompareOperator = FilterCompareOperator.Equals;
            conditionInformation.CompareValue = new CalnoRix.ZalriVio.Client.paELEntryType(paEventLogEntryType.Information);

            
            // A condition comparing to -1 stays in the list for good, so unchecking every type
            // button never leaves the descriptor empty; at start only this and conditionError are
            // present.
            FilterCondition tempCondition = new FilterCondition();
            tempCondition.CompareOperator = FilterCompareOperator.Equals;
            tempCondition.CompareValue = -1;
            descriptor.Conditions.Add(tempCondition);
            descriptor.Conditions.Add(conditionError);
            descriptor.LogicalOperator = FilterLogicalOperator.Or;

            InitRULEtABLEColumnFilter();
        }
        /// <summary>
        /// Adds the RuleId filter with a single equality test against 0L; since the record filters
        /// are AND-ed, only rows whose RuleId equals zero pass.
        /// </summary>
        void InitRULEtABLEColumnFilter()
        {
            ruleIdDescriptor.Name = "RuleId";
            oGrid.TableDescriptor.Columns["RuleId"].AllowFilter = true;
            ruleIdCondition.CompareOperator = FilterCompareOperator.Equals;
            ruleIdCondition.CompareValue = 0L;
            ruleIdDescriptor.Conditions.Add(ruleIdCondition);
            ruleIdDescriptor.LogicalOperator = FilterLogicalOperator.Or;
            oGrid.TableDescriptor.RecordFilters.Add(ruleIdDescriptor);
        }

        /// <summary>
        /// Only column header and group caption cells that have a column are styled: centred
        /// vertically, left-aligned and read-only; record cells keep their own style.
        /// </summary>
        protected override void QueryCellStyleInfo(object sender, GridTableCellStyleInfoEventArgs e)
        {
            if ((e.TableCellIdentity.TableCellType != GridTableCellType.ColumnHeaderCell &&
                 e.TableCellIdentity.TableCellType != GridTableCellType.GroupCaptionCell) || e.TableCellIdentity.Column == null)
                return;

            e.Style.VerticalAlignment = GridVerticalAlignment.Middle;
            e.Style.HorizontalAlignment = GridHorizontalAlignment.Left;
            e.Style.ReadOnly = true;
            // do not Add Sort Icons to events table
        }

        /// <summary>
        /// Returning true for every cell routes painting to PaintGridCell, which itself decides
        /// which cells to draw.
        /// </summary>
        protected override bool HasCustomPaint(GridTableControlDrawCellEventArgs e)
        {
            return true;
        }

        /// <summary>
        /// Only cells whose value is a paELEntryType get custom drawing; other cells return without
        /// cancelling, so their normal drawing goes ahead.
        /// </summary>
        protected override void PaintGridCell(GridTableControlDrawCellEventArgs e, GridTableCellStyleInfo style, CalnoRix.ZalriVio.Client.Records.paRecord record, int colIndex, object value)
        {
            CalnoRix.ZalriVio.Client.paELEntryType type = value as CalnoRix.ZalriVio.Client.paELEntryType;
            if (type == null)
                return;

            // The image is looked up by the type's integer value in the map built by init_images;
            // a null entry leaves the cell to default drawing.
            Image img = ImageMaps[type.ToInt()];
            if (img == null)
                return;

            Graphics g = e.Inner.Graphics;
            Rectangle bounds = e.Inner.Bounds;

            // The fill and the image stay inside the cell's border margins, so the borders drawn
            // by the grid are not painted over.
            bounds = GridMargins.RemoveMargins(bounds, style.BorderMargins.ToMargins());

            using (Brush backBrush = new SolidBrush(style.BackColor))
                g.FillRectangle(backBrush, bounds);

            bounds = Center(bounds, img.Size);
            g.DrawImage(img, bounds);

            // Cancelling the draw event stops the grid from drawing this cell over the background
            // and icon drawn here.
            e.Inner.Cancel = true;
        }
        /// <summary>
        /// Centres a box of the given size in rect, clamped so it never starts before or extends
        /// past rect. Example: a 100 by 40 cell and a 16 by 16 image give offsets 42 and 12 and a
        /// 16 by 16 box; a 10-pixel-wide cell gives offset 0 and width 10, so DrawImage shrinks the
        /// image.
        /// </summary>
        private Rectangle Center(Rectangle rect, Size size)
        {
            int offsetX = (rect.Width - size.Width) / 2;
            int offsetY = (rect.Height - size.Height) / 2;

            offsetX = Math.Max(0, offsetX);
            offsetY = Math.Max(0, offsetY);

            return new Rectangle(rect.X + offsetX, rect.Y + offsetY, Math.Min(rect.Width, size.Width), Math.Min(rect.Height, size.Height));
        }

        /// <summary>
        /// Opens the details form on the double-clicked row, with an iterator over the grid and
        /// current view model; any exception is swallowed without a trace.
        /// </summary>
        protected override void oGrid_TableControlCellDoubleClick(object sender, GridTableControlCellClickEventArgs e)
        {
            try
            {
                RecordIterator iter = new RecordIterator(oGrid, e.Inner.RowIndex, CurrentViewModel);
                using (frmEventLogDetails frm = new frmEventLogDetails())
                {
                    frm.ShowDetalis(iter);
                }
            }
            catch (Exception) { }
        }

        protected override void OnSourceListListChanged(TableListChangedEventArgs e)
        {
        }

        #region EventAndButtonsHandlers
        /// <summary>
        /// Each type button only passes its condition and new state on; AdjustConditionCount does
        /// the filter change.
        /// </summary>
        void btnError_CheckedChanged(object sender, EventArgs e)
        {
            AdjustConditionCount(conditionError, btnError.Checked);
        }

        void btnWarnings_CheckedChanged(object sender, EventArgs e)
        {
            AdjustConditionCount(conditionWarnings, btnWarnings.Checked);
        }

        void btnInformation_CheckedChanged(object sender, EventArgs e)
        {
            AdjustConditionCount(conditionInformation, btnInformation.Checked);
        }

        void btnFailureAudit_CheckedChanged(object sender, EventArgs e)
        {
            AdjustConditionCount(conditionFailure, btnFailureAudit.Checked);
        }

        void btnSucessAudit_CheckedChanged(object sender, EventArgs e)
        {
            AdjustConditionCount(conditionSuccess, btnSucessAudit.Checked);
        }

        /// <summary>
        /// Idempotent: when the button state already matches the condition's presence, nothing
        /// changes, so repeated or redundant CheckedChanged events never add duplicates or remove a
        /// missing condition.
        /// </summary>
        void AdjustConditionCount(FilterCondition condition, bool isChecked)
        {
            bool containCondition = descriptor.Conditions.Contains(condition);

            if (isChecked == containCondition)
                return;

            if (isChecked)
                descriptor.Conditions.Add(condition);
            else descriptor.Conditions.Remove(condition);
        }

        #endregion

        /// <summary>
        /// Instead of suggested drill-down actions, refreshes the Search In submenu and always
        /// reports true.
        /// </summary>
        protected override bool AddDynamicContextMenu( List<SuggestedDrillDownEventArgs> potentialActions= null, eEntityType recordEntityType= eEntityType.None)
        {
            UpdateEventsSearcher();
            return true;
        }

        /// <summary>
        /// Builds the view's fixed context menu items after the base ones; the image indices refer
        /// to the key order set on contextMenuImageList in InitializeComponent, so both must change
        /// together.
        /// </summary>
        protected override void AddFixContextMenuItems()
        {
            base.AddFixContextMenuItems();
            menuItemAddToFilter = new ToolStripMenuItem();
            menuItemAddToFilter.Name = "addToFilterInContextMenuItem";
            menuItemAddToFilter.Size = new System.Drawing.Size(153, 22);
            menuItemAddToFilter.Text = "Add to filter";
            menuItemAddToFilter.Visible = true;
            menuItemAddToFilter.Image = contextMenuImageList.Images[0];//Properties.Resources.search_filter
            menuItemAddToFilter.Click += new EventHandler(menuItemAddToFilter_Click);
            contextMenuStrip1.Items.Add(menuItemAddToFilter);

            menuItemRemoveSelected = new ToolStripMenuItem();
            menuItemRemoveSelected.Name = "ClearSelectedContextMenuItem";
            menuItemRemoveSelected.Size = new System.Drawing.Size(153, 22);
            menuItemRemoveSelected.Text = "Remove from this view";
            menuItemRemoveSelected.Visible = true;
            menuItemRemoveSelected.Image = contextMenuImageList.Images[1];//Properties.Resources.Clear_32  
            menuItemRemoveSelected.Click += new EventHandler(menuItemRemoveSelected_Click);
            contextMenuStrip1.Items.Add(menuItemRemoveSelected);

            // Search In has no click handler of its own; its sub-items are built by
            // UpdateEventsSearcher.
            menuItemSearchInX = new ToolStripMenuItem();
            menuItemSearchInX.Name = "SearchIn";
            menuItemSearchInX.Size = new System.Drawing.Size(153, 22);
            menuItemSearchInX.Text = "Search In";
            menuItemSearchInX.Visible = true;
            menuItemSearchInX.Image = contextMenuImageList.Images[2];//Properties.Resources.SearchEvent_16 
            contextMenuStrip1.Items.Add(menuItemSearchInX);

            menuItemRemoteDesktop = new ToolStripMenuItem();
            menuItemRemoteDesktop.Name = "RemoteDesktopContextMenuItem";
            menuItemRemoteDesktop.Size = new System.Drawing.Size(153, 22);
            menuItemRemoteDesktop.Text = "Remote Desktop to machine";
            menuItemRemoteDesktop.Visible = true;
            menuItemRemoteDesktop.Image = contextMenuImageList.Images[5];//Properties.Resources.RDP   
            menuItemRemoteDesktop.Click += new EventHandler(menuItemRemoteDesktop_Click);
            contextMenuStrip1.Items.Add(menuItemRemoteDesktop);

            menuItemEventViewerRemotely = new ToolStripMenuItem();
            menuItemEventViewerRemotely.Name = "EventViewerRemotelyItem";
            menuItemEventViewerRemotely.Size = new System.Drawing.Size(153, 22);
            menuItemEventViewerRemotely.Text = "Launch Event Viewer";
            menuItemEventViewerRemotely.Visible = true;
            menuItemEventViewerRemotely.Image = contextMenuImageList.Images[6];
            menuItemEventViewerRemotely.Click += new EventHandler(menuItemEventViewerRemotely_Click);
            contextMenuStrip1.Items.Add(menuItemEventViewerRemotely);

            menuItemNewTrigger = new ToolStripMenuItem();
            menuItemNewTrigger.Name = "AddNewTriggerItem";
            menuItemNewTrigger.Size = new System.Drawing.Size(153, 22);
            menuItemNewTrigger.Text = "Add Trigger";
            menuItemNewTrigger.Visible = true;
            menuItemNewTrigger.Image = contextMenuImageList.Images[7];
            // The permission check runs before the item joins the menu, so it appears already
            // enabled or disabled.
            menuItemNewTrigger.Click += new EventHandler(menuItemNewTrigger_Click);

            check_allowOperations();
            contextMenuStrip1.Items.Add(menuItemNewTrigger);
        }

        /// <summary>
        /// Acts only with exactly one row selected; the record is passed on even when the cast
        /// gives null, and the failure that follows is caught in OnTriggerAdd.
        /// </summary>
        void menuItemNewTrigger_Click(object sender, EventArgs e)
        {
            try
            {
                if (SelectedRows.Count != 1) return;

                paEventRecord erecord = SelectedRows[0].CachedRecord as paEventRecord;
                OnTriggerAdd(erecord);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Error during add trigger operation ", ex.GetRecursiveException());
            }
        }

        /// <summary>
        /// Prepares a trigger config for the Events table whose filter matches the record's event
        /// ID, log name, source and entry type, then opens the settings dialog on Manage Triggers
        /// with it; failures are shown in a message box.
        /// </summary>
        internal void OnTriggerAdd(paEventRecord selectedRecord)
        {
            try
            {
                IncidentTriggerConfig itc = new IncidentTriggerConfig();
               // Root node of the filter tree; the four child nodes below each hold one
               // "name=value" test, for example "EventID=1000" for a record with EventID 1000.
               FilterNodeDescriptor fields = new FilterNodeDescriptor(
                    0,
                    0,
                    true,
                    string.Empty,
                    false);

               fields.Childrens.Add(new FilterNodeDescriptor(
                   0,
                   0,
                   false,
                   string.Format("{0}={1}",
                   "EventID",
                   selectedRecord.EventID),
                   false));

               fields.Childrens.Add(new FilterNodeDescriptor(
                   0,
                   0,
                   false,
                   string.Format("{0}={1}",
                   "Log",
                   selectedRecord.sLogName),
                   false));

               fields.Childrens.Add(new FilterNodeDescriptor(
                   0,
                   0,
                   false,
                   string.Format("{0}={1}",
                   "Source",
                   selectedRecord.Source),
                   false));

               fields.Childrens.Add(new FilterNodeDescriptor(
                   0,
                   0,
                   false,
                   string.Format("{0}={1}",
                   "EntryType",
                   selectedRecord.EntryType),
                   false));

               // The XML of the node tree becomes the trigger's filter text.
               itc.ChangeTableName("Events");
               itc.Filter = fields.ToXml();
               itc.TriggerType = 6;

               
               // When ADMFactory reports all settings disabled, the trigger config is built but no
               // dialog opens.
               if(CalnoRix.Core.ADM.ADMFactory.IsAllSettingsDisabled() == true)
                    return;

               // add new trigger dialog
               using (paConsole.UI.Dialogs.ZalriVioSettingsDialog dlg = new paConsole.UI.Dialogs.ZalriVioSettingsDialog())
               {
                   
                   dlg.Init(this.engine,
                   UI.Dialogs.SettingsType.ManageTriggers, 
                   itc);

                   System.Diagnostics.Trace.WriteLine("Num of Selected : " + dlg.GetNumOfSelectedItems().ToString());

                   dlg.ShowDialog();
               }
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show(("Error during open settings dialog. " + ex.GetRecursiveException()), "ZalriVio",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // if user has no permissions to add trigger, the menu item is disabled
        void check_allowOperations()
        {
            // When QueueSafeInvoke returns true this call returns at once, before evaluating or
            // touching the menu item.
            if (CalnoRix.General.sxGeneralHelper.QueueSafeInvoke(this))
                return;
            bool bResult = false;
            // Permission is granted when evaluation returns without throwing; any exception leaves
            // bResult false, so Add Trigger is disabled.
            try
            {
                SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(_oEngine.FolderTree.RootFolder.SecurableRecord, TriggersPolicyId, null, null);
                bResult = true;
            }
            catch (EvaluationFailedException ex)
            {
                log.Error("Unexpected error occurred.\r\n".ConcatWith(sxEventLog.GetExceptionDescription(ex)));
            }
            catch (Exception e)
            {
                log.ErrorFormat("Unexpected error occurred during add machines permission evaluation.\r\n".ConcatWith(e.GetRecursiveException()));
            }

            menuItemNewTrigger.Enabled = bResult;
        }

        /// <summary>
        /// Starts eventvwr through the secure process runner with the selected record's machine
        /// name as its argument; errors are traced only.
        /// </summary>
        void menuItemEventViewerRemotely_Click(object sender, EventArgs e)
        {
            try
            {
                if (SelectedRows.Count != 1) return;

                paEventRecord erecord = SelectedRows[0].CachedRecord as paEventRecord;
                String sMachineName = erecord.MachineName;

                libSecureProcessRunner.SecureProcessRunner.InvokeStaticStartProcess("eventvwr", sMachineName);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Error during open remote event viewer. ", ex.GetRecursiveException());
            }
        }

        /// <summary>
        /// Switches the manager to the RDP view for the machine of the one selected record.
        /// </summary>
        void menuItemRemoteDesktop_Click(object sender, EventArgs e)
        {
            try 
            {
                
                if (manager == null || SelectedRows.Count != 1) return;
                paEventRecord erecord = SelectedRows[0].CachedRecord as paEventRecord;
                String sMachineName = erecord.MachineName;

                manager.SwitchToView(CalnoRix.ZalriVio.Client.Enums.eUserView.RDP, sMachineName);
            }
            catch(Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Error during switch to RDP Viewer. ", ex.GetRecursiveException());
            }
        }

        /// <summary>
        /// Gets or sets the event log search collection.
        /// </summary>
        public UserManagement.EventSearcher.EventSearchCollection EventSearchCollection
        {
            get { return eventSearchCollection; }
            set { eventSearchCollection = value; }
        }


        /// <summary>
        /// Sets item availability from the selection count and cancels opening when no item is left
        /// available.
        /// </summary>
        protected override void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            base.contextMenuStrip1_Opening(sender, e);

            if (menuItemAddToFilter != null)
                menuItemAddToFilter.Available = SelectedRows.Count == 1;
            if (menuItemRemoveSelected != null)
                menuItemRemoveSelected.Available = SelectedRows.Count > 0;
            if (menuItemSearchInX != null)
                menuItemSearchInX.Available = SelectedRows.Count == 1 && EventSearchCollection != null && EventSearchCollection.Count > 0;

            // These three need exactly one selected row, like Add to filter; Remove needs at least
            // one and Search In also needs a non-empty search collection.
            menuItemEventViewerRemotely.Available = menuItemRemoteDesktop.Available = menuItemNewTrigger.Available = SelectedRows.Count == 1;

            try
            {
                // Cast throws if the strip holds anything other than a ToolStripMenuItem, for
                // example a separator; the catch then cancels opening and logs the error.
                if (!contextMenuStrip1.Items.Cast<ToolStripMenuItem>().Any(item => item.Available))
                    e.Cancel = true;
            }
            catch (Exception ex)
            {
                e.Cancel = true;
                log.Error("Can't open context menu strip: " + ex);
            }
        }


        /// <summary>
        /// Rebuilds the Search In submenu from the manager's current search collection, one item
        /// per search entry.
        /// </summary>
        void UpdateEventsSearcher()
        {
            UserManagement.EventSearcher.EventSearchCollection esc = manager.GetEventSearchCollection();

            // A reference check: the submenu is rebuilt only when the manager returns a different
            // collection instance.
            if (esc == EventSearchCollection)
                return;

            
            // The old items are cleared before the null test, so a null collection leaves Search
            // In empty and the opening handler then hides it.
            menuItemSearchInX.DropDownItems.Clear();

            EventSearchCollection = esc;

            if (EventSearchCollection == null)
                return;

            // Each item keeps the search code in Tag for downMenu_Click; an entry that fails, for
            // example on its image bytes, is skipped and the rest are still added.
            foreach (UserManagement.EventSearcher.EventSearchItem e in EventSearchCollection)
            {
                try
                {
                    ToolStripMenuItem item = new ToolStripMenuItem();
                    item.Name = e.sEventSearchCode;
                    item.Tag = e.sEventSearchCode;
                    item.Size = new System.Drawing.Size(153, 22);
                    item.Text = e.sEventSearchCapture;
                    item.Visible = true;
                    item.Image = e.GetImageFromByteArr();
                    item.Click += new EventHandler(downMenu_Click);
                    menuItemSearchInX.DropDownItems.Add(item);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("Error during add event search to ToolStripMenu. " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Opens the online help dialog for the selected record with the clicked item's search
        /// code.
        /// </summary>
        void downMenu_Click(object sender, EventArgs e)
        {
            try
            {
                if (SelectedRows.Count != 1) return;
                paSelectedRow curPaSelectRow = SelectedRows[0];

                ToolStripMenuItem item = sender as ToolStripMenuItem;
                if (item == null) return;

                paEventRecord paER = curPaSelectRow.CachedRecord as paEventRecord;

                // The base URL is read from LinksManager and stored on the collection before each
                // search, then passed to the dialog.
                EventSearchCollection.sEventSearchServiceBaseUrl = CalnoRix.ZalriVio.Client.LinksManager.EventSearcherUrl;

                paConsole.UI.Dialogs.frmEventViewerOnlineHelp.ShowDialog(
                    EventSearchCollection.sEventSearchServiceBaseUrl,
                    item.Tag.ToString(),
                    paER);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Error during OpenSearch for event. " + ex.GetRecursiveException());
            }
        }

        /// <summary>
        /// Same action as the Clear toolbar operation.
        /// </summary>
        void menuItemRemoveSelected_Click(object sender, EventArgs e)
        {
          
            OnClear();

        }

        /// <summary>
        /// Opens the add-filter dialog for the one selected event and, on OK with a non-null
        /// filter, stores it as an include filter in the private configuration and has the
        /// controller apply the updated filter settings.
        /// </summary>
        void menuItemAddToFilter_Click(object sender, EventArgs e)
        {
            if (SelectedRows.Count != 1)
                return;

            try
            {
                paEventRecord paEvr = SelectedRows[0].CachedRecord as paEventRecord;
                if (paEvr == null)
                    return;

                using (paConsole.UI.Dialogs.EventLogFilterAddOrEditDialog dlg = new paConsole.UI.Dialogs.EventLogFilterAddOrEditDialog())
                {
                    if (dlg.ShowAddFilterEntryDialog(paEvr) == DialogResult.OK)
                    {
                        paEventLogEntryFilter filterIn = dlg.GetFilter();
                        if (filterIn != null)
                        {
                            PrivateConfigMngr privateConfig = this.manager.Engine.ConfigurationManager.PrivateConfig;

                            privateConfig.EventLogFilter.AddFilterIn(filterIn);

                            // Fetches the controller from the engine again here rather than using
                            // the field, and skips ApplySettings when none is registered.
                            IEventLogController eventLogController = this.manager.Engine.GetProvider<IEventLogController>();
                            if (eventLogController != null)
                                eventLogController.ApplySettings(privateConfig.EventLogFilter);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("An error occurred while trying to add event log filter from context menu.\r\n".ConcatWith(sxEventLog.GetExceptionDescription(ex)));
            }
        }
        #region Test
        /// <summary>
        /// Visible entry count from the controller; any exception, including a null controller
        /// before Init, gives 0.
        /// </summary>
        public int EventsCount
        {
            get
            {
                try
                {
                    return eventLogController.VisibleCount;
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }
        #endregion

        #region EventsCountChanged event
        /// <summary>
        /// Lock-free event accessors: each loop reads the delegate, builds the combined or reduced
        /// one, and swaps it in with Interlocked.CompareExchange only if the field still holds what
        /// was read, retrying when another thread changed it in between.
        /// </summary>
        public event System.EventHandler EventsCountChanged
        {
            add
            {
                System.EventHandler System_EventHandler = _fireEventCountsChanged;
                System.EventHandler CompareExchange;
                do
                {
                    CompareExchange = System_EventHandler;
                    System_EventHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref _fireEventCountsChanged,
                                               (System.EventHandler) System.Delegate.Combine(CompareExchange, value),
                                               CompareExchange);
                } while (!ReferenceEquals(System_EventHandler, CompareExchange));
            }
            remove
            {
                System.EventHandler System_EventHandler = _fireEventCountsChanged;
                System.EventHandler CompareExchange;
                do
                {
                    CompareExchange = System_EventHandler;
                    System_EventHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref _fireEventCountsChanged,
                                               (System.EventHandler) System.Delegate.Remove(CompareExchange, value),
                                               CompareExchange);
                } while (!ReferenceEquals(System_EventHandler, CompareExchange));
            }
        }

        /// <summary>
        /// Raises EventsCountChanged with this control as sender, only when a handler is attached.
        /// </summary>
        private void FireEventCountsChanged()
        {
            if (_fireEventCountsChanged != null)
                _fireEventCountsChanged(this, EventArgs.Empty);
        }
        #endregion

        #region Timer handler
        void timerCheckProgressbarStatus_Tick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Every tick of the five-second counter timer refreshes the type counters.
        /// </summary>
        void _autoCheckEventsCountTimer_Tick(object sender, EventArgs e)
        {
            CheckEventsCounters();
        }

        /// <summary>
        /// Escape in the filter box returns focus to the grid.
        /// </summary>
        void oGridFilter_EscapePressed(object sender, EventArgs e)
        {
            this.oGrid.Focus();
        }

        #region Types Counter cnotrollers
        /// <summary>
        /// Visible entry counts per type from the controller, keyed by the same int values as
        /// types.
        /// </summary>
        Dictionary<int, int> GetEventTypeCounts()
        {
            return eventLogController.GetVisibleEventTypeCounts();
        }

        /// <summary>
        /// Compares each counter with the controller's count and updates only those that differ,
        /// then raises EventsCountChanged once if any changed.
        /// </summary>
        void CheckEventsCounters()
        {
            // update only the counters that changed, otherwise
            // a lot of counter updates can cause the UI to stack.
            bool isCounterChanged = false;

            Dictionary<int, int> entryTypeDictCounters = GetEventTypeCounts();

            foreach (KeyValuePair<int, GPE> typeKvp in types)
            {
                GPE counter = typeKvp.Value;
                int entryTypeId = typeKvp.Key;
                int entryCount = 0;
                // A type missing from the controller's dictionary counts as 0. Example: counts
                // {Error: 3} with a Warnings counter at 2 updates Errors to 3 and Warnings to 0,
                // then raises the event once.
                entryTypeDictCounters.TryGetValue(entryTypeId, out entryCount);

                if (entryCount == counter.Count)
                    continue; // this type of entry was not changed

                isCounterChanged = true;
                counter.UpdateImplicit(entryCount);
            }

            if (isCounterChanged)
                FireEventCountsChanged();
        }
        #endregion
        #endregion

        /// <summary>
        /// With a non-empty log list every counter switches to its plain caption; with null or an
        /// empty list every counter shows its count in brackets.
        /// </summary>
        public void ClearCounters(List<string> logs)
        {
            bool clearLogs = logs != null && logs.Count > 0;

            foreach (KeyValuePair<int, GPE> entry in types)
                if (!clearLogs)
                    entry.Value.Unchecked();
                else entry.Value.Checked();
        }
        #region GroupedPagerEntry
        /// <summary>
        /// Pairs one entry type with its toolbar button and keeps the caption in step: in the
        /// checked state the caption is the bare text, otherwise it is the text followed by the
        /// count in brackets, for example "Errors (7)".
        /// </summary>
        class GPE
        {
            private const int typeInformation = paELEntryType.Information;
            private const int typeWarning = paELEntryType.Warning;
            private const int typeError = paELEntryType.Error;
            private const int typeSucessAudit = paELEntryType.SuccessAudit;
            private const int typeFailureAudit = paELEntryType.FailureAudit;

            int type;
            int count;
            string baseText;
            ButtonItem btn;
            bool isChecked;

            /// <summary>
            /// The caption text is set only for the five known entry types; any other type leaves
            /// Text null.
            /// </summary>
            public GPE(int eventType, ButtonItem btn)
            {
                this.Type = eventType;
                this.Button = btn;

                switch (eventType)
                {
                    case GPE.typeInformation:
                        this.Text = "Information";
                        break;
                    case GPE.typeWarning:
                        this.Text = "Warnings";
                        break;
                    case GPE.typeError:
                        this.Text = "Errors";
                        break;
                    case GPE.typeSucessAudit:
                        this.Text = "Success Audit";
                        break;
                    case GPE.typeFailureAudit:
                        this.Text = "Failure Audit";
                        break;
                }

            }

            // type
            public int Type
            {
                get { return this.type; }
                set { this.type = value; }
            }

            // count
            public int Count
            {
                get { return this.count; }
                set { this.count = value; }
            }

            // text
            public String Text
            {
                get { return this.baseText; }
                set { this.baseText = value; }
            }

            public ButtonItem Button
            {
                get { return this.btn; }
                set { this.btn = value; }
            }

            /// <summary>
            /// Only switches to the plain caption; Count is kept, so Unchecked can show it again.
            /// </summary>
            public void Checked()
            {
                isChecked = true;
                Button.Text = Text;
            }

            public void Unchecked()
            {
                isChecked = false;
                Button.Text = Text + " (" + Count.ToString() + ")";
            }

            /// <summary>
            /// Sets Count to the given value and redraws the caption by the current state;
            /// CheckEventsCounters calls it only when the value differs.
            /// </summary>
            public void UpdateImplicit(int count)
            {
                this.Count = count;
                if (isChecked)
                    Button.Text = this.Text;
                else Button.Text = this.Text + " (" + this.Count.ToString() + ")";
            }

            /// <summary>
            /// Raises Count by one and redraws the caption in the current state.
            /// </summary>
            public void IncCountImplicit()
            {
                Count++;
                if (isChecked)
                    Button.Text = this.Text;
                else Button.Text = this.Text + " (" + Count.ToString() + ")";
            }

            public void IncCountImplicit(int count)
            {
                Count += count;
                if (isChecked)
                    Button.Text = this.Text;
                else Button.Text = this.Text + " (" + Count.ToString() + ")";
            }

            /// <summary>
            /// Lowers Count by one with no lower bound, as against the overload taking a count, and
            /// redraws the caption.
            /// </summary>
            public void DecCountImplicit()
            {
                Count--;
                if (isChecked)
                    Button.Text = this.Text;
                else Button.Text = this.Text + " (" + Count.ToString() + ")";
            }

            /// <summary>
            /// Lowers Count and clamps it at zero. Example: Count 3 and count 5 give 0, not -2.
            /// </summary>
            public void DecCountImplicit(int count)
            {
                Count -= count;
                if (Count < 0)
                    Count = 0;

                if (isChecked)
                    Button.Text = this.Text;
                else Button.Text = this.Text + " (" + Count.ToString() + ")";
            }

            /// <summary>
            /// Zeroes Count and shows the bare text whatever the checked state, which is kept for
            /// later updates.
            /// </summary>
            public void Clear()
            {
                this.Count = 0;
                Button.Text = this.Text;
            }
        }
        #endregion
        #region Export Feature
        /// <summary>
        /// Describes the current view for export: hidden filter, view model state or "N/A" when
        /// there is no model, and the entry type conditions as text.
        /// </summary>
        public EventsViewInfo GetEventsView()
        {
            StringBuilder typesFiltersBuilder = new StringBuilder();
            
            // Each condition's value is written with spaces around it and followed by the
            // operator. Example: the -1 condition and one type condition give " -1 Or <type> Or",
            // and the trim below drops the final "Or".
            string operator_ = descriptor.LogicalOperator.ToString();
            foreach (System.Object operand in descriptor.Conditions)
                typesFiltersBuilder.AppendFormat(" {0} ", (operand as FilterCondition).CompareValue).Append(operator_);

            // The trailing operator is removed only when the text is longer than it; with no
            // conditions the text stays empty.
            if (typesFiltersBuilder.Length > operator_.Length)
                typesFiltersBuilder.Length = typesFiltersBuilder.Length - operator_.Length;

            return new EventsViewInfo()
            {
                HiddenFilter = base.sHiddenFilter,
                ModelState = CurrentViewModel == null ? "N/A" : CurrentViewModel.State,
                TypeFilter = typesFiltersBuilder.ToString()
            };
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Disposes the designer container, which holds the timers and the image list, before the
        /// base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the counter timer ticks every 5000 ms, the Information and Success
        /// Audit buttons start hidden though their conditions still work, and the image list key
        /// order fixes the indices used by AddFixContextMenuItems.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucEvents));
            this.bar1 = new DevComponents.DotNetBar.Bar();
            this.oGridFilter = new FlatGridFilterControl();
            this.btnError = new DevComponents.DotNetBar.ButtonItem();
            this.btnWarnings = new DevComponents.DotNetBar.ButtonItem();
            this.btnInformation = new DevComponents.DotNetBar.ButtonItem();
            this.btnFailureAudit = new DevComponents.DotNetBar.ButtonItem();
            this.btnSucessAudit = new DevComponents.DotNetBar.ButtonItem();
            this.timerCheckProgressbarStatus = new System.Windows.Forms.Timer(this.components);
            this.contextMenuImageList = new System.Windows.Forms.ImageList(this.components);
            this._autoCheckEventsCountTimer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.oGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bar1)).BeginInit();
            this.bar1.SuspendLayout();
            this.SuspendLayout();
            // 
            // oGrid
            // 
            this.oGrid.Appearance.AnyRecordFieldCell.VerticalAlignment = GridVerticalAlignment.Middle;
            this.oGrid.ChildGroupOptions.ShowColumnHeaders = true;
            this.oGrid.Location = new System.Drawing.Point(1, 26);
            this.oGrid.Size = new System.Drawing.Size(699, 134);
            this.oGrid.TableDescriptor.AllowEdit = false;
            this.oGrid.TableDescriptor.AllowNew = false;
            this.oGrid.TableDescriptor.AllowRemove = false;
            this.oGrid.TableDescriptor.Appearance.AnyCell.ReadOnly = true;
            this.oGrid.TableDescriptor.Appearance.AnyRecordFieldCell.AutoSize = true;
            this.oGrid.TableDescriptor.Appearance.AnyRecordFieldCell.CellType = "TextBox";
            this.oGrid.TableDescriptor.Appearance.AnyRecordFieldCell.HorizontalAlignment = GridHorizontalAlignment.Left;
            this.oGrid.TableDescriptor.Appearance.AnyRecordFieldCell.TextColor = System.Drawing.SystemColors.ControlText;
            this.oGrid.TableDescriptor.Appearance.AnyRecordFieldCell.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            this.oGrid.TableDescriptor.Appearance.AnyRecordFieldCell.VerticalAlignment = GridVerticalAlignment.Top;
            this.oGrid.TableDescriptor.Appearance.AnyRecordFieldCell.WrapText = false;
            this.oGrid.TableDescriptor.Appearance.GroupCaptionCell.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            this.oGrid.TableDescriptor.Appearance.GroupCaptionCell.WrapText = false;
            this.oGrid.TableDescriptor.TableOptions.CaptionRowHeight = 29;
            this.oGrid.TableDescriptor.TableOptions.ColumnHeaderRowHeight = 40;
            this.oGrid.TableDescriptor.TableOptions.RecordRowHeight = 40;
            this.oGrid.TableOptions.AllowMultiColumnSort = false;
            this.oGrid.TableOptions.AllowSelection = GridSelectionFlags.None;
            this.oGrid.TableOptions.AllowSortColumns = true;
            this.oGrid.TableOptions.ColumnsMaxLengthFirstNRecords = 20;
            this.oGrid.TableOptions.ColumnsMaxLengthStrategy = GridColumnsMaxLengthStrategy.FirstNRecords;
            this.oGrid.TableOptions.DefaultColumnWidth = 100;
            this.oGrid.TableOptions.DrawTextWithGdiInterop = false;
            this.oGrid.TableOptions.ListBoxSelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.oGrid.TableOptions.SelectionBackColor = System.Drawing.Color.FromArgb(205, 233, 238);
            this.oGrid.TableOptions.SelectionTextColor = System.Drawing.Color.Black;
            this.oGrid.TableOptions.VerticalPixelScroll = false;
            // 
            // bar1
            // 
            this.bar1.BackColor = System.Drawing.Color.White;
            this.bar1.CanAutoHide = false;
            this.bar1.CanCustomize = false;
            this.bar1.CanReorderTabs = false;
            this.bar1.Controls.Add(this.oGridFilter);
            this.bar1.Dock = System.Windows.Forms.DockStyle.Top;
            this.bar1.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.bar1.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnError,
            this.btnWarnings,
            this.btnInformation,
            this.btnFailureAudit,
            this.btnSucessAudit});
            this.bar1.Location = new System.Drawing.Point(1, 1);
            this.bar1.Name = "bar1";
            this.bar1.Size = new System.Drawing.Size(699, 25);
            this.bar1.Stretch = true;
            this.bar1.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.bar1.TabIndex = 1;
            this.bar1.TabStop = false;
            this.bar1.Text = "bar1";
            // 
            // oGridFilter
            // 
            this.oGridFilter.BackColor = System.Drawing.Color.Transparent;
            this.oGridFilter.Dock = System.Windows.Forms.DockStyle.Right;
            this.oGridFilter.Location = new System.Drawing.Point(399, 0);
            this.oGridFilter.Name = "flatGridFilterControl1";
            this.oGridFilter.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.oGridFilter.Size = new System.Drawing.Size(300, 25);
            this.oGridFilter.TabIndex = 1;
            this.oGridFilter.EscapePressed += new System.EventHandler(this.oGridFilter_EscapePressed);
            // 
            // btnError
            // 
            this.btnError.AutoCheckOnClick = true;
            this.btnError.BeginGroup = true;
            this.btnError.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnError.Image = Properties.Resources.Deny2_16;
            this.btnError.Name = "btnError";
            this.btnError.Text = "Errors";
            this.btnError.CheckedChanged += new System.EventHandler(this.btnError_CheckedChanged);
            // 
            // btnWarnings
            // 
            this.btnWarnings.AutoCheckOnClick = true;
            this.btnWarnings.BeginGroup = true;
            this.btnWarnings.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnWarnings.Image = Properties.Resources.events_warnings_16;
            this.btnWarnings.Name = "btnWarnings";
            this.btnWarnings.Text = "Warnings";
            this.btnWarnings.CheckedChanged += new System.EventHandler(this.btnWarnings_CheckedChanged);
            // 
            // btnInformation
            // 
            this.btnInformation.AutoCheckOnClick = true;
            this.btnInformation.BeginGroup = true;
            this.btnInformation.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnInformation.Image = Properties.Resources.comctl32_1_20481;
            this.btnInformation.ImageFixedSize = new System.Drawing.Size(16, 16);
            this.btnInformation.Name = "btnInformation";
            this.btnInformation.Text = "Messages";
            this.btnInformation.Visible = false;
            this.btnInformation.CheckedChanged += new System.EventHandler(this.btnInformation_CheckedChanged);
            // 
            // btnFailureAudit
            // 
            this.btnFailureAudit.AutoCheckOnClick = true;
            this.btnFailureAudit.BeginGroup = true;
            this.btnFailureAudit.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnFailureAudit.Image = Properties.Resources.Winnet_16;
            this.btnFailureAudit.Name = "btnFailureAudit";
            this.btnFailureAudit.Text = "Failure Audit";
            this.btnFailureAudit.CheckedChanged += new System.EventHandler(this.btnFailureAudit_CheckedChanged);
            // 
            // btnSucessAudit
            // 
            this.btnSucessAudit.AutoCheckOnClick = true;
            this.btnSucessAudit.BeginGroup = true;
            this.btnSucessAudit.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnSucessAudit.Image = Properties.Resources.apply_16;
            this.btnSucessAudit.Name = "btnSucessAudit";
            this.btnSucessAudit.Text = "Success Audit";
            this.btnSucessAudit.Visible = false;
            this.btnSucessAudit.CheckedChanged += new System.EventHandler(this.btnSucessAudit_CheckedChanged);
            // 
            // timerCheckProgressbarStatus
            // 
            this.timerCheckProgressbarStatus.Interval = 60000;
            this.timerCheckProgressbarStatus.Tick += new System.EventHandler(this.timerCheckProgressbarStatus_Tick);
            // 
            // contextMenuImageList
            // 
            this.contextMenuImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("contextMenuImageList.ImageStream")));
            this.contextMenuImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.contextMenuImageList.Images.SetKeyName(0, "search_filter.png");
            this.contextMenuImageList.Images.SetKeyName(1, "Clear_32.png");
            this.contextMenuImageList.Images.SetKeyName(2, "SearchEvent_16.png");
            this.contextMenuImageList.Images.SetKeyName(3, "Google_16.png");
            this.contextMenuImageList.Images.SetKeyName(4, "EvetnID_16.png");
            this.contextMenuImageList.Images.SetKeyName(5, "RDP.png");
            this.contextMenuImageList.Images.SetKeyName(6, "Events_16.png");
            this.contextMenuImageList.Images.SetKeyName(7, "add_16.png");
            // 
            // _autoCheckEventsCountTimer
            // 
            this._autoCheckEventsCountTimer.Interval = 5000;
            this._autoCheckEventsCountTimer.Tick += new System.EventHandler(this._autoCheckEventsCountTimer_Tick);
            // 
            // ucEvents
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.bar1);
            this.Name = "ucEvents";
            this.Size = new System.Drawing.Size(701, 161);
            this.Controls.SetChildIndex(this.bar1, 0);
            this.Controls.SetChildIndex(this.oGrid, 0);
            ((System.ComponentModel.ISupportInitialize)(this.oGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bar1)).EndInit();
            this.bar1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
