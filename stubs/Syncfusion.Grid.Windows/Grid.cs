// Stands in for the Syncfusion grid (namespaces Syncfusion.Windows.Forms and
// Syncfusion.Windows.Forms.Grid): the grid model, the cell models and renderers that the console
// derives from, and the style and option values it sets.
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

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
    }

    /// <summary>The options of a grid model.</summary>
    public class GridModelOptions
    {
        public MouseButtons SelectCellsMouseButtonsMask { get; set; } = MouseButtons.Left;
    }

    /// <summary>The model of a grid: its options and its cell models by cell type.</summary>
    public class GridModel
    {
        public GridModelOptions Options { get; } = new GridModelOptions();
        public System.Collections.Generic.Dictionary<string, GridCellModelBase> CellModels { get; } = new System.Collections.Generic.Dictionary<string, GridCellModelBase>();
    }

    /// <summary>The base of the grid controls: a DataGridView with a grid model.</summary>
    public class GridControlBase : DataGridView
    {
        public GridModel Model { get; } = new GridModel();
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
