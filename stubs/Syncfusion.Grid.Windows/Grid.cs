// Stands in for the Syncfusion grid (namespaces Syncfusion.Drawing, Syncfusion.Windows.Forms and
// Syncfusion.Windows.Forms.Grid): the grid model, the cell models and renderers that the console
// derives from, and the style and option values it sets.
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
}

namespace Syncfusion.Windows.Forms.Grid
{
    [Flags]
    public enum GridSelectionFlags { None = 0, Row = 1, Column = 2, Cell = 4, Multiple = 8, Any = 15 }
    public enum GridVerticalAlignment { Top, Middle, Bottom }
    public enum GridHorizontalAlignment { Left, Center, Right }
    public enum GridDropDownStyle { Editable, Exclusive, AutoComplete }
    public enum GridCellActivateAction { None, SetCurrent, SelectAll, PositionCaret, DblClickOnCell }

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
        public System.Collections.Generic.Dictionary<string, GridCellModelBase> CellModels { get; } = new System.Collections.Generic.Dictionary<string, GridCellModelBase>();
    }

    /// <summary>The base of the grid controls: a DataGridView with a grid model.</summary>
    public class GridControlBase : DataGridView
    {
        public GridControlBase() : this(new GridModel()) { }
        protected GridControlBase(GridModel model)
        {
            Model = model;
            ColumnAdded += (s, e) => _widths[e.Column] = e.Column.Width;
            ColumnWidthChanged += (s, e) => OnResizingColumns(e.Column, e.Column.Width, GridResizeCellsReason.MouseUp);
            ColumnDividerDoubleClick += (s, e) => e.Handled = OnResizingColumns(Columns[e.ColumnIndex], Columns[e.ColumnIndex].Width, GridResizeCellsReason.DoubleClick);
        }

        public GridModel Model { get; }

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

    /// <summary>The model of a read-only text cell.</summary>
    public class GridStaticCellModel : GridCellModelBase
    {
        public GridStaticCellModel(GridModel grid) : base(grid) { }
        protected GridStaticCellModel(SerializationInfo info, StreamingContext context) : base(info, context) { }
        public override GridCellRendererBase CreateRenderer(GridControlBase control) => new GridStaticCellRenderer(control, this);
    }

    /// <summary>Draws a read-only text cell.</summary>
    public class GridStaticCellRenderer : GridCellRendererBase
    {
        public GridStaticCellRenderer(GridControlBase grid, GridCellModelBase cellModel) : base(grid, cellModel) { }
    }
}
