/*
 * Shows one context record of a view model in a read-only Syncfusion grouping grid and hangs that
 * record's interactive operations on a searchable context menu. Init must run first: it stores the
 * engine, wires grid events, registers operation filters and custom cell models, and creates the
 * menu builder. Bind then finds the context record, rebuilds the menu, resets the grid's data
 * source and applies the preset column layout. During painting, QueryCellStyleInfo picks custom
 * cell types and the disconnected back color, and the CellDrawn handler paints performance
 * counters. Mouse handlers drag-scroll the grid sideways and open a counter info dropdown from the
 * SeverityLevel cell, while RefreshGrid, StartEditingTable and OnModelBindingComplete toggle the
 * table's dirty flags around cache updates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using LibUserManagement;
using paConsole.UI.Dialogs;
using paConsole.UI.Dialogs.netScaler;
using paConsole.UI.Interactive;
using paConsole.UI.Interactive.NetScaler;
using paConsole.UI.SecurityPolicy;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interactive;
using CalnoRix.ZalriVio.Client.ModelView.ViewModels;
using CalnoRix.ZalriVio.Client.NCModels;
using CalnoRix.ZalriVio.Client.Presets;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.NetScaler;
using CalnoRix.ZalriVio.Client.Records.Office365;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.UI;
using CalnoRix.ZalriVio.Client.UI.MenuBar;
using CalnoRix.ZalriVio.Common.LTH;
using CalnoRix.ZalriVio.Cloud;
using CalnoRix.ZalriVio.ZalriVioNC;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.StressSimulation;
using CalnoRix.Core.ADM;
using CalnoRix.General;
using Syncfusion.Grouping;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.AzureComputer;
using CalnoRix.ZalriVio.Client.Enums;

namespace paConsole.UI
{
    /// <summary>
    /// User control built on SearchContextMenu; it implements ISubscribeInstallCellClick so the
    /// install cell model registered in AddCustomCellModels, which gets this control as an
    /// argument, can call back into OnInstallCellClick.
    /// </summary>
    public class ucParentGridView : SearchContextMenu, ISubscribeInstallCellClick
    {
        #region Private fields
        /// <summary>
        /// Engine set in Init and read by menu building, layout lookup, the counter dropdown and
        /// install operations, so those paths need Init to have run.
        /// </summary>
        private paConsoleEngine oEngine;
        /// <summary>
        /// Created in Init; Bind adds it to the operation filters only while the bound table is
        /// "Computers" and removes it for any other table.
        /// </summary>
        private ParentMachineInteractiveOperationsFilter _parentMachineOperationsFilter;
        /// <summary>
        /// Builds the dynamic context-menu items for the selected row; its OnMenuItemClicked event
        /// is routed to InteractiveOperation_Click.
        /// </summary>
        private CommonSBAOperations _sbaOperations;
        private IVirtualExpertConfigurationComponent _virtualExpertConfigurationComponent;
        /// <summary>
        /// Name of the column highlighted for drill-down; set by SetBorderHighlight, cleared by
        /// ResetBorderHighlight, and checked on every painted cell.
        /// </summary>
        private string _ColNameContextual;
        private EventHandler<ScrollVisibilityChangedEventArgs> _OnScrollVisibilityChanged;
        private EventHandler<EventArgs> _OnDrillDown;
        /// <summary>
        /// Mouse position in table-control client coordinates captured at grid mouse down;
        /// MouseMove measures the drag distance from this point.
        /// </summary>
        private Point _viewWindowLastMousePosition;
        /// <summary>
        /// Horizontal scroll pixel position captured at the same mouse down, so every drag step is
        /// computed from the start of the drag and not from the previous step.
        /// </summary>
        private int _viewWindowLastHorizontalScroll;
        private bool _mouseDragInProgress;
        /// <summary>
        /// Table name of the bound view; used as the key for schema field lookups, preset layouts
        /// and the selected row's table.
        /// </summary>
        private string _tableName;
        /// <summary>
        /// View model whose data source is bound; the value and record lookups read it, and it
        /// stays null until BindWithModel runs.
        /// </summary>
        private ViewModel _viewModel;
        /// <summary>
        /// Record named by the view descriptor's RecordId; the context menu, the Status install
        /// cell and the install operation all act on it, whatever row a cell belongs to.
        /// </summary>
        private paRecord _contextRecord;
        private bool _isVisible;
        /// <summary>
        /// True from BindWithModel until the first RefreshGrid; StartEditingTable marks the table
        /// dirty only inside that window.
        /// </summary>
        private bool _bindModel;
        /// <summary>
        /// Operation items currently appended to the context menu; they are removed and disposed
        /// before each rebuild.
        /// </summary>
        private ToolStripItem[] _activeInteractiveOperationMenuItems;
        /// <summary>
        /// True while the search box shows its grey "Search" placeholder, so the TextChanged that
        /// setting the placeholder raises does not filter the menu.
        /// </summary>
        private bool _isSearchBoxInFocus;
        /// <summary>
        /// Record row height in pixels, without the 40-pixel column header row; UpdateRowHeight
        /// stores a total height minus that header height here.
        /// </summary>
        private int rowHeight = 70;
        #endregion

        #region Debug Model Watcher
        /// <summary>
        /// In-memory model logger instance of the class below.
        /// </summary>
        private PPE _ZalriVioModelLogger = new PPE();

        /// <summary>
        /// IModelLogger that appends one text line per bind-lock, queue or commit event to a
        /// StringBuilder; nothing here clears it, so the text grows with every call.
        /// </summary>
        private class PPE : IModelLogger
        {
            private StringBuilder sb = new StringBuilder();

            public PPE()
            { }

            public void EnterBindLock(ViewModel model)
            {
                // The data source hash code lets log lines from different data source instances
                // behind the same view key be told apart.
                sb.AppendFormat("View {0} - {1} (Datasource hash code {2})", model.Context.Descriptor.TableName, model.Key, model.GetDataSource().GetHashCode()).AppendLine();
            }

            public void RequestQueue(ViewModel model, RecordChangeRequest e)
            {
                // A null request is still logged with a placeholder message, so the queue call
                // shows up in the log either way.
                if (e != null)
                    sb.AppendFormat("Queue from {0} - {1} on {2}", model.Key, e.ChangeType, e.oRecord.Identity).AppendLine(); else
                    sb.AppendFormat("Queue from {0} - Request is null", model.Key).AppendLine();

            }

            public void RequestCommit(ViewModel model, RecordChangeRequest e)
            {
                if (e != null)
                    sb.AppendFormat("Commited from {0} - {1} on {2}", model.Key, e.ChangeType, e.oRecord.Identity).AppendLine();
                else
                    sb.AppendFormat("Commited from {0} - Request is null", model.Key).AppendLine();
            }
        }
        #endregion

        #region Public Methods / Properties
        /// <summary>
        /// The designer builds the controls first; shared styling is then applied and horizontal
        /// scrollbar scrolling is disabled, so sideways movement comes only from mouse dragging in
        /// MouseMove.
        /// </summary>
        public ucParentGridView()
        {
            InitializeComponent();
            ZalriVioStyleProvider.InitGridStyle(oGridGrouping, false);
            oGridGrouping.BorderStyle = BorderStyle.None;
            oGridGrouping.TableControl.Cursor = Cursors.Hand;
            oGridGrouping.TableControl.HScrollBehavior = GridScrollbarMode.Disabled;
        }

        public string ColNameContextual { get => _ColNameContextual; set => _ColNameContextual = value; }
        /// <summary>
        /// Explicit accessors store subscribers in a private delegate that
        /// RaiseOnScrollVisibilityChanged invokes.
        /// </summary>
        public event EventHandler<ScrollVisibilityChangedEventArgs> OnScrollVisibilityChanged
        {
            add { _OnScrollVisibilityChanged += value; }
            remove { _OnScrollVisibilityChanged -= value; }
        }
        public event EventHandler<EventArgs> OnDrillDown
        {
            add { _OnDrillDown += value; }
            remove { _OnDrillDown -= value; }
        }

        /// <summary>
        /// Fires only while IsVisible is true and at least one subscriber exists; valToAdd is
        /// passed to handlers unchanged.
        /// </summary>
        private void RaiseOnScrollVisibilityChanged(int valToAdd)
        {
            if (IsVisible && _OnScrollVisibilityChanged != null)
            {
                _OnScrollVisibilityChanged(this, new ScrollVisibilityChangedEventArgs
                {
                    ValToAdd = valToAdd
                });
            }
        }

        /// <summary>
        /// Wires handlers and adds filters without checking for earlier calls, so a second Init
        /// would attach every handler and filter twice.
        /// </summary>
        public void Init(paConsoleEngine engine)
        {
            _parentMachineOperationsFilter = new ParentMachineInteractiveOperationsFilter(engine);

            // The same settings are applied again by each BindWithModel, after the data source has
            // been cleared.
            SetGridProperties();

            oGridGrouping.TableControlCellDrawn += (oGridGrouping_TableControlCellDrawn);
            oGridGrouping.TableControlMouseDown += (oGridGrouping_TableControlMouseDown);

            oGridGrouping.TableControlCurrentCellStartEditing += new GridTableControlCancelEventHandler(this.ucListView_TableControlCurrentCellStartEditing);
            oGridGrouping.QueryCellStyleInfo += new GridTableCellStyleInfoEventHandler(this.QueryCellStyleInfo);

            oGridGrouping.TableControl.MouseEnter += _grdPropertiesTable_MouseEnter;
            oGridGrouping.TableControl.MouseLeave += _grdPropertiesTable_MouseLeave;
            oGridGrouping.TableControl.MouseMove += _grdPropertiesTable_MouseMove;
            oGridGrouping.TableControl.MouseUp += _grdPropertiesTable_MouseUp;
            oGridGrouping.TableControl.MouseDown += _grdPropertiesTable_MouseDown;

            oEngine = engine;

            // Passed to every counter info dropdown opened by ShowMoreCellInfoPanel.
            _virtualExpertConfigurationComponent = engine.GetProvider<IVirtualExpertConfigurationComponent>();

            // These filters stay on the active-operations collection for the life of the control;
            // only the parent-machine filter is added and removed per bind.
            _activeOperations.oEngine = engine;
            _activeOperations.Filters.Add(new SecurityPolicyOperationsFilter(oEngine));
            _activeOperations.Filters.Add(new GPOLockdown.GPOLockdownOperationsFilter());
            _activeOperations.Filters.Add(new IncidentsViewer.IncidentsOperationsFilter(oEngine));
            _activeOperations.Filters.Add(new DeliveryGroupInteractiveOperationsFilter());
            _activeOperations.Filters.Add(new ProcessesInteractiveOperationFilter(oEngine));
            _activeOperations.Filters.Add(new HostInteractiveOperationFilter());
            _activeOperations.Filters.Add(new LoadBalancerInteractiveOperationFilter());
            _activeOperations.Filters.Add(new LBServiceInteractiveOperationFilter());
            _activeOperations.Filters.Add(new LBServiceGroupInteractiveOperationFilter());
            _activeOperations.Filters.Add(new GatewayInteractiveOperationFilter());
            _activeOperations.Filters.Add(new LogicalDiskInteractiveOperationFilter(oEngine));
            _activeOperations.Filters.Add(new SessionInteractiveOperationFilter(oEngine));
            _activeOperations.Filters.Add(new GoToInsightsInteractiveFilter(oEngine));
            _activeOperations.Filters.Add(new XDApplicationInteractiveOperationFilter());

            // The cell models must be registered before QueryCellStyleInfo assigns their CellType
            // names to cells.
            AddCustomCellModels();

            // Menu clicks come back through OnMenuItemClicked, so the handler is attached once
            // here and not for each menu rebuild.
            _sbaOperations = new CommonSBAOperations();
            _sbaOperations.OnMenuItemClicked += new EventHandler<Component>(InteractiveOperation_Click);

        }

        /// <summary>
        /// Leaving the grid ends any drag, so moving back in does not keep scrolling.
        /// </summary>
        private void _grdPropertiesTable_MouseLeave(object sender, EventArgs e)
        {
            _mouseDragInProgress = false;
        }

        private void _grdPropertiesTable_MouseUp(object sender, MouseEventArgs e)
        {
            _mouseDragInProgress = false;
        }

        /// <summary>
        /// Table-control mouse down: a press outside any cell ends the drag; a press on any row
        /// index other than 1 marks a drag, and the menu is rebuilt for the context record.
        /// </summary>
        private void _grdPropertiesTable_MouseDown(object sender, MouseEventArgs e)
        {
            int row, col;
            Point p = oGridGrouping.TableControl.PointToClient(oGridGrouping.TableControl.LastMousePosition);

            if (!oGridGrouping.TableControl.PointToRowCol(p, out row, out col))
            {
                _mouseDragInProgress = false;
                return;
            }

            // The grid's own TableControlMouseDown handler also sets this flag to true, so both
            // handlers write it on the same press.
            _mouseDragInProgress = row != 1;

            SelectedRow_MouseDown(_contextRecord, _tableName);
        }

        /// <summary>
        /// Picks the cursor for the point under the mouse, then scrolls the grid sideways while a
        /// drag is in progress; any exception is traced and that move is dropped.
        /// </summary>
        private void _grdPropertiesTable_MouseMove(object sender, MouseEventArgs e)
        {
            bool showHandCursor = false;
            try
            {
                Point p = oGridGrouping.TableControl.PointToClient(oGridGrouping.TableControl.LastMousePosition);

                int row, col;

                if (oGridGrouping.TableControl.PointToRowCol(p, out row, out col))
                {
                    Element element = null;

                    // Row indexes past the end of the element list leave the element unset.
                    if (oGridGrouping.Table.Elements.Count > row)
                    {
                        element = oGridGrouping.Table.Elements[row];
                    }

                    int fieldIndex = oGridGrouping.TableControl.Model.ColIndexToField(col);
                    string field = oGridGrouping.TableControl.TableDescriptor.VisibleColumns[fieldIndex].Name;

                    Syncfusion.Grouping.Record record = element.GetRecord();

                    if (record != null)
                    {
                        var value = record.GetValue(field);

                        if (value is PerfCounter)
                        {
                            if ((value as PerfCounter).HasMoreInfo())
                            {
                                // The cursor changes only when the cell under the mouse is the
                                // grid's current cell, its value is a PerfCounter that reports
                                // more info, and the point lies inside that cell's focus cue
                                // bounds.
                                if (IsCurrentCell(row, col))
                                {
                                    if(CounterRenderer.GetCounterFocuseCueBounds(oGridGrouping.TableControl.RecordFieldToRectangle(element, field), false, false, false).Contains(p))
                                    {
                                        showHandCursor = true;
                                    }
                                }
                            }
                        }
                    }
                }

                // Over the focus cue the default cursor is shown, everywhere else the hand cursor.
                if (showHandCursor)
                {
                    oGridGrouping.TableControl.Cursor = Cursors.Default;
                }
                else
                {
                    oGridGrouping.TableControl.Cursor = Cursors.Hand;
                }



                // Drag scroll: val is the scroll position at mouse down plus the leftward distance
                // moved. Example: press at X=300 with scroll 100, move to X=260, diff 40, val 140.
                // With min 0, content width 1200 and control width 945, max is 255, and a val
                // outside 0..255 returns without scrolling instead of clamping.
                if (_mouseDragInProgress)
                {
                    // Control.MousePosition is converted into the same client coordinates as the
                    // stored mouse-down location, so the two X values can be subtracted.
                    p = oGridGrouping.TableControl.PointToClient(Control.MousePosition);

                    int diff = _viewWindowLastMousePosition.X - p.X;

                    if (diff != 0)
                    {
                        int val = _viewWindowLastHorizontalScroll + diff;

                        int minScroll = oGridGrouping.TableControl.GetHScrollPixelMinimum();
                        int maxScroll = oGridGrouping.TableControl.GetHScrollPixelWidth() - oGridGrouping.TableControl.Width + minScroll;

                        if (val < minScroll)
                        {
                            return;
                        }

                        if (val > maxScroll)
                        {
                            return;
                        }

                        Trace.WriteLine(String.Format("Mouse move to {0} - diff: {1} pos: {2}", p, diff, val));

                        oGridGrouping.TableControl.SetCurrentHScrollPixelPos(val);
                    }
                }
            }
            catch(Exception oEX)
            {
                System.Diagnostics.Trace.WriteLine($"Parent grid mouse error: {oEX.Message}");
            }
        }

        private void _grdPropertiesTable_MouseEnter(object sender, EventArgs e)
        {
            oGridGrouping.TableControl.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// Makes the grid a read-only, unsorted, non-editable display tuned for virtual-mode
        /// drawing; it runs in Init and again on every bind.
        /// </summary>
        private void SetGridProperties()
        {
            oGridGrouping.Appearance.AnyRecordFieldCell.VerticalAlignment = GridVerticalAlignment.Middle;

            oGridGrouping.AutoPopulateRelations = false;
            oGridGrouping.ChildGroupOptions.ShowColumnHeaders = true;
            oGridGrouping.ShowGroupDropArea = false;
            oGridGrouping.TableControl.CellToolTip.AutomaticDelay = 4000;
            oGridGrouping.AllowResetTableDescriptorWhenDataSourceSetNull = true;
            // Columns whose preset width is zero or less keep the grid's own width in
            // InvalidateLayout, which starts from this default.
            oGridGrouping.TableOptions.DefaultColumnWidth = 30;
            oGridGrouping.TableDescriptor.ForceEmptyColumns = false;
            oGridGrouping.TableDescriptor.ForceEmptyRelations = false;
            oGridGrouping.TableDescriptor.ForceEmptyVisibleColumns = false;
            oGridGrouping.TableOptions.ColumnsMaxLengthFirstNRecords = 50;
            oGridGrouping.TableOptions.ColumnsMaxLengthStrategy = GridColumnsMaxLengthStrategy.AllRecords;
            oGridGrouping.TopLevelGroupOptions.ShowCaption = false;
            oGridGrouping.TableOptions.DrawTextWithGdiInterop = false;
            // ListBoxSelectionMode is assigned twice; the later MultiExtended value is the one
            // that stays in effect.
            oGridGrouping.TableOptions.ListBoxSelectionMode = SelectionMode.None;
            oGridGrouping.TableOptions.VerticalPixelScroll = false;
            oGridGrouping.TableOptions.AllowSelection = GridSelectionFlags.None;
            oGridGrouping.TableOptions.ListBoxSelectionMode = SelectionMode.MultiExtended;
            oGridGrouping.TableModel.Options.SelectCellsMouseButtonsMask = MouseButtons.Left;

            {
                oGridGrouping.TableDescriptor.AllowEdit = false;
                oGridGrouping.TableDescriptor.AllowNew = false;
                oGridGrouping.TableDescriptor.AllowRemove = false;
                oGridGrouping.TableDescriptor.Appearance.AnyCell.ReadOnly = true;
                oGridGrouping.TableDescriptor.Appearance.AnyRecordFieldCell.VerticalAlignment = GridVerticalAlignment.Middle;
                oGridGrouping.TableDescriptor.Appearance.AnyRecordFieldCell.HorizontalAlignment = GridHorizontalAlignment.Left;
                oGridGrouping.TableDescriptor.Appearance.AnyRecordFieldCell.WrapText = false;
                oGridGrouping.TableDescriptor.Appearance.AnyRecordFieldCell.Trimming = StringTrimming.EllipsisCharacter;
                oGridGrouping.TableDescriptor.Appearance.AnyRecordFieldCell.AutoSize = true;
                oGridGrouping.TableDescriptor.Appearance.AnyRecordFieldCell.CellType = "TextBox";
                oGridGrouping.TableDescriptor.Appearance.AnyRecordFieldCell.TextColor = SystemColors.ControlText;
                // Uses the current rowHeight field, so a height set by UpdateRowHeight survives a
                // rebind.
                oGridGrouping.TableDescriptor.TableOptions.RecordRowHeight = rowHeight;

            }

            oGridGrouping.ShowNestedPropertiesFields = false;
            // Record values are not cached, so each paint reads values again through the view
            // model.
            oGridGrouping.CacheRecordValues = false;
            oGridGrouping.UseDefaultsForFasterDrawing = true;
            oGridGrouping.InvalidateAllWhenListChanged = false;
            oGridGrouping.CounterLogic = EngineCounters.YAmount;
            oGridGrouping.AllowedOptimizations = EngineOptimizations.DisableCounters | EngineOptimizations.RecordsAsDisplayElements | EngineOptimizations.VirtualMode | EngineOptimizations.PassThroughSort;
            oGridGrouping.InsertRemoveBehavior = GridListChangedInsertRemoveBehavior.InvalidateAll;
            oGridGrouping.SortPositionChangedBehavior = GridListChangedInsertRemoveBehavior.InvalidateAll;
            // updateDisplayFrequency is a field initialised to 1000, and field initialisers run
            // before the constructor, so it holds that value here.
            oGridGrouping.UpdateDisplayFrequency = updateDisplayFrequency;
            oGridGrouping.BlinkTime = 0;

            oGridGrouping.BindToCurrencyManager = false;
            oGridGrouping.AllowSwapDataViewWithDataTableList = true;
            // Cells activate only on double-click, and the start-editing handler then cancels any
            // edit.
            oGridGrouping.ActivateCurrentCellBehavior = GridCellActivateAction.DblClickOnCell;

            oGridGrouping.TableDescriptor.TableOptions.ColumnHeaderRowHeight = 40;
            // Column order and visibility come from InvalidateLayout, so user sorting is turned
            // off.
            oGridGrouping.TableOptions.AllowSortColumns = false;
            oGridGrouping.TableOptions.AllowMultiColumnSort = false;
        }
        /// <summary>
        /// Registers the cell models under the names that QueryCellStyleInfo writes into
        /// Style.CellType; an override must keep those names registered.
        /// </summary>
        protected virtual void AddCustomCellModels()
        {
            oGridGrouping.TableModel.CellModels.Add("InstallVMModel", new InstallUnmanagedVMCellModel(oGridGrouping.TableModel, this));
            oGridGrouping.TableModel.CellModels.Add("TimespanModel", new TimespanCellModel(oGridGrouping.TableModel));
            oGridGrouping.TableModel.CellModels.Add("MachineNameModel", new MachineNameCellModel(oGridGrouping.TableModel));
        }

        /// <summary>
        /// Cancels every edit attempt, keeping cells read-only even after double-click activation.
        /// </summary>
        private void ucListView_TableControlCurrentCellStartEditing(object sender, GridTableControlCancelEventArgs e)
        {
            e.Inner.Cancel = true;
        }

        /// <summary>
        /// Copies _viewModel to a local so the null check and the call use the same model if the
        /// field is replaced in between; with no model it returns null.
        /// </summary>
        private object _table_GetRecordValue(object record, string field)
        {
            ViewModel m = _viewModel;

            if (m == null)
            {
                return null;
            }

            return m.GetRecordValue(record, field);
        }

        /// <summary>
        /// Same local-copy pattern as _table_GetRecordValue; returns the paRecord for a grid data
        /// row, or null while no model is bound.
        /// </summary>
        private paRecord _table_GetRecord(object record)
        {
            ViewModel m = _viewModel;

            if (m == null)
            {
                return null;
            }

            return m.GetRecord(record);
        }

        /// <summary>
        /// Runs after the grid draws each cell: first the drill-down border for the contextual
        /// column, then custom painting over record cells whose schema field is a counter. Errors
        /// are traced and leave the default drawing.
        /// </summary>
        private void oGridGrouping_TableControlCellDrawn(object sender, GridTableControlDrawCellEventArgs e)
        {

            try
            {
                paRecord record = null;

                GridTableCellStyleInfo cellStyleInfo = (GridTableCellStyleInfo)e.Inner.Style;
                GridTableCellStyleInfoIdentity cellStyleInfoIdentity = cellStyleInfo.TableCellIdentity;

                if (!string.IsNullOrEmpty(ColNameContextual))
                {//Paint selected cell on Drill Down.
                    if (cellStyleInfoIdentity?.Column?.Name == ColNameContextual)
                    {
                        //Generate cell border for selected Counter
                        e.Inner.Style.Borders.Top = new GridBorder(GridBorderStyle.Standard, CounterRenderer.CurrentColorThemeManager.BorderColor, GridBorderWeight.Thick);
                        e.Inner.Style.Borders.Right = new GridBorder(GridBorderStyle.Standard, CounterRenderer.CurrentColorThemeManager.BorderColor, GridBorderWeight.Thick);
                        // OnDrillDown is raised once for each painted cell of the contextual
                        // column, so subscribers are called again on every repaint of that column.
                        _OnDrillDown?.Invoke(sender, e);
                    }
                }

                if (cellStyleInfoIdentity.Column != null)
                {
                    Element element = cellStyleInfoIdentity.DisplayElement;

                    // Only record rows are painted here; caption, header and other elements keep
                    // the grid's drawing.
                    if (!Element.IsRecord(element)) return;

                    object data = element.GetData();

                    object val = _table_GetRecordValue(data, cellStyleInfoIdentity.Column.Name);

                    // Fields missing from the schema for this table are left as the grid drew
                    // them.
                    ZalriVioFieldDescriptor fields = ZalriVioSchemaFactory.Schema.GetField(_tableName, cellStyleInfoIdentity.Column.Name);

                    if (fields == null)
                    {
                        return;
                    }

                    Graphics g = e.Inner.Graphics;

                    Rectangle rect = e.Inner.Bounds;

                    // Border margins are removed so the counter painting stays inside the cell
                    // borders.
                    rect = GridMargins.RemoveMargins(rect, cellStyleInfo.BorderMargins.ToMargins());

                    bool shouldPaintGrayScale = false;

                    if (fields.IsCounter)
                    {
                        PerfCounter c = val as PerfCounter;
                        var viewModel = _viewModel;

                        if (viewModel != null)
                        {
                            record = viewModel.GetRecord(element.GetData());
                            // The grayscale decision is taken from ucGridView.PaintInGrayScale for
                            // the record behind this row.
                            shouldPaintGrayScale = ucGridView.PaintInGrayScale(viewModel, record, data, fields);
                        }

                        if (c != null)
                        {
                            // Matches on the counter's name: SeverityLevel counters get a
                            // focus-cue background and cue, while other counters are painted
                            // plainly with a different flag set.
                            if (IsSeverityLevelCounter(c.CounterName))
                            {
                                CounterRenderer.PaintCounter(g, c.paintStyle, c, rect, shouldPaintGrayScale, false, false, false, false);
                                // True when the open dropdown's RelativeLocation is this cell's
                                // top-right corner, the same corner that ShowMoreCellInfoPanel
                                // uses as the dropdown anchor.
                                bool showListItem = PaintListIcon(rect);
                                CounterRenderer.PaintFocusCueBackground(g, rect, fields.IsCounter, shouldPaintGrayScale, false, fields.IsScoringColumn, false, false, showListItem);

                                // Example: a counter with SeverityLevel 1 gets no grey-dot cue,
                                // while level 2 or higher does.
                                if ((int)c.SeverityLevel > 1) //Dont show counter cue on normal Counters.
                                {
                                    CounterRenderer.PaintFocuseCue(g, rect, fields.IsCounter, shouldPaintGrayScale, fields.IsScoringColumn, showListItem, Color.Gray, eCellMenuPaintStyle.GreyDots, true);
                                }
                            }
                            else
                            {
                                CounterRenderer.PaintCounter(g, c.paintStyle, c, rect, shouldPaintGrayScale, false, true, false, false);
                            }
                        }
                        else
                        {
                            // Without a counter value, the paint style comes from the field's
                            // "CounterDescriptor" setting, and the empty counter is painted over
                            // the full cell bounds rather than the margin-trimmed rectangle.
                            CounterDescriptor CounterSettings = fields.Settings["CounterDescriptor"] as CounterDescriptor;
                            CounterPaintStyle paintStyle = null;

                            if (CounterSettings != null)
                            {
                                paintStyle = CounterSettings.PaintStyle;
                            }

                            paRecord parentRecord = _table_GetRecord(data);


                            CounterRenderer.PaintCounter(e.Inner.Graphics, paintStyle, null, e.Inner.Bounds, shouldPaintGrayScale, false, true, false, false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "SyncfusionRapper", "An error occurred while painting a counter in parent grid.\r\n{0}", sxDebug.GetRecursiveException(ex));
            }
        }

        /// <summary>
        /// Reports whether a dropdown is showing and anchored exactly at this cell's right edge and
        /// top edge; both coordinates must match.
        /// </summary>
        private bool PaintListIcon(Rectangle cellBounds)
        {
            if (CustomDropDown.IsShowingDropDown)
                if (CustomDropDown.Current.RelativeLocation.X == cellBounds.Right) // on current cell point location is right
                    if (CustomDropDown.Current.RelativeLocation.Y == cellBounds.Top) // on current cell point location is Top,
                    {
                        return true;

                    }

            return false;
        }

        /// <summary>
        /// True only when the draw event's row and column equal the table control's current cell;
        /// false when there is no current cell.
        /// </summary>
        private bool IsCurrentCell(GridTableControlDrawCellEventArgs e)
        {
            GridCurrentCell currentCell = e.TableControl.CurrentCell;

            if (currentCell == null)
            {
                return false;
            }

            if (currentCell.ColIndex != e.Inner.ColIndex || currentCell.RowIndex != e.Inner.RowIndex)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same test as the other overload, for a row and column taken from a mouse hit test.
        /// </summary>
        private bool IsCurrentCell(int row, int col)
        {
            GridCurrentCell currentCell = oGridGrouping.TableControl.CurrentCell;

            if (currentCell == null)
            {
                return false;
            }

            if (currentCell.ColIndex != col || currentCell.RowIndex != row)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Style query for record field cells. It switches TimeSpan values to TimespanModel, the
        /// sName field of machine-like context records to MachineNameModel, and the Status cell of
        /// a pending-install extension machine to InstallVMModel. It then applies the disconnected
        /// back color. PerfCounter values are skipped because the CellDrawn handler paints them.
        /// </summary>
        protected virtual void QueryCellStyleInfo(object sender, GridTableCellStyleInfoEventArgs e)
        {
            if (e.TableCellIdentity.TableCellType != GridTableCellType.RecordFieldCell &&
                e.TableCellIdentity.TableCellType != GridTableCellType.AlternateRecordFieldCell)
            {
                return;
            }

            if (e.TableCellIdentity.Column == null)
            {
                return;
            }

            try
            {
                Element element = e.TableCellIdentity.DisplayElement;

                object data = element.GetData();

                object cellValue = _viewModel.GetRecordValue(data, e.TableCellIdentity.Column.Name);

                if (cellValue != null && !(cellValue is PerfCounter))
                {
                    if (cellValue != DBNull.Value)
                    {

                        if (cellValue is TimeSpan)
                        {
                            // The TimeSpan field descriptor is looked up by the context record's
                            // EntityName, not by _tableName, and stored in Tag for the cell model.
                            ZalriVioFieldDescriptor field = ZalriVioSchemaFactory.Schema[_contextRecord.EntityName, e.TableCellIdentity.Column.Name];

                            e.Style.Tag = field;
                            e.Style.CellType = "TimespanModel";
                        }
                        else
                        {
                            // Any non-TimeSpan value looks up its descriptor by _tableName; only
                            // the sName field goes on to the entity-type test.
                            ZalriVioFieldDescriptor field = ZalriVioSchemaFactory.Schema[_tableName, e.TableCellIdentity.Column.Name];

                            if (field.Name == "sName")
                            {
                                if (_contextRecord.EntityType == eEntityType.Machine ||
                                   _contextRecord.EntityType == eEntityType.MachineExtention ||
                                   _contextRecord.EntityType == eEntityType.XDVDA ||
                                   _contextRecord.EntityType == eEntityType.XDBroker ||
                                   _contextRecord.EntityType == eEntityType.AWSComputer)
                                {

                                    e.Style.Tag = field;
                                    e.Style.CellType = "MachineNameModel";
                                }
                            }
                        }
                    }
                }

                // The Status test runs apart from the value checks above, so for these entity
                // types it can replace a cell type already chosen.
                if (_contextRecord.EntityType == eEntityType.XDVDA ||
                   _contextRecord.EntityType == eEntityType.XDBroker ||
                   _contextRecord.EntityType == eEntityType.CloudConnector ||
                   _contextRecord.EntityType == eEntityType.MachineExtention ||
                   _contextRecord.EntityType == eEntityType.AWSComputer)
                {
                    if (e.TableCellIdentity.Column.Name == "Status")
                    {
                        var extension = _contextRecord as IExtensionMachine;
                        if (extension != null)
                        {
                            //For Status = PendingInstall, change cell model to InstallButton.
                            if (extension.Status == VMStatus.PendingInstall)
                            {
                                // The install cell model receives the context record's ObjectId
                                // through Tag.
                                e.Style.Tag = _contextRecord.ObjectId;
                                e.Style.CellType = "InstallVMModel";
                            }
                        }
                    }
                }

                // The back color is chosen from the row's own record, unlike the cell types above,
                // which follow the context record.
                paRecord record = _viewModel.GetRecord(element.GetData());

                if (record != null)
                {
                    setControlsAndCellsBackcolorsDisconnecteMetadata(record, e);
                }
            }
            catch (Exception ex)
            {

                // Errors are traced, and any style values already set remain.
                Trace.WriteLine(sxDebug.GetRecursiveException(ex));
            }
        }

        /// <summary>
        /// Paints the cell with the light theme's disconnected color, and only when the light theme
        /// is selected. Entity types not listed keep their color.
        /// </summary>
        private void setControlsAndCellsBackcolorsDisconnecteMetadata(paRecord record, GridTableCellStyleInfoEventArgs e)
        {
            switch (record.EntityType)
            {
                case eEntityType.Machine:

                    paMachineRecord machine = (paMachineRecord)record;
                    // Example: an Online machine with AssociationsCount 0 is colored, while the
                    // same machine with 2 associations, or one in any state other than Online or
                    // Unavailable, keeps the default.
                    if ((machine.eState != eClientState.Online && machine.eState != eClientState.Unavailable)
                        || machine.GetData().GetPropertyValue<int>("AssociationsCount") != 0
                        || CounterRenderer.SelectedColorTheme != ColorTheme.Light)
                    {
                        break;
                    }

                    e.Style.BackColor = StaticResources.LightColorThemeResources.Colors.DisconnectedMetaDataColor;

                    break;

                // Folder-like records are colored when IsConnected is false.
                case eEntityType.Hypervisor:
                case eEntityType.HFolder:
                case eEntityType.HRFolder:
                case eEntityType.Folder:
                case eEntityType.XDSite:
                case eEntityType.XDFolder:
                case eEntityType.XDRFolder:
                case eEntityType.AWSFolder:
                    paFolderRecord folderRecrod = record as paFolderRecord;
                    if (folderRecrod.IsConnected || CounterRenderer.SelectedColorTheme != ColorTheme.Light)
                        break;

                    e.Style.BackColor = StaticResources.LightColorThemeResources.Colors.DisconnectedMetaDataColor;

                    break;
                // A NetScaler connection is colored when it is not connected.
                case eEntityType.NetScaler:

                    paNetScalerConnection connection = record as paNetScalerConnection;

                    if (!connection.IsConnected && CounterRenderer.SelectedColorTheme == ColorTheme.Light)
                    {
                        e.Style.BackColor = StaticResources.LightColorThemeResources.Colors.DisconnectedMetaDataColor;
                    }

                    break;
                // These records are read as folders and colored when not connected.
                case eEntityType.AWSConnection:
                case eEntityType.NetScalerFolder:
                case eEntityType.AzureConnection:
                    paFolderRecord folderRecord = record as paFolderRecord;
                    if ((folderRecord.IsConnected == false) && (CounterRenderer.SelectedColorTheme == ColorTheme.Light))
                    {
                        e.Style.BackColor = StaticResources.LightColorThemeResources.Colors.DisconnectedMetaDataColor;
                    }
                    break;
            }
        }

        #endregion
        #region Public Properties
        /// <summary>
        /// Table name of the current binding; null before the first Bind.
        /// </summary>
        public string TableName => _tableName;

        /// <summary>
        /// Setting the property also sets Control.Visible and starts or stops the refresh timer,
        /// which fires every 1000 ms. RaiseOnScrollVisibilityChanged reads the stored flag.
        /// </summary>
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                Visible = _isVisible = value;
                _visibilityTimer.Enabled = value;

                if (value)
                {
                    _visibilityTimer.Start();
                }
                else
                {
                    _visibilityTimer.Stop();
                }
            }
        }
        #endregion

        #region Public Methods

        // ReSharper disable once RedundantNameQualifier
        public bool Bind(CalnoRix.ZalriVio.Client.ModelView.ViewModels.ViewModel view)
        {
            // Binding order: adjust the filters, resolve the context record, rebuild the menu,
            // show the control, then bind data. The Contains check keeps repeated binds to
            // "Computers" from adding the filter twice.
            if (view.Context.Descriptor.TableName == "Computers")
            {
                if (!_activeOperations.Filters.Contains(_parentMachineOperationsFilter))
                {
                    _activeOperations.Filters.Add(_parentMachineOperationsFilter);
                }
            }
            else
            {
                _activeOperations.Filters.Remove(_parentMachineOperationsFilter);
            }

            // If the record is not in the view's cache, the exception is thrown before any grid
            // change, though the filter list has already been updated.
            _contextRecord = view.GetRecord(view.Context.Descriptor.RecordId);

            if (_contextRecord == null)
                throw new RecordNotFoundInCacheException();

            _tableName = view.Context.Descriptor.TableName;

            // The second argument is the table name, which SelectedRow_MouseDown stores as the
            // selected row's table.
            SelectedRow_MouseDown(_contextRecord, _tableName);

            // Sets Visible directly, not through IsVisible, so the refresh timer is not started
            // here.
            Visible = true;

            // Returns the layout result: false when no column ends up visible or the layout
            // throws.
            return BindWithModel(view);
        }
        #endregion

        #region Private Methodes

        /// <summary>
        /// Resets and rebinds the grid. The old source is dropped and drawn, settings are
        /// reapplied, and cached source lists are cleared. _bindModel is raised before the new
        /// source is assigned, and the layout needs _tableName from Bind.
        /// </summary>
        private bool BindWithModel(ViewModel view)
        {
            oGridGrouping.DataSource = null;
            oGridGrouping.Update();

            SetGridProperties();
            oGridGrouping.Engine.SourceListSet.Clear();

            _bindModel = true;
            oGridGrouping.DataSource = view.GetDataSource();
            _viewModel = view;

            bool isSucces = InvalidateLayout();

            // Row height depend on present!
            oGridGrouping.TableDescriptor.TableOptions.RecordRowHeight = rowHeight;
            // Runs whether or not the layout succeeded, so the grid is redrawn either way.
            SafeInvalidateListView();

            return isSucces;
        }

        /// <summary>
        /// Update flushes pending paints first, then Refresh invalidates the whole control and
        /// redraws it.
        /// </summary>
        private void SafeInvalidateListView()
        {
            oGridGrouping.Update();
            oGridGrouping.Refresh();
        }

        /// <summary>
        /// Keeps one selected row in _activeOperations: the earlier row at index 0 is removed and
        /// the new one added. The old operation items are then replaced with items built for this
        /// record's entity type.
        /// </summary>
        void SelectedRow_MouseDown(paRecord record, string entityType)
        {
            // Remove the cahced row, if any.
            if (_activeOperations.Count > 0)
            {
                _activeOperations.RemoveAt(0);
            }
            paSelectedRow selectedRow = new paSelectedRow(record.EntityType, record);

            selectedRow.sTable = entityType;
            _activeOperations.Add(selectedRow);

            if (_activeOperations != null && _activeOperations.Count != 0)
            {

                // Tells the UI manager which table the selected record belongs to.
                oEngine.UIManager.ViewOfSelectedRecord = entityType;

                // Entries that are not ToolStripMenuItem become null through the "as" cast.
                ToolStripMenuItem[] items = _sbaOperations.AddDynamicContextMenu(_activeOperations, false, record.EntityType, null).Select(c => c as ToolStripMenuItem).ToArray();

                // The old items are disposed before the new ones are stored, so each rebuild
                // leaves only the current operations after the search box.
                CleanUpDynamicInteractiveOperations();

                if (items != null && items.Length > 0)
                {
                    _activeInteractiveOperationMenuItems = items;
                    contextMenuStrip1.Items.AddRange(_activeInteractiveOperationMenuItems);
                }
            }

        }

        /// <summary>
        /// The clicked menu item carries its InteractiveOperation in Tag; any other sender shape is
        /// ignored.
        /// </summary>
        void InteractiveOperation_Click(object sender, Component e)
        {
            if (e == null)
                return;

            ToolStripMenuItem oMenu = e as ToolStripMenuItem;

            if (oMenu == null)
                return;

            InteractiveOperation op = oMenu.Tag as InteractiveOperation;

            if (op == null)
                return;

            RunCommand(op);
        }

        /// <summary>
        /// Runs the operation against _activeOperations, which holds the context record's selected
        /// row.
        /// </summary>
        private void RunCommand(InteractiveOperation op)
        {
            _activeOperations.InvokeInteractiveOperation(op, true);
        }

        /// <summary>
        /// Removes each dynamic item from the menu, disposes its submenus depth first, then
        /// disposes it. The field is left as an empty array, not null, so later search and key
        /// handling see no items.
        /// </summary>
        private void CleanUpDynamicInteractiveOperations()
        {
            if (_activeInteractiveOperationMenuItems != null)
            {
                foreach (ToolStripItem oItem in _activeInteractiveOperationMenuItems)
                {
                    contextMenuStrip1.Items.Remove(oItem);
                    CleanUpDynamicInteractiveRecursive(oItem as ToolStripMenuItem);
                    oItem.Dispose();
                }

                _activeInteractiveOperationMenuItems = new ToolStripItem[] { };
            }
        }

        /// <summary>
        /// Copies the dropdown items to an array and clears the collection first, so disposing does
        /// not change the collection being looped over.
        /// </summary>
        private void CleanUpDynamicInteractiveRecursive(ToolStripMenuItem item)
        {
            if (item == null)
                return;

            ToolStripItem[] arr = new ToolStripItem[item.DropDownItems.Count];
            item.DropDownItems.CopyTo(arr, 0);
            item.DropDownItems.Clear();

            foreach (ToolStripItem oSubItem in arr)
            {
                CleanUpDynamicInteractiveRecursive(oSubItem as ToolStripMenuItem);
                oSubItem.Dispose();
            }
        }


        /// <summary>
        /// The first click clears the placeholder and turns on filtering for the text typed next.
        /// </summary>
        private void tsmSearch_Click(object sender, EventArgs e)
        {
            _isSearchBoxInFocus = false;
            tsmSearch.Text = string.Empty;
            tsmSearch.ForeColor = Color.Black;
        }

        /// <summary>
        /// Returns focus to the menu when the pointer leaves the search box, so the menu keeps
        /// keyboard input.
        /// </summary>
        private void tsmSearch_MouseLeave(object sender, EventArgs e)
        {
            contextMenuStrip1.Focus();
        }

        /// <summary>
        /// Down or Enter moves focus to the first visible operation item; it does nothing when no
        /// items exist or none are visible.
        /// </summary>
        private void tsmSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Down || e.KeyData == Keys.Enter)
            {
                if (_activeInteractiveOperationMenuItems == null)
                    return;

                List<ToolStripItem> visibleItems = _activeInteractiveOperationMenuItems.Where(item => item.Visible).ToList();

                if (visibleItems.Count > 0)
                {
                    contextMenuStrip1.Focus();
                    visibleItems.First().Select();
                }
            }
        }

        /// <summary>
        /// Passes the current items and search text to ApplyVisibility, except while the
        /// placeholder is being shown.
        /// </summary>
        private void tsmSearch_TextChanged(object sender, EventArgs e)
        {
            if (!_isSearchBoxInFocus)
                ApplyVisibility(_activeInteractiveOperationMenuItems, tsmSearch.Text);
        }

        /// <summary>
        /// Resets the placeholder each time the menu opens. The flag is set first so the
        /// TextChanged raised by writing "Search" does not filter.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            _isSearchBoxInFocus = true;
            tsmSearch.Text = "Search";
            tsmSearch.ForeColor = Color.LightGray;
        }

        /// <summary>
        /// Reorders and sorts the parent grid columns according to preferences.
        /// </summary>
        public bool InvalidateLayout()
        {
            // Uses the preset layout stored for the current table; the result is true only when at
            // least one column ends up visible.
            return InvalidateLayout(oEngine.PresetsManager.GetTableLayout(_tableName, null));
        }

        /// <summary>
        /// Applies a custom preset layout derived from the given column; a null layout leaves the
        /// grid unchanged, and the layout result is discarded.
        /// </summary>
        public void InvalidateCustomLayout(string fromColumn)
        {
            // ReSharper disable once RedundantNameQualifier
            CalnoRix.ZalriVio.Client.Presets.TableLayoutDescriptor customLayout = oEngine.PresetsManager.GetCustomParnetTableLayout(_tableName, fromColumn);
            if (customLayout != null)
            {
                InvalidateLayout(customLayout);
            }
        }

        //<summary>
        //Reorders and sorts the parent grid columns according to the given layout.
        //</summary>
        public bool InvalidateLayout(TableLayoutDescriptor tableRepository)
        {
            // Rebuilds the visible columns in preset index order. Each column gets its schema
            // header and width and is shown unless it is internal, hidden in the preset, or under
            // an ADM lockdown restriction. Example: indexes 2, 0, 1 for C, A, B give the order A,
            // B, C.
            try
            {
                int visibleColumnsWidth = 0;
                IOrderedEnumerable<KeyValuePair<string, ColumnLayoutDescriptor>> columnsSortedByIndex = tableRepository.TableDescriptor.OrderBy(cd => cd.Value.Index);
                ZalriVioTableSchema cSchema = ZalriVioSchemaFactory.Schema[_tableName];

                //Clear the control.
                oGridGrouping.TableDescriptor.VisibleColumns.Clear();

                /*Process the data - processing includes :
                 *                1. Change header text
                 *                2. Resize grid columns
                 *                3. Change to visible or not */
                foreach (KeyValuePair<string, ColumnLayoutDescriptor> oCol in columnsSortedByIndex)
                {
                    ColumnLayoutDescriptor columnLayout = oCol.Value;

                    GridColumnDescriptor oGridColumns = oGridGrouping.TableDescriptor.Columns[columnLayout.Name];
                    ZalriVioFieldDescriptor columnSchemaInfo = ZalriVioSchemaFactory.Schema[_tableName, columnLayout.Name];

                    // Preset columns that the grid or the schema does not know are skipped without
                    // error.
                    if (oGridColumns == null || columnSchemaInfo == null)
                    {
                        continue;
                    }

                    ZalriVioFieldDescriptor cField = cSchema[columnLayout.Name];

                    oGridColumns.HeaderText = cField.Header;

                    //If ADM restriction is not applied to the column, and the next conditions are true - add column to the visible collection.                   
                    bool visibleCol = !columnSchemaInfo.InternalProperty && columnLayout.Visible && !ADMFactory.IsColumnHasLockdownRestriction(_tableName, columnLayout.Name);

                    //If the preset repository width is equal or less than 0 set the col width the Syncfusion Descriptor width.
                    int width = columnLayout.Width <= 0 ? oGridColumns.Width : columnLayout.Width;
                    // The width is stored even for hidden columns. Example: a preset width of 0
                    // keeps the grid's current width, such as the default 30.
                    oGridColumns.Width = width;

                    if (visibleCol)
                    {
                        oGridGrouping.TableDescriptor.VisibleColumns.Add(columnLayout.Name);
                        visibleColumnsWidth += width;
                    }
                }

                // An empty visible list is logged as a warning and reported as failure to
                // BindWithModel.
                if (oGridGrouping.TableDescriptor.VisibleColumns.Count == 0)
                {
                    // ReSharper disable once RedundantNameQualifier
                    CalnoRix.General.sxTrace.WriteEvent(TraceEventType.Warning, "The parent grid visible columns list is empty.");
                    return false;
                }
            }
            catch (Exception oEx)
            {
                // Any exception, such as a null layout passed in, is traced and reported as false.
                sxTrace.WriteEvent(TraceEventType.Error, "Error during apply sort order of parent grid. " + sxDebug.GetRecursiveException(oEx));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fires every 1000 ms while IsVisible is true and repaints the whole grid.
        /// </summary>
        private void _visibilityTimer_Tick(object sender, EventArgs e)
        {
            oGridGrouping.Refresh();
        }


        /// <summary>
        /// Takes a total height that includes the column header. Example: 110 with a 40-pixel
        /// header gives a record row height of 70. Values of zero or less are ignored.
        /// </summary>
        public void UpdateRowHeight(int rowHeight)
        {
            if (rowHeight > 0)
            {
                this.rowHeight = rowHeight - oGridGrouping.TableDescriptor.TableOptions.ColumnHeaderRowHeight;
                oGridGrouping.TableDescriptor.TableOptions.RecordRowHeight = this.rowHeight;
                oGridGrouping.Refresh();
            }
        }

        /// <summary>
        /// Adds the header height back before calling UpdateRowHeight, so the current height is
        /// reapplied unchanged. Example: 70 + 40 = 110, and 110 - 40 = 70, followed by a refresh.
        /// </summary>
        private void IncreaseRefreshRate()
        {
            UpdateRowHeight(rowHeight + oGridGrouping.TableDescriptor.TableOptions.ColumnHeaderRowHeight );
        }
       

        /// <summary>
        /// Grid mouse down, skipped when the global MouseEvents setting is off. A right click opens
        /// the operations menu only when there are items. Every press then goes through drill-down
        /// handling and records the drag start.
        /// </summary>
        void oGridGrouping_TableControlMouseDown(object sender, GridTableControlMouseEventArgs e)
        {

            if (GroupingGridSettings.Instance.MouseEvents == false)
                return;
            Point location = e.Inner.Location;

            if (e.Inner.Button == MouseButtons.Right)
            {
                int y = e.Inner.Y;

                if (_activeInteractiveOperationMenuItems != null && _activeInteractiveOperationMenuItems.Length > 0)
                {
                    this.contextMenuStrip1.Show(this, e.Inner.X, y);
                }
            }
            HandleFullDrillDown(e);
            _mouseDragInProgress = true;
            // The scroll position and point captured here are the baseline for the drag arithmetic
            // in MouseMove.
            _viewWindowLastHorizontalScroll = oGridGrouping.TableControl.GetCurrentHScrollPixelPos();
            _viewWindowLastMousePosition = location;
        }

        /// <summary>
        /// Toggles the counter info dropdown when a click lands inside the focus cue of a
        /// SeverityLevel column cell. Hit-test misses return, and errors are traced.
        /// </summary>
        void HandleFullDrillDown(GridTableControlMouseEventArgs e)
        {
            try
            {
                if (GroupingGridSettings.Instance.MouseEvents == false)
                    return;

                Point location = e.Inner.Location;

                int row, col;

                if (!e.TableControl.PointToRowCol(location, out row, out col))
                {
                    return;
                }

                Element clickedElement = null;

                if (oGridGrouping.Table.Elements.Count > row)
                {
                    clickedElement = oGridGrouping.Table.Elements[row];
                }

                int fieldIndex = e.TableControl.Model.ColIndexToField(col);
                string field = e.TableControl.TableDescriptor.VisibleColumns[fieldIndex].Name;

                Syncfusion.Grouping.Record record = clickedElement.GetRecord();

                if (record != null)
                {
                    // Trigger on counter cells.
                    PerfCounter counter = record.GetValue(field) as PerfCounter;

                    Rectangle r = e.TableControl.RecordFieldToRectangle(clickedElement, field);

                    Rectangle CounterRect = CounterRenderer.GetCounterFocuseCueBounds(r, false, false, false);

                    // Here SeverityLevel is matched on the column name, while painting matches it
                    // on the counter's name.
                    if (CounterRect.Contains(location) && IsSeverityLevelCounter(field))
                    {
                        ShowMoreCellInfoPanel(counter, r, row, col);
                    }
                }
            }
            catch (Exception oEX)
            {
                Trace.WriteLine("Error during paint show counter info. " + sxDebug.GetRecursiveException(oEX));
            }

        }
        /// <summary>
        /// Highlights a column with thick borders. When colName is missing it falls back to a
        /// column named like the table, and when both are missing nothing changes, including
        /// ColNameContextual.
        /// </summary>
        internal void SetBorderHighlight(string colName, string tableName)
        {
            if (oGridGrouping.TableDescriptor.Columns[colName] == null)
            {
                if (oGridGrouping.TableDescriptor.Columns[tableName] == null)
                    return;

                colName = tableName;
            }

            ColNameContextual = colName;

            // The header gets top, left and bottom borders and record cells left, right and
            // bottom; the CellDrawn handler adds top and right borders to each cell while
            // painting.
            oGridGrouping.TableDescriptor.Columns[colName].Appearance.ColumnHeaderCell.Borders.Top = new GridBorder(GridBorderStyle.Standard, CounterRenderer.CurrentColorThemeManager.BorderColor, GridBorderWeight.Thick);
            oGridGrouping.TableDescriptor.Columns[colName].Appearance.ColumnHeaderCell.Borders.Left = new GridBorder(GridBorderStyle.Standard, CounterRenderer.CurrentColorThemeManager.BorderColor, GridBorderWeight.Thick);
            oGridGrouping.TableDescriptor.Columns[colName].Appearance.ColumnHeaderCell.Borders.Bottom = new GridBorder(GridBorderStyle.Standard, CounterRenderer.CurrentColorThemeManager.BorderColor, GridBorderWeight.Thick);

            oGridGrouping.TableDescriptor.Columns[colName].Appearance.AnyRecordFieldCell.Borders.Left = new GridBorder(GridBorderStyle.Standard, CounterRenderer.CurrentColorThemeManager.BorderColor, GridBorderWeight.Thick);
            oGridGrouping.TableDescriptor.Columns[colName].Appearance.AnyRecordFieldCell.Borders.Right = new GridBorder(GridBorderStyle.Standard, CounterRenderer.CurrentColorThemeManager.BorderColor, GridBorderWeight.Thick);
            oGridGrouping.TableDescriptor.Columns[colName].Appearance.AnyRecordFieldCell.Borders.Bottom = new GridBorder(GridBorderStyle.Standard, CounterRenderer.CurrentColorThemeManager.BorderColor, GridBorderWeight.Thick);
        }

        /// <summary>
        /// Clears the borders on the highlighted column's header and record cells and forgets the
        /// column; without a highlight it does nothing.
        /// </summary>
        internal void ResetBorderHighlight()
        {
            if (!string.IsNullOrEmpty(ColNameContextual))
            {
                oGridGrouping.TableDescriptor.Columns[ColNameContextual].Appearance.ColumnHeaderCell.Borders?.ResetAll();
                oGridGrouping.TableDescriptor.Columns[ColNameContextual].Appearance.AnyRecordFieldCell.Borders?.ResetAll();
                ColNameContextual = null;
            }
        }

        /// <summary>
        /// Exact, case-sensitive match on the name "SeverityLevel".
        /// </summary>
        private bool IsSeverityLevelCounter(string val)
        {
            if (val == "SeverityLevel")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shows a pop-up view with counter info.
        /// </summary>
        /// <param name="counter"></param>
        /// <param name="cellBoundsRect"></param>

        private void ShowMoreCellInfoPanel(PerfCounter counter, Rectangle cellBoundsRect, int rowIndex, int colIndex, bool hold = false)
        {
            // Works as a toggle: if any dropdown is already showing, the click only closes it, and
            // the next click opens a new one.
            if (CustomDropDown.IsShowingDropDown)
            {
                CustomDropDown.CloseDropdown();
            }
            else
            {
                CounterDropDownInfo ci = new CounterDropDownInfo(_virtualExpertConfigurationComponent);

                ci.SwitchToStressSettings += new EventHandler<SwitchToStressSettingsEventArgs>(counterInfo_SwitchToStressSettings);

                // The Disposed handler detaches the stress-settings handler again, so the dropdown
                // holds no reference to this control afterwards.
                ci.Disposed += new EventHandler(counterInfo_disposed);
                ci.SetDock(true);

                ci.ShowOnlyStressLevelCounterInfo(counter, oEngine);

                // Anchors the dropdown at the cell's top-right corner, the point PaintListIcon
                // checks to draw the list icon.
                Point pt = cellBoundsRect.Location;

                pt.X += cellBoundsRect.Width;

                CustomDropDown.ShowDropDown(ci, this.oGridGrouping, pt);

            }
        }

        void counterInfo_disposed(object sender, EventArgs e)
        {
            CounterDropDownInfo cinfo = sender as CounterDropDownInfo;

            if (cinfo != null)
            {
                // Removing a freshly created delegate works because delegates compare equal by
                // target and method.
                cinfo.SwitchToStressSettings -= new EventHandler<SwitchToStressSettingsEventArgs>(counterInfo_SwitchToStressSettings);
            }
        }

        void counterInfo_SwitchToStressSettings(object sender, SwitchToStressSettingsEventArgs a)
        {
            // The dropdown closes before the stress-settings operation opens, and the UI manager
            // must be a ZalriVioUIManager for the cast to succeed.
            CustomDropDown.CloseDropdown();
            ((ZalriVioUIManager)oEngine.UIManager).ToolBarOperations.StressSettingsOperations.InvokeOperation(eToolBarStressSettingsOperations.OpenCounterInfo, a.CounterInfo);
        }

        //<summary>
        //Invalidates the parent grid.
        //</summary>
        internal void RefreshGrid()
        {
            // Refreshes the model cache, then repaints. The first refresh after a bind reapplies
            // the row height and clears the dirty flags; later refreshes only invalidate. Without
            // a model nothing happens.
            ViewModel view = _viewModel;

            if (view != null)
            {
                view.UpdateCache();

                if (_bindModel)
                {
                    _bindModel = false;

                    IncreaseRefreshRate();

                    oGridGrouping.Table.TableDirty = false;
                    oGridGrouping.Table.SummariesDirty = false;

                }
                else
                {
                    oGridGrouping.Invalidate();
                }

                // Scrollbars are recalculated after every refresh, because the cache update can
                // change the content size.
                oGridGrouping.TableControl.Invalidate();
                oGridGrouping.TableControl.UpdateScrollBars();
            }
        }

        /// <summary>
        /// Marks the table and summaries dirty, but only between a bind and the first RefreshGrid.
        /// </summary>
        public void StartEditingTable()
        {
            if (_bindModel)
            {
                oGridGrouping.Table.TableDirty = true;
                oGridGrouping.Table.SummariesDirty = true;
            }
        }

        /// <summary>
        /// Called when a model finishes binding. When QueueSafeInvoke returns true, nothing else
        /// runs on this call.
        /// </summary>
        public void OnModelBindingComplete(ViewModel model)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, model))
                return;

            SuspendLayout();

            try
            {
                // Only the bound model rebinds the grid's source, with TableDirty raised during
                // the swap; any other model just refreshes its cache.
                if (_viewModel == model)
                {
                    oGridGrouping.Table.TableDirty = true;

                    model.UpdateCache();

                    oGridGrouping.DataSource = model.GetDataSource();

                    SafeInvalidateListView();
                    oGridGrouping.Table.TableDirty = false;
                }
                else
                {
                    model.UpdateCache();
                }
            }
            finally
            {
                // ResumeLayout(false) resumes layout without forcing one right away.
                ResumeLayout(false);
            }
        }

        /// <summary>
        /// Starts the install operation for the context record. The instruction id depends on its
        /// entity type, with one default for all other types. Aborted actions are ignored, failures
        /// and security errors get a warning box, and other errors are traced and shown.
        /// </summary>
        public void OnInstallCellClick(object sender, InstallCellClickEventArgs e)
        {
            string installGuid = "7968A467-582B-4FD2-919E-90E4967F9091";

            try
            {
                ucParentGridView parent = this;
                if (parent != null)
                {
                    var record = parent._contextRecord;

                    if (record != null)
                    {
                        switch (record.EntityType)
                        {
                            case eEntityType.XDVDA:
                                installGuid = "EA288821-FBBB-465D-91FE-3557F50182D2";
                                break;
                            case eEntityType.XDBroker:
                                installGuid = "DAB1E784-2A6E-4FA0-82FA-316237445B4C";
                                break;
                        }

                        oEngine.StartOperation(installGuid, CalnoRix.ZalriVio.Instructions.InstructionType.Basic, new List<paRecord>() { record });
                    }

                }
            }
            catch (CalnoRix.ZalriVio.Instructions.ActionAbortedException)
            {
            }
            catch (CalnoRix.ZalriVio.Instructions.ActionFailedException ex)
            {
                MessageBox.Show(ex.Message, "ZalriVio - Could not execute", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (CalnoRix.ZalriVio.Client.SecurityPolicy.EvaluationFailedException ex)
            {
                MessageBox.Show(ex.Message, "Security Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                string title = "Action";

                try
                {
                    // The instruction title is only used to label the error; a failure to look it
                    // up is ignored and keeps the title "Action".
                    var instruction = CalnoRix.ZalriVio.Instructions.InstructionFactory.CreateFactory().GetInstruction(installGuid);
                    if (instruction != null)
                    {
                        title = instruction.InstructionInfo.Title;
                    }
                }
                catch { }

                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error has occurred during invoking operation '{0}'.\r\n{1}", title, sxEventLog.GetExceptionDescription(ex, true));
                MessageBoxEx.Show("An error occurred invoking operation '" + title + "'." + sxDebug.GetRecursiveException(ex),
                    Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);

            }
        }

        /// <summary>
        /// Disposes designer components, including the context menu and the refresh timer, which
        /// were created inside the components container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer setup: the context menu starts with only the search box, the refresh timer
        /// interval is 1000 ms, and the grid fills the control inside a 1-pixel padding.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmSearch = new System.Windows.Forms.ToolStripTextBox();
            this._visibilityTimer = new System.Windows.Forms.Timer(this.components);
            this.oGridGrouping = new Syncfusion.Windows.Forms.Grid.Grouping.GridGroupingControl();
            this.contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.oGridGrouping)).BeginInit();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmSearch});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(213, 51);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // tsmSearch
            // 
            this.tsmSearch.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tsmSearch.Name = "tsmSearch";
            this.tsmSearch.Size = new System.Drawing.Size(152, 23);
            this.tsmSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tsmSearch_KeyDown);
            this.tsmSearch.Click += new System.EventHandler(this.tsmSearch_Click);
            this.tsmSearch.MouseLeave += new System.EventHandler(this.tsmSearch_MouseLeave);
            this.tsmSearch.TextChanged += new System.EventHandler(this.tsmSearch_TextChanged);
            // 
            // _visibilityTimer
            // 
            this._visibilityTimer.Interval = 1000;
            this._visibilityTimer.Tick += new System.EventHandler(this._visibilityTimer_Tick);
            // 
            // oGridGrouping
            // 
            this.oGridGrouping.Appearance.AnyCell.DropDownStyle = Syncfusion.Windows.Forms.Grid.GridDropDownStyle.Exclusive;
            this.oGridGrouping.AutoPopulateRelations = false;
            this.oGridGrouping.BackColor = System.Drawing.SystemColors.Window;
            this.oGridGrouping.ChildGroupOptions.ShowColumnHeaders = true;
            this.oGridGrouping.ContextMenuStrip = this.contextMenuStrip1;
            this.oGridGrouping.Dock = System.Windows.Forms.DockStyle.Fill;
            this.oGridGrouping.Location = new System.Drawing.Point(1, 1);
            this.oGridGrouping.Name = "oGrid";
            this.oGridGrouping.Size = new System.Drawing.Size(945, 54);
            this.oGridGrouping.TabIndex = 1;
            this.oGridGrouping.TableDescriptor.AllowEdit = false;
            this.oGridGrouping.TableDescriptor.AllowNew = false;
            this.oGridGrouping.TableDescriptor.AllowRemove = false;
            this.oGridGrouping.TableOptions.ColumnsMaxLengthStrategy = Syncfusion.Windows.Forms.Grid.Grouping.GridColumnsMaxLengthStrategy.AllRecords;
            this.oGridGrouping.TableOptions.VerticalPixelScroll = false;
            this.oGridGrouping.Text = "gridGroupingControl1";
            this.oGridGrouping.VersionInfo = "9.303.0.61";
            // 
            // ucParentGridView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(174)))), ((int)(((byte)(174)))), ((int)(((byte)(174)))));
            this.Controls.Add(this.oGridGrouping);
            this.Name = "ucParentGridView";
            this.Padding = new System.Windows.Forms.Padding(1);
            this.Size = new System.Drawing.Size(947, 56);
            this.contextMenuStrip1.ResumeLayout(false);
            this.contextMenuStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.oGridGrouping)).EndInit();
            this.ResumeLayout(false);
        }

        private System.ComponentModel.BindingList<RecordRow> _records = new System.ComponentModel.BindingList<RecordRow>();
        /// <summary>
        /// Holds the operation filters added in Init and Bind plus the single selected row for the
        /// context record.
        /// </summary>
        private paSelectedRowCollection _activeOperations = new paSelectedRowCollection("");

        #endregion

        /// <summary>
        /// Protected so derived controls can reach the grid and the menu, for example in an
        /// AddCustomCellModels override.
        /// </summary>
        protected Syncfusion.Windows.Forms.Grid.Grouping.GridGroupingControl oGridGrouping;
        protected System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private ToolStripTextBox tsmSearch;
        private IContainer components;
        private System.Windows.Forms.Timer _visibilityTimer;
        /// <summary>
        /// Passed to the grid as its UpdateDisplayFrequency in SetGridProperties.
        /// </summary>
        private int updateDisplayFrequency = 1000;
    }
}
