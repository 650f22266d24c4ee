// Stands in for the Syncfusion grid (namespaces Syncfusion.Drawing, Syncfusion.Windows.Forms and
// Syncfusion.Windows.Forms.Grid): the grid model, the cell models and renderers that the console
// derives from, the Metro form, and the style and option values it sets.
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Syncfusion.Drawing
{
    /// <summary>A solid background of a colour.</summary>
    public class BrushInfo
    {
        public BrushInfo(Color backColor) { BackColor = backColor; }
        public Color BackColor { get; }
    }
}

namespace Syncfusion.Windows.Forms
{
    public enum GridVisualStyles { SystemTheme, Office2007Blue, Metro }

    /// <summary>The look of a grid's scroll bars.</summary>
    public enum OfficeScrollBars { None, Metro }

    /// <summary>A form in the Metro look (MetroForm) on Form: its maximize and minimize boxes are the form's; its caption
    /// and border colours, font and thickness are kept (the plain form draws the system caption and border).</summary>
    public class MetroForm : Form
    {
        public Color BorderColor { get; set; }
        public int BorderThickness { get; set; } = 1;
        public Color CaptionBarColor { get; set; }
        public Color CaptionButtonColor { get; set; }
        public Color CaptionButtonHoverColor { get; set; }
        public Font CaptionFont { get; set; }
        public Color CaptionForeColor { get; set; }
        public Color MetroColor { get; set; }

        public bool ShowMaximizeBox
        {
            get { return MaximizeBox; }
            set { MaximizeBox = value; }
        }

        public bool ShowMinimizeBox
        {
            get { return MinimizeBox; }
            set { MinimizeBox = value; }
        }
    }

    /// <summary>A handler of the mouse over a part of a control: HitTest says whether the mouse is over its part
    /// (a non-zero value), and it then gets the mouse events until CancelMode.</summary>
    public interface IMouseController
    {
        string Name { get; }
        Cursor Cursor { get; }
        int HitTest(MouseEventArgs e, IMouseController controller);
        void MouseHoverEnter();
        void MouseHover(MouseEventArgs e);
        void MouseHoverLeave(EventArgs e);
        void MouseDown(MouseEventArgs e);
        void MouseMove(MouseEventArgs e);
        void MouseUp(MouseEventArgs e);
        void CancelMode();
    }
}

namespace Syncfusion.Windows.Forms.Grid
{
    [Flags]
    public enum GridSelectionFlags { None = 0, Row = 1, Column = 2, Cell = 4, Multiple = 8, Any = 15 }
    public enum GridVerticalAlignment { Top, Middle, Bottom }
    public enum GridHorizontalAlignment { Left, Center, Right }
    public enum GridDropDownStyle { Editable, Exclusive, AutoComplete }
    public enum GridCellActivateAction { None, SetCurrent, SelectAll, PositionCaret, DblClickOnCell }
    public enum GridScrollbarMode { Automatic, Enabled, Disabled }
    public enum GridCellSizeKind { Default }

    /// <summary>The four margins of a rectangle, in pixels.</summary>
    public class GridMargins
    {
        public GridMargins(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }

        /// <summary>The rectangle inside the margins.</summary>
        public static Rectangle RemoveMargins(Rectangle rectangle, GridMargins margins) =>
            margins == null ? rectangle : Rectangle.FromLTRB(rectangle.Left + margins.Left, rectangle.Top + margins.Top, rectangle.Right - margins.Right, rectangle.Bottom - margins.Bottom);
    }

    /// <summary>The margins of a cell's style (its border margins).</summary>
    public class GridMarginsInfo
    {
        public int Left { get; set; }
        public int Top { get; set; }
        public int Right { get; set; }
        public int Bottom { get; set; }
        public GridMargins ToMargins() => new GridMargins(Left, Top, Right, Bottom);
    }

    /// <summary>The style of a cell: its value, text, colours, alignment and cell type.</summary>
    public class GridStyleInfo
    {
        public object CellValue { get; set; }
        public string Text { get; set; } = "";
        public string CellType { get; set; } = "Static";
        public GridDropDownStyle DropDownStyle { get; set; }
        public string CellTipText { get; set; } = "";
        public string Format { get; set; } = "";
        public bool ReadOnly { get; set; }
        public bool Enabled { get; set; } = true;
        public bool WrapText { get; set; } = true;
        public bool AutoSize { get; set; }
        public object Tag { get; set; }
        public Color TextColor { get; set; } = Color.Empty;
        public Color BackColor { get; set; } = Color.Empty;
        public Font Font { get; set; }
        public StringTrimming Trimming { get; set; }
        public GridVerticalAlignment VerticalAlignment { get; set; }
        public GridHorizontalAlignment HorizontalAlignment { get; set; }
        public int ImageIndex { get; set; } = -1;
        /// <summary>The cell's background brush.</summary>
        public Syncfusion.Drawing.BrushInfo Interior { get; set; }
        public ImageList ImageList { get; set; }
        /// <summary>The font text is drawn with: Font, or the default font.</summary>
        public Font GdipFont => Font ?? Control.DefaultFont;
        /// <summary>Which cell the style is of (set by the grid that made it).</summary>
        public object Identity { get; set; }
        /// <summary>The cell's four border lines.</summary>
        public GridBordersInfo Borders { get; } = new GridBordersInfo();
        /// <summary>The room the cell's borders take inside its bounds.</summary>
        public GridMarginsInfo BorderMargins { get; } = new GridMarginsInfo();
    }

    public enum GridBorderStyle { Standard }
    public enum GridBorderWeight { Thick }

    /// <summary>One border line of a cell: its style, colour and weight.</summary>
    public class GridBorder
    {
        public GridBorder(GridBorderStyle style, Color color, GridBorderWeight weight)
        {
            Style = style;
            Color = color;
            Weight = weight;
        }

        public GridBorderStyle Style { get; }
        public Color Color { get; }
        public GridBorderWeight Weight { get; }
    }

    /// <summary>The four border lines of a cell; a line left null is the grid's default.</summary>
    public class GridBordersInfo
    {
        public GridBorder Top { get; set; }
        public GridBorder Left { get; set; }
        public GridBorder Right { get; set; }
        public GridBorder Bottom { get; set; }

        /// <summary>Puts all four lines back to the grid's default.</summary>
        public void ResetAll()
        {
            Top = Left = Right = Bottom = null;
        }
    }

    /// <summary>The options of a grid model.</summary>
    public class GridModelOptions
    {
        public MouseButtons SelectCellsMouseButtonsMask { get; set; } = MouseButtons.Left;
    }

    /// <summary>The model of a grid: its options and its cell models by cell type.</summary>
    public class GridModel
    {
        /// <summary>Asks the width of each column as the grid lays its columns out.</summary>
        public event GridRowColSizeEventHandler QueryColWidth;

        /// <summary>The width of a column: what a QueryColWidth handler gives, else the given width.</summary>
        public int ColWidth(int colIndex, int width)
        {
            GridRowColSizeEventArgs e = new GridRowColSizeEventArgs(colIndex, width);
            QueryColWidth?.Invoke(this, e);
            return e.Handled ? e.Size : width;
        }

        public GridModelOptions Options { get; } = new GridModelOptions();

        /// <summary>The grid that shows this model (set by the grid).</summary>
        internal GridControlBase Control { get; set; }

        /// <summary>The style of a shown cell, with its value and text: row 0 holds the column headers, column 0 the row headers.</summary>
        public virtual GridStyleInfo this[int rowIndex, int colIndex]
        {
            get
            {
                GridStyleInfo style = new GridStyleInfo();
                DataGridView grid = Control;
                if (grid == null || colIndex < 1 || colIndex > grid.Columns.Count || rowIndex < 0 || rowIndex > grid.Rows.Count) return style;
                if (rowIndex == 0) { style.Text = grid.Columns[colIndex - 1].HeaderText; return style; }
                DataGridViewCell cell = grid.Rows[rowIndex - 1].Cells[colIndex - 1];
                style.CellValue = cell.Value;
                style.Text = Convert.ToString(cell.FormattedValue);
                return style;
            }
        }
        public System.Collections.Generic.Dictionary<string, GridCellModelBase> CellModels { get; } = new System.Collections.Generic.Dictionary<string, GridCellModelBase>();
    }

    /// <summary>The base of the grid controls: a DataGridView with a grid model.</summary>
    public class GridControlBase : DataGridView
    {
        public GridControlBase() : this(new GridModel()) { }
        protected GridControlBase(GridModel model)
        {
            Model = model;
            model.Control = this;
            ViewLayout = new GridViewLayout(this);
            MouseMove += (s, e) => LastMousePosition = PointToScreen(e.Location);
            MouseDown += (s, e) => LastMousePosition = PointToScreen(e.Location);
            RaiseCellMouseEvents();
            Scroll += (s, e) => OnScrolled(e);
            ColumnAdded += (s, e) => _widths[e.Column] = e.Column.Width;
            ColumnWidthChanged += (s, e) => OnResizingColumns(e.Column, e.Column.Width, GridResizeCellsReason.MouseUp);
            ColumnDividerDoubleClick += (s, e) => e.Handled = OnResizingColumns(Columns[e.ColumnIndex], Columns[e.ColumnIndex].Width, GridResizeCellsReason.DoubleClick);
        }

        public GridModel Model { get; }

        /// <summary>Where the cells lie on the control.</summary>
        public GridViewLayout ViewLayout { get; }

        /// <summary>Where the mouse was at the last mouse move or press over the grid, in screen coordinates.</summary>
        public Point LastMousePosition { get; private set; }

        /// <summary>The look of the scroll bars; kept, the DataGridView draws its own.</summary>
        public Syncfusion.Windows.Forms.OfficeScrollBars GridOfficeScrollBars { get; set; }

        /// <summary>Raised when the mouse rests over a cell, and when it leaves the cell it rested over.</summary>
        public event GridCellMouseEventHandler CellMouseHover;
        public event GridCellMouseEventHandler CellMouseHoverLeave;

        /// <summary>Raised when the grid scrolls to another top row or left column; Cancel scrolls back.</summary>
        public event GridRowColIndexChangingEventHandler TopRowChanging;
        public event GridRowColIndexChangingEventHandler LeftColChanging;

        private int _hoverRow = -1, _hoverCol = -1;
        private bool _hovering;

        private void RaiseCellMouseEvents()
        {
            CellMouseMove += (s, e) => { _hoverRow = e.RowIndex; _hoverCol = e.ColumnIndex; };
            MouseHover += (s, e) =>
            {
                if (_hoverRow < -1 || _hoverCol < -1) return;
                Point p = PointToClient(Control.MousePosition);
                _hovering = true;
                CellMouseHover?.Invoke(this, new GridCellMouseEventArgs(_hoverRow + 1, _hoverCol + 1, new MouseEventArgs(Control.MouseButtons, 0, p.X, p.Y, 0)));
            };
            CellMouseLeave += (s, e) =>
            {
                if (!_hovering) return;
                _hovering = false;
                Point p = PointToClient(Control.MousePosition);
                CellMouseHoverLeave?.Invoke(this, new GridCellMouseEventArgs(e.RowIndex + 1, e.ColumnIndex + 1, new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0)));
                ResetMouseEventArgs();
            };
        }

        private bool _scrolling;

        private void OnScrolled(ScrollEventArgs e)
        {
            if (_scrolling || e.OldValue == e.NewValue) return;
            bool vertical = e.ScrollOrientation == ScrollOrientation.VerticalScroll;
            GridRowColIndexChangingEventHandler handler = vertical ? TopRowChanging : LeftColChanging;
            if (handler == null) return;
            int index = vertical ? FirstDisplayedScrollingRowIndex + 1 : FirstDisplayedScrollingColumnIndex + 1;
            GridRowColIndexChangingEventArgs args = new GridRowColIndexChangingEventArgs(index);
            handler(this, args);
            if (!args.Cancel) return;
            _scrolling = true;
            try
            {
                if (vertical) FirstDisplayedScrollingRowIndex = Math.Max(0, Math.Min(RowCount - 1, e.OldValue));
                else HorizontalScrollingOffset = Math.Max(0, e.OldValue);
            }
            finally { _scrolling = false; }
        }

        /// <summary>The row and column at a point (a header row and column at 0); false off the cells.</summary>
        public bool PointToRowCol(Point pt, out int rowIndex, out int colIndex)
        {
            HitTestInfo hit = HitTest(pt.X, pt.Y);
            rowIndex = hit.RowIndex + 1;
            colIndex = hit.ColumnIndex + 1;
            return hit.Type == DataGridViewHitTestType.Cell || hit.Type == DataGridViewHitTestType.ColumnHeader;
        }

        /// <summary>The row and column at a point; off the cells, the nearest ones within the given distance in pixels
        /// (any distance when it is negative).</summary>
        public bool PointToRowCol(Point pt, out int rowIndex, out int colIndex, int allowedDistance)
        {
            if (PointToRowCol(pt, out rowIndex, out colIndex)) return true;
            Rectangle inside = DisplayRectangle;
            if (allowedDistance >= 0) inside.Inflate(-allowedDistance, -allowedDistance);
            Point near = new Point(Math.Max(inside.Left, Math.Min(inside.Right - 1, pt.X)), Math.Max(inside.Top, Math.Min(inside.Bottom - 1, pt.Y)));
            if (allowedDistance >= 0 && (Math.Abs(near.X - pt.X) > allowedDistance || Math.Abs(near.Y - pt.Y) > allowedDistance)) return false;
            return PointToRowCol(near, out rowIndex, out colIndex);
        }

        /// <summary>A column's width changed by the user (or asked to fit, on a double click).</summary>
        public event GridResizingColumnsEventHandler ResizingColumns;

        private int _resizing;
        private readonly System.Collections.Generic.Dictionary<DataGridViewColumn, int> _widths = new System.Collections.Generic.Dictionary<DataGridViewColumn, int>();

        /// <summary>Raises ResizingColumns; a cancelled resize puts the column back to its former width.</summary>
        private bool OnResizingColumns(DataGridViewColumn column, int width, GridResizeCellsReason reason)
        {
            if (_resizing > 0) return false;
            GridResizingColumnsEventArgs e = new GridResizingColumnsEventArgs(GridRangeInfo.Cols(column.Index + 1, column.Index + 1), width, reason);
            ResizingColumns?.Invoke(this, e);
            _resizing++;
            try
            {
                int former;
                if (e.Cancel && reason == GridResizeCellsReason.MouseUp && _widths.TryGetValue(column, out former)) column.Width = former;
                else if (!e.Cancel && e.Width != column.Width) column.Width = e.Width;
            }
            finally { _resizing--; }
            _widths[column] = column.Width;
            return e.Cancel;
        }
    }

    /// <summary>The model of a kind of cell; it formats a value to the cell's text.</summary>
    public abstract class GridCellModelBase
    {
        protected GridCellModelBase(GridModel grid) { Grid = grid; }
        protected GridCellModelBase(SerializationInfo info, StreamingContext context) { }
        public GridModel Grid { get; }
        public abstract GridCellRendererBase CreateRenderer(GridControlBase control);

        public virtual string GetFormattedText(GridStyleInfo style, object value, int textInfo)
        {
            if (value == null) return "";
            IFormattable formattable = value as IFormattable;
            return formattable != null && !string.IsNullOrEmpty(style?.Format) ? formattable.ToString(style.Format, null) : value.ToString();
        }
    }

    /// <summary>Draws the cells of a cell model.</summary>
    public abstract class GridCellRendererBase
    {
        protected GridCellRendererBase(GridControlBase grid, GridCellModelBase cellModel) { Grid = grid; Model = cellModel; }
        public GridControlBase Grid { get; }
        public GridCellModelBase Model { get; }
    }

    /// <summary>Where the cells of a grid lie on it, in the grid's indexes (a header row and column at 0).</summary>
    public class GridViewLayout
    {
        private readonly GridControlBase _grid;
        internal GridViewLayout(GridControlBase grid) { _grid = grid; }

        /// <summary>The shown row of a row index: 0 for the header row, else its place among the rows shown; outOfRange when it is not shown.</summary>
        public int RowIndexToVisibleClient(int rowIndex, out bool outOfRange)
        {
            if (rowIndex <= 0) { outOfRange = rowIndex < 0; return 0; }
            int first = Math.Max(0, _grid.FirstDisplayedScrollingRowIndex);
            int shown = _grid.DisplayedRowCount(true);
            outOfRange = rowIndex - 1 < first || rowIndex - 1 >= first + shown;
            return rowIndex - first;
        }

        /// <summary>The shown column of a column index: 0 for the header column, else its place among the columns shown; outOfRange when it is not shown.</summary>
        public int ColIndexToVisibleClient(int colIndex, out bool outOfRange)
        {
            if (colIndex <= 0) { outOfRange = colIndex < 0; return 0; }
            int first = Math.Max(0, _grid.FirstDisplayedScrollingColumnIndex);
            int shown = _grid.DisplayedColumnCount(true);
            outOfRange = colIndex - 1 < first || colIndex - 1 >= first + shown;
            return colIndex - first;
        }

        /// <summary>The top left corner of a shown cell (in shown rows and columns, the headers at 0), in the grid's coordinates.</summary>
        public Point ClientRowColToPoint(int row, int col, GridCellSizeKind sizeKind)
        {
            int rowIndex = row == 0 ? -1 : Math.Max(0, _grid.FirstDisplayedScrollingRowIndex) + row - 1;
            int colIndex = col == 0 ? -1 : Math.Max(0, _grid.FirstDisplayedScrollingColumnIndex) + col - 1;
            if (rowIndex >= _grid.RowCount || colIndex >= _grid.ColumnCount) return Point.Empty;
            return _grid.GetCellDisplayRectangle(colIndex, rowIndex, false).Location;
        }
    }

    /// <summary>The model of a read-only text cell.</summary>
    public class GridStaticCellModel : GridCellModelBase
    {
        public GridStaticCellModel(GridModel grid) : base(grid) { }
        protected GridStaticCellModel(SerializationInfo info, StreamingContext context) : base(info, context) { }
        public override GridCellRendererBase CreateRenderer(GridControlBase control) => new GridStaticCellRenderer(control, this);
    }

    /// <summary>The filter bar of a grid (GridFilterBar); the console derives from it and sets it on no grid.</summary>
    public class GridFilterBar { }

    /// <summary>The model of a header cell: read-only text.</summary>
    public class GridHeaderCellModel : GridStaticCellModel
    {
        public GridHeaderCellModel(GridModel grid) : base(grid) { }
    }

    /// <summary>Draws a read-only text cell.</summary>
    public class GridStaticCellRenderer : GridCellRendererBase
    {
        public GridStaticCellRenderer(GridControlBase grid, GridCellModelBase cellModel) : base(grid, cellModel) { }
    }
}
