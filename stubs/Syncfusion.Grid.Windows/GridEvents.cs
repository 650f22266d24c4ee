// Stands in for the event data of the Syncfusion grid (namespace Syncfusion.Windows.Forms.Grid) that the
// console's grids handle: cell clicks, current-cell activation, cell drawing, column and row resizing and
// the column width query. Row and column indexes count a header row and a header column at 0.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    public enum GridResizeCellsReason { None, MouseDown, MouseMove, MovingMouse, MouseUp, DoubleClick }

    /// <summary>A range of rows or columns, from Left/Top to Right/Bottom.</summary>
    public class GridRangeInfo
    {
        public int Top { get; private set; }
        public int Left { get; private set; }
        public int Bottom { get; private set; }
        public int Right { get; private set; }
        public static GridRangeInfo Cols(int left, int right) => new GridRangeInfo { Left = left, Right = right };
        public static GridRangeInfo Rows(int top, int bottom) => new GridRangeInfo { Top = top, Bottom = bottom };
    }

    public delegate void GridResizingColumnsEventHandler(object sender, GridResizingColumnsEventArgs e);
    public delegate void GridCellMouseEventHandler(object sender, GridCellMouseEventArgs e);
    public delegate void GridRowColIndexChangingEventHandler(object sender, GridRowColIndexChangingEventArgs e);

    /// <summary>The mouse over a cell.</summary>
    public class GridCellMouseEventArgs : EventArgs
    {
        public GridCellMouseEventArgs(int rowIndex, int colIndex, MouseEventArgs mouseEventArgs) { RowIndex = rowIndex; ColIndex = colIndex; MouseEventArgs = mouseEventArgs; }
        public int RowIndex { get; }
        public int ColIndex { get; }
        public MouseEventArgs MouseEventArgs { get; }
    }

    /// <summary>The grid scrolling to another top row or left column (RowColIndex); Cancel scrolls back.</summary>
    public class GridRowColIndexChangingEventArgs : CancelEventArgs
    {
        public GridRowColIndexChangingEventArgs(int rowColIndex) { RowColIndex = rowColIndex; }
        public int RowColIndex { get; }
    }
    public delegate void GridRowColSizeEventHandler(object sender, GridRowColSizeEventArgs e);

    /// <summary>A column (or columns) being resized to Width; Cancel keeps the width it had.</summary>
    public class GridResizingColumnsEventArgs : CancelEventArgs
    {
        public GridResizingColumnsEventArgs(GridRangeInfo columns, int width, GridResizeCellsReason reason) { Columns = columns; Width = width; Reason = reason; }
        public GridRangeInfo Columns { get; }
        public int Width { get; set; }
        public GridResizeCellsReason Reason { get; }
    }

    /// <summary>A row (or rows) being resized to Height.</summary>
    public class GridResizingRowsEventArgs : CancelEventArgs
    {
        public GridResizingRowsEventArgs(GridRangeInfo rows, int height, GridResizeCellsReason reason) { Rows = rows; Height = height; Reason = reason; }
        public GridRangeInfo Rows { get; }
        public int Height { get; set; }
        public GridResizeCellsReason Reason { get; }
    }

    /// <summary>Asks the size of a row or column; a handler that sets Size marks it Handled.</summary>
    public class GridRowColSizeEventArgs : EventArgs
    {
        public GridRowColSizeEventArgs(int index, int size) { Index = index; Size = size; }
        public int Index { get; }
        public int Size { get; set; }
        public bool Handled { get; set; }
    }

    /// <summary>A click on a cell.</summary>
    public class GridCellClickEventArgs : CancelEventArgs
    {
        public GridCellClickEventArgs(int rowIndex, int colIndex, MouseEventArgs mouseEventArgs) { RowIndex = rowIndex; ColIndex = colIndex; MouseEventArgs = mouseEventArgs; }
        public int RowIndex { get; }
        public int ColIndex { get; }
        public MouseEventArgs MouseEventArgs { get; }
    }

    /// <summary>A cell about to become the current cell; Cancel keeps it from becoming current, and a handler may
    /// set ColIndex to make another cell of the row current instead (0, the header column, makes none).</summary>
    public class GridCurrentCellActivatingEventArgs : CancelEventArgs
    {
        public GridCurrentCellActivatingEventArgs(int rowIndex, int colIndex) { RowIndex = rowIndex; ColIndex = colIndex; }
        public int RowIndex { get; }
        public int ColIndex { get; set; }
    }

    /// <summary>The text of a cell about to be drawn; a handler may change DisplayText or draw it itself.</summary>
    public class GridDrawCellDisplayTextEventArgs : CancelEventArgs
    {
        public GridDrawCellDisplayTextEventArgs(Graphics graphics, GridStyleInfo style, string displayText, Rectangle textRectangle)
        { Graphics = graphics; Style = style; DisplayText = displayText; TextRectangle = textRectangle; }
        public Graphics Graphics { get; }
        public GridStyleInfo Style { get; }
        public string DisplayText { get; set; }
        public Rectangle TextRectangle { get; }
    }

    /// <summary>A cell that has been drawn.</summary>
    public class GridDrawCellEventArgs : CancelEventArgs
    {
        public GridDrawCellEventArgs(Graphics graphics, int rowIndex, int colIndex, Rectangle bounds, GridStyleInfo style)
        { Graphics = graphics; RowIndex = rowIndex; ColIndex = colIndex; Bounds = bounds; Style = style; }
        public Graphics Graphics { get; }
        public int RowIndex { get; }
        public int ColIndex { get; }
        public Rectangle Bounds { get; }
        public GridStyleInfo Style { get; }
    }
}
