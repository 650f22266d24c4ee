/*
 * Draws a grid cell as a rounded button, coloured by the store item's state and labelled with its
 * state text, with an "Added by N users" caption underneath. Presses on that button are passed to
 * the owning install column. Paint and the mouse handlers both use CenterButton, so the drawn
 * button and the clickable area follow the same rule. Mouse enter, leave and move each repaint the
 * cell. Paint reads the live cursor position to lighten a hovered button, and a press inside the
 * button raises the column's install event for the row's item.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Repositories;

namespace CalnoRix.ZalriVio.ScriptBasedActions.UI
{
    public class SBAInstallCell : DataGridViewButtonCell
    {
        public SBAInstallCell() : base() { }

        /// <summary>
        /// The grid clones the column's CellTemplate to make each row's cell, and the base clone
        /// creates an instance of the runtime type, so this cast holds.
        /// </summary>
        public override object Clone()
        {
            return (SBAInstallCell)base.Clone();
        }

        /// <summary>
        /// Shared by every instance of this cell, so painting creates no font objects.
        /// </summary>
        static Font titleFont = new Font("Segoe UI", 10.5f, FontStyle.Bold);
        static Font descFont = new Font("Segoe UI", 8f);
        /// <summary>
        /// Text colour of the download-count caption, fetched through the same shared brush cache
        /// as the button fill.
        /// </summary>
        static Color mainColor = Color.FromArgb(unchecked((int)0xFF58728A));
        
        protected override void Paint(System.Drawing.Graphics graphics,
                                      System.Drawing.Rectangle clipBounds, System.Drawing.Rectangle cellBounds,
                                      int rowIndex, DataGridViewElementStates elementState,
                                      object value, object formattedValue, string errorText,
                                      DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
                                      DataGridViewPaintParts paintParts)
        {
            // The base Paint is never called, so the default button face, borders and selection
            // highlight are not drawn; everything visible comes from this method.
            graphics.FillRectangle(Brushes.White, cellBounds);

            
            // The button is a 29-pixel strip centred vertically and inset 20 pixels on each side:
            // a 100×80 cell at (0,0) gives a button at (20,25) sized 60×29.
            var bounds = CenterButton(ref cellBounds);

            // Any other value leaves the cell as plain white.
            var itemProperty = value as SBAStoreItemProperty;
            var color = GetStateColor(StoreItemState.NA); 
            if (itemProperty != null)
            {
                formattedValue = GetPropertyValue(itemProperty);

                int buttonToMainLabelDistance = 3;

                // Height is the gap above the button minus the 3-pixel spacing, so the same height
                // fits below the centred button, where the rectangle is moved before drawing. With
                // the 80-pixel cell above, the height is 22 and the caption later sits at Y 57.
                Rectangle subLabelRec = new Rectangle(
                    bounds.X,
                    cellBounds.Y + 4,
                    bounds.Width,
                    bounds.Y - cellBounds.Y- buttonToMainLabelDistance);

                var popularity = itemProperty.Item.DownloadCount;

                var state = itemProperty.Item.State;

                color = GetStateColor(state);

                // Hover comes from the current cursor position in grid client coordinates, not
                // from event state; the mouse handlers invalidate the cell so this check reruns as
                // the pointer moves.
                var pos = DataGridView.PointToClient(Cursor.Position);
                if (bounds.Contains(pos))
                {
                    // Only the actionable states get the hover tint: brightness times 1.2, capped
                    // at full value.
                    if (state == StoreItemState.Error || 
                        state == StoreItemState.HasUpdates || 
                        state == StoreItemState.ReadyToDownload)
                        color = ChangeColorBrightness(color, 1.2);
                }

                // Corner arcs are 4 pixels across, with no outline pen; the brush comes from a
                // cache keyed by ARGB, so repeated repaints allocate no new brushes.
                DrawingHelper.DrawRoundedRectangle(graphics, bounds, 4, null, SBAItemColumn.GetCachedBrush(color));


                using (StringFormat stringFormat = new StringFormat())
                {
                    // Both strings stay on one line and are centred horizontally; the title is
                    // also centred vertically inside the button.
                    stringFormat.FormatFlags |= StringFormatFlags.NoWrap;
                    stringFormat.Alignment = StringAlignment.Center;
                    stringFormat.LineAlignment = StringAlignment.Center;

                    var title = GetPropertyValue(itemProperty);
                    graphics.DrawString(
                        title, titleFont, Brushes.White, bounds,
                        stringFormat);

                    // The caption hangs from the top of its rectangle, just below the button.
                    stringFormat.LineAlignment = StringAlignment.Near;
                    subLabelRec.Y = bounds.Bottom + buttonToMainLabelDistance;
                    graphics.DrawString(
                        string.Format("Added by {0} users", popularity), descFont, SBAItemColumn.GetCachedBrush(mainColor), subLabelRec,
                        stringFormat);
                }
                cellStyle.ForeColor = cellStyle.SelectionForeColor = Color.White;
            }
        }

        /// <summary>
        /// Only the HSV value component changes, and it is clamped to 1, so a colour whose largest
        /// channel is already 255 comes back unchanged apart from rounding.
        /// </summary>
        private Color ChangeColorBrightness(Color color, double scalar)
        {
            double r, g, v;
            DrawingHelper.ColorToHSV(color, out r, out g, out v);
            v *= scalar;
            v = Math.Min(v, 1);
            return DrawingHelper.FromHSV(r,g,v);
        }

        /// <summary>
        /// Ready and update share one fill, downloading and installing share another, error has its
        /// own; Installed, Revoked, NA and any other state are grey.
        /// </summary>
        private Color GetStateColor(StoreItemState state)
        {
            switch (state)
            {
                case StoreItemState.ReadyToDownload: case StoreItemState.HasUpdates:
                    return Color.FromArgb(unchecked((int)0xFF10B3C1));
                case StoreItemState.Downloading: case StoreItemState.Installing:
                    return Color.FromArgb(unchecked((int)0xFFEC6700));
                case StoreItemState.Error:
                    return Color.FromArgb(unchecked((int)0xFFE7211A));
                default:
                    return Color.Gray;
            }
        }

        /// <summary>
        /// Button text: null gives "N/A", otherwise the item's StateString.
        /// </summary>
        private string GetPropertyValue(SBAStoreItemProperty value)
        {
            if (value == null)
            {
                return @"N/A";
            }

            return value.Item.StateString;
        }

        /// <summary>
        /// Hit-test rectangle for the mouse handlers: the base content bounds put through the same
        /// CenterButton rule Paint uses.
        /// </summary>
        private Rectangle GetButtonRectangle(int rowIndex)
        {
            Rectangle buttonRec = base.GetContentBounds(rowIndex);
            return CenterButton(ref buttonRec);
        }

        /// <summary>
        /// The rectangle is only read; the result has height 29, keeps the source's vertical centre
        /// (integer division rounds the top down) and is narrowed by 20 pixels on each side.
        /// </summary>
        private static Rectangle CenterButton(ref Rectangle buttonRec)
        {
            Rectangle result = buttonRec;
            result.Height = 29;
            result.Y = result.Y + (buttonRec.Height - result.Height) / 2;
            result.Inflate(-20, 0);
            return result;
        }

        /// <summary>
        /// Clicks outside the button are dropped, so base button behaviour reacts only inside it.
        /// </summary>
        protected override void OnMouseClick(DataGridViewCellMouseEventArgs e)
        {
            if (GetButtonRectangle(e.RowIndex).Contains(e.Location))
            {
                base.OnMouseClick(e);
            }
        }

        protected override void OnClick(DataGridViewCellEventArgs e)
        {
            base.OnClick(e);
        }

        protected override void OnContentClick(DataGridViewCellEventArgs e)
        {
            base.OnContentClick(e);
        }

        /// <summary>
        /// Repaints on enter and leave so Paint's cursor check adds or removes the hover tint.
        /// </summary>
        protected override void OnMouseEnter(int rowIndex)
        {
            base.OnMouseEnter(rowIndex);
            this.DataGridView.InvalidateCell(ColumnIndex, rowIndex);
        }

        protected override void OnMouseLeave(int rowIndex)
        {
            base.OnMouseLeave(rowIndex);
            this.DataGridView.InvalidateCell(ColumnIndex, rowIndex);
        }

        /// <summary>
        /// Repaints on every move, because the pointer can cross the button edge without leaving
        /// the cell.
        /// </summary>
        protected override void OnMouseMove(DataGridViewCellMouseEventArgs e)
        {
            base.OnMouseMove(e);
            this.DataGridView.InvalidateCell(e.ColumnIndex, e.RowIndex);
        }

        protected override void OnMouseDown(DataGridViewCellMouseEventArgs e)
        {
            // Ignores presses when the cell's own row index is outside the grid's rows, such as
            // -1.
            if (this.RowIndex < 0 || this.RowIndex >= DataGridView.Rows.Count)
                return;

            // The install event fires on mouse down, not on click. It is raised only when the cell
            // holds an SBAStoreItemProperty and belongs to an SBAInstallColumn; other presses
            // inside the button still reach the base handler.
            if (GetButtonRectangle(e.RowIndex).Contains(e.Location))
            {
                base.OnMouseDown(e);
                var column = this.OwningColumn as SBAInstallColumn;
                var itemProperty = this.Value as SBAStoreItemProperty;

                if (column != null && itemProperty != null)
                {
                    column.OnInstallCellButtonClick(itemProperty.Item);
                }
            }
        }

        /// <summary>
        /// Mirrors OnMouseClick: releases outside the button are dropped.
        /// </summary>
        protected override void OnMouseUp(DataGridViewCellMouseEventArgs e)
        {
            if (GetButtonRectangle(e.RowIndex).Contains(e.Location))
            {
                base.OnMouseUp(e);
            }
        }
    }
}
