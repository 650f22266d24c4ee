// Stands in for the Syncfusion grouping grid (namespace Syncfusion.Windows.Forms.Grid.Grouping),
// built on DataGridView: DataSource fills the table's records and the descriptor's columns, the
// grid shows the descriptor's visible columns in their order, and a selection of rows becomes the
// table's selected records.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Syncfusion.Drawing;
using Syncfusion.Grouping;
using Syncfusion.Windows.Forms.Grid;

namespace Syncfusion.Windows.Forms.Grid.Grouping
{
    public enum GridColumnsMaxLengthStrategy { None, FirstNRecords, AllRecords }
    public enum GridListChangedInsertRemoveBehavior { InvalidateAll, InvalidateVisible, ScrollWithImmediateUpdate }

    /// <summary>The shortcuts the engine may take; kept, the stand-in takes none.</summary>
    [Flags]
    public enum EngineOptimizations { None = 0, DisableCounters = 1, RecordsAsDisplayElements = 2, VirtualMode = 4, PassThroughSort = 8, All = 15 }

    public enum FilterLogicalOperator { And, Or }
    public enum FilterCompareOperator { Equals }

    /// <summary>A condition on a field: its value compared with CompareValue.</summary>
    public class FilterCondition
    {
        public FilterCompareOperator CompareOperator { get; set; }
        public object CompareValue { get; set; }

        /// <summary>Whether a field's value passes: equal values, or values whose text is the same.</summary>
        public bool Matches(object value)
        {
            if (Equals(value, CompareValue)) return true;
            return value != null && CompareValue != null && string.Equals(Convert.ToString(value), Convert.ToString(CompareValue), StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>The conditions of a record filter.</summary>
    public class FilterConditionCollection : IEnumerable<FilterCondition>
    {
        private readonly List<FilterCondition> _conditions = new List<FilterCondition>();
        internal event EventHandler Changed;
        public int Count => _conditions.Count;
        public void Add(FilterCondition condition) { _conditions.Add(condition); Changed?.Invoke(this, EventArgs.Empty); }
        public void Remove(FilterCondition condition) { if (_conditions.Remove(condition)) Changed?.Invoke(this, EventArgs.Empty); }
        public bool Contains(FilterCondition condition) => _conditions.Contains(condition);
        public IEnumerator<FilterCondition> GetEnumerator() => _conditions.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A filter of a table's records on the field Name: its conditions joined by LogicalOperator.
    /// Expression is kept as given; the stand-in does not evaluate expressions, so a filter with one passes every record.</summary>
    public class RecordFilterDescriptor
    {
        private string _expression = "";
        public RecordFilterDescriptor() { Conditions.Changed += (s, e) => Changed?.Invoke(this, EventArgs.Empty); }
        internal event EventHandler Changed;
        public string Name { get; set; } = "";
        public FilterConditionCollection Conditions { get; } = new FilterConditionCollection();
        public FilterLogicalOperator LogicalOperator { get; set; }
        public string Expression
        {
            get { return _expression; }
            set { _expression = value ?? ""; Changed?.Invoke(this, EventArgs.Empty); }
        }

        /// <summary>Whether a record passes: no condition, or its field meets all (And) or any (Or) of them.</summary>
        public bool CompareRecord(Record record)
        {
            if (Conditions.Count == 0 || string.IsNullOrEmpty(Name)) return true;
            object value;
            try { value = record.GetValue(Name); }
            catch (ArgumentException) { return true; }
            return LogicalOperator == FilterLogicalOperator.And ? Conditions.All(c => c.Matches(value)) : Conditions.Any(c => c.Matches(value));
        }
    }

    /// <summary>The record filters of a table, joined by LogicalOperator.</summary>
    public class RecordFilterDescriptorCollection : IEnumerable<RecordFilterDescriptor>
    {
        private readonly List<RecordFilterDescriptor> _filters = new List<RecordFilterDescriptor>();
        private FilterLogicalOperator _logicalOperator;
        internal event EventHandler Changed;
        public int Count => _filters.Count;
        public FilterLogicalOperator LogicalOperator
        {
            get { return _logicalOperator; }
            set { _logicalOperator = value; Changed?.Invoke(this, EventArgs.Empty); }
        }
        public void Add(RecordFilterDescriptor filter)
        {
            _filters.Add(filter);
            filter.Changed += (s, e) => Changed?.Invoke(this, EventArgs.Empty);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Whether a record passes the filters: all (And) or any (Or) of them; with none, every record passes.</summary>
        public bool CompareRecord(Record record)
        {
            if (_filters.Count == 0) return true;
            return LogicalOperator == FilterLogicalOperator.And ? _filters.All(f => f.CompareRecord(record)) : _filters.Any(f => f.CompareRecord(record));
        }

        public IEnumerator<RecordFilterDescriptor> GetEnumerator() => _filters.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A column of a table: a field of the bound rows.</summary>
    public class GridColumnDescriptor
    {
        public GridColumnDescriptor() { }
        public GridColumnDescriptor(string name) { Name = name; MappingName = name; HeaderText = name; }
        public string Name { get; set; } = "";
        public string MappingName { get; set; } = "";
        private string _headerText = "";
        private int _width = 100;
        public string HeaderText { get { return _headerText; } set { _headerText = value; TableDescriptor?.OnColumnChanged(); } }
        public int Width { get { return _width; } set { _width = value; TableDescriptor?.OnColumnChanged(); } }
        public bool ReadOnly { get; set; }
        public bool AllowSort { get; set; } = true;
        public bool AllowFilter { get; set; }
        public bool SortByDisplayMember { get; set; }
        public GridTableDescriptorAppearance Appearance { get; } = new GridTableDescriptorAppearance();
        internal GridTableDescriptor TableDescriptor { get; set; }

        /// <summary>The position of the column among its table's shown columns; -1 when it is not shown.</summary>
        public int GetRelativeColumnIndex() => TableDescriptor?.VisibleColumns.IndexOf(Name) ?? -1;
    }

    /// <summary>A shown column, naming a column of the table.</summary>
    public class GridVisibleColumnDescriptor
    {
        public GridVisibleColumnDescriptor(string name) { Name = name; }
        public string Name { get; }
    }

    public class GridColumnDescriptorCollection : IEnumerable<GridColumnDescriptor>
    {
        private readonly List<GridColumnDescriptor> _columns = new List<GridColumnDescriptor>();
        private readonly GridTableDescriptor _owner;
        internal GridColumnDescriptorCollection(GridTableDescriptor owner) { _owner = owner; }
        internal event EventHandler Changed;
        public int Count => _columns.Count;
        public GridColumnDescriptor this[int index] => _columns[index];
        public GridColumnDescriptor this[string name] => _columns.FirstOrDefault(c => c.Name == name);
        public int Add(GridColumnDescriptor column) { column.TableDescriptor = _owner; _columns.Add(column); Changed?.Invoke(this, EventArgs.Empty); return _columns.Count - 1; }
        public int Add(string name) => Add(new GridColumnDescriptor(name));
        public void Remove(string name) { _columns.RemoveAll(c => c.Name == name); Changed?.Invoke(this, EventArgs.Empty); }
        public void Clear() { _columns.Clear(); Changed?.Invoke(this, EventArgs.Empty); }
        public bool Contains(string name) => _columns.Any(c => c.Name == name);
        public int IndexOf(string name) => _columns.FindIndex(c => c.Name == name);
        public IEnumerator<GridColumnDescriptor> GetEnumerator() => _columns.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The shown columns of a table, in their order.</summary>
    public class GridVisibleColumnDescriptorCollection : IEnumerable<GridVisibleColumnDescriptor>
    {
        private readonly List<GridVisibleColumnDescriptor> _columns = new List<GridVisibleColumnDescriptor>();
        /// <summary>Raised after a column is inserted or removed, or the columns are reset.</summary>
        public event ListPropertyChangedEventHandler Changed;
        private void OnChanged(ListPropertyChangedType action, int index, object item) => Changed?.Invoke(this, new ListPropertyChangedEventArgs(action, index, item));
        public int Count => _columns.Count;
        public GridVisibleColumnDescriptor this[int index] => _columns[index];
        public void Add(GridVisibleColumnDescriptor column) { _columns.Add(column); OnChanged(ListPropertyChangedType.Insert, _columns.Count - 1, column); }
        public void Add(string name) => Add(new GridVisibleColumnDescriptor(name));
        public void Insert(int index, string name) { GridVisibleColumnDescriptor column = new GridVisibleColumnDescriptor(name); _columns.Insert(index, column); OnChanged(ListPropertyChangedType.Insert, index, column); }
        public void Remove(string name)
        {
            int index = IndexOf(name);
            if (index < 0) return;
            GridVisibleColumnDescriptor column = _columns[index];
            _columns.RemoveAt(index);
            OnChanged(ListPropertyChangedType.Remove, index, column);
        }
        public void Clear() { _columns.Clear(); OnChanged(ListPropertyChangedType.Refresh, -1, null); }
        public bool Contains(string name) => _columns.Any(c => c.Name == name);
        public int IndexOf(string name) => _columns.FindIndex(c => c.Name == name);
        public void CopyTo(GridVisibleColumnDescriptor[] array, int index) => _columns.CopyTo(array, index);
        internal void Reset(IEnumerable<string> names) { _columns.Clear(); _columns.AddRange(names.Select(n => new GridVisibleColumnDescriptor(n))); OnChanged(ListPropertyChangedType.Refresh, -1, null); }
        public IEnumerator<GridVisibleColumnDescriptor> GetEnumerator() => _columns.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A related child table.</summary>
    public class GridRelationDescriptor
    {
        public string Name { get; set; } = "";
        public string ChildTableName { get; set; } = "";
        public GridTableDescriptor ChildTableDescriptor { get; set; }
    }

    public class GridRelationDescriptorCollection : List<GridRelationDescriptor> { }

    /// <summary>The appearance of the cells of a table.</summary>
    public class GridTableDescriptorAppearance
    {
        public GridStyleInfo AnyCell { get; } = new GridStyleInfo();
        public GridStyleInfo AnyRecordFieldCell { get; } = new GridStyleInfo();
        public GridStyleInfo GroupCaptionCell { get; } = new GridStyleInfo();
        public GridStyleInfo ColumnHeaderCell { get; } = new GridStyleInfo();
    }

    public class GridTableDescriptorTableOptions
    {
        public int ColumnHeaderRowHeight { get; set; }
        public int RecordRowHeight { get; set; }
    }

    /// <summary>The columns and options of a table.</summary>
    public class GridTableDescriptor
    {
        public string Name { get; set; } = "";
        public GridColumnDescriptorCollection Columns { get; }
        public GridTableDescriptor() { Columns = new GridColumnDescriptorCollection(this); }
        public GridVisibleColumnDescriptorCollection VisibleColumns { get; } = new GridVisibleColumnDescriptorCollection();
        public GridRelationDescriptorCollection Relations { get; } = new GridRelationDescriptorCollection();
        public SortColumnDescriptorCollection SortedColumns { get; } = new SortColumnDescriptorCollection();
        public RecordFilterDescriptorCollection RecordFilters { get; } = new RecordFilterDescriptorCollection();
        /// <summary>The grouped columns; the stand-in shows its records ungrouped.</summary>
        public SortColumnDescriptorCollection GroupedColumns { get; } = new SortColumnDescriptorCollection();
        public GridTableDescriptorAppearance Appearance { get; } = new GridTableDescriptorAppearance();
        public GridTableDescriptorTableOptions TableOptions { get; } = new GridTableDescriptorTableOptions();
        public bool AllowEdit { get; set; } = true;
        public bool AllowNew { get; set; } = true;
        public bool AllowRemove { get; set; } = true;
        public bool ForceEmptyColumns { get; set; }
        /// <summary>Raised when a column's header text or width changes.</summary>
        internal event EventHandler ColumnChanged;
        internal void OnColumnChanged() => ColumnChanged?.Invoke(this, EventArgs.Empty);
        public bool ForceEmptyRelations { get; set; }
        public bool ForceEmptyVisibleColumns { get; set; }
    }

    /// <summary>The table of a grouping grid.</summary>
    public class GridTable : Table
    {
        public GridTable(GridTableDescriptor descriptor) : base(descriptor.Name) { TableDescriptor = descriptor; }
        public GridTableDescriptor TableDescriptor { get; }
    }

    /// <summary>The options of the groups of child tables; kept, the stand-in shows no child tables.</summary>
    public class GridGroupOptionsStyleInfo
    {
        private string _captionText = "";
        internal event EventHandler Changed;
        private bool _showCaption = true;
        public bool ShowColumnHeaders { get; set; }
        /// <summary>Whether the caption is shown above the group's records.</summary>
        public bool ShowCaption
        {
            get { return _showCaption; }
            set { _showCaption = value; Changed?.Invoke(this, EventArgs.Empty); }
        }
        /// <summary>The caption shown above the group's records.</summary>
        public string CaptionText
        {
            get { return _captionText; }
            set { _captionText = value ?? ""; Changed?.Invoke(this, EventArgs.Empty); }
        }
    }

    /// <summary>A sorted (or grouped) column: its name and direction.</summary>
    public class SortColumnDescriptor
    {
        private ListSortDirection _sortDirection;
        public SortColumnDescriptor(string name) : this(name, ListSortDirection.Ascending) { }
        public SortColumnDescriptor(string name, ListSortDirection sortDirection) { Name = name; _sortDirection = sortDirection; }
        public string Name { get; }
        internal event EventHandler Changed;
        public ListSortDirection SortDirection
        {
            get { return _sortDirection; }
            set { if (_sortDirection == value) return; _sortDirection = value; Changed?.Invoke(this, EventArgs.Empty); }
        }
    }

    /// <summary>The sorted (or grouped) columns of a table, by name.</summary>
    public class SortColumnDescriptorCollection : IEnumerable<SortColumnDescriptor>
    {
        private readonly List<SortColumnDescriptor> _columns = new List<SortColumnDescriptor>();
        /// <summary>Raised after a column is inserted, removed or changes direction, or the columns are cleared.</summary>
        public event ListPropertyChangedEventHandler Changed;
        private void OnChanged(ListPropertyChangedType action, int index, object item) => Changed?.Invoke(this, new ListPropertyChangedEventArgs(action, index, item));
        public int Count => _columns.Count;
        public SortColumnDescriptor this[int index] => _columns[index];
        public SortColumnDescriptor this[string name] => _columns.FirstOrDefault(c => c.Name == name);
        public bool Contains(string name) => _columns.Any(c => c.Name == name);
        public void Add(string name) => Add(new SortColumnDescriptor(name));
        public void Add(SortColumnDescriptor column)
        {
            _columns.Add(column);
            column.Changed += (s, e) => { int index = _columns.IndexOf(column); if (index >= 0) OnChanged(ListPropertyChangedType.ItemChanged, index, column); };
            OnChanged(ListPropertyChangedType.Insert, _columns.Count - 1, column);
        }
        public void Clear() { _columns.Clear(); OnChanged(ListPropertyChangedType.Refresh, -1, null); }
        public IEnumerator<SortColumnDescriptor> GetEnumerator() => _columns.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The grouping engine of a grid: its table descriptor.</summary>
    public class GridEngine
    {
        internal GridEngine(GridTableDescriptor tableDescriptor) { TableDescriptor = tableDescriptor; }
        public GridTableDescriptor TableDescriptor { get; }
        /// <summary>The source lists the engine listens to: the bound list, set with the grid's DataSource.</summary>
        public List<IList> SourceListSet { get; } = new List<IList>();
    }

    /// <summary>The current cell of a table control, in the grid's indexes (a header row and column at 0).</summary>
    public class GridCurrentCell
    {
        private readonly DataGridView _grid;
        internal GridCurrentCell(DataGridView grid) { _grid = grid; }
        public int RowIndex => _grid.CurrentCell == null ? -1 : _grid.CurrentCell.RowIndex + 1;
        public int ColIndex => _grid.CurrentCell == null ? -1 : _grid.CurrentCell.ColumnIndex + 1;
    }

    /// <summary>The options of the grid's tables.</summary>
    public class GridTableOptions
    {
        internal DataGridView Grid { get; set; }
        public bool ShowRowHeader
        {
            get { return Grid != null && Grid.RowHeadersVisible; }
            set { if (Grid != null) Grid.RowHeadersVisible = value; }
        }
        public int RowHeaderWidth
        {
            get { return Grid?.RowHeadersWidth ?? 0; }
            set { if (Grid != null && value >= 4) Grid.RowHeadersWidth = value; }
        }
        public Color SelectionBackColor { get; set; }
        public Color SelectionTextColor { get; set; }
        public bool AllowMultiColumnSort { get; set; }
        public bool AllowSortColumns { get; set; } = true;
        public GridSelectionFlags AllowSelection { get; set; } = GridSelectionFlags.Any;
        public SelectionMode ListBoxSelectionMode { get; set; } = SelectionMode.None;
        public int ColumnsMaxLengthFirstNRecords { get; set; }
        public GridColumnsMaxLengthStrategy ColumnsMaxLengthStrategy { get; set; }
        public bool DrawTextWithGdiInterop { get; set; }
        /// <summary>The width of a new column.</summary>
        public int DefaultColumnWidth { get; set; } = 100;
        public bool VerticalPixelScroll { get; set; }
    }

    /// <summary>The grid that shows the records (the grouping grid's TableControl).</summary>
    public class GridTableControl : GridControlBase
    {
        public GridTableControl() : base(new GridTableModel()) { }
        public new GridTableModel Model => (GridTableModel)base.Model;
        public new GridCurrentCell CurrentCell => new GridCurrentCell(this);
        public ToolTip CellToolTip { get; } = new ToolTip();
        internal GridGroupingControl GroupingControl { get { return Model.Owner; } set { Model.Owner = value; } }
        public GridTableDescriptor TableDescriptor => GroupingControl?.TableDescriptor;
        public GridTable Table => GroupingControl?.Table;

        /// <summary>The table the control shows.</summary>
        public GridTable GetTable() => Table;

        /// <summary>The element shown at a point: the column header, a record, or null off the rows.</summary>
        public Element PointToNestedDisplayElement(Point point)
        {
            HitTestInfo hit = HitTest(point.X, point.Y);
            if (hit.Type == DataGridViewHitTestType.ColumnHeader) return new ColumnHeaderElement(Table);
            return hit.Type == DataGridViewHitTestType.Cell || hit.Type == DataGridViewHitTestType.RowHeader ? GroupingControl?.RecordOf(hit.RowIndex) : null;
        }

        /// <summary>The bounds of a field's cell on an element's row (the header cell for the column header); empty when it is not shown.</summary>
        public Rectangle RecordFieldToRectangle(Element element, string fieldName)
        {
            DataGridViewColumn column = Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.Name == fieldName);
            if (column == null || element == null) return Rectangle.Empty;
            if (element.Kind == DisplayElementKind.Header) return GetCellDisplayRectangle(column.Index, -1, false);
            DataGridViewRow row = Rows.Cast<DataGridViewRow>().FirstOrDefault(r => GroupingControl?.RecordOf(r.Index) == element);
            return row == null ? Rectangle.Empty : GetCellDisplayRectangle(column.Index, row.Index, false);
        }

        /// <summary>Whether the horizontal scroll bar shows: Disabled hides it.</summary>
        public GridScrollbarMode HScrollBehavior
        {
            get { return ScrollBars == ScrollBars.Both || ScrollBars == ScrollBars.Horizontal ? GridScrollbarMode.Automatic : GridScrollbarMode.Disabled; }
            set
            {
                bool vertical = ScrollBars == ScrollBars.Both || ScrollBars == ScrollBars.Vertical;
                bool horizontal = value != GridScrollbarMode.Disabled;
                ScrollBars = vertical ? (horizontal ? ScrollBars.Both : ScrollBars.Vertical) : (horizontal ? ScrollBars.Horizontal : ScrollBars.None);
            }
        }

        /// <summary>How far the cells are scrolled to the left, in pixels.</summary>
        public int GetCurrentHScrollPixelPos() => HorizontalScrollingOffset;
        public void SetCurrentHScrollPixelPos(int position) => HorizontalScrollingOffset = Math.Max(0, position);
        public int GetHScrollPixelMinimum() => 0;

        /// <summary>The width of all the cells (the row headers and the shown columns), in pixels.</summary>
        public int GetHScrollPixelWidth() =>
            (RowHeadersVisible ? RowHeadersWidth : 0) + Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Sum(c => c.Width);

        /// <summary>Lays the grid out again, so its scroll bars fit its cells.</summary>
        public void UpdateScrollBars() => PerformLayout();
    }

    /// <summary>The model of a table control.</summary>
    public class GridTableModel : GridModel
    {
        /// <summary>The field (shown column) of a column index: column 0 is the header column.</summary>
        public int ColIndexToField(int colIndex) => colIndex - 1;
        internal GridGroupingControl Owner { get; set; }
        public GridTable Table => Owner?.Table;
        /// <summary>The style of a shown cell, with its text: row 0 holds the column headers.</summary>
        public override GridStyleInfo this[int rowIndex, int colIndex] => Owner.CellStyleAt(rowIndex, colIndex);
    }

    /// <summary>A grid of a bound list's records (GridGroupingControl) on DataGridView.</summary>
    public class GridGroupingControl : UserControl, ISupportInitialize
    {
        /// <summary>Designer batching; the stand-in applies each setting as it is made.</summary>
        public void BeginInit() { }
        public void EndInit() { }

        private object _dataSource;
        private bool _syncing;
        private bool _selecting;
        private bool _filtering;

        public GridGroupingControl()
        {
            TableControl = new GridTableControl
            {
                Dock = DockStyle.Fill,
                AutoGenerateColumns = false,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                RowHeadersVisible = false,
            };
            GroupDropPanel = new Panel { Dock = DockStyle.Top, Height = 24, Visible = false };
            Controls.Add(TableControl);
            Controls.Add(GroupDropPanel);
            Table = new GridTable(TableDescriptor);
            TableDescriptor.VisibleColumns.Changed += (s, e) => { if (!_syncing) ShowColumns(); };
            TableControl.SelectionChanged += (s, e) => { if (!_selecting) Table.SetSelectedRecords(SelectedRowRecords()); };
            Table.SelectedRecordsChanged += (s, e) => { SelectRows(); SelectedRecordsChanged?.Invoke(this, e); };
            Table.ElementsShown = () => new Element[] { new ColumnHeaderElement(Table) }
                .Concat(TableControl.Rows.Cast<DataGridViewRow>().Where(r => r.Visible).Select(r => (Element)RecordOf(r.Index))).ToList();
            TableDescriptor.RecordFilters.Changed += (s, e) => ApplyFilters();
            TableControl.DataBindingComplete += (s, e) => ApplyFilters();
            TableControl.GroupingControl = this;
            Engine = new GridEngine(TableDescriptor);
            Table.RowIndexOf = record => TableControl.Rows.Cast<DataGridViewRow>().Where(r => RecordOf(r.Index) == record).Select(r => r.Index + 1).DefaultIfEmpty(-1).First();
            TableOptions.Grid = TableControl;
            CaptionLabel = new Label { Dock = DockStyle.Top, Visible = false, AutoSize = false, Height = 22, TextAlign = ContentAlignment.MiddleLeft };
            Controls.Add(CaptionLabel);
            Controls.SetChildIndex(CaptionLabel, 1);
            TopLevelGroupOptions.Changed += (s, e) => { CaptionLabel.Text = TopLevelGroupOptions.CaptionText; CaptionLabel.Visible = TopLevelGroupOptions.ShowCaption && CaptionLabel.Text.Length > 0; };
            TableDescriptor.SortedColumns.Changed += (s, e) => ApplySort();
            TableDescriptor.ColumnChanged += (s, e) => { if (!_syncing) ShowColumns(); };
            RaiseTableControlEvents();
        }

        public event SelectedRecordsChangedEventHandler SelectedRecordsChanged;
        public event GridTableControlMouseEventHandler TableControlMouseDown;
        public event GridTableControlKeyEventHandler TableControlCurrentCellKeyUp;
        public event GridTableControlCellClickEventHandler TableControlCellClick;
        public event GridTableControlCellClickEventHandler TableControlCellDoubleClick;
        public event GridTableControlCurrentCellActivatingEventHandler TableControlCurrentCellActivating;
        public event GridTableControlCancelEventHandler TableControlCurrentCellStartEditing;
        public event GridTableControlDrawCellDisplayTextEventHandler TableControlDrawCellDisplayText;
        public event GridTableControlDrawCellEventHandler TableControlCellDrawn;
        public event GridTableControlResizingColumnsEventHandler TableControlResizingColumns;
        public event GridTableControlResizingRowsEventHandler TableControlResizingRows;
        public event GridTableCellStyleInfoEventHandler QueryCellStyleInfo;
        /// <summary>Raised before a cell's drop-down list shows; the stand-in's cells have no drop-down lists.</summary>
        public event GridTableControlCurrentCellShowingDropDownEventHandler TableControlCurrentCellShowingDropDown { add { } remove { } }

        /// <summary>Raises the table control's events from the DataGridView's: mouse, keys, clicks, editing,
        /// formatting (QueryCellStyleInfo), painting (display text, cell drawn) and resizing.</summary>
        private void RaiseTableControlEvents()
        {
            GridTableControl t = TableControl;
            t.MouseDown += (s, e) => TableControlMouseDown?.Invoke(this, new GridTableControlMouseEventArgs(t, e));
            t.KeyUp += (s, e) => TableControlCurrentCellKeyUp?.Invoke(this, new GridTableControlKeyEventArgs(t, e));
            t.CellMouseClick += (s, e) => TableControlCellClick?.Invoke(this, new GridTableControlCellClickEventArgs(t, new GridCellClickEventArgs(e.RowIndex + 1, e.ColumnIndex + 1, e)));
            t.CellMouseDoubleClick += (s, e) => TableControlCellDoubleClick?.Invoke(this, new GridTableControlCellClickEventArgs(t, new GridCellClickEventArgs(e.RowIndex + 1, e.ColumnIndex + 1, e)));
            t.CellBeginEdit += (s, e) =>
            {
                GridCurrentCellActivatingEventArgs activating = new GridCurrentCellActivatingEventArgs(e.RowIndex + 1, e.ColumnIndex + 1);
                TableControlCurrentCellActivating?.Invoke(this, new GridTableControlCurrentCellActivatingEventArgs(t, activating));
                if (activating.Cancel) { e.Cancel = true; return; }
                if (activating.ColIndex != e.ColumnIndex + 1)
                {
                    // The handler made another cell of the row current instead (none for the header column).
                    e.Cancel = true;
                    int column = activating.ColIndex - 1;
                    if (column >= 0 && column < t.ColumnCount) BeginInvoke((Action)(() => ((DataGridView)t).CurrentCell = t.Rows[e.RowIndex].Cells[column]));
                    return;
                }
                TableControlCurrentCellStartEditing?.Invoke(this, new GridTableControlCancelEventArgs(t, e));
            };
            t.ResizingColumns += (s, e) => TableControlResizingColumns?.Invoke(this, new GridTableControlResizingColumnsEventArgs(t, e));
            t.RowHeightChanged += (s, e) =>
            {
                GridResizingRowsEventArgs inner = new GridResizingRowsEventArgs(GridRangeInfo.Rows(e.Row.Index + 1, e.Row.Index + 1), e.Row.Height, GridResizeCellsReason.MouseUp);
                TableControlResizingRows?.Invoke(this, new GridTableControlResizingRowsEventArgs(t, inner));
                if (!inner.Cancel && inner.Height != e.Row.Height) e.Row.Height = inner.Height;
            };
            t.CellFormatting += (s, e) =>
            {
                if (QueryCellStyleInfo == null || e.RowIndex < 0 || e.ColumnIndex < 0) return;
                GridTableCellStyleInfo style = CellStyle(e.RowIndex, e.ColumnIndex, e.Value);
                QueryCellStyleInfo(this, new GridTableCellStyleInfoEventArgs(style));
                bool picture = t.Columns[e.ColumnIndex] is DataGridViewImageColumn;
                if (!picture) e.Value = style.Text;
                if (!style.BackColor.IsEmpty) e.CellStyle.BackColor = style.BackColor;
                else if (style.Interior != null) e.CellStyle.BackColor = style.Interior.BackColor;
                if (!style.TextColor.IsEmpty) e.CellStyle.ForeColor = style.TextColor;
                if (style.Font != null) e.CellStyle.Font = style.Font;
                t.Rows[e.RowIndex].Cells[e.ColumnIndex].ToolTipText = style.CellTipText;
                e.FormattingApplied = !picture;
            };
            t.CellPainting += (s, e) =>
            {
                if (e.RowIndex < 0 || e.ColumnIndex < 0 || (TableControlDrawCellDisplayText == null && TableControlCellDrawn == null)) return;
                GridTableCellStyleInfo style = CellStyle(e.RowIndex, e.ColumnIndex, e.Value);
                style.Text = Convert.ToString(e.FormattedValue);
                style.Font = e.CellStyle.Font;
                style.TextColor = e.CellStyle.ForeColor;
                GridDrawCellDisplayTextEventArgs text = new GridDrawCellDisplayTextEventArgs(e.Graphics, style, style.Text, e.CellBounds);
                TableControlDrawCellDisplayText?.Invoke(this, new GridTableControlDrawCellDisplayTextEventArgs(t, text));
                // A handler that cancels has drawn the text itself; one that changed DisplayText has it drawn here.
                e.Paint(e.ClipBounds, text.Cancel || text.DisplayText != style.Text ? e.PaintParts & ~DataGridViewPaintParts.ContentForeground : e.PaintParts);
                if (!text.Cancel && text.DisplayText != style.Text)
                    TextRenderer.DrawText(e.Graphics, text.DisplayText, style.GdipFont, e.CellBounds, style.TextColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
                e.Handled = true;
                TableControlCellDrawn?.Invoke(this, new GridTableControlDrawCellEventArgs(t, new GridDrawCellEventArgs(e.Graphics, e.RowIndex + 1, e.ColumnIndex + 1, e.CellBounds, style)));
            };
        }

        /// <summary>The style of a shown cell, with its column, record and kind (every other record row alternates).</summary>
        private GridTableCellStyleInfo CellStyle(int row, int column, object value)
        {
            GridColumnDescriptor descriptor = TableDescriptor.Columns[TableControl.Columns[column].Name];
            Record record = RecordOf(row);
            GridTableCellType type = row % 2 == 1 ? GridTableCellType.AlternateRecordFieldCell : GridTableCellType.RecordFieldCell;
            GridTableCellStyleInfo style = new GridTableCellStyleInfo(new GridTableCellStyleInfoIdentity(Table, descriptor, record, type, row + 1, column + 1));
            style.CellValue = value;
            style.Text = Convert.ToString(value);
            style.ImageList = descriptor?.Appearance.AnyRecordFieldCell.ImageList;
            return style;
        }

        public GridTableControl TableControl { get; }
        public GridTableModel TableModel => TableControl.Model;
        public GridTableDescriptor TableDescriptor { get; } = new GridTableDescriptor();
        public GridTable Table { get; }
        public GridTableOptions TableOptions { get; } = new GridTableOptions();
        public GridGroupOptionsStyleInfo ChildGroupOptions { get; } = new GridGroupOptionsStyleInfo();
        public GridGroupOptionsStyleInfo TopLevelGroupOptions { get; } = new GridGroupOptionsStyleInfo();
        public GridEngine Engine { get; }
        public string VersionInfo { get; set; }
        /// <summary>The look of the scroll bars; kept, the DataGridView draws its own.</summary>
        public OfficeScrollBars GridOfficeScrollBars { get; set; }
        /// <summary>Kept; the stand-in reads each value from the record as its cell is shown.</summary>
        public bool CacheRecordValues { get; set; } = true;
        /// <summary>Kept; the DataGridView draws the cells as it does.</summary>
        public bool UseDefaultsForFasterDrawing { get; set; }
        /// <summary>Kept; the stand-in's engine takes no shortcuts.</summary>
        public EngineOptimizations AllowedOptimizations { get; set; }
        /// <summary>Kept; the DataGridView scrolls as its thumb is dragged.</summary>
        public bool HorizontalThumbTrack { get; set; }
        public bool VerticalThumbTrack { get; set; }
        public bool WantTabKey
        {
            get { return !TableControl.StandardTab; }
            set { TableControl.StandardTab = !value; }
        }
        private Label CaptionLabel { get; }

        /// <summary>The table control of a table: this grid's own, under its descriptor's name.</summary>
        public GridTableControl GetTableControl(string name) => name == TableDescriptor.Name ? TableControl : null;
        public GridTableDescriptorAppearance Appearance => TableDescriptor.Appearance;
        public Panel GroupDropPanel { get; }
        public GridVisualStyles GridVisualStyles { get; set; }
        public bool AllowResetTableDescriptorWhenDataSourceSetNull { get; set; } = true;
        public bool AutoPopulateRelations { get; set; } = true;
        public bool ShowNestedPropertiesFields { get; set; } = true;
        public bool InvalidateAllWhenListChanged { get; set; } = true;
        public EngineCounters CounterLogic { get; set; }
        public GridListChangedInsertRemoveBehavior InsertRemoveBehavior { get; set; }
        public GridListChangedInsertRemoveBehavior SortPositionChangedBehavior { get; set; }
        public int UpdateDisplayFrequency { get; set; }
        public int BlinkTime { get; set; }
        public bool BindToCurrencyManager { get; set; } = true;
        public bool AllowSwapDataViewWithDataTableList { get; set; }
        public GridCellActivateAction ActivateCurrentCellBehavior { get; set; }

        public bool ShowGroupDropArea
        {
            get { return GroupDropPanel.Visible; }
            set { GroupDropPanel.Visible = value; }
        }

        /// <summary>The rows: an IList, an IListSource (such as a DataTable) or null.</summary>
        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                _dataSource = value;
                Table.Load(value);
                if (value == null && !AllowResetTableDescriptorWhenDataSourceSetNull) { TableControl.DataSource = null; return; }
                _syncing = true;
                try
                {
                    if (string.IsNullOrEmpty(TableDescriptor.Name))
                        TableDescriptor.Name = (value as System.Data.DataTable)?.TableName ?? "";
                    TableDescriptor.Columns.Clear();
                    foreach (PropertyDescriptor property in Table.Properties)
                        TableDescriptor.Columns.Add(new GridColumnDescriptor(property.Name) { Width = TableOptions.DefaultColumnWidth });
                    TableDescriptor.VisibleColumns.Reset(TableDescriptor.Columns.Select(c => c.Name));
                }
                finally { _syncing = false; }
                ShowColumns();
                Engine.SourceListSet.Clear();
                if (Table.List != null) Engine.SourceListSet.Add(Table.List);
                TableControl.DataSource = Table.List;
                ApplySort();
            }
        }

        /// <summary>The table of a descriptor's name: this grid's own table.</summary>
        public GridTable GetTable(string name) => name == TableDescriptor.Name ? Table : null;

        /// <summary>Marks every table's group drop area; the stand-in has one area for its table.</summary>
        public void AddGroupDropArea(string tableName) { }

        public void SetMetroStyle(object colors) { }

        private void ShowColumns()
        {
            BrushInfo headerInterior = Appearance.ColumnHeaderCell.Interior;
            if (headerInterior != null)
            {
                TableControl.EnableHeadersVisualStyles = false;
                TableControl.ColumnHeadersDefaultCellStyle.BackColor = headerInterior.BackColor;
            }
            TableControl.Columns.Clear();
            foreach (GridVisibleColumnDescriptor visible in TableDescriptor.VisibleColumns)
            {
                GridColumnDescriptor column = TableDescriptor.Columns[visible.Name];
                if (column == null) continue;
                // Fields of pictures (an Image, or its bytes) show as pictures, the others as text.
                Type type = Table.Properties.Find(column.MappingName, true)?.PropertyType;
                DataGridViewColumn shown = type == typeof(byte[]) || typeof(Image).IsAssignableFrom(type ?? typeof(object))
                    ? (DataGridViewColumn)new DataGridViewImageColumn() : new DataGridViewTextBoxColumn();
                shown.Name = column.Name;
                shown.DataPropertyName = column.MappingName;
                shown.HeaderText = column.HeaderText;
                shown.Width = TableControl.Model.ColWidth(TableControl.Columns.Count + 1, column.Width);
                TableControl.Columns.Add(shown);
            }
        }

        private IEnumerable<Record> SelectedRowRecords() =>
            TableControl.SelectedRows.Cast<DataGridViewRow>().OrderBy(r => r.Index).Select(r => RecordOf(r.Index)).Where(r => r != null);

        /// <summary>The record shown on a row of the table control (rows follow the sort, records the list).</summary>
        internal Record RecordOf(int row)
        {
            object item = row >= 0 && row < TableControl.Rows.Count ? TableControl.Rows[row].DataBoundItem : null;
            return item == null ? null : Table.Records.FirstOrDefault(r => ReferenceEquals(r.GetData(), item) || Equals(r.GetData(), item));
        }

        /// <summary>Sorts the bound list by the first sorted column in its direction, where the list can sort.</summary>
        private void ApplySort()
        {
            IBindingList list = Table.List as IBindingList;
            if (list == null || !list.SupportsSorting) return;
            SortColumnDescriptor sorted = TableDescriptor.SortedColumns.Count == 0 ? null : TableDescriptor.SortedColumns[0];
            PropertyDescriptor property = sorted == null ? null : Table.Properties.Find(sorted.Name, true);
            if (property != null) list.ApplySort(property, sorted.SortDirection);
            else if (list.IsSorted) list.RemoveSort();
        }

        /// <summary>Shows only the rows whose records pass the table descriptor's record filters.</summary>
        private void ApplyFilters()
        {
            if (_filtering || TableControl.DataSource == null || TableControl.BindingContext == null) return;
            _filtering = true;
            CurrencyManager manager = (CurrencyManager)TableControl.BindingContext[TableControl.DataSource];
            manager.SuspendBinding();
            try
            {
                foreach (DataGridViewRow row in TableControl.Rows)
                {
                    Record record = RecordOf(row.Index);
                    bool shown = record == null || TableDescriptor.RecordFilters.CompareRecord(record);
                    if (row.Visible != shown) row.Visible = shown;
                }
            }
            finally
            {
                manager.ResumeBinding();
                _filtering = false;
            }
        }

        /// <summary>Selects the rows of the table's selected records (when they were selected in code).</summary>
        private void SelectRows()
        {
            if (_selecting) return;
            _selecting = true;
            try
            {
                foreach (DataGridViewRow row in TableControl.Rows)
                {
                    bool selected = Table.SelectedRecords.Contains(RecordOf(row.Index));
                    if (row.Selected != selected) row.Selected = selected;
                }
            }
            finally { _selecting = false; }
        }

        /// <summary>The style of a shown cell in the grid's indexes: row 0 is the column headers.</summary>
        internal GridTableCellStyleInfo CellStyleAt(int rowIndex, int colIndex)
        {
            DataGridViewColumn column = TableControl.Columns[colIndex - 1];
            if (rowIndex == 0)
            {
                GridTableCellStyleInfo header = new GridTableCellStyleInfo(new GridTableCellStyleInfoIdentity(Table, TableDescriptor.Columns[column.Name], new ColumnHeaderElement(Table), GridTableCellType.ColumnHeaderCell, 0, colIndex));
                header.Text = column.HeaderText;
                return header;
            }
            DataGridViewCell cell = TableControl.Rows[rowIndex - 1].Cells[colIndex - 1];
            GridTableCellStyleInfo style = CellStyle(rowIndex - 1, colIndex - 1, cell.Value);
            style.Text = Convert.ToString(cell.FormattedValue);
            return style;
        }
    }

    /// <summary>A change of the source list of a table: the table and the list's own change.</summary>
    public class TableListChangedEventArgs : EventArgs
    {
        public TableListChangedEventArgs(Table table, ListChangedEventArgs listChangedEventArgs) { Table = table; ListChangedEventArgs = listChangedEventArgs; }
        public Table Table { get; }
        public ListChangedEventArgs ListChangedEventArgs { get; }
    }

    /// <summary>The colours of the Metro look of the grid.</summary>
    public class GridMetroColors
    {
        public GridMetroColors()
        {
            HeaderColor = new GridMetroHoverColors();
            GroupDropAreaColor = new GridMetroBackColors();
        }
        public GridMetroHoverColors HeaderColor { get; }
        public GridMetroBackColors GroupDropAreaColor { get; }
        public Color HeaderBottomBorderColor { get; set; }
    }

    public class GridMetroHoverColors
    {
        public Color HoverColor { get; set; }
        public Color PressedColor { get; set; }
    }

    public class GridMetroBackColors
    {
        public Color BackColor { get; set; }
    }
}
