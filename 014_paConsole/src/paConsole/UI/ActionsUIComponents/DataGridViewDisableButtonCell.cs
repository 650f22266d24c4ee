using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace paConsole.UI.ActionsUIComponents
{
    /// <summary>
    /// A button cell that draws a greyed button and ignores clicks while it is disabled.
    /// </summary>
    public class DataGridViewDisableButtonCell : DataGridViewButtonCell
    {
        public DataGridViewDisableButtonCell()
        {
            this.Enabled = true;
        }

        public bool Enabled { get; set; }

        public override object Clone()
        {
            DataGridViewDisableButtonCell cell = (DataGridViewDisableButtonCell)base.Clone();
            cell.Enabled = this.Enabled;
            return cell;
        }

        protected override void OnMouseDown(DataGridViewCellMouseEventArgs e)
        {
            if (this.Enabled)
            {
                base.OnMouseDown(e);
            }
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            if (this.Enabled)
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
                PaintColumnImage(graphics, cellBounds, cellStyle, paintParts);
                return;
            }

            if ((paintParts & DataGridViewPaintParts.Background) == DataGridViewPaintParts.Background)
            {
                using (SolidBrush cellBackground = new SolidBrush(cellStyle.BackColor))
                {
                    graphics.FillRectangle(cellBackground, cellBounds);
                }
            }

            if ((paintParts & DataGridViewPaintParts.Border) == DataGridViewPaintParts.Border)
            {
                PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
            }

            Rectangle buttonArea = cellBounds;
            Rectangle buttonAdjustment = this.BorderWidths(advancedBorderStyle);
            buttonArea.X += buttonAdjustment.X;
            buttonArea.Y += buttonAdjustment.Y;
            buttonArea.Height -= buttonAdjustment.Height;
            buttonArea.Width -= buttonAdjustment.Width;
            ButtonRenderer.DrawButton(graphics, buttonArea, PushButtonState.Disabled);

            string text = formattedValue as string;
            if (text != null)
            {
                TextRenderer.DrawText(graphics, text, this.DataGridView.Font, buttonArea, SystemColors.GrayText);
            }

            PaintColumnImage(graphics, cellBounds, cellStyle, paintParts);
        }

        /// <summary>
        /// Draws the owning column's Image, if it has one, in the middle of the cell; greyed while
        /// the cell is disabled.
        /// </summary>
        private void PaintColumnImage(Graphics graphics, Rectangle cellBounds, DataGridViewCellStyle cellStyle, DataGridViewPaintParts paintParts)
        {
            DataGridViewDisableButtonColumn column = this.OwningColumn as DataGridViewDisableButtonColumn;
            if (column == null || column.Image == null || (paintParts & DataGridViewPaintParts.ContentForeground) != DataGridViewPaintParts.ContentForeground)
            {
                return;
            }

            Image image = column.Image;
            int x = cellBounds.X + (cellBounds.Width - image.Width) / 2;
            int y = cellBounds.Y + (cellBounds.Height - image.Height) / 2;
            if (this.Enabled)
            {
                graphics.DrawImage(image, x, y, image.Width, image.Height);
            }
            else
            {
                ControlPaint.DrawImageDisabled(graphics, image, x, y, cellStyle.BackColor);
            }
        }
    }
}
