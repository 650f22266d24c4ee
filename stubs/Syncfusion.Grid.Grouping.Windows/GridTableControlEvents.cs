// Stands in for the event data of the Syncfusion grouping grid (namespace Syncfusion.Windows.Forms.Grid.Grouping):
// the table control's events wrap the grid's own event data (Inner) with the table control that raised
// them, and QueryCellStyleInfo hands out the style of a table cell with the column and record it shows.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Syncfusion.Grouping;

namespace Syncfusion.Windows.Forms.Grid.Grouping
{
    public enum GridTableCellType { ColumnHeaderCell, RecordFieldCell, AlternateRecordFieldCell, GroupCaptionCell, ImageCell }

    /// <summary>Which table cell a style is of: its column, the element (record) of its row and its kind.</summary>
    public class GridTableCellStyleInfoIdentity
    {
        public GridTableCellStyleInfoIdentity(GridTable table, GridColumnDescriptor column, Element displayElement, GridTableCellType tableCellType, int rowIndex, int colIndex)
        { Table = table; Column = column; DisplayElement = displayElement; TableCellType = tableCellType; RowIndex = rowIndex; ColIndex = colIndex; }
        public GridTable Table { get; }
        public GridColumnDescriptor Column { get; }
        public Element DisplayElement { get; }
        public GridTableCellType TableCellType { get; }
        public int RowIndex { get; }
        public int ColIndex { get; }
    }

    /// <summary>The style of a table cell.</summary>
    public class GridTableCellStyleInfo : GridStyleInfo
    {
        public GridTableCellStyleInfo(GridTableCellStyleInfoIdentity identity) { Identity = identity; }
        public GridTableCellStyleInfoIdentity TableCellIdentity => (GridTableCellStyleInfoIdentity)Identity;
    }

    public delegate void GridTableCellStyleInfoEventHandler(object sender, GridTableCellStyleInfoEventArgs e);

    /// <summary>Asks the style of a table cell as it is shown; a handler sets its text and colours.</summary>
    public class GridTableCellStyleInfoEventArgs : EventArgs
    {
        public GridTableCellStyleInfoEventArgs(GridTableCellStyleInfo style) { Style = style; }
        public GridTableCellStyleInfo Style { get; }
        public GridTableCellStyleInfoIdentity TableCellIdentity => Style.TableCellIdentity;
    }

    /// <summary>The grid's event data (Inner) with the table control that raised it.</summary>
    public class GridTableControlEventArgs<T> : EventArgs
    {
        public GridTableControlEventArgs(GridTableControl tableControl, T inner) { TableControl = tableControl; Inner = inner; }
        public GridTableControl TableControl { get; }
        public T Inner { get; }
    }

    public class GridTableControlCancelEventArgs : GridTableControlEventArgs<CancelEventArgs>
    { public GridTableControlCancelEventArgs(GridTableControl t, CancelEventArgs inner) : base(t, inner) { } }
    public class GridTableControlMouseEventArgs : GridTableControlEventArgs<MouseEventArgs>
    { public GridTableControlMouseEventArgs(GridTableControl t, MouseEventArgs inner) : base(t, inner) { } }
    public class GridTableControlKeyEventArgs : GridTableControlEventArgs<KeyEventArgs>
    { public GridTableControlKeyEventArgs(GridTableControl t, KeyEventArgs inner) : base(t, inner) { } }
    public class GridTableControlCellClickEventArgs : GridTableControlEventArgs<GridCellClickEventArgs>
    { public GridTableControlCellClickEventArgs(GridTableControl t, GridCellClickEventArgs inner) : base(t, inner) { } }
    public class GridTableControlCurrentCellActivatingEventArgs : GridTableControlEventArgs<GridCurrentCellActivatingEventArgs>
    { public GridTableControlCurrentCellActivatingEventArgs(GridTableControl t, GridCurrentCellActivatingEventArgs inner) : base(t, inner) { } }
    public class GridTableControlDrawCellDisplayTextEventArgs : GridTableControlEventArgs<GridDrawCellDisplayTextEventArgs>
    { public GridTableControlDrawCellDisplayTextEventArgs(GridTableControl t, GridDrawCellDisplayTextEventArgs inner) : base(t, inner) { } }
    public class GridTableControlDrawCellEventArgs : GridTableControlEventArgs<GridDrawCellEventArgs>
    { public GridTableControlDrawCellEventArgs(GridTableControl t, GridDrawCellEventArgs inner) : base(t, inner) { } }
    public class GridTableControlResizingColumnsEventArgs : GridTableControlEventArgs<GridResizingColumnsEventArgs>
    { public GridTableControlResizingColumnsEventArgs(GridTableControl t, GridResizingColumnsEventArgs inner) : base(t, inner) { } }
    public class GridTableControlResizingRowsEventArgs : GridTableControlEventArgs<GridResizingRowsEventArgs>
    { public GridTableControlResizingRowsEventArgs(GridTableControl t, GridResizingRowsEventArgs inner) : base(t, inner) { } }
    public class GridTableControlCurrentCellShowingDropDownEventArgs : GridTableControlEventArgs<CancelEventArgs>
    { public GridTableControlCurrentCellShowingDropDownEventArgs(GridTableControl t, CancelEventArgs inner) : base(t, inner) { } }

    public delegate void GridTableControlCancelEventHandler(object sender, GridTableControlCancelEventArgs e);
    public delegate void GridTableControlMouseEventHandler(object sender, GridTableControlMouseEventArgs e);
    public delegate void GridTableControlKeyEventHandler(object sender, GridTableControlKeyEventArgs e);
    public delegate void GridTableControlCellClickEventHandler(object sender, GridTableControlCellClickEventArgs e);
    public delegate void GridTableControlCurrentCellActivatingEventHandler(object sender, GridTableControlCurrentCellActivatingEventArgs e);
    public delegate void GridTableControlDrawCellDisplayTextEventHandler(object sender, GridTableControlDrawCellDisplayTextEventArgs e);
    public delegate void GridTableControlDrawCellEventHandler(object sender, GridTableControlDrawCellEventArgs e);
    public delegate void GridTableControlResizingColumnsEventHandler(object sender, GridTableControlResizingColumnsEventArgs e);
    public delegate void GridTableControlResizingRowsEventHandler(object sender, GridTableControlResizingRowsEventArgs e);
    public delegate void GridTableControlCurrentCellShowingDropDownEventHandler(object sender, GridTableControlCurrentCellShowingDropDownEventArgs e);
}
