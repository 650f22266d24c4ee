using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace paConsole.UI.Dialogs
{
    /// <summary>
    /// A check box cell that draws a greyed box and keeps its value while it is disabled.
    /// </summary>
    public class DataGridViewDisableCheckBoxCell : DataGridViewCheckBoxCell
    {
        public DataGridViewDisableCheckBoxCell()
            : this(false)
        {
        }

        public DataGridViewDisableCheckBoxCell(bool threeState)
            : base(threeState)
        {
            this.Enabled = true;
        }

        public bool Enabled { get; set; }

        /// <summary>
        /// Whether the value reads as checked (true or CheckState.Checked), as Paint reads it;
        /// setting it stores the bool as the value.
        /// </summary>
        public bool IsChecked
        {
            get { return this.Value is bool && (bool)this.Value || this.Value is CheckState && (CheckState)this.Value == CheckState.Checked; }
            set { this.Value = value; }
        }

        public override object Clone()
        {
            DataGridViewDisableCheckBoxCell cell = (DataGridViewDisableCheckBoxCell)base.Clone();
            cell.Enabled = this.Enabled;
            return cell;
        }

        protected override void OnContentClick(DataGridViewCellEventArgs e)
        {
            if (this.Enabled)
            {
                base.OnContentClick(e);
            }
        }

        protected override void OnKeyUp(KeyEventArgs e, int rowIndex)
        {
            if (this.Enabled)
            {
                base.OnKeyUp(e, rowIndex);
            }
        }

        protected override void OnMouseUp(DataGridViewCellMouseEventArgs e)
        {
            if (this.Enabled)
            {
                base.OnMouseUp(e);
            }
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            if (this.Enabled)
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
                return;
            }

            base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle,
                paintParts & ~DataGridViewPaintParts.ContentForeground);
            Size boxSize = CheckBoxRenderer.GetGlyphSize(graphics, CheckBoxState.UncheckedDisabled);
            Point location = new Point(cellBounds.X + (cellBounds.Width - boxSize.Width) / 2, cellBounds.Y + (cellBounds.Height - boxSize.Height) / 2);
            bool isChecked = value is bool && (bool)value || value is CheckState && (CheckState)value == CheckState.Checked;
            CheckBoxRenderer.DrawCheckBox(graphics, location, isChecked ? CheckBoxState.CheckedDisabled : CheckBoxState.UncheckedDisabled);
        }
    }
}
