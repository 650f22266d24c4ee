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
using Syncfusion.Grouping;
using Syncfusion.Windows.Forms.Grid;

namespace Syncfusion.Windows.Forms.Grid.Grouping
{
    public enum GridColumnsMaxLengthStrategy { None, FirstNRecords, AllRecords }
    public enum GridListChangedInsertRemoveBehavior { InvalidateAll, InvalidateVisible, ScrollWithImmediateUpdate }

    /// <summary>A column of a table: a field of the bound rows.</summary>
    public class GridColumnDescriptor
    {
        public GridColumnDescriptor() { }
        public GridColumnDescriptor(string name) { Name = name; MappingName = name; HeaderText = name; }
        public string Name { get; set; } = "";
        public string MappingName { get; set; } = "";
        public string HeaderText { get; set; } = "";
        public int Width { get; set; } = 100;
        public bool ReadOnly { get; set; }
        public GridStyleInfo Appearance { get; } = new GridStyleInfo();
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
        internal event EventHandler Changed;
        public int Count => _columns.Count;
        public GridVisibleColumnDescriptor this[int index] => _columns[index];
        public void Add(GridVisibleColumnDescriptor column) { _columns.Add(column); Changed?.Invoke(this, EventArgs.Empty); }
        public void Add(string name) => Add(new GridVisibleColumnDescriptor(name));
        public void Insert(int index, string name) { _columns.Insert(index, new GridVisibleColumnDescriptor(name)); Changed?.Invoke(this, EventArgs.Empty); }
        public void Remove(string name) { _columns.RemoveAll(c => c.Name == name); Changed?.Invoke(this, EventArgs.Empty); }
        public void Clear() { _columns.Clear(); Changed?.Invoke(this, EventArgs.Empty); }
        public bool Contains(string name) => _columns.Any(c => c.Name == name);
        public int IndexOf(string name) => _columns.FindIndex(c => c.Name == name);
        public void CopyTo(GridVisibleColumnDescriptor[] array, int index) => _columns.CopyTo(array, index);
        internal void Reset(IEnumerable<string> names) { _columns.Clear(); _columns.AddRange(names.Select(n => new GridVisibleColumnDescriptor(n))); Changed?.Invoke(this, EventArgs.Empty); }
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
        public GridTableDescriptorAppearance Appearance { get; } = new GridTableDescriptorAppearance();
        public GridTableDescriptorTableOptions TableOptions { get; } = new GridTableDescriptorTableOptions();
        public bool AllowEdit { get; set; } = true;
        public bool AllowNew { get; set; } = true;
        public bool AllowRemove { get; set; } = true;
        public bool ForceEmptyColumns { get; set; }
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
        public bool ShowColumnHeaders { get; set; }
    }

    /// <summary>The options of the grid's tables.</summary>
    public class GridTableOptions
    {
        public Color SelectionBackColor { get; set; }
        public Color SelectionTextColor { get; set; }
        public bool AllowMultiColumnSort { get; set; }
        public bool AllowSortColumns { get; set; } = true;
        public GridSelectionFlags AllowSelection { get; set; } = GridSelectionFlags.Any;
        public SelectionMode ListBoxSelectionMode { get; set; } = SelectionMode.None;
        public int ColumnsMaxLengthFirstNRecords { get; set; }
        public GridColumnsMaxLengthStrategy ColumnsMaxLengthStrategy { get; set; }
        public bool DrawTextWithGdiInterop { get; set; }
        public bool VerticalPixelScroll { get; set; }
    }

    /// <summary>The grid that shows the records (the grouping grid's TableControl).</summary>
    public class GridTableControl : GridControlBase
    {
        public ToolTip CellToolTip { get; } = new ToolTip();
    }

    /// <summary>A grid of a bound list's records (GridGroupingControl) on DataGridView.</summary>
    public class GridGroupingControl : UserControl
    {
        private object _dataSource;
        private bool _syncing;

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
            TableControl.SelectionChanged += (s, e) => Table.SetSelectedRecords(SelectedRowRecords());
            Table.SelectedRecordsChanged += (s, e) => SelectedRecordsChanged?.Invoke(this, e);
        }

        public event SelectedRecordsChangedEventHandler SelectedRecordsChanged;

        public GridTableControl TableControl { get; }
        public GridModel TableModel => TableControl.Model;
        public GridTableDescriptor TableDescriptor { get; } = new GridTableDescriptor();
        public GridTable Table { get; }
        public GridTableOptions TableOptions { get; } = new GridTableOptions();
        public GridGroupOptionsStyleInfo ChildGroupOptions { get; } = new GridGroupOptionsStyleInfo();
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
                        TableDescriptor.Columns.Add(new GridColumnDescriptor(property.Name));
                    TableDescriptor.VisibleColumns.Reset(TableDescriptor.Columns.Select(c => c.Name));
                }
                finally { _syncing = false; }
                ShowColumns();
                TableControl.DataSource = Table.List;
            }
        }

        /// <summary>The table of a descriptor's name: this grid's own table.</summary>
        public GridTable GetTable(string name) => name == TableDescriptor.Name ? Table : null;

        /// <summary>Marks every table's group drop area; the stand-in has one area for its table.</summary>
        public void AddGroupDropArea(string tableName) { }

        public void SetMetroStyle(object colors) { }

        private void ShowColumns()
        {
            TableControl.Columns.Clear();
            foreach (GridVisibleColumnDescriptor visible in TableDescriptor.VisibleColumns)
            {
                GridColumnDescriptor column = TableDescriptor.Columns[visible.Name];
                if (column == null) continue;
                TableControl.Columns.Add(new DataGridViewTextBoxColumn
                {
                    Name = column.Name,
                    DataPropertyName = column.MappingName,
                    HeaderText = column.HeaderText,
                    Width = column.Width,
                });
            }
        }

        private IEnumerable<Record> SelectedRowRecords() =>
            TableControl.SelectedRows.Cast<DataGridViewRow>().Where(r => r.Index >= 0 && r.Index < Table.Records.Count)
                .OrderBy(r => r.Index).Select(r => Table.Records[r.Index]);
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
