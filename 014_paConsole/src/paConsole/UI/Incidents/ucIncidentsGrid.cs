/*
 * Shows a table of incident rows in a read-only Syncfusion grouping grid and paints many cells
 * itself: history bars, counters, enum text, memory sizes, enabled/disabled flags and trigger
 * links. Init must run before InitView, because InitView asks the data manager for the column
 * schema of the current view. Each InitView first saves the outgoing column layout (order, width,
 * sort) under the previous incident type. It then binds the new table and restores the layout.
 * Double-clicks on group rows and clicks on trigger names are passed on through events.
 * DetachDataTable and ReconnectDataTable swap the bound table for an empty clone and back, keyed
 * by a request id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using log4net;
using Syncfusion.Grouping;
using paConsole.UI.IncidentsViewer.IncidentClasses;
using paConsole.UI.IncidentsViewer.Communication;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Syncfusion.Windows.Forms.Grid;
using CalnoRix.ZalriVio.Incidents;
using System.Reflection;
using CalnoRix.ZalriVio.IncidentsViewer.IncidentClasses;
using CalnoRix.General;
using System.Data.SqlTypes;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Incidents;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Incidents.Schema;
using DevComponents.DotNetBar;
using CalnoRix.ZalriVio.Incidents.Contracts.Info;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.CoreComponents.Extensions;

namespace paConsole.UI.Incidents {
	public partial class ucIncidentsGrid : UserControl {
		/// <summary>
		/// Width used in ApplyColumnsLayout when a column has no positive width in either the
		/// schema or the saved layout.
		/// </summary>
		private const int FallbackColumnWidth = 40;
		/// <summary>
		/// Lower bound for the row-resize cap computed by MaxRowHeight.
		/// </summary>
		protected int _maxRowHeight = 100;
		/// <summary>
		/// User-chosen widths keyed by column MappingName, written by SetColumnWidth and seeded
		/// with 60 by GetColumnWidth; the History column's width is read from
		/// HistoryBar.ColumnWidth instead.
		/// </summary>
		private Dictionary<string, int> _columnWidths = new Dictionary<string, int>();
		private DataTable _dataTable;
		private IncidentsDataManager _dataManager;
		/// <summary>
		/// When true, layout saving and double-click handling are skipped, and stress incidents in
		/// the groups view get a stress history bar.
		/// </summary>
		protected bool IsUpperGrid;
		private IncidentsTablesRepository _tablesRepository;
		private List<DataRow> _selectedRows;
		/// <summary>
		/// Incident type that was last applied by ApplyColumnsLayout, so SaveColumnsLayout files
		/// the outgoing layout under the type that was actually on screen rather than the incoming
		/// one.
		/// </summary>
		private eIncidentType PreviousIncidentType;
		/// <summary>
		/// Set only while ApplyColumnsLayout runs, so SortedColumns_Changed does not flip restored
		/// sort directions.
		/// </summary>
		private bool _isApplyingColumns;
		/// <summary>
		/// When not empty, QueryCellStyleInfo uses this as the text colour of every record cell.
		/// </summary>
		private Color _textColor = Color.Empty;
		private EventHandler<IncidentRowClickedEventArgs> _incidentRowClicked;
		private EventHandler<OpenTriggerSettingsEvenArgs> _triggerSettingsClicked;
		/// <summary>
		/// copy of the data source for export purposes
		/// </summary>
		private DataTable _exportTable;
		/// <summary>
		/// indiacates that the data source has been detached
		/// </summary>
		private bool _isDataSourceDetached;
		/// <summary>
		/// retains the acknowledgment id in cases when the data source gets detached
		/// so that in case a new request came, the data will be reconnected
		/// </summary>
		private int _acknowledgedId;

		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		/// <summary>
		/// Background for cells whose column is part of the current GroupBy, applied in both the
		/// style query and the custom painters.
		/// </summary>
		private static Color GroupByBackColor = Color.FromArgb(187, 213, 253);
		/// <summary>
		/// DateTime cells earlier than this are painted as blank.
		/// </summary>
		private static DateTime MinValidDate = new DateTime(1800, 1, 1);

		/// <summary>
		/// InitializeComponent must run first because InitGrid and HookGridEvents configure oGrid,
		/// which it creates; the selection list exists before any selection event can arrive.
		/// </summary>
		public ucIncidentsGrid() {
			InitializeComponent();
			SelectedRows = new List<DataRow>();
			InitGrid();
			HookGridEvents();
		}

		/// <summary>
		/// Wires the handlers that the designer does not. The painting, width and resize hooks all
		/// assume the grid has already been initialised.
		/// </summary>
		private void HookGridEvents() {
			oGrid.TableControlCellDrawn += oGrid_TableControlCellDrawn;
			oGrid.QueryCellStyleInfo += oGrid_QueryCellStyleInfo;
			oGrid.TableControl.Model.QueryColWidth += Model_QueryColWidth;
			oGrid.TableControlCurrentCellShowingDropDown += oGrid_TableControlCurrentCellShowingDropDown;
			oGrid.TableControlCurrentCellStartEditing += oGrid_TableControlCurrentCellStartEditing;
			oGrid.TableControlResizingColumns += oGrid_TableControlResizingColumns;
			oGrid.TableControlResizingRows += oGrid_TableControlResizingRows;

			oGrid.TableDescriptor.SortedColumns.Changed += SortedColumns_Changed;
			oGrid.TableDescriptor.VisibleColumns.Changed += VisibleColumns_Changed;
		}

		private void VisibleColumns_Changed(object sender, ListPropertyChangedEventArgs e) {
			return;
		}

		/// <summary>
		/// When the user adds a sort on a column whose first-row value is a HistoryBar, int or
		/// double, the direction is switched to Descending. The largest values then come first on
		/// the first click. For example, clicking a count column inserts an ascending sort
		/// descriptor, and this handler changes it to descending. Removals and other list actions,
		/// inserts made while a layout is being applied, and empty tables are ignored. Only row 0
		/// is inspected, so the column type is judged by that one value.
		/// </summary>
		private void SortedColumns_Changed(object sender, ListPropertyChangedEventArgs e) {
			try {
				if (e.Action != ListPropertyChangedType.Insert) {
					return;
				}
				if (_isApplyingColumns) {
					return;
				}

				SortColumnDescriptor sortColumn = e.Item as SortColumnDescriptor;
				if (sortColumn == null) {
					return;
				}

				if ((dataTable == null) || (dataTable.Rows.Count <= 0)) {
					return;
				}

				//firstRow
				DataRow oRow = dataTable.Rows[0];
				if (oRow == null) {
					return;
				}
				if ((oRow[sortColumn.Name] is HistoryBar) ||
					(oRow[sortColumn.Name] is int) ||
					(oRow[sortColumn.Name] is double)) {
					sortColumn.SortDirection = ListSortDirection.Descending;
				}
			} catch (Exception ex) {
				Log.Error("Error during change sort order for counter column. ", ex);
			}
		}

		#region Dispose
		/// <summary>
		/// Painting resources (cached fonts, formats and brushes) are released before the designer
		/// components.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				DisposePaintingResources();
				components.Dispose();
			}

			base.Dispose(disposing);
		}
		#endregion

		#region Grid initialize
		/// <summary>
		/// Runs from the constructor and again from ClearDataSource, so the options are reapplied
		/// after the data source is set to null; AllowResetTableDescriptorWhenDataSourceSetNull
		/// lets the grid reset its descriptor on that null assignment.
		/// </summary>
		private void InitGrid() {
			ZalriVioStyleProvider.InitGridStyle(oGrid, false);
			oGrid.AllowResetTableDescriptorWhenDataSourceSetNull = true;
			oGrid.TableOptions.AllowSortColumns = true;
			oGrid.TableOptions.DefaultColumnWidth = 30;
			// Automatic column lengths are measured over the first 50 records only.
			oGrid.TableOptions.ColumnsMaxLengthFirstNRecords = 50;
			oGrid.TableOptions.ColumnsMaxLengthStrategy = GridColumnsMaxLengthStrategy.FirstNRecords;
			oGrid.TableOptions.ListBoxSelectionMode = SelectionMode.None;
			oGrid.CacheRecordValues = false;
			oGrid.UseDefaultsForFasterDrawing = true;
			oGrid.AllowedOptimizations = EngineOptimizations.All;
			oGrid.InsertRemoveBehavior = GridListChangedInsertRemoveBehavior.InvalidateAll;
			oGrid.ActivateCurrentCellBehavior = GridCellActivateAction.SelectAll;
			// The grid fills {RecordCount} in the top-level caption with the number of records.
			oGrid.TopLevelGroupOptions.CaptionText = "     {RecordCount} Items";
		}
		#endregion

		/// <summary>
		/// Rows may grow to 60% of the grid height, but never below _maxRowHeight. With a 419 px
		/// grid the cap is 251; with a 120 px grid, 60% is 72, so the cap is 100. Any exception
		/// while reading the height falls back to _maxRowHeight.
		/// </summary>
		private int MaxRowHeight {
			get {
				try {
					return Math.Max((int)(oGrid.Height * 0.6), _maxRowHeight);
				} catch {
					return _maxRowHeight;
				}
			}
		}

		/// <summary>
		/// Clamps a row being resized to MaxRowHeight rather than cancelling the resize.
		/// </summary>
		private void oGrid_TableControlResizingRows(object sender, GridTableControlResizingRowsEventArgs e) {
			if (e.Inner.Height > MaxRowHeight) {
				e.Inner.Height = MaxRowHeight;
			}
		}

		/// <summary>
		/// Active only when the CustomWidth setting is on. The History column is the only one that
		/// gets an overridden width, which comes from HistoryBar.ColumnWidth through
		/// GetColumnWidth. All other columns keep the width the grid computes.
		/// </summary>
		private void Model_QueryColWidth(object sender, GridRowColSizeEventArgs e) {
			if (!GroupingGridSettings.Instance.CustomWidth) {
				return;
			}
			int visibleIndex;
			GridVisibleColumnDescriptor visibleColumn;
			GridColumnDescriptor column;

			// Grid column indices include the row header and group indent columns, so they are
			// mapped to VisibleColumns positions first; header and indent columns are skipped.
			if (!TryGetVisibleColumnIndex(e.Index, out visibleIndex)) {
				return;
			}

			visibleColumn = oGrid.TableDescriptor.VisibleColumns[visibleIndex];
			column = oGrid.TableDescriptor.Columns[visibleColumn.Name];
			if (column == null) {
				return;
			}

			if (column.MappingName != "History") {
				return;
			}

			e.Size = GetColumnWidth(column);
			e.Handled = true;
		}

		/// <summary>
		/// Cancelling every edit start keeps the grid read-only, on top of AllowEdit being false.
		/// </summary>
		private void oGrid_TableControlCurrentCellStartEditing(object sender, GridTableControlCancelEventArgs e) {
			e.Inner.Cancel = true;
		}

		/// <summary>
		/// Drop-downs are suppressed for the same reason, since cells use Exclusive drop-down
		/// style.
		/// </summary>
		private void oGrid_TableControlCurrentCellShowingDropDown(object sender, GridTableControlCurrentCellShowingDropDownEventArgs e) {
			e.Inner.Cancel = true;
		}

		private void oGrid_TableControlCurrentCellActivating(object sender, GridTableControlCurrentCellActivatingEventArgs e) {
			e.Inner.Cancel = true;
		}

		/// <summary>
		/// Active only when CustomWidth is on. A mouse drag stores the new width for every column
		/// in the resized range through SetColumnWidth; a header double-click auto-fits each of
		/// them instead. In both cases the grid's own resize is cancelled, so the width applied is
		/// the one set here. Other resize reasons are left to the grid.
		/// </summary>
		private void oGrid_TableControlResizingColumns(object sender, GridTableControlResizingColumnsEventArgs e) {
			if (!GroupingGridSettings.Instance.CustomWidth) {
				return;
			}

			int visibleIndex;
			GridVisibleColumnDescriptor visibleColumn;
			GridColumnDescriptor column;

			if (e.Inner.Reason == GridResizeCellsReason.MouseMove) {
				for (int colIndex = e.Inner.Columns.Left; colIndex <= e.Inner.Columns.Right; colIndex++) {
					if (TryGetVisibleColumnIndex(colIndex, out visibleIndex)) {
						visibleColumn = oGrid.TableDescriptor.VisibleColumns[visibleIndex];
						column = oGrid.TableDescriptor.Columns[visibleColumn.Name];
						SetColumnWidth(column, e.Inner.Width);
					}
				}
				e.Inner.Cancel = true;
			} else if (e.Inner.Reason == GridResizeCellsReason.DoubleClick) {
				for (int colIndex = e.Inner.Columns.Left; colIndex <= e.Inner.Columns.Right; colIndex++) {
					if (TryGetVisibleColumnIndex(colIndex, out visibleIndex)) {
						visibleColumn = oGrid.TableDescriptor.VisibleColumns[visibleIndex];
						column = oGrid.TableDescriptor.Columns[visibleColumn.Name];
						AutoFitColumn(column);
					}
				}
				e.Inner.Cancel = true;
			}
		}

		/// <summary>
		/// Subtracts one for the row header when it is shown and one per grouped column. For
		/// example, with a row header and two grouped columns, grid column 5 maps to visible index
		/// 2. Results outside 0..VisibleColumns.Count-1 return false with -1.
		/// </summary>
		private bool TryGetVisibleColumnIndex(int colIndex, out int visibleIndex) {
			visibleIndex = 0;
			int offset;

			offset = oGrid.TableOptions.ShowRowHeader == true ? 1 : 0;
			offset += oGrid.TableDescriptor.GroupedColumns.Count;

			visibleIndex = colIndex - offset;
			if (visibleIndex < 0 || visibleIndex >= oGrid.TableDescriptor.VisibleColumns.Count) {
				visibleIndex = -1;
				return false;
			}

			return true;
		}

		/// <summary>
		/// Stores the width both in _columnWidths and on the descriptor. For History it also
		/// updates the static HistoryBar.ColumnWidth, which every grid reads, and raises
		/// HistoryColumnWidthChanged.
		/// </summary>
		private void SetColumnWidth(GridColumnDescriptor column, int width) {
			if (_columnWidths.ContainsKey(column.MappingName)) {
				_columnWidths[column.MappingName] = width;
			} else {
				_columnWidths.Add(column.MappingName, width);
			}

			column.Width = width;
			if (column.MappingName == "History") {
				HistoryBar.ColumnWidth = width;
				RaiseHistoryColumnWidthChanged();
			}
		}

		public event EventHandler HistoryColumnWidthChanged;

		private void RaiseHistoryColumnWidthChanged() {
			if (HistoryColumnWidthChanged != null) {
				HistoryColumnWidthChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Starts from a 60 px minimum and widens to the measured header text. It then widens to
		/// the widest of at most the first 100 records, skipping nulls and history bars, which are
		/// painted rather than measured. The current column width is passed to MeasureText as the
		/// available space, so long text is measured as wrapped to the row height.
		/// </summary>
		private void AutoFitColumn(GridColumnDescriptor column) {
			int width, columnWidth;
			string headerText;
			int headerHeight;
			SizeF headerSize;

			width = 60;
			columnWidth = GetColumnWidth(column);
			headerText = column.HeaderText;
			headerHeight = oGrid.TableDescriptor.TableOptions.ColumnHeaderRowHeight;
			headerSize = MeasureText(headerText, headerHeight, columnWidth);
			if (headerSize.Width > width) {
				width = (int)headerSize.Width;
			}

			for (int i = 0; i < oGrid.Table.Records.Count && i < 100; i++) {
				object value = oGrid.Table.Records[i].GetValue(column.Name);
				if ((value != null) && !(value is HistoryBar) && !(value is ComplexHistoryBar)) {
					double rowHeight = oGrid.TableDescriptor.TableOptions.RecordRowHeight;
					String text = Convert.ToString(value);
					SizeF textSize = MeasureText(text, (float)rowHeight, columnWidth);
					if (textSize.Width > width) {
						width = (int)textSize.Width;
					}
				}
			}
			SetColumnWidth(column, width);
		}

		/// <summary>
		/// History always reads the static bar width. Other columns are seeded with 60 on first
		/// request, so an unknown column reports 60 from then on until SetColumnWidth changes it.
		/// </summary>
		private int GetColumnWidth(GridColumnDescriptor column) {
			if (column.MappingName == "History") {
				return HistoryBar.ColumnWidth;
			}

			if (!_columnWidths.ContainsKey(column.MappingName)) {
				_columnWidths.Add(column.MappingName, 60);
			}
			return _columnWidths[column.MappingName];
		}

		/// <summary>
		/// Text whose natural width fits the available width (width minus the 5 px margin), or is
		/// under 150 px, returns that width plus the margin. Longer text is spread over as many
		/// lines as fit in the height. For example, text 400 wide and 15 high in a 50 px row gives
		/// 45 px available, lines = (int)(45/17.5) = 2, lineWidth 200 and remainder 0+5, so 205 is
		/// returned. Empty text returns SizeF.Empty, which never widens a column.
		/// </summary>
		private SizeF MeasureText(String text, float height, float width) {
			if (string.IsNullOrEmpty(text)) return SizeF.Empty;

			SizeF textSize = SizeF.Empty;
			int margin = 5;
			SizeF available = new SizeF(width - margin, height - margin);

			int lines;
			float lineWidth;
			int remainder;

			using (Graphics graphics = this.CreateGraphics()) {
				textSize = graphics.MeasureString(text, oGrid.Font);
			}

			if (textSize.Width < available.Width || textSize.Width < 150) {
				return new SizeF(textSize.Width + margin, height);
			}

			lines = Math.Max((int)(available.Height / (textSize.Height + 0.5 * margin)), 1);
			lineWidth = textSize.Width / lines;
			remainder = (int)(textSize.Width - lines * (int)lineWidth) + margin;
			return new SizeF(lineWidth + remainder, height);

		}

		#region Properties
		/// <summary>
		/// Gets the type of the incidents information.
		/// </summary>
		/// <value>The type of the incidents information.</value>
		public eIncidentsInfoType InfoType { get; protected set; }

		/// <summary>
		/// Null until Init has supplied a data manager; ApplyColumnsLayout and the painters
		/// dereference it, so Init must come first.
		/// </summary>
		private IncidentInfo CurrentIncidentInfo {
			get { return (_dataManager == null) ? null : _dataManager.CurrentIncidentInfo; }
		}

		/// <summary>
		/// Gets/sets the data table which is a data source of the grid.
		/// </summary>
		/// <value>The data table.</value>
		public DataTable dataTable {
			get { return _dataTable; }
			private set { _dataTable = value; }
		}

		/// <summary>
		/// Exposes the inner grid itself, so callers can change any of the options set here.
		/// </summary>
		public GridGroupingControl oIncidentsGrid {
			get { return oGrid; }
		}

		private List<DataRow> SelectedRows {
			get { return _selectedRows; }
			set { _selectedRows = value; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// Returns the same list instance that oGrid_SelectedRecordsChanged keeps updating, not a
		/// snapshot.
		/// </summary>
		public List<DataRow> GetSelectedRows() {
			return SelectedRows;
		}

		/// <summary>
		/// Subscribes to the manager's refresh notice so sort state can be pushed into the schema
		/// before a refresh; ResetGrid removes the subscription.
		/// </summary>
		public void Init(IncidentsDataManager dataManager, eIncidentsInfoType infoType) {
			_dataManager = dataManager;
			_dataManager.OnBeforeRefreshView += DataManager_OnBeforeRefreshView;
			InfoType = infoType;
		}

		/// <summary>
		/// The outgoing layout is saved before the old source is cleared, because saving reads the
		/// live descriptor. A table with no columns leaves the grid unbound. The row height is
		/// captured first and reassigned last, so rebinding and relaying out do not leave a
		/// different height. Any exception is logged and shown to the user in a message box.
		/// </summary>
		public void InitView(DataTable dt, IncidentsTablesRepository tablesRepository) {
			try {
				int originalRowHeight = oGrid.TableDescriptor.TableOptions.RecordRowHeight;
				SaveColumnsLayout();

				_tablesRepository = tablesRepository;

				if (dataTable != null) {
					ClearDataSource();
				}
				if (dt.Columns.Count == 0) {
					return;
				}

				dataTable = dt;
				oGrid.DataSource = dataTable;
				List<IncidentPropertyRepository> incidentsProps = _dataManager.GetColumnsSchemaOfCurrentView(InfoType, CurrentIncidentInfo);
				ApplyColumnsLayout(incidentsProps);
				oGrid.TableDescriptor.TableOptions.RecordRowHeight = originalRowHeight;
			} catch (Exception ex) {
				Log.Error("Error during init incidents grid.", ex);
				MessageBoxEx.Show("Error during init incidents grid. " + sxDebug.GetRecursiveException(ex), "Incidents Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		public void SetRowHeight(int rowHeight) {
			oGrid.TableDescriptor.TableOptions.RecordRowHeight = rowHeight;
			Refresh();
		}

		/// <summary>
		/// Builds a name-to-entry map of the visible columns holding display index, header text and
		/// width. When any column is sorted, each entry also gets Ascending, Descending or None.
		/// Nothing is saved for the upper grid, without a repository, or when no columns are
		/// visible. Entries go under the current info type and PreviousIncidentType.
		/// </summary>
		private void SaveColumnsLayout() {
			if (IsUpperGrid) {
				return;
			}

			var tableDescriptor = oGrid.TableDescriptor;

			var columnsInfo = new Dictionary<string, IncidentPropertyRepository>();

			for (int i = 0; i < tableDescriptor.VisibleColumns.Count; i++)
			{
				var col = tableDescriptor.Columns[tableDescriptor.VisibleColumns[i].Name];
				if (col == null) continue;
				var oProp = new IncidentPropertyRepository() { ColumnName = col.Name, ColumnHeader = col.HeaderText, Index = i, Width = col.Width };
				columnsInfo[col.Name] = oProp;
			}

			if (tableDescriptor.SortedColumns.Count > 0)
			{
				foreach (var kv in columnsInfo)
				{
					if (tableDescriptor.SortedColumns.Contains(kv.Value.ColumnName))
					{
						if (tableDescriptor.SortedColumns[kv.Value.ColumnName].SortDirection == ListSortDirection.Ascending)
						{
							kv.Value.SortedType = ColumnSortedDirection.Ascending;
						}
						else
						{
							kv.Value.SortedType = ColumnSortedDirection.Descending;
						}
					}
					else
					{
						kv.Value.SortedType = ColumnSortedDirection.None;
					}
				}
			}

			if (_tablesRepository == null || columnsInfo.Count == 0)
			{
				return;
			}
			_tablesRepository.SaveRepository(InfoType, PreviousIncidentType, columnsInfo);
		}

		/// <summary>
		/// Clears the visible columns, then merges each schema property with any saved entry
		/// (index, width, sort) for this info type and incident type. Properties are ordered by
		/// display index and their headers, widths, visibility and sorts are applied. If no sort
		/// was restored, a default sort is added: History descending for groups, TimeStamp
		/// descending for instances, otherwise the first column ascending. A null list leaves the
		/// grid with no visible columns. The finally block clears _isApplyingColumns even on that
		/// early return.
		/// </summary>
		private void ApplyColumnsLayout(List<IncidentPropertyRepository> properties) {
			try {
				_isApplyingColumns = true;

				oGrid.TableDescriptor.VisibleColumns.Clear();
				if (properties == null) {
					return;
				}

				// Remembered here so the next SaveColumnsLayout writes to this incident type.
				PreviousIncidentType = CurrentIncidentInfo.IncidentType;
				Dictionary<string, IncidentPropertyRepository> savedColumns;
				if ((_tablesRepository != null) && _tablesRepository.TryGetRepositoryForTable(InfoType, CurrentIncidentInfo.IncidentType, out savedColumns)) {
					IncidentPropertyRepository saved = null;
					foreach (var prop in properties) {
						if (savedColumns.TryGetValue(prop.ColumnName, out saved)) {
							// A saved index of -1 is not copied, so the schema's own index stays.
							if (saved.Index != -1) {
								prop.Index = saved.Index;
							}
							prop.Width = saved.Width;
							// A saved None does not clear a sort the schema already carries.
							if (saved.SortedType != ColumnSortedDirection.None) {
								prop.SortedType = saved.SortedType;
							}
						}
					}
				}

				var tableDescriptor = oGrid.TableDescriptor;
				var hasSortedColumn = false;
				properties.Sort(IncidentPropertyRepository.CompareByDisplayIndex);
				foreach (var prop in properties) {
					var column = oGrid.TableDescriptor.Columns[prop.ColumnName];
					if (column != null) {
						// Update header
						if (prop.ColumnName == "TotalRecentEventsOnLast14Days" || prop.ColumnName == "History") {
							// These headers hold a format placeholder that is replaced with
							// HistoryBar.iShowXDaysBefore.
							column.HeaderText = string.Format(prop.ColumnHeader, HistoryBar.iShowXDaysBefore);
						} else {
							column.HeaderText = prop.ColumnHeader;
						}

						// Only positively sized columns turn wrapping off; zero or negative widths
						// fall back to FallbackColumnWidth.
						if (prop.Width > 0) {
							column.Width = prop.Width;
							column.Wrap(false);
						} else {
							column.Width = FallbackColumnWidth;
						}

						if (prop.Visible) {
							// A column with index -1 is inserted at position 1, right after the
							// first visible column, once at least one column exists; when the list
							// is still empty it is simply added.
							if (oGrid.TableDescriptor.VisibleColumns.Count > 0 && prop.Index == -1) {
								oGrid.TableDescriptor.VisibleColumns.Insert(1, prop.ColumnName);
							} else {
								oGrid.TableDescriptor.VisibleColumns.Add(prop.ColumnName);
							}

							if (prop.SortedType != ColumnSortedDirection.None) {
								ListSortDirection sortOrder = (prop.SortedType == ColumnSortedDirection.Ascending) ? ListSortDirection.Ascending : ListSortDirection.Descending;
								tableDescriptor.SortedColumns.Add(new SortColumnDescriptor(prop.ColumnName, sortOrder));
								hasSortedColumn = true;
							}

						}
					}
				}
				if (hasSortedColumn == false) {
					SortColumnDescriptor defaultSort = null;
					GridColumnDescriptor firstColumn = tableDescriptor.Columns[0];
					if (InfoType == eIncidentsInfoType.IncidentsGroups) {
						defaultSort = new SortColumnDescriptor("History", ListSortDirection.Descending);
					} else if (InfoType == eIncidentsInfoType.IncidentsInstances) {
						defaultSort = new SortColumnDescriptor("TimeStamp", ListSortDirection.Descending);
					} else {
						defaultSort = new SortColumnDescriptor(firstColumn.Name, ListSortDirection.Ascending);
					}

					tableDescriptor.SortedColumns.Clear();
					tableDescriptor.SortedColumns.Add(defaultSort);
				}
			} finally {
				_isApplyingColumns = false;
			}
		}

		/// <summary>
		/// The field is nulled before the grid's source. InitGrid then reapplies the grid options,
		/// and the engine's source list set is emptied.
		/// </summary>
		private void ClearDataSource() {
			dataTable = null;
			oGrid.DataSource = null;
			InitGrid();
			oGrid.Engine.SourceListSet.Clear();
		}

		/// <summary>
		/// Handles only record field cells that have a column. The DataRow is taken directly or
		/// from a DataRowView. Deleted and detached rows are skipped, since ADO.NET throws when
		/// their current values are read. The tooltip shows the value formatted the same way the
		/// painters show it, cut to 200 characters. In the groups view, GroupBy columns get
		/// GroupByBackColor. Exceptions are logged so one bad cell does not stop the grid.
		/// </summary>
		private void oGrid_QueryCellStyleInfo(object sender, GridTableCellStyleInfoEventArgs e) {
			try {
				if (((e.TableCellIdentity.TableCellType != GridTableCellType.RecordFieldCell) &&
					(e.TableCellIdentity.TableCellType != GridTableCellType.AlternateRecordFieldCell)) ||
					(e.TableCellIdentity.Column == null)) {
					return;
				}

				object data = e.TableCellIdentity.DisplayElement.GetData();
				DataRow row = data as DataRow;
				if (row == null) {
					DataRowView rowView = data as DataRowView;
					if (rowView == null || (row = rowView.Row) == null) {
						return;
					}
				}

				if ((row.RowState == DataRowState.Deleted) || (row.RowState == DataRowState.Detached)) return;

				if (!this._textColor.IsEmpty) {
					e.Style.TextColor = this._textColor;
				}

				object value = row[e.TableCellIdentity.Column.Name];
				// Null values and history bars get no tooltip.
				if (value == null || (value is HistoryBar)) {
					return;
				}
				IncidentsTableDescriptor tableSchema = null;
				// The groups view reads the combined schema for all types; other views read the
				// schema of the current incident type.
				if (InfoType == eIncidentsInfoType.IncidentsGroups) {
					tableSchema = IncidentsSchema.Current.GetSchemaForTypes();
				} else {
					tableSchema = IncidentsSchema.Schema[CurrentIncidentInfo.IncidentType];
				}

				String columnName = e.TableCellIdentity.Column.Name;
				IncidentPropertyDescriptor property = null;
				if (!tableSchema.Columns.TryGetValue(columnName, out property)) {
					return;
				}

				String tipText = Convert.ToString(value);
				if (property.ReaderProviderName == "EnumProvider") {
					IncidentsSchema.GetIncidentProvider("EnumProvider", typeof(IIncidentPropertyReader));
					tipText = GetEnumText(value, property);
				} else if (IsMemorySizeColumn(property.Name)) {
					float number;
					if (float.TryParse(value.ToString(), out number)) {
						tipText = MemorySize.ToMemoryFormat(number);
					}
				} else if (IsEnabledDisabledColumn(property.Name)) {
					float number;
					if (float.TryParse(value.ToString(), out number)) {
						tipText = (number == 0) ? "Disabled" : "Enabled";
					}
				}

				// A 250-character value becomes its first 200 characters plus "...", 203 in total.
				if ((!string.IsNullOrEmpty(tipText)) && (tipText.Length > 200)) {
					tipText = string.Format("{0}...", tipText.Substring(0, 200));
				}
				e.Style.CellTipText = tipText;

				if (InfoType == eIncidentsInfoType.IncidentsGroups) {
					if (CurrentIncidentInfo.GroupBy.Contains(columnName)) {
						e.Style.BackColor = GroupByBackColor;
					}
				}
			} catch (Exception ex) {
				Log.Error("Error during query cell style in incidents grid.", ex);
			}
		}

		private bool IsEnabledDisabledColumn(string name) {
			return name == "Hyperthreading" || name == "MaintenanceMode";
		}

		private bool IsMemorySizeColumn(string name) {
			return (name == "TotalMemoryInstalled" || name == "InstalledMemory" || name == "DatastoreCapacity" || name == "DSHACapacity" || name == "DiskCapacity" || name == "LogicalDiskCapacity");
		}

		private void oGrid_TableControlCellDrawn(object sender, GridTableControlDrawCellEventArgs e) {
			OnTableControlCellDrawn(e);
		}

		/// <summary>
		/// Handles only record rows whose row is still attached. The grid column index is turned
		/// into a VisibleColumns index by subtracting the element's group level and one more. For
		/// example, ColIndex 4 at GroupLevel 1 gives 2. Painting errors are logged rather than
		/// thrown from the paint handler.
		/// </summary>
		protected virtual void OnTableControlCellDrawn(GridTableControlDrawCellEventArgs e) {
			GridTableCellStyleInfo style = (GridTableCellStyleInfo)e.Inner.Style;
			GridTableCellStyleInfoIdentity identity = style.TableCellIdentity;
			try {
				if (identity.Column != null) {
					Element element = identity.DisplayElement;
					if (!Element.IsRecord(element)) {
						return;
					}

					object data = element.GetData();
					DataRow row = data as DataRow;
					if (row == null) {
						DataRowView rowView = data as DataRowView;
						if (rowView == null || (row = rowView.Row) == null) {
							return;
						}
					}

					if ((row.RowState == DataRowState.Deleted) || (row.RowState == DataRowState.Detached)) {
						return;
					}

					object value = row[identity.Column.Name];
					int colIndex = e.Inner.ColIndex - element.GroupLevel - 1;
					PaintGridCell(e, style, row, colIndex, value);
				}
			} catch (Exception ex) {
				Log.ErrorFormat("An error occurred while painting a cell\r\n{0}", sxDebug.GetRecursiveException(ex));
			}
		}

		/// <summary>
		/// Draws over the cell the grid has already rendered, inside the style's border margins.
		/// DateTime values are blanked in white when they equal DateTime.MinValue or
		/// SqlDateTime.MinValue, or are earlier than MinValidDate; other dates keep the grid's
		/// drawing. Columns without a case here, or values that fail to parse, also keep the grid's
		/// drawing.
		/// </summary>
		protected virtual void PaintGridCell(GridTableControlDrawCellEventArgs e, GridTableCellStyleInfo style, DataRow oRow, int colIndex, object value) {
			try {
				Graphics graphics = e.Inner.Graphics;
				Rectangle bounds = e.Inner.Bounds;
				bounds = GridMargins.RemoveMargins(bounds, style.BorderMargins.ToMargins());

				if (value is DateTime) {
					DateTime date = (DateTime)value;
					SqlBoolean isEmptyDate = (SqlBoolean)(date == DateTime.MinValue) || (SqlBoolean)((SqlDateTime)date == SqlDateTime.MinValue) || (SqlBoolean)(date < MinValidDate);
					if (isEmptyDate) {
						Color backColor = Color.White;
						Color gradientColor = Color.White;
						FillCellBackground(graphics, ref bounds, ref backColor, ref gradientColor);
					}
					return;
				}

				String name = oGrid.TableDescriptor.VisibleColumns[colIndex].Name;
				switch (name) {
					case "History":
					HistoryBar bar = value as HistoryBar;
					if (bar == null) {
						break;
					}
					// The upper groups grid draws a stress bar for stress incidents. Otherwise the
					// bar is scaled to the upper grid's incident when a subscriber supplies one,
					// or uses its own default scale when none does.
					if (IsUpperGrid && InfoType == eIncidentsInfoType.IncidentsGroups && IncidentsSchema.IsStressIncident(CurrentIncidentInfo.IncidentType)) {
						bar.PaintHistoryStressBar(graphics, bounds);
					} else {
						var upperIncident = GetUpperGridIncident(oRow);
						if (upperIncident != null) {
							bar.PaintHistoryBar(graphics, bounds, upperIncident.HistoryBar.GetMaxScale());
						} else {
							bar.PaintHistoryBar(graphics, bounds);
						}
					}
					break;
					case "TriggerName":
					PaintTriggerCell(graphics, bounds, style, Convert.ToString(value));
					break;
					case "CounterName":
					// Shows the schema header for the row's TableName/CounterName pair, or the raw
					// counter name when the schema has no such field.
					string tableName = Convert.ToString(oRow["TableName"]);
					string ctName = Convert.ToString(oRow["CounterName"]);
					string ctText = null;
					var field = ZalriVioSchemaFactory.Schema.GetField(tableName, ctName);
					if (field != null) ctText = field.Header; else ctText = ctName;
					PaintTextCell(graphics, bounds, style, "CounterName", ctText);
					break;
					case "TotalMemoryInstalled":
					case "InstalledMemory":
					case "DatastoreCapacity":
					case "DSHACapacity":
					case "DiskCapacity":
					case "LogicalDiskCapacity":
					float memValue;
					if (!float.TryParse(value.ToString(), out memValue)) {
						break;
					}
					PaintTextCell(graphics, bounds, style, name, MemorySize.ToMemoryFormat(memValue));
					break;
					case "LastEventOn":
					// Non-empty values keep the grid's own drawing; only an empty value is
					// replaced with "<no incidents>".
					if (!string.IsNullOrEmpty(Convert.ToString(value))) {
						break;
					}
					PaintTextCell(graphics, bounds, style, "LastEventOn", "<no incidents>");
					break;
					case "MaintenanceMode":
					case "Hyperthreading":
					float val;
					if (!float.TryParse(value.ToString(), out val)) {
						break;
					}
					PaintTextCell(graphics, bounds, style, name, val == 0 ? "Disabled" : "Enabled");
					break;
					default:
					// Columns that are missing from the active schema are left as the grid drew
					// them. Providers other than the three handled here also keep the grid's
					// output.
					IncidentsTableDescriptor tableSchema = null;
					if (InfoType == eIncidentsInfoType.IncidentsGroups) {
						tableSchema = IncidentsSchema.Current.GetSchemaForTypes();
					} else {
						tableSchema = IncidentsSchema.Schema[CurrentIncidentInfo.IncidentType];
					}
					IncidentPropertyDescriptor property = null;
					if (!tableSchema.Columns.TryGetValue(name, out property)) {
						return;
					}
					switch (property.ReaderProviderName) {
						case "EnumProvider":
						PaintEnumCell(style, value, graphics, bounds, property);
						break;

						case "CounterValueProvider":
						PaintCounterCell(style, value, graphics, bounds, property);
						break;

						case "TimeSpanProvider":
						// The value must be a TimeSpan; anything else throws and is logged by the
						// catch below.
						string elapsed = ElapsedTime.GetElapsedTimeString((TimeSpan)value);
						PaintTextCell(graphics, bounds, style, "CounterName", elapsed);
						break;
					}
					break;
				}
			} catch (Exception ex) {
				Log.Error("Error during paint enum cell", ex);
			}
		}

		/// <summary>
		/// Fires OnGetUpperGridRow with a fresh args object and returns whatever upperIncident the
		/// handlers leave in it. With several subscribers the last assignment wins; with none the
		/// result is null.
		/// </summary>
		private IncidentGroupBase GetUpperGridIncident(DataRow row) {
			if (OnGetUpperGridRow != null) {
				GetUpperGridRowEventArgs args = new GetUpperGridRowEventArgs() { InfoType = InfoType };
				OnGetUpperGridRow(this, args);
				return args.upperIncident;
			}
			return null;
		}

		public event EventHandler<GetUpperGridRowEventArgs> OnGetUpperGridRow;

		private void PaintCounterCell(GridTableCellStyleInfo style, object value, Graphics graphics, Rectangle bounds, IncidentPropertyDescriptor property) {
			IncidentValueCounter counter = value as IncidentValueCounter;
			if (counter == null) {
				return;
			}

			counter.PaintCounter(graphics, bounds);
		}

		/// <summary>
		/// Paints only when the enum provider is registered; otherwise the grid's own text stays.
		/// </summary>
		private void PaintEnumCell(GridTableCellStyleInfo style, object value, Graphics graphics, Rectangle bounds, IncidentPropertyDescriptor property) {
			object provider = IncidentsSchema.GetIncidentProvider("EnumProvider", typeof(IIncidentPropertyReader));
			if (provider != null) {
				String text = GetEnumText(value, property);
				PaintTextCell(graphics, bounds, style, property.Name, Convert.ToString(text));
			}
		}

		/// <summary>
		/// Casts the raw value into the property's viewer enum and returns its description. For the
		/// Action property, values below 8 are first remapped: 0 to 16, 1 to 8, 2 to 4 to 32, and 5
		/// to 7 to 0. Any result that is not a defined member then falls back to 0. For example,
		/// Action 3 becomes 32 and is described as that member. Any exception, including a value
		/// that is not a boxed int for Action, yields null.
		/// </summary>
		private static String GetEnumText(object value, IncidentPropertyDescriptor property) {
			string text = null;
			try {
				Enum enumValue = (Enum)Enum.ToObject(property.ViewerType, value);
				if (property.Name == "Action") {
					int action = (int)value;
					if (action < 8) {
						int mapped = 0;
						switch (action) {
							case 0:
							mapped = 16;
							break;
							case 1:
							mapped = 8;
							break;
							case 2:
							case 3:
							case 4:
							mapped = 32;
							break;
						}
						enumValue = (Enum)Enum.ToObject(property.ViewerType, mapped);
						value = mapped;
					}

					if (!Enum.IsDefined(property.ViewerType, value)) {
						enumValue = (Enum)Enum.ToObject(property.ViewerType, 0);
					}
				}

				text = IncidentEnumPropertyReader.GetEnumDescription(enumValue, true);
			} catch {
			}
			return text;
		}

		/// <summary>
		/// Uses the style's back colour as both gradient ends, switched to GroupByBackColor for
		/// group-by columns in the groups view. It then fills the cell and draws the text with a
		/// cached brush for the style's text colour.
		/// </summary>
		private void PaintTextCell(Graphics graphics, Rectangle bounds, GridTableCellStyleInfo style, string columnName, String text) {
			Color backColor = style.BackColor;
			Color gradientColor = style.BackColor;
			if (InfoType == eIncidentsInfoType.IncidentsGroups) {
				if (CurrentIncidentInfo.GroupBy.Contains(columnName)) {
					backColor = gradientColor = GroupByBackColor;
				}
			}

			Color textColor = style.TextColor;
			FillCellBackground(graphics, ref bounds, ref backColor, ref gradientColor);

			graphics.DrawString(text, style.GdipFont, GetBrush(ref textColor), bounds, L);
		}

		private void FillCellBackground(Graphics graphics, ref Rectangle bounds, ref Color backColor, ref Color gradientColor) {
			Brush brush = HW(ref backColor, ref gradientColor);
			graphics.FillRectangle(brush, bounds);
		}

		/// <summary>
		/// An empty trigger name means the trigger is gone. It is drawn as "&lt;trigger
		/// deleted&gt;" in black with the normal font. Other names are drawn in blue with an
		/// underlined font, and a click on them is handled in oGrid_TableControlMouseDown.
		/// </summary>
		private void PaintTriggerCell(Graphics graphics, Rectangle bounds, GridTableCellStyleInfo style, String triggerName) {
			Color backColor = Color.White;
			Color gradientColor = Color.White;
			if (InfoType == eIncidentsInfoType.IncidentsGroups) {
				if (CurrentIncidentInfo.GroupBy.Contains("TriggerName")) {
					backColor = gradientColor = GroupByBackColor;
				}
			}
			FillCellBackground(graphics, ref bounds, ref backColor, ref gradientColor);

			Color textColor = string.IsNullOrEmpty(triggerName) ? Color.Black : Color.Blue;
			bool isDeleted = false;
			if (string.IsNullOrEmpty(triggerName)) {
				isDeleted = true;
				triggerName = "<trigger deleted>";
			}

			Font font = GetTriggerFont(style, !isDeleted);
			graphics.DrawString(triggerName, font, GetBrush(ref textColor), bounds, L);
		}

		/// <summary>
		/// Builds a single-line, left-aligned, vertically centred format that ends overlong text
		/// with an ellipsis.
		/// </summary>
		private static StringFormat CreateStringFormat() {
			StringFormat format = new StringFormat();
			format.Trimming = StringTrimming.EllipsisCharacter;
			format.FormatFlags = StringFormatFlags.NoWrap;
			format.Alignment = StringAlignment.Near;
			format.LineAlignment = StringAlignment.Center;
			return format;
		}

		/// <summary>
		/// The underlined font is built from the style passed on the first call and reused on every
		/// later call, so later font changes in the style do not reach trigger links.
		/// </summary>
		private Font GetTriggerFont(GridTableCellStyleInfo style, bool underline) {
			if (underline) {
				if (S == null) {
					S = new Font(style.GdipFont, FontStyle.Underline);
				}
				return S;
			} else {
				return style.GdipFont;
			}
		}

		/// <summary>
		/// Errors while releasing fonts and brushes are logged instead of being thrown out of
		/// Dispose.
		/// </summary>
		private void DisposePaintingResources() {
			try {
				if (S != null) {
					S.Dispose();
				}

				if (L != null) {
					L.Dispose();
				}

				foreach (Brush brush in R.Values) {
					brush.Dispose();
				}
				R.Clear();
			} catch (Exception ex) {
				Log.Error("Error while disposing painting members", ex);
			}
		}

		/// <summary>
		/// Keeps one SolidBrush per ARGB value, creating it on first request; these brushes are
		/// released only in DisposePaintingResources, so callers must not dispose them.
		/// </summary>
		private Brush GetBrush(ref Color color) {
			long key = color.ToArgb();
			Brush brush;
			if (!R.TryGetValue(key, out brush)) {
				brush = new SolidBrush(color);
				R[key] = brush;
			}
			return brush;
		}
		#endregion

		/// <summary>
		/// Ignored in the upper grid. The clicked row index selects a table element.
		/// OnIncidentRowClicked is raised only when the row's "object" column holds an
		/// IncidentGroupBase that has at least one member.
		/// </summary>
		private void oGrid_TableControlCellDoubleClick(object sender, GridTableControlCellClickEventArgs e) {
			try {
				if (IsUpperGrid) {
					return;
				}
				Element element = null;
				int rowIndex = e.Inner.RowIndex;
				if (oGrid.Table.Elements.Count > rowIndex) {
					element = oGrid.Table.Elements[rowIndex];
				}

				if (element == null) {
					return;
				}

				DataRow row = GetDataRow(element);
				if (row == null) {
					return;
				}

				IncidentBase incident = GetIncident(row);
				if (incident != null && incident is IncidentGroupBase && ((IncidentGroupBase)incident).Members.Count > 0) {
					RaiseIncidentRowClicked(incident, row);
				}
			} catch (Exception ex) {
				Log.Error("Error during cell double click in incidents grid.", ex);
			}
		}
		/// <summary>
		/// Records may carry either a DataRow or a DataRowView; anything else yields null.
		/// </summary>
		private static DataRow GetDataRow(Element element) {
			object data = element.GetData();
			if (data is DataRow) {
				return data as DataRow;
			}
			if (data is DataRowView) {
				return ((DataRowView)data).Row;
			}
			return null;
		}

		private IncidentBase GetIncident(DataRow row) {
			IncidentBase incident = GetIncidentFromRow(row);
			return incident;
		}

		/// <summary>
		/// Each row carries its incident object in the "object" column; a missing or non-incident
		/// value gives null.
		/// </summary>
		private IncidentBase GetIncidentFromRow(DataRow row) {
			return row["object"] as IncidentBase;
		}

		private void RaiseIncidentRowClicked(IncidentBase incident, DataRow row) {
			if (_incidentRowClicked != null) {
				_incidentRowClicked(this, new IncidentRowClickedEventArgs(incident, row) { InfoType = InfoType });
			}
		}

		/// <summary>
		/// Active only when the MouseEvents setting is on, and only for the left button. The point
		/// is mapped to a cell, the cell's row to a live record row, and the column to a field
		/// index. A click on the TriggerName column, matched case-insensitively, opens the trigger
		/// settings. Errors are logged.
		/// </summary>
		private void oGrid_TableControlMouseDown(object sender, GridTableControlMouseEventArgs e) {
			if (!GroupingGridSettings.Instance.MouseEvents) {
				return;
			}

			Point location = e.Inner.Location;
			if (e.Inner.Button == MouseButtons.Left)
			{
				if (e.TableControl == null && e.Inner.Clicks == 1) {
					return;
				}

				try {
					int rowIndex, colIndex;
					if (!e.TableControl.PointToRowCol(location, out rowIndex, out colIndex)) {
						return;
					}

					Element element = null;
					if (oGrid.Table.Elements.Count > rowIndex) {
						element = oGrid.Table.Elements[rowIndex];
					}

					DataRow row = DataRowFromElement(element);
					if (row == null) {
						return;
					}

					int fieldIndex = e.TableControl.Model.ColIndexToField(colIndex);
					if (String.Compare(e.TableControl.TableDescriptor.VisibleColumns[fieldIndex].Name, "TriggerName", true) == 0) {
						OpenTriggerSettings(row);
					}

				} catch (Exception ex) {
					Log.Error("Error on mouse down in incidents grid.", ex);
				}
			}
		}

		/// <summary>
		/// Deleted triggers (empty name) and rows without a TriggerId raise nothing, and neither
		/// does a click when no handler is attached.
		/// </summary>
		private void OpenTriggerSettings(DataRow row) {
			String triggerId = Convert.ToString(row["TriggerId"]);
			if (string.IsNullOrEmpty(Convert.ToString(row["TriggerName"]))) {
				return;
			}

			if (!string.IsNullOrEmpty(triggerId) && _triggerSettingsClicked != null) {
				_triggerSettingsClicked(this, new OpenTriggerSettingsEvenArgs() { TriggerId = triggerId });
			}
		}

		/// <summary>
		/// Returns null for non-record elements, elements with no row, and deleted or detached
		/// rows, whose values cannot be read.
		/// </summary>
		protected DataRow DataRowFromElement(Element el) {
			if (el == null || !Element.IsRecord(el)) {
				return null;
			}

			DataRow row = GetDataRow(el);
			if (row == null) {
				return null;
			}
			if ((row.RowState == DataRowState.Deleted) || (row.RowState == DataRowState.Detached)) {
				return null;
			}

			return row;
		}

		public event EventHandler<IncidentRowClickedEventArgs> OnIncidentRowClicked {
			add { _incidentRowClicked += value; }
			remove { _incidentRowClicked -= value; }
		}

		public event EventHandler<OpenTriggerSettingsEvenArgs> OnTriggerSettingsClicked {
			add { _triggerSettingsClicked += value; }
			remove { _triggerSettingsClicked -= value; }
		}

		/// <summary>
		/// Active only when the Selection setting is on. It mirrors the grid's selection changes
		/// into SelectedRows, which GetSelectedRows hands out.
		/// </summary>
		private void oGrid_SelectedRecordsChanged(object sender, SelectedRecordsChangedEventArgs e) {
			if (!GroupingGridSettings.Instance.Selection) {
				return;
			}

			DataRow row = null;
			if (e.SelectedRecord != null) {
				row = GetDataRow(e.SelectedRecord.Record);
			}
			switch (e.Action) {
				case SelectedRecordsChangedType.Add:
				if (SelectedRows != null) {
					SelectedRows.Add(row);
				}

				break;
				case SelectedRecordsChangedType.Remove:
				if (SelectedRows != null) {
					SelectedRows.Remove(row);
				}

				break;
				case SelectedRecordsChangedType.Clear:
				SelectedRows.Clear();
				break;
			}
		}

		/// <summary>
		/// Ignores notices for any incident info other than the one this grid shows.
		/// </summary>
		private void DataManager_OnBeforeRefreshView(object sender, BeforeRefreshViewEventArgs e) {
			if (e.IncidentInfo != CurrentIncidentInfo) {
				return;
			}
			UpdateSortState(e);
		}

		/// <summary>
		/// Writes the grid's current sort direction into each schema property returned for this
		/// view: Ascending, Descending, or None for unsorted columns.
		/// </summary>
		private void UpdateSortState(BeforeRefreshViewEventArgs args) {
			var tableDescriptor = oGrid.TableDescriptor;
			List<IncidentPropertyRepository> properties = _dataManager.GetColumnsSchemaOfCurrentView(InfoType, args.IncidentInfo);
			if (properties != null) {
				foreach (var prop in properties) {
					if (tableDescriptor.SortedColumns.Contains(prop.ColumnName)) {
						ListSortDirection direction = tableDescriptor.SortedColumns[prop.ColumnName].SortDirection;
						prop.SortedType = (direction == ListSortDirection.Ascending) ? ColumnSortedDirection.Ascending : ColumnSortedDirection.Descending;
					} else {
						prop.SortedType = ColumnSortedDirection.None;
					}
				}
			}
		}

		/// <summary>
		/// Drops the refresh subscription and clears the bound table; errors are logged rather than
		/// thrown.
		/// </summary>
		internal void ResetGrid() {
			try {
				if (_dataManager != null) {
					_dataManager.OnBeforeRefreshView -= DataManager_OnBeforeRefreshView;
				}

				if (dataTable != null) {
					ClearDataSource();
				}
			} catch (Exception ex) {
				Log.Error("Error during reset incidents grid.", ex);
			}
		}

		internal void CreateExportTable() {

			//create a copy of the data table
			_exportTable = dataTable.Clone();

			//convert the enum value to strings first (used when export to excel)
			Dictionary<string, Type> colsEnum = new Dictionary<string, Type>();
			// Enum columns of the clone are retyped to string, and their original types are kept
			// in colsEnum; the clone has the schema but no rows, so retyping is allowed.
			foreach (DataColumn column in _exportTable.Columns) {
				if (column.DataType.IsEnum) {
					colsEnum.Add(column.ColumnName, column.DataType);
					column.DataType = typeof(string);
				}
			}

			//fill the data
			int i, count = dataTable.Rows.Count;
			for (i = 0; i < count; i++) {
				DataRow dr0 = _exportTable.NewRow();
				dr0.ItemArray = new object[_exportTable.Columns.Count];
				foreach (string e in colsEnum.Keys) {
					dr0[e] = Enum.GetName(colsEnum[e], dataTable.Rows[i][e]);
				}
			}
		}

		internal void EndExport() {

		}

		/// <summary>
		/// Refreshes the grid control in case it's not null
		/// </summary>
		public void RefreshGrid() {
			// Refreshes only while a table is bound, so a cleared grid is not repainted
			// needlessly.
			if (oGrid.DataSource != null && dataTable != null) {
				oGrid.Refresh();
			}
		}


		/// <summary>
		/// detaches the data source from the grid for performance reasons when other requests came and the grid is on an idle state
		/// </summary>
		/// <param name="id"></param>
		public void DetachDataTable(int id) {

			//if it's already detached, then nothing to do here
			if (this._isDataSourceDetached == true) {
				// Repeated detach requests are ignored until ReconnectDataTable runs.
				return;
			}

			//get the live datatable
			DataTable dt = dataTable;


			//if the received id is greater then the acknowledgement id, then switch to using the copy datatable
			//which contains the same logic a the original one.
			//the new data will be obtained only when a new information received
			if (id > this._acknowledgedId) {

				//if the data source does not exist, then we have no ned to do anything
				if (dt != null) {
					//create anew datatable
					dt = dt.Clone();
					// Clone copies the schema without rows, so the grid shows an empty table while
					// _dataTable still holds the live one for reconnecting.
					oGrid.DataSource = dt;
					this.oGrid.Refresh();

				}

				// For example, after ReconnectDataTable(5), DetachDataTable(5) changes nothing and
				// leaves the grid attached, while DetachDataTable(6) detaches it. A null table is
				// still marked as detached.
				_isDataSourceDetached = true;
			}
		}

		/// <summary>
		/// reconnect the data source to the grid control when the current view requested in a mannual manner
		/// </summary>
		/// <param name="id"></param>
		public void ReconnectDataTable(int id) {
			// The id is recorded even when nothing is detached, so later DetachDataTable calls
			// with this id or lower are ignored.
			this._acknowledgedId = id;

			//if the works as usual, then we don't need to reconnect
			if (_isDataSourceDetached == false) {
				return;
			}

			oGrid.DataSource = dataTable;
			oGrid.Refresh();

			_isDataSourceDetached = false;
		}
	}
}
